/*
 * Reads configuration values from the parameter_info table, where each text value is found by a
 * key1/key2 pair. The MAC lookups run on a connection the caller has already opened. The other
 * queries build their own connection string from the constants and a MainWindow field, open it,
 * read, and close it in finally. Results come back through ref strings, with a bool that is true
 * only when the wanted rows were found; errors go to the console and become false. The image path
 * getters pick the database and the key2, then share one query routine.
 */
using Npgsql;

namespace ASF900UtilityTool.Utility.DataBaseUnit
{
    class DbParameterInfo
    {
        /* Const Definition */
        private const string OMM_CONNECT_SQL1 = "Server=";
        /// <summary>
        /// Connection string pieces. SQL1 + server + ";" + SQL21 … SQL22 targets the OMM database
        /// as OMM_USER. SQL31 … SQL32 targets the BRK database as BRK_USER. In each case the two
        /// pieces are joined by a value supplied where the string is built.
        /// </summary>
        private const string OMM_LOCAL_SERVER = "127.0.0.1";
        private const string OMM_CONNECT_SQL21 = "Port=5432;User Id=OMM_USER;Password=";
        private const string OMM_CONNECT_SQL22 = ";Database=OMM;TimeOut=6;";
        private const string OMM_CONNECT_SQL31 = "Port=5432;User Id=BRK_USER;Password=";
        private const string OMM_CONNECT_SQL32 = ";Database=BRK;TimeOut=6;";
        private const string BRK_MNG_PORT = "20001";
        private const string BRK_PORT = "80";
        private const string FACE_PORT = "80";

        /* Parameter Info 階層1 KEY */
        private const string KEY1_BASIC_MESSAGE = "basic_Message";
        /// <summary>
        /// key1 values of parameter_info; KEY1_IMAGE_PATH is the one placed into the image path
        /// query.
        /// </summary>
        private const string KEY1_IMAGE_PATH = "img_save_path";
        private const string KEY1_RT_ALARM = "rt_alarm";
        private const string KEY1_SERVER = "server";
        private const string KEY1_NODE = "node";
        private const string KEY1_BROKER1 = "broker_1";
        private const string KEY1_BROKER2 = "broker_2";
        private const string KEY1_FM_NODE = "pair_fm_node";

