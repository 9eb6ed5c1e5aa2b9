/*
 * Upgrades the PostgreSQL databases named BRK, OMM and MM on one server. It checks a connection
 * through the postgres account, creates each database's role and database if absent, and runs
 * per-database lists of SQL script files read as Shift_JIS from under the start directory. It also
 * moves OMM notification recipients into the BRK terminal_info table. SrvIp, SrvPort and
 * PostgresPassword set the shared connection target and are read by the methods that connect. Each
 * public method builds its own connection string and opens and closes its own connection. The
 * Create* methods log in as postgres, while updateBRK/MM/OMM and ConvertNotificationDestination
 * log in as each database's own role, so those roles have to exist before they can connect.
 */
using System;
using System.IO;
using System.Collections;
using Npgsql;
using ASF900VersionUp.Utilities.SystemUnit;
using CydeRio.Utilities.SystemUnit;

namespace ASF900VersionUp.Utilities
{
    #region["OMM 通知先情報 クラス"]
    /// <summary>
    /// One row read from the OMM notification_destination_information table, plus the hardware
    /// address resolved for its host. _mac is empty when the lookup threw or returned all zeros.
    /// </summary>
    internal class OMM_NotificationDestinationInfo
    {
        /// <summary>
        /// Read from the host column; also the key for the address lookup and for host-based
        /// matching in BRK.
        /// </summary>
        public string _host;            // OMM_ホスト名
        public string _port;            // OMM_ポート番号
        /// <summary>
        /// Stays null when macAddressSet returns false, since no branch assigns it in that case.
        /// </summary>
        public string _mac;             // OMM_MACアドレス
    }
    #endregion

    #region["BRK 端末情報 クラス"]
    class BRK_TerminalInfo
    {
        public string _seq;
        public string _mac;
        public string _host;
    }
    #endregion
    

    /// <summary>
    /// 【ASF950 V3.12 対応版】 RDBアップデートクラス
    /// </summary>
    public class updateRdbV4
    {
        #region PropertyGet/Set
        /// <summary>
        /// Server address for every connection string built here except the BRK one in
        /// ConvertNotificationDestination, which uses the broker address read from OMM; defaults to
        /// loopback.
        /// </summary>
        public string SrvIp
        {
            get
            {
                return this.m_ServerIp;
            }
            set
            {
                this.m_ServerIp = value;
            }
        }
        /// <summary>
        /// Port for every connection here, the broker connection included; defaults to 5432.
        /// </summary>
        public int SrvPort
        {
            get
            {
                return this.m_ServerPort;
            }
            set
            {
                this.m_ServerPort = value;
            }
        }
        /// <summary>
        /// Reads and writes slot 2 of POSTGRES_INFO, so setting it changes the password used by
        /// CheckConnection and the Create* methods.
        /// </summary>
        public string PostgresPassword
        {
            get
            {
                return this.POSTGRES_INFO[2];
            }
            set
            {
                this.POSTGRES_INFO[2] = value;
            }
        }
        #endregion

        # region "private静的定数"
        /// <summary>
        /// Index 0 is the database name, 1 the role and 2 the role's password. Create* and
        /// executeSqls read them in that order. The passwords are the ones that MainWindow
        /// reads through the key library at start, as DbConnect uses them.
        /// </summary>
        static readonly string[] BRK_INFO = { "BRK", "BRK_USER", MainWindow.p1 }; // RDBサーバー上に作成するBRKのデータベース名
        static readonly string[] OMM_INFO = { "OMM", "OMM_USER", MainWindow.p3 }; // RDBサーバー上に作成するOMMのデータベース名
        static readonly string[] MM_INFO = { "MM", "MM_USER", MainWindow.p2 }; // RDBサーバー上に作成するMMのデータベース名
        #endregion

        # region "Private定数"
        /// <summary>
        /// A per-instance array, so one instance's PostgresPassword does not affect another; slot
        /// order is name, user, password, as in BRK_INFO.
        /// </summary>
        private string[] POSTGRES_INFO = { "postgres", "postgres", "postgres" }; // @PostgreSQL に接続をする際の DB 名、ユーザ名、パスワード

        private string m_ServerIp = "127.0.0.1";  // ティップ端末から見たＤＢサーバのアドレス 
        private int m_ServerPort = 5432;

