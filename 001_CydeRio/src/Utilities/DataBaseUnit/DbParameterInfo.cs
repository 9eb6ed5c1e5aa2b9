/*
 * Reads and writes rows of the PostgreSQL parameter_info table, a key1/key2/value store, through
 * Npgsql. Most methods take a connection the caller has already opened and run one fixed query or
 * a short series of UPDATEs on it. Only the two parameterInfoUpdate entry points build their own
 * connection from an IP address and credential fragments, open it and close it afterwards. Callers
 * reach every method through the lazily created Instance. Failures come back as a false return,
 * with the message sent to the console, a message box or an emsg ref argument, depending on the
 * method.
 */
using Npgsql;
using System;

namespace CydeRio.Utilities.DataBaseUnit
{
    // DB内の設定値を取得する共通クラス
    class DbParameterInfo
    {
        // ファイル先頭に置いた変数
        private const string OMM_CONNECT_SQL1 = "Server=";
        private const string OMM_LOCAL_SERVER = "127.0.0.1"; // 0719
        /// <summary>
        /// Credential fragments that follow the "Server=&lt;ip&gt;;" prefix. The Password= value is
        /// left open so that getOmmConnectSql2 and getOmmConnectSql3 can append it at run time from
        /// MainWindow fields.
        /// </summary>
        private const string OMM_CONNECT_SQL21 = "Port=5432;User Id=OMM_USER;Password=";
        private const string OMM_CONNECT_SQL22 = "Database=OMM;";
        private const string OMM_CONNECT_SQL31 = "Port=5432;User Id=BRK_USER;Password=";
        private const string OMM_CONNECT_SQL32 = "Database=BRK;";

        /// <summary>
        /// Default management and HTTP ports used by the short overloads of
        /// parameterInfoUpdateForBroker and parameterInfoUpdateForFaceMatch. They are kept as text
        /// because every value is bound to the UPDATE as a string.
        /// </summary>
        private const string BRK_MNG_PORT = "20001";
        private const string BRK_PORT = "80";
        /// <summary>
        /// Port passed by parameterInfoUpdateForFaceMatch. parameterInfoUpdateCommon uses this one
        /// value for the broker_1 port, the broker_1 image URL and the face-match image URL alike.
        /// </summary>
        private const string FACE_PORT = "80";

        /// <summary>
        /// Lazily created shared instance: the first read constructs it and later reads return the
        /// same object. The class has no instance fields, so callers share nothing but the
        /// constants.
        /// </summary>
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
        /// <summary>
        /// Backing field for Instance; it stays null until the first access.
        /// </summary>
        private static DbParameterInfo instance;

        /// <summary>
        /// key1
        /// </summary>
        private const string KEY1_BASIC_MESSAGE = "basic_Message";
        /// <summary>
        /// key1 values of parameter_info. Each is paired with a key2 value below to address a
        /// single setting row.
        /// </summary>
        private const string KEY1_IMAGE_PATH = "img_save_path";     // image_pathではない
        private const string KEY1_RT_ALARM = "rt_alarm";
        private const string KEY1_SERVER = "server";
        private const string KEY1_NODE = "node";
        private const string KEY1_BROKER1 = "broker_1";
        private const string KEY1_BROKER2 = "broker_2";
        private const string KEY1_FM_NODE = "pair_fm_node";
        private const string KEY1_REQUEST = "request";
        private const string KEY1_FACESAVE = "srh01_save_flag";
        private const string KEY1_SAVEPATH = "img_save_path";
        private const string KEY1_CGI = "cgi";
        private const string KEY1_GPU = "gpu";

