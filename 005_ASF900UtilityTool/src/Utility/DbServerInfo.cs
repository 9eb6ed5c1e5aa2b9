/*
 * Reads and writes rows of the PostgreSQL tables alive_monitoring_info and parameter_info through
 * Npgsql, reached through one lazily created shared instance. The reader methods run on a
 * connection the caller has already opened and hand results back through ref parameters. The
 * insert, update and delete methods build their own connection string from a server address and a
 * password held on MainWindow, then open and close that connection themselves. Each public method
 * returns a bool for success: reader failures are written to the console, writer failures are
 * shown in a WPF message box. The two parameter_info updaters differ only in which database they
 * connect to, then share one transaction that rewrites a fixed set of key1/key2 rows.
 */
using System;
using System.Data;
using System.Windows;
using Npgsql;

namespace ASF900UtilityTool.Utility
{
    /// <summary>
    /// Holds no per-object state; everything it uses is a constant, the shared instance or a value
    /// passed in by the caller.
    /// </summary>
    class DbServerInfo
    {

        /// <summary>
        /// Backing field for Instance; null until Instance is first read.
        /// </summary>
        private static DbServerInfo instance;



        //*******************************************************************
        // Key for acquiring PipeLine server information
        //*******************************************************************

        private const string OMM_CONNECT_SQL1 = "Server=";
        private const string OMM_LOCAL_SERVER = "127.0.0.1";
        /// <summary>
        /// Joined as Server= + host + ";" + this + password + OMM_CONNECT_SQL22 to give a
        /// connection string for database OMM as OMM_USER on port 5432; only
        /// parameterInfoUpdateFaceMatch builds it, with MainWindow.p3 as the password.
        /// </summary>
        private const string OMM_CONNECT_SQL21 = "Port=5432;User Id=OMM_USER;Password=";
        private const string OMM_CONNECT_SQL22 = ";Database=OMM;";
        /// <summary>
        /// Same layout for database BRK as BRK_USER; the alive_monitoring_info writers and
        /// parameterInfoUpdateBroker build it with MainWindow.p1, e.g. host "h" gives
        /// "Server=h;Port=5432;User Id=BRK_USER;Password=...;Database=BRK;".
        /// </summary>
        private const string OMM_CONNECT_SQL31 = "Port=5432;User Id=BRK_USER;Password=";
        private const string OMM_CONNECT_SQL32 = ";Database=BRK;";




        /// <summary>
        /// key1 values that select which parameter_info rows parameterInfoUpdateCommon rewrites.
        /// </summary>
        private const string KEY1_BASIC_MESSAGE = "basic_Message";
        private const string KEY1_IMAGE_PATH = "img_save_path";
        private const string KEY1_RT_ALARM = "rt_alarm";
        private const string KEY1_SERVER = "server";
        private const string KEY1_NODE = "node";
        private const string KEY1_BROKER1 = "broker_1";
        private const string KEY1_BROKER2 = "broker_2";
        private const string KEY1_FM_NODE = "pair_fm_node";

        /// <summary>
        /// key2 values; the same key2 can appear under several key1 groups, e.g. ip_address under
        /// broker_1, basic_Message, rt_alarm and server.
        /// </summary>
        private const string KEY2_IP_ADR = "ip_address";
        private const string KEY2_PORT = "port";
        private const string KEY2_MAC_ADR = "mac_address";
        private const string KEY2_URI = "URI";
        private const string KEY2_ID = "id";
        private const string KEY2_NODE_NO = "no";

        /// <summary>
        /// key2 values used only under the broker_1 group.
        /// </summary>
        private const string KEY2_MANAGE_IPA = "brokermanager_ip_address";
        private const string KEY2_MANAGE_PORT = "brokermanager_port";
        private const string KEY2_IMAGE_PATH = "img_save_path_uri";


        /// <summary>
        /// Creates the object on first read and returns that same object on every later read.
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