        /// <summary>
        /// Prefixed verbatim to each script path; every path begins with a backslash, so the two
        /// are joined without adding a separator.
        /// </summary>
        private string m_CurrentDir = ""; // スクリプトの起動場所

        /// <summary>
        /// Run in array order by executeSqls over one BRK-role connection; each file's whole text
        /// is sent as a single command.
        /// </summary>
        static string[] BRK_CREATE_TABLE_SQLS = { @"\script\v4.0\Broker\BRK\01_table\ALTER_TABLE_rt_alarm_matching_info.sql",
                                                  @"\script\v4.0\Broker\BRK\02_ins\parameter_info.sql" };

        /// <summary>
        /// clear.sql comes first, so it runs before the OMM ALTER and insert scripts.
        /// </summary>
        static string[] OMM_CREATE_TABLE_SQLS = { @"\script\v4.0\FMnode\OMM\clear.sql",
                                                  @"\script\v4.0\FMNode\OMM\01_table\ALTER_TABLE_rt_alarm_matching_info.sql",
                                                  @"\script\v4.0\FMnode\OMM\02_ins\parameter_info.sql"};

        /// <summary>
        /// The MM list runs clear.sql, then three ALTER TABLE scripts, then the function script
        /// last.
        /// </summary>
        static string[] MM_CREATE_TABLE_SQLS = { @"\script\v4.0\FMnode\MM\clear.sql",
                                          @"\script\v4.0\FMNode\MM\01_table\ALTER_TABLE_face_md_data_related_info.sql",
                                          @"\script\v4.0\FMNode\MM\01_table\ALTER_TABLE_regist_work.sql",
                                          @"\script\v4.0\FMNode\MM\01_table\ALTER_TABLE_person_regist_work.sql",
                                          @"\script\v4.0\FMNode\MM\03_pgsql\fnc_person_face_md_data_related_info_update.sql" };
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="currentDir">スクリプトの起動場所</param>
        public updateRdbV4(string currentDir)
        {
            m_CurrentDir = currentDir;
        }

        #region "＜BRK＞update BRK Execute"
        /// <summary>
        /// updateBRK実行
        /// </summary>
        /// <param name="message">メッセージ格納</param>
        /// <returns>true：現時点で返却がない場合は作成が成功。false：現時点で返却がない場合は作成が失敗。</returns>
        public bool updateBRK(out string message)
        {
            // Runs the BRK scripts as the BRK role; message carries only connection, file-read or
            // driver errors, because per-script messages from executeSql are not passed back.
            return executeSqls(BRK_INFO, BRK_CREATE_TABLE_SQLS, out message);
        }

        /// <summary>
        /// updateMM実行
        /// </summary>
        /// <param name="message">メッセージ格納</param>
        /// <returns>true：現時点で返却がない場合は作成が成功。false：現時点で返却がない場合は作成が失敗。</returns>
        public bool updateMM(out string message)
        {
            return executeSqls(MM_INFO, MM_CREATE_TABLE_SQLS, out message);
        }

        /// <summary>
        /// updateOMM実行
        /// </summary>
        /// <param name="message">メッセージ格納</param>
        /// <returns>true：現時点で返却がない場合は作成が成功。false：現時点で返却がない場合は作成が失敗。</returns>
        public bool updateOMM(out string message)
        {
            return executeSqls(OMM_INFO, OMM_CREATE_TABLE_SQLS, out message);
        }

