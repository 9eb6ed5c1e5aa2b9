/*
 * Loads, shows and saves the single mail-server notification setting kept in the mail_server_info
 * table, and lets the user view and edit a mail template file. The constructor first reads the
 * broker IP from the local OMM database into strBrIpAddress. Every later query builds its
 * connection string from that IP plus a database chosen by brokerDataBaseSelect, except the delete
 * path, which always targets BRK. When the embedded parameter control loads, the stored row is
 * read (or a default row inserted) and copied into its fields, and the register button validates
 * the fields and updates the row in place. Thread helpers run work on a background thread while a
 * modal wait window blocks the UI thread until the worker closes it through the Dispatcher.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.ServiceProcess;
using System.Threading;
using TokenAuth;
using CydeRio.Utilities;
using CydeRio.Utilities.CommonUnit;
using CydeRio.Utilities.DataBaseUnit;
using CydeRio.Utilities.FileUnit;
using CydeRio.SubWindows;

using CydeRio.UserControls;

namespace CydeRio.PageView
{
    /// <summary>
    /// メール通知設定画面表示UserControlページの処理ロジックを定義するクラスです。
    /// </summary>
    public partial class MailServerSettingPageView : System.Windows.Controls.UserControl
    {
        //暗号化パスフレーズ
        private const string REGISTERED_KEY = "********************";

        // DB接続 (OMMサーバ名取得用)
        private const string OMM_CONNECT_SQL1 = "Server=";
        /// <summary>
        /// Host used only by the constructor's broker-IP lookup; the host for the mail queries is
        /// the broker IP read from that database.
        /// </summary>
        private const string OMM_LOCAL_SERVER = "127.0.0.1";
        // OMM DB への接続
        private const string OMM_CONNECT_SQL21 = "Port=5432;User Id=OMM_USER;Password=";
        private const string OMM_CONNECT_SQL22 = "Database=OMM;";
        // BRK DB への接続
        private const string OMM_CONNECT_SQL31 = "Port=5432;User Id=BRK_USER;Password=";
        private const string OMM_CONNECT_SQL32 = "Database=BRK;";

        // ノード定義情報：定義リストのカラムインデックス
        private const int DB_NODE_ALIVEID = 0;
        private const int DB_NODE_IPA = 1;
        private const int DB_NODE_PORT = 2;
        private const int DB_NODE_TYPE = 3;
        private const int DB_NODE_TYPENO = 4;
        private const int DB_NODE_TYPEBRNO = 5;
        private const int DB_NODE_REDUN = 6;
        // ノードの役割（inv_fw_nodedef.def_nodetype）
        private const short DB_DEF_BROKER_NODE = 0;
        private const short DB_DEF_FM_NODE = 1;
        //冗長ノードフラグ（inv_fw_nodedef.def_redundant）
        private const short DB_DEF_REDCY_ACT = 0;
        private const short DB_DEF_REDCY_STB = 1;

        //システム連携情報：定義リストのカラムインデックス
        private const int DB_LINK_SERVEID = 0;
        private const int DB_LINK_ALIVEID = 1;
        private const int DB_LINK_CAMINFID = 2;

        //メールサーバ情報
        private const int DB_MAILINF_SENDER_NAME = 0;
        private const int DB_MAILINF_SRC_MAIL_ADDR = 1;
        private const int DB_MAILINF_MAIL_USER_NAME = 2;
        private const int DB_MAILINF_MAIL_PASS = 3;
        private const int DB_MAILINF_SMTP_SVR_ADDR = 4;
        private const int DB_MAILINF_POP_SVR_ADDR = 5;
        private const int DB_MAILINF_PORT_NUMBER = 6;
        private const int DB_MAILINF_SSL = 7;
        private const int DB_MAILINF_AUTH_TYPE = 8;
        private const int DB_MAILINF_MAIL_TEMP_PATH = 9;

        // 端末設定情報
        private const int _DB_TERM_SEQ = 6;
        private const int _DB_TERM_MAC = 0;
        private const int _DB_TERM_REMARKS = 1;
        private const int _DB_TERM_HOST = 2;
        private const int _DB_TERM_PORT = 3;
        private const int _DB_TERM_DIVI = 4;
        private const int _DB_TERM_TYPE = 5;

        //ＤＢ上の取得結果により、クラスモジュールのメンバに保持
        private string strBrIpAddress = string.Empty;

        private string oldEncKey = string.Empty;

        // define the thread proc
        private static System.Threading.Mutex mxNodeDataLoad = new System.Threading.Mutex(true);
        /// <summary>
        /// Worker thread for the load or delete helpers; it is set to null once the modal wait
        /// window has closed.
        /// </summary>
        private System.Threading.Thread thread = null;
        /// <summary>
        /// Written by the worker thread before it closes the wait window, and read by the UI thread
        /// after ShowDialog returns. This is how the worker's success reaches the caller.
        /// </summary>
        private bool threadStatus = false;

        private static System.Threading.Mutex mxNodeTreeView = new System.Threading.Mutex(true);
        private ProcessMessageWindow MessageProc = null;

        public MailServerSettingPageView()
        {
            InitializeComponent();
            // The SSL label and both radio buttons are hidden, so the SSL choice is not offered on
            // screen, though loading still sets which radio button is checked.
            ucMailSvrParameterSet.lblSsl.Visibility = Visibility.Hidden;
            ucMailSvrParameterSet.RadioDisable.Visibility = Visibility.Hidden;
            ucMailSvrParameterSet.RadioEnable.Visibility = Visibility.Hidden;

            // Get the database connect information
            Npgsql.NpgsqlConnection localConnect = null;

            // BRK IPアドレス取得
            strBrIpAddress = string.Empty;

            // Reads the broker IP from the local OMM database. On either failure a message box is
            // shown and strBrIpAddress stays empty, so later connection strings carry an empty
            // Server value.
            if (DbConnect.Instance.ConnectPostgre(OMM_LOCAL_SERVER, "OMM", ref localConnect) == false)
            {
                string emsg = LangManager.Instance.GetMessage(Def.MSG_40020002);
                System.Windows.MessageBox.Show(emsg);
            }
            else if (DbParameterInfo.Instance.brokerIpAddressGet(localConnect, ref strBrIpAddress) == false)
            {
                // The connection is closed on the lookup-failure path as well as on success.
                DbConnect.Instance.ClosePostgre(localConnect);
                string emsg = LangManager.Instance.GetMessage(Def.MSG_40020004);
                System.Windows.MessageBox.Show(emsg);
            }
            else
            {
                DbConnect.Instance.ClosePostgre(localConnect);
            }
        }

        #region プロセス待機
        // Process message
        private void waitDispOn(string msg)
        {
            // ShowDialog blocks the UI thread until waitDispOff closes this window, which is what
            // makes the load and delete helpers wait for their worker.
            MessageProc = new ProcessMessageWindow(msg,false,null);
            MessageProc.ShowDialog();
        }

        private delegate void messageDelegate();

        /// <summary>
        /// Thread タスクで呼び出すメソッドなので、
        /// UI スレッドに通知処理を依頼してウインドウを閉じる処理を実行
        ///【注意】
        /// ProcessMessageWindow のは、直接なスレッドからの closeはエラーになります。
        /// </summary>
        private void waitDispOffByThread()
        {
            try
            {
                // Invoke runs waitDispOff synchronously on the UI thread, because a WPF window can
                // only be closed by the thread that owns it. Failures are only written to the
                // console.
                this.Dispatcher.Invoke(new messageDelegate(waitDispOff));
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("waitDispOffByThread: " + ex.Message);
            }
        }

        private void waitDispOff()
        {
            try
            {
                // Closing the window ends the ShowDialog call in waitDispOn and releases the UI
                // thread.
                MessageProc.Close();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("waitDispOff: " + ex.Message);
            }
        }

        private string brokerDataBaseSelect()
        {
            string dataBase = string.Empty;
            // On the master node the BRK database and BRK_USER are used, otherwise the OMM
            // database and OMM_USER. For example, the master node gives Server=<broker
            // IP>;Port=5432;User Id=BRK_USER;Password=(MainWindow.p1);Database=BRK;.
            if (CydeRio.Properties.Settings.Default.bMASTERNODE)
            {
                dataBase = getOmmConnectSql3();
            }
            else
            {
                dataBase = getOmmConnectSql2();
            }
            return dataBase;
        }

        /// <summary>
        /// データロード
        /// </summary>
        private void mailServerInfoDataLoadFromDBexecute()
        {
            // The flag is reset first, so a failed load cannot leave an earlier true result
            // behind.
            threadStatus = false;
            if (mailServerInfoDataLoadFromDB())
                threadStatus = true;
            // Closing the wait window is always the last step whatever the result, so the UI
            // thread's modal wait always ends.
            waitDispOffByThread();
        }
        /// <summary>
        /// データ削除
        /// </summary>
        private void mailServerInfoDeleteFromDBexecute(object args)
        {
            // The argument is an object array shared with the caller. Slot 0 carries the error
            // text back, since a thread start method cannot take a ref parameter.
            object[] paras = (object[])args;
            string emsg = (string)paras[0];

            if (mailServerInfoDeleteFromDB(ref emsg))
            {
                threadStatus = true;
            }
            else
            {
                threadStatus = false;
                // Writing into the shared array is what makes the message visible to
                // mailServerInfoDeleteFromDBsub after the wait window closes.
                paras[0] = emsg;
            }
            waitDispOffByThread();
        }

        private bool mailServerInfoDataLoadFromDBsub()
        {
            bool iRet = false;
            // The worker is started before the modal window opens, and it closes that window
            // through the Dispatcher when it is done.
            thread = new System.Threading.Thread(new System.Threading.ThreadStart(mailServerInfoDataLoadFromDBexecute));
            thread.Start();

            string msg = LangManager.Instance.GetMessage(Def.MSG_10020010);
            waitDispOn(msg);

            // Reached only after the worker has closed the wait window, so threadStatus now holds
            // its final result.
            thread = null;

            if (threadStatus == true)
                iRet = true;

            return iRet;
        }

        private bool mailServerInfoDeleteFromDBsub(long cid)
        {
            bool iRet = false;
            string emsg = string.Empty;
            object[] paras = new object[2];
            paras[0] = emsg;
            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(mailServerInfoDeleteFromDBexecute));
            thread.Start(paras);

            string msg = LangManager.Instance.GetMessage(Def.MSG_10020010);
            waitDispOn(msg);

            thread = null;

            if (threadStatus == true)
                iRet = true;
            else
            {
                // The worker's error text replaces the empty string that was placed in slot 0, and
                // it is shown as an error dialog on the UI thread.
                emsg = (string)paras[0];
                string title = LangManager.Instance.GetMessage(Def.MSG_10011004);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return iRet;
        }

        /// <summary>
        /// DBへ接続し、メールサーバ情報の登録値を検索する。
        /// メールサーバ設定情報
        /// </summary>
        /// <returns>取得結果（T:成功、　F:失敗）</returns>
        private bool mailServerInfoDataLoadFromDB()
        {
            bool iRet = false;
            string ICONNECT_SQL = OMM_CONNECT_SQL1;
            // The connection targets the broker IP, using the database picked by
            // brokerDataBaseSelect.
            ICONNECT_SQL = ICONNECT_SQL + strBrIpAddress + ";" + brokerDataBaseSelect();
            string SQL = "SELECT sender_name, src_mail_address, mail_user_name, mail_password, smtp_server_address, pop_server_address, ";
            // Only rows with delete_flg=0 (not soft-deleted) are read, and the selected columns
            // follow the DB_MAILINF_ index order.
            SQL += "port_number, ssl, authentication_type, alarm_mail_template_path FROM mail_server_info WHERE delete_flg=0;";

            Npgsql.NpgsqlConnection myConnect = new Npgsql.NpgsqlConnection(ICONNECT_SQL);
            try
            {
                myConnect.Open();
                Npgsql.NpgsqlCommand myCommand = new Npgsql.NpgsqlCommand(SQL, myConnect);
                Npgsql.NpgsqlDataReader result = myCommand.ExecuteReader();

                // 初期データ生成時に使用する値
                string dbSenderName = string.Empty;
                string dbSrcMailAddr = string.Empty;
                string dbMailUserName = string.Empty;
                string dbMailPass = string.Empty;
                string dbSmtpSvrAddr = string.Empty;
                string dbPopSvrAddr = string.Empty;
                // These defaults are used when no row exists: they are inserted as the initial row
                // and then shown, for example port 25 and authentication type 0.
                string dbPortNumber = "25";
                short ssl = 0;
                short authenticationType = 0;
                string dbAlarmMailTempPath = string.Empty;
                // When rows exist, only the first is used, because the loop breaks after one read.
                if (result.HasRows)
                {
                    // データ取得
                    while (result.Read())
                    {
                        dbSenderName = result.GetString(DB_MAILINF_SENDER_NAME);
                        dbSrcMailAddr = result.GetString(DB_MAILINF_SRC_MAIL_ADDR);
                        dbMailUserName = result.GetString(DB_MAILINF_MAIL_USER_NAME);
                        dbMailPass = result.GetString(DB_MAILINF_MAIL_PASS);
                        // ssl is set to 0 here rather than read from the row, so the disable radio
                        // button ends up checked after a read.
                        ssl = 0;
                        dbSmtpSvrAddr = result.GetString(DB_MAILINF_SMTP_SVR_ADDR);
                        dbPopSvrAddr = result.GetString(DB_MAILINF_POP_SVR_ADDR);
                        dbPortNumber = result.GetString(DB_MAILINF_PORT_NUMBER);
                        // The authentication type is read as a 16-bit integer and later used
                        // directly as the combo box index.
                        authenticationType = result.GetInt16(DB_MAILINF_AUTH_TYPE);
                        dbAlarmMailTempPath = result.GetString(DB_MAILINF_MAIL_TEMP_PATH);
                        break;
                    }
                }
                else
                {
                    // データ設定
                    mailServerInfoSetToDB(dbSenderName, dbSrcMailAddr, dbMailUserName, dbMailPass, dbSmtpSvrAddr,
                        dbPopSvrAddr, dbPortNumber, ssl, authenticationType, dbAlarmMailTempPath);
                }
                ucMailSvrParameterSet.txtSenderName.Text = dbSenderName;
                ucMailSvrParameterSet.txtSenderMainAddr.Text = dbSrcMailAddr;
                ucMailSvrParameterSet.txtUserName.Text = dbMailUserName;
                ucMailSvrParameterSet.txtPassword.Password = dbMailPass;
                ucMailSvrParameterSet.txtSmtpSvrIPA.Text = dbSmtpSvrAddr;
                ucMailSvrParameterSet.txtPortNo.Text = dbPortNumber;
                if (ssl == 0)
                {
                    ucMailSvrParameterSet.RadioEnable.IsChecked = false;
                    ucMailSvrParameterSet.RadioDisable.IsChecked = true;
                }
                else
                {
                    ucMailSvrParameterSet.RadioEnable.IsChecked = true;
                    ucMailSvrParameterSet.RadioDisable.IsChecked = false;
                }
                // For example, a stored type of 2 selects the third combo box entry.
                ucMailSvrParameterSet.CbxSense.SelectedIndex = authenticationType;
                ucMailSvrParameterSet.txtTemplatePath.Text = dbAlarmMailTempPath;
                iRet = true;
            }
            catch (Exception ex)
            {
                string emsg = LangManager.Instance.GetMessage(Def.MSG_10021006);
                string title = LangManager.Instance.GetMessage(Def.MSG_10011004);
                // Any failure (connection, query or type conversion) shows one error dialog and
                // leaves the result false. The connection is closed in finally either way.
                MessageBox.Show(emsg + Environment.NewLine + ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                myConnect.Close();
            }

            return iRet;
        }

        /// <summary>
        /// メールサーバ情報設定
        /// </summary>
        /// <returns>取得結果（T:成功、　F:失敗）</returns>
        private bool mailServerInfoSetToDB(string senderName, string srcMailAddr, string mailUserName, string mailPass,
            string smtpSvrAddr, string popSvrAddr, string port, short ssl,
            short authType, string mailTempPath)
        {
            bool iRet = false;
            string ICONNECT_SQL = OMM_CONNECT_SQL1;
            ICONNECT_SQL = ICONNECT_SQL + strBrIpAddress + ";" + brokerDataBaseSelect();
            System.DateTime now = System.DateTime.Now;
            // The local time is converted to UTC text and embedded as a quoted literal in the SQL.
            string upddate = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
            string SQL = @"";
            // ssl and delete_flg are written as the literal 0, and create_user and update_user are
            // both 'system'.
            SQL = "insert into mail_server_info (sender_name, src_mail_address, mail_user_name, mail_password, ssl, smtp_server_address, pop_server_address, port_number, authentication_type, alarm_mail_template_path, delete_flg, create_user, create_datetime, update_user, update_datetime) ";
            SQL = SQL + "values( @senderName, @srcMailAddr, ";
            SQL = SQL + "@mailUserName, @mailPass, 0, ";
            SQL = SQL + "@smtpSvrAddr, @popSvrAddr, ";
            // authType is a short, so it is concatenated as its decimal text; for example, 1
            // becomes "1, " in the VALUES list.
            SQL = SQL + "@port, " + authType + ", ";
            SQL = SQL + "@mailTempPath, ";
            SQL = SQL + 0 + ", ";
            SQL = SQL + "'system', '" + upddate + "', ";
            SQL = SQL + "'system', '" + upddate + "') ";
            SQL += ";";
            Npgsql.NpgsqlConnection myConnect = new Npgsql.NpgsqlConnection(ICONNECT_SQL);
            try
            {
                myConnect.Open();
                Npgsql.NpgsqlCommand myCommand = new Npgsql.NpgsqlCommand(SQL, myConnect);
                myCommand.Parameters.AddWithValue("@senderName", senderName);
                myCommand.Parameters.AddWithValue("@srcMailAddr", srcMailAddr);
                myCommand.Parameters.AddWithValue("@mailUserName", mailUserName);
                myCommand.Parameters.AddWithValue("@mailPass", mailPass);
                myCommand.Parameters.AddWithValue("@smtpSvrAddr", smtpSvrAddr);
                myCommand.Parameters.AddWithValue("@popSvrAddr", popSvrAddr);
                myCommand.Parameters.AddWithValue("@port", port);
                myCommand.Parameters.AddWithValue("@mailTempPath", mailTempPath);
                // The returned row count is not examined; reaching the next line counts as
                // success.
                int nRegRec = myCommand.ExecuteNonQuery();
                iRet = true;
            }
            catch (Exception ex)
            {
                string emsg = LangManager.Instance.GetMessage(Def.MSG_10021003);
                string title = LangManager.Instance.GetMessage(Def.MSG_10011004);
                // Errors are reported here, so callers only see false.
                MessageBox.Show(emsg + Environment.NewLine + ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                myConnect.Close();
            }

            return iRet;
        }

        /// <summary>
        /// メールサーバ情報更新
        /// </summary>
        /// <returns>取得結果（T:成功、　F:失敗）</returns>
        private bool mailServerInfoDataUpdateDB(string senderName, string srcMailAddr, string mailUserName, string mailPass,
            string smtpSvrAddr, string popSvrAddr, string port, short ssl,
            short authType, string mailTempPathn)
        {
            bool iRet = false;
            string ICONNECT_SQL = OMM_CONNECT_SQL1;
            ICONNECT_SQL = ICONNECT_SQL + strBrIpAddress + ";" + brokerDataBaseSelect();
            System.DateTime now = System.DateTime.Now;
            string upddate = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
            string SQL = @"";
            // There is no key condition, so every live row is overwritten. ssl is set to 0, and
            // update_user keeps its stored value.
            SQL = "update  mail_server_info set sender_name = @senderName, src_mail_address = @srcMailAddr" +
                ", mail_user_name = @mailUserName, mail_password = @mailPass" +
                ", ssl = 0, smtp_server_address = @smtpSvrAddr" +
                ", pop_server_address = @popSvrAddr, port_number = @port" +
                ", authentication_type = " + authType + ", alarm_mail_template_path = @mailTempPath, update_datetime = '" + upddate + "' ";
            SQL += "where delete_flg = 0";
            SQL += ";";
            Npgsql.NpgsqlConnection myConnect = new Npgsql.NpgsqlConnection(ICONNECT_SQL);
            try
            {
                myConnect.Open();
                Npgsql.NpgsqlCommand myCommand = new Npgsql.NpgsqlCommand(SQL, myConnect);
                myCommand.Parameters.AddWithValue("@senderName", senderName);
                myCommand.Parameters.AddWithValue("@srcMailAddr", srcMailAddr);
                myCommand.Parameters.AddWithValue("@mailUserName", mailUserName);
                myCommand.Parameters.AddWithValue("@mailPass", mailPass);
                myCommand.Parameters.AddWithValue("@smtpSvrAddr", smtpSvrAddr);
                myCommand.Parameters.AddWithValue("@popSvrAddr", popSvrAddr);
                myCommand.Parameters.AddWithValue("@port", port);
                myCommand.Parameters.AddWithValue("@mailTempPath", mailTempPathn);
                // Success does not depend on rows affected, so a table with no live row still
                // yields true.
                int nRegRec = myCommand.ExecuteNonQuery();
                iRet = true;
            }
            catch (Exception ex)
            {
                string emsg = LangManager.Instance.GetMessage(Def.MSG_10021003);
                string title = LangManager.Instance.GetMessage(Def.MSG_10011004);
                MessageBox.Show(emsg + Environment.NewLine + ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                myConnect.Close();
            }

            return iRet;
        }

        /// <summary>
        /// メールサーバ情報削除
        /// </summary>
        /// <returns>取得結果（T:成功、　F:失敗）</returns>
        private bool mailServerInfoDeleteFromDB(ref string emsg)
        {
            bool iRet = false;
            string ICONNECT_SQL = OMM_CONNECT_SQL1;
            // Always uses the BRK connection, unlike load, insert and update, which follow
            // brokerDataBaseSelect.
            ICONNECT_SQL = ICONNECT_SQL + strBrIpAddress + ";" + getOmmConnectSql3();

            Npgsql.NpgsqlConnection myConnect = new Npgsql.NpgsqlConnection(ICONNECT_SQL);

            System.DateTime now = System.DateTime.Now;
            string upddate = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
            string SQL = @"";
            // Soft delete with no WHERE clause, so every row gets delete_flg = 1 and a new update
            // time.
            SQL = "UPDATE mail_server_info SET delete_flg = 1, update_datetime = '" + upddate + "'";
            try
            {
                myConnect.Open();
                Npgsql.NpgsqlCommand myCommand = new Npgsql.NpgsqlCommand(SQL, myConnect);
                myCommand.ExecuteNonQuery();

                iRet = true;
            }
            catch (Exception ex)
            {
                string exmsg = LangManager.Instance.GetMessage(Def.MSG_10021006);
                // The message is returned through the ref parameter instead of being shown,
                // because this runs on the worker and the caller displays it.
                emsg = exmsg + Environment.NewLine + ex.Message;
            }
            finally
            {
                myConnect.Close();
            }

            return iRet;
        }
        #endregion

        /// <summary>
        /// メール通知設定画面の初期化を行います。
        /// </summary>
        public void MailServerSettingPageLanguage(int selLang)
        {
            // All captions come from LangManager's messages; the selLang argument is not read in
            // this method.
            txtServerInfo.Text = LangManager.Instance.GetMessage(Def.MSG_20015001);
            ucMailSvrParameterSet.btnMailServerSettingReg.Content = LangManager.Instance.GetMessage(Def.MSG_20015002);
            ucMailSvrParameterSet.lblSenderName.Content = LangManager.Instance.GetMessage(Def.MSG_20015003);
            ucMailSvrParameterSet.lblSenderMailAddr.Content = LangManager.Instance.GetMessage(Def.MSG_20015004);
            ucMailSvrParameterSet.lblUserName.Content = LangManager.Instance.GetMessage(Def.MSG_10013006);
            ucMailSvrParameterSet.lblPassword.Content = LangManager.Instance.GetMessage(Def.MSG_10013007);
            ucMailSvrParameterSet.lblSmtpSvrIPA.Content = LangManager.Instance.GetMessage(Def.MSG_20015005);
            ucMailSvrParameterSet.lblPortNo.Content = LangManager.Instance.GetMessage(Def.MSG_20015006);
            ucMailSvrParameterSet.lblAuthType.Content = LangManager.Instance.GetMessage(Def.MSG_20015007);
            ucMailSvrParameterSet.lblTempFilePath.Content = LangManager.Instance.GetMessage(Def.MSG_20015008);
            ucMailSvrParameterSet.btnTemplatePath.Content = LangManager.Instance.GetMessage(Def.MSG_30010016);
            ucMailSvrParameterSet.btnTemplateSave.Content = LangManager.Instance.GetMessage(Def.MSG_20015009);
        }

        #region ボタンクリック処理
        /// <summary>
        /// テンプレートファイル表示
        /// </summary>
        private void templateFileDisp()
        {
            // The preview is cleared first, so a failed read leaves it empty instead of showing
            // the previous file.
            ucMailSvrParameterSet.tbxTemplate.Text = "";
            try
            {
                // The file is read as UTF-8. A missing or unreadable path throws, and the empty
                // catch swallows it.
                using (System.IO.StreamReader sr = new
                    System.IO.StreamReader(ucMailSvrParameterSet.txtTemplatePath.Text, System.Text.Encoding.UTF8))
                {
                    string line = string.Empty;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Each line is appended with "\n", so CRLF files come back with LF endings
                        // and a trailing newline; for example, "A\r\nB" becomes "A\nB\n".
                        ucMailSvrParameterSet.tbxTemplate.Text = ucMailSvrParameterSet.tbxTemplate.Text + line + "\n";
                    }
                    // Close and Dispose repeat what the using block already does on exit.
                    sr.Close();
                    sr.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 「情報配信メールテンプレート」を更新するで、テンプレートのファイル名取得ボタン押下時の処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生元情報</param>
        private void ucMailSvrParameterSet_BtnTempFilePathGet_Click(object sender, RoutedEventArgs e)
        {
            //定義ファイル名取得
            string dlgFilter = "All files (*.*)|*.*";
            short filterIndex = 1;
            // The current path seeds the dialog. An empty result leaves the path and preview
            // unchanged.
            string filePath = FileUtility.Instance.openFileNameGet(ucMailSvrParameterSet.txtTemplatePath.Text, dlgFilter, filterIndex);
            if (filePath != string.Empty)
            {
                ucMailSvrParameterSet.txtTemplatePath.Text = filePath;
                // Choosing a file immediately loads its content into the preview.
                templateFileDisp();
            }
        }

        /// <summary>
        /// テンプレートを保存するで、テンプレートファイル保存押下時の処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生元情報</param>
        private void ucMailSvrParameterSet_BtnTempSave_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is written while no path has been entered.
            if (ucMailSvrParameterSet.txtTemplatePath.Text != string.Empty)
                templateFileSave();
        }

        private void templateFileSave()
        {
            try
            {
                // StreamWriter without an encoding argument overwrites the file as UTF-8 without a
                // byte-order mark.
                using (System.IO.StreamWriter sw = new
                    System.IO.StreamWriter(ucMailSvrParameterSet.txtTemplatePath.Text))
                {
                    // テンプレートファイル情報格納
                    string temp = ucMailSvrParameterSet.tbxTemplate.Text;
                    // The preview text is written as it stands, so line endings are whatever the
                    // textbox holds, which is LF after templateFileDisp loaded it.
                    sw.Write(temp);
                    // The completion label is shown only after the write succeeds. Any exception
                    // skips it with no message.
                    sw.Flush();
                    sw.Close();
                    sw.Dispose();
                    //更新が完了しました。
                    ucMailSvrParameterSet.txtTemplateSaveReg.Visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// メールサーバ情報設定処理
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生元情報</param>
        private void ucMailSvrParameterSet_BtnMailServerInfoSet_Click(object sender, RoutedEventArgs e)
        {
            // All fields are captured before validation. popSvrAddr is always empty, and ssl
            // follows the hidden radio button, but the update SQL stores 0.
            string senderName = ucMailSvrParameterSet.txtSenderName.Text;
            string srcMailAddr = ucMailSvrParameterSet.txtSenderMainAddr.Text;
            string mailUserName = ucMailSvrParameterSet.txtUserName.Text;
            string mailUserPass = ucMailSvrParameterSet.txtPassword.Password;
            string smtpSvrAddr = ucMailSvrParameterSet.txtSmtpSvrIPA.Text;
            string popSvrAddr = string.Empty;
            string port = ucMailSvrParameterSet.txtPortNo.Text;
            short ssl = 0;
            short authenticationType = (short)ucMailSvrParameterSet.CbxSense.SelectedIndex;
            //EnableSsl via RadioEnable changed
            if (ucMailSvrParameterSet.RadioEnable.IsChecked == true)
            {
                ssl = 1;
            }

            string mailTempPath = ucMailSvrParameterSet.txtTemplatePath.Text;
            mailTempPath = mailTempPath.Replace("\\", "/");

            string mailAddr = ucMailSvrParameterSet.txtSenderMainAddr.Text;
            int atStart = mailAddr.IndexOf("@");
            // The sender address needs an @ that is neither first nor last. "a@b" (index 1, length
            // 3) passes, while "@b" (index 0) and "ab@" (index 2 = length-1) are rejected.
            if (atStart == -1 || atStart == 0 || atStart >= mailAddr.Length - 1)
            {
                MessageBox.Show(
                    LangManager.Instance.GetMessage(Def.MSG_10022001),
                    LangManager.Instance.GetMessage(Def.MSG_10011003),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return;
            }

            // The remaining checks run in order and stop at the first failure: SMTP IPv4 address,
            // port, user name, then password.
            if (!smtpAddressCheck())
                return;

            if (!smtpPortCheck())
                return;

            if (!userNameCheck())
                return;

            if (!passwordCheck())
                return;

            // メールサーバ情報更新処理（DB）
            bool iRet = mailServerInfoDataUpdateDB(senderName, srcMailAddr, mailUserName, mailUserPass, smtpSvrAddr, popSvrAddr, port,
                ssl, authenticationType, mailTempPath);
            // A failed update has already shown its error dialog, so the success label stays
            // hidden.
            if (!iRet)
                return;

            //info
            ucMailSvrParameterSet.txtMailServerSettingRegistReg.Visibility = Visibility.Visible;
        }

        private bool smtpAddressCheck()
        {
            bool iRet = false;
            string iPAddress = ucMailSvrParameterSet.txtSmtpSvrIPA.Text;
            // Validation is delegated to Utility.ipV4AddressCheck, and this method shows no
            // message of its own.
            if (!Utility.Instance.ipV4AddressCheck(iPAddress))
            {
                return iRet;
            }
            else
            {
                iRet = true;
            }
            return iRet;
        }

        private bool smtpPortCheck()
        {
            bool iRet = false;
            // Port text is validated by Utility.portNoCheck, and this method shows no message of
            // its own.
            if (Utility.Instance.portNoCheck(ucMailSvrParameterSet.txtPortNo.Text, true) == false)
            {
                return iRet;
            }
            else
            {
                iRet = true;
            }
            return iRet;
        }

        private bool userNameCheck()
        {
            bool iRet = false;
            // Only an empty user name is rejected with a warning; whitespace-only text has a
            // non-zero length and passes.
            if (ucMailSvrParameterSet.txtUserName.Text.Length == 0)
            {
                MessageBox.Show(
                    LangManager.Instance.GetMessage(Def.MSG_10022008),
                    LangManager.Instance.GetMessage(Def.MSG_10011003),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return iRet;
            }
            else
            {
                iRet = true;
            }
            return iRet;
        }

        private bool passwordCheck()
        {
            bool iRet = false;
            // Only an empty password is rejected with a warning; any non-empty text passes.
            if (ucMailSvrParameterSet.txtPassword.Password.Length == 0)
            {
                MessageBox.Show(
                    LangManager.Instance.GetMessage(Def.MSG_10022009),
                    LangManager.Instance.GetMessage(Def.MSG_10011003),
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return iRet;
            }
            else
            {
                iRet = true;
            }
            return iRet;
        }
        #endregion

        #region 公開関数

        /// <summary>
        /// メールサーバ設定のロード時に、メールサーバ情報を取得表示します。
        /// </summary>
        /// <param name="sender">イベント発生オブジェクト</param>
        /// <param name="e">イベント発生元情報</param>
        private void ucMailSvrParameterSet_Loaded(object sender, RoutedEventArgs e)
        {
            // メールサーバ情報取得処理（DB）
            mailServerInfoDataLoadFromDB();
            // テンプレートファイル取得
            if (ucMailSvrParameterSet.txtTemplatePath.Text.Length > 0)
                templateFileDisp();
        }

        #endregion

        /// <summary>
        /// DB connection Get
        /// </summary>
        private string getOmmConnectSql2()
        {
            // Builds the OMM tail, with MainWindow.p3 as the password: Port=5432;User
            // Id=OMM_USER;Password=...;Database=OMM;.
            string s = OMM_CONNECT_SQL21
                + MainWindow.p3
                + ";" + OMM_CONNECT_SQL22;
            return s;
        }
        private string getOmmConnectSql3()
        {
            // Builds the BRK tail with MainWindow.p1 as the password. It is used on the master
            // node and always by the delete path.
            return OMM_CONNECT_SQL31
                + MainWindow.p1
                + ";" + OMM_CONNECT_SQL32;
        }
    }
}
