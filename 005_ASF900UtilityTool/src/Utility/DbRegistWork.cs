/*
 * Empties regist_work in the MM database with one TRUNCATE over a connection it opens and closes
 * itself. It returns true on success. If either the connection or the statement fails, it returns
 * false, puts a message in emsg, and logs the outcome.
 */
using Npgsql;
using System;

namespace ASF900UtilityTool.Utility
{
    class DbRegistWork
    {
        // 登録作業テーブル(regist_work)
        private const string DB_DELETE_SQL = "TRUNCATE regist_work";

        private static DbRegistWork instance;
        public static DbRegistWork Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbRegistWork();
                }
                return instance;
            }
        }

        /// <summary>
        /// emsg is assigned only on failure, so on success the caller's earlier value stays as it
        /// was.
        /// </summary>
        public bool DeleteDb(ref string emsg)
        {
            bool ret = false;

            // ログ出力
            logWrite(" -regist_work Delete start");

            NpgsqlConnection conn = null;
            if (DbConnect.Instance.ConnectPostgre("MM", ref conn))
            {
                try
                {
                    // TRUNCATE removes every row in one statement, with no condition.
                    NpgsqlCommand cmd = new NpgsqlCommand(DB_DELETE_SQL, conn);
                    cmd.ExecuteNonQuery();
                    ret = true;
                    // ログ出力
                    logWrite(" -regist_work Delete success");
                }
                catch (Exception e)
                {
                    // The message joins a fixed prefix and the exception text on separate lines.
                    emsg = "Failed: regist_work Delete !! " + System.Environment.NewLine + e.Message;
                    // ログ出力
                    logWrite(" -regist_work Delete failed: " + e.Message);
                }
                finally
                {
                    // The connection is closed whether or not the TRUNCATE succeeded.
                    DbConnect.Instance.ClosePostgre(conn);
                }
            }
            else
            {
                // A connection failure sets its own message, so the caller can tell it apart from
                // a failed TRUNCATE.
                emsg = "Failed: regist_work Connect !! ";
                // ログ出力
                logWrite(" -regist_work Delete failed: connect");
            }
            return ret;
        }
        private void logWrite(string msg)
        {
            LogWrite.Instance.LogWriteData(msg);
        }
    }
}