        /// <summary>
        /// ＤＢサーバの接続チェックを行なう
        /// </summary>
        /// <param name="message">メッセージ格納</param>
        /// <returns>true：現時点で返却がない場合は成功。false：現時点で返却がない場合は失敗。</returns>
        public bool CheckConnection(out string message)
        {
            // Success means only that Open returned for the postgres account; no statement is run.
            bool result = false;
            message = "";

            // ＤＢ接続検査シーケンス
            string conn_str = "Server=" + m_ServerIp + ";" +
                              "Port=" + m_ServerPort.ToString() + ";" +
                              "User Id=" + POSTGRES_INFO[1] + ";" +
                              "Password=" + POSTGRES_INFO[2] + ";" +
                              "Database=" + POSTGRES_INFO[0] + ";";

            // DBCMDTO and DBCONTO come from application settings; only this method adds timeouts,
            // so the other connections use the driver defaults.
            conn_str += "CommandTimeOut=" + ASF900VersionUp.Properties.Settings.Default.DBCMDTO.ToString() + ";";
            conn_str += "TimeOut=" + ASF900VersionUp.Properties.Settings.Default.DBCONTO.ToString() + ";";

            NpgsqlConnection conn = new NpgsqlConnection(conn_str);
            try
            {
                conn.Open();
                result = true;
            }
            catch (NpgsqlException e)
            {
                // message was just set to empty, so += and = give the same text here.
                message += e.Message;
                result = false;
            }
            catch (Exception e)
            {
                message = e.Message;
                result = false;
            }
            finally
            {
                // クローズ
                conn.Close();
            }
            return result;
        }

        /// <summary>
        /// 一括実行シーケンス
        /// </summary>
        /// <param name="db_info"></param>
        /// <param name="sqls"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        private bool executeSqls(string[] db_info, string[] sqls, out string message)
        {
            // Connects as the given database's role and runs each script file in order; db_info
            // follows the name, role, password order of BRK_INFO.
            bool result = false;
            message = "";

            string conn_str = "Server=" + m_ServerIp + ";" +
                              "Port=" + m_ServerPort.ToString() + ";" +
                              "User Id=" + db_info[1] + ";" +
                              "Password=" + db_info[2] + ";" +
                              "Database=" + db_info[0] + ";";
            NpgsqlConnection conn = new NpgsqlConnection(conn_str);
            try
            {
                // A failed open returns false at once with the error text, and no script file is
                // read.
                conn.Open();
            }
            catch (Exception e)
            {
                message = e.Message;
                return result;
            }
            try
            {
                // A file that cannot be opened throws out of the loop, so later scripts are
                // skipped and the result is false; no transaction is opened here, so scripts
                // already run stay applied.
                foreach (string sqlFile in sqls)
                {
                    string sql = "";
                    string conn_message = "";

                    // ファイル読み込み
                    using (StreamReader sr = new StreamReader(m_CurrentDir + sqlFile, System.Text.Encoding.GetEncoding("Shift_JIS")))
                    {
                        sql = sr.ReadToEnd();
                    }
                    // executeSql catches NpgsqlException itself and its bool is not read, so a
                    // failing statement neither stops the loop nor changes the result.
                    executeSql(sql, conn, out conn_message);
                }
                // true means every file was read and sent, not that every statement in them
                // succeeded.
                result = true;
            }
            catch (NpgsqlException e)
            {
                message = e.Message;
                result = false;
            }
            catch (Exception e)
            {
                message = e.Message;
                result = false;
            }
            finally
            {
                // クローズ
                conn.Close();
            }

            return result;
        }
        #endregion

        #region "＜BRK＞CREATE BRK Execute"
        /// <summary>
        /// CREATE BRK実行
        /// </summary>
        /// <param name="message">メッセージ格納</param>
        /// <returns>true：現時点で返却がない場合は作成が成功。false：現時点で返却がない場合は作成が失敗。</returns>
        public bool CreateBRK(out string message)
        {
            // Through the postgres account, creates the BRK role and then the BRK database owned
            // by it; the role goes first because CREATE DATABASE with OWNER needs the role to
            // exist.
            bool result = false;
            message = "";

            // ＤＢ接続検査シーケンス
            string conn_str = "Server=" + m_ServerIp + ";" +
                              "Port=" + m_ServerPort.ToString() + ";" +
                              "User Id=" + POSTGRES_INFO[1] + ";" +
                              "Password=" + POSTGRES_INFO[2] + ";" +
                              "Database=" + POSTGRES_INFO[0] + ";";
            NpgsqlConnection conn = new NpgsqlConnection(conn_str);
            try
            {
                string w;
                conn.Open();
                // Both helpers treat "already exists" as success, so rerunning this returns true
                // when the role and database are already there.
                createRole(BRK_INFO[1], BRK_INFO[2], conn, out w);
                // The helpers' bool results are not read; since they catch NpgsqlException, result
                // becomes true even when one of them reported a failure.
                createDB(BRK_INFO[0], BRK_INFO[1], conn, out w); 
                result = true;
            }
            catch (NpgsqlException e)
            {
                message += e.Message;
                result = false;
            }
            catch (Exception e)
            {
                message = e.Message;
                result = false;
            }
            finally
            {
                // クローズ
                conn.Close();
            }
            return result;
        }
        #endregion

