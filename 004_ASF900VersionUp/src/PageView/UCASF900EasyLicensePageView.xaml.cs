/*
 * Provides the license registration page: the user types a four-part registration key, it is
 * checked through the LicenseKeyManage singleton, and pending keys are kept in two tables shared
 * on MainWindow. licTable holds dashed keys for the list view, and licInfoTable holds undashed
 * keys plus the values that are written to the database. The constructor loads the model codes,
 * shows the MPRID built from the PC's MAC address, loads activated licenses from the local
 * PostgreSQL "OMM" database and sets the PPS service start mode. Add, Modify and Delete edit both
 * tables in step. Register runs combination checks, fills licInfoTable through RegistLicense,
 * inserts the rows marked 2 into license_info and then marks every list row activated.
 */
using CydeRio.Utilities.CommonUnit;
using ASF900VersionUp.Utilities.DataBaseUnit;
using ASF900VersionUp.Utilities.DataTableUnit;
using ASF900VersionUp.Utilities.KMSUnit;
using ASF900VersionUp.Utilities.SystemUnit;
using CydeRio.Utilities.KMSUnit;
using CydeRio.Utilities.SystemUnit;
using Npgsql;
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ASF900VersionUp.PageView
{
    /// <summary>
    /// UCASF900EasyLicensePageView.xaml の相互作用ロジック
    /// </summary>
    public partial class UCASF900EasyLicensePageView : UserControl
    {
        #region メンバ定数

        // 稼動しているサーバーのIPアドレス
        private const string LOCAL_IP_ADDR = "127.0.0.1";
        // ローカルライセンスファイルのオリジナルパス
        private const string LIC_LOCAL_FILE_PATH = "./";
        // ローカルライセンスファイル名
        private const string LIC_LOCAL_FILE_NAME = "iproasf";
        // 標準接続可能台数
        private const int CAMERA_STD_MAXNUM = 4;
        // オプション接続可能台数
        private const int CAMERA_OPT_MAXNUM = 16;
        // ライセンスの有効期限に期限なしを設定した場合の日付
        private const string strNoLimitDate = "2030-12-31 23:59:00";
        // 仕向け地コード
        private const string LIC_DST_CODE = "06";
        // 型番コード
        private const string LIC_ASF900 = "0801";
        /// <summary>
        /// The destination code and these model codes are copied into the ModelCode fields by
        /// GetLicenseInformation and are passed in this same order to getModelCodeCopy, so a change
        /// to a code or to the order must be made in both places.
        /// </summary>
        private const string LIC_ASFE901 = "0811";
        private const string LIC_ASFE904 = "0812";
        private const string LIC_ASMF900 = "9999";  // 再生専用
        private const string LIC_ASF900W = "0802";
        private const string LIC_ASFE901W = "0813";
        private const string LIC_ASFE904W = "0814";
        private const string LIC_ASFE9000 = "0831";
        private const string LIC_ASFE9001 = "0832";
        private const string LIC_ASFE9005 = "0833";
        private const string LIC_ASFE9010 = "0834";
        private const string LIC_ASFE9150 = "0835";
        private const string LIC_ASFE9000W = "0821";
        private const string LIC_ASFE9001W = "0822";
        private const string LIC_ASFE9005W = "0823";
        private const string LIC_ASFE9010W = "0824";
        private const string LIC_ASFE9150W = "0825";
        private const string LIC_ASF950 = "0803";
        private const string LIC_ASF950W = "0804";
        private const string LIC_ASF950CH = "0805";
        private const string LIC_ASF950R = "0806";
        private const string LIC_ASFE950UGW = "0807";
        private const string LIC_ASFE951 = "0815";
        private const string LIC_ASFE951W = "0816";
        // ライセンス状態
        private string LIC_ACTIVATED = "Activated";                     // ライセンス アクティベーション済み
        // レジストレーションNo
        private string _RegistrationNo = null;


        #endregion メンバ定数

        #region メンバ変数
        // デバッグ切替 ：true デバッグ中／false はデバッグ以外
        private bool DBG_PAGEDSP = MainWindow.DBG_PAGEDSP;

        /// <summary>
        /// Set by licenseRegKeyCheck from CheckRegistKeyIntegrity when a key passes, then written
        /// into the ModelName column by Add and Modify; it keeps the last validated key's model
        /// until the next successful check.
        /// </summary>
        private string ModelName;

        #region モデル名
        /// <summary>
        /// Assigned from the matching LIC_ constants in GetLicenseInformation.
        /// </summary>
        private string ModelCodeAsf900 = string.Empty;
        private string ModelCodeAsfe901 = string.Empty;
        private string ModelCodeAsfe904 = string.Empty;
        private string ModelCodeAsmf900 = string.Empty;
        private string ModelCodeAsf900W = string.Empty;
        private string ModelCodeAsfe901W = string.Empty;
        private string ModelCodeAsfe904W = string.Empty;
        private string ModelCodeAsfe9000 = string.Empty;
        private string ModelCodeAsfe9001 = string.Empty;
        private string ModelCodeAsfe9005 = string.Empty;
        private string ModelCodeAsfe9010 = string.Empty;
        private string ModelCodeAsfe9150 = string.Empty;
        private string ModelCodeAsfe9000W = string.Empty;
        private string ModelCodeAsfe9001W = string.Empty;
        private string ModelCodeAsfe9005W = string.Empty;
        private string ModelCodeAsfe9010W = string.Empty;
        private string ModelCodeAsfe9150W = string.Empty;
        private string ModelCodeAsf950 = string.Empty;
        private string ModelCodeAsf950W = string.Empty;
        private string ModelCodeAsf950CH = string.Empty;
        private string ModelCodeAsf950R = string.Empty;
        private string ModelCodeAsfe950UGW = string.Empty;
        private string ModelCodeAsfe951 = string.Empty;
        private string ModelCodeAsfe951W = string.Empty;
        #endregion


        /// <summary>
        /// Reset to empty each time GetLicenseInformation runs.
        /// </summary>
        private string asf900RegKey = string.Empty;
        /// <summary>
        /// Written into the CreateUser and UpdateUser columns of every licInfoTable row that
        /// RegistLicense prepares.
        /// </summary>
        private string macAddr = string.Empty;
        /// <summary>
        /// Must be set by GetLicenseInformation before GetMprIdInformation runs, because
        /// CreateMPRIDInfo takes it; the constructor's call order keeps this true.
        /// </summary>
        private string dstCode = string.Empty;

        //レジストレーションキーの重複チェックフラグ
        private bool _chkRegistKey = false;
        /// <summary>
        /// licenseRegKeyCheck runs its duplicate scan for any chkmethod other than WITHOUTDUP. Add
        /// passes WITHDUP. Modify passes WITHOUTDUP, because the edited row's own key would
        /// otherwise match itself and be rejected.
        /// </summary>
        private const string REGKEY_CHK_WITHOUTDUP = "1";       // 重複チェックなし
        private const string REGKEY_CHK_WITHDUP = "2";          // 重複チェックあり

        /// <summary>
        /// List index of the row last taken by a mouse click, or -1 for none; the click handler
        /// compares it with SelectedIndex so that a second click on the same row deselects it.
        /// </summary>
        private int licenseLviewSelectNo = -1;
        #endregion メンバ変数

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UCASF900EasyLicensePageView()
        {
            // Must run first: the steps below touch named controls such as ucLicenseMprId and
            // LviewLicenseList, which exist only after the XAML is loaded.
            InitializeComponent();

            // 1.ライセンス情報を取得
            GetLicenseInformation();

            // 2.MPRID情報を取得
            GetMprIdInformation();

            // 3.ライセンス情報テーブル作成
            EasyLicenseTableRegist();

            // 4.ライセンス情報リスト表示
            LviewLicenseList.DataContext = MainWindow.licTable;

            // 	DBG_PAGEDSP ： Debug indicator
            if (!this.DBG_PAGEDSP)
            {
                // In normal mode the list is filled from the database now; in debug mode nothing
                // is read and the page is only enabled, so btnLoad_Click is the way to load the
                // rows.
                LViewLicenseListDisp();
            }
            else
            {
                // Debug path: enables the key entry control and the list without any database
                // access.
                EasyLicensePageEnable(true);
            }

            //  PPSの起動設定
            PpsServiceStartCheck();

            // All edit buttons and Register start disabled. Selecting a pending row enables Modify
            // and Delete, and SetupRegisterButton enables Register after Add or Delete leaves
            // unactivated rows.
            ucLicenseRegist.btnLicenseMod.IsEnabled = false;
            ucLicenseRegist.btnLicenseDel.IsEnabled = false;
            ucLicenseRegist.btnLicenseAdd.IsEnabled = false;
            btnRegister.IsEnabled = false;
        }

        #endregion コンストラクタ

        #region イベント処理
        /// <summary>
        /// Three bubbling routed events, registered with this control as owner, so a parent element
        /// can listen for them with the CLR wrappers below or with AddHandler.
        /// </summary>
        public static readonly RoutedEvent ASF900EasyLicenseToReturnEvent = EventManager.RegisterRoutedEvent( "ASF900EasyLicenseToReturn", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( UCASF900EasyLicensePageView ) );
        public static readonly RoutedEvent ASF900EasyLicenseToNextEvent = EventManager.RegisterRoutedEvent( "ASF900EasyLicenseToNext", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( UCASF900EasyLicensePageView ) );
        public static readonly RoutedEvent ASF900EasyLicenseToBackEvent = EventManager.RegisterRoutedEvent( "ASF900EasyLicenseToBack", RoutingStrategy.Bubble, typeof( RoutedEventHandler ), typeof( UCASF900EasyLicensePageView ) );

        /// <summary>
        /// イベント
        /// </summary>
        public event RoutedEventHandler ASF900EasyLicenseToReturn
        {
            // Attaching through the CLR event stores the handler in the routed-event store of this
            // element, so it runs when any of these events reaches this element while bubbling.
            add { this.AddHandler(ASF900EasyLicenseToReturnEvent, value); }
            remove { this.RemoveHandler(ASF900EasyLicenseToReturnEvent, value); }
        }

        /// <summary>
        /// イベント
        /// </summary>
        public event RoutedEventHandler ASF900EasyLicenseToNext
        {
            add { this.AddHandler(ASF900EasyLicenseToNextEvent, value); }
            remove { this.RemoveHandler(ASF900EasyLicenseToNextEvent, value); }
        }

        /// <summary>
        /// イベント
        /// </summary>
        public event RoutedEventHandler ASF900EasyLicenseToBack
        {
            add { this.AddHandler(ASF900EasyLicenseToBackEvent, value); }
            remove { this.RemoveHandler(ASF900EasyLicenseToBackEvent, value); }
        }


        #endregion イベント処理

        /// <summary>
        /// シンプルライセンスページの項目を有効／無効にします。
        /// </summary>
        /// <param name="status"></param>
        private void EasyLicensePageEnable( bool status )
        {
            // Enables or disables the key entry control and the license list as one unit.
            ucLicenseRegist.IsEnabled = status;
            LviewLicenseList.IsEnabled = status;
        }
        #region ボタンイベント処理


        /// <summary>
        /// Reads the license rows from the database into the shared tables, shows a notice and
        /// enables the page; this matters in debug mode, where the constructor skips the load.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            LViewLicenseListDisp();

            MessageBox.Show(ASF900VersionUp.Properties.Resources.msg00046, ASF900VersionUp.Properties.Resources.msg00032, MessageBoxButton.OK);
            EasyLicensePageEnable(true);
        }
        /// <summary>
        /// 登録ボタン処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRegister_Click( object sender, RoutedEventArgs e )
        {
            // Asks for confirmation before any check; on Cancel the switch does nothing, so no
            // table or database row changes.
            MessageBoxResult result = MessageBox.Show(
    ASF900VersionUp.Properties.Resources.dmsg3001 + System.Environment.NewLine
                   + ASF900VersionUp.Properties.Resources.dmsg3002 + System.Environment.NewLine
                   + ASF900VersionUp.Properties.Resources.dmsg3003,
                   ASF900VersionUp.Properties.Resources.dmsg0020,
                  MessageBoxButton.OKCancel,
                  MessageBoxImage.Asterisk,
                  MessageBoxResult.OK );
            switch (result)
            {
                case MessageBoxResult.OK:
                    // ライセンスチェック
                    int    chkSts           = 0;
                    // chkSts and chkMsg collect the result of the first and second passes, and
                    // chkSts2 and chkMsg2 collect the server passes, so that one message from each
                    // group can be shown together.
                    string chkMsg           = string.Empty;
                    int    chkSts2          = 0;
                    string chkMsg2          = string.Empty;
                    // Slots for keys accepted in the second pass, CAMERA_OPT_MAXNUM (16) entries,
                    // all set to empty first; shi points at the next free slot.
                    string[] chkMpjSpeProSts = new string[CAMERA_OPT_MAXNUM];

                    short shi = 0;
                    for (; shi < CAMERA_OPT_MAXNUM; shi++)
                    {
                        chkMpjSpeProSts[shi] = string.Empty;
                    }
                    string wk       = string.Empty;
                    // camNumStd stays 0 until a row with the first prefix is found, and the second
                    // pass reads 0 as "no base license present".
                    short camNumStd = 0;
                    short camNumOpt = 0;
                    shi = 0;
                    string tmpChkSts = string.Empty;
                    string tmpSrvRegKey = string.Empty;

                    // First pass: at most one row whose ModelName starts with the first prefix is
                    // allowed. tmpChkSts keeps that row's key and is later read as proof that the
                    // base row exists; a second such row sets chkSts to -1 and stops the scan.
                    foreach (DataRow dr in MainWindow.licTable.Rows)
                    {
                        string licName = (string)dr["ModelName"];
                        if (licName == null)
                        {
                            continue;
                        }
                        if (licName.StartsWith("WV-ASF900"))
                        {
                            //--- フォレンジックライセンスのみチェック ---
                            if (tmpChkSts.Length > 0)
                            {
                                chkSts = -1;
                                chkMsg = ASF900VersionUp.Properties.Resources.dmsg3207;
                                break;
                            }
                            else
                            {
                                tmpChkSts       = (string)dr["RegKey"];
                                camNumStd       = 4;
                            }
                        }
                    }
                    // The second pass and the server passes run only when the first pass found no
                    // duplicate.
                    if( chkSts == 0 )
                    {
                        short camNum    = 0;
                        foreach ( DataRow dr in MainWindow.licTable.Rows )
                        {
                            string licName = (string)dr[ "ModelName" ];
                            if( licName == null )
                            {
                                continue;
                            }
                            // Any row matching this prefix with no base row sets -4 and ends the
                            // pass. Otherwise it adds 1 channel for names starting with the 901
                            // prefix or 4 for the 904 prefix, and the running total may not exceed
                            // CAMERA_OPT_MAXNUM.
                            if( licName.StartsWith( "WV-ASFE90" ) )
                            {
                                //--- フォレンジックライセンスのみチェック ---
                                if (0 == camNumStd)
                                {
                                    chkSts          = -4;
                                    chkMsg          = ASF900VersionUp.Properties.Resources.dmsg3210;
                                    break;
                                }
                                else
                                {
                                    if (licName.StartsWith("WV-ASFE901"))
                                    {
                                        camNum          = 1;
                                    }
                                    else if (licName.StartsWith("WV-ASFE904"))
                                    {
                                        camNum          = 4;
                                    }
                                    // Example: four rows with the 904 prefix bring camNumOpt to
                                    // 16; a fifth gives 16 + 4 = 20 > 16, so chkSts becomes -2 and
                                    // that row's key is not stored.
                                    if (CAMERA_OPT_MAXNUM < (camNumOpt + camNum))
                                    {
                                        chkSts = -2;
                                        chkMsg = ASF900VersionUp.Properties.Resources.dmsg3208;
                                    }
                                    else
                                    {
                                        // Accepted: the key goes into the next free slot and the
                                        // channel total grows by this row's count.
                                        chkMpjSpeProSts[shi] = (string)dr["RegKey"];
                                        camNumOpt       = (short)(camNumOpt + camNum);
                                        shi++;
                                    }
                                }
                            }
                        }

                        //--- サーバー系ライセンスのみチェック ---
                        foreach( DataRow dr in MainWindow.licTable.Rows )
                        {
                            string licName = (string)dr[ "ModelName" ];
                            if( licName == null )
                            {
                                continue;
                            }
                            // Server pass: one server base row is allowed, and only when the first
                            // pass found a base row in tmpChkSts. A second server base row gives
                            // -1 with dmsg3217, and a missing base row gives -4 with dmsg3219.
                            if (licName.StartsWith("WV-ASFE9000"))
                            {
                                if (!string.IsNullOrEmpty(tmpSrvRegKey))
                                {
                                    chkSts2          = -1;
                                    chkMsg2          = ASF900VersionUp.Properties.Resources.dmsg3217;
                                    break;
                                }
                                else
                                {
                                    if (tmpChkSts != string.Empty)
                                    {
                                        tmpSrvRegKey    = (string)dr["RegKey"];
                                    }
                                    else
                                    {
                                        chkSts2         = -4;
                                        chkMsg2         = ASF900VersionUp.Properties.Resources.dmsg3219;
                                        break;
                                    }
                                }
                            }
                        }
                        // Server add-on rows with any of the four prefixes are refused with -4 and
                        // dmsg3218 when no server base row was found; tmpSrvRegKey does not change
                        // inside the loop, so the check holds for every row.
                        if (chkSts2 == 0)
                        {
                            foreach (DataRow dr in MainWindow.licTable.Rows)
                            {
                                if (tmpSrvRegKey == string.Empty)
                                {
                                    string licName = (string)dr["ModelName"];
                                    if (licName != null)
                                    {
                                        if (licName.StartsWith("WV-ASFE9001") ||
                                            licName.StartsWith("WV-ASFE9005") ||
                                            licName.StartsWith("WV-ASFE9010") ||
                                            licName.StartsWith("WV-ASFE9150"))
                                        {
                                            chkSts2 = -4;
                                            chkMsg2 = ASF900VersionUp.Properties.Resources.dmsg3218;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Any message blocks registration. When both groups fail they are joined with
                    // a newline, e.g. chkMsg "A" and chkMsg2 "B" give "A", newline, "B"; a single
                    // message is shown as it is.
                    if( chkMsg != string.Empty || chkMsg2!=string.Empty )
                    {
                        string chkMsgAll    = string.Empty;
                        if( chkMsg != string.Empty)
                        {
                            chkMsgAll += chkMsg;
                            if (chkMsg2 != string.Empty)
                            {
                                chkMsgAll += System.Environment.NewLine;
                            }
                        }
                        if (chkMsg2 != string.Empty)
                        {
                            chkMsgAll += chkMsg2;
                        }
                        MessageBox.Show(chkMsgAll, ASF900VersionUp.Properties.Resources.dmsg0030, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                    }
                    else
                    {
                        // ライセンス登録

                        bool registSts;

                        // Fills the pending licInfoTable rows and marks them with state 2; in this
                        // code it returns true in every case.
                        registSts = RegistLicense();

                        if ( registSts )
                        {
                            // Opens its own connection to the local OMM database. If it fails, the
                            // method returns before AllStsActivated, so the list rows stay pending
                            // even though RegistLicense already marked their info rows 2.
                            DbConnect dbConnect = DbConnect.Instance;
                            string localIpAddr  = LOCAL_IP_ADDR;
                            string database     = "OMM";

                            NpgsqlConnection NpgsqlConnect = null;
                            if( !dbConnect.ConnectPostgre( localIpAddr, database, ref NpgsqlConnect ) )
                            {
                                MessageBox.Show( ASF900VersionUp.Properties.Resources.dmsg0202, ASF900VersionUp.Properties.Resources.dmsg0040, MessageBoxButton.OK, MessageBoxImage.Stop );
                                return;
                            }

                            try
                            {
                                foreach ( DataRow dr in MainWindow.licInfoTable.Rows )
                                {
                                    // Only rows marked 2 by RegistLicense are inserted. After each
                                    // insert the row is set to 1, so a second Register click does
                                    // not insert it again.
                                    if ( (short)dr[ "LicenseKeyState" ] == 2 )
                                    {
                                        // The stored license_key_state is 0 for the demo base
                                        // license name and 1 for any other. licenseDataSet lists
                                        // only state-1 rows, so a demo license is not shown after
                                        // a reload.
                                        short dbKind = 0;
                                        if ( (string)dr[ "LicenseName" ] != "Demo-base license" )
                                        {
                                            dbKind = 1;
                                        }

                                        // Parameterized insert; the three date values are sent as
                                        // text and cast to timestamp in SQL. The column name
                                        // ch_numbar must match the table.
                                        string sqlInsert1 = "INSERT INTO license_info (license_key, license_key_state, product, license_name, ch_numbar, expiration_date, create_user, create_datetime, update_user, update_datetime) ";
                                        sqlInsert1 += "values( ";
                                        sqlInsert1 += "@license_key,";
                                        sqlInsert1 += "@license_key_state,";
                                        sqlInsert1 += "@product,";
                                        sqlInsert1 += "@license_name,";
                                        sqlInsert1 += "@ch_numbar,";
                                        sqlInsert1 += "CAST(@expiration_date AS timestamp),";
                                        sqlInsert1 += "@create_user,";
                                        sqlInsert1 += "CAST(@create_datetime AS timestamp),";
                                        sqlInsert1 += "@update_user,";
                                        sqlInsert1 += "CAST(@update_datetime AS timestamp)";
                                        sqlInsert1 += ");";

                                        NpgsqlCommand cmdInsert1 = new NpgsqlCommand( sqlInsert1, NpgsqlConnect );
                                        cmdInsert1.Parameters.AddWithValue( "@license_key", dr[ "LicenseKey" ] );
                                        cmdInsert1.Parameters.AddWithValue( "@license_key_state", dbKind );
                                        cmdInsert1.Parameters.AddWithValue( "@product", dr[ "Product" ] );
                                        cmdInsert1.Parameters.AddWithValue( "@license_name", dr[ "LicenseName" ] );
                                        cmdInsert1.Parameters.AddWithValue( "@ch_numbar", dr[ "ChNumber" ] );
                                        DateTime tmpDate = (DateTime)dr[ "ExpirationDate" ];
                                        // Each date is formatted as "yyyy-MM-dd HH:mm:ss", e.g.
                                        // 2:05 PM becomes "... 14:05:00", the 24-hour text that
                                        // the CAST to timestamp parses.
                                        string tmpstr = tmpDate.ToString( "yyyy-MM-dd HH:mm:ss" );
                                        cmdInsert1.Parameters.AddWithValue( "@expiration_date", tmpstr );
                                        cmdInsert1.Parameters.AddWithValue( "@create_user", dr[ "CreateUser" ] );
                                        tmpDate = (DateTime)dr[ "CreateDateTime" ];
                                        tmpstr = tmpDate.ToString( "yyyy-MM-dd HH:mm:ss" );
                                        cmdInsert1.Parameters.AddWithValue( "@create_datetime", tmpstr );
                                        cmdInsert1.Parameters.AddWithValue( "@update_user", dr[ "UpdateUser" ] );
                                        tmpDate = (DateTime)dr[ "UpdateDateTime" ];
                                        tmpstr = tmpDate.ToString( "yyyy-MM-dd HH:mm:ss" );
                                        cmdInsert1.Parameters.AddWithValue( "@update_datetime", tmpstr );

                                        int rowInsert1 = cmdInsert1.ExecuteNonQuery();
                                        Console.WriteLine( "It was added {0} lines in table license_info", rowInsert1 );
                                        dr[ "LicenseKeyState" ] = 1;
                                    }
                                }
                            }
                            catch ( Exception ex )
                            {
                                // An exception ends the loop at the failing row: rows already
                                // inserted keep state 1 and the rest stay 2. The code then still
                                // goes on to mark every list row activated.
                                MessageBox.Show( ASF900VersionUp.Properties.Resources.dmsg0202 + System.Environment.NewLine + ex.Message, ASF900VersionUp.Properties.Resources.dmsg0040, MessageBoxButton.OK, MessageBoxImage.Stop );
                                Console.WriteLine( "Error DB Insert failed" );
                            }
                            finally
                            {
                                // Closes the connection whether the inserts succeeded or not; the
                                // connection is known to be open here because the failed-connect
                                // case returned earlier.
                                NpgsqlConnect.Close();
                            }

                            // すべて登録済み にする。
                            AllStsActivated();

                            //  PPSの起動設定
                            PpsServiceStartCheck();

                            // After registration no row is pending, so Register and the edit
                            // buttons are disabled and the four key boxes are cleared.
                            ucLicenseRegist.btnLicenseAdd.IsEnabled = false;
                            ucLicenseRegist.btnLicenseMod.IsEnabled = false;
                            ucLicenseRegist.btnLicenseDel.IsEnabled = false;
                            btnRegister.IsEnabled = false;
                            licRegKeyInit();

                            // Success notice, shown even when the catch above reported an insert
                            // error.
                            MessageBox.Show( ASF900VersionUp.Properties.Resources.dmsg0101, ASF900VersionUp.Properties.Resources.dmsg0010, MessageBoxButton.OK, MessageBoxImage.Asterisk );
                        }

                    }
                    break;
                case MessageBoxResult.Cancel:
                    break;
            }
        }

        /// <summary>
        /// ASF900_PPSサービスのスタートアップタイプのチェック
        /// </summary>
        public void PPSserviceStartCheck()
        {
            // Public entry point so code outside this page can make the PPS service start mode
            // agree with the current list.
            PpsServiceStartCheck();
        }

        /// <summary>
        /// ASF900_PPSサービスのスタートアップタイプのチェック
        /// </summary>
        private void PpsServiceStartCheck()
        {
            //  ライセンスチェック
            string regKey   = string.Empty;
            // regKey3 and the earlier values are overwritten on each row; licName and chNumber
            // receive the lookup results.
            string regKey2  = string.Empty;
            string regKey3  = string.Empty;
            string licName  = string.Empty;
            short  chNumber = 0;
            bool pplFlg     = false;

            foreach (DataRow dr in MainWindow.licTable.Rows)
            {
                regKey  = (string)dr["RegKey"];
                // Removes the dashes from a key in the 19-character dashed form:
                // "AAAA-BBBB-CCCC-DDDD" becomes "AAAABBBBCCCCDDDD", using offsets 0, 5, 10 and 15.
                // A shorter key makes Substring throw.
                regKey2 = (string)regKey.Substring(0, 4) + (string)regKey.Substring(5, 4) + (string)regKey.Substring(10, 4) + (string)regKey.Substring(15, 4);

                // pplFlg is set when any row, pending or activated, resolves to the people-search
                // base license name.
                if (LicenseKeyManage.Instance.GetLicenseNameFromRegsirationKey(regKey2, ref licName, ref chNumber))
                {
                    Console.WriteLine("licenseName=" + licName);
                    if (licName == "People search base license(1000ID)")
                    {
                        pplFlg      = true;
                    }
                }
            }
            // Checked again on every call, so removing that license and calling again sets the
            // service back to manual (demand) start.
            if( pplFlg )
            {
                // 自動起動 ＝ ON
                ServiceControl.Instance.ServiceChangeToAuto("ASF900_PPS");
            }
            else
            {
                // 自動起動 ＝ OFF
                ServiceControl.Instance.ServiceChangeToDemand("ASF900_PPS");
            }
        }

        /// <summary>
        /// 追加ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucBtnLicenseAdd_Click( object sender, RoutedEventArgs e )
        {
            // All four key boxes must be filled; otherwise the click returns without a message.
            if ( ( string.IsNullOrEmpty( ucLicenseRegist.txtRegistrationKey1.Text ) ) || ( string.IsNullOrEmpty( ucLicenseRegist.txtRegistrationKey2.Text ) ) || ( string.IsNullOrEmpty( ucLicenseRegist.txtRegistrationKey3.Text ) ) || ( string.IsNullOrEmpty( ucLicenseRegist.txtRegistrationKey4.Text ) ) )
            {
                //--- レジストレーションキーに抜け・間違いがあった場合の対策 ---
                return;
            }
            else
            {
                string registKey;
                registKey = ucLicenseRegist.txtRegistrationKey1.Text + ucLicenseRegist.txtRegistrationKey2.Text + ucLicenseRegist.txtRegistrationKey3.Text + ucLicenseRegist.txtRegistrationKey4.Text;
                // On success licenseRegKeyCheck also sets ModelName and _RegistrationNo, which the
                // new row uses below. On failure the boxes are cleared; the duplicate case has
                // already shown its message.
                if ( this.licenseRegKeyCheck( registKey, REGKEY_CHK_WITHDUP ))//2018/11/5 課題対応No.13
                {
                    this._chkRegistKey = true;
                }
                else
                {
                    licRegKeyInit();
                    this._chkRegistKey = false;
                }
                if ( this._chkRegistKey == false )
                {
                    return;
                }

                // The boxes are still filled here, because a successful check does not clear them,
                // so this condition holds after a passing check.
                if (    !string.IsNullOrEmpty(this.ucLicenseRegist.txtRegistrationKey1.Text) &&
                        !string.IsNullOrEmpty(this.ucLicenseRegist.txtRegistrationKey2.Text) &&
                        !string.IsNullOrEmpty(this.ucLicenseRegist.txtRegistrationKey3.Text) &&
                        !string.IsNullOrEmpty(this.ucLicenseRegist.txtRegistrationKey4.Text) )
                {
                    // The list row gets the dashed key and ActFlag false, which marks it pending.
                    // The info row gets the same key without dashes; RegistLicense and Delete
                    // match the two tables by stripping the dashes from the list key.
                    DataRow dr = MainWindow.licTable.NewRow();
                    dr[ "RegKey" ] = ucLicenseRegist.txtRegistrationKey1.Text + "-" + ucLicenseRegist.txtRegistrationKey2.Text + "-" + ucLicenseRegist.txtRegistrationKey3.Text + "-" + ucLicenseRegist.txtRegistrationKey4.Text;
                    dr[ "ModelName" ] = ModelName;
                    dr[ "ActSts" ] = "";
                    dr[ "ActFlag" ] = false;
                    dr[ "RegNum" ] = _RegistrationNo;
                    MainWindow.licTable.Rows.Add( dr );

                    DataRow dr2 = MainWindow.licInfoTable.NewRow();
                    dr2[ "LicenseKey" ] = ucLicenseRegist.txtRegistrationKey1.Text + ucLicenseRegist.txtRegistrationKey2.Text + ucLicenseRegist.txtRegistrationKey3.Text + ucLicenseRegist.txtRegistrationKey4.Text;
                    dr2[ "LicenseKeyState" ] = false;
                    MainWindow.licInfoTable.Rows.Add( dr2 );

                    licRegKeyInit();
                    // Clears the boxes, then enables Register because at least one pending row now
                    // exists.
                    SetupRegisterButton();
                }
            }
        }

        /// <summary>
        /// 変更ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucBtnLicenseMod_Click( object sender, RoutedEventArgs e )
        {
            string registKey;
            registKey = ucLicenseRegist.txtRegistrationKey1.Text + ucLicenseRegist.txtRegistrationKey2.Text + ucLicenseRegist.txtRegistrationKey3.Text + ucLicenseRegist.txtRegistrationKey4.Text;
            // Validated without the duplicate scan. A failing key returns here with the boxes left
            // as typed, apart from the duplicate case.
            if ( this.licenseRegKeyCheck( registKey, REGKEY_CHK_WITHOUTDUP ))//2018/11/5 課題対応No.13
            {
                this._chkRegistKey = true;
            }
            else
            {
                this._chkRegistKey = false;
                return;
            }
            try
            {
                // Uses the list's SelectedIndex as the licTable row index. With nothing selected
                // the index is -1, Rows throws, and the catch below shows dmsg0205. Only this
                // licTable row is rewritten.
                DataRow dr = MainWindow.licTable.Rows[ LviewLicenseList.SelectedIndex ];
                dr[ "RegKey" ] = ucLicenseRegist.txtRegistrationKey1.Text + "-" + ucLicenseRegist.txtRegistrationKey2.Text + "-" + ucLicenseRegist.txtRegistrationKey3.Text + "-" + ucLicenseRegist.txtRegistrationKey4.Text;
                dr[ "ModelName" ] = ModelName;
                dr[ "RegNum" ] = _RegistrationNo;

                licRegKeyInit();
                ucLicenseRegist.btnLicenseAdd.IsEnabled = false;
                ucLicenseRegist.btnLicenseDel.IsEnabled = false;
                ucLicenseRegist.btnLicenseMod.IsEnabled = false;

                // 2018/10/28 No.457/No.458対応コード追加
                licenseLviewSelectNo = -1;
                // Clears the stored selection as well as the view's, so the next click is handled
                // as a first selection.
                LviewLicenseList.SelectedIndex = licenseLviewSelectNo;

            }
            catch ( Exception ex )
            {
                MessageBox.Show( ASF900VersionUp.Properties.Resources.dmsg0205 + System.Environment.NewLine + ex.Message, ASF900VersionUp.Properties.Resources.dmsg0030, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation );
            }
        }

        /// <summary>
        /// 削除ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucBtnLicenseDel_Click( object sender, RoutedEventArgs e )
        {
            // Nothing is removed for an activated row (ActFlag true); the boxes are still cleared
            // and Register is set up again.
            DataRowView dr = (DataRowView)LviewLicenseList.SelectedItem;
            if ( dr == null )
            {
                return;
            }
            bool actSts = (bool)dr.Row[ "ActFlag" ];
            if ( actSts == false )
            {
                string regKey = (string)dr.Row[ "RegKey" ];
                // Strips the dashes so the key matches licInfoTable, then deletes the first
                // matching info row only.
                string regKey2 = regKey.Substring( 0, 4 ) + regKey.Substring( 5, 4 ) + regKey.Substring( 10, 4 ) + regKey.Substring( 15, 4 );

                string lKey = string.Empty;
                foreach ( DataRow drInfo in MainWindow.licInfoTable.Rows )
                {
                    lKey = (string)drInfo[ "LicenseKey" ];
                    if ( lKey == regKey2 )
                    {
                        drInfo.Delete();
                        break;
                    }
                }

                // Removes the list row by the view's index, with the same index mapping that
                // Modify relies on.
                MainWindow.licTable.Rows.RemoveAt( LviewLicenseList.SelectedIndex );

                ucLicenseRegist.btnLicenseMod.IsEnabled = false;
                ucLicenseRegist.btnLicenseDel.IsEnabled = false;

                // 2018/10/28 No.457/No.458対応コード追加
                licenseLviewSelectNo = -1;
                LviewLicenseList.SelectedIndex = licenseLviewSelectNo;
            }
            dr = null;
            licRegKeyInit();
            // Register stays enabled only if other pending rows remain.
            SetupRegisterButton();
        }

        /// <summary>
        /// リスト選択処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LviewLicenseList_MouseLeftButtonUp( object sender, System.Windows.Input.MouseButtonEventArgs e )
        {
            DataRow obj;
            bool actFlag        = false;
            MessageBoxResult msgBoxRes;

            // -1 means the click left nothing selected; only that is recorded.
            int tmpInView   = LviewLicenseList.SelectedIndex;
            if (tmpInView == -1)
            {
                licenseLviewSelectNo = tmpInView;
            }
            else
            {
                try
                {
                    // First selection: a pending row loads its key into the boxes and enables
                    // Modify and Delete, and an activated row clears the boxes and disables all
                    // three. If Add is enabled (a new key is being typed), the user must confirm
                    // discarding it; No returns with nothing changed.
                    if ( licenseLviewSelectNo == -1 )
                    {
                        obj = MainWindow.licTable.Rows[ tmpInView ];
                        actFlag = (bool)obj[ "ActFlag" ];
                        if ( actFlag == false )
                        {
                            if (ucLicenseRegist.btnLicenseAdd.IsEnabled)
                            {
                                msgBoxRes = System.Windows.MessageBox.Show(ASF900VersionUp.Properties.Resources.dmsg3203 + System.Environment.NewLine
                                                                        + ASF900VersionUp.Properties.Resources.dmsg3204, ASF900VersionUp.Properties.Resources.dmsg0030, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation);
                                if (msgBoxRes == MessageBoxResult.No)
                                {
                                    return;
                                }
                                else
                                {
                                    Console.WriteLine("--- Add cancel! ---");
                                }
                            }
                            LviewSelLicenseRegkeySet( obj );
                            ucLicenseRegist.btnLicenseAdd.IsEnabled = false;
                            ucLicenseRegist.btnLicenseMod.IsEnabled = true;
                            ucLicenseRegist.btnLicenseDel.IsEnabled = true;
                        }
                        else
                        {
                            if (ucLicenseRegist.btnLicenseAdd.IsEnabled)
                            {
                                msgBoxRes = System.Windows.MessageBox.Show(ASF900VersionUp.Properties.Resources.dmsg3203 + System.Environment.NewLine
                                                                        + ASF900VersionUp.Properties.Resources.dmsg3204, ASF900VersionUp.Properties.Resources.dmsg0030, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation);
                                if (msgBoxRes == MessageBoxResult.No)
                                {
                                    return;
                                }
                                else
                                {
                                    Console.WriteLine("--- Add cancel! ---");
                                }
                            }
                            LviewSelLicenseRegkeyClear();
                            ucLicenseRegist.btnLicenseAdd.IsEnabled = false;
                            ucLicenseRegist.btnLicenseMod.IsEnabled = false;
                            ucLicenseRegist.btnLicenseDel.IsEnabled = false;
                        }
                        licenseLviewSelectNo = tmpInView;
                    }
                    else
                    {
                        // A different row from the last one: the same handling, except that
                        // answering No also resets the stored index to -1.
                        if (tmpInView != licenseLviewSelectNo)
                        {
                            obj = MainWindow.licTable.Rows[tmpInView];
                            actFlag = (bool)obj["ActFlag"];
                            if (actFlag == false)
                            {
                                if (ucLicenseRegist.btnLicenseAdd.IsEnabled)
                                {
                                    msgBoxRes = System.Windows.MessageBox.Show(ASF900VersionUp.Properties.Resources.dmsg3203 + System.Environment.NewLine
                                                                            + ASF900VersionUp.Properties.Resources.dmsg3204, ASF900VersionUp.Properties.Resources.dmsg0030, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation);
                                    if (msgBoxRes == MessageBoxResult.No)
                                    {
                                        licenseLviewSelectNo = -1;
                                        return;
                                    }
                                    else
                                    {
                                        Console.WriteLine("--- Add cancel! ---");
                                    }
                                }
                                LviewSelLicenseRegkeySet(obj);
                                ucLicenseRegist.btnLicenseAdd.IsEnabled = false;
                                ucLicenseRegist.btnLicenseMod.IsEnabled = true;
                                ucLicenseRegist.btnLicenseDel.IsEnabled = true;
                            }
                            else
                            {
                                if (ucLicenseRegist.btnLicenseAdd.IsEnabled)
                                {
                                    msgBoxRes = System.Windows.MessageBox.Show(ASF900VersionUp.Properties.Resources.dmsg3203 + System.Environment.NewLine
                                                                            + ASF900VersionUp.Properties.Resources.dmsg3204, ASF900VersionUp.Properties.Resources.dmsg0030, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation);
                                    if (msgBoxRes == MessageBoxResult.No)
                                    {
                                        licenseLviewSelectNo = -1;
                                        return;
                                    }
                                    else
                                    {
                                        Console.WriteLine("--- Add cancel! ---");
                                    }
                                }
                                LviewSelLicenseRegkeyClear();
                                ucLicenseRegist.btnLicenseAdd.IsEnabled = false;
                                ucLicenseRegist.btnLicenseMod.IsEnabled = false;
                                ucLicenseRegist.btnLicenseDel.IsEnabled = false;
                            }
                            licenseLviewSelectNo = tmpInView;
                        }
                        else
                        {
                            // The same row clicked again: it is deselected and everything is
                            // cleared. Example: click row 2, stored index 2; click row 2 again,
                            // SelectedIndex and the stored index both become -1.
                            obj         = MainWindow.licTable.Rows[ tmpInView ];
                            actFlag     = (bool)obj[ "ActFlag" ];
                            LviewSelLicenseRegkeyClear();
                            ucLicenseRegist.btnLicenseAdd.IsEnabled = false;
                            ucLicenseRegist.btnLicenseMod.IsEnabled = false;
                            ucLicenseRegist.btnLicenseDel.IsEnabled = false;
                            LviewLicenseList.SelectedIndex = -1;
                            licenseLviewSelectNo = -1;
                        }
                    }
                    // Debug output of the index and the key of the row that was handled.
                    Console.WriteLine("[idx:" + tmpInView.ToString() + "]");
                    Console.WriteLine(" Regkey:" + obj[ "RegKey" ]);
                }
                catch ( Exception ex )
                {
                    // Errors such as a failed cast of ActFlag are shown, and the selection state
                    // stays as it was before the error.
                    MessageBox.Show( ex.Message, ASF900VersionUp.Properties.Resources.dmsg0030, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation );
                }
            }
        }
        #endregion ボタンイベント処理

        #region メンバ関数

        /// <summary>
        /// 全てのレコードを登録済みに設定
        /// </summary>
        private void AllStsActivated()
        {
            try
            {
                // The DataTable filter picks every pending row. Each one gets the activated status
                // text and ActFlag true, which is what licenseRegistCount and SetupRegisterButton
                // later test. Any exception is ignored.
                DataRow[] drList = MainWindow.licTable.Select( "ActFlag = false" );
                if ( drList.Length != 0 )
                {
                    foreach ( DataRow dr in drList )
                    {
                        dr[ "ActSts" ]  = LIC_ACTIVATED;
                        dr[ "ActFlag" ] = true;
                    }
                }
            }
            catch ( Exception )
            {
            }
        }

        /// <summary>
        /// ライセンス情報登録
        /// </summary>
        /// <returns></returns>
        private bool RegistLicense()
        {
            string regKey = string.Empty;
            string regKey2 = string.Empty;
            string regKey3 = string.Empty;
            string licName = string.Empty;
            short chNumber = 0;

            // Taken once, so every row prepared in one registration carries the same create and
            // update time, converted to UTC text by DtimeConvert.
            DateTime _dt = DateTime.Now;
            string strDateTime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(_dt);

            foreach ( DataRow dr1 in MainWindow.licTable.Rows )
            {
                // Only pending list rows are handled. Each one is matched to its info row by the
                // undashed key, and only the first match is filled (break).
                if ( (bool)dr1[ "ActFlag" ] == false )
                {
                    regKey = (string)dr1[ "RegKey" ];
                    regKey2 = (string)regKey.Substring( 0, 4 ) + (string)regKey.Substring( 5, 4 ) + (string)regKey.Substring( 10, 4 ) + (string)regKey.Substring( 15, 4 );
                    foreach ( DataRow dr2 in MainWindow.licInfoTable.Rows )
                    {
                        regKey3 = (string)dr2[ "LicenseKey" ];
                        if ( regKey2 == regKey3 )
                        {
                            // State 2 marks the row for the insert loop in btnRegister_Click; the
                            // product is the list row's model name.
                            dr2[ "LicenseKeyState" ] = 2;
                            dr2[ "Product" ] = dr1[ "ModelName" ];
                            // Name and channel count come from the key. If the lookup fails, the
                            // row keeps whatever LicenseName and ChNumber it already had.
                            if ( LicenseKeyManage.Instance.GetLicenseNameFromRegsirationKey( regKey2, ref licName, ref chNumber ) )
                            {
                                dr2[ "LicenseName" ] = licName;
                                dr2[ "ChNumber" ] = chNumber;
                            }
                            // The demo base license expires 90 days from now, converted to UTC.
                            // Any other license gets the fixed strNoLimitDate value.
                            if ( "Demo-base license" == (string)dr2[ "LicenseName" ] )
                            {
                                dr2[ "ExpirationDate" ] = DtimeConvert.Instance.ConvertLocalToUtcDatetime( DateTime.Now.AddDays( 90 ) );
                            }
                            else
                            {
                                dr2[ "ExpirationDate" ] = strNoLimitDate;
                            }

                            dr2[ "CreateUser" ] = macAddr;
                            dr2[ "CreateDateTime" ] = strDateTime;
                            dr2[ "UpdateUser" ] = macAddr;
                            dr2[ "UpdateDateTime" ] = strDateTime;
                            break;
                        }
                    }
                }
            }
            // The loop has no failure path, so the method returns true in every case.
            return true;
        }

        /// <summary>
        /// 登録ボタンのセットアップ
        /// </summary>
        private void SetupRegisterButton()
        {
            try
            {
                // Register is enabled exactly when at least one row has ActFlag false, and
                // disabled if the filter throws.
                DataRow[] drList = MainWindow.licTable.Select( "ActFlag = false" );
                if ( drList.Length != 0 )
                {
                    btnRegister.IsEnabled = true;
                }
                else
                {
                    btnRegister.IsEnabled = false;
                }
            }
            catch ( Exception )
            {
                btnRegister.IsEnabled = false;
            }
        }

        /// <summary>
        /// レジストレーションキーを空にする
        /// </summary>
        private void licRegKeyInit()
        {
            // Clears all four boxes and puts focus on the first one, ready for the next key.
            ucLicenseRegist.txtRegistrationKey1.Text = string.Empty;
            ucLicenseRegist.txtRegistrationKey2.Text = string.Empty;
            ucLicenseRegist.txtRegistrationKey3.Text = string.Empty;
            ucLicenseRegist.txtRegistrationKey4.Text = string.Empty;

            ucLicenseRegist.txtRegistrationKey1.Focus();
        }

        /// <summary>
        /// リストで選択したレコードにレジストレーションキーをセットします。
        /// </summary>
        /// <param name="dr">リストで選択されたレコード</param>
        private void LviewSelLicenseRegkeySet( DataRow dr )
        {
            // Splits the dashed key into its four parts. A key with fewer than three dashes makes
            // the indexing throw, which the click handler catches.
            string tmpRegKey = (string)dr[ "RegKey" ];
            string[] splitList = tmpRegKey.Split( new Char[] { '-' } );
            ucLicenseRegist.txtRegistrationKey1.Text = splitList[ 0 ];
            ucLicenseRegist.txtRegistrationKey2.Text = splitList[ 1 ];
            ucLicenseRegist.txtRegistrationKey3.Text = splitList[ 2 ];
            ucLicenseRegist.txtRegistrationKey4.Text = splitList[ 3 ];
        }

        /// <summary>
        /// レジストレーションキーをクリアします。
        /// </summary>
        private void LviewSelLicenseRegkeyClear()
        {
            licRegKeyInit();
        }

//2018/11/5 課題対応No.13 Start
        /// <summary>
        /// ライセンスキングチェック
        /// </summary>
        /// <param name="strRegistKey">レジストレーションキー</param>
        /// <param name="chkmethod">REGKEY_CHK_WITHDUP ：新規レジストレーションキーの場合／REGKEY_CHK_WITHOUTDUP ：重複を無視する場合</param>
        /// <returns></returns>
        private bool licenseRegKeyCheck(string strRegistKey, string chkmethod)
        {
            // Returns true only when the key decodes through GetCheckRegistKeyInfo and passes
            // CheckRegistKeyIntegrity. If decoding fails it returns false without a message.
            bool ret = false;
            string tmpMemNo = string.Empty;
            string tmpProductNo = string.Empty;
            string tmpModelCode = string.Empty;
            string strRegistrationNo = string.Empty;

            // ***    重複チェックを行わない    ***
            if ( chkmethod != REGKEY_CHK_WITHOUTDUP )
            {
                // ***    レジストレーションキーの重複チェック    ***
                foreach ( DataRow drTmp in MainWindow.licTable.Rows )
                {
                    // Each stored dashed key is stripped, e.g. "AAAA-BBBB-CCCC-DDDD" becomes
                    // "AAAABBBBCCCCDDDD", and compared with the undashed key that was typed.
                    string tmpRegKey = (string)drTmp[ "RegKey" ];
                    string tmpRegKeyOne = (string)tmpRegKey.Substring( 0, 4 ) + (string)tmpRegKey.Substring( 5, 4 ) + (string)tmpRegKey.Substring( 10, 4 ) + (string)tmpRegKey.Substring( 15, 4 );
                    if ( strRegistKey == tmpRegKeyOne )
                    {
                        MessageBox.Show( ASF900VersionUp.Properties.Resources.dmsg3205, ASF900VersionUp.Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Exclamation );

                        licRegKeyInit();
                        ret = false;
                        return ret;
                    }
                }
            }
            bool actflag = false;
            int chnum = 0;
            if ( LicenseKeyManage.Instance.GetCheckRegistKeyInfo( strRegistKey, ref strRegistrationNo, ref tmpProductNo, ref tmpModelCode, ref tmpMemNo ) )
            {
                // Stored as soon as decoding succeeds, so it is updated even when the integrity
                // check below fails.
                _RegistrationNo = strRegistrationNo;

                string tmpModelName = string.Empty;
                if ( LicenseKeyManage.Instance.CheckRegistKeyIntegrity( tmpProductNo, tmpMemNo, ref actflag, ref chnum, ref tmpModelName ) )
                {
                    ret = true;
                    // ModelName changes only on full success, so a failed check leaves the
                    // previous model in place.
                    ModelName = tmpModelName;
                }
                else
                {
                    MessageBox.Show( ASF900VersionUp.Properties.Resources.dmsg3206, ASF900VersionUp.Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Exclamation );
                }
            }
            return ret;
        }
//---2018/11/5 課題対応No.13 End


        /// <summary>
        /// ライセンス情報リスト表示
        /// </summary>
        private void LViewLicenseListDisp()
        {
//--- ライセンス情報取得・リスト化 ---
            if ( !licenseLoadFromDB() )
            {
                // A load failure is only logged; the list keeps its current rows.
                Console.WriteLine( "licenseLoadFromDB()....Err" );
            }
        }

        /// <summary>
        /// ライセンス情報取得
        /// </summary>
        /// <returns></returns>
        private bool licenseLoadFromDB()
        {
            // Returns true once the connection opens, even if licenseInfoGet fails or
            // licenseDataSet reports an error. The connection is closed whenever one was opened.
            bool ret = false;
            string localIpAddr  = LOCAL_IP_ADDR;
            string database     = "OMM";
            NpgsqlConnection NpgsqlConnect = null;

            try
            {
                if ( DbConnect.Instance.ConnectPostgre( localIpAddr, database, ref NpgsqlConnect ) )
                {
                    NpgsqlDataReader dataReader = null;
                    if ( DbLicenseInfo.Instance.licenseInfoGet( NpgsqlConnect, ref dataReader ) )
                    {
                        licenseDataSet( dataReader );
                    }

                    ret = true;
                }
            }
            catch ( Exception ex )
            {
                Console.Write( ex.Message );
            }
            if ( NpgsqlConnect != null ) DbConnect.Instance.ClosePostgre( NpgsqlConnect );
            return ret;
        }

        private void EasyLicenseTableRegist()
        {
        }

        /// <summary>
        /// Reads columns by position: 1 key (NULL becomes ""), 2 state, 3 product, 4 license name,
        /// 5 channel count. Every row is added to licInfoTable with a running number starting at 1.
        /// Only rows with state 1 whose key decodes are added to licTable.
        /// </summary>
        private bool licenseDataSet(NpgsqlDataReader dr)
        {
            bool ret = false;

            try
            {
                int no = 1;

                while (dr.Read())
                {
                    string license_key;
                    if (dr.IsDBNull(1))
                        license_key = "";
                    else
                        license_key = (string) dr.GetValue(1);

                    short license_key_state;
                    string product;
                    string lic_name;
                    short chnumber;

                    license_key_state = (short) dr.GetValue(2);
                    product = (string) dr.GetValue(3);
                    lic_name = (string) dr.GetValue(4);
                    chnumber = (short) dr.GetValue(5);

                    LicInfoTable.Instance.licenseInfoTableAdd( no, license_key, license_key_state, product, lic_name, chnumber, "", "", "", "", "");

                    string licRetRegistrationNo = string.Empty;
                    string licRetProductNo = string.Empty;
                    string licRetModelCode = string.Empty;
                    string licRetMemCode = string.Empty;
                    string licRetProduct = string.Empty;

                    if (license_key_state == 1)
                    {
                        if (LicenseKeyManage.Instance.GetCheckRegistKeyInfo(license_key, ref licRetRegistrationNo, ref licRetProductNo, ref licRetModelCode, ref licRetMemCode))
                        {
                            // Builds the dashed display form from the stored key:
                            // "AAAABBBBCCCCDDDD" becomes "AAAA-BBBB-CCCC-DDDD". A key shorter than
                            // 16 characters throws and is reported by the catch.
                            string regKeyStr = license_key.Substring(0, 4) + "-" + license_key.Substring(4, 4) + "-" + license_key.Substring(8, 4) + "-" + license_key.Substring(12, 4);
                            //--- 2018/06/18 ---
                            LicenseKeyManage.Instance.GetProductNoFromModelCode(licRetProductNo, ref licRetProduct);

                            DataRow drTmp = MainWindow.licTable.NewRow();
                            drTmp["RegKey"] = regKeyStr;
                            LicenseKeyManage.Instance.GetProductNoFromModelCode(licRetProductNo, ref licRetProduct);
                            drTmp["ModelName"] = product;
                            // Filled from license_key_state, which is 1 on this path, so these
                            // rows count as activated.
                            drTmp["ActFlag"] = license_key_state;
                            drTmp["Actsts"] = ASF900VersionUp.Properties.Resources.stpMsg03010;
                            MainWindow.licTable.Rows.Add(drTmp);
                        }
                    }
                    no++;
                }
                ret = true;
            }
            catch (Exception ex)
            {
                // A read or cast error stops the load at that row; rows already added stay in both
                // tables.
                MessageBox.Show( ASF900VersionUp.Properties.Resources.dmsg0205 + System.Environment.NewLine + ex.Message, ASF900VersionUp.Properties.Resources.dmsg0040, MessageBoxButton.OK, MessageBoxImage.Stop );
            }
            return ret;
        }

        /// <summary>
        /// ライセンス登録数チェック
        /// </summary>
        /// <returns></returns>
        private bool licenseRegistCount()
        {
            // True only when the list has rows and none is pending. Example: three activated rows
            // give true, an empty list gives false, and three rows with one pending give false.
            bool ret = false;
            short recCount = 0;
            short actSts = 0;
            foreach ( DataRow dr in MainWindow.licTable.Rows )
            {
                recCount++;
                if ( (bool)dr[ "ActFlag" ] == false )
                {
                    actSts++;
                }
            }
            if ( recCount != 0 )
            {
                if ( actSts == 0 )
                {
                    ret = true;
                }
            }

            return ret;
        }

        /// <summary>
        /// ライセンス情報取得
        /// </summary>
        private void GetLicenseInformation()
        {
            // Copies the constants into the fields and hands the same codes to the manager
            // singleton. It also sets dstCode, which GetMprIdInformation needs, so it must run
            // first.
            asf900RegKey = string.Empty;

            LicenseKeyManage licenseKeyManage = LicenseKeyManage.Instance;

            dstCode                 = LIC_DST_CODE;
            ModelCodeAsf900         = LIC_ASF900;
            ModelCodeAsfe901        = LIC_ASFE901;
            ModelCodeAsfe904        = LIC_ASFE904;
            ModelCodeAsmf900        = LIC_ASMF900;
            ModelCodeAsf900W        = LIC_ASF900W;
            ModelCodeAsfe901W       = LIC_ASFE901W;
            ModelCodeAsfe904W       = LIC_ASFE904W;
            ModelCodeAsfe9000       = LIC_ASFE9000;
            ModelCodeAsfe9001       = LIC_ASFE9001;
            ModelCodeAsfe9005       = LIC_ASFE9005;
            ModelCodeAsfe9010       = LIC_ASFE9010;
            ModelCodeAsfe9150       = LIC_ASFE9150;
            ModelCodeAsfe9000W      = LIC_ASFE9000W;
            ModelCodeAsfe9001W      = LIC_ASFE9001W;
            ModelCodeAsfe9005W      = LIC_ASFE9005W;
            ModelCodeAsfe9010W      = LIC_ASFE9010W;
            ModelCodeAsfe9150W      = LIC_ASFE9150W;
            ModelCodeAsf950         = LIC_ASF950;
            ModelCodeAsf950W        = LIC_ASF950W;
            ModelCodeAsf950CH       = LIC_ASF950CH;
            ModelCodeAsf950R        = LIC_ASF950R;
            ModelCodeAsfe950UGW     = LIC_ASFE950UGW;
            ModelCodeAsfe951        = LIC_ASFE951;
            ModelCodeAsfe951W       = LIC_ASFE951W;

            //--- 4/Aug/2016 ---                                                                                                                      //04/Aug/2016
            licenseKeyManage.getModelCodeCopy(       LIC_DST_CODE, LIC_ASF900,       LIC_ASFE901, LIC_ASFE904, LIC_ASMF900,
                    LIC_ASF900W,  LIC_ASFE901W, LIC_ASFE904W,
                    LIC_ASFE9000, LIC_ASFE9001, LIC_ASFE9005, LIC_ASFE9010,LIC_ASFE9150,
                    LIC_ASFE9000W, LIC_ASFE9001W, LIC_ASFE9005W, LIC_ASFE9010W, LIC_ASFE9150W,
                    LIC_ASF950, LIC_ASF950W, LIC_ASF950CH, LIC_ASF950R, LIC_ASFE950UGW,
                    LIC_ASFE951, LIC_ASFE951W );
        }

        /// <summary>
        /// MPRID情報を取得し、画面に表示する
        /// </summary>
        private void GetMprIdInformation()
        {
            // Reads the PC's MAC address through the manager, builds the MPRID from it and
            // dstCode, and shows it. If either step fails, the box shows an empty string.
            string macaddress    = string.Empty; // MACアドレス
            string mprid        = string.Empty; // MPRID
            //--- MACアドレス取得 ---
            if (LicenseKeyManage.Instance.getMACaddressByPc())
            {
                macaddress     = LicenseKeyManage.Instance.MACaddressInfo;

                if ( LicenseKeyManage.Instance.CreateMPRIDInfo( macaddress, dstCode ) )
                {
                    mprid         = LicenseKeyManage.Instance.MPRIDInfo;
                }
            }

            ucLicenseMprId.txtMPRID.Text = mprid;
        }
        #endregion メンバ関数

        private void btnFinish_Click(object sender, RoutedEventArgs e)
        {
            // Asks for confirmation when the list is empty or still has pending rows; Cancel keeps
            // the page open.
            if (!licenseRegistCount())
            {
                MessageBoxResult result = MessageBox.Show(
                                          ASF900VersionUp.Properties.Resources.stpMsg03011 + System.Environment.NewLine
                                        + ASF900VersionUp.Properties.Resources.stpMsg03012,
                                          ASF900VersionUp.Properties.Resources.dmsg0020,
                                          MessageBoxButton.OKCancel,
                                          MessageBoxImage.Asterisk,
                                          MessageBoxResult.OK );
                if ( result != MessageBoxResult.OK )
                {
                    return;
                }
            }
            // Ends the whole process at once; pending rows that were not registered are not saved.
            System.Environment.Exit( 0 );
        }

    }
}
