/*
 * Manages rows of area_linked_camera_info, keyed by a camera guid, with three operations: insert a
 * row, update its area, and check whether a live row exists. Every method runs on a connection the
 * caller has already opened and builds literal SQL, passing the guid through escapeSql. On failure
 * a method does not show anything to the user; it returns false and passes the exception message
 * back through emsg. The area ID and camera order number come from the two fixed constants below,
 * not from the caller.
 */
#region Using Directives
using System;
using System.Linq;
using System.Net.NetworkInformation;
using Npgsql;
using CydeRio.Utilities.CommonUnit;
#endregion

namespace CydeRio.Utilities.DataBaseUnit
{
    class DbAreaLinkedCameraInfo
    {

        #region Private Member Variables

        /// <summary>
        /// Created on the first read of Instance and shared by all callers.
        /// </summary>
        private static DbAreaLinkedCameraInfo instance;

        #endregion
        #region Constant Variables
        /// <summary>
        /// Inserts write both constants, and updates write DEFAULT_AREA_ID, so every row written
        /// here gets area 1 and order 1.
        /// </summary>
        public const short DEFAULT_AREA_ID = 1;     //規定情報対応前：固定値
        public const short DEFAULT_ORDER_NO = 1;    //規定情報対応前：固定値
        #endregion

        #region Properties
        /// <summary>
        /// Singletonインスタンスを呼び出す用（インスタンス生成時は、このクラスのコンストラクタではなくColdStart()から行う！！
        /// </summary>
        public static DbAreaLinkedCameraInfo Instance
        {
            get
            {
                // Created on first access; every later access returns the same object.
                if (instance == null)
                {
                    instance = new DbAreaLinkedCameraInfo();
                }
                return instance;
            }
        }


        /// <summary>
        /// エリア連携カメラ情報登録
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="guid"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool areaLinkedcameraInfoInsert(NpgsqlConnection conn, string guid, ref string emsg)
        {
            bool result = false;

            try
            {
                DateTime now = DateTime.Now;
                string timeStr = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);

                #region INSERT SQL
                string sqlInt = " INSERT INTO area_linked_camera_info (guid, area_id, camera_order_no, delete_flg, ";
                    sqlInt += "create_user, create_datetime, update_user, update_datetime)  ";
                    // The guid is the only value the caller supplies; delete_flg starts at 0, and
                    // both timestamps are the same UTC string.
                    sqlInt += "VALUES('" + escapeSql(guid) + "', " + Convert.ToString(DEFAULT_AREA_ID) + ",  " + (Convert.ToString(DEFAULT_ORDER_NO)) + ", " + string.Format("{0}", 0) + ", ";
                    sqlInt += "'system', '" + timeStr + "', ";
                    sqlInt += "'system', '" + timeStr + "') ";
                sqlInt += ";";
                #endregion
                NpgsqlCommand cmd2 = new NpgsqlCommand(sqlInt, conn);
                // No existence check is made here; areaLinkedcameraInfoCheck tells whether a live
                // row for the guid is already present.
                int nRow2 = cmd2.ExecuteNonQuery();
                result = true;
            }
            catch (Exception ex)
            {
                emsg = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// エリア連携カメラ情報更新
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="guid"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool areaLinkedcameraInfoUpdate(NpgsqlConnection conn, string guid, ref string emsg)
        {
            bool result = false;

            try
            {
                DateTime now = DateTime.Now;
                string timeStr = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);

                #region UPDATE SQL
                string sqlUpd = " UPDATE area_linked_camera_info SET area_id=" + Convert.ToString(DEFAULT_AREA_ID) + ", ";
                    sqlUpd += "update_datetime='now()' ";
                    // Changes every live row with this guid; when there is none, the statement
                    // still runs and true is returned.
                    sqlUpd += "WHERE guid='" + escapeSql(guid) + "' AND delete_flg=0 ";
                sqlUpd += ";";
                #endregion
                NpgsqlCommand cmd3 = new NpgsqlCommand(sqlUpd, conn);
                cmd3.ExecuteNonQuery();
                result = true;
            }
            catch (Exception ex)
            {
                emsg = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// エリア連携カメラ情報存在確認
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="guid"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool areaLinkedcameraInfoCheck(NpgsqlConnection conn, string guid, ref string emsg)
        {
            bool result = false;
            try
            {
                #region SELECT SQL
                string sqlSel = " SELECT * from area_linked_camera_info ";
                    sqlSel += "WHERE guid='" + escapeSql(guid) + "' AND delete_flg=0 ";
                sqlSel += ";";
                #endregion
                NpgsqlCommand cmdSel = new NpgsqlCommand(sqlSel, conn);
                NpgsqlDataReader dr = cmdSel.ExecuteReader();
                // result becomes true once any live row is read; the loop still reads through to
                // the end before the reader is closed.
                while (dr.Read())
                {
                    result = true;
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                // On an exception, result stays true if a row had already been read, and emsg
                // carries the message.
                emsg = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// SQL文字列リテラル用エスケープ
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string escapeSql(string value)
        {
            // Same quoting as the other table classes: single quotes are doubled, and null becomes
            // an empty string.
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        #endregion

    }


}