        /* Parameter Info 階層2 KEY */
        private const string KEY2_IP_ADR = "ip_address";
        /// <summary>
        /// key2 values; KEY2_ALARM, KEY2_ALARM_HISTORY and KEY2_THUMBNAIL choose which
        /// img_save_path row the image getters return.
        /// </summary>
        private const string KEY2_PORT = "port";
        private const string KEY2_MAC_ADR = "mac_address";
        private const string KEY2_URI = "URI";
        private const string KEY2_ID = "id";
        private const string KEY2_NODE_NO = "no";
        private const string KEY2_MANAGE_IPA = "brokermanager_ip_address";
        private const string KEY2_MANAGE_PORT = "brokermanager_port";
        private const string KEY2_IMAGE_PATH = "img_save_path_uri";
        private const string KEY2_ALARM = "alarm";
        private const string KEY2_ALARM_HISTORY = "alarm_history";
        private const string KEY2_THUMBNAIL = "camera";
        #region Singleton
        private static DbParameterInfo instance;
        public static DbParameterInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbParameterInfo();
                }
                return instance;
            }
        }
        #endregion
        /* Parameter Infoテーブル
         * 取得系クラス
         */
        public bool macAddressGetCmn(NpgsqlConnection conn, string sql, ref string mac)
        {
            // Runs sql on the caller's connection and leaves that connection open; only the reader
            // is closed here, in finally.
            bool b_ret = false;
            NpgsqlDataReader reader = null;
            try
            {
                NpgsqlCommand command = new NpgsqlCommand(sql, conn);
                reader = command.ExecuteReader();
                // mac is cleared only after ExecuteReader succeeds. If creating or running the
                // command throws, mac keeps the caller's value and the result is false.
                mac = string.Empty;
                while (reader.Read())
                {
                    // Each row overwrites mac, so the last row read wins. A NULL value fails the
                    // string cast, which is caught and gives false.
                    mac = (string)reader[0];
                }
                // An empty value stored in the table is treated the same as no row at all.
                if (mac != string.Empty) { b_ret = true; }
            }
            catch(System.Exception e)
            {
                System.Console.WriteLine(e.Message);
            }
            finally
            {
                if (reader != null) { reader.Close(); }
            }
            return b_ret;
        }
        public bool brokerMacGet(NpgsqlConnection conn, ref string mac)
        {
            // LIMIT 1 returns at most one row; brokerMacGet and macAddressGetFromDb send the same
            // query text.
            string sql = "SELECT value FROM parameter_info "
                        + "WHERE Key1='server' AND Key2='mac_address' "
                        + "LIMIT 1;";
            return this.macAddressGetCmn(conn, sql, ref mac);
        }
        public bool macAddressGetFromDb(NpgsqlConnection conn, ref string mac)
        {
            string sql = "SELECT value FROM parameter_info "
                        + "WHERE Key1='server' AND Key2='mac_address' "
                        + "LIMIT 1;";
            return this.macAddressGetCmn(conn, sql, ref mac);
        }

        /// <summary>
        /// Opens its own OMM connection and runs three queries on it in turn. Each reader is closed
        /// before the next command starts, because one connection serves only one open reader at a
        /// time.
        /// </summary>
        public bool serverIpAddressGet(ref string brkIp, ref string faceIp, ref string brkMac)
        {
            bool retBrk = false;

            bool retBIp = false;
            bool retFIp = false;
            bool retBMac = false;
            NpgsqlConnection conn = new NpgsqlConnection("Server="+OMM_LOCAL_SERVER+";"+OMM_CONNECT_SQL21 + MainWindow.p3 + OMM_CONNECT_SQL22);
            //Broker/File Management server can not be connected
            try
            {
                conn.Open();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("serverIpAddressGet: " + e.Message);
                // On a connect failure this returns false before any ref argument is touched, so
                // the caller's values stay as they were.
                return retBrk;
            }

            string sql1 = "SELECT value FROM parameter_info WHERE (key1 = 'broker_1' AND key2 = 'ip_address')";
            string sql2 = "SELECT value FROM parameter_info WHERE (key1 = 'server' AND key2 = 'ip_address')";
            string sql3 = "SELECT value FROM parameter_info WHERE (key1 = 'broker_1' AND key2 = 'mac_address')";
            try
            {
                NpgsqlCommand comm = new NpgsqlCommand(sql1, conn);
                NpgsqlDataReader reader = comm.ExecuteReader();

                // Each output is reset to empty before its loop and then set from the last row
                // read. Its flag turns true only if at least one row came back.
                brkIp = string.Empty;
                while (reader.Read())
                {
                    brkIp = reader.GetString(0);
                    retBIp = true;
                }
                reader.Close();
                comm = new NpgsqlCommand(sql2, conn);
                reader = comm.ExecuteReader();

                faceIp = string.Empty;
                while (reader.Read())
                {
                    faceIp = reader.GetString(0);
                    retFIp = true;
                }
                reader.Close();
                comm = new NpgsqlCommand(sql3, conn);
                reader = comm.ExecuteReader();

                brkMac = string.Empty;
                while (reader.Read())
                {
                    brkMac = reader.GetString(0);
                    retBMac = true;
                }

                // True only when all three lookups found a row; a row whose value is an empty
                // string still counts as found.
                if ((retBIp) && (retFIp) && (retBMac))
                { retBrk = true; }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("serverIpAddressGet: " + e.Message);
                // On a query error brkIp and faceIp are cleared, while brkMac keeps whatever it
                // held at that point.
                brkIp = string.Empty;
                faceIp = string.Empty;
            }
            finally
            {
                conn.Close();
            }
            return retBrk;
        }
        /* Parameter Infoテーブル
         * 取得系クラス用 : DB[img_save_path] Value Get
         */
        public bool imageMasterAlarmPathGet(ref string path)
        {
            // Reads the alarm image path from the BRK database; imageAlarmPathGet reads the same
            // key2 from the OMM database.
            return imageSaveBrkPathGet(KEY2_ALARM, ref path);
        }
        public bool imageThumbnailPathGet(ref string path)
        {
            return imageSavePathGet(KEY2_THUMBNAIL, ref path);
        }
        public bool imageAlarmPathGet(ref string path)
        {
            return imageSavePathGet(KEY2_ALARM, ref path);
        }
        public bool imageAlamrHistoryPathGet(ref string path)
        {
            return imageSavePathGet(KEY2_ALARM_HISTORY, ref path);
        }
        /// <summary>
        /// Connects to the BRK database on the local server as BRK_USER.
        /// </summary>
        private bool imageSaveBrkPathGet(string key2, ref string path)
        {
            string connectString = OMM_CONNECT_SQL1 + OMM_LOCAL_SERVER + ";" + OMM_CONNECT_SQL31 + MainWindow.p1 + OMM_CONNECT_SQL32;
            return imageSavePathGetCmn(connectString, key2, ref path);
        }
        /// <summary>
        /// Connects to the OMM database on the local server as OMM_USER.
        /// </summary>
        private bool imageSavePathGet(string key2, ref string path)
        {
            string connectString = OMM_CONNECT_SQL1 + OMM_LOCAL_SERVER + ";" + OMM_CONNECT_SQL21 + MainWindow.p3 + OMM_CONNECT_SQL22;
            return imageSavePathGetCmn(connectString, key2, ref path);
        }
        /// <summary>
        /// Opens connSql, reads the img_save_path row whose key2 matches, and closes the connection
        /// in finally. On a failed open it returns false without querying.
        /// </summary>
        private bool imageSavePathGetCmn(string connSql, string key2, ref string path)
        {
            bool retBrk = false;
            NpgsqlConnection conn = new NpgsqlConnection(connSql);
            //Broker/File Management server can not be connected
            try
            {
                conn.Open();
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("serverIpAddressGet: " + e.Message);
                return retBrk;
            }

            // key1 is a constant written into the SQL text, while key2 is sent as the @key2
            // parameter. For example, imageThumbnailPathGet asks OMM for key1 'img_save_path' with
            // key2 'camera'.
            string sql = @"SELECT value FROM parameter_info WHERE "
                                + @"(key1='" + KEY1_IMAGE_PATH + "' AND "
                                + @"key2=@key2)";
            try
            {
                NpgsqlCommand comm = new NpgsqlCommand(sql, conn);
                comm.Parameters.AddWithValue("key2", key2);
                NpgsqlDataReader reader = comm.ExecuteReader();
                // path is not cleared first: with no matching row it keeps the caller's value and
                // false is returned. With several rows, the last one read is kept.
                while (reader.Read())
                {
                    path = reader.GetString(0);
                    retBrk = true;
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("serverIpAddressGet: " + e.Message);
            }
            finally
            {
                // Closing the connection also ends the reader opened above.
                conn.Close();
            }
            return retBrk;
        }
    }
}
