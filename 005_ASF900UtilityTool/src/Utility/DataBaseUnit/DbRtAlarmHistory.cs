/*
 * Empties the rt_alarm_history table in the OMM database with TRUNCATE, logging the start and the
 * outcome. Connecting and closing go through DbConnect.Instance. Once connected, the connection is
 * closed in finally whether or not the statement succeeds. A failed connect is logged and reported
 * as false without running anything.
 */
using Npgsql;
using System;

namespace ASF900UtilityTool.Utility.DataBaseUnit
{
    /// <summary>
    /// Rt_Alarm_Historyテーブルクラス
    /// </summary>
    internal class DbRtAlarmHistory
    {
        #region Singleton
        private static DbRtAlarmHistory instance;
        public static DbRtAlarmHistory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbRtAlarmHistory();
                }
                return instance;
            }
        }
        #endregion
        /* Const Definition */
        private const string DB_DELETE_SQL = @"TRUNCATE rt_alarm_history";

        /// <summary>
        /// Returns true only when TRUNCATE ran without an exception. TRUNCATE removes every row in
        /// one statement rather than row by row.
        /// </summary>
        public bool DeleteDb()
        {
            bool ret = false;
            logWrite(" -rt_alarm_history Delete start");

            NpgsqlConnection conn = null;

            // Called with only the database name "OMM", unlike DbRtAlarmMatchingInfo, which also
            // passes a target IP.
            if (DbConnect.Instance.ConnectPostgre("OMM", ref conn))
            {
                try
                {
                    NpgsqlCommand command = new NpgsqlCommand(DB_DELETE_SQL, conn);
                    // The value returned by ExecuteNonQuery is not used; success is judged only by
                    // the absence of an exception.
                    command.ExecuteNonQuery();
                    ret = true;
                    logWrite(" -rt_alarm_history Delete success");
                }
                catch(Exception e)
                {
                    logWrite(" -rt_alarm_history Delete failed: " + e.Message);
                }
                finally
                {
                    DbConnect.Instance.ClosePostgre(conn);
                }
            }
            else
            {
                logWrite(" -rt_alarm_history Delete failed: connect");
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
