/*
 * Reads rows of alive_monitoring_info over an open connection the caller supplies.
 * FaceMatchNodeDbGet works as a cursor. On the first call the caller passes a null reader, and the
 * method runs the query and hands the reader back through dr. Each later call with that reader
 * advances one row and returns false once rows run out. aliveMonitoringInfoGet returns an open
 * reader for the caller to consume, while aliveMonitoringInfoGetById reads its rows and disposes
 * its own reader.
 */
using Npgsql;
using System;

namespace ASF900UtilityTool.Utility
{
    class DbAliveMonitoringInfo
    {
        // 生存監視機能テーブル(alive_monitoring_info)
        private const string DB_ALIVEID_SQL = "SELECT alive_monitoring_info_id, ip_address, node_no " +
                                              "FROM alive_monitoring_info WHERE node_type=1 AND delete_flg=0 ORDER BY node_no ASC;";
        private const string DB_ALIVEID2_SQL = "SELECT alive_monitoring_info_id, ip_address, node_type, node_no " +
                                               "FROM alive_monitoring_info WHERE delete_flg=0 ORDER BY alive_monitoring_info_id ASC;";
        /// <summary>
        /// Has no WHERE clause and ends in a space, because aliveMonitoringInfoGetById appends its
        /// own filter directly after it.
        /// </summary>
        private const string DB_ALIVEIDINFO_SQL = "SELECT ip_address, node_type, node_no FROM alive_monitoring_info ";


        private static DbAliveMonitoringInfo instance;
        public static DbAliveMonitoringInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbAliveMonitoringInfo();
                }
                return instance;
            }
        }
        /// <summary>
        /// ＦＭノードのアドレス取得
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <returns></returns>
        public bool FaceMatchNodeDbGet(NpgsqlConnection conn, ref NpgsqlDataReader dr, ref long svId, ref short svNodeNo, ref string svIpa)
        {
            // The rows come from DB_ALIVEID_SQL: only node_type 1 rows with delete_flg 0, ordered
            // by node_no. A null connection, or a failure to start the query, returns false and
            // leaves dr null.
            bool ret = false;

            if (conn is null)
            {
                return ret;
            }
            if ((dr is null))
            {
                try
                {
                    NpgsqlCommand cmd = new NpgsqlCommand(DB_ALIVEID_SQL, conn);
                    dr = cmd.ExecuteReader();
                }
                catch
                {
                    return ret;
                }
            }
            try
            {
                // Columns are read in the query's order: id as bigint, address as text, node_no as
                // smallint. A read or type error is swallowed and gives false, with the ref values
                // possibly partly set.
                if (dr.Read())
                {
                    svId = dr.GetInt64(0);
                    svIpa = dr.GetString(1);
                    svNodeNo = dr.GetInt16(2);
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// 生存監視機能テーブル(alive_moniroting_info)情報取得
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <returns></returns>
        public bool aliveMonitoringInfoGet(NpgsqlConnection conn, ref NpgsqlDataReader dr)
        {
            bool ret = false;
            string strSql = DB_ALIVEID2_SQL;
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn);
                dr = cmd.ExecuteReader();
                ret = true;
            }
            catch (Exception e)
            {
                Console.WriteLine("aliveMonitoringInfoGet: " + e.Message);
            }
            return ret;
        }
        public bool aliveMonitoringInfoGetById(NpgsqlConnection conn, long aid, ref string ipa, ref string node, ref string nodeno)
        {
            bool ret = false;
            // Only rows not logically deleted are matched. The id is written into the SQL as its
            // decimal text.
            string strSql = DB_ALIVEIDINFO_SQL + "WHERE alive_monitoring_info_id=" + aid.ToString() + " AND delete_flg=0";
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn);
                using (NpgsqlDataReader dr = cmd.ExecuteReader())
                while (dr.Read())
                {
                    ipa = dr.GetString(0);
                    // node_type 0 is reported as "Broker node" and any other value as "FM node".
                    // The node number is returned as text.
                    if (dr.GetInt16(1)==0) node = "Broker node";
                    else node = "FM node";
                    short no = dr.GetInt16(2);
                    nodeno = no.ToString();
                    ret = true;
                }
            }catch(Exception e)
            {
                Console.WriteLine("aliveMonitoringInfoGetById: " + e.Message);
            }
            return ret;
        }
    }
}
