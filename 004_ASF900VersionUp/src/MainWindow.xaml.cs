/*
 * Runs an in-place update of the local server programs and databases as a three-page WPF wizard:
 * password page, start page, then a progress page. The constructor first checks the stored
 * database version, a required external tool and the server role, and it ends the process with
 * Environment.Exit(0) when a check fails. After the start-page click, a BackgroundWorker reads the
 * step rows of installTable one by one and passes each to eachModeProc, which picks a handler by
 * InstallMode. The handlers check services, close tools, copy program files, register tasks, run
 * SQL scripts on the local PostgreSQL databases, truncate tables, run external programs or write
 * registry values. Flags found at startup (bMasterMode, bSsl) decide which files are copied and
 * which databases are changed. Progress text is kept in static fields and pushed onto the UI
 * thread with Dispatcher.Invoke, and the last button either exits or asks WMI to run
 * Win32Shutdown.
 */
using A9EKM_SME_XT01;
using ASF900VersionUp.PageView;
using ASF900VersionUp.SubWindows;
using ASF900VersionUp.Utilities;
using ASF900VersionUp.Utilities.DataBaseUnit;
using ASF900VersionUp.Utilities.DataTableUnit;
using ASF900VersionUp.Utilities.KMSUnit;
using ASF900VersionUp.Utilities.SystemUnit;
using CydeRio.Utilities;
using CydeRio.Utilities.FileUnit;
using CydeRio.Utilities.KMSUnit;
using CydeRio.Utilities.SystemUnit;
using Microsoft.Win32;
using Npgsql;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;

