/*
 * Maintains server_linked_camera_info, which ties a camera_info_id to an alive_monitoring_info_id.
 * Four operations are provided: insert a link, logically delete it, point a camera at another
 * server, and test whether a given pair exists. All methods run on a connection the caller has
 * opened and return false with the exception message in emsg when the statement fails. Delete and
 * update find rows by camera ID alone, so they act on every live link of that camera, whatever
 * server it points to.
 */
#region Using Directives
using System;
using Npgsql;
using CydeRio.Utilities.CommonUnit;
#endregion

namespace CydeRio.Utilities.DataBaseUnit
{
    class DbCameraInfoLink
    {
        #region Private Member Variables
        /// <summary>
        /// Created on the first read of Instance and shared by all callers.
        /// </summary>
        private static DbCameraInfoLink instance;
        #endregion
        #region Properties
        /// <summary>
        /// Singletonインスタンスを呼び出す用（インスタンス生成時は、このクラスのコンストラクタではなくColdStart()から行う！！
        /// </summary>
        public static DbCameraInfoLink Instance
        {
            get
            {
                // Created on first access; every later access returns the same object.
                if (instance == null)
                {
                    instance = new DbCameraInfoLink();
                }
                return instance;
            }
        }

        #endregion

        /// <summary>
        /// サーバー連携カメラ情報登録
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="aid"></param>
        /// <param name="cid"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool cameraInfoLinkInsert(NpgsqlConnection conn, long aid, long cid, ref string emsg)
        {
            bool result = false;

            try
            {
                DateTime now = DateTime.Now;
                string timeStr = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);

                #region INSERT SQL
                string sqlInt = " INSERT INTO server_linked_camera_info (alive_monitoring_info_id, camera_info_id, delete_flg, ";
                    sqlInt += "create_user, create_datetime, update_user, update_datetime)  ";
                    // Both IDs are longs written as plain numbers; whether the pair is already
                    // linked can be checked first with cameraInfoLinkIsExist.
                    sqlInt += "VALUES(" + Convert.ToString(aid) + ", " + Convert.ToString(cid) + ",  " + string.Format("{0}", 0) + ", ";
                    sqlInt += "'system', '" + timeStr + "', ";
                    sqlInt += "'system', '" + timeStr + "') ";
                sqlInt += ";";
                #endregion
                NpgsqlCommand cmd2 = new NpgsqlCommand(sqlInt, conn);
                cmd2.ExecuteNonQuery();
                result = true;
            }
            catch (Exception ex)
            {
                emsg = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// サーバー連携カメラ情報削除
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="cid"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool cameraInfoLinkDelete(NpgsqlConnection conn, long aid, long cid, ref string emsg)
        {
            bool result = false;

            try
            {
                DateTime now = DateTime.Now;
                string timeStr = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);

                #region DELETE SQL
                string sqlDel = "UPDATE  server_linked_camera_info SET delete_flg=1, update_user='system', update_datetime='" + timeStr + "' ";
                    // Matches on cid alone, so every live link of the camera is marked deleted,
                    // whichever server it belongs to.
                    sqlDel = sqlDel + " WHERE camera_info_id = " + cid + " AND delete_flg = 0;";
                #endregion
                NpgsqlCommand cmd4 = new NpgsqlCommand(sqlDel, conn);
                // A success result only means the statement ran; zero affected rows still returns
                // true.
                int nRow3 = cmd4.ExecuteNonQuery();
                result = true;
            }
            catch (Exception ex)
            {
                emsg = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// サーバー連携カメラ情報更新（2018/12 マスタ−スレーブ切替対応）
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="cid"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool cameraInfoLinkUpdate(NpgsqlConnection conn, long aid, long cid, ref string emsg)
        {
            bool result = false;

            try
            {
                DateTime now = DateTime.Now;
                string timeStr = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);

                #region UPDATE SQL
                // Points every live link of camera cid at server aid, keeping the existing link
                // row instead of deleting it and inserting a new one.
                string sqlUpd = "UPDATE  server_linked_camera_info SET alive_monitoring_info_id=" + aid + ", update_user='system', update_datetime='" + timeStr + "' ";
                sqlUpd = sqlUpd + " WHERE camera_info_id = " + cid + " AND delete_flg = 0;";
                #endregion
                NpgsqlCommand cmd4 = new NpgsqlCommand(sqlUpd, conn);
                cmd4.ExecuteNonQuery();
                result = true;
            }
            catch (Exception ex)
            {
                emsg = ex.Message;
            }

            return result;
        }
        /// <summary>
        /// サーバー連携カメラ情報存在確認
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="cid"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool cameraInfoLinkIsExist(NpgsqlConnection conn, long aid, long cid, ref bool fexist, ref string emsg)
        {
            bool result = false;
            fexist = false;
            try
            {
                #region SELECT SQL
                // count() always returns exactly one row, so ExecuteScalar never sees an empty
                // result here; the pair must match both IDs and be live.
                string sqlUpd = "SELECT count(server_linked_camera_info_id) FROM server_linked_camera_info WHERE alive_monitoring_info_id = " + aid + " AND camera_info_id = " + cid + " AND delete_flg = 0;";
                #endregion
                NpgsqlCommand cmd4 = new NpgsqlCommand(sqlUpd, conn);
                // PostgreSQL's count is bigint, which Npgsql returns as Int64, the type this cast
                // needs.
                Int64 cou = (Int64)cmd4.ExecuteScalar();
                if (cou > 0)
                {
                    fexist = true;
                }
                // result only says the query ran; fexist says whether a live link for exactly this
                // aid and cid was found, so callers check result before relying on fexist.
                result = true;
            }
            catch (Exception ex)
            {
                emsg = ex.Message;
            }

            return result;
        }



    }
}
