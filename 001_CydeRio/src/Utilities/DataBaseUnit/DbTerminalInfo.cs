/*
 * Reads and writes rows of the PostgreSQL terminal_info table through Npgsql, using a connection
 * the caller has already opened, via a lazily created shared instance. The read methods hand back
 * an open data reader that the caller must consume and close. Deletes only set delete_flg to 1,
 * and every write stamps a UTC time taken from DtimeConvert. Inserts and updates bind user values
 * as untyped parameters, and for GSC setup codes also store path and query from the settings.
 * Failures of the database calls come back as false with a message in emsg, not as exceptions.
 */
using Npgsql;
using NpgsqlTypes;
using System;
using CydeRio.Utilities.CommonUnit;
using CydeRio.Utilities.VI;

namespace CydeRio.Utilities.DataBaseUnit
{
    /// <summary>
    /// 端末情報テーブルアクセスクラス
    /// </summary>
    class DbTerminalInfo
    {
        static DbTerminalInfo instance;
        //------------------------------------------
        // センターサーバのデータベースのテーブル定義
        //------------------------------------------
        public const int DB_TERM_MAC = 0;                       //MAC
        /// <summary>
        /// These indexes follow the column order of the SELECT in terminalInfoGet, so DB_TERM_HOST
        /// (2) reads host; reordering that SELECT breaks them. terminalInfoGetByType selects only
        /// the first seven columns, so only indexes 0 to 6 apply to its reader.
        /// </summary>
        public const int DB_TERM_REMARKS = 1;                   //備考
        public const int DB_TERM_HOST = 2;                      //IPアドレス
        public const int DB_TERM_PORT = 3;                      //ポート番号
        public const int DB_TERM_DIVI = 4;                      //即時警報通知区分
        public const int DB_TERM_TYPE = 5;                      //端末種別
        public const int DB_TERM_SEQ = 6;                       //シーケンスNO
        public const int DB_TERM_USER = 7;                      //認証ユーザ
        public const int DB_TERM_PASS = 8;                      //認証パスワード
        public const int DB_TERM_KEYNO = 9;                     //鍵番号
        public const int DB_TERM_USERC = 10;                    //認証ユーザ（暗号化用）
        public const int DB_TERM_PASSC = 11;                    //認証パスワード（暗号化用）
        public const int DB_TERM_ALARME = 12;                   //アラーム情報受信優先設定
        public const int DB_TERM_APORT = 13;                    //Alarms接続WebAPIポート
        public const int DB_TERM_ASSL = 14;                     //Alarms接続WebAPI Ssl接続

        //端末種別
        private const string ASM970 = "970";                    //ASF800クライアント
        /// <summary>
        /// Same value as ASM970, so the setup codes built from the two differ only in their last
        /// three characters.
        /// </summary>
        private const string ASC970 = "970";                    //COP端末
        private const string ASM200 = "200";                    //モバイル端末
        private const string GSC = "000";                       //GénistationSC
        private const string IOMGR = "999";

        //端末バージョン
        private const string NOVERSION = "000";                 //バージョン情報なし
        private const string ASM970V10 = "100";                 //ASF800クライアント1.00
        private const string ASM970V11 = "110";                 //ASF800クライアント1.10
        private const string ASC970V10 = "100";                 //COP端末1.00
        private const string ASC970V11 = "110";                 //COP端末1.10
        private const string ASM200V2 = "220";                  //モバイル端末2.20
        private const string ASM200V3 = "320";                  //モバイル端末3.20
        private const string GSCV052 = "052";                   //Gsc5.2
        private const string DESK = "000";
        private const string CENTER = "001";
        private const string P2P = "002";
        //セットアップ種別
        private const string TERM_ASM970 = ASM970 + NOVERSION + DESK;                   //ASF800クライアント
        /// <summary>
        /// Each setup code is nine characters: three for the type, three for the version (always
        /// 000 here) and three for the deployment. For example, TERM_ASC970 is "970000001" and
        /// TERM_IOMANAGER is "999000001", the value terminalInfoGet leaves out.
        /// </summary>
        private const string TERM_ASC970 = ASC970 + NOVERSION + CENTER;                 //COP端末
        private const string TERM_ASM200 = ASM200 + NOVERSION + P2P;                    //モバイル端末
        private const string TERM_GSCDESK = GSC + NOVERSION + DESK;                     //Génistation スタンドアローン
        private const string TERM_GSCCENTER = GSC + NOVERSION + CENTER;                 //Gsc5.0(センター連携)
        private const string TERM_IOMANAGER = IOMGR + NOVERSION + CENTER;                 //ビルメンテナンス I/Oモニタリングアプリケーション