        //============================================================================
        //============================================================================
        private bool aliveMonitoringInfoGetCmn(NpgsqlConnection conn, string sql, ref NpgsqlDataReader dr)
        {
            // Runs the caller's SQL on the caller's open connection and hands the open reader back
            // through dr. Returns false if the command throws, and dr is then left as it was
            // passed in.
            bool rc = false;

            try
            {
                NpgsqlCommand nc = new NpgsqlCommand(sql, conn);
                // The reader is not closed here; the caller must read it and close it before
                // running anything else on the same connection.
                dr = nc.ExecuteReader();

                rc = true;
            }
            catch (Exception e)
            {
                Console.WriteLine("alive_monitoring_info: " + e.Message);
            }
            return (rc);
        }


        //============================================================================
        //============================================================================
        public bool aliveMonitoringInfoGet(NpgsqlConnection conn, ref NpgsqlDataReader dr)
        {
            bool rc = false;
            // Only rows with delete_flg=0 are returned, sorted by node_type; callers read the
            // columns by position in the order listed here.
            string sql = "SELECT alive_monitoring_info_id, ip_address, port, node_type, node_no, node_br_no, server_state FROM alive_monitoring_info WHERE delete_flg=0 ORDER BY node_type ASC;";

            if (aliveMonitoringInfoGetCmn(conn, sql, ref dr) == true)
            {
                rc = true;
            }

            return (rc);
        }

