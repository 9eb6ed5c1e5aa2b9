using log4net;

namespace ASF900UtilityTool.Utility
{
    /// <summary>
    /// ログファイル書き込み
    /// </summary>
    class LogWrite
    {
        private static LogWrite instance;
        private static readonly ILog log = LogManager.GetLogger("UtilityTool");

        public static LogWrite Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LogWrite();
                }
                return instance;
            }
        }

        /// <summary>
        /// ログ出力
        /// </summary>
        public void LogWriteData(string msg)
        {
            log.Info(msg);
        }
    }
}