        /// <summary>
        /// ASF800コンバートツール GUI用連携対象システム確認用
        /// </summary>
        public const int ITERM_ASM200 = 2;                      //モバイル端末
        public const int ITERM_ASC970 = 1;                      //COP端末
        public const int ITERM_ASM970 = 0;                      //ASF900クライアント


        /// <summary>
        /// 共有インスタンス
        /// </summary>
        public static DbTerminalInfo Instance
        {
            get
            {
                if (instance == null) instance = new DbTerminalInfo();
                return instance;
            }
        }

        /// <summary>
        /// 端末情報の全データを取得
        /// </summary>
        /// <param name="conn">DbConnection</param>
        /// <param name="dr">DataReader</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool terminalInfoGet(NpgsqlConnection conn, ref NpgsqlDataReader dr, ref string emsg)
        {
            bool bResult = false;

            // 端末情報取得
            string sql = "SELECT mac_address, remarks, host, port, rt_alarm_notification_division, type, seq, vms_user, vms_pw, vms_keyno, vms_user_crypt, vms_pw_crypt, vi_enhanced_alarm, vms_port, vms_ssl";
            sql += " FROM terminal_info";
            sql += " WHERE delete_flg=0";
            // Excludes rows whose type equals the TERM_IOMANAGER code 999000001; other live rows
            // of every type are returned with the highest seq first.
            sql += " AND type <> 999000001";
            sql += " ORDER BY seq DESC";

            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
                // The reader stays open on conn, so the caller must read and dispose it before
                // running another command on that connection.
                dr = cmd.ExecuteReader();
                bResult = true;
            }
            catch (Exception ex)
            {
                // On failure dr keeps whatever the caller passed in, so check the return value
                // before touching it.
                emsg = "terminal_info: " + ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// 指定された端末種別のデータを取得
        /// </summary>
        /// <param name="conn">DbConnection</param>
        /// <param name="type">端末種別</param>
        /// <param name="dr">DataReader</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool terminalInfoGetByType(NpgsqlConnection conn, string type, ref NpgsqlDataReader dr, ref string emsg)
        {
            bool bResult = false;
            int typeInt = 0;
            // A type that does not parse as an int leaves typeInt at 0, and the query then looks
            // for type 0 instead of failing. For example, "970000001" parses to 970000001, while
            // "97000000x" gives 0. Only the parsed integer's text enters the SQL.
            int.TryParse(type, out typeInt);

            // 端末情報取得
            string sql = "SELECT mac_address, remarks, host, port, rt_alarm_notification_division, type, seq";
            sql += " FROM terminal_info";
            sql += " WHERE delete_flg=0 AND type = " + typeInt.ToString();
            sql += " ORDER BY seq DESC";

            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
                dr = cmd.ExecuteReader();
                bResult = true;
            }
            catch (Exception ex)
            {
                emsg = "terminal_info: " + ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// 指定された端末種別のデータを削除
        /// </summary>
        /// <param name="conn">DbConnection</param>
        /// <param name="type">端末種別</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool terminalInfoDeleteByType(NpgsqlConnection conn, string type, ref string emsg)
        {
            // 現在時刻を取得
            DateTime dt = DateTime.Now;
            // 時差をセットして現在時刻をUTC化
            string strNDatetime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);

            string ssql = string.Empty;
            // Rows are flagged, not removed. The UTC timestamp goes into the SQL text as a quoted
            // literal rather than as a parameter.
            ssql = "UPDATE  terminal_info SET delete_flg = 1, update_datetime = '" + strNDatetime + "'";
            ssql += " WHERE type = @type";
            // Only rows that are still active are touched, so repeating the call changes nothing.
            // It still returns true, because the affected-row count is never checked.
            ssql += " AND delete_flg = 0";
            ssql += ";";
            // Here the type stays a string and is bound untyped, unlike terminalInfoGetByType,
            // which parses it into the SQL as a number.
            return terminalInfoDeleteCommon(conn, ssql, new NpgsqlParameter[] { UntypedParam("@type", type) }, ref emsg);
        }

        /// <summary>
        /// 指定された端末情報のデータを削除
        /// </summary>
        /// <param name="conn">DbConnection</param>
        /// <param name="type">端末種別</param>
        /// <param name="mac">MACアドレス</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool terminalInfoDelete(NpgsqlConnection conn, string type, string mac, ref string emsg)
        {
            // 現在時刻を取得
            DateTime dt = DateTime.Now;
            // 時差をセットして現在時刻をUTC化
            string strNDatetime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);

            string ssql = string.Empty;
            ssql = "UPDATE  terminal_info SET delete_flg = 1, update_datetime = '" + strNDatetime + "'";
            ssql += " WHERE mac_address = @mac";
            // Both the MAC address and the type must match; rows of another type with the same MAC
            // stay active.
            ssql += " AND type = @type AND delete_flg = 0";
            ssql += ";";
            return terminalInfoDeleteCommon(conn, ssql, new NpgsqlParameter[] { UntypedParam("@mac", mac), UntypedParam("@type", type) }, ref emsg);
        }