        //--
        public bool serverIdGet(NpgsqlConnection conn, string ipa, Int16 type, ref Int64 aid)
        {
            bool rc = false;
            NpgsqlDataReader dr = null;
            // -1 is the "not found" marker; rc becomes true only if a row replaced it.
            aid = -1;

            // No WHERE on address or type: every live row is fetched and filtered in C#, so
            // addresses are compared by ipV4AddressSameCheck rather than by exact SQL string
            // equality.
            string sql = "SELECT alive_monitoring_info_id, ip_address, node_type FROM alive_monitoring_info WHERE delete_flg=0";

            try
            {
                NpgsqlCommand nc = new NpgsqlCommand(sql, conn);

                dr = nc.ExecuteReader();
                // The loop does not stop on a match, so if several live rows have the same address
                // and type, aid ends as the last one the reader returns.
                while (dr.Read())
                {
                    string qipa = (string)dr[1];
                    // The unboxing casts need ip_address to hold a string and node_type a
                    // smallint; a NULL or another column type throws InvalidCastException, which
                    // is caught so the method returns false.
                    Int16 qtype = (Int16)dr[2];
                    if ((Utility.Instance.ipV4AddressSameCheck(qipa, ipa) == true) && (type == qtype))
                    {
                        aid = (Int64)dr[0];
                    }

                }

                if (aid != -1)
                {
                    rc = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                // Only the reader is closed; the connection belongs to the caller and stays open.
                if (dr != null) dr.Close();
            }

            return (rc);
        }
        //============================================================================
        //============================================================================
        public bool aliveMonitoringInfoSet(string brkIp, ref Int64 aliveid, string ipa, string port, Int16 type, Int16 no, Int16 brno, Int16 redun)
        {
            bool rc = false;
            // Stays -1 unless the read-back query below finds a row.
            aliveid = -1;

            string connectionString;

            // Connects to the BRK database on brkIp, not to a connection supplied by the caller.
            connectionString = OMM_CONNECT_SQL1
                                + brkIp
                                + ";" + OMM_CONNECT_SQL31 + MainWindow.p1 + OMM_CONNECT_SQL32;

            DateTime dtime = DateTime.Now;
            string dtimeUTC = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dtime);

            string sql = string.Empty;

            // The address and port go in as bound parameters; type, no, brno, redun and the
            // timestamp are joined into the SQL text. server_state takes redun, unavailable_flg
            // and delete_flg start at 0, and create, update and last-communication times all get
            // the same UTC string.
            sql = "INSERT INTO alive_monitoring_info (ip_address, port, node_type, node_no, node_br_no, server_state, unavailable_flg, last_communication_datetime, delete_flg, create_user, create_datetime, update_user, update_datetime) ";
            sql += "VALUES( :ipa, :port, ";
            sql += type + ", " + no + ", " + brno + ", "; 
            sql += "" + redun + ", " + 0 + ", ";              
            sql += "'" + dtimeUTC + "', ";                  
            sql += "" + 0 + ", ";
            sql += "'system', '" + dtimeUTC + "', ";
            sql += "'system', '" + dtimeUTC + "') ";
            sql += ";";

            // Reads the id back by address and node_type among live rows in ascending id order.
            // The loop below keeps the last row, so aliveid ends as the highest matching id.
            string sqlQ = "SELECT alive_monitoring_info_id FROM alive_monitoring_info WHERE ip_address=:ipa"
                         + " AND node_type=" + type.ToString() + " AND delete_flg = 0 ORDER BY alive_monitoring_info_id ASC;";

            NpgsqlConnection cn = new NpgsqlConnection(connectionString);
            try
            {
                cn.Open();
                NpgsqlCommand nc = new NpgsqlCommand(sql, cn);
                nc.Parameters.Add(new NpgsqlParameter("ipa", DbType.String));
                // A null address or port is stored as an empty string instead.
                nc.Parameters["ipa"].Value = ipa ?? string.Empty;
                nc.Parameters.Add(new NpgsqlParameter("port", DbType.String));
                nc.Parameters["port"].Value = port ?? string.Empty;
                nc.ExecuteNonQuery();

                NpgsqlCommand ncq = new NpgsqlCommand(sqlQ, cn);
                ncq.Parameters.Add(new NpgsqlParameter("ipa", DbType.String));
                ncq.Parameters["ipa"].Value = ipa ?? string.Empty;
                // The read-back runs on the same connection once ExecuteNonQuery has finished; the
                // reader is released when cn is closed in finally.
                NpgsqlDataReader dr = ncq.ExecuteReader();

                while (dr.Read())
                {
                    aliveid = dr.GetInt64(0);
                }

                // True as soon as both statements ran, even if the read-back found no row; in that
                // case aliveid is still -1, so callers need to check it as well.
                rc = true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Datavase Read Error !!" + Environment.NewLine + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs on success and on error, so the connection opened here is always closed
                // before returning.
                cn.Close();
            }

            return (rc);
        }
        //============================================================================
        //============================================================================
        public bool aliveMonitoringInfoUpdate(string brkIp, Int64 aliveid, string ipa, string port, Int16 type, Int16 no, Int16 brno, Int16 redun)
        {
            // Returns true whenever the statement runs without throwing; an aliveid that matches
            // no row updates nothing and still reports success.
            bool rc = false;

            string connectionString;

            connectionString = OMM_CONNECT_SQL1
                                + brkIp
                                + ";" + OMM_CONNECT_SQL31 + MainWindow.p1 + OMM_CONNECT_SQL32;

            DateTime dtime = DateTime.Now;
            string dtimeUTC = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dtime);

            string sql = string.Empty;

            // Rewrites address, port, type, node numbers and server_state, and refreshes only
            // update_datetime; the delete and create fields are left untouched.
            sql = "UPDATE  alive_monitoring_info SET ip_address = :ipa, port = :port, node_type = " + type + ", node_no = " + no + ", node_br_no = " + brno + ", server_state = " + redun;
            sql += ", update_datetime = '" + dtimeUTC + "' ";
            sql += "WHERE alive_monitoring_info_id=" + aliveid;
            sql += ";";

            NpgsqlConnection cn = new NpgsqlConnection(connectionString);
            try
            {
                cn.Open();
                NpgsqlCommand nc = new NpgsqlCommand(sql, cn);
                nc.Parameters.Add(new NpgsqlParameter("ipa", DbType.String));
                nc.Parameters["ipa"].Value = ipa ?? string.Empty;
                nc.Parameters.Add(new NpgsqlParameter("port", DbType.String));
                nc.Parameters["port"].Value = port ?? string.Empty;
                nc.ExecuteNonQuery();
                rc = true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Database Update Error !!" + Environment.NewLine + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                cn.Close();
            }

