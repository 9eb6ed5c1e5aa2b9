/*
 * Reads and changes camera_info and server_linked_camera_info. Most methods use a connection the
 * caller opened and build SQL by concatenation, passing text values through SqlEscape and
 * converting numbers to text. Updates and deletes stamp update_datetime with the local clock
 * converted by DtimeConvert. Deletes are logical, setting delete_flg to 1, except DeleteDb, which
 * opens its own connection, truncates tables and closes the connection. Failures surface
 * differently by method: console output, a message box, or a log line, so callers mostly rely on
 * the returned bool.
 */
using Npgsql;
using System;
using System.Windows;

namespace ASF900UtilityTool.Utility
{
    class DbCameraInfo
    {
        // カメラ情報テーブル(camera_info)
        private const string DB_CAMERAIP_SQL = "SELECT camera_id, ip_address FROM camera_info WHERE delete_flg=0 ORDER BY camera_id ASC;";
        /// <summary>
        /// Unlike DB_CAMERAIP_SQL, this query has no delete_flg filter, so CameraIpAddressGet with
        /// bBroker false also returns logically deleted cameras.
        /// </summary>
        private const string DB_CAMERAIP_FM_SQL = "SELECT camera_id, ip_address FROM camera_info ORDER BY camera_id ASC;";

        /// <summary>
        /// These TRUNCATE statements remove every row at once. DeleteDb is the only method that
        /// uses them.
        /// </summary>
        private const string DB_DELETE_CAM_SQL1 = "TRUNCATE camera_info";
        private const string DB_DELETE_CAM_SQL2 = "TRUNCATE server_linked_camera_info";

