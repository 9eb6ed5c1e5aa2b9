using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CydeRio.Utilities;
using CydeRio.Properties;
using CydeRio.Utilities.FileUnit;
using CydeRio.Utilities.KMSUnit;
using CydeRio.Utilities.DataBaseUnit;
using Npgsql;
using A9EKM_SME_XT01;
using CydeRio.SubWindows;

namespace CydeRio.UserControls
{
    /// <summary>
    /// UCAdvancesParameterSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class UCAdvancesParameterSetting : UserControl
    {
        #region SSL通信設定用プロパティ
        /// <summary>
        /// Both sslMode and the two ports are refreshed by SslModeCheck, so these properties show
        /// the state of the config files when they were last read, not the radio button the user
        /// has picked.
        /// </summary>
        public int SslMode { get { return sslMode; } }
        public string ComPort { get { return port; } }
        public string SslComPort { get { return sslPort; } }
        #endregion

        #region フィールド宣言
        /// <summary>
        /// A9EK
        /// </summary>
        private A9EK aek;

        /// <summary>
        /// httpd load port定義
        /// </summary>
        private string listenPort = "Listen";
        /// <summary>
        /// 非SSLコネクションポート
        /// </summary>
        private string port = "80";
        /// <summary>
        /// SSLコネクションポート
        /// </summary>
        private string sslPort = "443";
        /// <summary>
        /// httpd SSL コネクション定義
        /// </summary>
        private string sslConf = "httpd-ssl.conf";
        /// <summary>
        /// httpd SSL module定義
        /// </summary>
        private string sslModule = "mod_ssl.so";
        /// <summary>
        /// SSLモード　0:オフ　1：オン
        /// </summary>
        private int sslMode = 0;
        /// <summary>
        /// 暗号キー
        /// </summary>
        private string REGISTERED_KEY = "";
        /// <summary>
        /// マスクデータレングス定義
        /// </summary>
        private int maskAsta = 42;
        /// <summary>
        /// マスクデータ比較レングス定義
        /// </summary>
        private int maskLength = 10;

        /// <summary>
        /// BR-IP_Address
        /// </summary>
        private string strBrIpAddress = string.Empty;
        /// <summary>
        /// EncryptKeyOld
        /// </summary>
        private string oldEncKey = string.Empty;

        /// <summary>
        /// windows認証ログインフラグ
        /// </summary>
        private bool bLogon = false;

        /// <summary>
        /// When true, SslRdbSet also updates the "BRK" database before the "OMM" one; otherwise
        /// only "OMM" is written.
        /// </summary>
        private bool bMaster = false;
        /// <summary>
        /// oldKeyBRK
        /// </summary>
        private string oldKeyBRK = string.Empty;
        /// <summary>
        /// oldKeyOMM
        /// </summary>
        private string oldKeyOMM = string.Empty;

        /// <summary>
        /// oldKeyBRKbak
        /// </summary>
        private string oldKeyBRKBak = string.Empty;
        /// <summary>
        /// oldKeyOMMbak
        /// </summary>
        private string oldKeyOMMBak = string.Empty;

        private string txtKey = "";

        private bool uregFunc = true;

        /// <summary>
        /// httpdコンフィグ書込み結果
        /// </summary>
        private bool sslConfResult = false;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// UCAdvancesParameterSettingクラスの新しいインスタンスを初期化します
        /// </summary>
        public UCAdvancesParameterSetting()
        {
            // SslModeCheck touches named XAML controls, so it must run after InitializeComponent
            // has created them.
            InitializeComponent();

            SslModeCheck();
        }
        #endregion

        #region SSL通信設定関数
        /// <summary>
        /// SSLモード判別
        /// </summary>
        private void SslModeCheck()
        {
            // Reset first, so a file that no longer enables SSL can't leave an earlier value of 1
            // in place.
            sslMode = 0;
            // Looks in the main httpd config for the line that names httpd-ssl.conf; the index
            // argument is passed on unchanged to the shared helper.
            string httpsReg = HttpdLineCheck(Settings.Default.HTTP_CONF_FILE, sslConf, 1);

            // 80動作監視
            string httpReg = HttpdLineCheck(Settings.Default.HTTP_CONF_FILE, listenPort, 0);
            // An empty result means no Listen line was found, and the default port is restored.
            if (httpReg != string.Empty)
            {
                string[] words = httpReg.Split(' ');
                // The port is the second space-separated word, so "Listen 8080" gives "8080".
                port = words[1];
            }
            else
            {
                port = "80";
            }

            // 443動作監視
            string httpsPortReg = HttpdLineCheck(Settings.Default.HTTPS_CONF_FILE, listenPort, 0);
            // The SSL port comes from the separate HTTPS config file, not from httpd.conf.
            if (httpsPortReg != string.Empty)
            {
                string[] words = httpsPortReg.Split(' ');
                sslPort = words[1];
            }
            else
            {
                sslPort = "443";
            }

            if (httpsReg != string.Empty)
            {
                // A leading "#" means the include line is commented out, which is the only test
                // for whether SSL is off.
                string procSetting = httpsReg.Substring(0, 1);
                // 「#LoadModule ssl_module modules/mod_ssl.so」であった場合、SSL通信無効
                if (procSetting == "#")
                {
                    // SSL is off, so the box shows the plain port.
                    txtComPort.Text = port;
                }
                else
                {
                    // SSL is on, so the box shows the SSL port.
                    sslMode = 1;
                    txtComPort.Text = sslPort;
                }
            }
            else
            {
                // httpd－ssl.confの中に読み込んでいる情報を探すことができない場合は
                // 【アドバンス設定項目】のSSLを無効
                btnSslReg.IsEnabled = false;
                // With no SSL include line in httpd.conf there is nothing to toggle, so the
                // register button, both radio buttons and the port box are disabled.
                rBtnSslOn.IsEnabled = false;
                rBtnSslOff.IsEnabled = false;
                txtComPort.IsEnabled = false;
            }

            // Setting IsChecked fires the matching Checked handler, which writes the same port
            // into txtComPort again.
            if (sslMode == 1)
            {
                rBtnSslOn.IsChecked = true;
            }
            else
            {
                rBtnSslOff.IsChecked = true;
            }
        }


        /// <summary>
        /// httpd.confの行内容チェック
        /// </summary>
        /// <param name="filePath">検索対象ファイル</param>
        /// <param name="srhString">検索文字列</param>
        /// <param name="idx">戻り行取込対象ref</param>
        /// <returns>検索対象行</returns>
        private string HttpdLineCheck(string filePath, string srhString, int idx)
        {
            // Passes everything to the shared utility; it returns string.Empty when nothing
            // matches, and the callers above depend on that.
            return Utility.Instance.HttpdLineCheck(filePath, srhString, idx);
        }

        #endregion

        #region データ暗号キー

        /// <summary>
        /// ボタン_[登録]データ暗号キーボタン（データ暗号キー設定）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEcnryptKeyReg_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 暗号キー設定毎の初期化を行います。
        /// </summary>
        /// <param name="km">暗号キーマネージャ</param>
        /// <param name="opt">暗号キー選択オプション</param>
        private void A9EK_init(CryptKeyManage km, int opt)
        {
            // aek is reset before a key is selected, so defK always works on a freshly initialized
            // instance.
            aek.init();
            km.Md5Key = defK(aek, opt);
        }

        /// <summary>
        /// With a non-zero forceOpt that option is used directly. With zero, the option is chosen
        /// from the OMM database and the settings. Any failure gives string.Empty.
        /// </summary>
        private string defK(A9EK asm, int forceOpt)
        {
            bool useUserInit = false;
            string errorInitCode = string.Empty;
            string errMessage = string.Empty;
            string body = string.Empty;
            int selKeyOpt = 1;
            // A forced option skips the database lookup entirely.
            if (forceOpt != 0)
            {
                if (asm.selpk(forceOpt, ref body) == 0)
                {
                    return body;
                }
            }
            else
            {
                // The connection object is created here, and ConnectPostgre may replace it through
                // ref.
                NpgsqlConnection conn = new NpgsqlConnection();
                // コネクション確立
                if (DbConnect.Instance.ConnectPostgre("127.0.0.1", Settings.Default.PSTG_CONNECT_NAME_OMM, ref conn))
                {
                    //ユーザ登録関数保存先DB処理
                    if (DbParameterInfo.Instance.unregistFuncGet(conn,
                                                    ref useUserInit,
                                                    ref errorInitCode,
                                                    ref errMessage))
                    {
                        //initメソッド
                        if (useUserInit)
                        {
                            //v2
                            selKeyOpt = 2;
                        }
                    }
                    // These two checks come after the database lookup, so they can turn a 2 chosen
                    // there back into 1. For example, useUserInit true but A9EK_OPT_V1_MODE set
                    // still gives option 1.
                    if (asm.nm == string.Empty)
                        selKeyOpt = 1;
                    if (Settings.Default.A9EK_OPT_V1_MODE)
                        selKeyOpt = 1;
                    //暗号キー（選択使用）
                    if (asm.selpk(selKeyOpt, ref body) == 0)
                    {
                        return body;
                    }
                }
            }
            // Reached when the connection fails or selpk returns anything other than 0.
            return string.Empty;
        }

        private void A9EK_regist(string dt)
        {
            aek.regpk(dt, "ddd", -1);
        }
        #endregion

        #region パスワード制限処理
        /// <summary>
        /// 1:バイト数計算チェック及びkey国に付き取得
        /// </summary>
        //UTF-16（UCS4）はサロゲート領域と呼ばれるコードポ
        //イント（U+D800〜U+DFFF）を利用して、サロゲートペア（2-Unit）で1文字を表現します。
        //最大で、4×2=8バイトとなります。
        private string byteCheck(string input)
        {
            string rtn = input;
            int length = 0;
            // パスワード最大文字数チェック(32byte)
            for (int i = input.Length; i > 0; i--)
            {
                rtn = input.Substring(0, i);
                length = System.Text.Encoding.GetEncoding("UTF-8").GetByteCount(rtn);

                if (length <= 32)
                {
                    break;
                }
            }
            return rtn;
        }

        /// <summary>
        /// パスワードEdit_窓口ラベルのクリックイヴェント
        /// 認証成功後はパスワード窓口活動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblEncKey_MouseDown(object sender, MouseButtonEventArgs e)
        {
            //認証失敗
            if (!bLogon && btnEcnryptKeyReg.IsEnabled)
            {
                //windows認証ダイアログ表示
                windowsLogon();

                // The dialog may be cancelled, so focus moves and the main window is switched only
                // after a successful logon.
                if (bLogon)
                {
                    txtEncKey.Focus();

                    //認証が成功した場合の切り替え処理
                    MainWindow owner = (MainWindow)Application.Current.MainWindow;
                    // This calls the main window's windowsLogonSet, not the method of the same
                    // name in this control.
                    owner.windowsLogonSet();
                }
            }
        }

        /// <summary>
        /// windows認証判定
        /// </summary>
        /// <returns>認証フラグ</returns>
        private bool windowsLogonCheck()
        {
            windowsLogon();

            // Because bLogon is never reset to false here, one successful logon makes every later
            // call return true, although the dialog is still shown each time.
            if (bLogon)
            {
                //認証が成功した場合の切り替え処理
                MainWindow owner = (MainWindow)Application.Current.MainWindow;
                owner.windowsLogonSet();
            }

            return bLogon;
        }

        /// <summary>
        /// windows認証
        /// </summary>
        private void windowsLogon()
        {
            // ShowDialog blocks until the dialog closes, so its status is read only after the user
            // has finished.
            WindowsLogon windowsLogonDlg = new WindowsLogon();

            //windows認証ダイアログ表示
            windowsLogonDlg.ShowDialog();
            string wLogonAuth = windowsLogonDlg._windowsLogonStatus;

            //認証成功時
            if (wLogonAuth != "")
            {
                // Any non-empty status counts as success. An empty status leaves bLogon unchanged
                // rather than clearing it.
                bLogon = true;
            }
        }

        /// <summary>
        /// 互換性メニューから表示された時の切り替え処理を行います
        /// </summary>
        public void windowsLogonSet()
        {
            // Once the label is hidden it no longer receives clicks, so lblEncKey_MouseDown cannot
            // ask for a logon again.
            lblEncKey.Visibility = System.Windows.Visibility.Hidden;
        }
        #endregion

        #region SSL設定
        #region Event

        private void rBtnSslOn_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while the XAML is still loading, before txtComPort exists; this
            // check stops a null access then.
            if (txtComPort == null) return;
            // Only the displayed port changes here; nothing is written until the register button
            // is pressed.
            txtComPort.Text = sslPort;
        }