namespace ASF900VersionUp
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Debug
        public static bool DBG_PAGEDSP = true;
        #endregion

        /// <summary>
        /// Step table for the update; MainDataTableInit creates it and sets up its columns through
        /// InstallStart, installTableSet fills it, and programUpdateStart reads it back row by row
        /// by index.
        /// </summary>
        public static DataTable installTable;
        /// <summary>
        /// Created in MainDataTableInit with serverInfoTableRegist followed by serverInfoTableAdd,
        /// the same two calls that build fmServerInfoTable.
        /// </summary>
        public static DataTable brkServerInfoTable;
        public static DataTable fmServerInfoTable;
        public static DataTable cameraInfoTable;
        /// <summary>
        /// licTable and licInfoTable are also created in MainDataTableInit, each set up by its own
        /// LicInfoTable registration call.
        /// </summary>
        public static DataTable licTable;
        public static DataTable licInfoTable;
        public static DataTable macTable;
        public static DataTable camListTable;

        /// <summary>
        /// Created in the constructor after the role check and before InitializeComponent.
        /// </summary>
        private GpuInfoData GpuData;

        /// <summary>
        /// Set from ServerModeCheck in the constructor. It picks the master or slave task list in
        /// schedullerCheckStart, lets the Broker SQL branch run in sqlModeProc, and is passed to
        /// installTableSet so the step table can differ by role.
        /// </summary>
        public static bool bMasterMode = true;
        public static bool bInstallStart = false;
        public static bool bUpdateStart = false;
        public static string strMPRID = string.Empty;
        /// <summary>
        /// Replaced in getLocalServerInfo: ja-jp when the current thread culture is ja-JP, and
        /// en-us for any other culture.
        /// </summary>
        public static string strLang = "en-us";
        /// <summary>
        /// Filled only in master mode, where the constructor copies the local address values into
        /// these two fields.
        /// </summary>
        public static string strBrokerIpAddress = string.Empty;
        public static string strBrokerMacAddress = string.Empty;
        /// <summary>
        /// Local IP and MAC address of this machine, taken from LicenseKeyManage when
        /// getNetworkInfoByPc reports success; otherwise they stay empty.
        /// </summary>
        public static string strFaceMatchIpAddress = string.Empty;
        public static string strFaceMatchMacAddress = string.Empty;
        public static string strMacSearchStartIpAddres = string.Empty;
        public static string strMacSearchEndIpAddres = string.Empty;

        public static int iGuidMode = -1;       // -1=nothing 0=install 1=upgrade

        /// <summary>
        /// These three statics pass one progress line from the worker thread to
        /// doingInformationWrite(). They are set just before a synchronous Dispatcher.Invoke, so
        /// each line is read before the next one overwrites it.
        /// </summary>
        public static string strAutoInstallMain = string.Empty;
        public static string strAutoInstallSub = string.Empty;
        public static string strAutoInstallMessage = string.Empty;
        public static string strBackupDirPath = string.Empty;

        /// <summary>
        /// Size of the wmsg and bWarning arrays and the number of loop passes in the constructor's
        /// check loop.
        /// </summary>
        private static short checkNumMax = 2;           // ハードチェック数

        /// <summary>
        /// Starts as a resource string. The constructor replaces it with the first two
        /// dot-separated parts of the version file's first line, and sqlModeProc takes its second
        /// space-separated word as the version written to the database.
        /// </summary>
        public static string UpdateSoftwareName = ASF900VersionUp.Properties.Resources.msg00100;

        /// <summary>
        /// Created and initialised in the constructor, before selpq and mkpq are called on it.
        /// </summary>
        public static A9EK aek = null;
        public static string posCode = string.Empty;

        /// <summary>
        /// p is filled by aek.selpq in the constructor and p1 to p3 by aek.mkpq from p.
        /// ucBtnPasswordNext_click copies p into posCode.
        /// </summary>
        public static string p = string.Empty;
        public static string p1 = string.Empty;
        public static string p2 = string.Empty;
        public static string p3 = string.Empty;

        /// <summary>
        /// Set by versionCheck from the request/unregist_status row: false when the stored value is
        /// "2", true for any other value that is read.
        /// </summary>
        public static bool bUnreg = true;
        /// <summary>
        /// Set by versionCheck when the img_save_path URI contains https. When true,
        /// programUpdateModeProc also copies the folder whose name is opt followed by Ssl.
        /// </summary>
        public static bool bSsl = false;
        /// <summary>
        /// Written by the worker thread in WorkerUpdate_doing and programUpdateStart, and read by
        /// WorkerUpdate_end after the worker finishes. A false value stops the step loop and makes
        /// the completion handler hide the Next button.
        /// </summary>
        private bool bProgUpdateResult = true;

        //ハードチェック結果格納配列
        private string[] wmsg = new string[checkNumMax];
        /// <summary>
        /// wmsg holds the warning text and bWarning the pass/fail result of each check. true means
        /// the check passed, because every slot starts true and only the Defrag check writes a
        /// result.
        /// </summary>
        private bool[] bWarning = new bool[checkNumMax];

        //処理関連
        private const int MAX_PROGRESS_BARCNT = 1000;
        /// <summary>
        /// The progress bar runs from 0 to MAX_PROGRESS_BARCNT. STT_PROGRESS_BARCNT (10) is
        /// reported when the worker starts and is also the divisor in doingBarPlus.
        /// </summary>
        private const int STT_PROGRESS_BARCNT = 10;
        /// <summary>
        /// Count of finished steps. AutoUpdateStart resets it to 0 and doingBarPlus raises it,
        /// never past doneLimitBar - 1.
        /// </summary>
        private int doingBar;
        /// <summary>
        /// Divisor in doingBarPlus. With the value 10 set in AutoUpdateStart, the step bar can
        /// reach at most 900 of 1000 before the final report of 1000.
        /// </summary>
        private int doneLimitBar;
        /// <summary>
        /// A new worker is created each time AutoUpdateStart runs. The step handlers call
        /// ReportProgress on it from inside DoWork.
        /// </summary>
        private BackgroundWorker WorkerUpdate;
        private BackgroundWorker WorkerInstall;

        /// <summary>
        /// No-argument delegate that wraps UI-thread methods for Dispatcher.Invoke.
        /// </summary>
        delegate void messageDelegate(); //処理画面の進捗メッセージ表示用

        // 後処理停止ファイル関連
        private const string FACE_PROC_FILE_PATH = "./";
        /// <summary>
        /// Read by procNameSet from the current working directory, since the path is "./". Lines
        /// take the form Key=value, and the start and stop sequence blocks end with a line that
        /// starts with END.
        /// </summary>
        private const string FACE_PROC_FILE_NAME = "faceProcname.txt";
        /// <summary>
        /// A value of "1" after this key sets bIndCtrl to true, and any other value sets it to
        /// false.
        /// </summary>
        private const string PROC_IND_CTRL = "ProcIndCtrl";
        private const string PROG1_NAME = "Prog1Name";
        private const string PROC1_NAME = "Proc1Name";
        private const string PROC2_NAME = "Proc2Name";
        private const string PROC3_NAME = "Proc3Name";
        private const string PROC4_NAME = "Proc4Name";
        private const string PROC5_NAME = "Proc5Name";
        private const string PROC6_NAME = "Proc6Name";
        private const string PROC7_NAME = "Proc7Name";
        private const string PROC8_NAME = "Proc8Name";
        private const string PROC9_NAME = "Proc9Name";
        private const string PROC10_NAME = "Proc10Name";
        /// <summary>
        /// A line starting with ProcStartSeq or ProcStopSeq switches procNameSet to collecting one
        /// number per line until PROC_SEQEND_CTRL.
        /// </summary>
        private const string PROC_STARTSEQ_CTRL = "ProcStartSeq";
        private const string PROC_STOPSEQ_CTRL = "ProcStopSeq";
        /// <summary>
        /// Checked with StartsWith, so any line beginning with END closes the current sequence
        /// block.
        /// </summary>
        private const string PROC_SEQEND_CTRL = "END";
        private const int SEL_PROC_ALL = 0;
        private const int SEL_PROC1 = 1;
        private const int SEL_PROC2 = 2;
        private const int SEL_PROC3 = 3;
        private const int SEL_PROC4 = 4;
        private const int SEL_PROC5 = 5;
        private const int SEL_PROC6 = 6;
        private const int SEL_PROC7 = 7;
        private const int SEL_PROC8 = 8;
        private const int SEL_PROC9 = 9;
        private const int SEL_PROC10 = 10;
        private int selProc;

        /// <summary>
        /// Set only by procNameSet from the ProcIndCtrl line, and left at its last value when the
        /// file lacks that key.
        /// </summary>
        private bool bIndCtrl = false;
        private int iDoProcess = -1;
        private const int KIND_STARTING = 1;
        private const int KIND_STOPPING = 0;
        /// <summary>
        /// Number of process names that procStatusCheck tests. A sequence block must hold exactly
        /// this many numbers for procNameSet to copy it.
        /// </summary>
        private const short MAX_PROCESS_NUM = 9;
        /// <summary>
        /// Ten slots filled from Proc1Name to Proc10Name, in that order. Slots whose key is missing
        /// from the file keep their previous value, which starts as an empty string.
        /// </summary>
        private string[] strProcName = { "", "", "", "", "", "", "", "", "", "" };
        /// <summary>
        /// readonly fixes only the array references. procNameSet overwrites the elements when the
        /// file gives a full sequence of nine numbers.
        /// </summary>
        private readonly short[] iStartSeq = { 1, 2, 3, 4, 5, 6, 7, 8, 9 };
        private readonly short[] iStopSeq = { 9, 8, 7, 6, 5, 4, 3, 2, 1 };
        /// <summary>
        /// Process names that configModeProc looks up with Process.GetProcessesByName and kills
        /// before the update continues.
        /// </summary>
        private string strCofigName = "ASF950ConfigTool";
        private string strMonitorName = "ASF950ShutdownMonitor";

        private Thread thread;
        private bool threadStatus = false;
        /// <summary>
        /// The wait window opened by waitDispOn and closed by waitDispOff; it stays null until
        /// waitDispOn runs.
        /// </summary>
        private SubWindows.ProcessMessageWindow MessageProc = null;

        /// <summary>
        /// Relative path appended to the directory string returned by
        /// FileUtility.CurrentDirectoryGet; only the first line of the file is read.
        /// </summary>
        private const string VersionFilePath = @".\patch\version";
        /// <summary>
        /// Target folder of the program copy in programUpdateModeProc, and the base of the index
        /// path used by attributeIndexFileCheck.
        /// </summary>
        private const string PROGRAM_FILE_PATH = @"C:\ASF900";

        private const string PATCH_PATH_OPT_BL = "BL";
        private const string PATCH_PATH_OPT_BL_SSL= "BLSsl";
        /// <summary>
        /// Suffix appended to a step's opt folder to find the folder copied over the base files
        /// when bSsl is true. For example, opt BL gives BLSsl.
        /// </summary>
        private const string PATCH_PATH_OPT_SSL = "Ssl";
        private const string PATCH_PATH_OPT = "";
        /// <summary>
        /// In these arrays, element 0 is both the database name passed to ConnectPostgre and the
        /// key that GetSqlFiles switches on to pick a script folder.
        /// </summary>
        private static string[] BRK_INFO = new string[]{"BRK", "BRK_USER", "dummy"};
        private static string[] BRK_EXT_INFO = new string[] { "BRK_EXT", "postgres", "dummy" };
        private static string[] OMM_INFO = new string[]{"OMM", "OMM_USER", "dummy"};
        private static string[] MM_INFO = new string[]{"MM", "MM_USER", "dummy"};
        /// <summary>
        /// Script folders relative to the application base directory. GetSqlFiles collects every
        /// .sql file below them, including subfolders.
        /// </summary>
        private string OMM_FILE_PATH = "script\\FMNode\\OMM\\";
        private string MM_FILE_PATH = "script\\FMNode\\MM\\";
        private string BRK_FILE_PATH = "script\\Broker\\BRK\\";
        private string BRK_EXT_FILE_PATH = "script\\Broker\\BRK_EXT\\";

        private string m_ServerIp = "127.0.0.1";
        private int m_ServerPort = 5432;
        /// <summary>
        /// Set to AppDomain.CurrentDomain.BaseDirectory on each GetSqlFiles and updateDatabase
        /// call.
        /// </summary>
        private string m_CurrentDir = "";

        /// <summary>
        /// The order of calls matters. The tables are built first, the database and prerequisite
        /// checks may end the process before any UI exists, getLocalServerInfo must run before the
        /// role switch copies its addresses, and InitializeComponent must come before the page
        /// methods that touch the page controls.
        /// </summary>
        public MainWindow()
        {
            //テーブルの初期化
            MainDataTableInit();

            // Log banner that marks the start of each run.
            LogWrite.logWrite("Info", "*****************************************************************************************");
            LogWrite.logWrite("Info", "[Main] ASF950 V2 Minor Update Program start.");
            LogWrite.logWrite("Info", "*****************************************************************************************");

            //POS連携
            aek = new A9EK();
            // init is called right after construction, before selpq and mkpq use the instance.
            aek.init();

            p = string.Empty;
            string ex = string.Empty;
            // selpq fills p from the arguments "p" and 1. Each mkpq then derives p1, p2 and p3
            // from p with "b", "m" and "o". k and ex are overwritten by every call, and only p to
            // p3 are kept in fields.
            int k = aek.selpq("p", 1, ref p);
            k = aek.mkpq(p, "b", 2, ref p1, ref ex);
            k = aek.mkpq(p, "m", 2, ref p2, ref ex);
            k = aek.mkpq(p, "o", 2, ref p3, ref ex);

            //バージョンチェック
            LogWrite.logWrite("Info", "[Main] ASF950 Update Version Check start.");
            // versionCheck returns -1 when it cannot connect or the version query fails, 1 when
            // the installed version is missing or not a v2 version, and 0 otherwise.
            int iVer = versionCheck("OMM");
            // versionCheck also sets bUnreg and bSsl, which later steps read, so it must run
            // before the update. The connection goes to BROKER_IPA with the OMM database.
            switch (iVer)
            {
                case -1:
                    LogWrite.logWrite("Fatal", "[Main] ASF950 Update Version Read failed ... Cannot access PostgreSQL.");
                    System.Windows.MessageBox.Show(ASF900VersionUp.Properties.Resources.dmsg1002, ASF900VersionUp.Properties.Resources.msg00000, MessageBoxButton.OK, MessageBoxImage.Stop);
                    // Environment.Exit ends the process here, so the break after it never runs.
                    // The same holds in the next case.
                    Environment.Exit(0);
                    break;
                case 1:
                    LogWrite.logWrite("Error", "[Main] ASF950 Update Version Illeagal ... Cannot access PostgreSQL.");
                    System.Windows.MessageBox.Show(ASF900VersionUp.Properties.Resources.dmsg1001, ASF900VersionUp.Properties.Resources.msg00000, MessageBoxButton.OK, MessageBoxImage.Stop);
                    Environment.Exit(0);
                    break;
                default:
                    LogWrite.logWrite("Info", "[Main] ASF950 Update Version Check [OK]");
                    break;
            }

            // アップデート先バージョンの取得
            StreamReader vsr = null;
            try
            {
                // The version file is optional. A missing or unreadable file is logged as a
                // warning, and the resource default name is kept.
                string filePath = FileUtility.Instance.CurrentDirectoryGet() + VersionFilePath;
                vsr = new StreamReader(filePath);
                // ReadLine returns null on an empty file, and the Split below then throws into the
                // catch, so UpdateSoftwareName is left unchanged.
                string rdbuf = vsr.ReadLine();
                string[] divbuf = rdbuf.Split('.');
                // At least two dot-separated parts are needed. A line without any dot keeps the
                // default name.
                if (!(divbuf.Length < 2))
                {
                    // Only the first two parts are kept, with the first one uppercased. For
                    // example, the line "abc v3.2.1" splits into "abc v3", "2" and "1" and gives
                    // "ABC V3.2".
                    UpdateSoftwareName = divbuf[0].ToUpper() + "." + divbuf[1];
                    LogWrite.logWrite("Info", "[Main] ASF950 Update to " + UpdateSoftwareName);
                }

            }
            catch (Exception e)
            {
                // A failure here is logged and the update continues; it is never fatal.
                LogWrite.logWrite("Warn", "[Main] ASF950 no version file... continue: " + e.Message);
            }
            finally
            {
                if (vsr != null) vsr.Close();
            }

            //ハードウェアスペックチェック
            bool bWarningCheck = false;
            // Runs checkNumMax passes. Only the index equal to CheckKind.DEFRFAG_INSTALLED runs a
            // real check, and any other index keeps bWarning true and an empty message.
            for (short i = 0; i < checkNumMax; i++)
            {
                wmsg[i] = "";
                // Each slot is reset to pass before its check, so a slot without a matching case
                // counts as passed.
                bWarning[i] = true;
                switch (i)
                {
                    case (short)CheckKind.DEFRFAG_INSTALLED:

                        // Returns false when the configured tool is missing or its registry
                        // acceptance value is not 1, and fills wmsg[i] with the text to show.
                        bWarning[i] = CheckDefragInstalled(ref wmsg[i]);
                        if (bWarning[i] == false)
                        {
                            bWarningCheck = true;
                            LogWrite.logWrite("Info", "[Main] DefragTool is not installed.");
                            ASF900VersionUp.SubWindows.CheckWindow win = new ASF900VersionUp.SubWindows.CheckWindow(wmsg[i]);
                            win.Topmost = true;
                            // ShowDialog blocks until the user closes the warning window. The
                            // process then exits after the loop.
                            win.ShowDialog();
                        }

                        break;
                }
            }

            // A single failed check is enough to end the program with exit code 0.
            if (bWarningCheck)
            {
                Environment.Exit(0);
            }

            // このサーバのIP/MACの情報取得(ローカル接続情報)
            getLocalServerInfo();

            // サーバMasterモードを確認する
            int serverMode = ServerModeCheck();
            // ServerModeCheck returns 1 when BRK is found or no local OMM connection can be made,
            // 0 when the connection works but BRK is missing, and -1 never comes from its shown
            // paths.
            switch (serverMode)
            {
                case -1:
                    LogWrite.logWrite("Error", "[Main] ASF950 Local Version Illeagal ... Cannot access PostgreSQL.");
                    System.Windows.MessageBox.Show(ASF900VersionUp.Properties.Resources.dmsg1002, ASF900VersionUp.Properties.Resources.msg00000, MessageBoxButton.OK, MessageBoxImage.Stop);
                    Environment.Exit(0);
                    break;
                case 1: // Master Mode
                    bMasterMode = true;
                    // In master mode the broker is this machine, so the local address and MAC
                    // become the broker values.
                    strBrokerIpAddress = strFaceMatchIpAddress;                     // master mode
                    strBrokerMacAddress = strFaceMatchMacAddress;                   // master mode

                    LogWrite.logWrite("Info", "[Main] ASF950 Master Server IP[" + strFaceMatchIpAddress + "] MAC[" + strFaceMatchMacAddress + "]");
                    break;
                case 0: // Slave Mode
                    // In slave mode the broker address fields keep their empty defaults.
                    bMasterMode = false;

                    LogWrite.logWrite("Info", "[Main] ASF950 Slave Server IP[" + strFaceMatchIpAddress + "] MAC[" + strFaceMatchMacAddress + "]");
                    break;
                default:
                    LogWrite.logWrite("Warn", "[Main] ASF950 Master Server?? IP[" + strFaceMatchIpAddress + "] MAC[" + strFaceMatchMacAddress + "]");
                    // Any other value is logged as a warning and treated as master.
                    bMasterMode = true;
                    break;
            }

            GpuData = new ASF900VersionUp.Utilities.SystemUnit.GpuInfoData();

            // Builds the XAML controls. The page controls used by PasswordPageView and the title
            // line only exist after this call.
            InitializeComponent();

            // The wizard opens on the password page, with step 1 highlighted.
            PasswordPageView();

            LogWrite.logWrite("Info", "[Main] ASF950 GPU board page is displayed.");

            // The title shows the target version name from the version file, or the resource
            // default, followed by the resource word for update.
            ucStartPage.lblMainTitle.Content = UpdateSoftwareName + " " + ASF900VersionUp.Properties.Resources.msg00106; //"更新"

        }

        /// <summary>
        /// メイン画面のデータテーブル初期化
        /// </summary>
        private void MainDataTableInit()
        {
            // Each table is created and then given its columns by its own helper. They are static,
            // so every MainWindow instance shares them.
            installTable = new DataTable();
            InstallStart.Instance.installTableRegist(installTable);

            brkServerInfoTable = new DataTable();
            ServerInfoTable.Instance.serverInfoTableRegist(brkServerInfoTable);
            // The server info tables also get an initial entry from serverInfoTableAdd, right
            // after their columns are set up.
            ServerInfoTable.Instance.serverInfoTableAdd(brkServerInfoTable);

            fmServerInfoTable = new DataTable();
            ServerInfoTable.Instance.serverInfoTableRegist(fmServerInfoTable);
            ServerInfoTable.Instance.serverInfoTableAdd(fmServerInfoTable);

            licTable = new DataTable();
            LicInfoTable.Instance.licTableRegist(licTable);

            licInfoTable = new DataTable();
            LicInfoTable.Instance.licInfoTableRegist(licInfoTable);


        }

        /// <summary>
        /// Defragツール導入済チェック
        /// </summary>
        /// <param name="warnmsg"></param>
        /// <returns></returns>
        private bool CheckDefragInstalled(ref string warnmsg)
        {
            // Returns true only when the program file named in DEFRAG_PROGRAM_PATH exists and,
            // after that program has run, the registry value EulaAccepted under the configured key
            // is 1. Any other outcome returns false with warnmsg set.
            bool bProgFileCheck;

            string sProgFile = Properties.Settings.Default.DEFRAG_PROGRAM_PATH;
            try
            {
                // The existence test comes first. When the file is missing, sProgPath still names
                // its intended parent folder for the message.
                bProgFileCheck = File.Exists(sProgFile);
                // Directory.GetParent throws on an empty or malformed setting, which the outer
                // catch turns into warnmsg = exception text and false.
                string sProgPath = Directory.GetParent(sProgFile).ToString();

                if (bProgFileCheck == false)
                {
                    warnmsg = ASF900VersionUp.Properties.Resources.dmsg00011 ;
                    warnmsg += Environment.NewLine + ASF900VersionUp.Properties.Resources.dmsg00012 ;
                    warnmsg += Environment.NewLine + ASF900VersionUp.Properties.Resources.dmsg00013 ;
                    warnmsg += Environment.NewLine + ASF900VersionUp.Properties.Resources.dmsg00014 + sProgPath + ASF900VersionUp.Properties.Resources.dmsg00016;
                    warnmsg += Environment.NewLine + ASF900VersionUp.Properties.Resources.dmsg00015 ;
                }

                if (bProgFileCheck == true)
                {
                    // Starts the tool and waits for it to exit before the registry is read, so any
                    // value the tool writes is there when it is checked.
                    ProcessControl.Instance.ExtUacProcessStartWait(sProgFile);

                    // Read from HKEY_CURRENT_USER, so the result depends on the user account
                    // running the update.
                    string sRegKey = @"Software\Sysinternals\Contig";
                    string sRegName = "EulaAccepted";
                    //指定のサブキーを読み取り専用で開く
                    try
                    {
                        // OpenSubKey returns null when the key does not exist. GetValue on null
                        // then throws, and the catch reports the same acceptance message as a
                        // wrong value.
                        RegistryKey regkey = Registry.CurrentUser.OpenSubKey(@sRegKey);
                        //キーから値を取得する
                        object res = regkey.GetValue(@sRegName);
                        // A missing value casts as null to int and throws, so only a stored DWORD
                        // of exactly 1 passes.
                        if ((int)res != 0x01)
                        {
                            warnmsg = ASF900VersionUp.Properties.Resources.dmsg00017;
                            warnmsg += Environment.NewLine + ASF900VersionUp.Properties.Resources.dmsg00018;
                            // A wrong or missing acceptance value replaces any earlier text in
                            // warnmsg and turns the result into a failure.
                            bProgFileCheck = false;
                        }
                    }
                    catch (Exception e)
                    {
                        warnmsg = ASF900VersionUp.Properties.Resources.dmsg00017;
                        warnmsg += Environment.NewLine + ASF900VersionUp.Properties.Resources.dmsg00018;
                        bProgFileCheck = false;
                    }
                }
                // At this point true means the file exists and the registry value check passed.
                return bProgFileCheck;
            }
            catch (Exception e)
            {
                // Any exception, such as a bad path in the setting, returns the exception text as
                // the warning.
                warnmsg = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Fills the local address and language fields. Both are read during the constructor's role
        /// switch and later steps.
        /// </summary>
        private void getLocalServerInfo()
        {
            // このサーバ(ローカル接続)のIP/MAC情報取得を取得する
            if (LicenseKeyManage.Instance.getNetworkInfoByPc())
            {
                strFaceMatchIpAddress = LicenseKeyManage.Instance.IPaddressInfo;
                strFaceMatchMacAddress = LicenseKeyManage.Instance.MACaddressInfo;
            }

            // Only the exact culture name ja-JP picks Japanese; other Japanese variants and every
            // other culture give en-us.
            System.Globalization.CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;
            if (ci.Name == "ja-JP")
            {
                strLang = "ja-jp";
            }
            else
            {
                strLang = "en-us";
            }

        }

        //更新開始
        private void AutoUpdateStart()
        {
            // Resets the bar to 0..1000 and the step counter before starting the worker, so a
            // second run starts from zero.
            ucMiddlewarePage.progressBarInstall.Minimum = 0;
            ucMiddlewarePage.progressBarInstall.Maximum = MAX_PROGRESS_BARCNT;
            ucMiddlewarePage.progressBarInstall.Value = 0;
            doingBar = 0;
            // doneLimitBar = 10 means each finished step adds 100, until the step value stops at
            // 900.
            doneLimitBar = STT_PROGRESS_BARCNT;
            // Handlers are attached and WorkerReportsProgress is set before RunWorkerAsync.
            // ReportProgress throws InvalidOperationException when progress reporting is off.
            WorkerUpdate = new BackgroundWorker();
            WorkerUpdate.DoWork += new DoWorkEventHandler(WorkerUpdate_doing);
            WorkerUpdate.ProgressChanged += new ProgressChangedEventHandler(WorkerUpdate_changed);
            WorkerUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(WorkerUpdate_end);
            WorkerUpdate.WorkerReportsProgress = true;
            // Returns at once. The update continues on a thread-pool thread, and WorkerUpdate_end
            // runs when it finishes.
            WorkerUpdate.RunWorkerAsync();

            return;
        }
        /// <summary>
        /// DoWork handler on a thread-pool thread. It must not touch controls directly, so messages
        /// go through doingInformationWrite and the bar goes through ReportProgress.
        /// </summary>
        private void WorkerUpdate_doing(object sender, DoWorkEventArgs e)
        {
            LogWrite.logWrite("Info", "[Main] Program update start.");
            // Shows 10 of 1000 at once, so the bar moves before the first step finishes.
            WorkerUpdate.ReportProgress(STT_PROGRESS_BARCNT);

            // Reset for each run, because programUpdateStart and the step handlers only ever clear
            // it.
            bProgUpdateResult = true;

            /* アップデートパスの登録 */
            programUpdateStart();

            /*スケジューラ占アップデート*/
            if (bProgUpdateResult == true)
            {
                // Task registration and enabling run only after every step succeeded. Their own
                // failures are only logged, and the result stays true.
                schedullerCheckStart();

                // Fills the bar to 1000 only on success. On failure it stays at the last step
                // value, at most 900.
                WorkerUpdate.ReportProgress(MAX_PROGRESS_BARCNT);
                LogWrite.logWrite("Info", "[Main] Program update end.");
            }
            else
            {
                LogWrite.logWrite("Error", "[Main] Program update failed.");
            }
            return;
        }
        /// <summary>
        /// 各アップデート処理(モード別)
        /// </summary>
        private void programUpdateStart()
        {
            //アップデートプログラムパス
            string progpath = "";
            //アップデートモード
            short mode = 0;
            //アップデート用ファイルパス
            string filepath = "";
            //アップデートオプション
            string option = "";
            //処理タイトル
            string title = "";
            //処理サブタイトル
            string subtitle = "";
            //処理開始時画面メッセージ
            string sttmsg = "";
            //処理正常終了時画面メッセージ
            string endmsg = "";
            //処理異常終了時画面メッセージ
            string errmsg = "";

            // Initial install sequence table set
            if (!InstallStart.Instance.installTableSet(installTable, bMasterMode, progpath, ref errmsg))
            {
                // When the sequence table cannot be built, the error text from installTableSet is
                // shown, and no step runs.
                LogWrite.logWrite("Error", "[programUpdateStart] Program update sequence read failed.");
                bProgUpdateResult = false;
                doingInformationWrite(ASF900VersionUp.Properties.Resources.stpMsg02005, string.Empty, errmsg);
                return;
            }


            //アップデートテーブルから、アップデートモード、アップデートヘッダー情報を取得する
            short i = 0;
            // Row i is fetched before bProgUpdateResult is tested, so after a failed step one more
            // row is read but not run, and the loop ends. The loop also ends when installTableGet
            // runs out of rows.
            while (InstallStart.Instance.installTableGet(installTable, i, ref mode, ref filepath, ref option, ref title, ref subtitle, ref sttmsg, ref endmsg, ref errmsg) && bProgUpdateResult)
            {
                /*アップデートモードごとの処理*/
                bProgUpdateResult = eachModeProc(mode, filepath, option, title, subtitle, sttmsg, endmsg, errmsg);
                // Steps run strictly in table order; a step is never retried.
                i++;

            }

        }

        /// <summary>
        /// スケジューラチェック処理
        /// </summary>
        private void schedullerCheckStart()
        {
            string emsg = string.Empty;
            // The retry count for both scheduler calls comes from the TASK_SCH_CHECK_NUM setting.
            // Convert.ToInt16 throws when that text is not a number.
            short sCheckNum = Convert.ToInt16(Properties.Settings.Default.TASK_SCH_CHECK_NUM);
            LogWrite.logWrite("Info", "[schedullerCheckStart]  Scheduller Check start.");

            // スケジュール登録されているかどうかの確認（社内はレジ分岐 masterのみ)
            string[] sRegKeys = Properties.Settings.Default.TASK_SCH_MASTER_REGIST_NAME.Split(',');

            // Master and slave servers read different comma-separated task lists from the
            // settings.
            if (!bMasterMode)
            {
                sRegKeys = Properties.Settings.Default.TASK_SCH_SLAVE_REGIST_NAME.Split(',');
            }

            LogWrite.logWrite("Info", "[schedullerCheckStart]  Scheduller Regist Check start.");
            // Any error text is only logged. This check never changes bProgUpdateResult.
            TaskSchedulerControl.TaskRegistCheck(sRegKeys, sCheckNum, ref emsg);
            if (emsg == string.Empty) LogWrite.logWrite("Info", "[schedullerCheckStart]  Scheduller Regist Check end."); 
            else LogWrite.logWrite("Info", "[schedullerCheckStart]  Scheduller Regist Check end.... emsg[" + emsg + "]");

            // スケジュール有効か
            string sEnableName = Properties.Settings.Default.TASK_SCH_ENABLE_NAME;
            // An empty TASK_SCH_ENABLE_NAME setting skips the enabling call altogether.
            if (sEnableName != "")
            {
                string[] sTaskEnableNames = Properties.Settings.Default.TASK_SCH_ENABLE_NAME.Split(',');
                emsg = string.Empty;
                LogWrite.logWrite("Info", "[schedullerCheckStart]  Scheduller Enable Check start.");

                // emsg was cleared above, so this log line shows only messages from the enable
                // call.
                TaskSchedulerControl.TaskEnable(sTaskEnableNames, sCheckNum, ref emsg);
                if (emsg == string.Empty) LogWrite.logWrite("Info", "[schedullerCheckStart]  Scheduller Enable Check end.");
                else LogWrite.logWrite("Info", "[schedullerCheckStart]  Scheduller Enable Check end.... emsg[" + emsg + "]");
            }

            LogWrite.logWrite("Info", "[schedullerCheckStart]  Scheduller Check end.");

        }

        /// <summary>
        /// Raised on the UI thread that started the worker, so the bar can be set directly.
        /// e.ProgressPercentage carries a raw value from 0 to 1000, not a percent.
        /// </summary>
        private void WorkerUpdate_changed(object sender, ProgressChangedEventArgs e)
        {
            // Values come from doingBarPlus or from the constants 10 and 1000, all inside the
            // bar's 0..1000 range.
            ucMiddlewarePage.progressBarInstall.Value = e.ProgressPercentage;
        }
        /// <summary>
        /// Runs on the UI thread after DoWork returns, so the final bProgUpdateResult is the value
        /// it reads.
        /// </summary>
        private void WorkerUpdate_end(object sender, RunWorkerCompletedEventArgs e)
        {
            if (bProgUpdateResult)
            {
                // On success the closing message is written and the Next button is shown and
                // enabled. After a failure it stays hidden and disabled.
                doingInformationWrite(ASF900VersionUp.Properties.Resources.stpMsg02010, string.Empty, ASF900VersionUp.Properties.Resources.stpMsg02011);
                //画面の進捗メッセージ設定
                this.Dispatcher.Invoke(new messageDelegate(this.nextButtonEnable));
            }
            else
            {
                doingInformationWrite(ASF900VersionUp.Properties.Resources.stpMsg02020, string.Empty, string.Empty);
                //画面の進捗メッセージ設定
                this.Dispatcher.Invoke(new messageDelegate(this.nextButtonDisable));
            }
            return;
        }

        /// <summary>
        /// 各アップデート処理(モード別)
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="path"></param>
        /// <param name="opt"></param>
        /// <param name="title"></param>
        /// <param name="subtitle"></param>
        /// <param name="sttmsg"></param>
        /// <param name="endmsg"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        private bool eachModeProc(short mode, string path, string opt, string title, string subtitle,
                                    string sttmsg, string endmsg, string errmsg)
        {
            // Returns true unless the selected handler fails. Every case writes a start line, then
            // an end or error line, then moves the bar one step.
            bool retResult = true;
            string emsg = "";
            // mode comes from the step row. An unknown mode goes to default, which writes nothing,
            // moves no progress and counts as success.
            switch (mode)
            {
                // Service step: passes only when none of the listed services are running.
                case (short)InstallMode.UPADTE_SUBWIN:
                    //更新の場合
                    //画面の進捗メッセージ設定
                    doingInformationWrite(title, subtitle, sttmsg);

                    // serviceModeProc first reloads the process names from faceProcname.txt, so an
                    // edited file takes effect at this step.
                    if (serviceModeProc(path, opt, title, subtitle))
                    {
                        doingInformationWrite(title, subtitle, endmsg);
                    }

                    else
                    {
                        //進捗メッセージ設定
                        retResult = false;
                        doingInformationWrite(title, subtitle, errmsg);

                    }

                    //画面の進捗表示(右に1つ分進める)
                    WorkerUpdate.ReportProgress(doingBarPlus());
                    // Every case calls ReportProgress after its end or error line, so the bar
                    // moves on failure too.
                    break;

                case (short)InstallMode.UPADTE_SUBWIN2:
                    //更新の場合
                    //画面の進捗メッセージ設定
                    doingInformationWrite(title, subtitle, sttmsg);
                    // Tool step: disables scheduled tasks and kills the config and monitor tools,
                    // then pauses 1 s before the end message on success.
                    if (configModeProc(path, opt, title, subtitle))
                    {
                        Thread.Sleep(1000);

                        doingInformationWrite(title, subtitle, endmsg);
                    }

                    else
                    {
                        //進捗メッセージ設定
                        retResult = false;
                        doingInformationWrite(title, subtitle, errmsg);
                    }
                    //画面の進捗表示(右に1つ分進める)
                    WorkerUpdate.ReportProgress(doingBarPlus());
                    break;
                case (short)InstallMode.UPADTE_PROGRAM:
                    //FMCNT以外はアップデートまたは新規インストールの場合
                    //画面の進捗メッセージ設定
                    doingInformationWrite(title, subtitle, sttmsg);
                    // Program copy step. emsg starts empty, so errmsg from the table is replaced
                    // only when the handler supplied its own text.
                    if (programUpdateModeProc(path, opt, title, subtitle, ref emsg))
                    {
                        doingInformationWrite(title, subtitle, endmsg);
                    }
                    else
                    {
                        retResult = false;
                        // An empty handler message keeps the table's error text for the row.
                        if (emsg != "")
                        {
                            errmsg = emsg;
                        }
                        doingInformationWrite(title, subtitle, errmsg);
                    }
                    //画面の進捗表示(右に1つ分進める)
                    WorkerUpdate.ReportProgress(doingBarPlus());
                    break;
                case (short)InstallMode.UPDATE_SCHEDULER:
                    //FMCNT以外はアップデートまたは新規インストールの場合
                    //画面の進捗メッセージ設定
                    doingInformationWrite(title, subtitle, sttmsg);
                    // Task registration step, run through InstallStart.ProgramInstall with the
                    // row's path and option.
                    if (schedulerModeProc(path, opt, title, subtitle, ref emsg))
                    {
                        doingInformationWrite(title, subtitle, endmsg);
                    }
                    else
                    {
                        retResult = false;
                        if (emsg != "")
                        {
                            errmsg = emsg;
                        }
                        doingInformationWrite(title, subtitle, errmsg);
                    }
                    //画面の進捗表示(右に1つ分進める)
                    WorkerUpdate.ReportProgress(doingBarPlus());
                    break;
                // SQL step. The row's path decides whether the OMM and MM databases or the Broker
                // databases are updated.
                case (short)InstallMode.UPDATE_SQL:
                    //FMCNT以外はアップデートまたは新規インストールの場合
                    //画面の進捗メッセージ設定
                    doingInformationWrite(title, subtitle, sttmsg);
                    if (sqlModeProc(path, opt, title, subtitle, ref emsg))
                    {
                        doingInformationWrite(title, subtitle, endmsg);
                    }
                    else
                    {
                        retResult = false;
                        if (emsg != "")
                        {
                            errmsg = emsg;
                        }
                        doingInformationWrite(title, subtitle, errmsg);
                    }
                    //画面の進捗表示(右に1つ分進める)
                    WorkerUpdate.ReportProgress(doingBarPlus());
                    break;
                // Runs the program named in MDDB_CHECK_PROG and waits for it; mddbModeProc always
                // reports success.
                case (short)InstallMode.REBUILD_MDDB:
                    //MDDBの再構築の場合
                    //画面の進捗メッセージ設定
                    doingInformationWrite(title, subtitle, sttmsg);

                    if (mddbModeProc(path, opt, title, subtitle, ref emsg))
                    {
                        doingInformationWrite(title, subtitle, endmsg);
                    }
                    else
                    {
                        retResult = false;
                        if (emsg != "")
                        {
                            errmsg = emsg;
                        }
                        doingInformationWrite(title, subtitle, errmsg);
                    }
                    //画面の進捗表示(右に1つ分進める)
                    WorkerUpdate.ReportProgress(doingBarPlus());
                    break;

                case (short)InstallMode.REBUILD_RDB:
                    // For RDB rows, path is the table to truncate and opt is the database name.
                    // The subtitle gets the table in brackets, for example "sub" and "t1" give
                    // "sub[t1]".
                    string textinsert = subtitle;
                    if (path != "")
                    {
                        textinsert = textinsert + "[" + path + "]";
                    }
                    //RDBの再構築の場合
                    //画面の進捗メッセージ設定
                    doingInformationWrite(title, textinsert, sttmsg);

                    // rdbModeProc receives (path, opt) as (table, dbname).
                    if (rdbModeProc(path, opt, title, textinsert, ref emsg))
                    {
                        doingInformationWrite(title, textinsert, endmsg);
                    }
                    else
                    {
                        retResult = false;
                        if (emsg != "")
                        {
                            errmsg = emsg;
                        }
                        // The error line uses the plain subtitle, without the bracketed table
                        // name.
                        doingInformationWrite(title, subtitle, errmsg);
                    }
                    //画面の進捗表示(右に1つ分進める)
                    WorkerUpdate.ReportProgress(doingBarPlus());
                    break;
                case (short)InstallMode.REG_AGENT:
                    //FMCNT以外はアップデートまたは新規インストールの場合
                    //画面の進捗メッセージ設定
                    doingInformationWrite(title, subtitle, sttmsg);
                    // Registry step: writes the service kill timeout first, then the
                    // shutdown-without-logon value, and stops at the first failure.
                    if (regModeProc())
                    {
                        doingInformationWrite(title, subtitle, endmsg);
                    }
                    else
                    {
                        retResult = false;
                        doingInformationWrite(title, subtitle, errmsg);
                    }
                    //画面の進捗表示(右に1つ分進める)
                    WorkerUpdate.ReportProgress(doingBarPlus());
                    break;

                case (short)InstallMode.UPDATE_ACTION:
                    //FMCNT以外はアップデートまたは新規インストールの場合
                    //画面の進捗メッセージ設定
                    doingInformationWrite(title, subtitle, sttmsg);
                    // Unlike the other cases, errmsg itself is passed by ref, so any text the
                    // installer sets replaces the table's error text.
                    if (middlewareModeProc(path, opt, title, subtitle, ref errmsg))
                    {
                        doingInformationWrite(title, subtitle, endmsg);
                    }
                    else
                    {
                        retResult = false;
                        doingInformationWrite(title, subtitle, errmsg);
                    }
                    //画面の進捗表示(右に1つ分進める)
                    WorkerUpdate.ReportProgress(doingBarPlus());
                    break;

                default:
                    break;
            }

            return retResult;

        }

        /// <summary>
        /// サービスモードのプロセス
        /// </summary>
        /// <param name="path"></param>
        /// <param name="title"></param>
        /// <param name="subtitle"></param>
        /// <returns></returns>
        private bool serviceModeProc(string path, string opt, string title, string subtitle)
        {
            // Loads the names and sequences from the process file into the fields, then returns
            // true only when none of the first nine names are reported as running.
            bool bretResult = false;


            //サーブプロセス起動チェック(起動中の場合はプロセスリストを作る)
            LogWrite.logWrite("Info", "[serviceModeProc] " + title + " ASF950 Service Active Check start.");
            //サービス動作状態確認
            
            procNameSet();

            // procStatusCheck reads the strProcName values that procNameSet has just refreshed.
            bretResult = procStatusCheck();
            if (bretResult == true)
            {
                LogWrite.logWrite("Info", "[serviceModeProc] " + title + " ASF950 Service Not Active [OK].");
            }
            else
            {
                LogWrite.logWrite("Info", "[serviceModeProc] " + title + " ASF950 Service Active [NG].");
            }

            return bretResult;
        }

        /// <summary>
        /// 停止ファイルからプロセス名と起動停止シーケンスを取得する
        /// </summary>
        private void procNameSet()
        {
            // Reads the process file line by line. Any exception, such as a missing file or a
            // non-numeric sequence line, is logged, and the values already read are kept.
            StreamReader sr = null;
            try
            {
                // sGetStat: 0 reads Key=value lines, 1 collects the start sequence, 2 collects the
                // stop sequence.
                short sGetStat = 0;
                short[] sProcIndTmp = new short[9];
                short[] sProcInd = new short[9];
                short iCountStart = 0;
                short iCountStop = 0;

                // The file is read as UTF-8 from the relative path, so it is found relative to the
                // process's working directory.
                sr = new StreamReader(FACE_PROC_FILE_PATH + FACE_PROC_FILE_NAME, System.Text.Encoding.UTF8);

                // Peek returns -1 at end of stream, which ends the loop after the last line.
                while (sr.Peek() >= 0)
                {
                    string strRe = sr.ReadLine();

                    if (strRe != null)
                    {
                        switch (sGetStat)
                        {
                            case 0:
                                //プロセス選択肢を取得
                                if (strRe.StartsWith(PROC_IND_CTRL + "="))
                                {
                                    // The value after Key= has its quotes removed by quoteDelBuf
                                    // before it is compared.
                                    string ctrlbuf = Utility.Instance.quoteDelBuf(strRe.Substring(PROC_IND_CTRL.Length + 1));
                                    // Only the exact text 1 turns individual control on.
                                    if (ctrlbuf == "1")
                                    {
                                        bIndCtrl = true;
                                    }
                                    else
                                    {
                                        bIndCtrl = false;
                                    }
                                }

                                //プロセス名を取得
                                else if (strRe.StartsWith(PROC1_NAME + "="))
                                {
                                    // Proc1Name= does not match a Proc10Name line, because the
                                    // character after "Proc1" differs, so the order of these
                                    // checks is safe.
                                    strProcName[0] = Utility.Instance.quoteDelBuf(strRe.Substring(PROC1_NAME.Length + 1));
                                }
                                else if (strRe.StartsWith(PROC2_NAME + "="))
                                {
                                    strProcName[1] = Utility.Instance.quoteDelBuf(strRe.Substring(PROC2_NAME.Length + 1));
                                }
                                else if (strRe.StartsWith(PROC3_NAME + "="))
                                {
                                    strProcName[2] = Utility.Instance.quoteDelBuf(strRe.Substring(PROC3_NAME.Length + 1));
                                }
                                else if (strRe.StartsWith(PROC4_NAME + "="))
                                {
                                    strProcName[3] = Utility.Instance.quoteDelBuf(strRe.Substring(PROC4_NAME.Length + 1));
                                }
                                else if (strRe.StartsWith(PROC5_NAME + "="))
                                {
                                    strProcName[4] = Utility.Instance.quoteDelBuf(strRe.Substring(PROC5_NAME.Length + 1));
                                }
                                else if (strRe.StartsWith(PROC6_NAME + "="))
                                {
                                    strProcName[5] = Utility.Instance.quoteDelBuf(strRe.Substring(PROC6_NAME.Length + 1));
                                }
                                else if (strRe.StartsWith(PROC7_NAME + "="))
                                {
                                    strProcName[6] = Utility.Instance.quoteDelBuf(strRe.Substring(PROC7_NAME.Length + 1));
                                }
                                else if (strRe.StartsWith(PROC8_NAME + "="))
                                {
                                    strProcName[7] = Utility.Instance.quoteDelBuf(strRe.Substring(PROC8_NAME.Length + 1));
                                }
                                else if (strRe.StartsWith(PROC9_NAME + "="))
                                {
                                    strProcName[8] = Utility.Instance.quoteDelBuf(strRe.Substring(PROC9_NAME.Length + 1));
                                }
                                else if (strRe.StartsWith(PROC10_NAME + "="))
                                {
                                    strProcName[9] = Utility.Instance.quoteDelBuf(strRe.Substring(PROC10_NAME.Length + 1));
                                }

                                //起動シーケンスを取得
                                else if (strRe.StartsWith(PROC_STARTSEQ_CTRL))
                                {
                                    // The rest of the ProcStartSeq line is ignored; the numbers
                                    // are read from the following lines.
                                    sGetStat = 1;
                                }
                                //停止シーケンスを取得
                                else if (strRe.StartsWith(PROC_STOPSEQ_CTRL))
                                {
                                    sGetStat = 2;
                                }
                                break;

                            case 1://起動シーケンスを取得
                                if (strRe.StartsWith(PROC_SEQEND_CTRL))
                                {
                                    // A block is applied only when exactly nine numbers came
                                    // before END. Any other count leaves iStartSeq as it was.
                                    if (iCountStart == MAX_PROCESS_NUM)
                                    {
                                        short cnt = 0;

                                        foreach (short buf in sProcIndTmp)
                                        {
                                            iStartSeq[cnt] = buf;
                                            cnt++;
                                        }
                                    }
                                    sGetStat = 0;
                                }
                                else
                                {
                                    string sSeq = Utility.Instance.quoteDelBuf(strRe.Substring(0));
                                    // A tenth number before END indexes past the nine-slot buffer
                                    // and throws IndexOutOfRangeException, which ends the read in
                                    // the catch.
                                    sProcIndTmp[iCountStart] = Convert.ToInt16(sSeq);
                                    iCountStart++;
                                }
                                break;

                            case 2://停止シーケンスを取得
                                if (strRe.StartsWith(PROC_SEQEND_CTRL))
                                {
                                    // Same rule for the stop block: exactly nine numbers, or
                                    // iStopSeq keeps its defaults.
                                    if (iCountStop == MAX_PROCESS_NUM)
                                    {
                                        short cnt = 0;

                                        foreach (short buf in sProcInd)
                                        {
                                            iStopSeq[cnt] = buf;
                                            cnt++;
                                        }

                                    }
                                    sGetStat = 0;
                                }
                                else
                                {
                                    string sSeq = Utility.Instance.quoteDelBuf(strRe.Substring(0));
                                    // Each line must parse as a short. Text such as "a" throws
                                    // FormatException and ends the whole read.
                                    sProcInd[iCountStop] = Convert.ToInt16(sSeq);
                                    iCountStop++;
                                }
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and written to the console but not passed back, so
                // serviceModeProc goes on with whatever names are set.
                LogWrite.logWrite("Error", "[procNameSet] ASF950 Process name cannnot find : " + e.Message);
                Console.WriteLine("procNameSet:" + e.Message);
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// サービスの稼動状態チェック
        /// </summary>
        /// <returns></returns>
        private bool procStatusCheck()
        {
            // Checks indices 0 to 8, so the name read from Proc10Name into slot 9 is not checked
            // here.
            for (int i = 0; i < MAX_PROCESS_NUM; i++)
            {
                string sProcName;

                sProcName = strProcName[i];
                // The first service reported as running ends the check with false, and later names
                // are not examined.
                if (ServiceControl.Instance.ServiceStartCheck(sProcName) == (int)Service_Start.run)
                {
                    //アクティブが一つでもある場合は＝後続処理が動いている
                    return false;
                }
            }

            // true means none of the nine checked names were reported as running.
            return true;
        }


        /// <summary>
        /// 設定モードのプロセス
        /// </summary>
        /// <param name="path"></param>
        /// <param name="title"></param>
        /// <param name="subtitle"></param>
        /// <returns></returns>
        private bool configModeProc(string path, string opt, string title, string subtitle)
        {
            // Stops scheduled tasks and kills the config and shutdown monitor tools. It fails only
            // when a Kill throws; a failure to disable tasks is only logged.
            LogWrite.logWrite("Info", "[configModeProc] " + title + " Tool Active Check start.");

            //ツールが稼動していたら強制終了
            LogWrite.logWrite("Info", "[configModeProc] " + title + " TaskScheduller Active Check start");

            //TaskScheduler stop
            string[] sStopProgramName = Properties.Settings.Default.TASK_SCH_DISABLE_NAME.Split(',');
            // The task names and retry count come from settings; the comma-separated
            // TASK_SCH_DISABLE_NAME is split into names.
            short sCheckCount = Convert.ToInt16(Properties.Settings.Default.TASK_SCH_CHECK_NUM);
            string emsg = string.Empty;

            // The result of TaskDisable only chooses the log line, and the method goes on in both
            // cases.
            if (TaskSchedulerControl.TaskDisable(sStopProgramName, sCheckCount, ref emsg))
            {
                LogWrite.logWrite("Info", "[configModeProc] " + title + " TaskScheduller Active Check end [OK]");
            }
            else
            {
                LogWrite.logWrite("Info", "[configModeProc] " + title + " TaskScheduller Active Check error .... " + emsg);
            }
            // GetProcessesByName takes the name without its .exe extension and returns an empty
            // array when nothing matches, so the loop then does nothing.
            Process[] processes = Process.GetProcessesByName(strCofigName);
            // Inside these loops the variable p hides the static field p.
            foreach (Process p in processes)
            {
                try
                {
                    LogWrite.logWrite("Info", "[configModeProc] " + title + " ASF950ConfigTool Active");
                    // Kill returns without waiting for the process to exit.
                    p.Kill();
                    LogWrite.logWrite("Info", "[configModeProc] " + title + " ASF950ConfigTool Killed");

                }
                catch (Exception e)
                {
                    LogWrite.logWrite("Error", "[configModeProc] " + title + " ASF950ConfigTool cannot kill");
                    Console.WriteLine(e.Message);
                    // The first process that cannot be killed ends the step with false, and any
                    // later matches are left running.
                    return false;
                }
            }
            LogWrite.logWrite("Info", "[configModeProc] " + title + " ASF950ConfigTool [OK]");

            //ツールが稼動していたら強制終了
            Process[] sprocesses = Process.GetProcessesByName(strMonitorName);
            foreach (Process p in sprocesses)
            {
                try
                {
                    LogWrite.logWrite("Info", "[configModeProc] " + title + " ASF950ShutdownMonitor Active");
                    p.Kill();
                    LogWrite.logWrite("Info", "[configModeProc] " + title + " ASF950ShutdownMonitor Killed");

                }
                catch (Exception e)
                {
                    LogWrite.logWrite("Error", "[configModeProc] " + title + " ASF950ShutdownMonitor cannot kill");
                    Console.WriteLine(e.Message);
                    return false;
                }
            }
            LogWrite.logWrite("Info", "[configModeProc] " + title + " ASF950ShutdownMonitor [OK]");

            LogWrite.logWrite("Info", "[configModeProc] " + title + " Tool Active Check end.");
            return true;
        }

        /// <summary>
        /// ミドルウェアインストールモードのプロセス
        /// </summary>
        /// <param name="path"></param>
        /// <param name="title"></param>
        /// <param name="subtitle"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        private bool middlewareModeProc(string path, string opt, string title, string subtitle, ref string emsg)
        {
            bool bretResult = false;

            LogWrite.logWrite("Info", "[middlewareModeProc] " + title + " ASF950 Middleware install start.");
            //アクションのみの導入
            string filepath = FileUtility.Instance.CurrentDirectoryGet() + path;
            // The full path is the CurrentDirectoryGet string with the row's path appended. opt is
            // passed as the installer option, and emsg gets the installer's error text.
            bretResult = InstallStart.Instance.ProgramInstall(filepath, opt, ref emsg);
            if (bretResult)
            {
                LogWrite.logWrite("Info", "[middlewareModeProc] " + title + " ASF950 middlewareModeProc install end.");
            }
            else
            {
                LogWrite.logWrite("Info", "[middlewareModeProc] " + title + " ASF950 middlewareModeProc install failed... " + emsg);
            }

            return bretResult;
        }


        /// <summary>
        /// プログラムアップデートの場合(delete & copy)
        /// </summary>
        /// <param name="path"></param>
        /// <param name="title"></param>
        /// <param name="subtitle"></param>
        /// <param name="errmsg"></param>
        /// <returns></returns>
        private bool programUpdateModeProc(string path, string opt, string title, string subtitle, ref string errmsg)
        {
            // Copies the update tree into C:\ASF900 and then empties the configured fvfiles
            // folder. It returns true only when both parts succeed, and both parts are tried even
            // if the copy fails.
            bool bretResult = false;
            string patch_path_opt = "";
            // patch_path_opt stays empty unless bSsl is set, and it then names the SSL overlay
            // folder.
            if (bSsl) patch_path_opt = opt + PATCH_PATH_OPT_SSL;
            string sstember_server_bl_update_path = FileUtility.Instance.CurrentDirectoryGet() + opt;
            // Built in every case, but used only when patch_path_opt is not empty.
            string sStember_Server_bl_ssl_update_path = FileUtility.Instance.CurrentDirectoryGet() + patch_path_opt;
            string new_program_path = PROGRAM_FILE_PATH;

            LogWrite.logWrite("Info", "[programUpdateModeProc] " + title + " ASF950 Update program start.");

            // プログラムのコピー
            bool copyflag = false;
            try
            {
                LogWrite.logWrite("Info", "[programUpdateModeProc] " + title + " ASF950 Update program copy start.");
                // The base files are copied first, so files of the same name in the SSL folder,
                // copied next, replace them.
                FileUtility.Instance.DirectoryCopy(sstember_server_bl_update_path, new_program_path);
                if (patch_path_opt != "")
                {
                    // The SSL overlay is skipped entirely on servers where bSsl is false.
                    FileUtility.Instance.DirectoryCopy(sStember_Server_bl_ssl_update_path, new_program_path);
                }
                LogWrite.logWrite("Info", "[programUpdateModeProc] " + title + " ASF950 Update program copy end.");
                copyflag = true;
            }
            catch (Exception e)
            {

                // The copy error replaces errmsg. The delete error below is appended with " & " to
                // this text.
                errmsg = e.Message;
                LogWrite.logWrite("Info", "[programUpdateModeProc] " + title + " ASF950 Update program copy failed.... " + errmsg);
            }

            // fvfilesフォルダ配下を削除する
            bool deleteflag = false;
            // The delete runs even after a failed copy, so the fvfiles folder is emptied in both
            // cases.
            try
            {
                LogWrite.logWrite("Info", "[programUpdateModeProc] " + title + " ASF950 Fvfiles delete start.");
                string sStember_fvfiles_path = ASF900VersionUp.Properties.Settings.Default.FVILES_PATH;
                DirectoryInfo fvDire = new DirectoryInfo(sStember_fvfiles_path);
                // GetFiles without a search option lists only the top level, so subfolders and
                // their files are kept.
                foreach (FileInfo fvFile in fvDire.GetFiles())
                {
                    fvFile.Delete();
                }

                deleteflag = true;
                LogWrite.logWrite("Info", "[programUpdateModeProc] " + title + " ASF950 Fvfiles delete end.");
            }
            catch (Exception e)
            {
                // Appends to any copy error. After a copy that succeeded with an empty errmsg, the
                // result is " & " followed by the delete error.
                errmsg = errmsg + " & " + e.Message;
                LogWrite.logWrite("Info", "[programUpdateModeProc] " + title + " ASF950 Fvfiles delete failed.... " + e.Message);
            }
            // 上記が両方処理成功
            if (copyflag && deleteflag)
            {
                // Both flags must be set for success. A failed copy alone returns false with
                // errmsg holding only the copy error.
                bretResult = true;
                LogWrite.logWrite("Info", "[programUpdateModeProc] " + title + " ASF950 Update program end");

            }

            return bretResult;
        }


        /// <summary>
        /// schedulerのみ変更する
        /// </summary>
        /// <param name="path"></param>
        /// <param name="title"></param>
        /// <param name="subtitle"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        private bool schedulerModeProc(string path, string opt, string title, string subtitle, ref string emsg)
        {
            bool bretResult = false;

            LogWrite.logWrite("Info", "[schedulerModeProc] " + title + " ASF950 Regist scheduler start.");
            //アクションのみの導入
            string filepath = FileUtility.Instance.CurrentDirectoryGet() + path;
            // Same installer call as middlewareModeProc, used for task registration rows.
            bretResult = InstallStart.Instance.ProgramInstall(filepath, opt, ref emsg);
            if (bretResult)
            {
                LogWrite.logWrite("Info", "[schedulerModeProc] " + title + " ASF950 Regist scheduler end.");
            }
            else
            {
                LogWrite.logWrite("Info", "[schedulerModeProc] " + title + " ASF950 Regist scheduler failed... " + emsg);
            }

            return bretResult;
        }

        /// <summary>
        /// SQLを直接実行するアップデートの場合
        /// </summary>
        /// <param name="path"></param>
        /// <param name="title"></param>
        /// <param name="subtitle"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        private bool sqlModeProc(string path, string opt, string title, string subtitle, ref string emsg)
        {
            bool bretResult = false;

            LogWrite.logWrite("Info", "[sqlModeProc] " + title + " ASF950 SQL execute start.");
            
            // sql execute
            string Ver = "v3";
            // Ver starts as "v3" and is replaced by the second space-separated word of
            // UpdateSoftwareName, in lowercase. For example, "ABC V3.2" gives "v3.2".
            try
            {
                string[] Upvers = UpdateSoftwareName.Split(' ');
                // A name without a space throws IndexOutOfRangeException, and the catch keeps
                // "v3".
                Ver = Upvers[1].ToLower();
            }
            catch (Exception e) 
            {
                LogWrite.logWrite("Info", "[sqlModeProc] " + title + " ASF950 Version NG[" + UpdateSoftwareName + "]");
            }
            // brk_conn is declared outside both branches, so each branch's finally closes it if it
            // was opened.
            NpgsqlConnection brk_conn = null;

            // IndexOf is case-sensitive, so only paths that contain the exact text Broker take the
            // Broker branch.
            if (path.IndexOf("Broker") < 0)
            {
                NpgsqlConnection mm_conn = null;

                try
                {
                    LogWrite.logWrite("Info", "[sqlModeProc] " + title + " OMM SQL execute start.");

                    // step1 . connect database
                    LogWrite.logWrite("Info", "[sqlModeProc] " + title + " OMM SQL Connecting PostgreSQL....");
                    // The OMM connection is stored in brk_conn, so the finally below closes it
                    // together with mm_conn.
                    if (DbConnect.Instance.ConnectPostgre("127.0.0.1", OMM_INFO[0], ref brk_conn))
                    {
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " OMM SQL Connected PostgreSQL.");

                        // update source in omm database
                        if (!updateOMM(brk_conn, out emsg))
                        {
                            LogWrite.logWrite("Error", "[sqlModeProc] " + title + " OMM SQL execute failed... " + emsg);
                            // A failed script returns false at once; the finally still closes the
                            // connections, and MM is not touched.
                            return bretResult;
                        }

                        // バージョンの更新を追加する
                        string sql = "UPDATE parameter_info SET value=@ver WHERE key1='server' AND key2='version';";
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " Versin update start");
                        NpgsqlCommand cmd = new NpgsqlCommand(sql, brk_conn);
                        // The version is sent as a parameter and not spliced into the SQL text.
                        // The UPDATE changes every parameter_info row matching the two keys, and
                        // none if the row is missing.
                        cmd.Parameters.AddWithValue("@ver", Ver);
                        cmd.ExecuteNonQuery();
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " Versin update end");

                        // Antovacuum & 時間の調整 ( Master ServerのみでOK Slaveは触れない)
                        sql = "ALTER TABLE age_and_sex_statistical_info SET (log_autovacuum_min_duration=60000, autovacuum_enabled='true');" + Environment.NewLine +
                              "ALTER TABLE age_and_sex_statistical_info_detail SET (log_autovacuum_min_duration=60000, autovacuum_enabled='true');";
                        // These are two ALTER TABLE statements sent as one command.
                        // log_autovacuum_min_duration is in milliseconds, so 60000 logs autovacuum
                        // runs that take at least 60 s.
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " Auto Vacuum setting start [" + sql + "]");
                        cmd = new NpgsqlCommand(sql, brk_conn);
                        var vals2 = cmd.ExecuteNonQuery();
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " Auto Vacuum setting end[" + sql + "]");

                        //rt_alarm_reservationのvacuumを実行
                        sql = @"VACUUM FULL rt_alarm_reservation;";
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " Auto Vacuum setting start [" + sql + "]");
                        // VACUUM FULL cannot run inside a transaction block, and no transaction is
                        // opened on this connection. It takes an exclusive lock and rewrites the
                        // table.
                        cmd = new NpgsqlCommand(sql, brk_conn);
                        vals2 = cmd.ExecuteNonQuery();
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " Auto Vacuum setting end[" + sql + "]");
                    }
                    else
                    {
                        LogWrite.logWrite("Error", "[sqlModeProc] " + title + " OMM SQL execute failed... Cannnoe Connect PostgreSQL.");
                        return bretResult;
                    }

                    LogWrite.logWrite("Info", "[sqlModeProc] " + title + " OMM SQL execute end.");


                    LogWrite.logWrite("Info", "[sqlModeProc] " + title + " MM SQL execute start.");

                    // step1 . connect database
                    LogWrite.logWrite("Info", "[sqlModeProc] " + title + " MM SQL Connecting PostgreSQL....");
                    // MM is reached only after OMM succeeded completely. A failed MM connect
                    // returns false, with the OMM changes already applied.
                    if (DbConnect.Instance.ConnectPostgre("127.0.0.1", MM_INFO[0], ref mm_conn))
                    {
                        // update source in MM database
                        if (!updateMM(mm_conn, out emsg))
                        {
                            LogWrite.logWrite("Error", "[sqlModeProc] " + title + " MM SQL execute failed... " + emsg);
                            return bretResult;
                        }

                        //regist_work Vacuumを実行
                        var sql3 = @"VACUUM FULL regist_work;";
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " Auto Vacuum setting start [" + sql3 + "]");
                        // Same full vacuum for regist_work, on the MM connection.
                        var cmd3 = new NpgsqlCommand(sql3, mm_conn);
                        cmd3.ExecuteNonQuery();
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " Auto Vacuum setting end[" + sql3 + "]");
                    }
                    else
                    {
                        LogWrite.logWrite("Error", "[sqlModeProc] " + title + " MM SQL execute failed... Cannnoe Connect PostgreSQL.");
                        return bretResult;
                    }
                    // Success needs both databases to have passed every script and command.
                    bretResult = true;
                    LogWrite.logWrite("Info", "[sqlModeProc] " + title + " MM SQL execute end.");


                }
                catch (Exception e)
                {
                    // An exception from any command lands here and is only logged, so the method
                    // returns false.
                    LogWrite.logWrite("Info", "[sqlModeProc] " + title + " OMM/MM SQL execute failed... " + e.Message);
                    
                }
                finally
                {
                    //クローズ
                    if (brk_conn != null) brk_conn.Close();
                    // Both connections are closed on every exit, including the early returns
                    // inside the try.
                    if (mm_conn != null) mm_conn.Close();
                }
            }
            else
            {
                // On a slave server the Broker branch is skipped, and the method returns false for
                // that row.
                if (bMasterMode)
                {
                    NpgsqlConnection brk_ext_conn = null;
                    try
                    {
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " BRK SQL execute start.");

                        // step1 . connect database
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " BRK SQL Connecting PostgreSQL....");
                        // If this connection fails, the block is skipped, and bretResult is still
                        // set to true below.
                        if (DbConnect.Instance.ConnectPostgre("127.0.0.1", BRK_INFO[0], ref brk_conn))
                        {
                            LogWrite.logWrite("Info", "[sqlModeProc] " + title + " BRK SQL Connected PostgreSQL.");

                            // update source in brk database
                            if (!updateBRK(brk_conn, out emsg))
                            {
                                LogWrite.logWrite("Error", "[sqlModeProc] " + title + " BRK SQL execute failed... " + emsg);
                                return bretResult;
                            }

                            // BRK_EXT is updated only when its connection opens; a failed connect
                            // skips it without an error, and the version update still runs.
                            if (DbConnect.Instance.ConnectPostgre("127.0.0.1", BRK_EXT_INFO[0], ref brk_ext_conn))
                            {
                                LogWrite.logWrite("Info", "[sqlModeProc] " + title + " BRK(EXT) SQL Connected PostgreSQL.");
                                if (!updateBRK_EXT(brk_ext_conn, out emsg))
                                {
                                    LogWrite.logWrite("Error", "[sqlModeProc] " + title + " BRK(EXT) SQL execute failed... " + emsg);
                                    return bretResult;
                                }
                            }

                            // バージョンの更新を追加する
                            string sql = "UPDATE parameter_info SET value=@ver WHERE key1='server' AND key2='version';";
                            LogWrite.logWrite("Info", "[sqlModeProc] " + title + " Versin update start");
                            // The version row is written through the BRK connection, not the
                            // BRK_EXT one.
                            NpgsqlCommand cmd = new NpgsqlCommand(sql, brk_conn);
                            cmd.Parameters.AddWithValue("@ver", Ver);
                            cmd.ExecuteNonQuery();
                            LogWrite.logWrite("Info", "[sqlModeProc] " + title + " Versin update end");

                        }

                        // Reached whenever no early return or exception happened in this branch.
                        bretResult = true;
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " BRK SQL execute end.");

                    }
                    catch (Exception e)
                    {
                        LogWrite.logWrite("Info", "[sqlModeProc] " + title + " OMM/MM SQL execute failed... " + e.Message);
                    }
                    finally
                    {
                        if (brk_conn != null) brk_conn.Close();
                        if (brk_ext_conn != null) brk_ext_conn.Close();
                    }
                }
            }

            // false unless a branch reached its success assignment.
            return bretResult;
        } // sqlModeProc

        /// <summary>
        /// Each wrapper pairs a database tuple with the .sql files under its folder and runs them
        /// in turn on the given connection. GetSqlFiles throws when the folder is missing, before
        /// updateDatabase is entered.
        /// </summary>
        public bool updateBRK(NpgsqlConnection conn, out string message)
        {
            return updateDatabase(conn, BRK_INFO, GetSqlFiles(BRK_INFO), out message);
        }

        public bool updateBRK_EXT(NpgsqlConnection conn, out string message)
        {
            return updateDatabase(conn, BRK_EXT_INFO, GetSqlFiles(BRK_EXT_INFO), out message);
        }

        public bool updateMM(NpgsqlConnection conn, out string message)
        {
            return updateDatabase(conn, MM_INFO, GetSqlFiles(MM_INFO), out message);
        }

        public bool updateOMM(NpgsqlConnection conn, out string message)
        {
            return updateDatabase(conn, OMM_INFO, GetSqlFiles(OMM_INFO), out message);
        }

        /// <summary>
        /// Builds the script folder from the application base directory and the database key in
        /// info[0], then lists every .sql file under it, subfolders included.
        /// </summary>
        private string[] GetSqlFiles(string[] info)
        {
            m_CurrentDir = System.AppDomain.CurrentDomain.BaseDirectory;

            string sqlFilePath = m_CurrentDir;
            // The switch reads only element 0. An unknown key falls through to default and uses
            // the OMM folder.
            switch (info[0])
            {
                case @"BRK_EXT":
                    sqlFilePath += BRK_EXT_FILE_PATH;
                    break;
                case "BRK":
                    sqlFilePath += BRK_FILE_PATH;
                    break;
                case "MM":
                    sqlFilePath += MM_FILE_PATH;
                    break;
                // OMM and any unmatched key share the OMM script folder.
                case "OMM":
                default:
                    sqlFilePath += OMM_FILE_PATH;
                    break;
            }

            // SQLファイル一覧取得
            return Directory.GetFiles(sqlFilePath, "*.sql", SearchOption.AllDirectories);
        }

        /// <summary>
        /// Runs each script file as one command, in array order. The first failing script stops the
        /// run and returns its message. Exceptions from reading files or from the connection are
        /// caught and returned as message.
        /// </summary>
        private bool updateDatabase(NpgsqlConnection conn, string[] db_info, string[] sqls, out string message)
        {
            bool bRet = false;
            message = "";

            m_CurrentDir = System.AppDomain.CurrentDomain.BaseDirectory;

            try
            {
                foreach (var sqlFile in sqls)
                {
                    string strSQl = "";
                    string strRet = "";

                    // Scripts are decoded as Shift_JIS. A file saved in another encoding may reach
                    // the server as different text.
                    using (StreamReader sr = new StreamReader(@sqlFile, System.Text.Encoding.GetEncoding("Shift_JIS")))
                    {
                            // The whole file becomes one command text, so a file can hold several
                            // statements.
                            strSQl = sr.ReadToEnd();;
                    }

                    // A failing script stops the update, and its message is returned. A script
                    // that executeSql counts as done is only printed when it has a message.
                    if (!executeSql(strSQl, conn, out strRet))
                    {
                        message = strRet;
                        return bRet;
                    }
                    if (strRet != string.Empty)
                    {
                        Console.WriteLine("SQL[" + strSQl + "] " + strRet);
                    }
                }

                // Set only after every script passed, or counted as passed by executeSql.
                bRet = true;
            }
            catch (NpgsqlException exnpg)
            {
                // NpgsqlException is caught first so its message is kept. Any other exception,
                // such as a missing file, is caught below the same way.
                message = exnpg.Message;
                bRet = false;
            }
            catch (Exception e)
            {
                message = e.Message;
                bRet = false;
            }
            return bRet;

        }

        /// <summary>
        /// Runs one command text without a result set. It returns true on success, or on one
        /// SQLSTATE that counts as passed, and returns the error text in message.
        /// </summary>
        private bool executeSql(string sql, NpgsqlConnection conn, out string message)
        {
            bool ret = false;
            message = "";

            LogWrite.logWrite("Info", "[executeSql] SQL Execute start [" + sql + "]");

            // The command runs on conn with no explicit transaction, so statements that succeed
            // before an error in a multi-statement text may already be applied.
            NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
            try
            {
                // Only NpgsqlException is caught here. Other exceptions propagate to
                // updateDatabase's catch.
                cmd.ExecuteNonQuery();
                
                ret = true;
                LogWrite.logWrite("Info", "[executeSql] SQL Execute end [" + sql + "]");
            }
            catch (NpgsqlException nge)
            {
                message = message + nge.Message;
                LogWrite.logWrite("Error", "[executeSql] SQL Execute failed [" + sql + "]... / " + (nge as PostgresException)?.SqlState + " : " + message);
                // The cast gives null for Npgsql errors that did not come from the server, and
                // those fall through to false.
                switch ((nge as PostgresException)?.SqlState)
                {
                    // This one SQLSTATE is treated as success. The message is still returned, so
                    // updateDatabase prints it next to the script text.
                    case "42710":
                        ret = true;
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// MDDBの再構築の場合(外部プロセスを起動する。処理終了を待つ)
        /// </summary>
        /// <param name="path"></param>
        /// <param name="title"></param>
        /// <param name="subtitle"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        private bool mddbModeProc(string path, string opt, string title, string subtitle, ref string emsg)
        {
            // Starts the program named in MDDB_CHECK_PROG under the current directory with a
            // backslash between them, waits for it, and returns true whatever the program does.
            bool bretResult = false;
            string mddbprog;

            // The setting is joined with an explicit backslash here, while other handlers append
            // their path to the directory string directly.
            mddbprog = FileUtility.Instance.CurrentDirectoryGet() +"\\"+ Properties.Settings.Default.MDDB_CHECK_PROG;
            ProcessControl.Instance.ExtUacProcessStartWait(mddbprog);


            // No exit code or output is checked, so this step always counts as successful.
            bretResult = true;
            return bretResult;
        }

        /// <summary>
        /// mddb_attr.idxから、DBに残っている最小のオブジェクトIDより古いデータを除外する
        /// </summary>
        /// <param name="table"></param>
        /// <param name="dbname"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        private bool attributeIndexFileCheck(string table, string dbname, ref string emsg)
        {
            // Rewrites the index file so that records whose first 4-byte key is below the smallest
            // object_id in the MM database are dropped. The file is split into blocks of up to
            // 1073741824 bytes, each filtered, and the blocks are joined back with a new header.
            bool bretResult = false;

            FileUtility had = FileUtility.Instance;

            // データが無い場合はサイズが0になる
            UInt64 nMinFaceId = 0;
            // DB更新処理
            NpgsqlConnection brk_conn = null;

            try
            {
                // Connects to the MM database on BROKER_IPA. The table and dbname parameters are
                // not used to choose the database.
                if (DbConnect.Instance.ConnectPostgre(Properties.Settings.Default.BROKER_IPA, "MM", ref brk_conn))
                {
                    string mddb_id = string.Empty;
                    string strMinFaceId = string.Empty;

                    // Takes the object_id of the row with the lowest mddb_id; with no rows
                    // nMinFaceId stays 0.
                    string sql = @"SELECT object_id, mddb_id FROM face_md_data_related_info ORDER BY mddb_id ASC LIMIT 1";
                    NpgsqlCommand cmd = new NpgsqlCommand(sql, brk_conn);

                    NpgsqlDataReader dr = cmd.ExecuteReader();
                    // The LIMIT gives at most one row, so the loop body runs at most once.
                    // Convert.ToUInt64 throws on non-numeric text, and the catch returns false.
                    while (dr.Read())
                    {
                        strMinFaceId = dr.GetString(0);
                        mddb_id = dr.GetString(1);
                        // A threshold of 0 removes nothing, because no UInt64 key is below 0.
                        nMinFaceId = Convert.ToUInt64(strMinFaceId);
                    }
                    DbConnect.Instance.ClosePostgre(brk_conn);
                }
                else
                {
                    // A failed connection ends the method before any file is touched.
                    emsg = "face_md_data_Related_info is nothing!!";
                    return bretResult;
                }
            }
            catch (Exception e)
            {
                if (brk_conn != null)
                {
                    DbConnect.Instance.ClosePostgre(brk_conn);
                }
                emsg = e.Message;
                return bretResult;
            }

            // mdfb_attr.idxはここで固定でいい(同じマシン＝DBSS)
            string orgfilepath = PROGRAM_FILE_PATH + "\\mddb\\01_face\\face";
            
            // The index file sits in the directory that parentDirectoryGet gives for the face
            // path.
            string idxOrgfilepath = had.parentDirectoryGet(orgfilepath) + "\\mddb_attr.idx";
            string nowdatetime = DateTime.Now.ToString("yyyyMMddHHmmss");
            string idxPreFilepath = had.parentDirectoryGet(orgfilepath) + "\\mddb_attr_" + nowdatetime + ".idx";
            // File.Copy throws when the timestamped name already exists. This call is outside the
            // try blocks, so such a throw propagates to the caller.
            File.Copy(idxOrgfilepath, idxPreFilepath);

            //ファイル操作処理開始
            Int32 sStat = 0;

            // Multiplying by 256 per byte reads 4 bytes as a little-endian unsigned value. For
            // example, the bytes 05 00 00 00 give 5.
            Int32 headerDataSize = 256;     // 1バイトはスペースが256とれている
            Int32 headerByteSize = 8;       // 実際のデータが4バイトのため、8バイトにしている

            // headdatasize is the record count in the header, currdatasize the count left after
            // filtering, and restdatasize how far the last record stepped past the end of the
            // previous read.
            long headdatasize = 0;
            long currdatasize = 0;
            long restdatasize = 0;

            Int32 reclength = 0;
            long bufpos2 = 0;

            FileStream fsr = null;
            List<string> fns = new List<string>();

            try
            {
                // 計算開始
                using (fsr = new FileStream(idxOrgfilepath, FileMode.Open, FileAccess.Read))
                {
                    // sSize is the number of bytes the last Read returned, sReadSize the number of
                    // those bytes to keep, and sFileCount numbers the block files.
                    int sSize = 0, sReadSize = 0, sFileCount = 0;
                    long fullsize = fsr.Length;
                    // The buffer is reused for every read. The size list below reads ten chunks of
                    // 107374182 bytes plus 4, which is 1073741824 bytes per block file.
                    byte[] sBuffer = new byte[107374182]; 	//102*1024*1024 byte
                    List<int> BufferSize = new List<int>();
                    // Ten full-size reads per block file.
                    for (int f = 0; f < 10; f++)
                    {
                        BufferSize.Add(107374182);
                    }

                    // The final 4-byte read brings each block to exactly 1073741824 bytes.
                    BufferSize.Add(4);

                    // Every pass writes one block file, until all bytes of the original have been
                    // read.
                    while (fullsize > 0)
                    {
                        string table1path = idxOrgfilepath;
                        // Block files are named as the index path followed by 1, 2 and so on, for
                        // example mddb_attr.idx1.
                        string fn = table1path + (++sFileCount).ToString();

                        // Cleared for each new block, so the record walk in each block starts at
                        // the beginning of the first read.
                        restdatasize = 0;
                        using (FileStream fw = new FileStream(fn, FileMode.Create, FileAccess.Write))
                        {
                            // Each entry caps one Read call. Math.Min below also keeps it within
                            // the bytes still left.
                            foreach (int sBufferSize in BufferSize)
                            {
                                // Restarts the record walk where the last record of the previous
                                // read overflowed.
                                bufpos2 = restdatasize;

                                // The cast to int is safe because Math.Min never exceeds
                                // sBufferSize, which fits in an int.
                                sSize = fsr.Read(sBuffer, 0, (int)Math.Min(sBufferSize, fullsize));
                                sReadSize = sSize;

                                // データを1件目まで(8バイトを)コピー
                                if (sStat == 0)
                                {
                                    //1件目のデータをセットする
                                    headdatasize = sBuffer[0] + (sBuffer[1] * headerDataSize) + (sBuffer[2] * headerDataSize * headerDataSize) + (sBuffer[3] * headerDataSize * headerDataSize * headerDataSize);
									// Done once, for the first read of the file. With the header
									// bytes 05 00 00 00 20 00 00 00, the count is 5 and reclength
									// is 32.
									currdatasize = headdatasize;

                                    // DB側とヘッダ情報比較を行う
                                    reclength = sBuffer[4] + (sBuffer[5] * headerDataSize) + (sBuffer[6] * headerDataSize * headerDataSize) + (sBuffer[7] * headerDataSize * headerDataSize * headerDataSize);

                                    // Skips the 8 header bytes so that the record walk starts at
                                    // the first record, and leaves the header out of the bytes to
                                    // keep.
                                    bufpos2 += headerByteSize;
                                    sReadSize -= headerByteSize;

                                    // Marks the header as read, so later reads and blocks do not
                                    // parse it again.
                                    sStat = 1;
                                }
                               
                                // ファイルと比較していく
								UInt64 sCompare;
                                // Steps through the buffer one record at a time, comparing each
                                // record's first 4 bytes, read little-endian, with the threshold.
                                for (; bufpos2 < sBufferSize; bufpos2 = (bufpos2 + reclength))
                                {
                                    // Each record's key is built the same way as the header
                                    // fields.
                                    sCompare = (UInt64)(sBuffer[bufpos2] + (sBuffer[bufpos2 + 1] * headerDataSize) + (sBuffer[bufpos2 + 2] * headerDataSize * headerDataSize) + (sBuffer[bufpos2 + 3] * headerDataSize * headerDataSize * headerDataSize));
                                    if (sCompare < nMinFaceId)
                                    {
                                        // Each record below the threshold lowers the count and
                                        // shrinks the kept bytes by one record length.
                                        currdatasize--; // 件数を1つだけ減らす
                                        sReadSize -= reclength;
                                    }
                                }

                                // コピーされたデータを使用して最後を書き込みを行う
                                if (sReadSize > 0)
                                {
                                    // Writes the last sReadSize bytes of this read. For example,
                                    // with sSize 168, an 8-byte header and 2 dropped 32-byte
                                    // records, sReadSize is 96 and the write starts at offset 72.
                                    fw.Write(sBuffer, sSize - sReadSize, sReadSize);
                                }
                                // How far the record walk went past the bytes just read; it
                                // becomes the start offset of the next read.
                                restdatasize = bufpos2 - sSize;



                                // Counts down the bytes left in the source, so the outer loop ends
                                // when it reaches 0.
                                fullsize -= sSize;

                                // 読込んだデータが終了している場合は最終データサイズを格納
                                if (fullsize == 0) break;
                            }
                        }
                        // Kept in order, so the merge below joins the blocks in the order they
                        // were written.
                        fns.Add(fn); // ブロック数分のテーブルを取得

                    }

                }


                // ファイルマージ
                using (FileStream fw = new FileStream(idxOrgfilepath, FileMode.Create, FileAccess.Write))
                {
                    // Reset so that exactly one new header is written, before the first block's
                    // data.
                    sStat = 0;
                    long fullsize3 = 0;
                    // A second full-size buffer for copying the block files into the rebuilt
                    // index.
                    byte[] sBuffer = new byte[107374182]; 	//102*1024*1024 byte
                    int sSize2 = 0;

                    // FileMode.Create above truncated the original index, so after this point only
                    // the block files and the timestamped copy hold the old data.
                    foreach (string fn in fns)
                    {

                        using (FileStream fr = new FileStream(fn, FileMode.Open, FileAccess.Read))
                        {
                            fullsize3 = fr.Length;

                            while (fullsize3 > 0)
                            {
                                //ファイル結合
                                sSize2 = fr.Read(sBuffer, 0, (int)Math.Min(107374182, fullsize3));
                                // The new header is written before the first chunk of the first
                                // block.
                                if (sStat == 0)
                                {
                                    byte[] cbuf = new byte[1 * 4];
                                    byte[] nbuf = new byte[1 * 4];

                                    // BitConverter uses the machine's byte order, and only the
                                    // first four bytes of each value are written: the filtered
                                    // count, then the record length.
                                    cbuf = BitConverter.GetBytes(currdatasize);
                                    nbuf = BitConverter.GetBytes(reclength);

                                    // The header is written as two 4-byte fields, the same 8-byte
                                    // layout that was parsed from the original.
                                    fw.Write(cbuf, 0, 4);
                                    fw.Write(nbuf, 0, 4);
                                    sStat = 1;
                                }

                                // Chunks are copied as read, so the merged file is the new header
                                // followed by every block file in order.
                                fw.Write(sBuffer, 0, sSize2);
                               
                                fullsize3 -= sSize2;
                            }
                        }

                    }

                }

                // true only after every block was merged. The block files are kept next to the
                // index.
                bretResult = true;

            }
            catch (Exception e)
            {
                emsg = e.Message;
                return bretResult;
            }
            //ファイル操作終了
            return bretResult;
        }

        /// <summary>
        /// Reads the stored server version, the unregister status and the image URI from
        /// parameter_info, and sets bUnreg and bSsl as side effects.
        /// </summary>
        private int versionCheck(string dbname)
        {
            // -1 is returned when the connection fails, and is left in place when the first query
            // throws before the version row is read.
            int iVersionCheck = -1;
            NpgsqlConnection brk_conn = null;
            // Only the part before the first dot is compared. For example, "v2.1.0" gives "v2" and
            // 0, and "v3.0" gives 1.
            string strBackVer = "v2";

            try
            {
                // The constructor passes OMM, so this reads the OMM database on the address in
                // BROKER_IPA.
                if (DbConnect.Instance.ConnectPostgre(Properties.Settings.Default.BROKER_IPA, dbname, ref brk_conn))
                {
                    string mddb_id = string.Empty;
                    string strMinFaceId = string.Empty;

                    //parameter_infoからバージョン情報の取得
                    string sql = @"SELECT value from parameter_info where key1='server' and key2='version';";
                    NpgsqlCommand cmd = new NpgsqlCommand(sql, brk_conn);
                    NpgsqlDataReader dr = cmd.ExecuteReader();
                    // ExecuteReader does not return null, so these blocks always run. An empty
                    // result makes dr[0] throw into the catch. A throw there keeps whatever
                    // iVersionCheck already holds, 1 unless the installed version's first part
                    // is strBackVer, and later flags keep their earlier values.
                    if (dr != null)
                    {
                        iVersionCheck = 1;
                        dr.Read();
                        string str = (string)dr[0];
                        string[] strdiv = str.Split('.');
                        if (strdiv[0] == strBackVer)
                        {
                            iVersionCheck = 0;
                        }
                    }
                    // Each reader is closed before the next command, because a connection allows
                    // only one open reader at a time.
                    dr.Close();

                    // The unregister flag is read from the same parameter_info table.
                    sql = @"SELECT value from parameter_info where key1='request' and key2='unregist_status';";
                    cmd = new NpgsqlCommand(sql, brk_conn);
                    dr = cmd.ExecuteReader();
                    if (dr != null)
                    {
                        dr.Read();
                        string str = (string)dr[0];
                        // Only the exact text 2 clears bUnreg; any other stored value sets it.
                        if (str == "2")
                        {
                            bUnreg = false;
                        }
                        else
                        {
                            bUnreg = true;
                        }
                    }
                    dr.Close();

                    // This URI decides whether SSL overlay files are copied.
                    sql = @"SELECT value from parameter_info where key1='img_save_path' and key2='URI';";
                    cmd = new NpgsqlCommand(sql, brk_conn);
                    dr = cmd.ExecuteReader();
                    if (dr != null)
                    {
                        dr.Read();
                        string str = (string)dr[0];
                        // IndexOf is case-sensitive, so only the lowercase text https anywhere in
                        // the value sets bSsl.
                        int iHit = str.IndexOf("https");
                        if (iHit < 0)
                        {
                            bSsl = false;
                        }
                        else
                        {
                            bSsl = true;
                        }
                    }
                    dr.Close();
                }
                else
                {
                    // A failed connection returns -1, and the constructor then exits.
                    return iVersionCheck;
                }
            }
            catch (Exception e)
            {
                // The connection is closed only on this error path.
                if (brk_conn != null)
                {
                    DbConnect.Instance.ClosePostgre(brk_conn);
                }
                Console.WriteLine(e.Message);
            }

            return iVersionCheck;
        }

        /// <summary>
        /// Decides the server role from the local PostgreSQL instance: 1 when the BRK database is
        /// present or the connection fails, and 0 when connected without finding BRK.
        /// </summary>
        private int ServerModeCheck()
        {
            int iMode = 1; // BRK server is not installed, this is FM mode.

            NpgsqlConnection brk_conn = null;

            // Compared with each datname value, case-sensitively.
            string strDbName = @"BRK";

            try
            {
                //接続
                if (DbConnect.Instance.ConnectPostgre("127.0.0.1", @"OMM", ref brk_conn))
                {
                    //見つからなければ
                    iMode = 0;

                    //pg_databaseからBRKデータベースの有無を確認
                    string sql = @"SELECT * from pg_database;";
                    // pg_database lists every database in the cluster, whichever database the
                    // connection uses.
                    NpgsqlCommand cmd = new NpgsqlCommand(sql, brk_conn);
                    NpgsqlDataReader dr = cmd.ExecuteReader();
                    if (dr != null)
                    {
                        // Reads rows until BRK is found or the rows run out. An exception after
                        // connecting leaves iMode at 0.
                        while (dr.Read())
                        {
                            // The database name is read by column name: since PostgreSQL 12 the first column is oid.
                            if (strDbName == (string)dr["datname"])
                            {
                                // The first match is enough, so reading stops here.
                                iMode = 1;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // The finally still runs on this return, but brk_conn is null here, so nothing
                    // is closed.
                    return iMode;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
            finally
            {
                // The connection is closed on every path after a successful connect.
                if (brk_conn != null)
                {
                    DbConnect.Instance.ClosePostgre(brk_conn);
                }
            }

            return iMode;
        }


        /// <summary>
        /// RDBの再構築の場合
        /// </summary>
        /// <param name="table"></param>
        /// <param name="dbname"></param>
        /// <param name="title"></param>
        /// <param name="subtitle"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        private bool rdbModeProc(string table, string dbname, string title, string subtitle, ref string emsg)
        {
            // Truncates the named table in the named database on BROKER_IPA. An empty table name
            // returns false without touching emsg, so the row's own error text is shown.
            bool bretResult = false;

            // database on broker
            NpgsqlConnection brk_conn = null;

            // eachModeProc passes the row's path as table, so rows without a path count as failed.
            if (table == "")
            {
                return bretResult;
            }
            else
            {
                #region delete database tables version2.2.2
                try
                {
                    //[Broker DataBase] を指すDB接続
                    if (DbConnect.Instance.ConnectPostgre(Properties.Settings.Default.BROKER_IPA, dbname, ref brk_conn))
                    {
                        string sql = string.Empty;
                        string strVal = string.Empty;

                        //トランケートの実行
                        sql = @"TRUNCATE " + table+";";
                        // The table text goes straight into the SQL, so it must be valid TRUNCATE
                        // syntax. A comma list such as "a, b" truncates both tables.
                        NpgsqlCommand cmd = new NpgsqlCommand(sql, brk_conn);
                        cmd.ExecuteNonQuery();

                        // Closed here on success and in the catch on error.
                        DbConnect.Instance.ClosePostgre(brk_conn);
                        bretResult = true;
                    }
                    else
                    {
                        // This text replaces the row's error message when the connection cannot be
                        // opened.
                        emsg = "PostgreSQL cannot connected!!";
                        return bretResult;
                    }
                }
                catch (Exception e)
                {
                    if (brk_conn != null)
                    {
                        DbConnect.Instance.ClosePostgre(brk_conn);
                    }
                    emsg = e.Message;
                    return bretResult;
                }

                return bretResult;
                #endregion
            }
        }


        /// <summary>
        /// システムアップデート登録(regist_system_update_taskに対して)
        /// </summary>
        private bool regModeProc()
        {
            // Both registry writes must succeed. The second one is not tried when the first fails.
            bool retResult = false;
            //シャットダウンの待ち時間
            retResult = shutdownWaitTimeSet();
            // Stops here, so a failed timeout write leaves the logon value unchanged.
            if (retResult == false) return retResult;

            // The result of the second write becomes the step result.
            retResult = shutdownNonLogonDisable();
            return retResult;
        }

        /// <summary>
        /// シャットダウンの待ち時間変更
        /// </summary>
        /// <returns></returns>
        private bool shutdownWaitTimeSet()
        {
            bool retResult = false;
            string emsg = string.Empty;

            // Writes KILL_WAIT_TIME as a string value, through the string overload, under
            // HKLM\SYSTEM\CurrentControlSet\Control.
            retResult = registrySet(@"SYSTEM\CurrentControlSet\Control", "WaitToKillServiceTimeout", Properties.Settings.Default.KILL_WAIT_TIME, ref emsg);
            return retResult;

        }

        /// <summary>
        /// サーバーログオフ中シャットダウン要求許可
        /// </summary>
        /// <returns></returns>
        private bool shutdownNonLogonDisable()
        {
            bool retResult = false;
            string emsg = string.Empty;

            // Writes 0 as a DWORD, through the int overload, to shutdownwithoutlogon under the
            // system policies key.
            retResult = registrySet(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", "shutdownwithoutlogon", 0, ref emsg);
            return retResult;

        }

        /// <summary>
        /// レジストリ値をセットする
        /// </summary>
        /// <param name="regKey"></param>
        /// <param name="regType"></param>
        /// <param name="regData"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        private bool registrySet(string regKey, string regType, string regData, ref string emsg)
        {
            // Writes one string value under HKEY_LOCAL_MACHINE and returns true when it works. Any
            // exception is swallowed, and emsg is left unchanged.
            bool retResult = false;
            RegistryKey regkey = null;

            try
            {
                // CreateSubKey opens the key for writing, or creates it when it does not exist.
                regkey = Registry.LocalMachine.CreateSubKey(regKey);
                // A string argument is stored as a REG_SZ value.
                regkey.SetValue(regType, regData);
                retResult = true;
            }
            catch
            {
            }
            finally
            {
                if (regkey != null)
                {
                    regkey.Close();
                }
            }

            return retResult;
        }
        /// <summary>
        /// レジストリ値をセットする
        /// </summary>
        /// <param name="regKey"></param>
        /// <param name="regType"></param>
        /// <param name="regData"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        private bool registrySet(string regKey, string regType, int regData, ref string emsg)
        {
            // Same as the string overload, but an int argument is stored as a REG_DWORD value.
            bool retResult = false;
            RegistryKey regkey = null;

            try
            {
                regkey = Registry.LocalMachine.CreateSubKey(regKey);
                // Any exception, such as missing rights on HKLM, ends in the empty catch, and
                // false is returned.
                regkey.SetValue(regType, regData);
                retResult = true;
            }
            catch
            {
            }
            finally
            {
                if (regkey != null)
                {
                    regkey.Close();
                }
            }

            return retResult;
        }

        /// <summary>
        /// Called through Dispatcher.Invoke from WorkerUpdate_end; both Visibility and IsEnabled
        /// are set, so the button can be seen and clicked.
        /// </summary>
        private void nextButtonEnable()
        {
            //処理が終わったので次へボタンを表示する
            ucMiddlewarePage.btnNext.Visibility = System.Windows.Visibility.Visible;
            ucMiddlewarePage.btnNext.IsEnabled = true;
        }
        /// <summary>
        /// Hides and disables the Next button after a failed run, so the wizard cannot move on.
        /// </summary>
        private void nextButtonDisable()
        {
            //次へボタンを隠す
            ucMiddlewarePage.btnNext.Visibility = System.Windows.Visibility.Hidden;
            ucMiddlewarePage.btnNext.IsEnabled = false;
        }



        /// <summary>
        /// Advances the step count and turns it into a bar value on 0..1000. With doneLimitBar 10,
        /// the calls give 100, 200 and so on up to 900, and then stay at 900.
        /// </summary>
        private int doingBarPlus()
        {
            doingBar = doingBar + 1;
            if (doingBar >= doneLimitBar)
            {
                doingBar = doneLimitBar - 1;
            }
            // Integer division. For example, doingBar 3 gives 3 * 1000 / 10 = 300.
            return (doingBar * MAX_PROGRESS_BARCNT) / doneLimitBar;
        }


        /// <summary>
        /// 画面にタイトルも含んだ進捗メッセージをセット
        /// </summary>
        /// <param name="mainTitle"></param>
        /// <param name="subTitle"></param>
        /// <param name="msg"></param>
        private void doingInformationWriteMain(string mainTitle, string subTitle, string msg)
        {
            // Sets the same shared fields, but calls the UI method directly, so it must run on the
            // UI thread.
            strAutoInstallMain = mainTitle;
            strAutoInstallSub = subTitle;
            strAutoInstallMessage = msg;
            // No Dispatcher is used here, unlike the three-argument overload below.
            doingInformationWrite();
        }
        private void doingInformationWrite(string mainTitle, string subTitle, string msg)
        {
            // Fields are set first, and the synchronous Invoke below reads them on the UI thread
            // before this method returns.
            strAutoInstallMain = mainTitle;
            strAutoInstallSub = subTitle;
            strAutoInstallMessage = msg;
            // Dispatcher.Invoke blocks the worker until the UI has appended the line, so calls
            // from one thread stay in order.
            this.Dispatcher.Invoke(new messageDelegate(this.doingInformationWrite));
        }

        private void doingInformationWrite()
        {
            // An empty main title clears the whole log box instead of adding a line.
            if (strAutoInstallMain == string.Empty)
            {
                ucMiddlewarePage.tbkDescription.Text = string.Empty;
            }
            else
            {
                // Each call appends one line in the form "[main]: sub --- msg". For example, "A",
                // "" and "done" give "[A]:  --- done".
                ucMiddlewarePage.tbkDescription.Text += "[" + strAutoInstallMain + "]: " + strAutoInstallSub;
                ucMiddlewarePage.tbkDescription.Text += " --- " + strAutoInstallMessage + System.Environment.NewLine;
                // Keeps the newest line in view as lines are added.
                ucMiddlewarePage.tbkDescription.ScrollToEnd();
            }


        }

        /// <summary>
        /// 
        /// </summary>
        private void StartPageView()
        {
            // Shows the frame with step 1 highlighted and the start page, and hides the password
            // and progress pages.
            ucMainPage.Visibility = System.Windows.Visibility.Visible;
            step1DoingDisp();
            ucPasswordPage.Visibility = System.Windows.Visibility.Hidden;
            
            {
                ucStartPage.Visibility = System.Windows.Visibility.Visible;
                ucMiddlewarePage.Visibility = System.Windows.Visibility.Hidden;
            }
        }
        
        /// <summary>
        /// 
        /// </summary>
        private void step1DoingDisp()
        {

            // Highlights step 1, greys step 2 and shows the step 1 description in the main page
            // text.
            ucMainPage.borderStep1.BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0x11, 0x00));
            ucMainPage.borderStep1.Background = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xbb, 0x00));
            ucMainPage.borderStep2.BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0xfd, 0xf6, 0xf6));
            ucMainPage.borderStep2.Background = new SolidColorBrush(Color.FromArgb(0xff, 0x80, 0x80, 0x80));
            ucMainPage.tbkDescription.Text = ASF900VersionUp.Properties.Resources.stpMsg01010;
        }

        /// <summary>
        /// 
        /// </summary>
        private void step2DoingDisp()
        {
            // The reverse of step1DoingDisp: step 2 is highlighted, step 1 is greyed, and the
            // update-start text is shown.
            ucMainPage.borderStep2.BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0x11, 0x00));
            ucMainPage.borderStep2.Background = new SolidColorBrush(Color.FromArgb(0xff, 0xff, 0xbb, 0x00));
            ucMainPage.borderStep1.BorderBrush = new SolidColorBrush(Color.FromArgb(0xff, 0xfd, 0xf6, 0xf6));
            ucMainPage.borderStep1.Background = new SolidColorBrush(Color.FromArgb(0xff, 0x80, 0x80, 0x80));
            ucMainPage.tbkDescription.Text = ASF900VersionUp.Properties.Resources.stpMsg02000;	//アップデートを開始します

        }

        /// <summary>
        /// 
        /// </summary>
        private void PasswordPageView()
        {
            // First page after startup: the frame and password page are shown, and both later
            // pages are hidden.
            ucMainPage.Visibility = System.Windows.Visibility.Visible;
            step1DoingDisp();
            ucPasswordPage.Visibility = System.Windows.Visibility.Visible;

            ucStartPage.Visibility = System.Windows.Visibility.Hidden;
            ucMiddlewarePage.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// 
        /// </summary>
        private void ServerSelectPageView()
        {
            // Shows the start and progress pages together, with the progress page's Next button
            // hidden and disabled.
            ucPasswordPage.Visibility = System.Windows.Visibility.Hidden;
            ucStartPage.Visibility = System.Windows.Visibility.Visible;//hidden to visible
            ucMiddlewarePage.Visibility = System.Windows.Visibility.Visible;//hidden to visible
            //リンクの「→」は隠しておく
            ucMiddlewarePage.btnNext.Visibility = System.Windows.Visibility.Hidden;
            ucMiddlewarePage.btnNext.IsEnabled = false;
        }

        /// <summary>
        /// 
        /// </summary>
        private void UpdatePageView()
        {
            // Moves from the start page to the progress page, with Next hidden until the update
            // finishes successfully.
            ucStartPage.Visibility = System.Windows.Visibility.Hidden;
            ucMiddlewarePage.Visibility = System.Windows.Visibility.Visible;//hidden to visible
            //リンクの「→」は隠しておく
            ucMiddlewarePage.btnNext.Visibility = System.Windows.Visibility.Hidden;
            ucMiddlewarePage.btnNext.IsEnabled = false;
        }


        /// <summary>
        /// ボタンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucBtnPasswordNext_click(object sender, RoutedEventArgs e)
        {
            // posCode gets the value that aek.selpq produced in the constructor.
            posCode = p;
            

            // When the button's text equals the msg00027 resource, it acts as a cancel button and
            // ends the program.
            if ((string)ucPasswordPage.btnNext.Content == ASF900VersionUp.Properties.Resources.msg00027)
            {
                LogWrite.logWrite("Info", "[Main] Click Cancel button.");
                Environment.Exit(0);
            }
            else
            {
                try
                {
                    LogWrite.logWrite("Info", "[Main] Click Next button.");
                    // StartPageView also calls step1DoingDisp, so this earlier call repaints the
                    // same state.
                    step1DoingDisp();
                    StartPageView();
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            }


        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucBtnStep1Next_click(object sender, RoutedEventArgs e)
        {
            // Switches to step 2 and the progress page before the worker starts, so the first
            // progress message has a visible target.
            LogWrite.logWrite("Info", "[Main] Click Next button in step1.");
            step2DoingDisp();
            UpdatePageView();


            // Returns at once; the update runs on the worker, and this handler does not wait for
            // it.
            AutoUpdateStart();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucBtnUpdateEnd_click(object sender, RoutedEventArgs e)
        {
            // OK is the default button. Any other answer, including closing the box, exits without
            // a restart.
            MessageBoxResult result = System.Windows.MessageBox.Show(ASF900VersionUp.Properties.Resources.stpMsg03013 + Environment.NewLine + ASF900VersionUp.Properties.Resources.stpMsg03014, ASF900VersionUp.Properties.Resources.dmsg0020, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk, MessageBoxResult.OK);
            // Only OK leads to RestartPC; any other result ends the program.
            if (result != MessageBoxResult.OK)
            {
                Environment.Exit(0);
            }
            else RestartPC();
            
        }

        private void RestartPC()
        {
            // Impersonation and EnablePrivileges let the WMI call use the caller's token and
            // privileges, which Win32Shutdown needs.
            ConnectionOptions connection = new ConnectionOptions();
            connection.Impersonation = ImpersonationLevel.Impersonate;
            connection.EnablePrivileges = true;

            // Connects to the local root\cimv2 namespace, since no machine name is given.
            ManagementScope scope = new ManagementScope("\\ROOT\\CIMV2", connection);
            scope.Connect();

            // Win32_OperatingSystem normally returns one instance for the local system, and the
            // loop calls the method on each instance returned.
            ObjectQuery query = new ObjectQuery
                ("select * from Win32_OperatingSystem");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher
                (scope, query);

            foreach (ManagementObject o in searcher.Get())
            {
                ManagementBaseObject inParams = o.GetMethodParameters("Win32Shutdown");
                // Flags is set to 2 and Reserved to 0 before InvokeMethod.
                inParams["Flags"] = 2;
                inParams["Reserved"] = 0;
                // The returned parameters are not read, so the result code from Win32Shutdown is
                // not checked.
                ManagementBaseObject outParams = o.InvokeMethod("Win32Shutdown",inParams, null);
                o.Dispose();
            }
            searcher.Dispose();
        }
        //画面メッセージ設定
        private void waitDispOn(string msg)
        {
            // Creates a new wait window each time; the two false arguments are passed to its
            // constructor.
            MessageProc = new ASF900VersionUp.SubWindows.ProcessMessageWindow(msg, false, false);
            // ShowDialog blocks the calling thread until waitDispOff closes the window.
            MessageProc.ShowDialog();
        }

        private void waitDispOffByThread()
        {
            try
            {
                // Used from other threads: Invoke runs waitDispOff on the UI thread that owns the
                // window.
                this.Dispatcher.Invoke(new messageDelegate(this.waitDispOff));
            }
            catch (Exception e)
            {
                Console.WriteLine("waitDispOffByThread: " + e.Message);

            }
        }

        private void waitDispOff()
        {
            try
            {
                // If waitDispOn never ran, MessageProc is null, and the NullReferenceException is
                // caught and written to the console.
                MessageProc.Close();

            }
            catch (Exception e)
            {
                Console.WriteLine("waitDispOff: " + e.Message);
            }
        }

    }
}
