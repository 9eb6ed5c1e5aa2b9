/*
 * Reads and writes broker, server, camera, camera-link and terminal settings in PostgreSQL through
 * Npgsql, filling page fields and the DataTables cameraInfoTable and serverLinkTable. Each DB
 * method here builds its connection string by appending a host and a suffix to OMM_CONNECT_SQL1
 * and opens its own connection. It reports failure as a false return together with either a
 * message box or an emsg string, and closes the connection in finally. The camera, link and
 * terminal operations are also wrapped in execute/sub pairs: the sub starts a worker thread, then
 * calls waitDispOn with a localized wait message. The worker writes its result to the shared
 * threadStatus field and any error text back into the object[] it received, then calls
 * waitDispOffByThread. The sub reads both after waitDispOn returns, so overlapping calls would
 * share the same thread and threadStatus fields.
 */
using CydeRio.Utilities;
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.PageView
{
    /// <summary>
    /// ServerConfigPageView.xaml の相互作用ロジック
    /// </summary>
    public partial class ServerConfigPageView : UserControl
    {
        #region privateメソッド
        /// <summary>
        /// Brokerの設定情報をDBから読み込み
        /// </summary>
        /// <returns>true=正常、false=異常</returns>
        private bool brokerDataLoadFromDB()
        {
            // Returns true once the query has run, even if no row matched or a single row failed
            // to convert; false only when opening, executing or reading fails outside the per-row
            // handler.
            bool isProc = false;                 //処理継続フラグ

            //PostgreSQLの接続文字列を作成
            string strConn = OMM_CONNECT_SQL1;
            // Connection string is OMM_CONNECT_SQL1 + strBrIpAddress + ";" +
            // brokerDataBaseSelect(); the camera and link loads use the same recipe, while the
            // delete methods use getOmmConnectSql3 as the suffix.
            strConn = strConn + this.strBrIpAddress + ";" + brokerDataBaseSelect();

            var connection = new Npgsql.NpgsqlConnection(strConn);

            //SQLを作成
            string strSql = "select key1, key2, value from parameter_info ";
            // Four key pairs are fetched in one query; each returned row is matched below by its
            // key1/key2 pair, so row order does not matter.
            strSql += "where (key1 = 'broker_1' and key2 = 'ip_address')";
            strSql += " or (key1 = 'broker_1' and key2 = 'port')";
            strSql += " or (key1 = 'broker_1' and key2 = 'mac_address')";
            strSql += " or (key1 = 'server' and key2 = 'version')";
            strSql += ";";

            try
            {
                connection.Open();

                var command = new Npgsql.NpgsqlCommand(strSql, connection);
                Npgsql.NpgsqlDataReader dataReader = command.ExecuteReader();

                // A key pair that is not returned leaves its field unchanged, and if a pair occurs
                // in more than one row the last row read wins.
                while (dataReader.Read())
                {
                    // Per-row handler: a NULL in any of the three columns makes GetString throw,
                    // which shows an error box and continues with the next row instead of ending
                    // the load.
                    try
                    {
                        string key1 = dataReader.GetString(0);
                        string key2 = dataReader.GetString(1);
                        string value = dataReader.GetString(2);

                        if (key1 == "broker_1" && key2 == "ip_address")
                        {
                            _strBrkIpAddress = value;
                        }
                        else if (key1 == "broker_1" && key2 == "port")
                        {
                            _strBrkPortNo = value;
                        }
                        else if(key1 == "broker_1" && key2 == "mac_address")
                        {
                            _strBrkMacAddress = value;
                        }
                        else if(key1 == "server" && key2 == "version")
                        {
                            // Here server/version goes to _strBrkVersion, whereas
                            // serverDataLoadFromDB stores the same key in _strFaceVersion.
                            _strBrkVersion = value;
                        }

                    }

                    catch (Exception ex1)
                    {
                        string strMsgHead = LangManager.Instance.GetMessage(10021006L);
                        string strErrMsg = LangManager.Instance.GetMessage(10011004L);
                        System.Windows.MessageBox.Show(strMsgHead + Environment.NewLine + ex1.Message, strErrMsg, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }

                // Reached even when rows failed in the inner catch, because those errors were
                // already shown there.
                isProc = true;
            }

            catch(Exception ex)
            {
                string strMsgHead = LangManager.Instance.GetMessage(10021006L);
                string strErrMsg = LangManager.Instance.GetMessage(10011004L);
                System.Windows.MessageBox.Show(strMsgHead + Environment.NewLine + ex.Message, strErrMsg, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs on every path, including after a failed Open.
                connection.Close();
            }

            return isProc;
        }


        /// <summary>
        /// Brokerの設定情報をDBに更新
        /// </summary>
        /// <returns>true=正常、false=異常</returns>
        private bool brokerDataUpdateToDB(string ip, string port, string mac, ref string emsg)
        {
            // Writes the same ip, port and mac to both the broker_1 and broker_2 rows, ten UPDATE
            // statements in all. Each is a separate command on one connection with no transaction:
            // if, say, the sixth fails, the first five stay written, emsg receives the error and
            // false is returned.
            bool isProc = false;                 //処理継続フラグ

            //PostgreSQLの接続文字列を作成
            string strConn = OMM_CONNECT_SQL1;
            strConn = strConn + this.strBrIpAddress + ";" + brokerDataBaseSelect();
            var connection = new Npgsql.NpgsqlConnection(strConn);

            try
            {
                connection.Open();

                //UTC時刻取得
                DateTime dtPreUtc = DateTime.Now;
                // One timestamp, taken before the first UPDATE, is used for all ten rows; the
                // converted string is spliced into each statement as a quoted literal.
                String updateUtc = Utilities.CommonUnit.DtimeConvert.Instance.ConvertLocalToUtcDatetime(dtPreUtc);
                
                //1号機IP
                var strSql = "update  parameter_info set value = @value, update_datetime = '" + updateUtc + "' ";
                strSql += "where (key1='broker_1') and (key2='ip_address')";
                strSql += ";";
                var command = new Npgsql.NpgsqlCommand(strSql, connection);
                // The value goes in as the @value parameter. An UPDATE whose key pair matches no
                // row changes nothing and raises no error, so a missing key is not reported.
                command.Parameters.AddWithValue("@value", ip);
                int iret = command.ExecuteNonQuery();

                //1号機Port
                strSql = "update  parameter_info set value = @value, update_datetime = '" + updateUtc + "' ";
                strSql += "where (key1='broker_1') and (key2='port')";
                strSql += ";";
                command = new Npgsql.NpgsqlCommand(strSql, connection);
                command.Parameters.AddWithValue("@value", port);
                iret = command.ExecuteNonQuery();

                //1号機MAC
                strSql = "update  parameter_info set value = @value, update_datetime = '" + updateUtc + "' ";
                strSql += "where (key1='broker_1') and (key2='mac_address')";
                strSql += ";";
                command = new Npgsql.NpgsqlCommand(strSql, connection);
                command.Parameters.AddWithValue("@value", mac);
                iret = command.ExecuteNonQuery();

                //1号機Broker Managerサーバーアドレス
                strSql = "update  parameter_info set value = @value, update_datetime = '" + updateUtc + "' ";
                strSql += "where (key1='broker_1') and (key2='brokermanager_ip_address')";
                strSql += ";";
                command = new Npgsql.NpgsqlCommand(strSql, connection);
                // brokermanager_ip_address receives the same ip as ip_address.
                command.Parameters.AddWithValue("@value", ip);
                iret = command.ExecuteNonQuery();

                //1号機画像保存IPアドレス
                strSql = "update  parameter_info set value = @value, update_datetime = '" + updateUtc + "' ";
                strSql += "where (key1='broker_1') and (key2='img_save_path_uri')";
                strSql += ";";
                command = new Npgsql.NpgsqlCommand(strSql, connection);
                command.Parameters.AddWithValue("@value", "http://" + ip + ":" + port);
                iret = command.ExecuteNonQuery();

                //2号機IP
                strSql = "update  parameter_info set value = @value, update_datetime = '" + updateUtc + "' ";
                strSql += "where (key1='broker_2') and (key2='ip_address')";
                strSql += ";";
                command = new Npgsql.NpgsqlCommand(strSql, connection);
                command.Parameters.AddWithValue("@value", ip);
                iret = command.ExecuteNonQuery();

                //2号機Port
                strSql = "update  parameter_info set value = @value, update_datetime = '" + updateUtc + "' ";
                strSql += "where (key1='broker_2') and (key2='port')";
                strSql += ";";
                command = new Npgsql.NpgsqlCommand(strSql, connection);
                command.Parameters.AddWithValue("@value", port);
                iret = command.ExecuteNonQuery();

                //2号機MAC
                strSql = "update  parameter_info set value = @value, update_datetime = '" + updateUtc + "' ";
                strSql += "where (key1='broker_2') and (key2='mac_address')";
                strSql += ";";
                command = new Npgsql.NpgsqlCommand(strSql, connection);
                command.Parameters.AddWithValue("@value", mac);
                iret = command.ExecuteNonQuery();

                //2号機Broker Managerサーバーアドレス
                strSql = "update  parameter_info set value = @value, update_datetime = '" + updateUtc + "' ";
                strSql += "where (key1='broker_2') and (key2='brokermanager_ip_address')";
                strSql += ";";
                command = new Npgsql.NpgsqlCommand(strSql, connection);
                command.Parameters.AddWithValue("@value", ip);
                iret = command.ExecuteNonQuery();

                //2号機画像保存IPアドレス
                strSql = "update  parameter_info set value = @value, update_datetime = '" + updateUtc + "' ";
                strSql += "where (key1='broker_2') and (key2='img_save_path_uri')";
                strSql += ";";
                command = new Npgsql.NpgsqlCommand(strSql, connection);
                command.Parameters.AddWithValue("@value", "http://" + ip + ":" + port);
                iret = command.ExecuteNonQuery();

                // Only reached after all ten statements ran; emsg is left untouched on success.
                isProc = true;
            }
            catch (Exception ex)
            {
                string strMsgHead = LangManager.Instance.GetMessage(10021006L);
                emsg = strMsgHead + Environment.NewLine + ex.Message;
            }
            finally
            {
                connection.Close();
            }

            return isProc;
        }

        /// <summary>
        /// Serverの設定情報をDBから読み込み
        /// </summary>
        /// <param name="connIp"></param>
        /// <param name="tmout"></param>
        /// <param name="emsg"></param>
        /// <returns>true=正常、false=異常</returns>
        private bool serverDataLoadFromDB(string connIp, int tmout, ref string emsg)
        {
            // Unlike brokerDataLoadFromDB, this takes the host as connIp and reports errors only
            // through emsg, showing no message box.
            bool isProc = false;                 //処理継続フラグ

            //PostgreSQLの接続文字列を作成
            string strConn = OMM_CONNECT_SQL1;
            // The suffix here comes from getOmmConnectSql2 rather than brokerDataBaseSelect.
            strConn = strConn + connIp + ";" + getOmmConnectSql2();
            // A positive tmout appends a timeout setting, e.g. tmout 5 adds "TimeOut=5;", which
            // Npgsql reads as the seconds to wait when opening the connection; zero or negative
            // keeps the driver default.
            if (tmout > 0)
            {
                strConn = strConn + "TimeOut=" + tmout + ";";
            }

            var connection = new Npgsql.NpgsqlConnection(strConn);

            //SQLを作成
            string strSql = "SELECT key1, key2, value FROM parameter_info ";
            // Seven key pairs are requested; broker_1 port is not among them, so _strBrkPortNo is
            // left as it was.
            strSql += "WHERE (key1 = 'server' AND key2 = 'ip_address')";
            strSql += " OR (key1 = 'server' AND key2 = 'mac_address')";
            strSql += " OR (key1 = 'server' AND key2 = 'id')";
            strSql += " OR (key1 = 'node' AND key2 = 'no')";
            strSql += " OR (key1 = 'broker_1' AND key2 = 'ip_address')";
            strSql += " OR (key1 = 'broker_1' AND key2 = 'mac_address')";
            strSql += " or (key1 = 'server' and key2 = 'version')";
            strSql += ";";

            try
            {
                connection.Open();

                var command = new Npgsql.NpgsqlCommand(strSql, connection);
                Npgsql.NpgsqlDataReader dataReader = command.ExecuteReader();

                while (dataReader.Read())
                {
                    // On a failing row this handler sets emsg, closes the connection and returns
                    // false at once; fields already assigned from earlier rows keep their new
                    // values. The finally block still runs and calls Close a second time.
                    try
                    {
                        string key1 = dataReader.GetString(0);
                        string key2 = dataReader.GetString(1);
                        string value = dataReader.GetString(2);

                        if (key1 == "server" && key2 == "ip_address")
                        {
                            _strFaceIpAddress = value;
                        }
                        else if (key1 == "server" && key2 == "mac_address")
                        {
                            _strFaceMacAddress = value;
                        }
                        else if (key1 == "server" && key2 == "id")
                        {
                            _strFaceId = value;
                        }
                        else if (key1 == "node" && key2 == "no")
                        {
                            _strNodeNo = value;
                        }
                        else if (key1 == "broker_1" && key2 == "ip_address")
                        {
                            _strBrkIpAddress = value;
                        }
                        else if (key1 == "broker_1" && key2 == "mac_address")
                        {
                            _strBrkMacAddress = value;
                        }
                        else if(key1 == "server" && key2 == "version")
                        {
                            // The server version lands in _strFaceVersion here, not in
                            // _strBrkVersion.
                            _strFaceVersion = value;
                        }

                    }

                    catch (Exception ex1)
                    {
                        string strMsgHead = LangManager.Instance.GetMessage(10021006L);
                        emsg = strMsgHead + Environment.NewLine + ex1.Message;
                        connection.Close();
                        return isProc;
                    }
                }

                isProc = true;
            }

            catch (Exception ex)
            {
                string strMsgHead = LangManager.Instance.GetMessage(10021006L);
                emsg = strMsgHead + Environment.NewLine + ex.Message;
            }
            finally
            {
                connection.Close();
            }

            return isProc;
        }



        /// <summary>
        /// カメラ情報読み込みスレッド起動
        /// </summary>
        private void cameraInfoDataLoadFromDBexecute()
        {
            // Runs on the worker thread started by cameraInfoDataLoadFromDBsub; threadStatus is
            // cleared first so it reads false unless the load succeeds.
            threadStatus = false;
            if (cameraInfoDataLoadFromDB())
            {
                threadStatus = true;
            }
            // Must come after threadStatus is set, because the sub reads threadStatus as soon as
            // waitDispOn returns.
            waitDispOffByThread();
        }

        /// <summary>
        /// カメラ情報削除スレッド起動
        /// </summary>
        private void cameraInfoDeleteFromDBexecute(object args)
        {
            // param[0] must be a boxed Int64 and param[1] a string, as built by
            // cameraInfoDeleteFromDBsub; any other type makes the cast throw on this worker
            // thread.
            object[] param = (object[])args;
            var paramCid = (Int64)param[0];
            string paramEmsg = (string)param[1];

            if (cameraInfoDeleteFromDB(paramCid, ref paramEmsg))
            {
                threadStatus = true;
            }
            else
            {
                threadStatus = false;
                // Strings are immutable, so the updated message is stored back into the shared
                // array for the caller to read.
                param[1] = paramEmsg;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// カメラ情報読み込みスレッドを起動する
        /// </summary>
        /// <returns></returns>
        private bool cameraInfoDataLoadFromDBsub()
        {
            // Runs the load on a worker while the wait display shows, then returns the worker's
            // threadStatus. Errors are already shown by cameraInfoDataLoadFromDB, so nothing is
            // reported here.
            bool rtn = false;
            thread = new System.Threading.Thread(new System.Threading.ThreadStart(cameraInfoDataLoadFromDBexecute));
            thread.Start();

            var msg = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(msg, true, null);
            // Cleared once the wait display returns; the next sub assigns a new thread to the same
            // field.
            thread = null;
            if (threadStatus)
            {
                rtn = true;
            }

            return rtn;
        }

        /// <summary>
        /// カメラ情報削除スレッドを起動する
        /// </summary>
        /// <returns></returns>
        private bool cameraInfoDeleteFromDBsub(Int64 cid)
        {
            // Soft-deletes one camera on a worker thread. On failure, the error text that the
            // worker wrote into param[1] is shown in an error box and false is returned.
            bool rtn = false;
            string emsg = string.Empty;
            // 引数をグローバル変数に渡す代わりに、スレッド開始時の引数として渡す
            object[] param = new object[3];
            param[0] = cid;
            param[1] = emsg;

            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(cameraInfoDeleteFromDBexecute));
            thread.Start(param);

            var msg = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(msg, true, null);
            thread = null;
            if (threadStatus)
            {
                rtn = true;
            }
            else
            {
                // param[1] holds the worker's message, or the initial empty string if the worker
                // never replaced it.
                emsg = (string)param[1];
                var errmsg = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(emsg, errmsg, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return rtn;
        }

        /// <summary>
        /// カメラ情報読み込み実行処理
        /// </summary>
        /// <returns>true=正常、false=DB読み込みNG</returns>
        private bool cameraInfoDataLoadFromDB()
        {
            // Appends one row to cameraInfoTable for each camera_info row with delete_flg 0, in
            // guid order, and counts them in cameraCount. The table is not cleared here, while
            // cameraCount restarts at zero on each call.
            var isProc = false;                 //処理継続フラグ

            //PostgreSQLの接続文字列を作成
            string strConn = OMM_CONNECT_SQL1;
            strConn = strConn + this.strBrIpAddress + ";" + brokerDataBaseSelect();

            var connection = new Npgsql.NpgsqlConnection(strConn);

            //SQLを作成
            string strSql = "SELECT camera_info_id, camera_id, guid, mac_address, ip_address, port, camera_user, camera_password, alarm_notification_terminal, ";
            strSql += "mail_enable, dest_mail_address, alarm_mail_tmplate_path, mail_image_sending, stream_aspect_ratio, camera_type, ";
            strSql += "stream_resolution ";
            // The GetXxx calls below index by position in this list: positions 0 to 7 are read
            // without a NULL check, and 8 to 15 with one.
            strSql += "FROM camera_info WHERE delete_flg=0 ORDER BY guid ASC;";

            try
            {
                connection.Open();

                var command = new Npgsql.NpgsqlCommand(strSql, connection);
                Npgsql.NpgsqlDataReader dataReader = command.ExecuteReader();

                cameraCount = 0;
                while (dataReader.Read())
                {
                    // A NULL or a type mismatch in any of the first eight columns throws into the
                    // outer catch. The load then returns false, and rows already added for earlier
                    // cameras stay in the table.
                    var caminfoid = dataReader.GetInt64(0);
                    var camid = dataReader.GetInt64(1);
                    string guid = dataReader.GetString(2);
                    string mac = dataReader.GetString(3);
                    string ipa = dataReader.GetString(4);
                    string port = dataReader.GetString(5);
                    string user = dataReader.GetString(6);
                    string pswd = dataReader.GetString(7);
                    string alarm = "";
                    if (!dataReader.IsDBNull(8))
                    {
                        alarm = dataReader.GetString(8);
                    }
                    // NULL defaults: text columns become "", the mail flags 0, and camera_type -1.
                    short mailenable = 0;
                    if (!dataReader.IsDBNull(9))
                    {
                        mailenable = dataReader.GetInt16(9);
                    }
                    string mailaddr = "";
                    if (!dataReader.IsDBNull(10))
                    {
                        mailaddr = dataReader.GetString(10);
                    }
                    string mailtmp = "";
                    if (!dataReader.IsDBNull(11))
                    {
                        mailtmp = dataReader.GetString(11);
                    }
                    short mailsnd = 0;
                    if (!dataReader.IsDBNull(12))
                    {
                        mailsnd = dataReader.GetInt16(12);
                    }
                    string strmaspect = "";
                    if (!dataReader.IsDBNull(13))
                    {
                        // Aspect and resolution are smallints stored as strings, e.g. 2 becomes
                        // "2"; NULL leaves "".
                        strmaspect = dataReader.GetInt16(13).ToString();
                    }
                    short caminftyp = -1;
                    if (!dataReader.IsDBNull(14))
                    {
                        caminftyp = dataReader.GetInt16(14);
                    }
                    string strmresol = "";
                    // DB_CAMINF_STREAM_RESOL has to match the position of stream_resolution in the
                    // SELECT list, which is the sixteenth column, index 15.
                    if (!dataReader.IsDBNull(ServerConfigPageView.DB_CAMINF_STREAM_RESOL))
                    {
                        strmresol = dataReader.GetInt16(ServerConfigPageView.DB_CAMINF_STREAM_RESOL).ToString();
                    }

                    DataRow row = cameraInfoTable.NewRow();
                    row["CamInfoId"] = caminfoid;
                    row["CamId"] = camid;
                    row["Guid"] = guid;
                    row["Mac"] = mac;
                    row["CamIpa"] = ipa;
                    row["CamPort"] = port;
                    row["CamUser"] = user;
                    row["CamPass"] = pswd;
                    // The link and alive ids start at -1 and the two flags at false for every
                    // loaded row, whatever the database holds.
                    row["ServerLinkId"] = -1;
                    row["AliveId"] = -1;
                    row["bAssign"] = false;
                    row["bAddReq"] = false;
                    row["AlarmTerms"] = alarm;
                    row["MailEnable"] = mailenable;
                    row["MailAddr"] = mailaddr;
                    row["MailTmpPath"] = mailtmp;
                    row["MailImgSnd"] = mailsnd;
                    row["StreamAspect"] = strmaspect;
                    row["StreamResolution"] = strmresol;
                    // camera_type is stored in the Ssl column as text, e.g. -1 becomes "-1".
                    row["Ssl"] = caminftyp.ToString();
                    row["Mask"] = -1; // プライバシーマスクの利用しない（固定値）
                    cameraInfoTable.Rows.Add(row);

                    ++cameraCount;
                }

                isProc = true;
            }

            catch (Exception ex)
            {
                string strMsgHead = LangManager.Instance.GetMessage(10021006L);
                string strErrMsg = LangManager.Instance.GetMessage(10011004L);
                System.Windows.MessageBox.Show(strMsgHead + Environment.NewLine + ex.Message, strErrMsg, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                connection.Close();
            }

            return isProc;
        }


        /// <summary>
        /// カメラ情報削除実行処理
        /// </summary>
        /// <returns>true=正常、false=DB読み込みNG</returns>
        private bool cameraInfoDeleteFromDB(Int64 cid, ref string emsg)
        {
            // Soft delete: sets delete_flg to 1 and the update time on the camera_info row with
            // this id, which drops it from cameraInfoDataLoadFromDB's query. An id that matches
            // nothing still returns true.
            bool isProc = false;                 //処理継続フラグ

            //PostgreSQLの接続文字列を作成
            string strConn = OMM_CONNECT_SQL1;
            strConn = strConn + this.strBrIpAddress + ";" + getOmmConnectSql3();

            var connection = new Npgsql.NpgsqlConnection(strConn);

            //UTC時刻取得
            DateTime dtPreUtc = DateTime.Now;
            String updateUtc = Utilities.CommonUnit.DtimeConvert.Instance.ConvertLocalToUtcDatetime(dtPreUtc);
            //SQLを作成
            string strSql = "UPDATE camera_info SET delete_flg = 1, update_datetime = '" + updateUtc +"' WHERE camera_info_id = " + cid.ToString() + ";";

            try
            {
                connection.Open();

                var command = new Npgsql.NpgsqlCommand(strSql, connection);
                command.ExecuteNonQuery();

                isProc = true;
            }

            catch (Exception ex)
            {
                var msg = LangManager.Instance.GetMessage(10021006L);
                emsg = msg + Environment.NewLine + ex.Message;
            }
            finally
            {
                connection.Close();
            }

            return isProc;
        }
        #endregion

        #region 参加カメラサーバ情報DB処理
        /// <summary>
        /// ＤＢ（Linkテーブル）から紐付き情報を読み込むスレッド処理
        /// </summary>
        private void serverLinkedInfoLoadFromDBexecute(object args)
        {
            // 引数を配列にして型を合わせる
            object[] param = (object[])args;

            // 配列に格納されている引数を展開して分かりやすい変数に入れる
            Int64 paramAliveId = (Int64)param[0];

            // param holds only the alive id. serverLinkedInfoLoadFromDB shows its own errors from
            // this worker thread, so nothing is passed back.
            threadStatus = false;
            if (serverLinkedInfoLoadFromDB(paramAliveId))
            {
                threadStatus = true;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// ＤＢ（Linkテーブル）から紐付き情報をDelete_FLGデータ削除を行う
        /// </summary>
        private void serverLinkedInfoDeleteFromDBexecute(object args)
        {
            // 引数を配列にして型を合わせる
            object[] param = (object[])args;

            // 配列に格納されている引数を展開して分かりやすい変数に入れる
            Int64 paramAliveId = (Int64)param[0];
            // param[1] carries the error text back to serverLinkedInfoDeleteFromDBsub; it is
            // overwritten only on failure.
            string paramEmsg = (string)param[1];

            threadStatus = false;
            if (serverLinkedInfoDeleteFromDB(paramAliveId, ref paramEmsg))
            {
                threadStatus = true;
            }
            else
            {
                param[1] = paramEmsg;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// Worker for serverLinkedInfoDeleteFromDbByLinkIdSub: param[0] is the link id as a boxed
        /// Int64, and param[1] is the message slot that receives the error text on failure.
        /// threadStatus is set before waitDispOffByThread so the sub sees it.
        /// </summary>
        private void serverLinkedInfoDeleteFromDbByLinkIdexecute(object args)
        {
            // 引数を配列にして型を合わせる
            object[] param = (object[])args;

            // 配列に格納されている引数を展開して分かりやすい変数に入れる
            Int64 paramLinkId = (Int64)param[0];
            string paramEmsg = (string)param[1];

            threadStatus = false;
            if (serverLinkedInfoDeleteFromDbByLinkId(paramLinkId, ref paramEmsg))
            {
                threadStatus = true;
            }
            else
            {
                param[1] = paramEmsg;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// idをキーにしたＤＢ（Linkテーブル）から紐付き情報を読み込むスレッドを起動する
        /// </summary>
        /// <returns></returns>
        private bool serverLinkedInfoLoadFromDBsub(Int64 aliveid)
        {
            // The alive id is boxed into a one-element array; the resulting rows are appended to
            // serverLinkTable by the worker.
            bool rtn = false;
            // 引数をグローバル変数に渡す代わりに、スレッド開始時の引数として渡す
            object[] param = new object[1];
            param[0] = aliveid;

            // ParameterizedThreadStart hands param over as object; the execute method casts it
            // back to object[].
            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(serverLinkedInfoLoadFromDBexecute));
            thread.Start(param);

            var msg = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(msg, true, null);
            thread = null;
            if (threadStatus)
            {
                rtn = true;
            }

            return rtn;
        }

        /// <summary>
        /// Soft-deletes every link of one alive id on a worker thread, and shows any failure in an
        /// error box before returning false.
        /// </summary>
        private bool serverLinkedInfoDeleteFromDBsub(Int64 aliveId)
        {
            bool rtn = false;
            string emsg = string.Empty;
            // 引数をグローバル変数に渡す代わりに、スレッド開始時の引数として渡す
            object[] param = new object[2];
            param[0] = aliveId;
            param[1] = emsg;

            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(serverLinkedInfoDeleteFromDBexecute));
            thread.Start(param);

            var msg = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(msg, true, null);
            thread = null;
            if (threadStatus)
            {
                rtn = true;
            }
            else
            {
                emsg = (string)param[1];
                var errmsg = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(emsg, errmsg, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return rtn;
        }
        /// <summary>
        /// Same pattern as serverLinkedInfoDeleteFromDBsub, but deletes a single link row by its
        /// own id.
        /// </summary>
        private bool serverLinkedInfoDeleteFromDbByLinkIdSub(Int64 linkId)
        {
            bool rtn = false;
            string emsg = string.Empty;
            // 引数をグローバル変数に渡す代わりに、スレッド開始時の引数として渡す
            object[] param = new object[2];
            param[0] = linkId;
            param[1] = emsg;

            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(serverLinkedInfoDeleteFromDbByLinkIdexecute));
            thread.Start(param);

            var msg = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(msg, true, null);
            thread = null;
            if (threadStatus)
            {
                rtn = true;
            }
            else
            {
                emsg = (string)param[1];
                var errmsg = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(emsg, errmsg, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return rtn;
        }

        /// <summary>
        /// idをキーにしたＤＢ（Linkテーブル）から紐付き情報を読み込む
        /// </summary>
        private bool serverLinkedInfoLoadFromDB(Int64 aliveid)
        {
            // Appends one serverLinkTable row for each live link of aliveid, ordered by link id;
            // the table is not cleared here. On failure an error box is shown, and rows added
            // before the failure remain.
            bool isProc = false;                 //処理継続フラグ

            //PostgreSQLの接続文字列を作成
            string strConn = OMM_CONNECT_SQL1;
            strConn = strConn + this.strBrIpAddress + ";" + brokerDataBaseSelect();

            var connection = new Npgsql.NpgsqlConnection(strConn);

            //SQLを作成
            string strSql = "select server_linked_camera_info_id, alive_monitoring_info_id, camera_info_id  from server_linked_camera_info ";
            // aliveid is written into the SQL as decimal digits, e.g. 7 gives "where
            // alive_monitoring_info_id = 7 ".
            strSql = strSql + "where alive_monitoring_info_id = " + Convert.ToString(aliveid) + " ";
            strSql = strSql + "and delete_flg = 0 ";
            strSql = strSql + "order by server_linked_camera_info_id ";
            strSql = strSql + "asc;";

            try
            {
                connection.Open();

                var command = new Npgsql.NpgsqlCommand(strSql, connection);
                Npgsql.NpgsqlDataReader dataReader = command.ExecuteReader();

                while (dataReader.Read())
                {
                    var serverlinkid = dataReader.GetInt64(0);
                    var serveralieid = dataReader.GetInt64(1);
                    var caminfid = dataReader.GetInt64(2);

                    DataRow row = serverLinkTable.NewRow();
                    row["ServerLinkId"] = serverlinkid;
                    row["AliveId"] = serveralieid;
                    row["CamInfoId"] = caminfid;
                    serverLinkTable.Rows.Add(row);
                }

                isProc = true;
            }

            catch (Exception ex)
            {
                string strMsgHead = LangManager.Instance.GetMessage(10021006L);
                string strErrMsg = LangManager.Instance.GetMessage(10011004L);
                System.Windows.MessageBox.Show(strMsgHead + Environment.NewLine + ex.Message, strErrMsg, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                connection.Close();
            }

            return isProc;
        }

        /// <summary>
        /// ＤＢ（Linkテーブル）から紐付き情報をDelete_FLGデータ削除を行う
        /// </summary>
        private bool serverLinkedInfoDeleteFromDB(Int64 aliveId, ref string emsg)
        {
            // Marks all link rows of the alive id as deleted in one UPDATE; zero matching rows
            // still returns true. Its error header uses message 10021005, not the 10021006 used by
            // the load and camera methods.
            bool isProc = false;                 //処理継続フラグ

            //PostgreSQLの接続文字列を作成
            string strConn = OMM_CONNECT_SQL1;
            strConn = strConn + this.strBrIpAddress + ";" + getOmmConnectSql3();

            //UTC時刻取得
            DateTime dtPreUtc = DateTime.Now;
            String updateUtc = Utilities.CommonUnit.DtimeConvert.Instance.ConvertLocalToUtcDatetime(dtPreUtc);
            //SQLを作成
            string strSql = "UPDATE server_linked_camera_info SET delete_flg = 1, update_datetime = '" + updateUtc + "' WHERE alive_monitoring_info_id = " + aliveId.ToString() + ";";

            var connection = new Npgsql.NpgsqlConnection(strConn);

            try
            {
                connection.Open();

                var command = new Npgsql.NpgsqlCommand(strSql, connection);
                // The affected-row count is not checked, so success means only that the statement
                // ran.
                int iRetVal = command.ExecuteNonQuery();

                isProc = true;
            }

            catch (Exception ex)
            {
                var msg = LangManager.Instance.GetMessage(10021005L);
                emsg = msg + Environment.NewLine + ex.Message;
            }
            finally
            {
                connection.Close();
            }

            return isProc;
        }

        /// <summary>
        /// Like serverLinkedInfoDeleteFromDB, but targets the single row whose
        /// server_linked_camera_info_id equals linkId.
        /// </summary>
        private bool serverLinkedInfoDeleteFromDbByLinkId(Int64 linkId, ref string emsg)
        {
            bool isProc = false;                 //処理継続フラグ

            //PostgreSQLの接続文字列を作成
            string strConn = OMM_CONNECT_SQL1;
            strConn = strConn + this.strBrIpAddress + ";" + getOmmConnectSql3();

            //UTC時刻取得
            DateTime dtPreUtc = DateTime.Now;
            String updateUtc = Utilities.CommonUnit.DtimeConvert.Instance.ConvertLocalToUtcDatetime(dtPreUtc);
            //SQLを作成
            string strSql = "UPDATE server_linked_camera_info SET delete_flg = 1, update_datetime = '" + updateUtc + "' WHERE server_linked_camera_info_id = " + linkId.ToString() + ";";

            var connection = new Npgsql.NpgsqlConnection(strConn);

            try
            {
                connection.Open();

                var command = new Npgsql.NpgsqlCommand(strSql, connection);
                command.ExecuteNonQuery();

                isProc = true;
            }

            catch (Exception ex)
            {
                var msg = LangManager.Instance.GetMessage(10021005L);
                emsg = msg + Environment.NewLine + ex.Message;
            }
            finally
            {
                connection.Close();
            }

            return isProc;
        }
        #endregion

        #region 端末情報（Terminal_infoテーブル）関係
        /// <summary>
        /// ＤＢ（Terminal_infoテーブル）から端末情報読み込みを行うスレッド処理
        /// </summary>
        private void terminalInfoLoadFromDBexecute(object args)
        {
            // 引数を配列にして型を合わせる
            object[] param = (object[])args;

            // 配列に格納されている引数を展開して分かりやすい変数に入れる
            string paramEmsg = (string)param[0];

            // param[0] is both input and output: it starts as the caller's emsg and is overwritten
            // only when the load fails.
            if (terminalInfoLoadFromDB(ref paramEmsg))
            {
                threadStatus = true;
            }
            else
            {
                threadStatus = false;
                param[0] = paramEmsg;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// ＤＢ（Terminal_infoテーブル）から端末情報DELETE_FLGありのデータ削除を行うスレッド処理
        /// </summary>
        private void terminalInfoDeleteFromDBexecute(object args)
        {
            // 引数を配列にして型を合わせる
            object[] param = (object[])args;

            // 配列に格納されている引数を展開して分かりやすい変数に入れる
            string paramMac = (string)param[0];
            string paramEmsg = (string)param[1];

            // param[0] is the MAC passed to terminalInfoDeleteFromDB, and param[1] is the message
            // slot filled on failure.
            if (terminalInfoDeleteFromDB(paramMac, ref paramEmsg))
            {
                threadStatus = true;
            }
            else
            {
                threadStatus = false;
                param[1] = paramEmsg;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// Worker for terminalInfoDeleteFromDbByIPsub: param[0] is the IP, and param[1] is the
        /// message slot, written back only when terminalInfoDeleteFromDbByIP returns false.
        /// </summary>
        private void terminalInfoDeleteFromDbByIPexecute(object args)
        {
            // 引数を配列にして型を合わせる
            object[] param = (object[])args;

            // 配列に格納されている引数を展開して分かりやすい変数に入れる
            string paramIP = (string)param[0];
            string paramEmsg = (string)param[1];

            if (terminalInfoDeleteFromDbByIP(paramIP, ref paramEmsg))
            {
                threadStatus = true;
            }
            else
            {
                threadStatus = false;
                param[1] = paramEmsg;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// Unlike the delete subs, this returns a failure message only through emsg and shows
        /// nothing; on success emsg keeps its incoming value.
        /// </summary>
        private bool terminalInfoLoadFromDBsub(ref String emsg)
        {
            bool rtn = false;
            // 引数をグローバル変数に渡す代わりに、スレッド開始時の引数として渡す
            object[] param = new object[1];
            // emsg's incoming value seeds the slot, so on failure the caller gets whatever the
            // worker left there.
            param[0] = emsg;

            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(terminalInfoLoadFromDBexecute));
            thread.Start(param);

            var msg = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(msg, true, null);
            thread = null;
            if (threadStatus)
            {
                rtn = true;
            }
            else
            {
                emsg = (string)param[0];
            }

            return rtn;
        }

        /// <summary>
        /// Deletes terminal data keyed by MAC on a worker thread. On failure the message is shown
        /// in a plain box and is also returned through emsg.
        /// </summary>
        private bool terminalInfoDeleteFromDBsub(string mac, ref String emsg)
        {
            bool rtn = false;
            // 引数をグローバル変数に渡す代わりに、スレッド開始時の引数として渡す
            object[] param = new object[2];
            param[0] = mac;
            param[1] = emsg;

            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(terminalInfoDeleteFromDBexecute));
            thread.Start(param);

            var msg = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(msg, true, null);
            thread = null;
            if (threadStatus)
            {
                rtn = true;
            }
            else
            {
                emsg = (string)param[1];
                // Show with only the text gives a box with no title or error icon, unlike the
                // camera and link subs.
                MessageBox.Show(emsg);
            }

            return rtn;
        }

        /// <summary>
        /// IP-keyed counterpart of terminalInfoDeleteFromDBsub with the same reporting: a plain
        /// message box plus emsg on failure.
        /// </summary>
        private bool terminalInfoDeleteFromDbByIPsub(string ip, ref String emsg)
        {
            bool rtn = false;
            // 引数をグローバル変数に渡す代わりに、スレッド開始時の引数として渡す
            object[] param = new object[2];
            param[0] = ip;
            param[1] = emsg;

            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(terminalInfoDeleteFromDbByIPexecute));
            thread.Start(param);

            var msg = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(msg, true, null);
            thread = null;
            if (threadStatus)
            {
                rtn = true;
            }
            else
            {
                emsg = (string)param[1];
                MessageBox.Show(emsg);
            }

            return rtn;
        }

        #endregion
    }
}