        private void rBtnSslOff_Checked(object sender, RoutedEventArgs e)
        {
            if (txtComPort == null) return;
            txtComPort.Text = port;
        }

        #endregion
        #region Func

        /// <summary>
        /// httpsコンフィグ共通ファイル処理
        /// </summary>
        /// <param name="ssl">【true】:SSL通信有効、【false】:SSL通信無効</param>
        /// <returns>処理結果</returns>
        private bool HtttpdConfSslCommon(bool ssl)
        {
            // Returns true only when the whole file was rewritten. A missing file or a failed
            // rename returns false and leaves the original untouched.
            bool flag = false;
            string filePath = Settings.Default.HTTP_CONF_FILE;
            string bkFilePath = Settings.Default.HTTP_CONF_BKUP_FILE;
            string sameFileAry = string.Empty;
            if (System.IO.File.Exists(filePath))
            {

                // 接続API設定ファイルのバックアップを作成する
                if (FileUtility.Instance.FileRename(filePath, bkFilePath))
                {
                    System.IO.StreamReader sr = null;
                    System.IO.StreamWriter sw = null;
                    try
                    {
                        // The writer uses its default encoding, which is UTF-8 without a BOM, so a
                        // BOM in the source file is not copied across.
                        sr = new System.IO.StreamReader(bkFilePath, Encoding.UTF8);
                        sw = new System.IO.StreamWriter(filePath);
                        // Lines are copied one at a time until Peek reports no more characters.
                        while (sr.Peek() > 0)
                        {
                            string line = sr.ReadLine();
                            // Both searches are plain substring matches, so any line that mentions
                            // mod_ssl.so or httpd-ssl.conf anywhere is toggled, including
                            // comments.
                            int moID = line.IndexOf(sslModule);
                            int coID = line.IndexOf(sslConf);

                            //mod_ssl.soに関する情報か？
                            if (moID != -1)
                            {
                                // Safe on these lines, since a line holding a module name is never
                                // empty.
                                string oneWord = line.Substring(0, 1);
                                if (ssl)
                                {
                                    if (oneWord == "#")
                                    {
                                        // Only one "#" is removed, so "##LoadModule ..." turns
                                        // into "#LoadModule ..." and stays disabled.
                                        line = line.Substring(1);
                                    }
                                    sw.WriteLine(line);
                                }
                                else
                                {
                                    if (oneWord != "#")
                                    {
                                        // A "#" is added only if the line is not already
                                        // commented, so switching off twice gives the same file.
                                        line = line.Insert(0, "#");
                                    }
                                    sw.WriteLine(line);
                                }
                            }
                            //httpd-ssl.confに関する情報か？
                            else if (coID != -1)
                            {
                                string oneWord = line.Substring(0, 1);
                                if (ssl)
                                {
                                    if (oneWord == "#")
                                    {
                                        line = line.Substring(1);
                                    }
                                    sw.WriteLine(line);
                                }
                                else
                                {
                                    if (oneWord != "#")
                                    {
                                        line = line.Insert(0, "#");
                                    }
                                    sw.WriteLine(line);
                                }
                            }
                            //引数のsslに関連しない情報は無変更で取込
                            else
                            {
                                sw.WriteLine(line);
                            }
                        }
                        // Reached only if no exception was thrown. After an exception the streams
                        // are still closed, but the exception passes to the caller.
                        flag = true;
                    }
                    finally
                    {
                        if (sr != null)
                        {
                            sr.Close();
                        }

                        if (sw != null)
                        {
                            sw.Close();
                        }
                    }
                }
            }

            return flag;
        }

