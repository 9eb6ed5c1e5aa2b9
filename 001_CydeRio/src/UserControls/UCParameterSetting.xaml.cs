/*
 * Loads and saves the face-image settings page. SettingPageFaceData fills the page in three steps:
 * it reads five values from a batch XML config file into string fields, probes a local BRK
 * database to decide master mode, and reads the save flag, server addresses and base image path
 * from the local OMM database. The set buttons write the values back. Retention values go to the
 * config file through ConfigFileDataSet, the save flag goes to the BRK database at the broker
 * address, and the image path goes to both databases and to a directory link made by a generated
 * batch file. Editing is gated by a Windows logon dialog, whose success is cached in bLogon and
 * passed on to the main window. SettingPageFaceData must run first, because the save buttons rely
 * on the addresses it reads.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Media;
using System.IO;
using Npgsql;
using System.Windows.Input;
using CydeRio.Utilities.DataBaseUnit;
using CydeRio.Utilities;
using CydeRio.Utilities.SystemUnit;
using CydeRio.Utilities.FileUnit;
using CydeRio.Properties;
using System.Text;

namespace CydeRio.UserControls
{
    /// <summary>
    /// UCParameterSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class UCParameterSetting : UserControl
    {
        #region 定数定義
        /// <summary>
        /// Sub-folder suffixes under the base image folder. Each is appended to that folder
        /// together with DUMMY_FILE, and the directory part is then taken back. For example, a base
        /// of D:\img yields the thumbnail folder under D:\img.
        /// </summary>
        private const string THUMB_PATH         = "/thumbnail";
        private const string ALARM_PATH         = "/alarmHistory";
        private const string MATCHING_PATH      = "/alarm";
        private const string MATCHING_FM_PATH   = "/alarm/FMNode";
        private const string TEMP_PATH          = "/temp";
        /// <summary>
        /// Appended only so that taking the directory part leaves the intended folder; no file of
        /// this name is created or read here.
        /// </summary>
        private const string DUMMY_FILE         = "/tmp.jpg";
        /// <summary>
        /// Fixed absolute path of the batch XML config file that ConfigFileRead and
        /// ConfigFileDataSet work on.
        /// </summary>
        private const string CONF_FILE_NAME     = "C:/ASF900/batch/conf/ext02/batchConfig.xml";
        /// <summary>
        /// Key texts searched for with Contains on each line of the config file. The value is
        /// expected on the very next line, in the form &lt;value&gt;...&lt;/value&gt;. Because this
        /// is a substring match, any line that contains the key text counts as a match.
        /// </summary>
        private const string PRM_RETENTION_DAYS = "faceMdDataRelatedInfoRetentionPeriod";
        private const string PRM_RETENTION_COUNT = "faceMdDataRelatedInfoRetentionNumberr";
        private const string PRM_TIME_DIFFERENCE = "timeDifference";
        private const string PRM_ALARM_RETENTION_DAYS    = "rtAlarmHistoryRetentionPeriod";
        private const string PRM_STATISTICAL_RETENTION_DAYS   = "ageAndSexStatisticalInfoRetentionPeriod";
        #endregion
        /// <summary>
        /// Set to true at the end of the constructor. Handlers that test it therefore ignore
        /// Checked and TextChanged events raised while InitializeComponent builds the XAML.
        /// </summary>
        private bool initWindow = false;
        private bool bMaster = false;
        /// <summary>
        /// Result of the Windows logon dialog. No code here resets it, so once true it stays true
        /// and later edits skip the dialog.
        /// </summary>
        private bool bLogon = false;
        /// <summary>
        /// Server addresses read from the OMM database in SettingPageFaceData. btnFaceDataSet_Click
        /// refuses to run while either is empty, and btnImagePathSet_Click connects to brokerIp.
        /// </summary>
        private string faceMatchingIp = "";
        private string brokerIp = "";
        /// <summary>
        /// Raw text values from the config file, filled by ConfigFileRead and copied into the text
        /// boxes. They are kept as strings and never parsed here.
        /// </summary>
        private string retentionDays = "";
        private string retentionCounts = "";
        private string timeDifference = "";
        private string alarmRetentionDays = "";
        private string statisticalRetentionDays = "";
        /// <summary>
        /// Counts TextChanged events on txtRetentionCount. The first event is let through without
        /// the range check, so only later ones are trimmed.
        /// </summary>
        private int initDisp = 0;
        //顔登録最小数
        private long CNT_MIN = 1;
        /// <summary>
        /// Upper limit for the retention count. On each checked edit where faceMinimalSystem is
        /// "1", it is overwritten from the MINIMAL_PRODUCT_FACEDATA setting, and that value then
        /// stays for later checks.
        /// </summary>
        private long CNT_MAX = 10000000;
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public UCParameterSetting()
        {
            this.InitializeComponent();
            this.initWindow = true;
        }
        /// <summary>
        /// 顔照合設定情報を設定画面に設定します。
        /// </summary>
        public void SettingPageFaceData()
        {
            // Buttons are enabled first. allDisable in the catch below turns them off again if
            // reading the database throws.
            allEnable();
            // ConfigFileRead overwrites a field only when it finds the key. These three therefore
            // start empty for this load, while the alarm and statistical days keep their previous
            // text.
            retentionDays = "";
            retentionCounts = "";
            timeDifference = "";
            // The return value is ignored. Fields whose key was not found simply keep their text
            // when they are copied to the boxes below.
            ConfigFileRead(CONF_FILE_NAME);
            //Broker 接続
            NpgsqlConnection brkConnection = null;
            // A successful connection to a BRK database on this machine is what marks it as
            // master. The connection is used for nothing else and is closed straight away.
            if (DbConnect.Instance.ConnectPostgre("127.0.0.1", "BRK", ref brkConnection, true))
            {
                bMaster = true;
            }
            if (brkConnection != null)
            {
                DbConnect.Instance.ClosePostgre(brkConnection);
            }

            //OMM
            NpgsqlConnection ommConnection = null;
            // Without the local OMM database, the page gets only the config values and an error
            // message; no database value below is filled in.
            if (!DbConnect.Instance.ConnectPostgre("127.0.0.1", "OMM", ref ommConnection, true))
            {
                MessageBox.Show(LangManager.Instance.GetMessage(30020001));
                return;
            }
            // Every read through ommConnection sits in this try, so the finally closes the
            // connection after success, after an early exit and after an exception.
            try
            {
                //照合サーバからの情報取得				
                DbParameterInfo.Instance.brokerIpAddressGet(ommConnection, ref brokerIp);
                DbParameterInfo.Instance.faceMatchIpAddressGet(ommConnection, ref faceMatchingIp);
                //画面設定（保存関連情報）
                if (DbParameterInfo.Instance.faceSaveCheck(ommConnection))
                {
                    // Texts are copied only when On was not already checked, so a repeated call
                    // with On selected leaves both boxes as the user left them. Setting IsChecked
                    // also raises rbtnSaveOn_Checked, which calls retentionEnable a second time.
                    if (rbtnSaveOn.IsChecked == false)
                    {
                        rbtnSaveOn.IsChecked = true;
                        retentionEnable();
                        txtRetentionDays.Text   = retentionDays;            //保存日数
                        txtRetentionCount.Text  = retentionCounts;          //保存件数
                    }
                }
                else
                {
                    // Off hides the retention inputs, but the text boxes keep their old contents.
                    rbtnSaveOff.IsChecked = true;
                    retentionDisable();
                }
                // Alarm and statistical days are shown whatever the save flag is.
                txtAlarmRetentionDays.Text          = alarmRetentionDays;
                txtStatisticalRetentionDays.Text    = statisticalRetentionDays;

                //画面設定（保存画像パス）
                string deFilePath = "";
                // When no save path comes back, every path box keeps its previous text.
                if (DbParameterInfo.Instance.faceSavePathGet(ommConnection, out deFilePath))
                {
                    // The dummy file name is appended so that taking the directory part leaves the
                    // folder itself; with THUMB_PATH added, the result is the thumbnail folder
                    // under the base.
                    txtImagePath.Text = FileUtility.Instance.dirNameGet(deFilePath + DUMMY_FILE);
                    txtFaceDataPath.Text = FileUtility.Instance.dirNameGet(deFilePath + THUMB_PATH + DUMMY_FILE);
                    txtMatchingFmDataPath.Text = FileUtility.Instance.dirNameGet(deFilePath + MATCHING_FM_PATH + DUMMY_FILE);
                    // The matching path box is hidden first and shown again only in master mode.
                    txtMatchingDataPath.Visibility = Visibility.Hidden;
                    if (bMaster)
                    {
                        txtMatchingDataPath.Visibility = Visibility.Visible;
                        txtMatchingDataPath.Text = FileUtility.Instance.dirNameGet(deFilePath + MATCHING_PATH + DUMMY_FILE);
                    }
                    txtAlarmDataPath.Text = FileUtility.Instance.dirNameGet(deFilePath + ALARM_PATH + DUMMY_FILE);
                    txtTempDataPath.Text = FileUtility.Instance.dirNameGet(deFilePath + TEMP_PATH + DUMMY_FILE);
                }
            }
            catch (Exception ex)
            {
                // A failure part way through leaves the page partly filled and the three buttons
                // disabled. The message goes only to the console.
                allDisable();
                Console.WriteLine(ex.Message);
            }
            finally
            {
                if (ommConnection != null)
                {
                    DbConnect.Instance.ClosePostgre(ommConnection);
                }
            }

        }
        /// <summary>
        /// 時差情報から時差Indexに変換を行います
        /// </summary>
        /// <param name="diffTime">時差情報</param>
        /// <returns></returns>
        private int TimeDifferenceConvertToIndex(string diffTime)
        {
            // Maps an hour offset, given as text, to a list index. For example, "-13" gives 0,
            // "-1" gives 12 and "12" gives 25; any text not listed gives -1.
            int ret = -1;

            switch (diffTime)
            {
                case "-13": ret = 0; break;
                case "-12": ret = 1; break;
                case "-11": ret = 2; break;
                case "-10": ret = 3; break;
                case "-9": ret = 4; break;
                case "-8": ret = 5; break;
                case "-7": ret = 6; break;
                case "-6": ret = 7; break;
                case "-5": ret = 8; break;
                case "-4": ret = 9; break;
                case "-3": ret = 10; break;
                case "-2": ret = 11; break;
                case "-1": ret = 12; break;
                case "'0'": ret = 13; break;
                case "1": ret = 14; break;
                case "2": ret = 15; break;
                case "3": ret = 16; break;
                case "4": ret = 17; break;
                case "5": ret = 18; break;
                case "6": ret = 19; break;
                case "7": ret = 20; break;
                case "8": ret = 21; break;
                case "9": ret = 22; break;
                case "10": ret = 23; break;
                case "11": ret = 24; break;
                case "12": ret = 25; break;

            }

            return ret;

        }
        /// <summary>
        /// インポートパラメータを取得する
        /// </summary>
        /// <param name="filePath">コンフィグファイルのパス</param>
        /// <returns></returns>
        private bool ConfigFileRead(string filePath)
        {
            // Scans the config file line by line and returns true only when all five values have
            // been found non-empty, stopping at that point. A missing file or a read error is
            // caught and gives false, and fields set before the error keep their new values.
            bool ret = false;
            string str = "";
            string fileCheckRetentionDays = PRM_RETENTION_DAYS;
            string fileCheckRetentionCount = PRM_RETENTION_COUNT;
            string fileCheckTimeDifference = PRM_TIME_DIFFERENCE;
            string fileCheckAlarmRetentionDays = PRM_ALARM_RETENTION_DAYS;
            string fileCheckStatisticalRetentionDays = PRM_STATISTICAL_RETENTION_DAYS;
            // Splitting "  <value>30</value>" on '<' and '>' gives "  ", "value", "30", "/value"
            // and "", so index 2 holds the value text.
            char[] delimiterChars = { '<', '>' };
            StreamReader sr = null;

            try
            {
                sr = new StreamReader(filePath);
                while ((str = sr.ReadLine()) != null)
                {
                    // The branches are tried in order and only one runs per line. After a match,
                    // the next line is consumed here and so is not itself tested for a key.
                    if (str.Contains(fileCheckRetentionDays))
                    {
                        if ((str = sr.ReadLine()) != null)
                        {
                            // If the line after a key lacks <value>, that value is not set and the
                            // consumed line is not scanned again.
                            if (str.Contains("<value>"))
                            {
                                String[] split = str.Split(delimiterChars);
                                retentionDays = split[2];
                            }
                        }
                    }
                    else if (str.Contains(fileCheckRetentionCount))
                    {
                        if ((str = sr.ReadLine()) != null)
                        {
                            if (str.Contains("<value>"))
                            {
                                String[] split = str.Split(delimiterChars);
                                retentionCounts = split[2];
                            }
                        }
                    }
                    else if (str.Contains(fileCheckTimeDifference))
                    {
                        if ((str = sr.ReadLine()) != null)
                        {
                            if (str.Contains("<value>"))
                            {
                                String[] split = str.Split(delimiterChars);
                                timeDifference = split[2];
                            }
                        }
                    }
                    else if (str.Contains(fileCheckAlarmRetentionDays))
                    {
                        if ((str = sr.ReadLine()) != null)
                        {
                            if (str.Contains("<value>"))
                            {
                                String[] split = str.Split(delimiterChars);
                                alarmRetentionDays = split[2];
                            }
                        }
                    }
                    else if (str.Contains(fileCheckStatisticalRetentionDays))
                    {
                        if ((str = sr.ReadLine()) != null)
                        {
                            if (str.Contains("<value>"))
                            {
                                String[] split = str.Split(delimiterChars);
                                statisticalRetentionDays = split[2];
                            }
                        }
                    }

                    // Checked after every line, so reading stops as soon as the last of the five
                    // values arrives. If a value is empty in the file, this never becomes true and
                    // the whole file is read.
                    if (retentionDays != "" && retentionCounts != "" && timeDifference != "" && alarmRetentionDays != "" && statisticalRetentionDays != "")
                    {
                        ret = true;
                        break;
                    }

                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                if (sr != null)
                {
                    // Closing in finally releases the file even when reading throws, so the write
                    // methods can open it afterwards.
                    sr.Close();
                }
            }
            return ret;

        }
        /// <summary>
        /// Copies the config file next to itself, adding an underscore and a timestamp down to
        /// hundredths of a second to the name, before any rewrite. File.Copy without overwrite
        /// throws if that name already exists; the exception is caught, false is returned, and the
        /// callers then write nothing.
        /// </summary>
        private bool ConfigFileBackup(string filePath)
        {
            bool ret = false;

            DateTime date = DateTime.Now;

            try
            {
                string add = date.ToString("_yyyyMMddHHmmssff");
                string strOutFile = filePath + add;
                System.IO.File.Copy(filePath, strOutFile);
                ret = true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            return ret;

        }
        /// <summary>
        /// 職員画像情報保持の登録処理を行います。
        /// 画像情報保持の入力チェックは、W_UCFacialImageRetentionの、input処理にて実施しております。
        /// </summary>
        /// <param name="filePath">対象コンフィグファイルパス</param>
        /// <param name="days">職員画像保持期間（日）（必須）</param>
        /// <param name="counts">職員画像保持件数（件）（必須）</param>
        /// <returns>処理結果（true：成功、false：失敗）</returns>
        private bool FaceRetentionDataSet(string filePath,string days, string counts)
        {
            // Rewrites the file through configTemp.xml in the same folder. Each line is copied,
            // and the line after the days key or the count key gets its value replaced. The temp
            // file is copied over the original only when both values were replaced. For example,
            // with days "60", "  <value>30</value>" becomes "  <value>60</value>".
            bool ret = false;

            if (ConfigFileBackup(filePath))
            {
                string str = "";
                string fileCheckRetentionDays = PRM_RETENTION_DAYS;
                string fileCheckRetentionCount = PRM_RETENTION_COUNT;
                char[] delimiterChars = { '<', '>' };
                bool retentionUpdate = false;
                bool countsUpdate = false;
                bool fileUpdate = false;
                string tmpFileName = "";
                StreamReader sr = null;
                StreamWriter sw = null;

                try
                {
                    sr = new StreamReader(filePath);
                    // The temp file always has the same name, so each save overwrites the one left
                    // by an earlier save.
                    tmpFileName = FileUtility.Instance.dirNameGet(filePath) + "/configTemp.xml"; ;
                    sw = new StreamWriter(tmpFileName);
                    while ((str = sr.ReadLine()) != null)
                    {
                        if (str.Contains(fileCheckRetentionDays))
                        {
                            sw.WriteLine(str);
                            if ((str = sr.ReadLine()) != null)
                            {
                                if (str.Contains("<value>"))
                                {
                                    String[] split = str.Split(delimiterChars);
                                    split[2] = days;
                                    // Only the first four parts are rejoined, so any text after
                                    // the closing tag on the same line is dropped.
                                    str = split[0] + "<" + split[1] + ">" + split[2] + "<" + split[3] + ">";
                                    sw.WriteLine(str);
                                    retentionUpdate = true;
                                    Console.WriteLine("retentiioinDays[" + retentionDays + " ---> " + days+ "]");
                                }
                                else
                                {
                                    sw.WriteLine(str);
                                }
                            }
                        }
                        else if (str.Contains(fileCheckRetentionCount))
                        {
                            sw.WriteLine(str);
                            if ((str = sr.ReadLine()) != null)
                            {
                                if (str.Contains("<value>"))
                                {
                                    String[] split = str.Split(delimiterChars);
                                    split[2] = counts;
                                    str = split[0] + "<" + split[1] + ">" + split[2] + "<" + split[3] + ">";
                                    sw.WriteLine(str);
                                    countsUpdate = true;
                                    Console.WriteLine("retentionCounts[" + retentionCounts + " ---> " + counts + "]");
                                }
                                else
                                {
                                    sw.WriteLine(str);
                                }
                            }
                        }
                        else
                        {
                            sw.WriteLine(str);
                        }
                    }
                    //バッチサーバの対象パラメータの更新完了か
                    if (retentionUpdate && countsUpdate)
                    {
                        // If either key is missing, the temp file is still written, but the
                        // original is left as it was and false is returned. The backup copy
                        // remains in both cases.
                        fileUpdate = true;
                    }
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
                finally
                {
                    // Both streams are closed before the copy, so the temp file is complete and
                    // the original is no longer held open.
                    if (sr != null)
                    {
                        sr.Close();
                    }
                    if (sw != null)
                    {
                        sw.Close();
                    }
                    //一時ファイルを更新も更新する
                    if (fileUpdate)
                    {
                        //config.xmlを一時ファイルで上書き
                        try
                        {
                            System.IO.File.Copy(tmpFileName, filePath, true);
                            ret = true;
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex.Message);
                        }
                    }

                }
            }
            return ret;
        }
        /// <summary>
        /// Used by the face-data save button. It refuses an empty value before any backup, then
        /// hands both keys to ConfigFileDataSet, which always works on the fixed config path.
        /// </summary>
        private bool FaceRetentionDataSet(string days, string counts)
        {
            if (days == "" || counts == "")
                return false;

            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add(PRM_RETENTION_DAYS, days);
            parms.Add(PRM_RETENTION_COUNT, counts);

            return ConfigFileDataSet(parms);
        }
        /// <summary>
        /// コンフィグファイルに設定ファイルの値を設定を行います。
        /// </summary>
        /// <param name="parms">書き込む値</param>
        /// <returns>処理結果（true：成功、false：失敗）</returns>
        private bool ConfigFileDataSet(Dictionary<string, string> parms)
        {
            // General form of the rewrite. After a backup, one pass through a temp file replaces
            // the value on the line after each key line in parms.
            bool ret = false;          
            string filePath = CONF_FILE_NAME;

            int cntCheck = parms.Count;

            if (ConfigFileBackup(filePath))
            {
                string str = "";
                char[] delimiterChars = { '<', '>' };
                bool dataUpdate = false;

                string tmpFileName = "";
                StreamReader sr = null;
                StreamWriter sw = null;

                try
                {
                    sr = new StreamReader(filePath);
                    tmpFileName = FileUtility.Instance.dirNameGet(filePath) + "/configTemp.xml"; ;
                    sw = new StreamWriter(tmpFileName);
                    // For each line, the keys are tried in dictionary order. The first key found
                    // writes that line and consumes the next one, and the loop then breaks, so no
                    // second key is tried on the same line.
                    while ((str = sr.ReadLine()) != null)
                    {
                        bool bSame = true;
                        bool findElem = false;

                        foreach (KeyValuePair<string, string> kvp in parms)
                        {
                            string key = kvp.Key;
                            string value = kvp.Value;
                      
                            if (str.Contains(key))
                            {
                                findElem = true;
                                sw.WriteLine(str);
                                // The value line is taken from the reader here, so the outer loop
                                // never tests it for keys.
                                if ((str = sr.ReadLine()) != null)
                                {
                                    if (str.Contains("<value>"))
                                    {
                                        String[] split = str.Split(delimiterChars);
                                        string strTmp = split[2];
                                        split[2] = value;
                                        // For example, if the line after the alarm key is "
                                        // <value>90</value>" and the new value is "120", the line
                                        // becomes "    <value>120</value>". The old and new values
                                        // are also logged to the console.
                                        str = split[0] + "<" + split[1] + ">" + split[2] + "<" + split[3] + ">";
                                        sw.WriteLine(str);

                                        Console.WriteLine(key + "[" + strTmp + " ---> " + value + "]");
                                        bSame=false;
                                    }
                                    else
                                    {
                                        sw.WriteLine(str);
                                        // A line after a key that holds no <value> is copied
                                        // unchanged, but bSame still ends the key loop for that
                                        // line.
                                        bSame=false;
                                    }

                                }
                                
                            }
                            //読込み行の値と処理の値が不一致なら抜ける
                            if (!bSame)
                                break;
                        }
                        //更新キーを持たない行なら書き込み
                        if (!findElem)
                        {
                            // Lines that contain none of the keys are copied as they are.
                            sw.WriteLine(str);
                        }
                    }

                    // Set once the whole file has been copied, whether or not any key was found. A
                    // file without the key is therefore still copied back, and the method returns
                    // true.
                    dataUpdate = true;
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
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

                    //一時ファイルを更新も更新する
                    if (dataUpdate)
                    {
                        //config.xmlを一時ファイルで上書き
                        try
                        {
                            // The original is replaced only after both streams are closed. If the
                            // copy fails, the original stays, false is returned, and the backup
                            // and temp files remain on disk.
                            System.IO.File.Copy(tmpFileName, filePath, true);
                            ret = true;
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex.Message);
                        }
                    }

                }
            }
            return ret;
        }

        #region 画面制御
        /// <summary>
        /// Runs when Off becomes checked, whether by the user or by SettingPageFaceData; events
        /// fired while the XAML loads are skipped.
        /// </summary>
        private void rbtnSaveOff_Checked(object sender, RoutedEventArgs e)
        {
            if (!initWindow)
                return;

            retentionDisable();
        }

        /// <summary>
        /// Also runs when SettingPageFaceData or the On label checks this button.
        /// </summary>
        private void rbtnSaveOn_Checked(object sender, RoutedEventArgs e)
        {
            if (!initWindow)
                return;

            retentionEnable();
        }

        /// <summary>
        /// Shows the logon dialog and, on success, calls windowsLogonSet on the application's main
        /// window. It returns the cached bLogon, which stays true once set.
        /// </summary>
        private bool windowsLogonCheck()
        {
            windowsLogon();
            if (bLogon)
            {
                MainWindow mainWin = (MainWindow)Application.Current.MainWindow;
                mainWin.windowsLogonSet();
            }
            return bLogon;
        }

        private void windowsLogon()
        {
            // ShowDialog blocks until the dialog closes. Any non-empty _windowsLogonStatus counts
            // as a logon; an empty one leaves bLogon unchanged.
            CydeRio.SubWindows.WindowsLogon wl = new CydeRio.SubWindows.WindowsLogon();
            wl.ShowDialog();
            string status = wl._windowsLogonStatus;
            if (status != "")
            {
                bLogon = true;
            }

        }

        //顔画像保持サイズ情報
        private void retentionDisable()
        {
            // Hides the days and count inputs, greys the thumbnail path and hides the completion
            // text.
            lblRetentionDays.Visibility = Visibility.Hidden;
            txtRetentionDays.Visibility = Visibility.Hidden;
            lblRetentionCount.Visibility = Visibility.Hidden;
            txtRetentionCount.Visibility = Visibility.Hidden;
            lblFaceDataPath.Foreground = new SolidColorBrush(Colors.Gray);
            txtFaceDataPath.Foreground = new SolidColorBrush(Colors.Gray);
            txtFaceDataReg.Visibility = Visibility.Hidden;
        }
        private void retentionEnable()
        {
            lblRetentionDays.Visibility = Visibility.Visible;
            txtRetentionDays.Visibility = Visibility.Visible;
            lblRetentionCount.Visibility = Visibility.Visible;
            txtRetentionCount.Visibility = Visibility.Visible;
            // Shows the inputs and whitens the thumbnail path. It still hides the completion text,
            // so an earlier success message does not survive a switch.
            lblFaceDataPath.Foreground = new SolidColorBrush(Colors.White);
            txtFaceDataPath.Foreground = new SolidColorBrush(Colors.White);
            txtFaceDataReg.Visibility = Visibility.Hidden;
        }


        //アカウント権限制御
        private void allDisable()
        {
            // Only these three buttons are turned off; the text boxes and the alarm and statistics
            // buttons stay usable.
            btnFaceDataSet.IsEnabled = false;
            btnImagePathSet.IsEnabled = false;
            btnRef.IsEnabled = false;           
        }
        private void allEnable()
        {
            btnFaceDataSet.IsEnabled = true;
            btnImagePathSet.IsEnabled = true;
            btnRef.IsEnabled = true;
        }
        #endregion
        #region ボタンイベント
        private void btnRef_Click(object sender, RoutedEventArgs e)
        {
            if (!initWindow)
                return;

            // An empty result from the folder picker means it was cancelled, and nothing changes.
            string folderName = FileUtility.Instance.openDirectoryNameGet(txtImagePath.Text);
            if (folderName != string.Empty)
            {
                string strMsg = "";
                // A rejected folder leaves every path box as it was.
                if (!selectFolder_Check(folderName, out strMsg))
                {
                    MessageBox.Show(strMsg);
                    return;
                }
                txtImagePath.Text           = folderName;
                // Derived folders are rebuilt from the chosen folder. For example, D:\img gives
                // the directory part of D:\img/alarm/FMNode/tmp.jpg, which is the FMNode folder
                // under D:\img. These boxes only display paths; nothing is saved until the image
                // path button is pressed.
                txtMatchingFmDataPath.Text  = Path.GetDirectoryName(folderName + MATCHING_FM_PATH + DUMMY_FILE);
                if (bMaster)
                {
                    // The matching path is updated only in master mode; otherwise it keeps its old
                    // text and visibility.
                    txtMatchingDataPath.Visibility  = Visibility.Visible;
                    txtMatchingDataPath.Text        = FileUtility.Instance.dirNameGet(folderName + MATCHING_PATH + DUMMY_FILE);
                }
                txtAlarmDataPath.Text   = Path.GetDirectoryName(folderName + ALARM_PATH + DUMMY_FILE);
                txtFaceDataPath.Text    = Path.GetDirectoryName(folderName + THUMB_PATH + DUMMY_FILE);
                txtTempDataPath.Text    = Path.GetDirectoryName(folderName + TEMP_PATH + DUMMY_FILE);
            }
        }
        /// <summary>
        /// フォルダ名の入力チェック処理を行います。
        /// </summary>
        /// <param name="folderName">処理対象のフォルダ名</param>
        /// <param name="msg">エラー時はエラーメッセージを格納</param>
        /// <returns>処理結果（true：正常系、false：異常系）</returns>
        private bool selectFolder_Check(string folderName, out string msg)
        {
            // Checks run in order and stop at the first failure, each leaving its own message in
            // msg.
            bool ret = false;
            msg = string.Empty;

            // フォルダ名の抽出
            string name = Path.GetFileName(folderName);
            // フォルダ名が存在するかのチェック
            if (name == "" )
            {
                // Path.GetFileName returns an empty string for a drive root such as C:\ or a path
                // ending in a separator, so such paths are refused.
                msg = LangManager.Instance.GetMessage(30020204);
                return ret;
            }
            // 絶対パス（ファルパスの最後が"\"ではないこと前提で使用）にファイル名までの相対パスが含まれている場合は、フルパスが全角文字となる。
            // (フルパスのの最後が"\"の場合の処理内容について、正常系未確認）
            Encoding enc = Encoding.GetEncoding(932);
            // Code page 932 stores some characters in one byte and others in two, so the byte
            // count equals the character count only when no character takes two bytes. For
            // example, C:\画像 has 5 characters but 7 bytes and is refused.
            int length = enc.GetByteCount(folderName);
            if (length != folderName.Length)
            {
                msg = LangManager.Instance.GetMessage(30020205);
                return ret;
            }
            // フルパスの最大桁数
            if (folderName.Length > Convert.ToInt16(Settings.Default.SAVE_IMGPAH_MAXLEN))
            {
                // The limit comes from the SAVE_IMGPAH_MAXLEN setting via Convert.ToInt16. The
                // message joins a general text with one built around that limit.
                msg = LangManager.Instance.GetMessage(30020206) + Environment.NewLine + LangManager.Instance.ConvertMessage(30020207, Settings.Default.SAVE_IMGPAH_MAXLEN);
                return ret;
            }

            ret = true;
            return ret;
        }


        private void btnFaceDataSet_Click(object sender, RoutedEventArgs e)
        {
            // Logon is asked for only once; after that, bLogon skips the dialog.
            if (!bLogon)
            {
                if(!windowsLogonCheck())
                {
                    return;
                }
            }
            txtFaceDataReg.Visibility = Visibility.Hidden;
 
            // Both addresses are set by SettingPageFaceData, which must have run and read them
            // before anything can be saved here.
            if (brokerIp == "" || faceMatchingIp =="")
            {
                MessageBox.Show(LangManager.Instance.GetMessage(30020002));
                return;
            }
            //Broker 接続
            NpgsqlConnection ommConnection = null;
            // This connection is to the BRK database at the broker's address, where the save flag
            // is switched.
            if (!DbConnect.Instance.ConnectPostgre(brokerIp, "BRK", ref ommConnection, true))
            {
                MessageBox.Show(LangManager.Instance.GetMessage(30020001));
                return;
            }

            try
            {
                //画面設定（保存関連情報）
                if (rbtnSaveOn.IsChecked == true)
                {
                    // The database flag is switched before the config file is written. If the file
                    // update fails afterwards, the flag stays on and only an error is shown.
                    if (!DbParameterInfo.Instance.faceSaveOn(ommConnection))
                    {
                        MessageBox.Show(LangManager.Instance.GetMessage(30020003));
                        // A return inside the try still runs the finally, so the connection is
                        // closed on every exit.
                        return;
                    }

                    // The box texts are passed as typed. The TextChanged handlers keep them in
                    // range, but an empty box makes FaceRetentionDataSet return false.
                    string days = txtRetentionDays.Text;
                    string counts = txtRetentionCount.Text;
                    //設定ファイル更新 
                    if (!FaceRetentionDataSet(days, counts))
                    {
                        MessageBox.Show(LangManager.Instance.GetMessage(30020102));
                        return;
                    }
                }
                else
                {
                    // Switching off changes only the database flag; the retention values in the
                    // config file stay as they were.
                    if (!DbParameterInfo.Instance.faceSaveOff(ommConnection))
                    {
                        MessageBox.Show(LangManager.Instance.GetMessage(30020003));
                        return;
                    }
                }
                // The completion message appears only when every step above succeeded. An
                // exception is printed to the console and leaves the message hidden.
                txtFaceDataReg.Visibility = Visibility.Visible;
                txtFaceDataReg.Text = LangManager.Instance.GetMessage(30010051);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                if (ommConnection != null)
                {
                    DbConnect.Instance.ClosePostgre(ommConnection);
                }
            }
        }

        /// <summary>
        /// This handler asks for no logon. It updates the local OMM database, then the BRK database
        /// at brokerIp in master mode, then recreates a directory link to the new image folder
        /// under the htdocs folder.
        /// </summary>
        private void btnImagePathSet_Click(object sender, RoutedEventArgs e)
        {
            txtImagePathReg.Visibility = Visibility.Hidden;
            //OMM
            NpgsqlConnection ommConnection = null;
            if (!DbConnect.Instance.ConnectPostgre("127.0.0.1", "OMM", ref ommConnection, true))
            {
                MessageBox.Show(LangManager.Instance.GetMessage(30020001));
                return;
            }

            try
            {
                //非登録者画像パスの更新に伴うPArOMの処理
                string   unregistPath   = "";
                string   unregistUser = "";
                if (DbParameterInfo.Instance.unregistPersonPathGet(ommConnection, ref unregistPath, ref unregistUser))
                {
                    string filename = FileUtility.Instance.fileNameGet(unregistPath);
                    // The unregistered-person image is copied into an unregist subfolder of the
                    // FMNode path shown on screen, keeping its file name, and only if no file of
                    // that name is there yet.
                    string destFilename = txtMatchingFmDataPath.Text + @"\unregist\" + filename;
                    //保存対象のフォルダに非登録者画像が存在しない場合
                    if (!FileUtility.Instance.FileExist(destFilename))
                    {
                        FileUtility.Instance.FileCopy(unregistPath, destFilename, true);
                    }
                    //パス変換して非登録者画像のパスを更新
                    string destFilenameForWindows = destFilename.Replace(@"\", @"/");
                    if (DbParameterInfo.Instance.unregistPersonPathUpdate(ommConnection, destFilenameForWindows, ref unregistUser))
                    {
                    }
                }
                //画像パスの更新
                if (!DbParameterInfo.Instance.faceSavePathUpdate(ommConnection, txtImagePath.Text))
                {
                    // If the main path update fails, nothing further runs: there is no BRK update
                    // and no link.
                    MessageBox.Show(LangManager.Instance.GetMessage(30020202));
                    DbConnect.Instance.ClosePostgre(ommConnection);
                    return;
                }
                // The OMM connection is closed and the variable is reused for BRK, so the finally
                // closes whichever connection is open at the end.
                DbConnect.Instance.ClosePostgre(ommConnection);
                ommConnection = null;
                // This needs brokerIp from SettingPageFaceData. The connection is made even when
                // not in master mode, but only master mode writes through it.
                if (!DbConnect.Instance.ConnectPostgre(brokerIp, "BRK", ref ommConnection, true))
                {
                    MessageBox.Show(LangManager.Instance.GetMessage(30020001) + "(BRK)");
                    return;
                }
                if (bMaster)
                {
                    if (!DbParameterInfo.Instance.faceSavePathBrkUpdate(ommConnection, txtImagePath.Text))
                    {
                        MessageBox.Show(LangManager.Instance.GetMessage(30020202)+"(BRK)");
                    }
                }

                //画像リンクパスの作成
                string strImagePath = txtImagePath.Text;
                // The link name is the last folder of the image path, and the link's parent
                // mirrors the path's other folders. For example, D:\data\images gives dirName
                // "images". Walking up through D:\data to the root, where GetFileName is empty,
                // gives linkDir "\data".
                string dirName = Path.GetFileName(strImagePath);
                string addPath = Path.GetDirectoryName(strImagePath);
                string linkDir = "";
                while (true)
                {
                    string addDirName = Path.GetFileName(addPath);
                    if (string.IsNullOrEmpty(addDirName))
                    { 
                        break; 
                    }
                    linkDir = @"\" + addDirName + linkDir;
                    addPath = Path.GetDirectoryName(addPath);
                }

                string batFile = FileUtility.Instance.CurrentDirectoryGet() + "\\ImageLink.bat";
                // With the example above, this is the htdocs folder plus \data, created first if
                // it is missing.
                string addDirBaseOnPArOM = @"C:\ASF900\htdocs" + linkDir;
               
                if (!FileUtility.Instance.DirectoryCheck(addDirBaseOnPArOM))
                {
                    FileUtility.Instance.DirectoryMake(addDirBaseOnPArOM);
                }
                // The batch file is rewritten each time in the current directory. It removes any
                // existing entry named dirName in that folder, then uses mklink /D to create a
                // directory symbolic link of that name pointing to the image folder. It is started
                // through ProcessControl's ExtUacProcessStart.
                StreamWriter sw = new StreamWriter(batFile, false);
                sw.WriteLine("@echo off");
                sw.WriteLine("cls");
                sw.WriteLine("cd /d %~dp0");
                sw.WriteLine("cd /d \"" + addDirBaseOnPArOM + "\"");
                sw.WriteLine("rmdir \"" + addDirBaseOnPArOM + @"\" + dirName + "\"");
                sw.WriteLine("mklink /D \"" + dirName + "\" \"" + strImagePath + "\"");
                sw.Close();

                ProcessControl.Instance.ExtUacProcessStart(batFile);

                //対象のパスのチェック
                string targetPath = txtImagePath.Text;
                if (targetPath != string.Empty)
                {
                    // Derived folders are refreshed from the saved path, including the matching
                    // path even while its box is hidden.
                    txtMatchingFmDataPath.Text  = Path.GetDirectoryName(targetPath + MATCHING_FM_PATH + DUMMY_FILE);
                    txtMatchingDataPath.Text    = Path.GetDirectoryName(targetPath + MATCHING_PATH + DUMMY_FILE);
                    txtAlarmDataPath.Text       = Path.GetDirectoryName(targetPath + ALARM_PATH + DUMMY_FILE);
                    txtFaceDataPath.Text        = Path.GetDirectoryName(targetPath + THUMB_PATH + DUMMY_FILE);
                    txtTempDataPath.Text        = Path.GetDirectoryName(targetPath + TEMP_PATH + DUMMY_FILE);
                }
                // Shown only after the link step. An exception anywhere above skips it and is
                // printed to the console.
                txtImagePathReg.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            finally
            {
                if (ommConnection != null)
                {
                    DbConnect.Instance.ClosePostgre(ommConnection);
                }
            }
        }



        #endregion

        private void txtImagePath_PreviewDragOver(object sender, DragEventArgs e)
        {
            //ドラッグオーバーでのデータの判定
            if (e.Data.GetDataPresent(DataFormats.FileDrop, true) == true)
            {
                //Dataに含まれるデータがファイルだったらば
                e.Effects = DragDropEffects.Copy;
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            // Marking the preview event as handled keeps the TextBox's own text drag handling from
            // refusing file drops.
            e.Handled = true;
        }


        private void txtImagePath_PreviewDrop(object sender, DragEventArgs e)
        {
            // For data that is not a file drop, the cast gives null and the drop is ignored.
            string[] items = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (items == null)
                return;

            // Only the first dropped item is used. It is not checked with selectFolder_Check.
            string strTarget = (string)items[0];

            // As with the folder picker, only the displayed paths change, and saving still needs
            // the image path button. The matching path box is filled even when hidden.
            txtImagePath.Text           = strTarget;
            txtMatchingFmDataPath.Text  = Path.GetDirectoryName(strTarget + MATCHING_FM_PATH + DUMMY_FILE);
            txtMatchingDataPath.Text    = Path.GetDirectoryName(strTarget + MATCHING_PATH + DUMMY_FILE);
            txtAlarmDataPath.Text       = Path.GetDirectoryName(strTarget + ALARM_PATH + DUMMY_FILE);
            txtFaceDataPath.Text        = Path.GetDirectoryName(strTarget + THUMB_PATH + DUMMY_FILE);
            txtTempDataPath.Text        = Path.GetDirectoryName(strTarget + TEMP_PATH + DUMMY_FILE);

        }

        private void lblRetentionDaysMask_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Once logged on, clicking does nothing. Before that, a click starts the logon dialog
            // and, on success, focuses the days box.
            if (bLogon)
            {
                return;
            }
            if(windowsLogonCheck())
            {
                txtRetentionDays.Focus();
            }
        }

        private void lblRetentionCountMask_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Works like the days mask but calls windowsLogon directly, and focuses the box before
            // informing the main window.
            if (!bLogon)
            {
                windowsLogon();
                if (bLogon)
                {
                    txtRetentionCount.Focus();
                    MainWindow mainWin = (MainWindow)Application.Current.MainWindow;
                    mainWin.windowsLogonSet();
                }
            }
        }

        private void lblSaveOn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!bLogon)
            {
                windowsLogon();
                if (bLogon)
                {
                    // After logon, selecting On here raises rbtnSaveOn_Checked, which shows the
                    // retention inputs.
                    rbtnSaveOn.IsChecked = true;
                    rbtnSaveOff.IsChecked = false;
                    MainWindow mainWin = (MainWindow)Application.Current.MainWindow;
                    mainWin.windowsLogonSet();
                }
            }
        }

        private void lblSaveOff_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!bLogon)
            {
                windowsLogon();
                if (bLogon)
                {
                    // Selecting Off here raises rbtnSaveOff_Checked, which hides the retention
                    // inputs.
                    rbtnSaveOn.IsChecked = false;
                    rbtnSaveOff.IsChecked = true;
                    MainWindow mainWin = (MainWindow)Application.Current.MainWindow;
                    mainWin.windowsLogonSet();
                }
            }
        }

        private void txtRetentionDays_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Keeps the days between 1 and 366 by dropping the last character after each bad edit.
            // For example, typing 7 after 36 gives 367, which fails, so the text goes back to 36.
            // Setting Text raises this handler again, and this time the value is valid.
            bool valid = true;
            long val = 0;
            if (txtRetentionDays.Text.Length > 0)
            {
                // Text that does not parse as a number, such as a letter or a pasted string, is
                // treated as invalid and handled by the branch below.
                if (!long.TryParse(txtRetentionDays.Text, out val))
                    valid = false;
                // A failed parse leaves val at 0, so such text is caught by this range test too.
                if (1 > val || 366 < val)
                {
                    valid = false;
                }
                if (!valid)
                {
                    try
                    {
                        int inx = txtRetentionDays.CaretIndex;
                        inx--;
                        // The last character is removed wherever the caret was, and the caret
                        // moves one place left. If the result is empty, the length check stops any
                        // further trimming.
                        txtRetentionDays.Text = txtRetentionDays.Text.Substring(0, txtRetentionDays.Text.Length - 1);
                        txtRetentionDays.CaretIndex = inx;
                    }
                    catch (Exception ex)
                    {
                        // Errors from trimming or placing the caret are shown in a warning box
                        // rather than thrown.
                        string caption;
                        caption = LangManager.Instance.GetMessage(10011003);
                        MessageBox.Show(ex.Message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
         }

        private void txtRetentionCount_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The first TextChanged raised after the control is created is let through unchecked;
            // every later one is range-checked.
            if (initDisp == 0)
            {
                initDisp = 1;
            }
            else
            {
                bool valid = true;
                long val = 0;
                if (txtRetentionCount.Text.Length > 0)
                {
                    if (!long.TryParse(txtRetentionCount.Text, out val))
                        valid = false;
                    // When faceMinimalSystem is "1", the upper limit comes from
                    // MINIMAL_PRODUCT_FACEDATA instead of ten million. For example, with a setting
                    // of 500, typing 501 is trimmed back to 50.
                    if (MainWindow.faceMinimalSystem == "1")
                    {
                        Int64.TryParse(Settings.Default.MINIMAL_PRODUCT_FACEDATA, out CNT_MAX);
                    }
                    if (CNT_MIN > val || CNT_MAX < val)
                    {
                        valid = false;
                    }
                    if (!valid)
                    {
                        try
                        {
                            int inx = txtRetentionCount.CaretIndex;
                            inx--;
                            txtRetentionCount.Text = txtRetentionCount.Text.Substring(0, txtRetentionCount.Text.Length - 1);
                            txtRetentionCount.CaretIndex = inx;
                        }
                        catch (Exception ex)
                        {
                            string caption;
                            caption = LangManager.Instance.GetMessage(10011003);
                            MessageBox.Show(ex.Message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the six labels whose click handlers start the logon, so the save choice and the
        /// four retention inputs can be used directly.
        /// </summary>
        public void windowsLogonSet()
        {
            lblSaveOn.Visibility = Visibility.Hidden;
            lblSaveOff.Visibility = Visibility.Hidden;
            lblRetentionDaysMask.Visibility = Visibility.Hidden;
            lblRetentionCountMask.Visibility = Visibility.Hidden;
            lblAlarmRetentionDaysMask.Visibility = Visibility.Hidden;
            lblStatisticalRetentionDaysMask.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Shows the same six labels again, so edits go through their logon handlers; bLogon itself
        /// is not cleared here.
        /// </summary>
        public void windowsLogonReset()
        {
            lblAlarmRetentionDaysMask.Visibility = Visibility.Visible;
            lblStatisticalRetentionDaysMask.Visibility = Visibility.Visible;
            lblSaveOn.Visibility = Visibility.Visible;
            lblSaveOff.Visibility = Visibility.Visible;
            lblRetentionDaysMask.Visibility = Visibility.Visible;
            lblRetentionCountMask.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Saves the alarm-history days to the config file after logon; no database is touched.
        /// </summary>
        private void btnFaceAlarmDataSet_Click(object sender, RoutedEventArgs e)
        {
            if (!bLogon)
            {
                if (!windowsLogonCheck())
                {
                    return;
                }
            }
            txtFaceAlarmDataReg.Visibility = Visibility.Hidden;
            //画面項目の取得
            string days = txtAlarmRetentionDays.Text;
            //設定ファイル更新 
            if (!FaceAlarmRetentionDataSet(days))
            {
                // The same message is used for an empty box and for a failed file update.
                MessageBox.Show(LangManager.Instance.GetMessage(30020103));
                return;
            }
            txtFaceAlarmDataReg.Visibility = Visibility.Visible;
            txtFaceAlarmDataReg.Text = LangManager.Instance.GetMessage(30010051);
        }

        /// <summary>
        /// Wraps the single alarm key for ConfigFileDataSet. An empty value returns false before
        /// any backup is made.
        /// </summary>
        private bool FaceAlarmRetentionDataSet(string days)
        {
            if (days == "")
                return false;

            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add(PRM_ALARM_RETENTION_DAYS, days);

            return ConfigFileDataSet(parms);     
        }

        private void txtAlarmRetentionDays_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Applies the same 1 to 366 range and trimming as the retention days box, but is
            // skipped while the XAML loads.
            if (!initWindow)
                return;

            bool valid = true;
            long val = 0;
            if (txtAlarmRetentionDays.Text.Length > 0)
            {
                if (!long.TryParse(txtAlarmRetentionDays.Text, out val))
                    valid = false;
                if (1 > val || 366 < val)
                {
                    valid = false;
                }
                if (!valid)
                {
                    try
                    {
                        int inx = txtAlarmRetentionDays.CaretIndex;
                        inx--;
                        txtAlarmRetentionDays.Text = txtAlarmRetentionDays.Text.Substring(0, txtAlarmRetentionDays.Text.Length - 1);
                        txtAlarmRetentionDays.CaretIndex = inx;
                    }
                    catch (Exception ex)
                    {
                        string caption;
                        caption = LangManager.Instance.GetMessage(10011003);
                        MessageBox.Show(ex.Message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
        }
        /// <summary>
        /// Before logon, this label stands in for the button: a successful logon runs the same save
        /// at once. After logon, it does nothing.
        /// </summary>
        private void lblFaceAlarmDataSet_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!bLogon)
            {
                if (windowsLogonCheck())
                {
                    btnFaceAlarmDataSet_Click(sender,e);
                }
            }
        }

        /// <summary>
        /// Focuses the alarm days box after a successful logon; once logged on, clicking does
        /// nothing.
        /// </summary>
        private void lblAlarmRetentionDaysMask_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!bLogon)
            {
                if (windowsLogonCheck())
                {
                    txtAlarmRetentionDays.Focus();
                }
            }
        }

        /// <summary>
        /// Saves the statistics retention days the same way as the alarm days, under its own key
        /// and with the same failure message.
        /// </summary>
        private void btnStatisticalDataSet_Click(object sender, RoutedEventArgs e)
        {
            if (!bLogon)
            {
                if (!windowsLogonCheck())
                {
                    return;
                }
            }
            txtStatisticalDataReg.Visibility = Visibility.Hidden;
            //画面項目の取得
            string days = txtStatisticalRetentionDays.Text;
            //設定ファイル更新 
            if (!StatisticalRetentionDataSet(days))
            {
                MessageBox.Show(LangManager.Instance.GetMessage(30020103));
                return;
            }
            txtStatisticalDataReg.Visibility = Visibility.Visible;
            txtStatisticalDataReg.Text = LangManager.Instance.GetMessage(30010051);
        }

        /// <summary>
        /// An empty value returns false before the backup, so no file is touched.
        /// </summary>
        private bool StatisticalRetentionDataSet(string days)
        {
            if (days == "")
                return false;

            Dictionary<string, string> parms = new Dictionary<string, string>();
            parms.Add(PRM_STATISTICAL_RETENTION_DAYS, days);

            return ConfigFileDataSet(parms);
        }

        /// <summary>
        /// Applies the same load-time skip, range and trimming as the alarm days box.
        /// </summary>
        private void txtStatisticalRetentionDays_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!initWindow)
                return;

            bool valid = true;
            long val = 0;
            if (txtStatisticalRetentionDays.Text.Length > 0)
            {
                if (!long.TryParse(txtStatisticalRetentionDays.Text, out val))
                    valid = false;
                if (1 > val || 366 < val)
                {
                    valid = false;
                }
                if (!valid)
                {
                    try
                    {
                        int inx = txtStatisticalRetentionDays.CaretIndex;
                        inx--;
                        txtStatisticalRetentionDays.Text = txtStatisticalRetentionDays.Text.Substring(0, txtStatisticalRetentionDays.Text.Length - 1);
                        txtStatisticalRetentionDays.CaretIndex = inx;
                    }
                    catch (Exception ex)
                    {
                        string caption;
                        caption = LangManager.Instance.GetMessage(10011003);
                        MessageBox.Show(ex.Message, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
            }
        }
        /// <summary>
        /// As with the alarm label, a successful logon runs the statistics save straight away.
        /// </summary>
        private void lblStatisticalDataSet_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!bLogon)
            {
                if (windowsLogonCheck())
                {
                    btnStatisticalDataSet_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// Focuses the statistics days box after a successful logon.
        /// </summary>
        private void lblStatisticalRetentionDaysMask_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!bLogon)
            {
                if (windowsLogonCheck())
                {
                    txtStatisticalRetentionDays.Focus();
                }
            }
        }
    }
}
