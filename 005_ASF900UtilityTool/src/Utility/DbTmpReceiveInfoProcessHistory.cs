/*
 * Empties tmp_receive_info_process_history in the OMM database with one TRUNCATE over a connection
 * it opens and closes itself. It returns true on success. Otherwise it returns false with a
 * message in emsg and writes a log line for each outcome.
 */
using Npgsql;
using System;
using System.Windows;

namespace ASF900UtilityTool.Utility
{
    class DbTmpReceiveInfoProcessHistory
    {
        // TMP認証処理履歴テーブル(tmp_receive_info_process_history)
        private const string DB_DELETE_SQL = "TRUNCATE tmp_receive_info_process_history";

        private static DbTmpReceiveInfoProcessHistory instance;
        public static DbTmpReceiveInfoProcessHistory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbTmpReceiveInfoProcessHistory();
                }
                return instance;
            }
        }

        /// <summary>
        /// emsg is assigned only on failure, unlike the tmp_receive_info cleanup, so on success the
        /// caller's earlier value is kept.
        /// </summary>
        public bool DeleteDb(ref string emsg)
        {
            bool ret = false;

            // ログ出力
            logWrite(" -tmp_receive_info_process_history Delete start");

            NpgsqlConnection conn = null;
            // Connects to the local OMM database.
            if (DbConnect.Instance.ConnectPostgre("OMM", ref conn))
            {
                try
                {
                    // TRUNCATE removes every row of the history table in one statement.
                    NpgsqlCommand cmd = new NpgsqlCommand(DB_DELETE_SQL, conn);
                    cmd.ExecuteNonQuery();
                    ret = true;
                    // ログ出力
                    logWrite(" -tmp_receive_info_process_history Delete success");
                }
                catch (Exception e)
                {
                    // The message joins a fixed prefix and the exception text on separate lines.
                    emsg = "Failed: tmp_receive_info_process_history Delete !! " + System.Environment.NewLine + e.Message;
                    // ログ出力
                    logWrite(" -tmp_receive_info_process_history Delete failed: " + e.Message);
                }
                finally
                {
                    // The connection is closed on both success and failure.
                    DbConnect.Instance.ClosePostgre(conn);
                }
            }
            else
            {
                // A connection failure sets a distinct message, so it can be told apart from a
                // failed TRUNCATE.
                emsg = "Failed: tmp_receive_info_process_history Connect !! ";
                // ログ出力
                logWrite(" -tmp_receive_info_process_history Delete failed: connect");
            }
            return ret;
        }
        private void logWrite(string msg)
        {
            LogWrite.Instance.LogWriteData(msg);
        }
    }
}