        /// <summary>
        /// key2
        /// </summary>
        private const string KEY2_IP_ADR = "ip_address";
        /// <summary>
        /// key2 values. A row is selected by the key1 + key2 pair, so the same key2, such as
        /// ip_address, appears under several key1 groups.
        /// </summary>
        private const string KEY2_PORT = "port";
        private const string KEY2_MAC_ADR = "mac_address";
        private const string KEY2_URI = "URI";
        private const string KEY2_ID = "id";
        private const string KEY2_NODE_NO = "no";
        private const string KEY2_MANAGE_IPA = "brokermanager_ip_address";
        private const string KEY2_MANAGE_PORT = "brokermanager_port";
        private const string KEY2_IMAGE_PATH = "img_save_path_uri";        
        private const string KEY2_ALARM_PATH = "img_save_path_alarm";        
        private const string KEY2_ECNRYPT = "encrypt_key";
        private const string KEY2_FACESAVE = "srh01_save_flag";
        private const string KEY2_ALARM = "alarm";
        private const string KEY2_ALARMHISTORY = "alarm_history";
        private const string KEY2_CAMERA = "camera";
        private const string KEY2_TEMP = "temp";
        private const string KEY2_UNREG_STS = "unregist_status";
        private const string KEY2_UNREG_FUNC = "unregist_func";
        private const string KEY2_UNREG_PERSON = "unregist_person";
        private const string KEY2_SYSTEM = "system";                            // 0216
        private const string KEY2_PRODUCT_NAME = "product_name";             // 0216
        /// <summary>
        /// パス
        /// </summary>
        const string PATH_ALARM = "alarm";
        /// <summary>
        /// Subdirectory names joined under the base path given to faceSavePathBrkUpdate and
        /// faceSavePathUpdate; each one feeds one img_save_path row.
        /// </summary>
        const string PATH_ALARM_HISTORY = "alarmHistory";
        const string PATH_CAMERA = "thumbnail";
        const string PATH_TEMP = "temp";
        const string PATH_FACEMATCH = "FMNode";
        /// <summary>
        /// File name appended after a directory so that FileUtility.dirNameGet receives a file
        /// path. What gets stored is dirNameGet's result for that path.
        /// </summary>
        const string DUMMY_FILE = "dummy.jpg";
        /// <summary>
        /// Macアドレス取得
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <param name="sql">sql</param>
        /// <param name="mac">Macアドレス</param>
        /// <returns></returns>
        public bool macAddressGetCmn(NpgsqlConnection conn, string sql, ref string mac)
        {
            // Runs the caller's SELECT and treats column 0 as the MAC. The result is true only
            // when the final text is non-empty; a NULL value fails the string cast, lands in the
            // catch and gives false.
            bool ret = false;

            NpgsqlDataReader dataReader = null;
            try
            {
                NpgsqlCommand command = new NpgsqlCommand(sql, conn);
                dataReader = command.ExecuteReader();

                // Cleared only after the query has started. If ExecuteReader throws, mac keeps the
                // caller's value; with no rows it ends as string.Empty.
                mac = string.Empty;
                // Every row overwrites mac, so when several rows come back the last one wins. The
                // two callers' SQL uses LIMIT 1, which keeps the result to at most one row.
                while (dataReader.Read())
                {
                    // Macアドレス取得
                    mac = (string)dataReader[0];
                }                
                // 取得したMACアドレスが空でなければ成功
                if (mac != string.Empty)
                {
                    ret = true;
                }
                dataReader.Close();
            }
            catch (System.Exception e)
            {
                // Errors are only printed to the console; the caller just sees false.
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// BRKのMACアドレスを取得
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <param name="mac">取得に成功した場合のMACアドレス</param>
        /// <returns>取得できた場合:true、取得できなかった場合:false</returns>
        public bool brokerMacGet(NpgsqlConnection conn, ref string mac)
        {
            // 指定条件変更(serverに合わせる)
            string sql = "SELECT value FROM parameter_info WHERE Key1='server' AND Key2='mac_address' LIMIT 1;";    // 0801
            // 取得できてたらtrueになる
            return macAddressGetCmn(conn, sql, ref mac);
        }
        /// <summary>
        /// FMのMACアドレスを取得
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <param name="mac">取得に成功した場合のMACアドレス</param>
        /// <returns>取得できた場合:true、取得できなかった場合:false</returns>
        public bool macAddressGetFromDb(NpgsqlConnection conn, ref string mac)
        {
            // MACアドレス取得
            string sql = "SELECT value FROM parameter_info WHERE Key1='server' AND Key2='mac_address' LIMIT 1;";
            // 取得できてたらtrueになる
            return macAddressGetCmn(conn,sql, ref mac);
        }

        /// <summary>
        /// parameter_info更新
        /// </summary>
        /// <param name="connIp">接続先IPアドレス</param>
        /// <param name="brokerIp">振り分けのIPアドレス</param>
        /// <param name="brokerMac">振り分けのMACアドレス </param>
        /// <param name="mgnPort">管理機能のポート番号</param>
        /// <param name="brokerId">振り分けのID</param>
        /// <param name="nodeNo">ノード番号</param>
        /// <returns>成功:true、失敗:false</returns>
        public bool parameterInfoUpdateForBroker(string connIp, string brokerIp, string brokerMac, Int64 brokerId, Int16 nodeNo)
        {
            // Short form that supplies BRK_MNG_PORT as the management port and BRK_PORT as the
            // HTTP port.
            bool ret = false;
            ret = parameterInfoUpdateForBroker(connIp, brokerIp, brokerMac, brokerId, nodeNo, BRK_MNG_PORT, BRK_PORT);
            return ret;
        }
        /// <summary>
        /// Opens its own connection to connIp instead of using one from the caller. It writes the
        /// broker's addressing rows in one transaction and then closes the connection.
        /// </summary>
        public bool parameterInfoUpdateForBroker(string connIp, string brokerIp, string brokerMac, Int64 brokerId, Int16 nodeNo, string mgnPort, string port)
        {
            bool ret = false;
            string connString = OMM_CONNECT_SQL1;

            connString += connIp + ";" + getOmmConnectSql3();
            // The DBCONTO application setting, converted to an integer, becomes the connection
            // timeout.
            connString += "TimeOut=" + Convert.ToInt32(Properties.Settings.Default.DBCONTO) + ";";

            NpgsqlConnection conn = new NpgsqlConnection(connString);
            try
            {
                // If the connection cannot be opened, the error is shown in a message box and the
                // method returns false without running any update.
                conn.Open();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(Properties.Resources.dmsg0201 + Environment.NewLine + ex.Message,
                    Properties.Resources.dmsg0040, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                // DBに接続できないときは処理中止なので途中で返す
                return ret;
            }

            // マニュアル修正対応 20170717
            try
            {
                // The current local time is converted by DtimeConvert into the text written to
                // update_datetime. That text is placed directly into the SQL, while key1, key2 and
                // value are bound parameters.
                System.DateTime dt = System.DateTime.Now;
                string dtstring = CydeRio.Utilities.CommonUnit.DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);       // 20200225

                String sqlcmdUpdate = "UPDATE parameter_info SET value = :value, update_datetime = '" + dtstring + "' WHERE key1 = :key1 AND key2 = :key2";                
                NpgsqlCommand commandUpdate = new NpgsqlCommand(sqlcmdUpdate, conn);
                commandUpdate.Parameters.Add(new NpgsqlParameter("key1", System.Data.DbType.String));
                commandUpdate.Parameters.Add(new NpgsqlParameter("key2", System.Data.DbType.String));
                commandUpdate.Parameters.Add(new NpgsqlParameter("value", System.Data.DbType.String));
                // The statement is prepared once and then re-executed for each setting; only the
                // three parameter values change between runs.
                commandUpdate.Prepare();

                // All thirteen UPDATEs below run between BeginTransaction and Commit. If any of
                // them throws, Commit is skipped and ret stays false.
                NpgsqlTransaction command = conn.BeginTransaction();

                commandUpdate.Parameters["key1"].Value = KEY1_BROKER1;
                commandUpdate.Parameters["key2"].Value = KEY2_MANAGE_IPA;
                commandUpdate.Parameters["value"].Value = brokerIp;
                // The affected-row count n is not checked. An UPDATE that matches no key1/key2 row
                // changes nothing and raises no error, so this method never creates missing
                // settings.
                Int32 n = commandUpdate.ExecuteNonQuery();
                // key1 is still broker_1 from the step above, so this statement updates
                // broker_1/brokermanager_port.
                commandUpdate.Parameters["key2"].Value = KEY2_MANAGE_PORT;
                commandUpdate.Parameters["value"].Value = mgnPort;
                n = commandUpdate.ExecuteNonQuery();

                commandUpdate.Parameters["key1"].Value = KEY1_BROKER1;
                commandUpdate.Parameters["key2"].Value = KEY2_IMAGE_PATH;
                commandUpdate.Parameters["value"].Value = "http://" + brokerIp + ":" + port;
                n = commandUpdate.ExecuteNonQuery();

                commandUpdate.Parameters["key1"].Value = KEY1_BROKER1;
                commandUpdate.Parameters["key2"].Value = KEY2_IP_ADR;
                commandUpdate.Parameters["value"].Value = brokerIp;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_BROKER1;
                commandUpdate.Parameters["key2"].Value = KEY2_PORT;
                commandUpdate.Parameters["value"].Value = port;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_BROKER1;
                commandUpdate.Parameters["key2"].Value = KEY2_MAC_ADR;
                commandUpdate.Parameters["value"].Value = brokerMac;
                n = commandUpdate.ExecuteNonQuery();
                // From here on, the broker's own address also goes into the basic_Message,
                // img_save_path, rt_alarm, server and node groups. parameterInfoUpdateCommon fills
                // these groups with the face-match values instead.
                commandUpdate.Parameters["key1"].Value = KEY1_BASIC_MESSAGE;
                commandUpdate.Parameters["key2"].Value = KEY2_IP_ADR;
                commandUpdate.Parameters["value"].Value = brokerIp;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_IMAGE_PATH;
                commandUpdate.Parameters["key2"].Value = KEY2_URI;
                string imagePath = "http://" + brokerIp;
                imagePath = imagePath + ":" + port;
                commandUpdate.Parameters["value"].Value = imagePath;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_RT_ALARM;
                commandUpdate.Parameters["key2"].Value = KEY2_IP_ADR;
                commandUpdate.Parameters["value"].Value = brokerIp;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_SERVER;
                commandUpdate.Parameters["key2"].Value = KEY2_IP_ADR;
                commandUpdate.Parameters["value"].Value = brokerIp;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_SERVER;
                commandUpdate.Parameters["key2"].Value = KEY2_MAC_ADR;
                commandUpdate.Parameters["value"].Value = brokerMac;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_SERVER;
                commandUpdate.Parameters["key2"].Value = KEY2_ID;
                // IDs and node numbers are stored as decimal text; for example, brokerId 12
                // becomes "12".
                commandUpdate.Parameters["value"].Value = brokerId.ToString();
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_NODE;
                commandUpdate.Parameters["key2"].Value = KEY2_NODE_NO;
                commandUpdate.Parameters["value"].Value = nodeNo.ToString();
                n = commandUpdate.ExecuteNonQuery();

                // Commit is reached only after every update has succeeded, and only then does the
                // method report true.
                command.Commit();
                ret = true;
            }
            catch (System.Exception e)
            {
                // An update failure is only printed to the console. Unlike the connection failure
                // above, no message box is shown.
                Console.WriteLine(e.Message);
            }

            // Reached on both the success and the failure path of the update block, so the
            // connection is closed either way.
            conn.Close();

            return ret;

        }
        /// <summary>
        /// parameter_info更新
        /// </summary>
        /// <param name="connIp">      接続先IPアドレス</param>
        /// <param name="brokerIp">    振り分けのIPアドレス</param>
        /// <param name="brokerMac">   振り分けのMACアドレス </param>
        /// <param name="brokerId">    振り分けのID</param>
        /// <param name="faceIp">      顔照合のIPアドレス</param>
        /// <param name="faceMac">     顔照合のMACアドレス</param>
        /// <param name="faceId">      顔照合のID</param>
        /// <param name="nodeno">      ノード番号</param>
        /// <param name="emsg">        エラーメッセージ</param>
        /// <returns>成功:true、失敗:false</returns>
        public bool parameterInfoUpdateForFaceMatch(
            string connIp,
            string brokerIp,
            string brokerMac,
            Int64 brokerId,
            string faceIp,
            string faceMac,
            Int64 faceId,
            Int16 nodeno,
            ref string emsg
        )
        {
            // Short form that passes BRK_MNG_PORT as the management port and FACE_PORT as the HTTP
            // port. It forwards emsg so that connection errors reach the caller.
            bool ret = false;
            ret = parameterInfoUpdateFaceMatch(connIp, brokerIp,
                                                brokerMac, brokerId,
                                                faceIp, faceMac, faceId,
                                                nodeno, BRK_MNG_PORT, FACE_PORT, ref emsg);
            return ret;
        }
        private bool parameterInfoUpdateFaceMatch(
            string connIp,
            string brokerIp,
            string brokerMac,
            Int64 brokerId,
            string faceIp,
            string faceMac,
            Int64 faceId,
            Int16 nodeNo,
            string mngPort,
            string port,
            ref string emsg
        )
        {
            bool ret = false;
            string connString = OMM_CONNECT_SQL1;
            // Unlike parameterInfoUpdateForBroker, this logs in with the OMM credentials from
            // getOmmConnectSql2 and adds no TimeOut term, so Npgsql's default timeout applies.
            connString = connString + connIp + ";" + getOmmConnectSql2();                // ローカルのOMM

            NpgsqlConnection conn = new NpgsqlConnection(connString);
            try
            {
                conn.Open();
            }
            catch (Exception ex)
            {
                // A connection failure is returned through emsg rather than shown in a message
                // box. emsg is left as passed in on every other path, including update failures.
                emsg = Properties.Resources.dmsg0201 + Environment.NewLine + ex.Message;
                // DBに接続できないときは処理中止なので途中で返す
                return ret;
            }
            // The updates themselves are delegated. A failure there is shown to the user by
            // parameterInfoUpdateCommon's message box, and false is returned.
            ret = parameterInfoUpdateCommon(conn, brokerIp, brokerMac, brokerId, faceIp, faceMac, faceId, nodeNo, mngPort, port);
            // Runs whether or not the update succeeded, because parameterInfoUpdateCommon catches
            // its own exceptions.
            conn.Close();
            return ret;
        }
        private bool parameterInfoUpdateCommon(NpgsqlConnection conn,
            string brokerIp,
            string brokerMac,
            Int64 brokerId,
            string faceIp,
            string faceMac,
            Int64 faceId,
            Int16 nodeNo,
            string mngPort,
            string port)
        {
            // Writes the broker rows from brokerIp and brokerMac, and the server-facing rows from
            // the face-match values, in one transaction on the caller's open connection. It
            // neither opens nor closes conn.
            bool ret = false;

            // マニュアル修正対応 20170717
            try
            {
                System.DateTime dt = System.DateTime.Now;
                string dtstring = CydeRio.Utilities.CommonUnit.DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);       // 20200225
                // Same statement shape as in parameterInfoUpdateForBroker: the timestamp text is
                // embedded, key1/key2/value are bound, and the command is prepared for reuse.
                String sqlcmdUpdate = "UPDATE parameter_info SET value = :value, update_datetime = '" + dtstring + "' WHERE key1 = :key1 AND key2 = :key2";
                NpgsqlCommand commandUpdate = new NpgsqlCommand(sqlcmdUpdate, conn);
                commandUpdate.Parameters.Add(new NpgsqlParameter("key1", System.Data.DbType.String));
                commandUpdate.Parameters.Add(new NpgsqlParameter("key2", System.Data.DbType.String));
                commandUpdate.Parameters.Add(new NpgsqlParameter("value", System.Data.DbType.String));
                commandUpdate.Prepare();

                // Every update below, including the conditional MAC update, runs between here and
                // Commit.
                NpgsqlTransaction command = conn.BeginTransaction();

                commandUpdate.Parameters["key1"].Value = KEY1_BROKER1;
                commandUpdate.Parameters["key2"].Value = KEY2_MANAGE_IPA;
                commandUpdate.Parameters["value"].Value = brokerIp;
                Int32 n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key2"].Value = KEY2_MANAGE_PORT;
                commandUpdate.Parameters["value"].Value = mngPort;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_BROKER1;
                commandUpdate.Parameters["key2"].Value = KEY2_IMAGE_PATH;
                commandUpdate.Parameters["value"].Value = "http://" + brokerIp + ":" + port;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_BROKER1;
                commandUpdate.Parameters["key2"].Value = KEY2_IP_ADR;
                commandUpdate.Parameters["value"].Value = brokerIp;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_BROKER1;
                commandUpdate.Parameters["key2"].Value = KEY2_PORT;
                commandUpdate.Parameters["value"].Value = port;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_BROKER1;
                commandUpdate.Parameters["key2"].Value = KEY2_MAC_ADR;
                commandUpdate.Parameters["value"].Value = brokerMac;
                n = commandUpdate.ExecuteNonQuery();

                // The groups from here on take the face-match address: basic_Message, rt_alarm and
                // server IP all become faceIp.
                commandUpdate.Parameters["key1"].Value = KEY1_BASIC_MESSAGE;
                commandUpdate.Parameters["key2"].Value = KEY2_IP_ADR;
                commandUpdate.Parameters["value"].Value = faceIp;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_IMAGE_PATH;
                commandUpdate.Parameters["key2"].Value = KEY2_URI;
                string imagePath = "http://" + faceIp;
                imagePath = imagePath + ":" + port;
                commandUpdate.Parameters["value"].Value = imagePath;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_RT_ALARM;
                commandUpdate.Parameters["key2"].Value = KEY2_IP_ADR;
                commandUpdate.Parameters["value"].Value = faceIp;
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_SERVER;
                commandUpdate.Parameters["key2"].Value = KEY2_IP_ADR;
                commandUpdate.Parameters["value"].Value = faceIp;
                n = commandUpdate.ExecuteNonQuery();

                // server/mac_address is written only when Utility.macAddressCheck accepts faceMac
                // with these arguments. Otherwise the stored MAC keeps its old value while all the
                // other rows are still updated.
                if (Utility.Instance.macAddressCheck(faceMac, string.Empty, false))
                {
                    //「」以外のMACの場合のみ更新
                    commandUpdate.Parameters["key1"].Value = KEY1_SERVER;
                    commandUpdate.Parameters["key2"].Value = KEY2_MAC_ADR;
                    commandUpdate.Parameters["value"].Value = faceMac;
                    n = commandUpdate.ExecuteNonQuery();
                }

                commandUpdate.Parameters["key1"].Value = KEY1_SERVER;
                commandUpdate.Parameters["key2"].Value = KEY2_ID;
                // faceId becomes server/id as decimal text.
                commandUpdate.Parameters["value"].Value = faceId.ToString();
                n = commandUpdate.ExecuteNonQuery();
                commandUpdate.Parameters["key1"].Value = KEY1_NODE;
                commandUpdate.Parameters["key2"].Value = KEY2_NODE_NO;
                commandUpdate.Parameters["value"].Value = nodeNo.ToString();
                n = commandUpdate.ExecuteNonQuery();

                // Commit is reached only when every preceding update ran without an exception.
                command.Commit();
                ret = true;
            }
            catch (System.Exception e)
            {
                // Failures are shown in a message box and ret stays false; emsg is not touched
                // here.
                System.Windows.MessageBox.Show(Properties.Resources.dmsg0203 + Environment.NewLine + e.Message,
                    Properties.Resources.dmsg0040, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
            }

            return ret;

        }
        /// <summary>
        /// 振り分けのIPアドレスを取得
        /// </summary>
        /// <param name="conn">   コネクション</param>
        /// <param name="brIpAddress">取得に成功した場合の振り分けのIPアドレス</param>
        /// <returns>取得できた場合:true、取得できなかった場合:false</returns>
        public bool brokerIpAddressGet(NpgsqlConnection conn, ref string brIpAddress)
        {
            // 振り分けと顔照合両方設定されてるからどちらか片方だけでOK
            bool ret = false;
            // IPアドレス取得
            try
            {
                // Reads broker_1/ip_address. Each row overwrites brIpAddress and sets ret, so the
                // last row wins. With no row, the caller's value is kept and false is returned.
                string sqlcmd = "SELECT value FROM parameter_info  WHERE key1='broker_1' AND key2='ip_address';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                NpgsqlDataReader dataReader = command.ExecuteReader();
                while (dataReader.Read())
                {
                    // IPアドレス取得
                    string ipAddress = (string)dataReader.GetValue(0);
                    brIpAddress = ipAddress;
                    ret = true;
                }
                dataReader.Close();
            }
            catch (System.Exception e)
            {
                // A NULL value fails the string cast and ends up here. ret is not reset, so it is
                // false only if no earlier row had been read.
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        public bool faceMatchIpAddressGet(NpgsqlConnection conn, ref string fmIpAddress)
        {
            // 振り分けと顔照合両方設定されてるからどちらか片方だけでOK
            bool ret = false;
            // IPアドレス取得
            try
            {
                // Same pattern as brokerIpAddressGet, but reads server/ip_address.
                // parameterInfoUpdateCommon sets that row to the face-match IP, while
                // parameterInfoUpdateForBroker sets it to the broker IP.
                string sqlcmd = "SELECT value FROM parameter_info  WHERE key1='server' AND key2='ip_address';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                NpgsqlDataReader dataReader = command.ExecuteReader();
                while (dataReader.Read())
                {
                    // IPアドレス取得
                    string ipAddress = (string)dataReader.GetValue(0);
                    fmIpAddress = ipAddress;
                    ret = true;
                }
                dataReader.Close();
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 暗号化キーの取得
        /// </summary>
        /// <param name="conn">   コネクション</param>
        /// <param name="regKey">取得に成功した場合の登録値</param>
        /// <returns>取得できた場合:true、取得できなかった場合:false</returns>
        public bool encryptKeyCheck(NpgsqlConnection conn, out string regKey)
        {
            // 暗号化キーの取得
            bool ret = false;
            // regKey is an out parameter, so it is set to empty first. It stays empty when no row
            // exists or the read fails.
            regKey = string.Empty;
            try
            {
                string sqlcmd = "SELECT value FROM parameter_info  WHERE key1='request' AND key2='encrypt_key';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                NpgsqlDataReader dataReader = command.ExecuteReader();
                while (dataReader.Read())
                {
                    // 暗号化キー取得
                    regKey = (string)dataReader.GetValue(0);
                    // true means a row exists, not that it holds a key. After encryptKeyDelete the
                    // row remains with an empty value, so this still returns true with regKey
                    // empty.
                    ret = true;
                }
                dataReader.Close();
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 暗号キーのinsert文実行
        /// </summary>
        /// <param name="conn">   コネクション</param>
        /// <param name="encKey">キー名</param>
        /// <returns>正常終了:true、エラー:false</returns>
        public bool encryptKeySet(NpgsqlConnection conn, string encKey)
        {
            // 暗号化キーの登録
            bool ret = false;

            try
            {
                // Inserts a request/encrypt_key row with use_class 1, synchronism_flg 1,
                // delete_flg 0, 'system' as both users, and the server's now() for both
                // timestamps. A null encKey is stored as an empty string.
                string sqlcmd = "INSERT INTO parameter_info (use_class, key1, key2, value, synchronism_flg, delete_flg, create_user, create_datetime, update_user, update_datetime) VALUES (1,'request','encrypt_key',:value,1,0,'system',now(),'system',now())";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", encKey ?? string.Empty);
                Int32 n = command.ExecuteNonQuery();
                // true only means the INSERT ran without throwing; the affected-row count n is not
                // checked.
                ret = true;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 暗号キーのinsert文実行(omm用)
        /// </summary>
        /// <param name="conn">   コネクション</param>
        /// <param name="encKey">キー名</param>
        /// <returns>正常終了:true、エラー:false</returns>
        public bool encryptKeyOmmSet(NpgsqlConnection conn, string encKey)
        {
            // 暗号化キーの登録
            bool ret = false;

            try
            {
                // OMM variant: inserts the same row but without synchronism_flg and delete_flg, so
                // those columns get whatever the table defines for them.
                string sqlcmd = "INSERT INTO parameter_info (use_class, key1, key2, value, create_user, create_datetime, update_user, update_datetime) VALUES (1,'request','encrypt_key',:value,'system',now(),'system',now())";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", encKey ?? string.Empty);
                Int32 n = command.ExecuteNonQuery();
                ret = true;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 暗号キーのupdate文実行
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <param name="encKey">キー名</param>
        /// <returns>正常終了:true、エラー:false</returns>
        public bool encryptKeyUpdate(NpgsqlConnection conn, string encKey)
        {
            // 暗号化キーの更新
            bool ret = false;

            try
            {
                // Also sets delete_flg back to 0, so a key soft-deleted by encryptKeyDelete
                // becomes active again with the new value.
                string sqlcmd = "UPDATE parameter_info SET value=:value, delete_flg = 0, update_datetime='now()' WHERE key1='request' AND key2='encrypt_key';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", encKey ?? string.Empty);
                Int32 n = command.ExecuteNonQuery();
                ret = true;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 暗号キーのupdate文実行(omm用)
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <param name="encKey">キー名</param>
        /// <returns>正常終了:true、エラー:false</returns>
        public bool encryptKeyOmmUpdate(NpgsqlConnection conn, string encKey)
        {
            // 暗号化キーの更新
            bool ret = false;

            try
            {
                // OMM variant: leaves delete_flg unchanged and replaces only value and
                // update_datetime.
                string sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='request' AND key2='encrypt_key';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", encKey ?? string.Empty);
                Int32 n = command.ExecuteNonQuery();
                ret = true;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 暗号キーのdelete文実行
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <returns>正常終了:true、エラー:false</returns>
        public bool encryptKeyDelete(NpgsqlConnection conn)
        {
            // 暗号化キーの削除
            bool ret = false;

            try
            {
                // Soft delete: the row stays in the table with an empty value and delete_flg 1, so
                // encryptKeyCheck still finds it. encryptKeyUpdate can later restore it.
                string sqlcmd = "UPDATE parameter_info SET value='', delete_flg = 1, update_datetime='now()' WHERE key1='request' AND key2='encrypt_key';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                Int32 n = command.ExecuteNonQuery();
                ret = true;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 顔情報保存設定の取得
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <returns>取得できた場合:true、取得できなかった場合:false</returns>
        public bool faceSaveCheck(NpgsqlConnection conn)
        {
            bool ret = false;

            // 顔情報保存設定の取得
            try
            {
                string sqlcmd = "SELECT value FROM parameter_info  WHERE key1='srh01_save_flag' AND key2='srh01_save_flag';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                NpgsqlDataReader dataReader = command.ExecuteReader();
                while (dataReader.Read())
                {
                    string faceSave = (string)dataReader.GetValue(0);
                    // Only the exact text "1" counts as enabled. "0", any other text, a missing
                    // row or a read error all give false. When several rows match, any row holding
                    // "1" makes the result true.
                    if (faceSave == "1")
                    {
                        // 保存に変更
                        ret = true;
                    }
                }
                dataReader.Close();
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 顔情報保存設定を保存に変更
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <returns>正常終了:true、エラー:false</returns>
        public bool faceSaveOn(NpgsqlConnection conn)
        {
            bool ret = false;
            // Stores "1", the only value faceSaveCheck treats as enabled.
            ret = faceSaveUpdate(conn, "1");
            return ret;
        }
        /// <summary>
        /// 顔情報保存設定を非保存に変更
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <returns>正常終了:true、エラー:false</returns>
        public bool faceSaveOff(NpgsqlConnection conn)
        {
            bool ret = false;
            // Stores "0"; faceSaveCheck reads anything other than "1" as disabled.
            ret = faceSaveUpdate(conn, "0");
            return ret;
        }
        private bool faceSaveUpdate(NpgsqlConnection conn, string value)
        {
            bool ret = false;

            try
            {
                // Shared writer for faceSaveOn and faceSaveOff. A null value is bound as an empty
                // string, and an UPDATE that finds no srh01_save_flag row still returns true.
                string sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='srh01_save_flag' AND key2='srh01_save_flag';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", value ?? string.Empty);
                Int32 n = command.ExecuteNonQuery();
                ret = true;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return ret;
        }
        /// <summary>
        /// 顔画像保存パスの取得
        /// </summary>
        /// <param name="conn">   コネクション</param>
        /// <param name="pathName">取得に成功した場合の保存パス</param>
        /// <returns>取得できた場合:true、取得できなかった場合:false</returns>
        public bool faceSavePathGet(NpgsqlConnection conn, out string pathName)
        {
            bool ret = false;
            // pathName is an out parameter, so it is cleared first. It stays empty when no row
            // exists or the read fails.
            pathName = "";

            // 保存パス取得
            try
            {
                string sqlcmd = "SELECT value FROM parameter_info  WHERE key1='img_save_path' AND key2='alarm_history';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                NpgsqlDataReader dataReader = command.ExecuteReader();
                while (dataReader.Read())
                {
                    string faceSave = (string)dataReader.GetValue(0);
                    // The caller receives parentDirectoryGet's result for the stored alarm_history
                    // value. The two faceSavePath update methods build that value from pathName
                    // plus the alarmHistory subfolder.
                    pathName = CydeRio.Utilities.FileUnit.FileUtility.Instance.parentDirectoryGet(faceSave);
                    ret = true;
                }
                dataReader.Close();
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 顔照合画像保存パスの更新・Brk1パス更新
        /// </summary>
        /// <param name="conn">    コネクション</param>
        /// <param name="pathName">保存するパス</param>
        /// <returns>正常終了:true、エラー:false</returns>
        public bool faceSavePathBrkUpdate(NpgsqlConnection conn, string pathName)
        {
            bool ret = false;

            string useDir = "";
            try
            {
                // For example, pathName "D:/img" passes "D:/img/alarm/dummy.jpg" to dirNameGet.
                // Any backslash in the result is then turned into '/' before the value is stored.
                useDir = CydeRio.Utilities.FileUnit.FileUtility.Instance.dirNameGet(pathName + "/" + PATH_ALARM + "/" + DUMMY_FILE);
                useDir = useDir.Replace(@"\", "/");
                string sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='img_save_path' AND key2='alarm';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", useDir ?? string.Empty);
                // Each UPDATE runs on its own, outside any transaction. If a later statement
                // throws, rows already updated keep their new values and the method returns false.
                Int32 n = command.ExecuteNonQuery();
                // 照合アラームで見る照会対象絞り込み表示は下記アラームの方を見る 0325
                useDir = CydeRio.Utilities.FileUnit.FileUtility.Instance.dirNameGet(pathName + "/" + PATH_ALARM + "/" + DUMMY_FILE);
                useDir = useDir.Replace(@"\", "/");
                // broker_1/img_save_path_alarm is built from the same alarm path as
                // img_save_path/alarm in this method.
                sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='broker_1' AND key2='img_save_path_alarm';";
                command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", useDir ?? string.Empty);
                n = command.ExecuteNonQuery();

                // alarm_history uses the alarmHistory subfolder; faceSavePathGet reads this row
                // back.
                useDir = CydeRio.Utilities.FileUnit.FileUtility.Instance.dirNameGet(pathName + "/" + PATH_ALARM_HISTORY + "/" + DUMMY_FILE);
                useDir = useDir.Replace(@"\", "/");
                sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='img_save_path' AND key2='alarm_history';";
                command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", useDir ?? string.Empty);
                n = command.ExecuteNonQuery();

                // The camera row is built from the thumbnail subfolder, PATH_CAMERA.
                useDir = CydeRio.Utilities.FileUnit.FileUtility.Instance.dirNameGet(pathName + "/" + PATH_CAMERA + "/" + DUMMY_FILE);
                useDir = useDir.Replace(@"\", "/");
                sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='img_save_path' AND key2='camera';";
                command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", useDir ?? string.Empty);
                n = command.ExecuteNonQuery();

                // The temp row is built from the temp subfolder.
                useDir = CydeRio.Utilities.FileUnit.FileUtility.Instance.dirNameGet(pathName + "/" + PATH_TEMP + "/" + DUMMY_FILE);
                useDir = useDir.Replace(@"\", "/");
                sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='img_save_path' AND key2='temp';";
                command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", useDir ?? string.Empty);
                n = command.ExecuteNonQuery();

                // true means all five UPDATEs ran without throwing; an UPDATE that matches no row
                // is not treated as an error.
                ret = true;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return ret;
        }
        /// <summary>
        /// 顔照合画像保存パスの更新
        /// </summary>
        /// <param name="conn">    コネクション</param>
        /// <param name="pathName">保存するパス</param>
        /// <returns>正常終了:true、エラー:false</returns>
        public bool faceSavePathUpdate(NpgsqlConnection conn, string pathName)
        {
            bool ret = false;

            string useDir = "";
            try
            {
                // This step is the only difference from faceSavePathBrkUpdate: img_save_path/alarm
                // is built from alarm/FMNode, e.g. "D:/img/alarm/FMNode/dummy.jpg" for pathName
                // "D:/img". broker_1/img_save_path_alarm below is still built from
                // "D:/img/alarm/dummy.jpg".
                useDir = CydeRio.Utilities.FileUnit.FileUtility.Instance.dirNameGet(pathName + "/" + PATH_ALARM + "/" + PATH_FACEMATCH + "/" + DUMMY_FILE);
                useDir = useDir.Replace(@"\", "/");
                string sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='img_save_path' AND key2='alarm';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", useDir ?? string.Empty);
                Int32 n = command.ExecuteNonQuery();

                // 照合アラームで見る照会対象絞り込み表示は下記アラームの方を見る 0325
                useDir = CydeRio.Utilities.FileUnit.FileUtility.Instance.dirNameGet(pathName + "/" + PATH_ALARM + "/" + DUMMY_FILE);
                // Backslashes in dirNameGet's result are turned into '/' before storing, as in
                // every step of this method.
                useDir = useDir.Replace(@"\", "/");
                sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='broker_1' AND key2='img_save_path_alarm';";
                command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", useDir ?? string.Empty);
                n = command.ExecuteNonQuery();

                // alarm_history is built from the alarmHistory subfolder, the row that
                // faceSavePathGet reads back.
                useDir = CydeRio.Utilities.FileUnit.FileUtility.Instance.dirNameGet(pathName + "/" + PATH_ALARM_HISTORY + "/" + DUMMY_FILE);
                useDir = useDir.Replace(@"\", "/");
                sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='img_save_path' AND key2='alarm_history';";
                command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", useDir ?? string.Empty);
                n = command.ExecuteNonQuery();

                // The camera row is built from the thumbnail subfolder, PATH_CAMERA.
                useDir = CydeRio.Utilities.FileUnit.FileUtility.Instance.dirNameGet(pathName + "/" + PATH_CAMERA + "/" + DUMMY_FILE);
                useDir = useDir.Replace(@"\", "/");
                sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='img_save_path' AND key2='camera';";
                command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", useDir ?? string.Empty);
                n = command.ExecuteNonQuery();

                // The temp row is built from the temp subfolder.
                useDir = CydeRio.Utilities.FileUnit.FileUtility.Instance.dirNameGet(pathName + "/" + PATH_TEMP + "/" + DUMMY_FILE);
                useDir = useDir.Replace(@"\", "/");
                sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='img_save_path' AND key2='temp';";
                command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", useDir ?? string.Empty);
                n = command.ExecuteNonQuery();

                // As in faceSavePathBrkUpdate, the five UPDATEs run without a transaction, and
                // true means none of them threw.
                ret = true;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }

            return ret;
        }
        /// <summary>
        /// 非登録人物情報取得
        /// </summary>
        /// <param name="conn">    コネクション</param>
        /// <param name="unreg">   非登録者・不審者算定false/登録者に対してのみ制御true</param>
        /// <param name="unregVal">0:指定なし 1：非登録者対象のみ 2：不審者対象のみ 3：両方</param>
        /// <param name="emsg">    取得に失敗した場合のエラーメッセージ</param>
        /// <returns>取得できた場合:true、取得できなかった場合:false</returns>
        public bool unregistFuncGet(NpgsqlConnection conn, ref bool unreg, ref string unregVal, ref string emsg)
        {
            bool ret = false;
            // These are the values returned when no row exists or the query fails: unreg false,
            // unregVal "0" and emsg empty.
            unreg = false;
            emsg = "";
            unregVal = "0";

            // 非登録人物情報の取得
            try
            {
                string sqlcmd = "SELECT value FROM parameter_info  WHERE key1='request' AND key2='unregist_func';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                NpgsqlDataReader dataReader = command.ExecuteReader();
                while (dataReader.Read())
                {
                    string value = (string)dataReader.GetValue(0);
                    unregVal = value;
                    // Any value other than "0" sets unreg, so "1", "2" and "3" all give true, and
                    // so does an empty or unexpected string. unregVal keeps the raw text for
                    // callers that need the distinction.
                    if (value != "0")
                    {
                        // 非登録者対象
                        unreg = true;
                    }
                    // Becomes true as soon as a row has been read, whatever its value.
                    ret = true;
                }
                dataReader.Close();
            }
            catch (System.Exception e)
            {
                // Errors go to emsg instead of the console. unreg and unregVal keep whatever was
                // set before the failure.
                emsg = e.Message;
            }
            return ret;
        }
        /// <summary>
        /// 非登録人物情報設定
        /// </summary>
        /// <param name="conn">    コネクション</param>
        /// <param name="uStatus"> 非登録人物の状態</param>
        /// <param name="uFunc">   0:指定なし 1：非登録者対象のみ 2：不審者対象のみ 3：両方</param>
        /// <param name="emsg">    更新に失敗した場合のエラーメッセージ</param>
        /// <returns>正常終了:true、エラー:false</returns>
        public bool unregistFuncSet(NpgsqlConnection conn, string uStatus, string uFunc, ref string emsg)
        {
            bool ret = false;
            emsg = "";

            // 非登録人物情報の更新
            try
            {
                // Status is written before func, without a transaction. If the second UPDATE
                // fails, the new status stays with the old func, and emsg carries the error.
                string sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='request' AND key2='unregist_status';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", uStatus ?? string.Empty);
                Int32 n = command.ExecuteNonQuery();
                sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='request' AND key2='unregist_func';";
                command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", uFunc ?? string.Empty);
                n = command.ExecuteNonQuery();

                ret = true;
            }
            catch (System.Exception e)
            {
                emsg = e.Message;
            }
            return ret;
        }
        /// <summary>
        /// 非登録人物パスの取得
        /// </summary>
        /// <param name="conn">    コネクション</param>
        /// <param name="unregPath">非登録人物画像パス格納域</param>
        /// <param name="emsg">    取得に失敗した場合のエラーメッセージ</param>
        /// <returns>テーブル有り:true、テーブル無し:false</returns>
        public bool unregistPersonPathGet(NpgsqlConnection conn, ref string unregPath, ref string emsg)
        {
            bool ret = false;
            // Default path returned when the row is missing or the read fails. unregPath is always
            // assigned, and ret tells whether the value came from the database.
            string value = "C:ASF900\\img\\alarm\\FMNpde\\unregist\\person.jpg";
            // パス取得
            try
            {
                string sqlcmd = "SELECT value FROM parameter_info  WHERE key1='img_save_path' AND key2='unregist_person';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                NpgsqlDataReader dataReader = command.ExecuteReader();
                while (dataReader.Read())
                {
                    // パス取得
                    value = (string)dataReader.GetValue(0);
                    ret = true;
                }
                dataReader.Close();
            }
            catch (System.Exception e)
            {
                // The error text goes to emsg, and unregPath still receives the default or last
                // value read.
                emsg = e.Message;
            }
            unregPath = value;
            return ret;
        }
        /// <summary>
        /// 非登録人物パスの更新
        /// </summary>
        /// <param name="conn">    コネクション</param>
        /// <param name="unregPath">非登録人物画像パス</param>
        /// <param name="emsg">    更新に失敗した場合のエラーメッセージ</param>
        /// <returns>正常終了:true、エラー:false</returns>
        public bool unregistPersonPathUpdate(NpgsqlConnection conn, string unregPath, ref string emsg)
        {
            bool ret = false;
            // パス更新
            try
            {
                string sqlcmd = "UPDATE parameter_info SET value=:value, update_datetime='now()' WHERE key1='img_save_path' AND key2='unregist_person';";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                // A null path becomes an empty string. Like the other writers, this reports true
                // even when no img_save_path/unregist_person row exists.
                command.Parameters.AddWithValue("value", unregPath ?? string.Empty);
                Int32 n = command.ExecuteNonQuery();
                ret = true;
            }
            catch (System.Exception e)
            {
                emsg = e.Message;
            }
            return ret;
        }
        /// <summary>
        /// parameterInfo取得
        /// </summary>
        /// <param name="conn">   コネクション</param>
        /// <param name="key1">取得対象のキー</param>
        /// <param name="key2">取得対象のキー</param>
        /// <param name="value">取得対象の値</param>
        /// <returns>
        ///       正常終了:true、
        ///       エラー:false
        /// </returns>
        private bool ParameterInfoGet(NpgsqlConnection conn, string key1, string key2, ref string value)
        {
            // Generic lookup used by SslParameterUpdate. It returns the first matching row's
            // value, and true only when that value is non-empty; no row, an empty value or an
            // error gives false.
            bool ret = false;

            NpgsqlDataReader dataReader = null;

            string sqlcmd = "SELECT value FROM parameter_info WHERE key1=:key1 AND key2=:key2;";
            try
            {
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("key1", key1 ?? string.Empty);
                command.Parameters.AddWithValue("key2", key2 ?? string.Empty);
                dataReader = command.ExecuteReader();

                // Cleared only after the query has started, so if ExecuteReader throws, value
                // keeps the caller's content.
                value = string.Empty;
                while (dataReader.Read())
                {
                    value = (string)dataReader[0];
                    // Only the first row is read; the loop exits at once.
                    break;
                }
                dataReader.Close();
                dataReader = null;

                if (value != string.Empty)
                {
                    ret = true;
                }
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// parameter_info更新
        /// </summary>
        /// <param name="conn"> コネクション</param>
        /// <param name="key1"> 更新対象のキー</param>
        /// <param name="key2"> 更新対象のキー</param>
        /// <param name="value">更新対象の値</param>
        /// <returns></returns>
        private bool ParameterInfoUpdate(NpgsqlConnection conn, string key1, string key2, string value)
        {
            // Generic key1/key2 writer. All three values are bound, nulls become empty strings,
            // and true only means the UPDATE did not throw.
            bool ret = false;
            try
            {
                string sqlcmd = "UPDATE parameter_info SET value=:value,update_datetime='now()' WHERE key1=:key1 AND key2=:key2;";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                command.Parameters.AddWithValue("value", value ?? string.Empty);
                command.Parameters.AddWithValue("key1", key1 ?? string.Empty);
                command.Parameters.AddWithValue("key2", key2 ?? string.Empty);
                command.ExecuteNonQuery();
                ret = true;
            }
            catch (System.Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// PG内のSSL有効無効とポート番号を変更する
        /// </summary>
        /// <param name="conn"> コネクション</param>
        /// <param name="ssl"> SSLを有効にするかどうか</param>
        /// <param name="port"> ポート番号</param>
        /// <returns></returns>
        public bool SslParameterUpdate(NpgsqlConnection conn, bool ssl, string port)
        {
            bool ret = false;
            string sqlValue = string.Empty;
            string sqlValue2 = string.Empty;
            string sqlValue3 = string.Empty;
            // The three lookup results are not checked; a missing row leaves its value as
            // string.Empty.
            ParameterInfoGet(conn, KEY1_BROKER1, KEY2_IMAGE_PATH, ref sqlValue);
            ParameterInfoGet(conn, KEY1_IMAGE_PATH, KEY2_URI, ref sqlValue2);
            ParameterInfoGet(conn, KEY1_CGI, KEY2_ALARM, ref sqlValue3);
            string[] splitWord = sqlValue.Split(':');
            string[] splitWord2 = sqlValue2.Split(':');
            string[] splitWord3 = sqlValue3.Split(':');
            if (ssl)
            {
                sqlValue = "https:" + splitWord[1] + ":" + port;
                sqlValue2 = "https:" + splitWord2[1] + ":" + port;
                sqlValue3 = "https:" + splitWord3[1] + ":" + port;
            }
            else
            {
                sqlValue = "http:" + splitWord[1] + ":" + port;
                sqlValue2 = "http:" + splitWord2[1] + ":" + port;
                sqlValue3 = "http:" + splitWord3[1];
            }
            ParameterInfoUpdate(conn, KEY1_BROKER1, KEY2_IMAGE_PATH, sqlValue);
            ParameterInfoUpdate(conn, KEY1_IMAGE_PATH, KEY2_URI, sqlValue2);
            ParameterInfoUpdate(conn, KEY1_CGI, KEY2_ALARM, sqlValue3);
            // broker_1/port is overwritten only when the BRK_FM_HTTPS setting is on. Otherwise the
            // stored port keeps its value even though the URLs change.
            if (CydeRio.Properties.Settings.Default.BRK_FM_HTTPS)
            {
                // 入力したsslポート番号をセットする
                ParameterInfoUpdate(conn, KEY1_BROKER1, KEY2_PORT, port);
            }
            // Always true once the updates have run; the results of the individual get and update
            // calls are not consulted.
            ret = true;
            return ret;
        }
        /// <summary>
        /// GPU情報の取得
        /// </summary>
        /// <param name="conn">コネクション</param>
        /// <param name="product_name">取得できたGPU情報を格納する変数</param>
        /// <param name="minimal">顔照合プログラムを初期値無しで起動させる値を格納する変数</param>
        /// <param name="emsg">DB処理が正常に終了しなかった場合にセットされるエラーメッセージを格納する変数</param>
        /// <returns>取得できた場合:true、取得できなかった場合:false</returns>
        public bool GpuInfoGet(NpgsqlConnection conn, ref string product_name, ref string minimal, ref string emsg)
        {
            bool ret = false;
            // Defaults returned when a row is missing or the query fails: product_name "", minimal
            // "0" and emsg empty.
            product_name = "";
            emsg = "";
            minimal = "0";

            // GPU情報の取得

            try
            {
                // Both settings come back in one query, and the rows are told apart by key2.
                string sqlcmd = "SELECT key1, key2, value FROM parameter_info  WHERE (key1='server' AND key2='system') OR (key1='gpu' AND key2='product_name');";
                NpgsqlCommand command = new NpgsqlCommand(sqlcmd, conn);
                NpgsqlDataReader dataReader = command.ExecuteReader();
                while (dataReader.Read())
                {
                    string key1 = (string)dataReader.GetValue(0);
                    string key2 = (string)dataReader.GetValue(1);
                    string val = (string)dataReader.GetValue(2);
                    // When MINIMAL_PRODUCT_CHECK is false, every value read is replaced by "0".
                    // Both minimal and product_name then come out as "0" if their rows exist,
                    // while product_name stays "" if the gpu row is missing.
                    if (CydeRio.Properties.Settings.Default.MINIMAL_PRODUCT_CHECK == false) 
                    {
                        // 制限機能追加.品名の無い物を元にGPUリストを調べるので最小品名もクリアするようにする
                        val = "0";
                    }
                    if (key2 == KEY2_SYSTEM)
                    {
                        // 最小システム
                        minimal = val;
                    }
                    else if (key2 == KEY2_PRODUCT_NAME)
                    {
                        // GPU情報
                        product_name = val;
                    }
                }
                dataReader.Close();
                // true even when neither row exists; the defaults set above are then returned.
                ret = true;
            }
            catch (System.Exception e)
            {
                // Errors go to emsg and ret stays false; values assigned from rows read before the
                // failure are kept.
                emsg = e.Message;
            }

            return ret;
        }
        private string getOmmConnectSql2()
        {
            // OMM login fragment used by parameterInfoUpdateFaceMatch: the port, OMM_USER, the
            // password taken from MainWindow.p3, and the OMM database.
            return OMM_CONNECT_SQL21 + MainWindow.p3 + ";Database=OMM;";
        }
        private string getOmmConnectSql3()
        {
            // BRK login fragment used by the long parameterInfoUpdateForBroker overload: the port,
            // BRK_USER, the password taken from MainWindow.p1, and the BRK database.
            return OMM_CONNECT_SQL31 + MainWindow.p1 + ";Database=BRK;";
        }
    }
}