        /// <summary>
        /// httpsコンフィグ_SSL通信有効設定
        /// </summary>
        /// <returns>処理結果</returns>
        private bool HtttpdConfSslOn()
        {
            return HtttpdConfSslCommon(true);
        }

        /// <summary>
        /// httpsコンフィグ_SSL通信無効設定
        /// </summary>
        /// <returns>処理結果</returns>
        private bool HtttpdConfSslOff()
        {
            return HtttpdConfSslCommon(false);
        }

        /// <summary>
        /// httpsSSL設定処理
        /// </summary>
        /// <param name="ssl">SSL有無フラグ</param>
        private void SslConfSet(bool ssl)
        {
            if (ssl)
            {
                // SSL通信有効
                sslConfResult = HtttpdConfSslOn();
            }
            else
            {
                // SSL通信無効
                sslConfResult = HtttpdConfSslOff();
            }
            // The files are read again so that the radio buttons, the port box and the exposed
            // properties reflect what was actually written.
            SslModeCheck();
        }
        #endregion

        #region RBK－SSL切替え処理
        /// <summary>
        /// 警報サーバリレーション‐SSL切替え処理
        /// </summary>
        private void SslRdbSet(bool ssl)
        {
            //コネクション用オブジェクト
            NpgsqlConnection conn = null;

            // This local port hides the field of the same name, so the field is reached as
            // this.port.
            string port = "";
            if (bMaster)
            {
                #region 警報サーバリレーション‐SSL切替え
                // コネクション確立
                if (DbConnect.Instance.ConnectPostgre("127.0.0.1", "BRK", ref conn))
                {
                    if (ssl)
                    {
                        port = sslPort;
                    }
                    else
                    {
                        port = this.port;
                    }
                    // The update result is not checked, so a failure here does not stop the OMM
                    // update below.
                    DbParameterInfo.Instance.SslParameterUpdate(conn, ssl, port);
                }
                #endregion
            }
            // Cleared so the OMM connect starts from null instead of reusing the BRK connection.
            conn = null;

            #region 警報サーバ動作情報－SSL切替処理
            // コネクション確立
            if (DbConnect.Instance.ConnectPostgre("127.0.0.1", "OMM", ref conn))
            {
                if (ssl)
                {
                    port = sslPort;
                }
                else
                {
                    port = this.port;
                }

                //警報サーバ動作情報SSL更新
                DbParameterInfo.Instance.SslParameterUpdate(conn, ssl, port);
            }
            #endregion
        }
        #endregion
        #endregion

