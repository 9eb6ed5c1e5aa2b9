/*
 * Reads and writes rows of the iounit_info table over an NpgsqlConnection supplied by the caller.
 * Each row records an IO unit's remarks, IP address, port, model name and polling period.
 * iounitInfoGet returns an open reader whose columns follow the DB_IOUNIT_ constants, while
 * iounitInfoGetIOUnitInfoID reads a single id itself and closes its own reader. The two deletes
 * are soft: they set delete_flg to 1 with a DtimeConvert timestamp and both run through
 * iounitInfoDeleteCommon. Text inputs go in as Npgsql parameters with null replaced by an empty
 * string, and the polling period is cast to numeric by the server. Each public method returns true
 * on success and otherwise puts error text in emsg.
 */
using System;
using Npgsql;
using CydeRio.Utilities.CommonUnit;
using CydeRio.Properties;

namespace CydeRio.Utilities.DataBaseUnit
{
    class DbIOUnitInfo
    {
        private static DbIOUnitInfo instance;

        // IOUnitInfo列番号
        public const int DB_IOUNIT_REMARKS = 0;
        /// <summary>
        /// These are reader indexes in the SELECT order of iounitInfoGet: 0 remarks, 1 ip_address,
        /// 2 port, 3 model_name, 4 poll_timesec, 5 iounit_info_id. Here the id comes last, unlike
        /// in the action table.
        /// </summary>
        public const int DB_IOUNIT_HOST = 1;
        public const int DB_IOUNIT_PORT = 2;
        public const int DB_IOUNIT_MODEL = 3;
        public const int DB_IOUNIT_POLLTM = 4;
        public const int DB_IOUNIT_ID = 5;

