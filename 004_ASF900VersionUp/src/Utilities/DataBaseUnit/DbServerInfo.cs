using Npgsql;
using System;

namespace ASF900VersionUp.Utilities.DataBaseUnit
{
    /// <summary>
    /// サーバ情報（alive_monitoring_info / parameter_info）の取得・更新
    /// </summary>
    class DbServerInfo
    {
        /// <summary>ServerInfoDBインスタンス </summary>
        private static DbServerInfo instance = null;

        /// <summary>
        /// ServerInfoDBインスタンス
        /// </summary>
        public static DbServerInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbServerInfo();
                }

                return instance;
            }
        }

        /// <summary>
        /// Table:alive_monitoring_info-ノード一覧取得（列順：ID, IP, ポート, 種別, ノード番号）
        /// </summary>
        public bool aliveMonitoringInfoGet(NpgsqlConnection conn, ref NpgsqlDataReader dr)
        {
            bool aliveMonitoringInfoGetFlag = false;
            // Only rows with delete_flg=0 are returned. Callers read columns by position, so the
            // SELECT list must keep the order given in the summary.
            string cmdText = "SELECT alive_monitoring_info_id, ip_address, port, node_type, node_no FROM alive_monitoring_info WHERE delete_flg=0 ORDER BY node_type ASC;";

            try
            {
                NpgsqlCommand objCommand = new NpgsqlCommand(cmdText, conn);
                // The reader is returned open, and the caller must close it before running another
                // command on conn, since a connection serves one open reader at a time. On failure
                // dr stays as passed and false is returned.
                dr = objCommand.ExecuteReader();
                aliveMonitoringInfoGetFlag = true;
            }
            catch (Exception Err)
            {
                Console.Write(Err.Message);
            }

            return aliveMonitoringInfoGetFlag;
        }

        /// <summary>
        /// Table:parameter_info-自サーバのMACアドレス取得
        /// </summary>
        public bool macAddressGetFromDb(NpgsqlConnection conn, ref string mac)
        {
            bool macAddressGetFlag = false;
            string cmdText = "SELECT value FROM parameter_info WHERE key1='server' AND key2='mac_address' LIMIT 1;";

            try
            {
                NpgsqlCommand objCommand = new NpgsqlCommand(cmdText, conn);
                object val = objCommand.ExecuteScalar();
                // A missing row, a NULL or an empty value leaves mac unchanged and returns false.
                // A non-string value fails the cast and is caught the same way.
                if (val != null && val != DBNull.Value && (string)val != string.Empty)
                {
                    mac = (string)val;
                    macAddressGetFlag = true;
                }
            }
            catch (Exception Err)
            {
                Console.Write(Err.Message);
            }

            return macAddressGetFlag;
        }

        /// <summary>
        /// Table:parameter_info-ブローカのサーバ情報更新（BRKデータベース）
        /// </summary>
        public bool parameterInfoUpdateForBroker(string connIp, string brokerIp, string brokerMac, string faceIp, string faceMac,
                                                 string aliveId, string nodeNo, string mngPort, string port)
        {
            return parameterInfoUpdate(connIp, "BRK", brokerIp, brokerMac, faceIp, faceMac, aliveId, nodeNo, mngPort, port);
        }

        /// <summary>
        /// Table:parameter_info-顔認証サーバのサーバ情報更新（OMMデータベース）
        /// </summary>
        public bool parameterInfoUpdateForFaceMatch(string connIp, string brokerIp, string brokerMac, string faceIp, string faceMac,
                                                    string aliveId, string nodeNo, string mngPort, string port)
        {
            return parameterInfoUpdate(connIp, "OMM", brokerIp, brokerMac, faceIp, faceMac, aliveId, nodeNo, mngPort, port);
        }

        // key1, key2, value の組を1トランザクションで更新
        private bool parameterInfoUpdate(string connIp, string dbname, string brokerIp, string brokerMac, string faceIp, string faceMac,
                                         string aliveId, string nodeNo, string mngPort, string port)
        {
            bool parameterInfoUpdateFlag = false;
            NpgsqlConnection conn = null;
            string[,] values = {
                { "broker_1", "brokermanager_ip_address", brokerIp },
                { "broker_1", "brokermanager_port", mngPort },
                { "broker_1", "img_save_path_uri", "http://" + brokerIp + ":" + port },
                { "broker_1", "ip_address", brokerIp },
                { "broker_1", "port", port },
                { "broker_1", "mac_address", brokerMac },
                { "basic_Message", "ip_address", faceIp },
                { "img_save_path", "URI", "http://" + faceIp + ":" + port },
                { "rt_alarm", "ip_address", faceIp },
                { "server", "ip_address", faceIp },
                { "server", "mac_address", faceMac },
                { "server", "id", aliveId },
                { "node", "no", nodeNo } };

            // When the connection fails, nothing is written and false is returned.
            if (!DbConnect.Instance.ConnectPostgre(connIp, dbname, ref conn))
            {
                return parameterInfoUpdateFlag;
            }

            try
            {
                NpgsqlTransaction tran = conn.BeginTransaction();
                NpgsqlCommand cmd = new NpgsqlCommand("UPDATE parameter_info SET value=@value, update_datetime=now() WHERE key1=@key1 AND key2=@key2;", conn, tran);
                // One command is reused. Its parameters are cleared on each pass so the three
                // values always come from the same row. A key pair with no matching row updates
                // nothing and is not inserted.
                for (int i = 0; i < values.GetLength(0); i++)
                {
                    cmd.Parameters.Clear();
                    cmd.Parameters.AddWithValue("@key1", values[i, 0]);
                    cmd.Parameters.AddWithValue("@key2", values[i, 1]);
                    cmd.Parameters.AddWithValue("@value", values[i, 2]);
                    cmd.ExecuteNonQuery();
                }
                // An exception before Commit leaves the transaction uncommitted, and closing the
                // connection in finally discards the partial updates.
                tran.Commit();
                parameterInfoUpdateFlag = true;
            }
            catch (Exception Err)
            {
                Console.Write(Err.Message);
            }
            finally
            {
                DbConnect.Instance.ClosePostgre(conn);
            }

            return parameterInfoUpdateFlag;
        }
    }
}
