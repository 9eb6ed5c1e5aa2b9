/*
 * Writes camera_info rows: inserting a camera, updating all of its fields or only its alarm
 * terminal, and stamping a grouping ID onto cameras matched by IP address. Each method uses a
 * connection the caller has opened, splices values into literal SQL through escapeSql, and on
 * failure returns false with the exception message in emsg. An insert takes three steps on the
 * same connection: write the row with a provisional camera_id, read back the newest live
 * camera_info_id for that MAC address, then set camera_id to that value and return it through
 * camId. Both insert and full update come in two overloads; only the CameraInfo ones write stream
 * resolution and aspect ratio.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using Npgsql;
using CydeRio.Utilities.CommonUnit;
#endregion

namespace CydeRio.Utilities.DataBaseUnit
{
    class DbCameraInfo
    {
        #region Private Member Variables
        /// <summary>
        /// Created on the first read of Instance and shared by all callers.
        /// </summary>
        private static DbCameraInfo instance;
        #endregion
        #region Properties
        /// <summary>
        /// Singletonインスタンスを呼び出す用（インスタンス生成時は、このクラスのコンストラクタではなくColdStart()から行う！！
        /// </summary>
        public static DbCameraInfo Instance
        {
            get
            {
                // Created on first access; every later access returns the same object.
                if (instance == null)
                {
                    instance = new DbCameraInfo();
                }
                return instance;
            }
        }
        #endregion
        /// <summary>
        /// カメラ情報登録
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="camInfo"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool cameraInfoInsert(NpgsqlConnection conn, CameraInfo camInfo, string almTerms, string mailEnable, string destMailAddr, string mailImgSend, string almMailTmpPath, string ssl, ref long camId, ref string emsg)
        {
            bool result = false;

            // These fields are read before the try block, so a null camInfo throws here to the
            // caller instead of being reported through emsg.
            string user = camInfo.user;
            string password = camInfo.password;
            long camera_id = camInfo.camera_id;
            string guid = camInfo.guid;
            string mac = camInfo.mac_Address;
            string ip = camInfo.ip_address;
            string port = camInfo.port;
            try
            {
                DateTime now = DateTime.Now;
                string timeStr = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
                //INSERT SQL
                string sql = "INSERT INTO camera_info (camera_id, guid, mac_address, ip_address, port, camera_user, camera_password, alarm_notification_terminal, mail_enable, dest_mail_address, mail_image_sending, alarm_mail_tmplate_path, camera_type, stream_resolution, stream_aspect_ratio, delete_flg, create_user, create_datetime, update_user, update_datetime) ";
                sql += "VALUES( ";
                // The incoming camera_id is provisional; the UPDATE after the lookup replaces it
                // with the generated camera_info_id.
                sql = sql + "'" + camera_id + "',";
                sql = sql + "'" + escapeSql(guid) + "',";
                sql = sql + "'" + escapeSql(mac) + "',";
                sql = sql + "'" + escapeSql(ip) + "',";
                sql = sql + "'" + escapeSql(port) + "',";
                sql = sql + "'" + escapeSql(user) + "',";
                sql = sql + "'" + escapeSql(password) + "',";
                sql = sql + "'" + escapeSql(almTerms) + "',";
                sql = sql + "'" + escapeSql(mailEnable) + "',";
                sql = sql + "'" + escapeSql(destMailAddr) + "',";
                sql = sql + "'" + escapeSql(mailImgSend) + "',";
                sql = sql + "'" + escapeSql(almMailTmpPath) + "',";
                // The ssl argument is stored in the camera_type column.
                sql = sql + "'" + escapeSql(ssl) + "',";
                // Resolution and aspect ratio are written unquoted through ToString, so they go in
                // as numbers.
                sql = sql + camInfo.stream_resolution.ToString() + ",";
                sql = sql + camInfo.stream_aspect_ratio.ToString() + ",";
                sql += "0,";
                sql += "'system',";
                sql = sql + "'" + timeStr + "',";
                sql += "'system',";
                sql = sql + "'" + timeStr + "');";

                NpgsqlCommand cmd2 = new NpgsqlCommand(sql, conn);
                int nRow2 = cmd2.ExecuteNonQuery();

                //登録したID（aidを規定したID=camera_infoidを取得するSELECT
                string selectSQL = "SELECT camera_info_id FROM camera_info WHERE mac_address = '" + escapeSql(mac) + "' AND delete_flg = 0 ORDER BY create_datetime DESC Limit 1;";
                NpgsqlCommand cmd3 = new NpgsqlCommand(selectSQL, conn);
                NpgsqlDataReader dr = cmd3.ExecuteReader();

                while (dr.Read())
                {
                    // The cast needs camera_info_id to arrive as bigint, otherwise
                    // InvalidCastException is caught below.
                    camId = (long)dr.GetValue(0);

                    //取得したcamera_infoidをcamera_idに登録するUPDATE
                    string updateSQL = "UPDATE camera_info SET camera_id = '" + camId + "' WHERE camera_info_id= '" + camId + "';";
                    // The reader is closed before the UPDATE because Npgsql cannot run another
                    // command on the connection while a reader is open.
                    dr.Close();
                    NpgsqlCommand cmd4 = new NpgsqlCommand(updateSQL, conn);
                    int nRow3 = cmd4.ExecuteNonQuery();
                    // result is true only when the lookup found a row; if none came back, the
                    // inserted row keeps its provisional camera_id and false is returned with emsg
                    // unchanged.
                    result = true;
                    break;
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                emsg = ex.Message;
            }

            return result;
        }
        /// <summary>
        /// Same three steps as the CameraInfo overload, with dummyId as the provisional camera_id;
        /// stream_resolution and stream_aspect_ratio are not in the column list, so they take the
        /// table's default values.
        /// </summary>
        public bool cameraInfoInsert(NpgsqlConnection conn, long dummyId, string guid, string camMac, string camIp, string camPort, string camUser, string camPswd, string almTerms, string mailEnable, string destMailAddr, string mailImgSend, string almMailTmpPath, string ssl, ref long camId, ref string emsg)
        {
            bool result = false;
            try
            {
                DateTime now = DateTime.Now;
                string timeStr = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
                //INSERT SQL
                string sql = "INSERT INTO camera_info (camera_id, guid, mac_address, ip_address, port, camera_user, camera_password, alarm_notification_terminal, mail_enable, dest_mail_address, mail_image_sending, alarm_mail_tmplate_path, camera_type, delete_flg, create_user, create_datetime, update_user, update_datetime) ";
                sql += "VALUES( ";
                sql = sql + "'" + dummyId + "',";
                sql = sql + "'" + escapeSql(guid) + "',";
                sql = sql + "'" + escapeSql(camMac) + "',";
                sql = sql + "'" + escapeSql(camIp) + "',";
                sql = sql + "'" + escapeSql(camPort) + "',";
                sql = sql + "'" + escapeSql(camUser) + "',";
                sql = sql + "'" + escapeSql(camPswd) + "',";
                sql = sql + "'" + escapeSql(almTerms) + "',";
                sql = sql + "'" + escapeSql(mailEnable) + "',";
                sql = sql + "'" + escapeSql(destMailAddr) + "',";
                sql = sql + "'" + escapeSql(mailImgSend) + "',";
                sql = sql + "'" + escapeSql(almMailTmpPath) + "',";
                sql = sql + "'" + escapeSql(ssl) + "',";
                sql += "0,";
                sql += "'system',";
                sql = sql + "'" + timeStr + "',";
                sql += "'system',";
                sql = sql + "'" + timeStr + "');";

                NpgsqlCommand cmd2 = new NpgsqlCommand(sql, conn);
                int nRow2 = cmd2.ExecuteNonQuery();

                //登録したID（aidを規定したID=camera_infoidを取得するSELECT
                string selectSQL = "SELECT camera_info_id FROM camera_info WHERE mac_address = '" + escapeSql(camMac) + "' AND delete_flg = 0 ORDER BY create_datetime DESC Limit 1;";
                NpgsqlCommand cmd3 = new NpgsqlCommand(selectSQL, conn);
                NpgsqlDataReader dr = cmd3.ExecuteReader();

                while (dr.Read())
                {
                    camId = (long)dr.GetValue(0);

                    //取得したcamera_infoidをcamera_idに登録するUPDATE
                    string updateSQL = "UPDATE camera_info SET camera_id = '" + camId + "' WHERE camera_info_id= '" + camId + "';";
                    dr.Close();
                    NpgsqlCommand cmd4 = new NpgsqlCommand(updateSQL, conn);
                    cmd4.ExecuteNonQuery();
                    result = true;
                    break;
                }
                dr.Close();
            }
            catch (Exception ex)
            {
                emsg = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// カメラ情報更新
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="camInfo"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool cameraInfoUpdate(NpgsqlConnection conn, CameraInfo camInfo, string almTerms, string mailEnable, string destMailAddr, string mailImgSend, string almMailTmpPath, string ssl, ref string emsg)
        {
            bool result = false;

            string user = camInfo.user;
            string password = camInfo.password;
            long camera_id = camInfo.camera_id;
            string guid = camInfo.guid;
            string mac = camInfo.mac_Address;
            string ip = camInfo.ip_address;
            string port = camInfo.port;
            try
            {
                DateTime now = DateTime.Now;
                string timeStr = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
                //UPDATE SQL
                string sql = "UPDATE camera_info SET guid='" + escapeSql(guid) + "', mac_address='" + escapeSql(mac) + "',ip_address='" + escapeSql(ip) + "', port='" + escapeSql(port) + "', camera_user='" + escapeSql(user) + "', camera_password='" + escapeSql(password) + "', alarm_notification_terminal='" + escapeSql(almTerms) + "', mail_enable='" + escapeSql(mailEnable) + "', dest_mail_address='" + escapeSql(destMailAddr) + "', alarm_mail_tmplate_path='" + escapeSql(almMailTmpPath) + "', mail_image_sending='" + escapeSql(mailImgSend) + "', camera_type='" + escapeSql(ssl) + "', stream_resolution=" + camInfo.stream_resolution.ToString() + ",stream_aspect_ratio=" + camInfo.stream_aspect_ratio.ToString() + ",update_user='system', update_datetime='" + timeStr + "' ";
                // Deleted rows are skipped; zero matched rows still return true.
                sql = sql + "WHERE camera_info_id=" + camera_id + " AND delete_flg=0;";

                NpgsqlCommand cmd2 = new NpgsqlCommand(sql, conn);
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
        /// Same as the CameraInfo overload but keyed by camId; the stream columns are not touched,
        /// so they keep their stored values.
        /// </summary>
        public bool cameraInfoUpdate(NpgsqlConnection conn, long camId, string guid, string camMac, string camIp, string camPort, string camUser, string camPswd, string almTerms, string mailEnable, string destMailAddr, string mailImgSend, string almMailTmpPath, string ssl, ref string emsg)
        {
            bool result = false;
            try
            {
                DateTime now = DateTime.Now;
                string timeStr = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
                //UPDATE SQL
                string sql = "UPDATE camera_info SET guid='" + escapeSql(guid) + "', mac_address='" + escapeSql(camMac) + "',ip_address='" + escapeSql(camIp) + "', port='" + escapeSql(camPort) + "', camera_user='" + escapeSql(camUser) + "', camera_password='" + escapeSql(camPswd) + "', alarm_notification_terminal='" + escapeSql(almTerms) + "', mail_enable='" + escapeSql(mailEnable) + "', dest_mail_address='" + escapeSql(destMailAddr) + "', alarm_mail_tmplate_path='" + escapeSql(almMailTmpPath) + "', mail_image_sending='" + escapeSql(mailImgSend) + "', camera_type='" + escapeSql(ssl) + "', update_user='system', update_datetime='" + timeStr + "' ";
                sql = sql + "WHERE camera_info_id=" + camId + " AND delete_flg=0;";

                NpgsqlCommand cmd2 = new NpgsqlCommand(sql, conn);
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
        /// カメラ情報更新（アラーム通知端末のみの更新）
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="caminfoId"></param>
        /// <param name="almTerms"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool cameraInfoUpdateAlarmNotify(NpgsqlConnection conn, long caminfoId, string almTerms, ref string emsg)
        {
            bool result = false;
            try
            {
                DateTime now = DateTime.Now;
                string timeStr = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
                //UPDATE SQL
                string sql = "UPDATE camera_info SET alarm_notification_terminal='" + escapeSql(almTerms) + "', update_user='system', update_datetime='" + timeStr + "' ";
                sql = sql + "WHERE camera_info_id=" + caminfoId + " AND delete_flg=0;";

                NpgsqlCommand cmd2 = new NpgsqlCommand(sql, conn);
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
        /// カメラ情報更新（映像監視端末でグルーピングしたカメラのDBIF-IDを更新）
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="cameraList"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool cameraInfoUpdateVICameraId(NpgsqlConnection conn, Dictionary<string, long> cameraList, ref string emsg)
        {
            bool result = false;

            try
            {
                // Each entry maps an IP address to the vi_camera_id for it; every live row with
                // that address receives the value, and each entry gets its own timestamp.
                foreach (KeyValuePair<string, long> camera in cameraList)
                {
                    DateTime now = DateTime.Now;
                    string timeStr = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
                    //UPDATE SQL
                    string sql = "UPDATE camera_info SET vi_camera_id=" + camera.Value + ", update_user='system', update_datetime='" + timeStr + "' ";
                    sql = sql + "WHERE ip_address='" + escapeSql(camera.Key) + "' AND delete_flg=0;";

                    NpgsqlCommand cmd2 = new NpgsqlCommand(sql, conn);
                    // There is no transaction around the loop: if one entry fails, earlier entries
                    // stay updated, later ones are skipped, and false is returned.
                    cmd2.ExecuteNonQuery();
                }

                // An empty dictionary runs no SQL and still returns true.
                result = true;
            }
            catch (Exception ex)
            {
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
            // Doubles single quotes so the value fits inside a '...' literal; null becomes an
            // empty string, so it is stored as '' rather than NULL.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

    }
}