        #region 登録ボタン押下時処理
        /// <summary>
        /// SSL通信有効無効設定処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSslReg_Click(object sender, RoutedEventArgs e)
        {
            string title = string.Empty;
            string message = string.Empty;
            if (rBtnSslOn.IsChecked == true)
            {
                //他の通信変更処理
                SslConfSet(true);
                // If the config rewrite failed, nothing reaches the databases and no message is
                // shown.
                if (!sslConfResult) return;
                SslRdbSet(true);
            }
            else
            {
                //他の通信変更処理
                SslConfSet(false);
                if (!sslConfResult) return;
                SslRdbSet(false);
            }

            //モニタリング有効の場合、SSL通信を変更します
            SSLBrokerPortSet(txtComPort.Text);

            // The numbers are message IDs looked up through LangManager.
            title = LangManager.Instance.GetMessage(10020001);//"info";
            message = LangManager.Instance.GetMessage(10011001);//"SSL通信設定に成功しました。";

            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }
        #endregion

        private void SSLBrokerPortSet(string port)
        {
            // The monitoring SSL port is written only when the BRK_FM_HTTPS setting is on;
            // otherwise this does nothing.
            if (Settings.Default.BRK_FM_HTTPS)
            {
                CydeRio.Utilities.DataBaseUnit.DbAliveMonitoringInfo.Instance.aliveMonitoringInfoSslUpdate("127.0.0.1", port);
            }

        }

