/*
 * Empties the terminal_info table with TRUNCATE, in the database named by the caller. It connects
 * and closes through DbConnect.Instance. The start, the success or failure and any connect failure
 * are all logged, and true is returned only when the statement ran without an exception.
 */
using Npgsql;
using System;

namespace ASF900UtilityTool.Utility.DataBaseUnit
{
    class DbTerminalInfo
    {
        /* Const Definition */
        private const string DB_DELETE_SQL = @"TRUNCATE terminal_info";
        #region Singleton
        private static DbTerminalInfo instance;
        public static DbTerminalInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbTerminalInfo();
                }
                return instance;
            }
        }
        #endregion
        public bool DeleteDb(string dbName)
        {
            bool ret = false;
            logWrite(" -terminal_info Delete start");

            NpgsqlConnection conn = null;
            // Only the database name is passed, in contrast to the host-and-name overload used by
            // DbRtAlarmMatchingInfo.
            if (DbConnect.Instance.ConnectPostgre(dbName, ref conn))
            {
                try
                {
                    NpgsqlCommand command = new NpgsqlCommand(DB_DELETE_SQL, conn);
                    // TRUNCATE removes every row at once; the returned row count is not used.
                    command.ExecuteNonQuery();
                    ret = true;
                    logWrite(" -terminal_info Delete success");
                }
                catch (Exception e)
                {
                    logWrite(" -terminal_info Delete failed: " + e.Message);
                }
                finally
                {
                    // Runs after both success and failure, so an opened connection is always
                    // handed back to DbConnect.
                    DbConnect.Instance.ClosePostgre(conn);
                }
            }
            else
            {
                // When the connect fails no statement is run, and false is returned.
                logWrite(" -terminal_info Delete failed: connect");
            }
            return ret;
        }


        /// <summary>
        /// ログファイルに書き込み処理公開メソッド
        /// </summary>
        /// <param name="msg">メッセージ</param>
        private void logWrite(string msg)
        {
            // Passes msg unchanged to the shared LogWrite instance.
            LogWrite.Instance.LogWriteData(msg);
        }
    }
}
