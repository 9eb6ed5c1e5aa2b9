/*
 * Empties the rt_alarm_matching_info table with TRUNCATE, in a database named by the caller on a
 * host taken from application settings. The connection comes from DbConnect.Instance and is closed
 * in finally once opened. The start and the outcome are logged, and the result is returned as a
 * bool.
 */
using Npgsql;
using System;

namespace ASF900UtilityTool.Utility.DataBaseUnit
{
    class DbRtAlarmMatchingInfo
    {
        /* Const Definition */
        private const string DB_DELETE_SQL = @"TRUNCATE rt_alarm_matching_info";
        #region Singleton
        private static DbRtAlarmMatchingInfo instance;
        public static DbRtAlarmMatchingInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbRtAlarmMatchingInfo();
                }
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// dbName picks both the database and the host. The result is true only when the TRUNCATE
        /// ran without an exception.
        /// </summary>
        public bool DeleteDb(string dbName)
        {
            bool ret = false;
            logWrite(" -rt_alarm_matching_info Delete start");

            NpgsqlConnection conn = null;

            // The host defaults to the FACE_IP setting, and only the exact text "BRK" switches it
            // to BROKER_IP. Any other name, such as "OMM" or lowercase "brk", is sent to FACE_IP.
            string targetIP = ASF900UtilityTool.Properties.Settings.Default.FACE_IP;
            if (dbName == "BRK")
            {
                targetIP = ASF900UtilityTool.Properties.Settings.Default.BROKER_IP;
            }

            // This overload passes both the chosen host and the database name.
            if (DbConnect.Instance.ConnectPostgre(targetIP, dbName, ref conn))
            {
                try
                {
                    NpgsqlCommand command = new NpgsqlCommand(DB_DELETE_SQL, conn);
                    // The affected-row value is not read, since success is decided only by whether
                    // an exception occurs.
                    command.ExecuteNonQuery();
                    ret = true;
                    logWrite(" -rt_alarm_matching_info Delete success");
                }
                catch (Exception e)
                {
                    logWrite(" -rt_alarm_matching_info Delete failed: " + e.Message);
                }
                finally
                {
                    DbConnect.Instance.ClosePostgre(conn);
                }
            }
            else
            {
                // A failed connect skips the TRUNCATE and leaves ret false.
                logWrite(" -rt_alarm_matching_info Delete failed: connect");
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