        #region "＜OMM＞CREATE OMM Execute"
        /// <summary>
        /// CREATE OMM実行
        /// </summary>
        /// <param name="message">メッセージ格納</param>
        /// <returns>true：現時点で返却がない場合は作成が成功。false：現時点で返却がない場合は作成が失敗。</returns>
        public bool CreateOMM(out string message)
        {
            bool result = false;
            message = "";

            // ＤＢ接続検査シーケンス
            string conn_str = "Server=" + m_ServerIp + ";" +
                              "Port=" + m_ServerPort.ToString() + ";" +
                              "User Id=" + POSTGRES_INFO[1] + ";" +
                              "Password=" + POSTGRES_INFO[2] + ";" +
                              "Database=" + POSTGRES_INFO[0] + ";";
            NpgsqlConnection conn = new NpgsqlConnection(conn_str);
            try
            {
                string w;
                conn.Open();
                // Same sequence as CreateBRK, with the OMM name, role and password.
                createRole(OMM_INFO[1], OMM_INFO[2], conn, out w);
                createDB(OMM_INFO[0], OMM_INFO[1], conn, out w);
                result = true;
            }
            catch (NpgsqlException e)
            {
                message += e.Message;
                result = false;
            }
            catch (Exception e)
            {
                message = e.Message;
                result = false;
            }
            finally
            {
                // クローズ
                conn.Close();
            }
            return result;
        }
        #endregion

        #region "＜MM＞CREATE MM Execute"
        /// <summary>
        /// CREATE MM実行
        /// </summary>
        /// <param name="message">メッセージ格納</param>
        /// <returns>true：現時点で返却がない場合は作成が成功。false：現時点で返却がない場合は作成が失敗。</returns>
        public bool CreateMM(out string message)
        {
            bool result = false;
            message = "";

            // ＤＢ接続検査シーケンス
            string conn_str = "Server=" + m_ServerIp + ";" +
                              "Port=" + m_ServerPort.ToString() + ";" +
                              "User Id=" + POSTGRES_INFO[1] + ";" +
                              "Password=" + POSTGRES_INFO[2] + ";" +
                              "Database=" + POSTGRES_INFO[0] + ";";
            NpgsqlConnection conn = new NpgsqlConnection(conn_str);
            try
            {
                string w;
                conn.Open();
                // Same sequence as CreateBRK, with the MM name, role and password.
                createRole(MM_INFO[1], MM_INFO[2], conn, out w);
                createDB(MM_INFO[0], MM_INFO[1], conn, out w);
                result = true;
            }
            catch (NpgsqlException e)
            {
                message += e.Message;
                result = false;
            }
            catch (Exception e)
            {
                message = e.Message;
                result = false;
            }
            finally
            {
                // クローズ
                conn.Close();
            }
            return result;
        }
        #endregion