        #region パスワード表示変更
        private void cbxEnckeyDIsplay_Checked(object sender, RoutedEventArgs e)
        {
            // The plain TextBox gets a copy of the password before it is shown, so both controls
            // hold the same key.
            txtEncryptKey.Text = txtEncKey.Password;
            txtEncryptKey.Visibility = Visibility.Visible;
            txtEncryptKey.Focus();
            txtEncKey.Visibility = Visibility.Hidden;
        }

        private void cbxEnckeyDIsplay_Unchecked(object sender, RoutedEventArgs e)
        {
            txtEncKey.Visibility = Visibility.Visible;
            txtEncKey.Focus();
            // Puts the caret at the end of the text in the PasswordBox, using the length of the
            // visible box because the two hold the same text.
            SetSelection(txtEncKey, txtEncryptKey.Text.Length, 0);

            txtEncryptKey.Visibility = Visibility.Hidden;
        }

        //バイト数制限
        private void txtEncryptKey_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            // Every edit in the visible box is copied into the PasswordBox, so the key reads the
            // same from either control.
            txtEncKey.Password = txt.Text;


            // Keeps the caret at the end after each change.
            txtEncryptKey.Select(txtEncryptKey.Text.Length, 0);
        }
        /// <summary>
        /// パスワードボシの座標を変更する
        /// </summary>
        /// <param name="passwordBox"></param>
        /// <param name="start"></param>
        /// <param name="length"></param>
        private void SetSelection(PasswordBox passwordBox, int start, int length)
        {
            // PasswordBox has no public method for moving the caret, so its non-public instance
            // Select(int, int) is called through reflection.
            passwordBox.GetType()
                .GetMethod("Select", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(passwordBox, new object[] { start, length });
        }
        #endregion
    }
}
