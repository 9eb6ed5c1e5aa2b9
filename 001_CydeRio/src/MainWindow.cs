/*
 * Builds the configuration tool's main window. The constructor deletes a user configuration file
 * that fails to load, copies the MAC search range into statics, and picks the language from the
 * first command-line argument. It then fills p1–p3 through the A9EK object, loads the XAML and
 * applies that language to the window and every page. The advanced-settings tab is always removed,
 * and the mail tab is removed when the hidden alarm-mail setting is off. Last, it reads the system
 * status and GPU name from the local PostgreSQL database. Changing the language combo box reruns
 * the same per-page language calls once initWindow is set.
 */
namespace CydeRio
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using Npgsql;
    using System.Configuration;
    using System.Windows.Media.Imaging;
    using CydeRio.Utilities.DataBaseUnit;
    using CydeRio.Utilities;
    using System.IO;
    using System.Threading;

    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window, IComponentConnector
    {
        public const int FACE_VERSION_100 = 0;
        public const int FACE_VERSION_200 = 1;
        /// <summary>
        /// FACE_VERSION_INIT has the same value as FACE_VERSION_200 (1).
        /// </summary>
        public const int FACE_VERSION_INIT = 1;
        public const int CLIENT_TYPE_ASM200 = 0;
        public const int CLIENT_TYPE_ASC970 = 1;

        /// <summary>
        /// Filled once in the constructor from the settings, before Settings.Default.Reset runs.
        /// Being public static, they can be read without a MainWindow instance.
        /// </summary>
        public static string strMacSearchStartIpAddres = string.Empty;
        public static string strMacSearchEndIpAddres = string.Empty;
        /// <summary>
        /// p1, p2 and p3 receive the values the A9EK object produces for the "b", "m" and "o" tags.
        /// </summary>
        public static string p1 = string.Empty;
        public static string p2 = string.Empty;
        public static string p3 = string.Empty;
        public static DataTable macTable;
        bool alarmMailEnable = false;
        string strVersion = "Ver. ";
        public int tabCurrentNo = 0;
        bool initWindow = false;
        public static string brokerMinimalSystem = "0";
        /// <summary>
        /// Filled by reference from GpuInfoGet in SystemStatusSet, together with gpuName.
        /// </summary>
        public static string faceMinimalSystem = "0";
        /// <summary>
        /// The language index used both for LangManager and for cbxLanguageSel. It stays 0 when the
        /// first argument is missing or is not an integer.
        /// </summary>
        int selLang = 0;
        public static  string gpuName;
        public MainWindow()
        {
            bool res;
            // 設定ファイルに異常がないかチェック
            res = CheckConfiguration();

            string macSearchStartIp = Properties.Settings.Default.MACSEARCH_STARTIP;
            string macSearchEndIp = Properties.Settings.Default.MACSEARCH_ENDIP;

            strMacSearchStartIpAddres = macSearchStartIp;
            strMacSearchEndIpAddres = macSearchEndIp;
            // Reset comes after the MAC range is copied, so the two statics keep the values read
            // before it. Every setting read below this line is read after the reset.
            Properties.Settings.Default.Reset();


            try
            {
                // Throws when CommandLineArgs is null or empty, or when the argument is not a
                // number. The catch then initializes LangManager with the current selLang (0).
                string strLangSelNo = App.CommandLineArgs[0];
                selLang = int.Parse(strLangSelNo);
                LangManager.Instance.InitLangFileSelect(selLang);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                LangManager.Instance.InitLangFileSelect(selLang);
            }

            string mkpq = string.Empty;
            string prm01 = string.Empty;
            string prm02 = string.Empty;
            string prm03 = string.Empty;
            A9EKM_SME_XT01.A9EK AP = new A9EKM_SME_XT01.A9EK();
            AP.init();
            int kbn = -1;
            // A9EK_OPT_V1_MODE picks one of two ways to fill prm01 and p1–p3. In V1 mode each mkpq
            // call starts from the empty mkpq string with mode 1. Each call's return value
            // overwrites kbn.
            if (Properties.Settings.Default.A9EK_OPT_V1_MODE == true)
            {
                kbn = AP.mkpq(mkpq, "p", 1, ref prm01, ref prm02);
                kbn = AP.mkpq(mkpq, "b", 1, ref p1, ref prm02);
                kbn = AP.mkpq(mkpq, "m", 1, ref p2, ref prm02);
                kbn = AP.mkpq(mkpq, "o", 1, ref p3, ref prm02);

                // When set, mkck produces prm03, and the regck/regpq calls are given prm03 and the
                // values just built.
                if (Properties.Settings.Default.REG_DUMMY_ENTRY == true)
                {
                    kbn = AP.mkck(1, ref prm03);
                    kbn = AP.regck(prm03, "l", 33);

                    kbn = AP.regpq(prm01, "p", 28);
                    kbn = AP.regpq(p1, "b", 14);
                    kbn = AP.regpq(p2, "m", 56);
                    kbn = AP.regpq(p3, "o", 97);
                }
            }
            else
            {
                // In the other mode, selpq first loads the "p" value, which then serves as the
                // base string for the mode-2 mkpq calls below.
                kbn = AP.selpq("p", 1, ref prm01);
                mkpq = prm01;


                kbn = AP.mkpq(mkpq, "b", 2, ref p1, ref prm02);
                kbn = AP.mkpq(mkpq, "m", 2, ref p2, ref prm02);
                kbn = AP.mkpq(mkpq, "o", 2, ref p3, ref prm02);

                if (Properties.Settings.Default.REG_DUMMY_ENTRY == true)
                {
                    kbn = AP.mkck(1, ref prm03);
                    // These mode-1 calls overwrite the prm01 and p1–p3 produced with mode 2 above.
                    // So when REG_DUMMY_ENTRY is set, the statics hold the mode-1 results.
                    kbn = AP.mkpq(mkpq, "p", 1, ref prm01, ref prm02);
                    kbn = AP.mkpq(mkpq, "b", 1, ref p1, ref prm02);
                    kbn = AP.mkpq(mkpq, "m", 1, ref p2, ref prm02);
                    kbn = AP.mkpq(mkpq, "o", 1, ref p3, ref prm02);

                    kbn = AP.regck(prm03, "l", 3);

                    kbn = AP.regpq(prm01, "p", 55);
                    kbn = AP.regpq(p1, "b", 14);
                    kbn = AP.regpq(p2, "m", 56);
                    kbn = AP.regpq(p3, "o", 97);
                }
            }

            
            // Every named control used below (LblVersion, tabControl, the pages) exists only after
            // this call.
            InitializeComponent();

            FileVersionInfo myFileVersionInfo;

            myFileVersionInfo = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // Builds the version from the file version, padding the minor part to two digits. For
            // example, major 1 and minor 5 gives "Ver. 1.05".
            strVersion += string.Format("{0}", myFileVersionInfo.FileMajorPart) + "." + string.Format("{0:D2}", myFileVersionInfo.FileMinorPart);
            LblVersion.Content = " ( ASF950ConfigTool "+strVersion + " )";

            tabCurrentNo = 0;

            // Setting the index can raise cbxLanguageSel_SelectionChanged. That handler returns at
            // once because initWindow is still false, so the explicit calls below apply the
            // language.
            cbxLanguageSel.SelectedIndex = selLang;
            mainWindowLanguageSet(selLang);
            ServerConfigPageLanguageSet(selLang);
            SettingPageLanguageSet(selLang);
            AdvancedSettingPageLanguageSet(selLang);
            MailServerSettingPageLanguageSet(selLang);
            LicenseManagementPageLanguageSet(selLang);
            MaintenancePageLanguageSet(selLang);

            // 詳細設定タブの表示/非表示
            string tabName = "TabAdvancedSettingPage";
            // The advanced-settings tab is removed unconditionally. The break matters: continuing
            // the foreach after changing tabControl.Items would throw.
            foreach (TabItem ti in tabControl.Items)
            {
                if (ti.Name == tabName)
                {
                    tabControl.Items.Remove(ti);
                    break;
                }
            }

            // メール通知設定の有効/無効
            alarmMailEnable = alarmMailEnableSettingGet();
            // The mail tab is removed only when HiddenSettingsManager.AlarmMail is false. It uses
            // the same remove-then-break pattern.
            if (!alarmMailEnable)
            {
                string tabMail = "TabMailServer";
                foreach (TabItem ti in tabControl.Items)
                {
                    if (ti.Name == tabMail)
                    {
                        tabControl.Items.Remove(ti);
                        break;
                    }
                }
            }
            // Passes the same flag to the server page.
            ServerPage.AlarmMailEnabel = alarmMailEnable;

            SystemStatusSet();

            // From here on, language combo changes are applied by cbxLanguageSel_SelectionChanged.
            initWindow = true;
        }

        // System status set
        void SystemStatusSet()
        {
            NpgsqlConnection cnPostgre = null;
            // Starts true and can be changed by unregistFuncGet. true selects the white system
            // icon and false the black one.
            bool blnCloseFg = true;

            try
            {
                // DB接続
                if (DbConnect.Instance.ConnectPostgre("127.0.0.1", "OMM", ref cnPostgre))
                {
                    string strSystemStatus = "";
                    string strErrMsg = "";

                    // システム構成情報取得
                    if (DbParameterInfo.Instance.unregistFuncGet(cnPostgre, ref blnCloseFg,ref strSystemStatus, ref strErrMsg))
                    {
                        if (blnCloseFg)
                        {
                            imgSystemIcon.Source = new BitmapImage(new Uri("../Images/system_icon_white.png", UriKind.Relative));
                        }
                        else
                        {
                            imgSystemIcon.Source = new BitmapImage(new Uri("../Images/system_icon_black.png", UriKind.Relative));
                        }
                    }

                    // フェイスGPU情報取得
                    if (DbParameterInfo.Instance.GpuInfoGet(cnPostgre, ref gpuName, ref faceMinimalSystem, ref strErrMsg))
                    {
                            LblGpu.Content = gpuName;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // The connection is closed whether or not the lookups succeeded or threw.
                if (!(cnPostgre is null))
                {
                    //切断
                    DbConnect.Instance.ClosePostgre(cnPostgre);
                }
            }
        }


        /// <summary>プロセス終了する原因になっている可能性のある設定ファイルの
        /// 異常を認識し、ファイルを削除する。</summary>
        /// <returns>何らかの異常によって削除した場合はtrueを返す。</returns>
        public static bool CheckConfiguration()
        {
            try
            {
                // 設定ファイルに異常があれば例外が発生する
                ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                // A successful open means the config file parsed, so nothing is deleted.
                return false;
            }
            catch (ConfigurationErrorsException ex)
            {
                string filename = ex.Filename;

                // Without a file name there is nothing to delete, and the error is left as is.
                if (string.IsNullOrEmpty(filename))
                {
                    return false;
                }

                // 1秒間隔で最大10回ファイル削除を試みる
                return DeleteWait(filename, 10);
            }
        }

        /// <summary>ファイル削除を試み、成功するまで監視する。</summary>
        /// <param name="filename">ファイル名。</param>
        /// <param name="retry">最大何秒削除を試み続けるか。</param>
        /// <returns>
        /// <para>削除待ちが発生した場合は <c>true</c>、</para>
        /// <para>そうでない場合は <c>false</c>。</para>
        /// </returns>
        private static bool DeleteWait(string filename, int retry)
        {
            // Returns false at once if the file is already gone, so no deletion counts as having
            // happened.
            if (string.IsNullOrEmpty(filename) || !File.Exists(filename)) return false;

            // Each pass tries to delete the file. If it still exists afterwards, the pass blocks
            // on a FileSystemWatcher until a Deleted event arrives; that wait has no timeout. Only
            // IOException leads to a retry; other exceptions propagate out through
            // CheckConfiguration.
            for (int t = 0; t < retry; t++)
            {
                try
                {
                    // 再試行する前に、ファイルが存在しないことを確認しなければならない
                    //（そうしないと、ファイルの次回のライター（からの削除通知）が、 
                    // FileSystemWatcher を破棄したときに失われる可能性がある）
                    if (File.Exists(filename))
                        File.Delete(filename);

                    using (var watcher = new FileSystemWatcher(Path.GetDirectoryName(filename),
                        Path.GetFileName(filename)))
                    {
                        // ファイルがまだ存在する場合は、削除されるまで待機する。
                        if (File.Exists(filename))
                            watcher.WaitForChanged(WatcherChangeTypes.Deleted);
                    }

                    return true;
                }
                catch (IOException)
                {
                    // このタイミングでアクセスしていて、失敗した場合は次回に削除を試みる
                    Thread.Sleep(1000);
                }
            }

            // 何区画区間置いて削除に試みても失敗したため、次回のアクセス時の保留とする。
            return false;
        }

        /// <summary>
        /// メール通知機能の有効/無効を取得
        /// </summary>
        bool alarmMailEnableSettingGet()
        {
            return HiddenSettingsManager.AlarmMail;
        }

        void mainWindowLanguageSet(int selLang)
        {
            //言語切替対応
            LblMainTitle.Content = LangManager.Instance.GetMessage(20010001);
            // The advanced and mail tabs are still named fields after being removed from
            // tabControl, so setting their headers here does not fail.
            btnExit.Content = LangManager.Instance.GetMessage(20010003);
            TabServerConfig.Header = LangManager.Instance.GetMessage(20010102);
            TabSettingPage.Header = LangManager.Instance.GetMessage(20010103);
            TabAdvancedSettingPage.Header = LangManager.Instance.GetMessage(20010104);
            TabMailServer.Header = LangManager.Instance.GetMessage(20015001);
            TabLicenseManage.Header = LangManager.Instance.GetMessage(20010101);
            TabToolPage.Header = LangManager.Instance.GetMessage(20010105);
        }

        void ServerConfigPageLanguageSet(int selLang)
        {
            //言語切替対応
            ServerPage.ServerConfigPageLanguage(selLang);
        }

        void SettingPageLanguageSet(int selLang)
        {
            //言語切替対応
            SettingPage.SettingPageLanguage(selLang);
        }

        void AdvancedSettingPageLanguageSet(int selLang)
        {
            //言語切替対応
            AdvancedSettingPage.AdvancedSettingPageLanguage(selLang);
        }

        void MailServerSettingPageLanguageSet(int selLang)
        {
            //言語切替対応
            MailServerSettingPage.MailServerSettingPageLanguage(selLang);
        }

        void LicenseManagementPageLanguageSet(int selLang)
        {
            //言語切替対応
            LicensePage.LicenseManagementPageLanguage(selLang);
        }

        void MaintenancePageLanguageSet(int selLang)
        {
            //言語切替対応
            ucMaintenance.MaintenancePageLanguage(selLang);
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            // Ends the process immediately with exit code 0, without the usual WPF Shutdown
            // sequence.
            Environment.Exit(0);
        }

        /// <summary>
        /// Matches on the displayed Header text, so the result depends on the current language. The
        /// index counts only tabs still in tabControl. Returns -1 when no header matches.
        /// </summary>
        int TabIndexGetFromName(string name)
        {
            int tabIndx = -1;
            int indx = 0;
            foreach (TabItem ti in tabControl.Items)
            {

                string tabName = ti.Header.ToString();
                if (tabName == name)
                {
                    tabIndx = indx;
                    break;
                }
                indx++;
            }

            return tabIndx;
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
         
        }
    

        private void cbxLanguageSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips events raised while the constructor sets SelectedIndex, because the
            // constructor applies the language itself.
            if (!initWindow)
            {
                return;
            }

            int index = cbxLanguageSel.SelectedIndex;
            // SelectedIndex is -1 when nothing is selected, and there is no language file for that
            // index.
            if (index == -1)
            {
                return;
            }

            //言語ファイル切り替え
            LangManager.Instance.InitLangFileSelect(index);
            //言語切替対応
            mainWindowLanguageSet(index);
            ServerConfigPageLanguageSet(index);
            SettingPageLanguageSet(index);
            AdvancedSettingPageLanguageSet(index);
            MailServerSettingPageLanguageSet(index);
            LicenseManagementPageLanguageSet(index);
            MaintenancePageLanguageSet(index);

        }

        public void windowsLogonSet()
        {
            // Forwards to the settings page and the advanced-settings page, in that order.
            SettingPage.windowsLogonSet();
            AdvancedSettingPage.windowsLogonSet();
        }
    }
}
