using System.Runtime.CompilerServices;
using System.IO;

namespace WellaNor
{
    /// <summary>
    /// ログユーティリティクラス
    /// </summary>
    public static class LogUtil
    {

        /// <summary>
        /// ログ分類
        /// </summary>
        public enum LKind1 {
            NONE=0,     // なし
            OPE,        // 操作系
            CONT,       // 制御系
            COMM,       // 通信系
            DBACC,      // DB参照
        }

        /// <summary>
        /// ログ分類(サブ)
        /// </summary>
        public enum LKind2
        {
            NONE=0,     // なし
            SEND,       // 送信
            RECV,       // 受信
        }

        /// <summary>
        /// ログのヘッダ情報取得
        /// </summary>
        /// <param name="logKind1"></param>
        /// <param name="logKind2"></param>
        /// <param name="devInfo"></param>
        /// <returns></returns>
        public static string GetLogHead(LKind1 logKind1
                                        ,LKind2 logKind2
                                        ,string devInfo = "")
        {
            string strLog = string.Empty;

            // Example: COMM, SEND with no devInfo gives "[COMM][SEND][-]". A null or empty devInfo
            // both become "-".
            strLog += string.Format("[{0}][{1}][{2}]"
                ,GetKind1Str(logKind1)
                ,GetKind2Str(logKind2)
                ,(string.IsNullOrEmpty(devInfo))? "-": devInfo);
            return strLog;
        }


        /// <summary>
        /// debugログ出力
        /// </summary>
        /// <param name="mes">出力メッセージ</param>
        /// <param name="fileName">
        /// 呼出し珠玉名称
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        /// <param name="lineNum">
        /// 呼出し行番号
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        /// <param name="memberName">
        /// 呼出しメソッド名
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        public static void Debug(string mes
                              ,[CallerFilePath] string fileName = ""
                              ,[CallerLineNumber] int lineNum = 0
                              ,[CallerMemberName] string memberName = "")
        {
            // The caller attributes let the compiler fill in the caller's source path, line and
            // member. Passing any of these arguments explicitly replaces that caller information
            // in the log line.
            LogWrite(LibLog.LogW.LVL.DEBUG
                    , mes
                    , fileName
                    , lineNum
                    , memberName);
        }


        /// <summary>
        /// Errorログ出力
        /// </summary>
        /// <param name="mes">出力メッセージ</param>
        /// <param name="fileName">
        /// 呼出し珠玉名称
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        /// <param name="lineNum">
        /// 呼出し行番号
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        /// <param name="memberName">
        /// 呼出しメソッド名
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        public static void Error(string mes
                              ,[CallerFilePath] string fileName = ""
                              ,[CallerLineNumber] int lineNum = 0
                              ,[CallerMemberName] string memberName = "")
        {
            LogWrite(LibLog.LogW.LVL.ERROR
                    , mes
                    , fileName
                    , lineNum
                    , memberName);
        }


        /// <summary>
        /// Fatalログ出力
        /// </summary>
        /// <param name="mes">出力メッセージ</param>
        /// <param name="fileName">
        /// 呼出し珠玉名称
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        /// <param name="lineNum">
        /// 呼出し行番号
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        /// <param name="memberName">
        /// 呼出しメソッド名
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        public static void Fatal(string mes
                              ,[CallerFilePath] string fileName = ""
                              ,[CallerLineNumber] int lineNum = 0
                              ,[CallerMemberName] string memberName = "")
        {
            LogWrite(LibLog.LogW.LVL.FATAL
                    , mes
                    , fileName
                    , lineNum
                    , memberName);
        }


        /// <summary>
        /// Warnログ出力
        /// </summary>
        /// <param name="mes">出力メッセージ</param>
        /// <param name="fileName">
        /// 呼出し珠玉名称
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        /// <param name="lineNum">
        /// 呼出し行番号
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        /// <param name="memberName">
        /// 呼出しメソッド名
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        public static void Warn(string mes
                              ,[CallerFilePath] string fileName = ""
                              ,[CallerLineNumber] int lineNum = 0
                              ,[CallerMemberName] string memberName = "")
        {
            LogWrite(LibLog.LogW.LVL.WARN
                    , mes
                    , fileName
                    , lineNum
                    , memberName);
        }