        #region "＜OMM/BRK＞OMM通知先情報移行"
        /// <summary>
        /// Works in three phases on separate connections: read the broker address and recipients
        /// from OMM, write terminal_info rows in BRK, then drop the OMM recipient table. A failure
        /// in either of the first two phases returns false before the drop, so the source table is
        /// dropped only after the BRK writes went through.
        /// </summary>
        public bool ConvertNotificationDestination(out string message)
        {
            bool result = false;
            message = "";

            // Stays empty when parameter_info has no broker_1/ip_address row, and the BRK
            // connection string then has an empty Server.
            string brk_ip_address = "";                                                         // BRK_IPアドレス
            ArrayList ommNotificationDestinationInfoList = new ArrayList();                     // BRK_OMM通知先情報リスト
            ArrayList brkTerminalInfoList = new ArrayList();                                    // BRK_端末情報リスト
            // Keys are mac_address values and values are seq as strings; Hashtable.Add throws on a
            // repeated key, so two live rows with the same address end the BRK phase with false.
            Hashtable brkTerminalInfoHash_Mac = new Hashtable();                                // BRK_端末情報HashTable_MacAddrがキー
            // Keyed by host the same way; a repeated host among live rows also throws and ends the
            // BRK phase with false.
            Hashtable brkTerminalInfoHash_Host = new Hashtable();                               // BRK_端末情報HashTable_HostAddrがキー

            // OMM接続文字列
            string conn_str = "Server=" + m_ServerIp + ";" +
                              "Port=" + m_ServerPort.ToString() + ";" +
                              "User Id=" + OMM_INFO[1] + ";" +
                              "Password=" + OMM_INFO[2] + ";" +
                              "Database=" + OMM_INFO[0] + ";";

            // OMM接続
            NpgsqlConnection ommConn = new NpgsqlConnection(conn_str);
            try
            {
                ommConn.Open();
            }
            catch (Exception e)
            {
                message = e.Message;
                return result;
            }

            try
            {
                // BRK_IPの取得SQL
                string brkIpAddrSql = "SELECT key1, key2, value FROM parameter_info where key1='broker_1' and key2='ip_address';";

                // SQL発行
                NpgsqlCommand cmd = new NpgsqlCommand(brkIpAddrSql, ommConn);
                NpgsqlDataReader dr = cmd.ExecuteReader();

                // With several matching rows, the last one read wins.
                while (dr.Read())
                {
                    brk_ip_address = dr.GetString(2);
                }

                // OMM_通知先情報取得SQL
                string ommNotDestInfoSql = "SELECT host, port FROM notification_destination_information ;";

                // SQL発行（OMM通知先情報を取得）
                cmd = new NpgsqlCommand(ommNotDestInfoSql, ommConn);
                // The earlier reader is closed before this command runs on the same
                // connection.
                dr.Close();
                dr = cmd.ExecuteReader();

                // OMM通知先情報取得
                while (dr.Read())
                {
                    // OMM通知先情報オブジェクト生成
                    OMM_NotificationDestinationInfo ommNotificationDestinationInfo = new OMM_NotificationDestinationInfo();
                    // GetString needs non-null text in host and port; a null there throws and
                    // fails the whole read phase.
                    ommNotificationDestinationInfo._host = dr.GetString(0);
                    ommNotificationDestinationInfo._port = dr.GetString(1);
                    // A recipient whose address lookup throws is kept with an empty address, so
                    // it goes through the host-matching path.
                    try
                    {
                        // The host's address bytes are turned into a string by macAddressSet; an
                        // all-zero result is stored as empty so that it matches nothing by
                        // address.
                        byte[] mac = MacGet.Instance.getMacAddress(ommNotificationDestinationInfo._host);
                        string result_mac = string.Empty;

                        if (ParseAddress.Instance.macAddressSet(mac, ref result_mac))
                        {
                            if (result_mac != "000000000000")
                            {
                                ommNotificationDestinationInfo._mac = result_mac;
                            }
                            else
                            {
                                ommNotificationDestinationInfo._mac = "";
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // ホストに接続できない
                        ommNotificationDestinationInfo._mac = "";
                    }
                    // Every row is kept, whatever the outcome of its address lookup.
                    ommNotificationDestinationInfoList.Add(ommNotificationDestinationInfo);
                }
                result = true;
            }
            catch (NpgsqlException e)
            {
                message = e.Message;
                result = false;
            }
            catch (Exception e)
            {
                message = e.Message;
                result = false;
            }
            finally
            {
                // OMM 切断
                ommConn.Close();
            }

            // Skips the BRK and drop phases when the OMM read failed; message already holds the
            // error.
            if (!result) return result;

            // BRK接続文字列
            string conn_str_brk = "Server=" + brk_ip_address + ";" +
                                  "Port=" + m_ServerPort +  ";" +
                                  "User Id=" + BRK_INFO[1] + ";" +
                                  "Password=" + BRK_INFO[2] + ";" +
                                  "Database=" + BRK_INFO[0] + ";";

            // BRK接続
            NpgsqlConnection brkConn = new NpgsqlConnection(conn_str_brk);
            try
            {
                brkConn.Open();

                // BRK_端末情報取得SQL
                string brkSql = "SELECT seq, mac_address, host FROM terminal_info WHERE delete_flg=0;";

                // SQL発行（OMMの端末情報を取得）
                NpgsqlCommand cmd = new NpgsqlCommand(brkSql, brkConn);
                NpgsqlDataReader dr = cmd.ExecuteReader();

                // OMM通知先情報取得
                while (dr.Read())
                {
                    // Null columns are skipped, so a row without an address can still be matched
                    // by its host.
                    if (!dr.IsDBNull(1)) brkTerminalInfoHash_Mac.Add(dr.GetString(1), dr.GetInt32(0).ToString());
                    if (!dr.IsDBNull(2)) brkTerminalInfoHash_Host.Add(dr.GetString(2), dr.GetInt32(0).ToString());
                }
                dr.Close();

                // Per recipient: a known address gives an UPDATE with type 2; an unknown non-empty
                // address gives an INSERT with the address and type 2; an empty address falls back
                // to host lookup and gives an INSERT without an address and type 1 when the host
                // is new. Example: empty address, host h1, and BRK holds host h1 at seq 7, so seq
                // becomes "7" and no statement is built.
                foreach (OMM_NotificationDestinationInfo ommNotificationDestinationInfo in ommNotificationDestinationInfoList)
                {
                    string sql = "";  // SQL文格納
                    string seq;       // シーケンス格納

                    // Doubles single quotes so the values fit inside the quoted literals below,
                    // e.g. a'b becomes a''b.
                    string mac = escapeLiteral(ommNotificationDestinationInfo._mac);
                    string host = escapeLiteral(ommNotificationDestinationInfo._host);
                    string port = escapeLiteral(ommNotificationDestinationInfo._port);

                    // The Hashtable indexer returns null for a missing key, which selects the
                    // insert branch.
                    seq = (string)brkTerminalInfoHash_Mac[ommNotificationDestinationInfo._mac];

                    if (seq == null)
                    {
                        // 新規の場合は、INSERT文
                        if (ommNotificationDestinationInfo._mac.Length != 0)
                        {
                            sql = "INSERT INTO terminal_info(mac_address, host, port,";
                            sql += " rt_alarm_notification_division, notification_flag, type,";
                            sql += " create_user, create_datetime, update_user, update_datetime)";
                            sql += " VALUES ('" + mac + "', '" + host + "', '" + port + "',";
                            sql += " '3', '0', 2,  'system', now(), 'system', now());";
                        }
                        else
                        {
                            // A host match only sets seq; sql stays empty for that recipient.
                            seq = (string)brkTerminalInfoHash_Host[ommNotificationDestinationInfo._host];
                            if (seq == null)
                            {
                                sql = "INSERT INTO terminal_info(host, port,";
                                sql += " rt_alarm_notification_division, notification_flag, type,";
                                sql += " create_user, create_datetime, update_user, update_datetime)";
                                sql += " VALUES ('" + host + "', '" + port + "',";
                                sql += " '3', '0', 1,  'system', now(), 'system', now());";
                            }
                        }
                    }
                    else
                    {
                        // 更新の場合は、UPDATE文
                        sql = "UPDATE terminal_info";
                        // The UPDATE leaves notification_flag and the create_* columns as they
                        // were, and sets type to 2 whatever it was before.
                        sql = sql + " SET host='" + host + "', port='" + port + "', ";
                        sql += " update_datetime=now(), rt_alarm_notification_division='3', type=2";
                        // Matching on mac_address updates every terminal_info row with that
                        // address, including rows whose delete_flg is not 0.
                        sql = sql + " WHERE mac_address='" + mac + "';";
                    }

                    // SQL発行（OMMの端末情報を更新（通知先情報）する）
                    NpgsqlCommand cmd_brk = new NpgsqlCommand(sql, brkConn);
                    // Each statement is sent as soon as it is built, with no enclosing
                    // transaction, so an error midway leaves the earlier recipients written.
                    cmd_brk.ExecuteNonQuery();
                }
            }
            catch (NpgsqlException e)
            {
                // message is still empty at this point, so the text starts with a line break.
                message = message + "\r\n" + e.Message;
                result = false;
            }
            catch (Exception e)
            {
                // The stack trace is appended to the message only for non-driver exceptions.
                message = e.Message + "\r\n";
                message = message + e.StackTrace.ToString();
                result = false;
            }
            finally
            {
                // BRK 切断
                brkConn.Close();
            }

            // Skips the drop when any BRK write failed, so the OMM source rows stay available.
            if (!result) return result;

            // OMM通知先情報永続データ格納テーブル：drop1
            ommConn = new NpgsqlConnection(conn_str);
            try
            {
                ommConn.Open();

                // OMM_通知先情報削除SQL
                string ommNotDestInfoSql = "DROP TABLE notification_destination_information;";

                // SQL発行（OMM通知先情報テーブルを削除）
                NpgsqlCommand cmd = new NpgsqlCommand(ommNotDestInfoSql, ommConn);
                // Removes the whole OMM recipient table, not just the rows moved to BRK.
                cmd.ExecuteNonQuery();
            }
            catch (NpgsqlException e)
            {
                message = message + "\r\n" + e.Message;
                result = false;
            }
            catch (Exception e)
            {
                message = e.Message + "\r\n";
                message = message + e.StackTrace.ToString();
                result = false;
            }
            finally
            {
                // OMM 切断
                ommConn.Close();
            }

            // The drop phase's result is not returned; a failed DROP still gives true, with the
            // error text left in message.
            return true;
        }
        #endregion

        # region "＜BRK＞createDB実行"
        /// <summary>
        /// Double-quoting keeps case, so the database is created as BRK rather than brk;
        /// escapeIdentifier doubles any embedded quote. Duplicate-database SQLSTATE 42P04 counts as
        /// success; other driver errors give false with the text in message, and non-driver
        /// exceptions reach the caller.
        /// </summary>
        private bool createDB(string dbName, string owner, NpgsqlConnection conn, out string message)
        {
            bool result = false;
            message = "";
            string sql = "create database \"" + escapeIdentifier(dbName) + "\" WITH OWNER = \"" + escapeIdentifier(owner) + "\" ENCODING = 'UTF8'";
            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            try
            {
                int r = cmd.ExecuteNonQuery();
                result = true;
            }
            catch (NpgsqlException  e)
            {
                message += e.Message;
                switch ((e as PostgresException)?.SqlState)
                {
                    case "42P04":
                        // すでに存在する
                        result = true;
                        break;
                }
            }
            return result;
        }
        #endregion

        #region "＜BRK＞createRole実行"
        /// <summary>
        /// The password goes into a quoted literal through escapeLiteral. SQLSTATE 42710 (duplicate
        /// object) counts as success, and an existing role keeps its old password because nothing
        /// alters it.
        /// </summary>
        private bool createRole(string userName, string password, NpgsqlConnection conn, out string message)
        {

            bool result = false;
            message = "";
            string sql = "CREATE ROLE \"" + escapeIdentifier(userName) + "\" WITH LOGIN PASSWORD '" + escapeLiteral(password) + "'";
            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            try
            {
                int r = cmd.ExecuteNonQuery();
                result = true;
            }
            catch (NpgsqlException e)
            {
                message += e.Message;
                switch ((e as PostgresException)?.SqlState)
                {
                    case "42710":
                        // すでに存在する
                        result = true;
                        break;
                }
            }
            return result;
        }
        #endregion

        #region "BRK＞sql実行"
        /// <summary>
        /// Runs one script's text as one command; SQLSTATE 42710 counts as success, and any other
        /// driver error gives false with its text in message.
        /// </summary>
        private bool executeSql(string sql, NpgsqlConnection conn, out string message)
        {

            bool result = false;
            message = "";

            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            try
            {
                cmd.ExecuteNonQuery();
                result = true;
            }
            catch (NpgsqlException e)
            {
                message += e.Message;
                switch ((e as PostgresException)?.SqlState)
                {
                    case "42710":
                        // すでに存在する
                        result = true;
                        break;
                }
            }
            return result;
        }
        #endregion

        #region "SQLエスケープ"
        /// <summary>
        /// Doubles single quotes for use inside '...', e.g. it's becomes it''s; null passes
        /// through, and concatenating null adds no text.
        /// </summary>
        private static string escapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles double quotes for use inside "...", e.g. a"b becomes a""b; null passes through
        /// unchanged.
        /// </summary>
        private static string escapeIdentifier(string value)
        {
            return value == null ? null : value.Replace("\"", "\"\"");
        }
        #endregion
    }
}
