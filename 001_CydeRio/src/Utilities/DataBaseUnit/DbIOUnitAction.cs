/*
 * Reads and writes rows of the iounit_action table over an NpgsqlConnection supplied by the
 * caller. Each row ties a camera_info_id and an iounit_info_id to a bit position and a dwell time.
 * The read hands an open data reader back to the caller, whose columns follow the DB_IOACT_
 * constants. The three delete methods are soft deletes: they set delete_flg to 1, stamp
 * update_datetime with the current time converted by DtimeConvert, and run through
 * iounitActionDeleteCommon. Insert and update fill the audit user columns with 'system' and the
 * same converted time. Every public method returns a Boolean and puts error text in emsg.
 */
using System;
using Npgsql;
using CydeRio.Utilities.CommonUnit;
using CydeRio.Properties;

namespace CydeRio.Utilities.DataBaseUnit
{
    class DbIOUnitAction
    {
        private static DbIOUnitAction instance;

        // Action列番号
        public const int DB_IOACT_IOACTID = 0;
        /// <summary>
        /// These are reader indexes matching the SELECT order of iounitActionGet: 0
        /// iounit_action_id, 1 camera_info_id, 2 iounit_info_id, 3 bitpos, 4 dwell_time. Changing
        /// that column list means changing these.
        /// </summary>
        public const int DB_IOACT_CAMINFOID = 1;
        public const int DB_IOACT_IOUNITID = 2;
        public const int DB_IOACT_BITPOS = 3;
        public const int DB_IOACT_DWELLTIME = 4;

        public static DbIOUnitAction Instance
        {
            get
            {
                // Built on first use and shared by all later callers.
                if (instance == null)
                {
                    instance = new DbIOUnitAction();
                }
                return instance;
            }
        }

        /*==============================================================================*/
        /*
        '
        ' 機　能　：　IOUnitActionの全情報取得
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '            emsg:エラーメッセージ
        '  戻り値　：　成功ならtrue
        '==============================================================================*/
        //'**　ＤＢ取得カラム順　**
        //'０ ioact_iounit_action_id
        //'１ ioact_camera_info_id
        //'２ ioact_iounit_info_id
        //'３ ioact_bitpos
        //'４ ioact_dwell_time

        public Boolean iounitActionGet(NpgsqlConnection conn,
            ref NpgsqlDataReader dr,
            ref String emsg)
        {
            // True means only that the query started. dr then holds an open reader that the caller
            // must read and close. Npgsql allows one open reader per connection, so conn cannot
            // run other commands until then.
            Boolean retStat = false;
            // DB用変数
            string strSQL = "SELECT iounit_action_id, camera_info_id, iounit_info_id, bitpos, dwell_time";
            strSQL = strSQL + " FROM iounit_action";
            // Soft-deleted rows are left out, and rows come back in ascending iounit_action_id.
            strSQL = strSQL + " WHERE delete_flg = 0";
            strSQL = strSQL + " ORDER BY iounit_action_id ASC";
            //
            try
            {
                NpgsqlCommand ocmd = new NpgsqlCommand(strSQL, conn);
                // If the command fails, dr keeps whatever the caller passed in.
                dr = ocmd.ExecuteReader();
                retStat = true;
            }
            catch (System.Exception ex)
            {            	
                emsg = "iounit_action: " + ex.Message;
            }
       
            return retStat;

        } // EoF iounitActionGet

        /*==============================================================================*/
        /*
        '
        ' 機　能　：　IOUnitActionの削除（ action_id指定）
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '  　　　　　　ioactId：action_id
        '            emsg:エラーメッセージ
        '  戻り値　：　成功ならtrue
        '==============================================================================*/
        public Boolean iounitActionDeleteByActionId(NpgsqlConnection conn,
                                                      long ioactId,
                                                      ref String emsg)
        {
            // 削除時刻取得
            System.DateTime now = System.DateTime.Now;
            // The conversion runs outside any try, so an exception from it reaches the caller
            // instead of emsg.
            String utcNow = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);

            string strSQL = string.Empty;
            // The UTC text goes into the SQL as a quoted literal, and ioactId, a long, is appended
            // as plain digits.
            strSQL = "UPDATE  iounit_action SET delete_flg = 1, update_datetime = '" + utcNow + "'";
            // There is no delete_flg = 0 condition, so a row already deleted has its
            // update_datetime refreshed again.
            strSQL += " WHERE iounit_action_id = " + ioactId;
            strSQL += ";";

            return iounitActionDeleteCommon(conn, strSQL, ref emsg);

        }


        /*==============================================================================*/
        /*
        '
        ' 機　能　：　IOUnitActionの削除（ camera_info_id指定）
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '            camId：camera_info_id
        '            emsg:エラーメッセージ
        '  戻り値　：　成功ならtrue
        '==============================================================================*/
        public Boolean iounitActionDeleteByCamId(NpgsqlConnection conn, String camId, ref String emsg)
        {
            // 削除時刻取得
            System.DateTime now = System.DateTime.Now;
            String utcNow = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);

            string strSQL = string.Empty;
            strSQL = "UPDATE  iounit_action SET delete_flg = 1, update_datetime = '" + utcNow + "'";
            // Marks every action of that camera. camId arrives as text and is cast on the server.
            // A null becomes an empty string, which the cast to bigint rejects, so the call then
            // returns false with the server message in emsg.
            strSQL += " WHERE camera_info_id = CAST(@camId AS bigint)";
            strSQL += ";";

