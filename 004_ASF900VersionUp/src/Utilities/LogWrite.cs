/*
 * Routes a message to one shared log4net logger, using a level name passed as a string, so callers
 * such as the task scheduler helpers can log without holding their own ILog. The logger is fetched
 * once for the LogWrite type and is used by every call. The log4net configuration decides where
 * the output goes.
 */
using System;
using log4net;
using log4net.Config;
using log4net.Repository;

namespace ASF900VersionUp.Utilities
{
    /// <summary>
    /// ログ出力サンプルクラス
    /// </summary>
    public static class LogWrite
    {
        /// <summary>
        /// log4netにロガーを要求する
        /// </summary>
        static ILog logger =
            LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// ログ出力
        /// </summary>
        /// <param name="logLevel">ログレベル(Debug／Info／Warn／Error／Fatal)</param>
        /// <param name="msg">ログメッセージ</param>
        public static void logWrite(String logLevel, String msg)
        {
            switch (logLevel)
            {
                case "Info" :
                   logger.Info(msg);
                   break;

                case "Debug":
                   logger.Debug(msg);
                   break;

                case "Error":
                   logger.Error(msg);
                   break;

                case "Warn":
                   logger.Warn(msg);
                   break;

                case "Fatal":
                   logger.Fatal(msg);
                   break;

                // Matching is case-sensitive, so "info", null or any unknown level name is written
                // at Fatal.
                default :
                   logger.Fatal(msg);
                   break;
            }


        }
    }
}