        /// <summary>
        /// 指定された端末情報のデータを削除
        /// </summary>
        /// <param name="conn">DbConnection</param>
        /// <param name="type">端末種別</param>
        /// <param name="ip">IPアドレス</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool terminalInfoDeleteByIp(NpgsqlConnection conn, string type, string ip, ref string emsg)
        {
            // 現在時刻を取得
            DateTime dt = DateTime.Now;
            // 時差をセットして現在時刻をUTC化
            string strNDatetime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);

            string ssql = string.Empty;
            ssql = "UPDATE  terminal_info SET delete_flg = 1, update_datetime = '" + strNDatetime + "' ";
            // Matches on the host column together with the type, so the same host registered under
            // another type is kept.
            ssql += "WHERE host = @host";
            ssql += " AND type = @type AND delete_flg = 0";
            ssql += ";";
            return terminalInfoDeleteCommon(conn, ssql, new NpgsqlParameter[] { UntypedParam("@host", ip), UntypedParam("@type", type) }, ref emsg);
        }

        /// <summary>
        /// terminal_infoテーブル削除実処理
        /// </summary>
        /// <param name="conn">DbConnection</param>
        /// <param name="sql">SQL</param>
        /// <param name="emsg">emsgエラーメッセージ</param>
        /// <returns>true:成功、false:失敗</returns>
        private bool terminalInfoDeleteCommon(NpgsqlConnection conn, string sql, ref string emsg)
        {
            bool bResult = false;

            // 端末情報削除
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
                // The row count is discarded; true means only that the statement ran without an
                // exception.
                int nret = cmd.ExecuteNonQuery();
                bResult = true;
            }
            catch (Exception ex)
            {
                emsg = ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// Runs a soft-delete UPDATE with its bound parameters; every name in the array appears in
        /// the SQL texts built by the three delete methods above.
        /// </summary>
        private bool terminalInfoDeleteCommon(NpgsqlConnection conn, string sql, NpgsqlParameter[] parameters, ref string emsg)
        {
            bool bResult = false;
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
                cmd.Parameters.AddRange(parameters);
                // True means the UPDATE ran, not that any row changed; zero matching rows still
                // counts as success.
                int nret = cmd.ExecuteNonQuery();
                bResult = true;
            }
            catch (Exception ex)
            {
                emsg = ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// NpgsqlDbType.Unknown lets PostgreSQL infer the type from the column the value is
        /// compared with or stored in, so the same string binding serves text and numeric columns.
        /// A null value is sent as an empty string, never as SQL NULL.
        /// </summary>
        private static NpgsqlParameter UntypedParam(string name, string value)
        {
            NpgsqlParameter p = new NpgsqlParameter(name, NpgsqlDbType.Unknown);
            p.Value = value ?? string.Empty;
            return p;
        }

        private static void AddTerminalParams(NpgsqlCommand cmd, string type, string mac, string remarks, string host, string port, string division, string nflag)
        {
            cmd.Parameters.Add(UntypedParam("@mac", mac));
            cmd.Parameters.Add(UntypedParam("@remarks", remarks));
            cmd.Parameters.Add(UntypedParam("@host", host));
            cmd.Parameters.Add(UntypedParam("@port", port));
            cmd.Parameters.Add(UntypedParam("@division", division));
            cmd.Parameters.Add(UntypedParam("@nflag", nflag));
            cmd.Parameters.Add(UntypedParam("@type", type));
        }


        public bool terminalInfoInsertForVI(NpgsqlConnection conn, string type, string mac, string remarks, string host, string port, string division, string nflag, VIEnhancedParameter parm, ref string emsg)
        {
            bool bResult = false;
            // テーブル登録
            try
            {
                // Keeps type's first three and last three characters and forces the middle three
                // to 000; for example, "970110001" becomes "970000001". A type shorter than nine
                // characters throws here, and the catch returns false.
                string sType = type.Substring(0, 3) + "000" + type.Substring(6, 3);
                DateTime dt = DateTime.Now;
                // The same UTC text is used for create_datetime and update_datetime, so a new row
                // starts with both equal.
                string strNDatetime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);
                string sSql = string.Empty;
                sSql = "INSERT INTO terminal_info ";
                sSql += "( mac_address, remarks, delete_flg, create_user, create_datetime, update_user, update_datetime, ";
                sSql += "host, port, path, query, rt_alarm_notification_division, notification_flag ,type, ";
                sSql += "vms_user, vms_pw, vms_keyno, vi_enhanced_alarm, vms_port, vms_ssl) ";
                // create_user and update_user are fixed to 'system', delete_flg starts at 0, and
                // path and query are NULL. EnhancedEnable and SslCom enter the SQL text through
                // ToString instead of being bound.
                sSql += "VALUES (@mac, @remarks, 0, 'system', '" + strNDatetime + "', 'system', '" + strNDatetime + "', @host, @port, null, null, @division, @nflag, @type, @vms_user, @vms_pw, @vms_keyno, " + parm.EnhancedEnable.ToString() + ", @vms_port, " + parm.SslCom.ToString() + ");";
                NpgsqlCommand cmd = new NpgsqlCommand(sSql, conn);
                AddTerminalParams(cmd, type, mac, remarks, host, port, division, nflag);
                // Convert.ToString turns each value into text for untyped binding; a null ends up
                // as an empty string, not as NULL.
                cmd.Parameters.Add(UntypedParam("@vms_user", Convert.ToString(parm.LoginUser)));
                cmd.Parameters.Add(UntypedParam("@vms_pw", Convert.ToString(parm.LoginPassword)));
                cmd.Parameters.Add(UntypedParam("@vms_keyno", Convert.ToString(parm.KeyNo)));
                cmd.Parameters.Add(UntypedParam("@vms_port", Convert.ToString(parm.AlarmPort)));
                int nret = cmd.ExecuteNonQuery();
                bResult = true;
            }
            catch (Exception ex)
            {
                // A resource message and the exception message are joined on separate lines for
                // display.
                emsg = Properties.Resources.dmsg0202+Environment.NewLine+ex.Message;
            }
            return bResult;

        }

        /// <summary>
        /// 端末情報テーブルデータ登録
        /// </summary>
        /// <param name="conn">DbConnection</param>
        /// <param name="type">端末種別</param>
        /// <param name="mac">MACアドレス</param>
        /// <param name="remarks">備考</param>
        /// <param name="host">IPアドレス</param>
        /// <param name="port">ポート番号</param>
        /// <param name="division">端末通知区分</param>
        /// <param name="nflag">発報情報通知フラグ</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>true:成功、false:失敗</returns>
        ///
        public bool terminalInfoInsert(NpgsqlConnection conn, string type, string mac, string remarks, string host, string port, string division, string nflag, ref string emsg)
        {
            bool bResult = false;

            // テーブル登録
            try
            {
                // Example: a GSC type "000052001" reduces to "000000001", which is TERM_GSCCENTER,
                // so the version digits never affect which case is chosen.
                string sType = type.Substring(0, 3) + "000" + type.Substring(6, 3);

                DateTime dt = DateTime.Now;
                string strNDatetime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);
                string sSql = string.Empty;
                string sPath = null;
                string sQuery = null;
                // GSC desk and center codes take path and query from the application settings. The
                // ASF codes, and any code not listed, leave both null.
                switch (sType)
                {
                    case TERM_GSCDESK:
                    case TERM_GSCCENTER:
                        sPath = Properties.Settings.Default.GENETEC_TERMINAL_PATH;
                        sQuery = Properties.Settings.Default.GENETEC_TERMINAL_QUERY;
                        break;
                    case TERM_ASM970:
                    case TERM_ASC970:
                    case TERM_ASM200:
                        break;
                }
                // If either setting is null, the shorter insert is used, and path and query are
                // left out of the column list.
                if (sPath == null || sQuery == null)
                {
                    sSql = "INSERT INTO terminal_info ( mac_address, remarks, delete_flg, create_user, create_datetime, update_user, update_datetime, ";
                    sSql += "host, port, rt_alarm_notification_division, notification_flag ,type) VALUES (@mac, @remarks, 0, 'system', '" + strNDatetime + "', 'system', '" + strNDatetime + "', @host, @port, @division, @nflag, @type );";
                }
                else
                {
                    sSql = "INSERT INTO terminal_info ( mac_address, remarks, delete_flg, create_user, create_datetime, update_user, update_datetime, ";
                    sSql += "host, port, path, query, rt_alarm_notification_division, notification_flag ,type) VALUES (@mac, @remarks, 0, 'system', '" + strNDatetime + "', 'system', '" + strNDatetime + "', @host, @port, @path, @query, @division, @nflag, @type );";

                }
                NpgsqlCommand cmd = new NpgsqlCommand(sSql, conn);
                AddTerminalParams(cmd, type, mac, remarks, host, port, division, nflag);
                // Parameters are added only when the SQL names @path and @query, matching the
                // branch chosen above.
                if (sPath != null && sQuery != null)
                {
                    cmd.Parameters.Add(UntypedParam("@path", sPath));
                    cmd.Parameters.Add(UntypedParam("@query", sQuery));
                }
                int nret = cmd.ExecuteNonQuery();
                bResult = true;
            }
            catch (Exception ex)
            {
                emsg = Properties.Resources.dmsg0202 + Environment.NewLine + ex.Message;
            }
            return bResult;

        }
        public bool terminalInfoUpdateForVI(NpgsqlConnection conn, string type, string mac, string remarks, string host, string port, string division, string nflag, int seq,VIEnhancedParameter parm, ref string emsg)
        {
            bool bResult = false;

            // テーブル登録
            try
            {
                string sType = type.Substring(0, 3) + "000" + type.Substring(6, 3);
                string sSeq = seq.ToString();
                DateTime dt = DateTime.Now;
                string strNDatetime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);
                string sSql = string.Empty;
                string sPath = null;
                string sQuery = null;
                switch (sType)
                {
                    case TERM_GSCDESK:
                    case TERM_GSCCENTER:
                        sPath = Properties.Settings.Default.GENETEC_TERMINAL_PATH;
                        sQuery = Properties.Settings.Default.GENETEC_TERMINAL_QUERY;
                        break;
                    case TERM_ASM970:
                    case TERM_ASC970:
                    case TERM_ASM200:
                        break;
                }
                // Rewrites every editable column of the row, including type. Path and query are
                // always set to NULL here.
                sSql= "UPDATE  terminal_info SET mac_address=@mac, remarks=@remarks, update_user='system', update_datetime='" + strNDatetime + "', host=@host, port=@port, path=null, query=null, rt_alarm_notification_division=@division, notification_flag=@nflag, type=@type ,";
                sSql += " vms_user=@vms_user, vms_pw=@vms_pw, vms_keyno=@vms_keyno, ";
                // EnhancedEnable and SslCom are placed into the SQL text through ToString, as in
                // terminalInfoInsertForVI, while the other VI values are bound.
                sSql += " vi_enhanced_alarm=" + parm.EnhancedEnable.ToString() + ", vms_port=@vms_port, vms_ssl=" + parm.SslCom.ToString() + " ";

                // The row is chosen by seq, which comes from an int, so only a number enters the
                // SQL. A deleted or unknown seq matches nothing, and the method still returns
                // true.
                sSql += " WHERE seq = " + sSeq + " AND delete_flg = 0;";
                NpgsqlCommand cmd = new NpgsqlCommand(sSql, conn);
                AddTerminalParams(cmd, type, mac, remarks, host, port, division, nflag);
                cmd.Parameters.Add(UntypedParam("@vms_user", Convert.ToString(parm.LoginUser)));
                cmd.Parameters.Add(UntypedParam("@vms_pw", Convert.ToString(parm.LoginPassword)));
                cmd.Parameters.Add(UntypedParam("@vms_keyno", Convert.ToString(parm.KeyNo)));
                cmd.Parameters.Add(UntypedParam("@vms_port", Convert.ToString(parm.AlarmPort)));
                int nret = cmd.ExecuteNonQuery();
                bResult = true;
            }
            catch (Exception ex)
            {
                emsg = Properties.Resources.dmsg0203 + Environment.NewLine + ex.Message;
            }
            return bResult;
        }

        /// <summary>
        /// 端末情報テーブルデータ更新
        /// </summary>
        /// <param name="conn">DbConnection</param>
        /// <param name="type">端末種別</param>
        /// <param name="mac">MACアドレス</param>
        /// <param name="remarks">備考</param>
        /// <param name="host">IPアドレス</param>
        /// <param name="port">ポート番号</param>
        /// <param name="division">端末通知区分</param>
        /// <param name="nflag">発報情報通知フラグ</param>
        /// <param name="seq">シーケンスNO</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>true:成功、false:失敗</returns>
        public bool terminalInfoUpdate(NpgsqlConnection conn, string type, string mac, string remarks, string host, string port, string division, string nflag, int seq ,ref string emsg)
        {
            bool bResult = false;

            // テーブル登録
            try
            {
                // Same nine-character reduction as in terminalInfoInsert; a type shorter than nine
                // characters throws and the method returns false.
                string sType = type.Substring(0, 3) + "000" + type.Substring(6, 3);
                string sSeq = seq.ToString();
                DateTime dt = DateTime.Now;
                string strNDatetime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);
                string sSql = string.Empty;
                string sPath = null;
                string sQuery = null;
                switch (sType)
                {
                    case TERM_GSCDESK:
                    case TERM_GSCCENTER:
                        sPath = Properties.Settings.Default.GENETEC_TERMINAL_PATH;
                        sQuery = Properties.Settings.Default.GENETEC_TERMINAL_QUERY;
                        break;
                    case TERM_ASM970:
                    case TERM_ASC970:
                    case TERM_ASM200:
                        break;
                }
                // Non-GSC codes set path and query to NULL, while GSC codes rewrite them from the
                // settings on every update.
                if (sPath == null || sQuery == null)
                {
                    sSql= "UPDATE  terminal_info SET mac_address=@mac, remarks=@remarks, update_user='system', update_datetime='" + strNDatetime + "', host=@host, port=@port, path=null, query=null, rt_alarm_notification_division=@division, notification_flag=@nflag, type=@type ";
                }
                else
                {
                    sSql = "UPDATE  terminal_info SET mac_address=@mac, remarks=@remarks, update_user='system', update_datetime='" + strNDatetime + "', host=@host, port=@port, path=@path, query=@query, rt_alarm_notification_division=@division, notification_flag=@nflag, type=@type ";
                }
                // Appended to either SET list: the vms columns go to NULL and the two flags to 0.
                // Saving a row through this method therefore wipes any settings stored by
                // terminalInfoUpdateForVI.
                sSql += ", vms_user=null, vms_pw=null, vms_keyno=null, ";
                sSql += " vi_enhanced_alarm=0, vms_port=null, vms_ssl=0 ";

                sSql += " WHERE seq = " + sSeq + " AND delete_flg = 0;";
                NpgsqlCommand cmd = new NpgsqlCommand(sSql, conn);
                AddTerminalParams(cmd, type, mac, remarks, host, port, division, nflag);
                if (sPath != null && sQuery != null)
                {
                    cmd.Parameters.Add(UntypedParam("@path", sPath));
                    cmd.Parameters.Add(UntypedParam("@query", sQuery));
                }
                // The affected-row count is not used, so an update that matches no row still
                // reports success.
                cmd.ExecuteNonQuery();
                bResult = true;
            }
            catch (Exception ex)
            {
                // Update failures use a different resource message from the inserts, which use
                // dmsg0202.
                emsg = Properties.Resources.dmsg0203 + Environment.NewLine + ex.Message;
            }
            return bResult;
        }
    }
}