        private static DbCameraInfo instance;
        public static DbCameraInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbCameraInfo();
                }
                return instance;
            }
        }
        /// <summary>
        /// カメラIPアドレス取得
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <returns></returns>
        public bool CameraIpAddressGet(bool bBroker, NpgsqlConnection conn, ref NpgsqlDataReader dr, ref long camId, ref string camIpa)
        {
            // Works as a cursor. Pass a null reader on the first call, and the reader opened here
            // comes back through dr. Each call advances one row and returns false at the end or on
            // any read error.
            bool ret = false;

            if (conn is null)
            {
                return ret;
            }
            if ((dr is null))
            {
                string strSql;
                try
                {
                    strSql = DB_CAMERAIP_SQL;
                    // bBroker picks the query: true reads only live cameras, false reads every
                    // camera row.
                    if (!bBroker) strSql = DB_CAMERAIP_FM_SQL;
                    NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn);
                    dr = cmd.ExecuteReader();
                }
                catch
                {
                    return ret;
                }
            }
            try
            {
                if (dr.Read())
                {
                    camId = dr.GetInt64(0);
                    camIpa = dr.GetString(1);
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// カメラ情報テーブル(camera_info)情報取得
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <returns></returns>
        public bool cameraInfoGet(NpgsqlConnection conn, ref NpgsqlDataReader dr)
        {
            bool ret = false;
            // Column order is camera_id, guid, mac_address, ip_address, port, camera_user,
            // camera_password. Rows are sorted by guid and exclude deleted cameras. The reader is
            // left open for the caller.
            string strSql = "SELECT camera_id, guid, mac_address, ip_address, port, camera_user, camera_password FROM camera_info WHERE delete_flg = 0 ORDER BY guid ASC";

            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn);
                dr = cmd.ExecuteReader();
                ret = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }
        /// <summary>
        /// camera_info ID取得
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <param name="mac">MACアドレス</param>
        /// <returns></returns>
        public bool cameraInfoIdGetByMac(NpgsqlConnection conn, string mac, ref long cid)
        {
            bool ret = false;
            NpgsqlDataReader dr = null;

            // The MAC is compared as a quoted literal after SqlEscape doubles any single quote.
            string strSql = "SELECT camera_id FROM camera_info WHERE delete_flg=0 AND mac_address='" + SqlEscape(mac) + "';";
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn);
                dr = cmd.ExecuteReader();
                // Only the first matching row is used. If none matches, reading the column throws,
                // the error is shown in a message box, and false is returned with cid unchanged.
                dr.Read();
                cid = dr.GetInt64(0);
                ret = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            finally
            {
                // The reader is closed on both success and failure, since it is local and not
                // handed back.
                if (dr != null) dr.Close();
            }
            return ret;
        }
        /// <summary>
        /// camera_info情報取得
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <param name="cid">camera ID</param>
        /// <returns></returns>
        public bool cameraInfoGetByCid(NpgsqlConnection conn, long cid, ref NpgsqlDataReader dr)
        {
            bool ret = false;
            // The row is chosen by camera_info_id and deleted rows are excluded. The id is
            // formatted as plain decimal text, e.g. 42 gives "camera_info_id=42;".
            string strSql = "SELECT camera_id, guid, mac_address, ip_address, port, camera_user, camera_password FROM camera_info " +
                            "WHERE delete_flg = 0 AND camera_info_id=" + string.Format("{0}", cid) + ";";
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn);
                dr = cmd.ExecuteReader();
                ret = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            return ret;
        }

        /// <summary>
        /// camera_info情報更新
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <param name="ipa">カメラのIPアドレス</param>
        /// <param name="port">ポート番号</param>
        /// <param name="user">USER</param>
        /// <param name="pswd">PASSWORD</param>
        /// <param name="mac">MACアドレス</param>
        /// <param name="guid">GUID</param>
        /// <param name="cid">camera ID</param>
        /// <returns></returns>
        public bool cameraInfoUpdate(NpgsqlConnection conn, string ipa, string port, string user, string pswd, string mac, string guid, long cid)
        {
            // The same timestamp text is written to update_datetime, and update_user is set to
            // 'system'.
            DateTime localDt = DateTime.Now;
            string utcTime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(localDt);
            // Every text value goes through SqlEscape, so O'Neil is written as 'O''Neil' and a
            // null value is written as ''.
            string strSql = "UPDATE camera_info " + 
                            "SET guid = '" + SqlEscape(guid) + "', mac_address = '" + SqlEscape(mac) + "', ip_address = '" + SqlEscape(ipa) + "', port = '" + SqlEscape(port) + "', camera_user = '" + SqlEscape(user) + "', camera_password = '" + SqlEscape(pswd) + "',update_user = 'system'," +
                            "update_datetime = '" + utcTime + "' where camera_info_id= " + Convert.ToString(cid) + ";";
            return cameraInfoUpdateCommon(conn, strSql);
        }

        /// <summary>
        /// Returns true whenever the statement runs, because the affected-row count is not checked,
        /// so an id that matches no row still succeeds. Errors raise an error dialog and give
        /// false.
        /// </summary>
        private bool cameraInfoUpdateCommon(NpgsqlConnection conn, string sql)
        {
            bool ret = false;
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
                cmd.ExecuteNonQuery();
                ret = true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Database Update Error !!" + System.Environment.NewLine + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return ret;
        }

        /// <summary>
        /// camera_info情報削除
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <param name="cid">camera ID</param>
        /// <returns></returns>
        public bool cameraInfoDelete(NpgsqlConnection conn, long cid)
        {
            DateTime localDt = DateTime.Now;
            string utcTime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(localDt);

            string strSql = string.Empty;

            // 論理削除
            strSql = "UPDATE  camera_info SET delete_flg = 1, update_datetime = '" + utcTime + "' ";
            // The delete_flg = 0 condition makes a repeated call match no row, so update_datetime
            // keeps the time of the first deletion.
            strSql += "WHERE camera_info_id=" + cid.ToString() + " AND delete_flg = 0";

            strSql += ";";
            return cameraInfoDeleteCommon(conn, strSql);
        }

        private bool cameraInfoDeleteCommon(NpgsqlConnection conn, string sql)
        {
            bool ret = false;

            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
                cmd.ExecuteNonQuery();
                ret = true;
            }
            catch (Exception e)
            {
                MessageBox.Show("Database Delete Error !!" + System.Environment.NewLine + e.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return ret;
        }
        /// <summary>
        /// 連携カメラ情報　delete_flg = 1 に更新
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <param name="aid">alive monitoring ID</param>
        /// <returns></returns>
        public bool serverLinkedCameraInfoDelete(NpgsqlConnection conn, long aid)
        {
            // Marks every live link row of one alive-monitoring node as deleted.
            // serverLinkedCameraInfoDeleteByCamera does the same keyed by camera.
            DateTime localDt = DateTime.Now;
            string utcTime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(localDt);


            string strSql = string.Empty;
            strSql = "UPDATE  server_linked_camera_info SET delete_flg = 1, update_datetime = '" + utcTime + "' ";
            strSql += "WHERE alive_monitoring_info_id=" + aid.ToString() + " AND delete_flg = 0";
            
            strSql += ";";
            return serverLinkedCameraInfoDeleteCommon(conn, strSql);
        }
        /// <summary>
        /// 連携カメラ情報　delete_flg = 1 に更新
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <param name="cid">camera ID</param>
        /// <returns></returns>
        public bool serverLinkedCameraInfoDeleteByCamera(NpgsqlConnection conn, long cid)
        {
            // Marks every live link row that refers to one camera as deleted, across all nodes.
            DateTime localDt = DateTime.Now;
            string utcTime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(localDt);


            string strSql = string.Empty;
            strSql = "UPDATE  server_linked_camera_info SET delete_flg = 1, update_datetime = '" + utcTime + "' ";
            strSql += "WHERE camera_info_id=" + cid.ToString() + " AND delete_flg = 0";

            strSql += ";";
            return serverLinkedCameraInfoDeleteCommon(conn, strSql);
        }

        /// <summary>
        /// Shared by both link-delete methods. A run that matches zero rows still returns true.
        /// </summary>
        private bool serverLinkedCameraInfoDeleteCommon(NpgsqlConnection conn, string sql)
        {
            bool ret = false;

            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
                cmd.ExecuteNonQuery();
                ret = true;
            }
            catch (Exception e)
            {
                // The dialog shows the failing SQL text followed by the exception message.
                MessageBox.Show(sql + System.Environment.NewLine + e.Message);
            }
            return ret;
        }
        /// <summary>
        /// alive monitoring IDに一致する行があるか チェック
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <param name="aid">alive monitoring ID</param>
        /// <returns></returns>
        public bool serverLinkeCameraInfoGet(NpgsqlConnection conn, long aid, ref NpgsqlDataReader dr)
        {
            // A true result means only that the query ran, not that rows exist. The caller finds
            // matches by reading the returned reader, which yields camera_info_id values.
            bool ret = false;
            string strSql = "SELECT camera_info_id from  server_linked_camera_info ";
                        strSql += "WHERE alive_monitoring_info_id=" + aid.ToString() + " AND delete_flg = 0";
            strSql += ";";
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn);
                dr = cmd.ExecuteReader();
                ret = true;
            }
            catch (Exception e)
            {
                Console.WriteLine("serverLinkeCameraInfoGet: " + e.Message);
            }
            return ret;
        }
        public bool DeleteDb(string dbName)
        {
            bool ret = false;

            // ログ出力
            logWrite(" -camera_info Delete start");

            NpgsqlConnection conn = null;
            // The host is the BROKER_IP setting for "BRK" and FACE_IP for any other name.
            // DbConnect.ConnectPostgre then accepts only BRK, MM or OMM.
            string dbip = ASF900UtilityTool.Properties.Settings.Default.FACE_IP;
            if (dbName == "BRK") dbip = ASF900UtilityTool.Properties.Settings.Default.BROKER_IP;

            if (DbConnect.Instance.ConnectPostgre(dbip, dbName, ref conn))
            {
                try
                {
                    // Only the BRK database has server_linked_camera_info, and it is emptied
                    // before camera_info. If that first TRUNCATE throws, camera_info is left
                    // untouched.
                    if (dbName == "BRK")
                    {
                        NpgsqlCommand cmd = new NpgsqlCommand(DB_DELETE_CAM_SQL2, conn);
                        cmd.ExecuteNonQuery();
                    }

                    NpgsqlCommand cmd2 = new NpgsqlCommand(DB_DELETE_CAM_SQL1, conn);
                    cmd2.ExecuteNonQuery();
                    // ログ出力
                    logWrite(" -camera_info Delete success");
                    ret = true;
                }
                catch (Exception e)
                {
                    // ログ出力
                    logWrite(" -camera_info Delete failed: " + e.Message);
                }
                finally
                {
                    // The connection opened here is closed on both success and failure.
                    DbConnect.Instance.ClosePostgre(conn);
                }
            }
            else
            {
                // ログ出力
                logWrite(" -camera_info Delete failed: connect");
            }
            return ret;
        }
        private void logWrite(string msg)
        {
            LogWrite.Instance.LogWriteData(msg);
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a SQL string literal. A null becomes
        /// an empty string.
        /// </summary>
        private string SqlEscape(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

    }
}
