/*
 * Empties tmp_receive_info in the OMM database with one TRUNCATE over a connection it opens and
 * closes itself. emsg is cleared at the start, so a true result comes with an empty message. A
 * connection or statement failure returns false with a message in emsg. Start, success and failure
 * are all logged.
 */
using Npgsql;
using System;

namespace ASF900UtilityTool.Utility
{
    class DbTmpReceiveInfo
    {
        // TMP認証結果テーブル(tmp_receive_info)
        private const string DB_DELETE_SQL = "TRUNCATE tmp_receive_info";

        private static DbTmpReceiveInfo instance;
        public static DbTmpReceiveInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbTmpReceiveInfo();
                }
                return instance;
            }
        }

        public bool DeleteDb(ref string emsg)
        {
            bool ret = false;
            // Clearing emsg first means a stale message from an earlier call never accompanies a
            // success.
            emsg = string.Empty;

            // ログ出力
            logWrite(" -tmp_receive_info Delete start");

            NpgsqlConnection conn = null;
            // Uses the OMM database, not MM like the regist_work cleanup.
            if (DbConnect.Instance.ConnectPostgre("OMM", ref conn))
            {
                try
                {
                    // TRUNCATE removes every row at once, regardless of content.
                    NpgsqlCommand cmd = new NpgsqlCommand(DB_DELETE_SQL, conn);
                    cmd.ExecuteNonQuery();
                    ret = true;
                    // ログ出力
                    logWrite(" -tmp_receive_info Delete success");
                }
                catch (Exception e)
                {
                    // The message joins a fixed prefix and the exception text on separate lines.
                    emsg = "Failed: tmp_receive_info Delete !! " + System.Environment.NewLine + e.Message;
                    // ログ出力
                    logWrite(" -tmp_receive_info Delete failed: " + e.Message);
                }
                finally
                {
                    DbConnect.Instance.ClosePostgre(conn);
                }
            }
            else
            {
                // A connection failure gets its own message, so it can be told apart from a failed
                // TRUNCATE.
                emsg = "Failed: tmp_receive_info Connect !! ";
                // ログ出力
                logWrite(" -tmp_receive_info Delete failed: connect");
            }
            return ret;
        }
        private void logWrite(string msg)
        {
            LogWrite.Instance.LogWriteData(msg);
        }
    }
}