        /// <summary>
        /// Infoログ出力
        /// </summary>
        /// <param name="mes">出力メッセージ</param>
        /// <param name="fileName">
        /// 呼出し珠玉名称
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        /// <param name="lineNum">
        /// 呼出し行番号
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        /// <param name="memberName">
        /// 呼出しメソッド名
        /// 「this.GetType().Name」を指定した場合は指定不要
        /// </param>
        public static void Info(string mes
                              ,[CallerFilePath] string fileName = ""
                              ,[CallerLineNumber] int lineNum = 0
                              ,[CallerMemberName] string memberName = "")
        {
            LogWrite(LibLog.LogW.LVL.INFO
                    , mes
                    , fileName
                    , lineNum
                    , memberName);
        }

        /// <summary>
        /// 個別のレベルで出力
        /// </summary>
        /// <param name="level"></param>
        /// <param name="mes"></param>
        /// <param name="fileName"></param>
        /// <param name="lineNum"></param>
        /// <param name="memberName"></param>
        public static void Write(LibLog.LogW.LVL level
                             , string mes
                              ,[CallerFilePath] string fileName = ""
                              ,[CallerLineNumber] int lineNum = 0
                              ,[CallerMemberName] string memberName = "")
        {
            LogWrite(level
                    , mes
                    , fileName
                    , lineNum
                    , memberName);
        }





        /// <summary>
        /// ログ書き込み
        /// </summary>
        /// <param name="LogLevel">ログレベル</param>
        /// <param name="mes">出力メッセージ</param>
        /// <param name="filePath">呼出し珠玉パス</param>
        /// <param name="lineNum">呼出し行番号</param>
        /// <param name="memberName">呼出しメソッド名</param>
        public static void LogWrite(LibLog.LogW.LVL logLevel
                                      , string mes
                                      , string filePath
                                      , int lineNum
                                      , string memberName)
        {
            // CallerFilePath supplies the full build-time path; only the file name is kept, so the
            // log does not depend on the build machine's directories.
            string strFileName = Path.GetFileName(filePath);
            
            // Example: message "start" from member Run at line 42 of Form1.cs becomes
            // "[Form1.cs:Run line:42]start".
            string strMes = string.Format("[{0}:{1} line:{2}]{3}",
                strFileName,
                memberName,
                lineNum,
                mes);

            // The level is passed through unchanged, so any filtering or file placement by level
            // is decided by LibLog.
            LibLog.LogW.Write(logLevel, strMes);
        }


        /// <summary>
        /// ログファイルのパス取得
        /// </summary>
        /// <returns></returns>
        public static string GetLogFilePath()
        {
            // The returned path is whatever LibLog reports; this class neither creates nor checks
            // the file.
            return LibLog.LogW.GetLogFilePath();
        }

        /// <summary>
        /// ログ分類(メイン)文字列取得
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        private static string GetKind1Str(LKind1 kind)
        {
            string strKind = string.Empty;

            // A value outside the listed members falls through every case and returns an empty
            // string, giving "[]" in the header instead of "-".
            switch (kind)
            {
                case LKind1.NONE:
                    strKind = "-";
                    break;
                case LKind1.COMM:
                    strKind = "COMM";
                    break;
                case LKind1.CONT:
                    strKind = "CONT";
                    break;
                case LKind1.OPE:
                    strKind = "OPE";
                    break;
                case LKind1.DBACC:
                    // DBACC is printed as "DB", not as its member name, so search logs for "[DB]".
                    strKind = "DB";
                    break;
            }
            return strKind;
        }

        /// <summary>
        /// ログ分類(サブ)文字列取得
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        private static string GetKind2Str(LKind2 kind)
        {
            string strKind = string.Empty;
            // As with the main kind, an unlisted value yields an empty string rather than "-".
            switch (kind)
            {
                case LKind2.NONE:
                    strKind = "-";
                    break;
                case LKind2.RECV:
                    strKind = "RECV";
                    break;
                case LKind2.SEND:
                    strKind = "SEND";
                    break;
            }
            return strKind;
        }
    }
}
