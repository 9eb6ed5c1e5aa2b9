// Stand-in for the maker's logging library LibLog (LibLog.LogW), which can't be had.
// It hands every line on to log4net, configured by the program's own log4net.config (the
// entry assembly's XmlConfigurator attribute), and reports the file that log4net writes now.
// The program's config writes one yyyyMMdd folder a day (<log>\yyyyMMdd\<file>), the layout
// that the callers' log-folder cleanup expects.
using System.Reflection;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;

namespace LibLog
{
    /// <summary>
    /// ログ出力（代替）
    /// </summary>
    public static class LogW
    {
        /// <summary>
        /// ログレベル（DBG と DEBUG はどちらも log4net の DEBUG）
        /// </summary>
        public enum LVL
        {
            DBG,
            DEBUG,
            INFO,
            WARN,
            ERROR,
            FATAL
        }

        // 出力先ロガー（実行ファイルの設定を使う）
        private static readonly ILog _log = LogManager.GetLogger(Assembly.GetEntryAssembly() ?? typeof(LogW).Assembly, "LibLog");

        /// <summary>
        /// ログを書き込む
        /// </summary>
        public static void Write(LVL level, string msg)
        {
            switch (level)
            {
                case LVL.DBG:
                case LVL.DEBUG:
                    _log.Debug(msg);
                    break;
                case LVL.INFO:
                    _log.Info(msg);
                    break;
                case LVL.WARN:
                    _log.Warn(msg);
                    break;
                case LVL.ERROR:
                    _log.Error(msg);
                    break;
                default:
                    _log.Fatal(msg);
                    break;
            }
        }

        /// <summary>
        /// 現在のログファイルのパスを取得する（ファイル出力が無い場合は空文字）
        /// </summary>
        public static string GetLogFilePath()
        {
            // The first file appender from this logger up to the root is the one written to.
            for (Logger logger = (Logger)_log.Logger; logger != null; logger = logger.Parent)
            {
                foreach (IAppender appender in logger.Appenders)
                {
                    if (appender is FileAppender)
                    {
                        return ((FileAppender)appender).File;
                    }
                }
            }
            return string.Empty;
        }
    }
}