        public static DbIOUnitInfo Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                if (instance == null)
                {
                    instance = new DbIOUnitInfo();
                }
                return instance;
            }
        }

        /*==============================================================================*/
        /*
        '
        ' 機　能　：　IOUnitInfoの全情報取得
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '            emsg:エラーメッセージ
        '  戻り値　：　成功ならtrue
        '==============================================================================*/
        //'**　ＤＢ取得カラム順　**
        //'０ ioun_remarks
        //'１ ioun_ipaddr
        //'２ ioun_port
        //'３ ioun_model
        //'４ ioun_poll
        //'５ ioun_id
        public Boolean iounitInfoGet(NpgsqlConnection conn,
            ref NpgsqlDataReader dr,
            ref String emsg)
        {
            // As with the action reader, success leaves dr open, and the caller must read and
            // close it before conn runs another command.
            Boolean retStat = false;
            // DB用変数
            string strSQL = "SELECT remarks, ip_address, port, model_name, poll_timesec, iounit_info_id";
            strSQL = strSQL + " FROM iounit_info";
            strSQL = strSQL + " WHERE delete_flg = 0";
            // Rows are grouped by address, and within one address they come in ascending id.
            strSQL = strSQL + " ORDER BY ip_address, iounit_info_id";
            //
            try
            {
                NpgsqlCommand ocmd = new NpgsqlCommand(strSQL, conn);
                dr = ocmd.ExecuteReader();
                retStat = true;
            }
            catch (System.Exception ex)
            {            	
                // The prefix names the table, so the caller can tell which read failed.
                emsg = "iounit_info: " + ex.Message;
            }
       
            return retStat;

        } // EoF iounitInfoGet

        /*==============================================================================*/
        /*
        '
        ' 機　能　：　IOUnitInfoの取得（IP・port指定）
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '            ipa：IOUnitのIPアドレス
        '            port：IOUnitが受け付けるポート番号
        '            iounitId：取得したIOUnitのID
        '            emsg:エラーメッセージ
        '  戻り値　：　成功ならtrue
        '==============================================================================*/

        public Boolean iounitInfoGetIOUnitInfoID(NpgsqlConnection conn, String ipa, String port, ref long iounitId, ref String emsg)
        {
            // Stays false when no active row has this address and port. In that case iounitId
            // stays at the -1 set below and emsg is untouched. A query error also leaves -1 but
            // sets emsg.
            Boolean retStat = false;
            //
            iounitId = -1;
            //
            string strSQL = "SELECT iounit_info_id";
            strSQL = strSQL + " FROM iounit_info";
            strSQL = strSQL + " WHERE ip_address = @ipa";
            strSQL = strSQL + " AND port = @port AND delete_flg = 0";
            // When several active rows share an address and port, ascending order makes the
            // smallest id the one returned.
            strSQL = strSQL + " ORDER BY iounit_info_id";
            //
            try
            {
                NpgsqlCommand ocmd = new NpgsqlCommand(strSQL, conn);
                // Null inputs become empty strings, which only match rows stored with empty
                // values.
                ocmd.Parameters.AddWithValue("@ipa", ipa ?? string.Empty);
                ocmd.Parameters.AddWithValue("@port", port ?? string.Empty);
                NpgsqlDataReader dr = ocmd.ExecuteReader();
                while (dr.Read())
                {
                    // Column 0 is read as a 64-bit integer, and the loop stops after the first
                    // row.
                    iounitId = dr.GetInt64(0);
                    retStat = true;
                    break;
                }
                // Closing here frees conn for the next command.
                dr.Close();
            }
            catch (System.Exception ex)
            {            	
                emsg = "iounit_info: " + ex.Message;
            }

            return retStat;

        } // EoF iounitInfoGetIOUnitInfoID

        /*==============================================================================*/
        /*
        '
        ' 機　能　：　ｉｏｕｎｉｔＩＮＦＯテーブル削除（IP・port指定）
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '            ipa：IOUnitのIPアドレス
        '            port：IOUnitが受け付けるポート番号
        '            emsg:エラーメッセージ
        '  戻り値　：　成功ならtrue
        '==============================================================================*/
        public Boolean iounitInfoDeleteByIpPort(NpgsqlConnection conn, string ipa, string port, ref String emsg)
        {
            // 削除時刻取得
            System.DateTime now = System.DateTime.Now;
            // As in the action class, the time conversion runs outside the try, so its exceptions
            // reach the caller.
            String utcNow = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);

            string strSQL = string.Empty;
            strSQL = "UPDATE  iounit_info SET delete_flg = 1, update_datetime = '" + utcNow + "' ";
            strSQL = strSQL + "WHERE ip_address = @ipa";
            // Only active rows are marked. Deleting the same address and port twice changes
            // nothing the second time and still returns true.
            strSQL = strSQL + " AND port = @port AND delete_flg = 0";
            strSQL += ";";

            // Only iounit_info changes here. Actions pointing at these units keep delete_flg 0
            // unless a DbIOUnitAction delete method is also called.
            return iounitInfoDeleteCommon(conn, strSQL, ref emsg,
                new NpgsqlParameter("@ipa", ipa ?? string.Empty),
                new NpgsqlParameter("@port", port ?? string.Empty));

        }

        /*==============================================================================*/
        /*
        '
        ' 機　能　：　ｉｏｕｎｉｔＩＮＦＯテーブル削除（ipUnitId指定）
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '            iounitid：ipUnitId
        '            emsg:エラーメッセージ
        '  戻り値　：　成功ならtrue
        '==============================================================================*/
        public Boolean iounitInfoDeleteByIoUnitId(NpgsqlConnection conn, string iounitid, ref String emsg)
        {
            // 削除時刻取得
            System.DateTime now = System.DateTime.Now;
            String utcNow = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);

            string strSQL = string.Empty;
            strSQL = "UPDATE  iounit_info SET delete_flg = 1, update_datetime = '" + utcNow + "' ";
            // The id string is cast on the server. A null, which becomes an empty string, or any
            // non-numeric text fails the cast and returns false with the message in emsg.
            strSQL += "WHERE iounit_info_id = CAST(@iounitid AS bigint)";
            strSQL = strSQL + " AND delete_flg = 0";
            strSQL += ";";

            return iounitInfoDeleteCommon(conn, strSQL, ref emsg,
                new NpgsqlParameter("@iounitid", iounitid ?? string.Empty));

        }

        /*==============================================================================*/
        /*
        '
        ' 機　能　：　ｉｏｕｎｉｔＩＮＦＯテーブル削除（共通）
        ' 引　数　：　conn:PostgreSQLへの接続遷移
        '            strSQL:削除文字列
        '            emsg:エラーメッセージ
        '            parameters:SQLパラメータ
        '  戻り値　：　成功ならtrue
        '==============================================================================*/

        private Boolean iounitInfoDeleteCommon(NpgsqlConnection conn, string sql, ref String emsg, params NpgsqlParameter[] parameters)
        {
            Boolean retStat = false;
            try
            {
                // sql文生成
                NpgsqlCommand ocmd = new NpgsqlCommand(sql, conn);
                ocmd.Parameters.AddRange(parameters);
                // sql文実行
                int ok = ocmd.ExecuteNonQuery();
                // Success does not depend on the affected count, so an id or address that matches
                // nothing still gives true.
                retStat = true;
            }
            catch (System.Exception ex)
            {
           	
                // This is the raw driver message, without the dmsg prefixes used by insert and
                // update.
                emsg = ex.Message;
            }

            return retStat;
        }

        /*==============================================================================*/
        /*
        ' 機　能　：　IOUnitInfoテーブルにレコードを挿入する
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '            remarks :備考
        '            ip_address : IOUnitのIPアドレス
        '            port : 受け付けるポート番号
        '            model_name : IOUnitモデル名
        '            poll_timesec : ポーリング周期
        '            emsg:エラーメッセージ
        '            戻り値  ：  true
        '==============================================================================*/
        public Boolean iounitInfoInsert(NpgsqlConnection conn, string remarks, string ip_address, string port, string model_name, string poll_timesec, ref String emsg)
        {
            Boolean retStat = false;

            try
            {
                //
                System.DateTime now = System.DateTime.Now;
                // This one value fills both create_datetime and update_datetime and is written
                // into the SQL as a quoted literal.
                String utcNow = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
                //
                string strSQL = string.Empty;
                strSQL = "INSERT INTO iounit_info";
                strSQL = strSQL + " ( remarks, delete_flg, create_user, create_datetime, update_user, update_datetime, ";
                // remarks, address, port and model name are bound as parameters. poll_timesec is
                // bound as text and cast to numeric, so 2.5 is stored as a number, while an empty
                // string, which is what null becomes, makes the insert fail.
                strSQL = strSQL + "ip_address, port, "
                        + "model_name, poll_timesec) " + "VALUES (" + "@remarks, " + "0, " + "'system', '" + utcNow + "', "
                        + "'system', '" + utcNow + "', " + "@ip_address, " + "@port, "
                        + "@model_name, " + "CAST(@poll_timesec AS numeric)" + " );";
                //
                NpgsqlCommand ocmd = new NpgsqlCommand(strSQL, conn);
                ocmd.Parameters.AddWithValue("@remarks", remarks ?? string.Empty);
                ocmd.Parameters.AddWithValue("@ip_address", ip_address ?? string.Empty);
                ocmd.Parameters.AddWithValue("@port", port ?? string.Empty);
                ocmd.Parameters.AddWithValue("@model_name", model_name ?? string.Empty);
                ocmd.Parameters.AddWithValue("@poll_timesec", poll_timesec ?? string.Empty);
                ocmd.ExecuteNonQuery();
                retStat = true;
            }
            catch (System.Exception ex)
            {
                // Same dmsg0202 prefix as iounitActionInsert.
                emsg = Resources.dmsg0202 + System.Environment.NewLine + ex.Message;
            }

            return retStat;

        } // EoF iounitInfoInsert

        /*==============================================================================*/
        /*
        ' 機　能　：　IOUnitInfoテーブルのレコードを更新する
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '            remarks :備考
        '            ip_address : IOUnitのIPアドレス
        '            port : 受け付けるポート番号
        '            model_name : IOUnitモデル名
        '            poll_timesec : ポーリング周期
        '            iounit_info_id : IOUnitDBID
        '            emsg:エラーメッセージ
        '            戻り値  ：  true
        '==============================================================================*/
        public Boolean iounitInfoUpdate(NpgsqlConnection conn, string remarks, string ip_address, string port, string model_name, string poll_timesec, long iounit_info_id, ref String emsg)
        {
            Boolean retStat = false;

            try
            {
                //
                string iun = iounit_info_id.ToString();
                //
                System.DateTime now = System.DateTime.Now;
                String utcNow = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
                //
                string strSQL = string.Empty;
        	    // Every editable column is overwritten, so a caller changing one field must pass
        	    // the current values of the others. The create columns and delete_flg are left
        	    // alone.
        	    strSQL = "UPDATE iounit_info SET "
                        + "remarks=@remarks, " + "update_user='system', " + "update_datetime='" + utcNow + "', "
                        + "ip_address=@ip_address, " + "port=@port, " + "model_name=@model_name, "
                        + "poll_timesec=CAST(@poll_timesec AS numeric)" + " ";
                // 更新条件を追加
                strSQL = strSQL + " WHERE iounit_info_id = " + iun + " AND delete_flg = 0;";
                //'
                NpgsqlCommand ocmd = new NpgsqlCommand(strSQL, conn);
                // Null becomes an empty string here as in the insert, so an empty poll_timesec
                // also fails the numeric cast.
                ocmd.Parameters.AddWithValue("@remarks", remarks ?? string.Empty);
                ocmd.Parameters.AddWithValue("@ip_address", ip_address ?? string.Empty);
                ocmd.Parameters.AddWithValue("@port", port ?? string.Empty);
                ocmd.Parameters.AddWithValue("@model_name", model_name ?? string.Empty);
                ocmd.Parameters.AddWithValue("@poll_timesec", poll_timesec ?? string.Empty);
                // The row count is ignored, so when the id is unknown or already deleted the WHERE
                // on iounit_info_id and delete_flg = 0 matches nothing and the method still gives
                // true.
                ocmd.ExecuteNonQuery();
                retStat = true;
            }
            catch (System.Exception ex)
            {
                // Prefix dmsg0203, shared with iounitActionUpdate.
                emsg = Resources.dmsg0203 + System.Environment.NewLine + ex.Message;
            }
            //
            return retStat;

        } // EoF iounitInfoUpdate
    }
}