            return (rc);
        }
        //============================================================================
        //============================================================================
        public bool aliveMonitoringInfoDelete(string brkIp, Int64 aliveid)
        {
            // Also true when aliveid matches no row, because zero updated rows is not an error.
            bool rc = false;

            string connectionString;

            connectionString = OMM_CONNECT_SQL1
                                + brkIp
                                + ";" + OMM_CONNECT_SQL31 + MainWindow.p1 + OMM_CONNECT_SQL32;

            DateTime dtime = DateTime.Now;
            string dtimeUTC = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dtime);

            string sql = string.Empty;

            // Soft delete: the row stays in the table with delete_flg=1, so every query here that
            // filters on delete_flg=0 stops seeing it.
            sql = "UPDATE  alive_monitoring_info SET delete_flg = 1";
            sql += ", update_datetime = '" + dtimeUTC + "' ";
            sql += "WHERE alive_monitoring_info_id=" + aliveid;
            sql += ";";

            NpgsqlConnection cn = new NpgsqlConnection(connectionString);
            try
            {
                cn.Open();
                NpgsqlCommand nc = new NpgsqlCommand(sql, cn);
                nc.ExecuteNonQuery();
                rc = true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Database Update Error !!" + Environment.NewLine + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                cn.Close();
            }

            return (rc);
        }
        //============================================================================
        //============================================================================
        public bool macAddressGetCmn(NpgsqlConnection conn, string sql, ref string mac)
        {
            // Shared by brokerMacGet and macAddressGetFromDb. Runs the query on the caller's open
            // connection and returns true only for a non-empty value.
            bool rc = false;
            NpgsqlDataReader dr = null;

            try
            {
                NpgsqlCommand nc = new NpgsqlCommand(sql, conn);

                dr = nc.ExecuteReader();
                // Reset only after ExecuteReader succeeds; if the query itself throws, mac keeps
                // whatever the caller passed in.
                mac = string.Empty;
                while (dr.Read())
                {
                    // With LIMIT 1 at most one row arrives. A NULL value makes the cast throw,
                    // which is caught, so the method returns false.
                    mac = (string)dr[0];
                }

                // No row, or a row whose value is the empty string, both give false.
                if (mac != string.Empty)
                {
                    rc = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                if (dr != null) dr.Close();
            }

            return (rc);
        }
        //============================================================================
        //============================================================================
        public bool brokerMacGet(NpgsqlConnection conn, ref string mac)
        {
            // The same query as macAddressGetFromDb; which database it reads depends only on the
            // connection the caller passes in.
            string sql = "SELECT value FROM parameter_info WHERE Key1='server' AND Key2='mac_address' LIMIT 1;";

            return (macAddressGetCmn(conn, sql, ref mac));
        }
        //============================================================================
        //============================================================================
        public bool macAddressGetFromDb(NpgsqlConnection conn, ref string mac)
        {
            string sql = "SELECT value FROM parameter_info WHERE Key1='server' AND Key2='mac_address' LIMIT 1;";

            return (macAddressGetCmn(conn, sql, ref mac));
        }

        //============================================================================
        // Database update
        //============================================================================
        public bool parameterInfoUpdateForBroker(
                                  string connIp
                                , string brokerIp, string brokerMac
                                , string faceIp, string faceMac, string aliveId
                                , string nodeno
                                , string mngPort, string port
                                )
        {
            // Public entry for the BRK database: forwards every argument unchanged to
            // parameterInfoUpdateBroker.
            return (parameterInfoUpdateBroker(connIp, brokerIp, brokerMac, faceIp, faceMac, aliveId, nodeno, mngPort, port));
        }

        public bool parameterInfoUpdateForFaceMatch(
                  string connIp
                , string brokerIp, string brokerMac
                , string faceIp, string faceMac, string aliveId
                , string nodeno
                , string mngPort, string port
                )
        {
            // Public entry for the OMM database: forwards every argument unchanged to
            // parameterInfoUpdateFaceMatch.
            return (parameterInfoUpdateFaceMatch(connIp, brokerIp, brokerMac, faceIp, faceMac, aliveId, nodeno, mngPort, port));
        }

        //============================================================================
        //============================================================================
        private bool parameterInfoUpdateFaceMatch(
                                    string connIp
                                    , string brokerIp, string brokerMac
                                    , string faceIp, string faceMac, string aliveId
                                    , string nodeNo
                                    , string mngPort, string port
                                     )
        {
            bool rc = false;

            // Targets the OMM database on connIp with MainWindow.p3 as the password.
            string connectionString = OMM_CONNECT_SQL1
                                    + connIp
                                    + ";" + OMM_CONNECT_SQL21 + MainWindow.p3 + OMM_CONNECT_SQL22;

            NpgsqlConnection cn = new NpgsqlConnection(connectionString);
            try
            {
                cn.Open();
            }
            catch (Exception e)
            {
                MessageBox.Show("Database Connect Error !!" + Environment.NewLine + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                // If the connection cannot open, parameterInfoUpdateCommon is never called and
                // nothing is written.
                return (rc);
            }

            rc = parameterInfoUpdateCommon(cn, brokerIp, brokerMac, faceIp, faceMac, aliveId, nodeNo, mngPort, port);

            // Reached after every call to parameterInfoUpdateCommon, because that method catches
            // its own exceptions.
            cn.Close();

            return (rc);
        }

        //============================================================================
        //============================================================================
        private bool parameterInfoUpdateBroker(
                                    string connIp
                                    , string brokerIp, string brokerMac
                                    , string faceIp, string faceMac, string aliveId
                                    , string nodeNo
                                    , string mngPort, string port
                                     )
        {
            bool rc = false;


            // Targets the BRK database on connIp with MainWindow.p1; from here on it works like
            // parameterInfoUpdateFaceMatch.
            string connectionString = OMM_CONNECT_SQL1
                                     + connIp
                                     + ";" + OMM_CONNECT_SQL31 + MainWindow.p1 + OMM_CONNECT_SQL32;

            NpgsqlConnection cn = new NpgsqlConnection(connectionString);
            try
            {
                cn.Open();
            }
            catch (Exception e)
            {
                MessageBox.Show("Database Connect Error !!" + Environment.NewLine + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return (rc);
            }

            rc = parameterInfoUpdateCommon(cn, brokerIp, brokerMac, faceIp, faceMac, aliveId, nodeNo, mngPort, port);

            cn.Close();

            return (rc);
        }
        //============================================================================
        //============================================================================
        private bool parameterInfoUpdateCommon(
                                      NpgsqlConnection conn
                                    , string brokerIp, string brokerMac
                                    , string faceIp, string faceMac, string aliveId
                                    , string nodeNo
                                    , string mngPort, string port
                                    )
        {
            // Writes 13 parameter_info rows through one reused command inside one transaction on
            // an already open connection. Returns true only after Commit succeeds.
            bool rc = false;

            try
            {
                DateTime dtime = DateTime.Now;
                string dtimeUTC = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dtime);

                // The timestamp is joined into the SQL text once, so all 13 rows get the same
                // update_datetime. Only key1, key2 and value change between executions.
                NpgsqlCommand cmd = new NpgsqlCommand("UPDATE parameter_info SET value = :value, update_datetime = '" + dtimeUTC + "' where key1 = :key1 and key2 = :key2", conn);
                cmd.Parameters.Add(new NpgsqlParameter("key1", DbType.String));
                cmd.Parameters.Add(new NpgsqlParameter("key2", DbType.String));
                cmd.Parameters.Add(new NpgsqlParameter("value", DbType.String));
                // Prepared once before the loop of executions, so the same statement is reused for
                // each of the 13 key/value pairs.
                cmd.Prepare();


                // Every statement run on conn after this point belongs to the transaction, so none
                // of the changes take effect unless Commit is reached. An exception skips Commit
                // and lands in the catch block.
                NpgsqlTransaction t = conn.BeginTransaction();

                // broker 1 set
                cmd.Parameters["key1"].Value = KEY1_BROKER1;

                // An UPDATE only changes rows that already exist; a missing key1/key2 pair is not
                // created, and no error is raised.
                cmd.Parameters["key2"].Value = KEY2_MANAGE_IPA;
                cmd.Parameters["value"].Value = brokerIp;
                cmd.ExecuteNonQuery();

                cmd.Parameters["key2"].Value = KEY2_MANAGE_PORT;
                cmd.Parameters["value"].Value = mngPort;
                cmd.ExecuteNonQuery();

                cmd.Parameters["key2"].Value = KEY2_IMAGE_PATH;
                cmd.Parameters["value"].Value = ("http://" + brokerIp + ":" + port);
                cmd.ExecuteNonQuery();

                cmd.Parameters["key2"].Value = KEY2_IP_ADR;
                cmd.Parameters["value"].Value = brokerIp;
                cmd.ExecuteNonQuery();

                // The same port value also appears inside the image URIs, so both places change
                // together.
                cmd.Parameters["key2"].Value = KEY2_PORT;
                cmd.Parameters["value"].Value = port;
                cmd.ExecuteNonQuery();

                cmd.Parameters["key2"].Value = KEY2_MAC_ADR;
                cmd.Parameters["value"].Value = brokerMac;
                cmd.ExecuteNonQuery();


                // From here the rows point at faceIp and faceMac instead of the broker values.
                cmd.Parameters["key1"].Value = KEY1_BASIC_MESSAGE;
                cmd.Parameters["key2"].Value = KEY2_IP_ADR;
                cmd.Parameters["value"].Value = faceIp;
                cmd.ExecuteNonQuery();

                cmd.Parameters["key1"].Value = KEY1_IMAGE_PATH;
                cmd.Parameters["key2"].Value = KEY2_URI;
                string val = "http://" + faceIp;
                val += ":" + port;
                cmd.Parameters["value"].Value = val;
                cmd.ExecuteNonQuery();

                cmd.Parameters["key1"].Value = KEY1_RT_ALARM;
                cmd.Parameters["key2"].Value = KEY2_IP_ADR;
                cmd.Parameters["value"].Value = faceIp;
                cmd.ExecuteNonQuery();

                cmd.Parameters["key1"].Value = KEY1_SERVER;
                cmd.Parameters["key2"].Value = KEY2_IP_ADR;
                cmd.Parameters["value"].Value = faceIp;
                cmd.ExecuteNonQuery();

                cmd.Parameters["key1"].Value = KEY1_SERVER;
                cmd.Parameters["key2"].Value = KEY2_MAC_ADR;
                cmd.Parameters["value"].Value = faceMac;
                cmd.ExecuteNonQuery();

                cmd.Parameters["key1"].Value = KEY1_SERVER;
                cmd.Parameters["key2"].Value = KEY2_ID;
                // The id is passed in as a string and stored as text in the value column.
                cmd.Parameters["value"].Value = aliveId;
                cmd.ExecuteNonQuery();

                cmd.Parameters["key1"].Value = KEY1_NODE;
                cmd.Parameters["key2"].Value = KEY2_NODE_NO;
                cmd.Parameters["value"].Value = nodeNo;
                cmd.ExecuteNonQuery();

                // Commit is the last step; rc becomes true only if all 13 updates and the commit
                // succeed.
                t.Commit();
                rc = true;

            }
            catch (Exception e)
            {
                MessageBox.Show("Database Update Error !!" + Environment.NewLine + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return (rc);
        }


    }
}