            return iounitActionDeleteCommon(conn, strSQL, ref emsg,
                new NpgsqlParameter("@camId", camId ?? string.Empty));
            
        }

        /*==============================================================================*/
        /*
        '
        ' 機　能　：　IOUnitActionの削除
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '            iounitId：iounit_info_id
        '            emsg:エラーメッセージ
        '  戻り値　：　成功ならtrue
        '==============================================================================*/
        public Boolean iounitActionDeleteByIoUnitId(NpgsqlConnection conn, String iounitId, ref String emsg)
        {
            // 削除時刻取得
            System.DateTime now = System.DateTime.Now;
            String utcNow = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);

            string strSQL = string.Empty;
            strSQL = "UPDATE  iounit_action SET delete_flg = 1, update_datetime = '" + utcNow + "'";
            // Marks every action that points at the given IO unit, with the same null and cast
            // behaviour as the camera variant.
            strSQL += " WHERE iounit_info_id = CAST(@iounitId AS bigint)";
            strSQL += ";";

            return iounitActionDeleteCommon(conn, strSQL, ref emsg,
                new NpgsqlParameter("@iounitId", iounitId ?? string.Empty));

        }

        /*==============================================================================*/
        /*
        '
        ' 機　能　：　iounit_actionテーブル削除（共通）
        ' 引　数　：　conn:PostgreSQLへの接続遷移
        '            strSQL:削除文字列
        '            emsg:エラーメッセージ
        '            parameters:SQLパラメータ
        '  戻り値　：　成功ならtrue
        '==============================================================================*/

        private Boolean iounitActionDeleteCommon(NpgsqlConnection conn, string sql, ref String emsg, params NpgsqlParameter[] parameters)
        {
            Boolean retStat = false;
            try
            {
                // sql文生成
                NpgsqlCommand ocmd = new NpgsqlCommand(sql, conn);
                // When a caller passes no parameters, the params array is empty and nothing is
                // added.
                ocmd.Parameters.AddRange(parameters);
                // sql文実行
                int ok = ocmd.ExecuteNonQuery();
                // The affected row count is not checked, so a WHERE that matches no row still
                // yields true.
                retStat = true;
            }
            catch (System.Exception ex)
            {            	
                // Unlike insert and update, the message here carries no resource prefix.
                emsg = ex.Message;
            }

            return retStat;
        }


        /*==============================================================================*/
        /*
        ' 機　能　：　iounit_actionテーブルにレコードを挿入する
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '            camId :カメラＤＢＩＤ
        '            iounitId :IOUnitDBID
        '            bit :Bit位置
        '            dwell :動作時間
        '            emsg:エラーメッセージ
        '            戻り値  ：  true
        '==============================================================================*/
        public Boolean iounitActionInsert(NpgsqlConnection conn, long camId, long iounitId, int bit, int dwell, ref String emsg)
        {
            Boolean retStat = false;

            try
            {
                //
                System.DateTime now = System.DateTime.Now;
                String utcNow = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
                //
                string strSQL = string.Empty;
                strSQL = "INSERT INTO iounit_action";
                // delete_flg starts at 0, and both audit pairs share one timestamp and the user
                // 'system'. The numbers are appended as digits: for example camId 3, iounitId 7,
                // bit 2 and dwell 500 end the statement with 3, 7, 2, 500 followed by );.
                strSQL = strSQL + " ( delete_flg, create_user, create_datetime, update_user, update_datetime,"
                        + " camera_info_id, iounit_info_id, bitpos, dwell_time) VALUES ( 0, " + " 'system', '" + utcNow + "', " + " 'system', '" + utcNow + "', "
                        +     camId + ", " + iounitId + ", " + bit + ", " + dwell + "  );";
                //
                NpgsqlCommand ocmd = new NpgsqlCommand(strSQL, conn);
                ocmd.ExecuteNonQuery();
                retStat = true;
            }
            catch (System.Exception ex)
            {
                // The dmsg0202 resource text comes first, then a line break, then the driver
                // message. iounitInfoInsert uses the same prefix.
                emsg = Resources.dmsg0202 + System.Environment.NewLine + ex.Message;
            }

            return retStat;

        } // EoF iounitActionInsert

        /*==============================================================================*/
        /*
        ' 機　能　：　iounit_actionテーブルにレコードを更新する
        ' 引　数　：　conn:PostgreSQLへの接続インスタンス
        '            camId :カメラＤＢＩＤ
        '            iounitId :IOUnitDBID
        '            bit :Bit位置
        '            dwell :動作時間
        '            actId :IOUnitActionDBID
        '            emsg:エラーメッセージ
        '            戻り値  ：  true
        '==============================================================================*/
        public Boolean iounitActionUpdate(NpgsqlConnection conn, long camId, long iounitId, int bit, int dwell, long actId, ref String emsg)
        {
            Boolean retStat = false;

            try
            {
                // 文字列化
                string aId = actId.ToString();
                //
                System.DateTime now = System.DateTime.Now;
                String utcNow = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
                //
                string strSQL = string.Empty;
        	    // Only the update audit columns and the four data columns are set; create_user,
        	    // create_datetime and delete_flg keep their values.
        	    strSQL = "UPDATE iounit_action SET " + " " + " update_user='system', " 
                         + " update_datetime='" + utcNow + "', "
                        + " camera_info_id=" + camId + ", " + " iounit_info_id=" + iounitId + ", "
                        + " bitpos=" + bit + ", " + " dwell_time=" + dwell + " ";
                // 更新条件を追加
                strSQL = strSQL + " WHERE iounit_action_id = " + aId + " AND delete_flg = 0;";
                //'
                NpgsqlCommand  ocmd = new NpgsqlCommand(strSQL, conn);
                ocmd.ExecuteNonQuery();
                retStat = true;
            }
            catch (System.Exception ex)
            {
                // Prefix dmsg0203, shared with iounitInfoUpdate.
                emsg = Resources.dmsg0203 + System.Environment.NewLine + ex.Message;
            }
            //
            return retStat;

        } // EoF iounitActionUpdate
    }
}
