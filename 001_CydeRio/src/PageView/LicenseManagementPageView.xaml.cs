/*
 * Runs a WPF page that lists license registration keys and lets the user add, edit and remove
 * pending keys, register them into the license_info table of a local PostgreSQL database, and back
 * them up to or restore them from a file. Two DataTables hold the state: licTable backs the grid
 * with dashed keys and an ActFlag that marks registered rows, while licInfoTable holds the
 * dashless keys and the columns written to the database. Keys are checked through the
 * LicenseKeyManage singleton, and each check leaves its result in the shared ModelName and
 * _RegistrationNo fields, which the add, modify and restore paths read right after it.
 * licenseRegist validates the mix of models, RegistLicense fills the info rows, and only then are
 * they inserted. licInfoView recomputes the camera and ID totals each time the tables change.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.ServiceProcess;
using CydeRio.Utilities.SystemUnit;

using CydeRio.Utilities.FileUnit;
using CydeRio.SubWindows;
using CydeRio.Utilities.KMSUnit;
using CydeRio.Utilities.CommonUnit;

namespace CydeRio.PageView
{
    /// <summary>
    /// lnsenseManagementPageView.xaml の相互作用ロジック
    /// </summary>
    public partial class LicenseManagementPageView : UserControl
    {
        // license info for omm database................
        /// <summary>
        /// DB接続文字列
        /// </summary>
        private const string OMM_CONNECT_SQL1 = "Server=127.0.0.1;Port=5432;User Id=OMM_USER;Password=";
        
        /// <summary>
        /// DB接続文字列
        /// </summary>
        private const string OMM_CONNECT_SQL2 = "Database=OMM;";
        
        /// <summary>
        /// Licenseファイル(ローカル)のパス名
        /// </summary>
        private const string LIC_LOCAL_FILE_PATH = @"./";
        
        /// <summary>
        /// Licenseファイル(ローカル)のファイル名
        /// </summary>
        private const string LIC_LOCAL_FILE_NAME = @"iproasf";
        
        /// <summary>
        /// 登録可能なカメラライセンス数(WV-ASF900/ASF950)
        /// </summary>
        private const int CAMERA_STD_MAXNUM = 4;
        
        /// <summary>
        /// 登録可能なカメラライセンス数(WV-ASF950)
        /// </summary>
        private const int CAMERA_OPT_MAXNUM = 16;
        
        /// <summary>
        /// ライセンス無制限日付文字列
        /// </summary>
        private const string strNoLimitDate = "2099-12-31";
        
        /// <summary>
        /// 仕様地コード
        /// </summary>
        private const string LIC_DST_CODE = "06";

        /// <summary>
        /// 型式有効コード(系列＋認証形式)
        /// </summary>
        /// 
        /// <summary>
        /// 0801:WV-ASF900
        /// </summary>
        private const string LIC_ASF900 = "0801";
        /// <summary>
        /// 0811:WV-ASFE901
        /// </summary>
        private const string LIC_ASFE901 = "0811";
        /// <summary>
        /// 0812:WV-ASFE904
        /// </summary>
        private const string LIC_ASFE904 = "0812";
        /// <summary>
        /// 9999:WV-ASMF900-14
        /// </summary>
        private const string LIC_ASMF900 = "9999";

        /// <summary>
        /// 0802:WV-ASF900W
        /// </summary>
        private const string LIC_ASF900W = "0802";
        /// <summary>
        /// 0813:WV-ASFE901W
        /// </summary>
        private const string LIC_ASFE901W = "0813";
        /// <summary>
        /// 0814:WV-ASFE904W
        /// </summary>
        private const string LIC_ASFE904W = "0814";

        /// <summary>
        /// 0831:WV-ASFE9000
        /// </summary>
        private const string LIC_ASFE9000 = "0831";
        /// <summary>
        /// 0832:WV-ASFE9001
        /// </summary>
        private const string LIC_ASFE9001 = "0832";

        /// <summary>
        /// 0833:WV-ASFE9005
        /// </summary>
        private const string LIC_ASFE9005 = "0833";
        /// <summary>
        /// 0834:WV-ASFE9010
        /// </summary>
        private const string LIC_ASFE9010 = "0834";
        /// <summary>
        /// 0835:WV-ASFE9150
        /// </summary>
        private const string LIC_ASFE9150 = "0835";

        /// <summary>
        /// 0821:WV-ASFE9000W
        /// </summary>
        private const string LIC_ASFE9000W = "0821";
        /// <summary>
        /// 0822:WV-ASFE9001W
        /// </summary>
        private const string LIC_ASFE9001W = "0822";

        /// <summary>
        /// 0823:WV-ASFE9005W
        /// </summary>
        private const string LIC_ASFE9005W = "0823";
        /// <summary>
        /// 0824:WV-ASFE9010W
        /// </summary>
        private const string LIC_ASFE9010W = "0824";
        /// <summary>
        /// 0825:WV-ASFE9150W
        /// </summary>
        private const string LIC_ASFE9150W = "0825";

        /// <summary>
        /// 0803:WV-ASF950
        /// </summary>
        private const string LIC_ASF950 = "0803";
        /// <summary>
        /// 0804:WV-ASF950W
        /// </summary>
        private const string LIC_ASF950W = "0804";
        /// <summary>
        /// 0805:WV-ASF950/CH
        /// </summary>
        private const string LIC_ASF950CH = "0805";
        /// <summary>
        /// 0806:WV-ASF950R
        /// </summary>
        private const string LIC_ASF950R = "0806";
        /// <summary>
        /// 0807:WV-ASFE950UGW
        /// </summary>
        private const string LIC_ASFE950UGW = "0807";
        /// <summary>
        /// 0815: WV-ASFE951
        /// </summary>
        private const string LIC_ASFE951 = "0815";
        /// <summary>
        /// 0816: WV-ASFE951W
        /// </summary>
        private const string LIC_ASFE951W = "0816";

        /// <summary>
        /// Registration number from the last key that GetCheckRegistKeyInfo accepted in
        /// licenseRegKeyCheck. Like ModelName below it, it is overwritten by every check, so
        /// callers copy it into RegNum right after a check and before running another one.
        /// </summary>
        private string _RegistrationNo;

        /// <summary>
        /// 型式
        /// </summary>
        private string ModelName;
        
        // license table.................
        /// <summary>
        /// ライセンス表示データテーブル
        /// </summary>
        private DataTable licTable;
        
        // license information table......
        /// <summary>
        /// DBに書き込むライセンス情報データテーブル
        /// </summary>
        private DataTable licInfoTable;
        
        /// <summary>
        /// 登録キーカレントプラスワン
        /// </summary>
        private const string REGKEY_CHK_WITHOUTDUP = "1";
        /// <summary>
        /// 登録キーカレント
        /// </summary>
        private const string REGKEY_CHK_WITHDUP = "2";

        /// <summary>
        /// 登録キー登録確認
        /// </summary>
        /// <param name="chkmethod">チェック方法特定文字列</param>
        private bool licenseRegKeyCheck(string strRegistKey, string chkmethod, ref string emsg)
        {
            // Checks a 16-digit key given without dashes. Unless chkmethod is
            // REGKEY_CHK_WITHOUTDUP, the key is first compared against every row already in
            // licTable. The singleton then decodes it and checks it for integrity. When emsg is
            // null, failures are shown in message boxes. When emsg is non-null, the duplicate and
            // integrity failures write their text into emsg instead. The method returns true only
            // when both checks pass.
            bool bRet = false;
            string localRegNo = string.Empty;
            string localProduct = string.Empty;
            string localModelNo = string.Empty;
            string localOriginNo = string.Empty;

            // check alreadly added......
            if (chkmethod != REGKEY_CHK_WITHOUTDUP)
            {
                // Duplicate scan. Any chkmethod value other than "1" reaches it, including
                // REGKEY_CHK_WITHDUP, which the add and restore paths pass.
                foreach (DataRow dr in licTable.Rows)
                {
                    string w = (String)dr["RegKey"];
                    // Grid keys are stored dashed, so the dashes at positions 4, 9 and 14 are cut
                    // out before comparing. For example, "1234-5678-9012-3456" becomes
                    // "1234567890123456".
                    string w1 = w.Substring(0, 4) + w.Substring(5, 4) + w.Substring(10, 4) + w.Substring(15, 4);
                    if (strRegistKey == w1)
                    {
                        // 既に追加済み
                        if (emsg == null)
                        {
                            // A null emsg selects interactive mode: the duplicate warning goes to
                            // a message box instead of back to the caller.
                            string str1 = LangManager.Instance.GetMessage(50020008);
                            string str2 = LangManager.Instance.GetMessage(10011003);
                            MessageBox.Show(str1, str2, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                        else
                        {
                            emsg = LangManager.Instance.GetMessage(50020008);
                        }
                        // A duplicate also clears the four key boxes and moves focus to the first
                        // one before returning false.
                        licRegKeyInit();
                        bRet = false;
                        return bRet;
                    }
                }
            }

            bool chkEditionFlag = false;
            int chkCameraNum = 0;
            // If the key cannot be decoded, bRet stays false and the method returns without
            // showing any message or changing emsg.
            if (LicenseKeyManage.Instance.GetCheckRegistKeyInfo(strRegistKey, ref localRegNo, ref localProduct, ref localModelNo, ref localOriginNo))
            {
                // Stored before the integrity check, so a decoded but inconsistent key still
                // replaces _RegistrationNo. ModelName changes only when the integrity check
                // succeeds.
                _RegistrationNo = localRegNo;
                // 製品コードから型式、認証機能の判定
                string stateName = string.Empty;
                // Only stateName, the model name for the product code, is kept from the integrity
                // check. It becomes ModelName for the rows that the caller creates next.
                if (LicenseKeyManage.Instance.CheckRegistKeyIntegrity(localProduct, localOriginNo, ref chkEditionFlag, ref chkCameraNum, ref stateName))
                {
                    bRet = true;
                    ModelName = stateName;
                }
                else
                {
                    // 入力したライセンスキーは異なっています。 
                    if (emsg == null)
                    {
                        string str1 = LangManager.Instance.GetMessage(50020009);
                        string str2 = LangManager.Instance.GetMessage(10011003);
                        MessageBox.Show(str1, str2, MessageBoxButton.OK, MessageBoxImage.Warning);
                        // Blocks the UI thread for three seconds after the warning box is closed.
                        System.Threading.Thread.Sleep(3000);
                    }
                    else
                    {
                        // In non-interactive mode the text comes from a project resource, not from
                        // LangManager.
                        emsg = Properties.Resources.dmsg3206;
                    }
                }
            }
            return bRet;
        }

        // license auth enable flag.....
        private bool ucLicenseTabChangeEnable()
        {
            // Returns true when no row is still pending (ActFlag false). An empty table also gives
            // true.
            bool retflag = true;

            // DataTable.Select with a filter expression returns a snapshot array of the matching
            // rows. The same filter is used in SetupRegisterButton and AllStsActivated.
            DataRow[] drs = licTable.Select("ActFlag = false");
            if (drs.Length != 0)
            {
                retflag = false;
            }

            return retflag;
        }

        /// <summary>
        /// Written into ActSts when a row counts as registered. btnBackup_Click treats an empty
        /// ActSts as not yet registered.
        /// </summary>
        private string LIC_ACTIVATED = "Activated";
        /// <summary>
        /// These model code fields start empty and are filled from the LIC_ constants in
        /// GetInformationFromLicFile, which passes them in this order to
        /// LicenseKeyManage.getModelCodeCopy.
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
        private string asf900RegKey = string.Empty;
        /// <summary>
        /// MAC address of this PC, set by SetMprId. RegistLicense writes it into CreateUser and
        /// UpdateUser of each info row it prepares.
        /// </summary>
        private string macAddr = string.Empty;
        /// <summary>
        /// Destination code, set to LIC_DST_CODE in GetInformationFromLicFile and used by SetMprId
        /// when it builds the MPRID, so it must be set first.
        /// </summary>
        private string dstCode = string.Empty;
        /// <summary>
        /// Result of the last key check in the add and modify handlers. The add handler reads it
        /// right after setting it.
        /// </summary>
        private bool _chkRegistKey = false;

        /// <summary>
        /// Folder last chosen in a save or open dialog. It is kept here and also persisted in
        /// SAVE_DIALOG_PATH.
        /// </summary>
        private string _iniDirPath = string.Empty;

        /// <summary>
        /// License一覧グリッドビューで選択されているデータのインデックスNO
        /// </summary>
        private int licenseLviewSelectNo = -1;


        /// <summary>
        /// The order of calls matters. GetInformationFromLicFile sets dstCode before SetMprId uses
        /// it. SetMprId fills macAddr and txtMPRID, which licenseFailCheck reads.
        /// licenseTableRegist creates both tables before licenseViewSet binds and fills them.
        /// PpsServiceStartCheck runs last, so it sees the rows loaded from the database.
        /// </summary>
        public LicenseManagementPageView()
        {
            InitializeComponent();

            //ライセンスファイルから固有情報を取得する
            GetInformationFromLicFile(LIC_LOCAL_FILE_PATH + LIC_LOCAL_FILE_NAME);

            //MPRIDを求める
            SetMprId();

            //ボタンの状態
            btnDisable();

            //コントロール用データテーブルの作成
            licenseTableRegist();

            //ライセンス画面の表示
            licenseViewSet();

            //PPS起動タイプの設定
            PpsServiceStartCheck();
        }

        /// <summary>
        /// Applies LangManager texts by message ID to labels, buttons and the three grid column
        /// headers. The langSel argument is not read; LangManager supplies the current language.
        /// </summary>
        public void LicenseManagementPageLanguage(int langSel)
        {
            //label
            lblLicenseList.Content = LangManager.Instance.GetMessage(50010009);
            //button
            btnRestore.Content = LangManager.Instance.GetMessage(10012022);
            btnBackup.Content = LangManager.Instance.GetMessage(10012023);
            
            lblCamLicense.Content = LangManager.Instance.GetMessage(50010012);
            lblIdLicense.Content = LangManager.Instance.GetMessage(50010013);

            lbMPRID.Content = LangManager.Instance.GetMessage(50010005);
            lbActivationKey.Content = LangManager.Instance.GetMessage(50010006);
            // The activation key and registration ID boxes are display fields, and both receive
            // the same message text.
            txtActivationKey.Text = LangManager.Instance.GetMessage(50010010);
            lbRegistrationID.Content = LangManager.Instance.GetMessage(50010007);
            txtRegistrationID.Text = LangManager.Instance.GetMessage(50010010);
            
            lbEnterRegistrationKey.Content = LangManager.Instance.GetMessage(50010008);
            lbRegistrationKey.Content = LangManager.Instance.GetMessage(50010002);

            //button
            btnLicenseAdd.Content = LangManager.Instance.GetMessage(10012001);
            btnLicenseMod.Content = LangManager.Instance.GetMessage(10012003);
            btnLicenseDel.Content = LangManager.Instance.GetMessage(10012004);
            //register button
            btnLicenseReg.Content = LangManager.Instance.GetMessage(50010014);
            // delete registkey button
            btnLicenseDelReg.Content = LangManager.Instance.GetMessage(50010015);


            ((System.Windows.Controls.GridView)gridLic.View).Columns[0].Header=LangManager.Instance.GetMessage(50010002);
            ((System.Windows.Controls.GridView)gridLic.View).Columns[1].Header=LangManager.Instance.GetMessage(50010003);
            ((System.Windows.Controls.GridView)gridLic.View).Columns[2].Header=LangManager.Instance.GetMessage(50010004);
        }

        /// <summary>
        /// ライセンス画面を表示する
        /// </summary>
        private void licenseViewSet()
        {
            // グリッドビューにライセンスコントロール用データを表示
            gridLic.DataContext = licTable;

            // ライセンス用データテーブルの初期化
            licenseTableInit();

            // ライセンス情報用データテーブルの初期化
            licenseInfoTableInit();

            // DBのライセンス情報の取り込み
            if (!licenseLoadFromDB())
            {
                // A failed load is only logged here, because licenseLoadFromDB has already shown
                // its own error box. The tables keep whatever rows were read before the failure.
                Console.WriteLine("licenseLoadFromDB()....Err");
            }

            // The totals and the match coloring are computed from the freshly loaded tables, so
            // both calls must follow the load.
            licInfoView();

            licenseFailCheck();
        }

        /// <summary>
        /// IPアドレスとライセンスの整合性確認
        /// </summary>
        private void licenseFailCheck()
        {
            // bRet true means mismatch. It stays true unless the first info row decodes and its
            // origin field equals the MPRID slice, so a row that fails to decode is also painted
            // as a mismatch.
            bool bRet = true;
            if (licInfoTable.Rows.Count > 0)
            {
                // Only the first info row is compared. The other rows do not affect the coloring.
                string localKeyString = (string)licInfoTable.Rows[0]["LicenseKey"];
                string localregnum = string.Empty;
                string localproduct = string.Empty;
                string localmodel = string.Empty;
                string localoffer = string.Empty;
                if (LicenseKeyManage.Instance.GetCheckRegistKeyInfo(localKeyString, ref localregnum, ref localproduct, ref localmodel, ref localoffer))
                {
                    // Takes characters 12 to 15 of the MPRID, so the box must hold at least 16
                    // characters for Substring to succeed.
                    string licMprId = txtMPRID.Text.Substring(12, 4);
                    if (licMprId == localoffer)
                    {
                        bRet = false;
                    }
                }
            }
            else
            {
                // With no license rows there is nothing to compare, and the grid gets the normal
                // colors.
                bRet = false;
            }

            // A mismatch paints the grid with red text on gray. Otherwise it gets black text on a
            // near-white background.
            if (bRet)
            {
                // Not match
                gridLic.Foreground = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                gridLic.Background = new SolidColorBrush(Color.FromArgb(255, 204, 204, 204));
            }
            else
            {
                // Match
                gridLic.Foreground = new SolidColorBrush(Color.FromArgb(255, 000, 0, 0));
                gridLic.Background = new SolidColorBrush(Color.FromArgb(255, 255, 252, 252));
            }
        }

        /// <summary>
        /// ボタン状態
        /// </summary>
        private void btnDisable()
        {
            // Disables all five license buttons. Called in the constructor and before a restore
            // replaces the tables.
            btnLicenseMod.IsEnabled = false;
            btnLicenseDel.IsEnabled = false;
            btnLicenseAdd.IsEnabled = false;
            btnLicenseReg.IsEnabled = false;
            btnLicenseDelReg.IsEnabled = false;
        }

        /// <summary>
        /// ボタン[ライセンス登録]の使用可、不可を設定する
        /// </summary>
        private void SetupRegisterButton()
        {
            // Enables the register button exactly when at least one grid row is still
            // unregistered. Any exception from the Select call leaves it disabled.
            try
            {
                DataRow[] drs = licTable.Select("ActFlag = false");
                if (drs.Length != 0)
                {
                    btnLicenseReg.IsEnabled = true;
                }
                else
                {
                    btnLicenseReg.IsEnabled = false;
                }
            }
            catch
            {
                btnLicenseReg.IsEnabled = false;
            }

        }
        /// <summary>
        /// テキストボックスの文字を空にする
        /// </summary>
        private void licRegKeyInit()
        {
            // Assigning Text fires txt_Changed for each box. With nothing selected, the empty
            // boxes make that handler disable the add button.
            txtRegistrationKey1.Text = string.Empty;
            txtRegistrationKey2.Text = string.Empty;
            txtRegistrationKey3.Text = string.Empty;
            txtRegistrationKey4.Text = string.Empty;
            //初期フォーカス
            txtRegistrationKey1.Focus();
        }
        /// <summary>
        /// グリッドビューで選択されているデータの登録キーをテキストボックスに表示する
        /// </summary>
        /// <param name="dr">データ行</param>
        private void LviewSelLicenseRegkeySet(DataRow dr)
        {
            // and Regkey to TEXTBOX1..4
            String w = (string)dr["RegKey"];
            // Splits the dashed grid key back into its four groups. A key with fewer than three
            // dashes would make the index access throw.
            String[] regKeys = w.Split('-');

            txtRegistrationKey1.Text = regKeys[0];
            txtRegistrationKey2.Text = regKeys[1];
            txtRegistrationKey3.Text = regKeys[2];
            txtRegistrationKey4.Text = regKeys[3];
        }
        /// <summary>
        /// グリッドビューで未選択時テキストボックスを空にする
        /// </summary>
        private void LviewSelLicenseRegkeyClear()
        {
            // Named wrapper over licRegKeyInit, used when a grid row gives nothing to show in the
            // key boxes.
            licRegKeyInit();
        }

        /// <summary>
        /// グリッドビューでデータが選択された時(クリックされた時)のイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生場所より状態・値の取得</param>
        /// <param name="e">イベントハンドラー引数</param>
        private void gridLic_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Click handler that acts as a selection toggle. licenseLviewSelectNo remembers the
            // last handled row: clicking a new row selects it, and clicking the same row again
            // clears the selection and disables the buttons. A pending row loads its key into the
            // boxes for modify or delete. A registered row enables only delete-registration.
            DataRow dr;
            bool blActFlg = false;
            MessageBoxResult msgval;

            // グリッドビューで選択されているライセンスの番号をselIdxに設定
            int selIdx = gridLic.SelectedIndex;
            // A click on empty space leaves SelectedIndex at -1, and the handler only records that
            // nothing is selected.
            if (selIdx == -1)
            {
                licenseLviewSelectNo = selIdx;
                return;
            }
            
            try
            {
                // Branch for a click when no row was selected before.
                if (licenseLviewSelectNo == -1)
                {
                    dr = this.licTable.Rows[selIdx];
                    blActFlg = (bool)dr["ActFlag"]; //登録有りの場合はTrue
                    // 未登録(ライセンス追加可)の場合
                    if (!blActFlg)
                    {
                        // [ライセンス追加]ボタンが押された場合
                        if (btnLicenseAdd.IsEnabled)
                        {
                            // An enabled add button means a full key is typed in the boxes. The
                            // Yes/No warning lets the user keep it: No clears the selection and
                            // leaves the boxes as they are.
                            string str1 = LangManager.Instance.GetMessage(50020006);
                            string str2 = LangManager.Instance.GetMessage(50020007);
                            string str3 = LangManager.Instance.GetMessage(10011003);
                            msgval = MessageBox.Show(str1 + Environment.NewLine + str2, str3, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (msgval != MessageBoxResult.Yes)
                            {
                                // キャンセルの場合は
                                licenseLviewSelectNo = -1;
                                gridLic.SelectedIndex = -1;
                                return;
                            }
                            Console.WriteLine("--- Add cancel! ---");
                        }
                        // The buttons are set after the boxes are filled. Filling them fires
                        // txt_Changed while licenseLviewSelectNo is still -1, and that handler may
                        // enable the add button, which these lines then turn off again.
                        LviewSelLicenseRegkeySet(dr);
                        // ライセンス管理ボタン制御
                        btnLicenseAdd.IsEnabled = false;
                        btnLicenseMod.IsEnabled = true;
                        btnLicenseDel.IsEnabled = true;
                        btnLicenseDelReg.IsEnabled = false;
                    }
                    // 登録(ライセンス追加不可)の場合
                    else
                    {
                        // [ライセンス追加]ボタンが押された場合
                        if (btnLicenseAdd.IsEnabled)
                        {
                            string str1 = LangManager.Instance.GetMessage(50020006);
                            string str2 = LangManager.Instance.GetMessage(50020007);
                            string str3 = LangManager.Instance.GetMessage(10011003);
                            msgval = MessageBox.Show(str1 + Environment.NewLine + str2, str3, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                            if (msgval != MessageBoxResult.Yes)
                            {
                                licenseLviewSelectNo = -1;
                                gridLic.SelectedIndex = -1;
                                return;
                            }
                            Console.WriteLine("--- Add cancel! ---");
                        }
                        // Registered rows cannot be edited. The boxes are cleared, and only
                        // delete-registration is offered.
                        LviewSelLicenseRegkeyClear();
                        // ライセンス管理ボタン制御
                        btnLicenseAdd.IsEnabled = false;
                        btnLicenseMod.IsEnabled = false;
                        btnLicenseDel.IsEnabled = false;
                        btnLicenseDelReg.IsEnabled = true;
                    }
                    // Recorded last, so a later click can tell whether the same row was clicked
                    // again.
                    licenseLviewSelectNo = selIdx;
                }
                else
                {
                    // Branch for a click on a row other than the one already selected. The same
                    // rules apply as for a first selection.
                    if (selIdx != licenseLviewSelectNo)
                    {
                        dr = this.licTable.Rows[selIdx];
                        blActFlg = (bool)dr["ActFlag"]; //登録有りの場合はTrue
                        // 未登録(ライセンス追加可)の場合
                        if (!blActFlg)
                        {
                            // [ライセンス追加]ボタンが押された場合
                            if (btnLicenseAdd.IsEnabled)
                            {
                                string str1 = LangManager.Instance.GetMessage(50020006);
                                string str2 = LangManager.Instance.GetMessage(50020007);
                                string str3 = LangManager.Instance.GetMessage(10011003);
                                msgval = MessageBox.Show(str1 + Environment.NewLine + str2, str3, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                                if (msgval != MessageBoxResult.Yes)
                                {
                                    licenseLviewSelectNo = -1;
                                    gridLic.SelectedIndex = -1;
                                    return;
                                }
                                Console.WriteLine("--- Add cancel! ---");
                            }
                            LviewSelLicenseRegkeySet(dr);
                            // ライセンス管理ボタン制御
                            btnLicenseAdd.IsEnabled = false;
                            btnLicenseMod.IsEnabled = true;
                            btnLicenseDel.IsEnabled = true;
                            btnLicenseDelReg.IsEnabled = false;
                        }
                        // 登録(ライセンス追加不可)の場合
                        else
                        {
                            // [ライセンス追加]ボタンが押された場合
                            if (btnLicenseAdd.IsEnabled)
                            {
                                string str1 = LangManager.Instance.GetMessage(50020006);
                                string str2 = LangManager.Instance.GetMessage(50020007);
                                string str3 = LangManager.Instance.GetMessage(10011003);
                                msgval = MessageBox.Show(str1 + Environment.NewLine + str2, str3, MessageBoxButton.YesNo, MessageBoxImage.Warning);
                                if (msgval != MessageBoxResult.Yes)
                                {
                                    licenseLviewSelectNo = -1;
                                    gridLic.SelectedIndex = -1;
                                    return;
                                }
                                Console.WriteLine("--- Add cancel! ---");
                            }
                            LviewSelLicenseRegkeyClear();
                            // ライセンス管理ボタン制御
                            btnLicenseAdd.IsEnabled = false;
                            btnLicenseMod.IsEnabled = false;
                            btnLicenseDel.IsEnabled = false;
                            btnLicenseDelReg.IsEnabled = true;
                        }
                        licenseLviewSelectNo = selIdx;
                    }
                    else
                    {
                        // Second click on the selected row. Everything is cleared, and the
                        // selection is dropped from both the grid and licenseLviewSelectNo.
                        dr = this.licTable.Rows[selIdx];
                        blActFlg = (bool)dr["ActFlag"]; //登録有りの場合はTrue
                        // ライセンス追加グレー
                        LviewSelLicenseRegkeyClear();
                        // ライセンス管理ボタン制御
                        btnLicenseAdd.IsEnabled = false;
                        btnLicenseMod.IsEnabled = false;
                        btnLicenseDel.IsEnabled = false;
                        btnLicenseDelReg.IsEnabled = false;
                        gridLic.SelectedIndex = -1;
                        licenseLviewSelectNo = -1;
                    }
                }

                // テキストログ登録
                Console.WriteLine("[idx:" + selIdx.ToString() + "]");
                // dr is assigned on every path that reaches this point, so the key of the row just
                // handled is logged.
                Console.WriteLine(" Regkey:" + dr["RegKey"]);
            }
            catch (Exception ex)
            {
                // Exceptions such as a failed cast of a row field are shown as a warning and do
                // not escape the handler.
                string str1 = LangManager.Instance.GetMessage(10011003);
                System.Windows.MessageBox.Show(ex.Message, str1, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// [ライセンス管理]を呼び出す
        /// </summary>
        /// <param name="sender">イベント発生場所より状態・値の取得</param>
        /// <param name="e">イベントハンドラー引数</param>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // ライセンス追加グレー
            LviewSelLicenseRegkeyClear();
            // ライセンス管理ボタン制御
            btnLicenseAdd.IsEnabled = false;
            // Starts with an empty key entry and no selection, so that txt_Changed, which checks
            // licenseLviewSelectNo, can enable the add button once all four boxes are full.
            btnLicenseMod.IsEnabled = false;
            btnLicenseDel.IsEnabled = false;

            gridLic.SelectedIndex = -1;
            licenseLviewSelectNo = -1;
        }

        /// <summary>
        /// ボタン[ライセンス追加]を押して呼び出されるイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生場所より状態・値の取得</param>
        /// <param name="e">イベントハンドラ引数</param>
        private void btnLicenseAdd_Click(object sender, RoutedEventArgs e)
        {
            // テキストボックスが空でない時
            if (!String.IsNullOrEmpty(txtRegistrationKey1.Text))
                if (!String.IsNullOrEmpty(txtRegistrationKey2.Text))
                    if (!String.IsNullOrEmpty(txtRegistrationKey3.Text))
                        if (!String.IsNullOrEmpty(txtRegistrationKey4.Text))
                        {
                            //信頼性の向上
                            string regStr = txtRegistrationKey1.Text + txtRegistrationKey2.Text
                                  + txtRegistrationKey3.Text + txtRegistrationKey4.Text;
                            // strResult stays null, so licenseRegKeyCheck reports duplicates and
                            // invalid keys in its own message boxes.
                            string strResult = null;
                            if (licenseRegKeyCheck(regStr, REGKEY_CHK_WITHDUP, ref strResult) == true)
                            {
                                _chkRegistKey = true;
                            }
                            else
                            {
                                // 入力したライセンスキーは異なっています。
                                licRegKeyInit();
                                _chkRegistKey = false;
                            }

                            // A failed check has already cleared the boxes, so nothing is added.
                            if (_chkRegistKey == false)
                            {
                                return;
                            }

                            // テキストボックス1..4が空でない時
                            if (!String.IsNullOrEmpty(txtRegistrationKey1.Text))
                                if (!String.IsNullOrEmpty(txtRegistrationKey2.Text))
                                    if (!String.IsNullOrEmpty(txtRegistrationKey3.Text))
                                        if (!String.IsNullOrEmpty(txtRegistrationKey4.Text))
                                        {
                                            // New rows start pending: ActSts is empty and ActFlag
                                            // is false. ModelName and RegNum come from the fields
                                            // the check just set.
                                            DataRow dr = this.licTable.NewRow();
                                            dr["RegKey"] = txtRegistrationKey1.Text + "-" + txtRegistrationKey2.Text + "-"
                                                         + txtRegistrationKey3.Text + "-" + txtRegistrationKey4.Text;
                                            dr["ModelName"] = ModelName;
                                            dr["ActSts"] = "";
                                            dr["ActFlag"] = false;
                                            dr["RegNum"] = _RegistrationNo;
                                            //以下データの確認
                                            // ライセンストテーブルに1行分のデータを追加する。
                                            licTable.Rows.Add(dr);

                                            // ライセンス情報テーブルに1行分のデータを追加する。
                                            DataRow dr2 = this.licInfoTable.NewRow();
                                            // The info row keeps the dashless form of the same
                                            // key. RegistLicense and the delete handlers pair the
                                            // two tables by comparing keys in this form.
                                            dr2["LicenseKey"] = txtRegistrationKey1.Text + 
                                                                txtRegistrationKey2.Text + 
                                                                txtRegistrationKey3.Text + 
                                                                txtRegistrationKey4.Text;
                                            dr2["LicenseKeyState"] = false;
                                            dr2["Product"] = ModelName;
                                            licInfoTable.Rows.Add(dr2);

                                            // テキストボックスの文字を削除
                                            licRegKeyInit();
                                            
                                            // add LIC-kazu
                                            licInfoView();
                                            
                                            //登録Button
                                            SetupRegisterButton();
                                        }
                        }
        }

        // ライセンスキー登録確認
        /// <summary>
        ///  ライセンス情報情報を画面に反映させる
        /// </summary>
        private void licInfoView()
        {
            // Recomputes the totals from licInfoTable. Each Product is compared by exact string
            // equality, and unknown names add nothing. Main models and each four-camera option add
            // 4 cameras, a one-camera option adds 1, and the ID options add 1000, 1000, 5000,
            // 10000 or 150000. For example, a main model, one four-camera option, the base ID
            // option and the 5000 option give 8 cameras and 6000 IDs.
            int iCamera = 0;
            int iId = 0;
            string str;
            try
            {
                foreach (DataRow drinfo in licInfoTable.Rows)
                {
                    str = (string)drinfo["Product"];
                    if (str != null)
                    {
                        if (str == "WV-ASF900" || str == "WV-ASF900W")
                        {
                            // Main model pair, counted with CAMERA_STD_MAXNUM (4).
                            iCamera += CAMERA_STD_MAXNUM;
                        }
                        else if (str == "WV-ASF950" || str == "WV-ASF950W" || str == "WV-ASF950/CH" || str == "WV-ASF950R" || str == "WV-ASF950UGW")
                        {
                            iCamera += CAMERA_STD_MAXNUM;
                        }
                        else if (str == "WV-ASFE901" || str == "WV-ASFE901W")
                        {
                            // Single-camera option, one camera per row.
                            iCamera += 1;
                        }
                        else if (str == "WV-ASFE904" || str == "WV-ASFE904W")
                        {
                            // Four-camera option.
                            iCamera += 4;
                        }
                        else if (str == "WV-ASFE9000" || str == "WV-ASFE9000W")
                        {
                            // ID options count toward iId, the face-registration limit, not toward
                            // cameras.
                            iId += 1000;
                        }
                        else if (str == "WV-ASFE9001" || str == "WV-ASFE9001W")
                        {
                            iId += 1000;
                        }
                        else if (str == "WV-ASFE9005" || str == "WV-ASFE9005W")
                        {
                            iId += 5000;
                        }
                        else if (str == "WV-ASFE9010" || str == "WV-ASFE9010W")
                        {
                            iId += 10000;
                        }
                        else if (str == "WV-ASFE9150" || str == "WV-ASFE9150W")
                        {
                            // Largest ID option, 150000 per row.
                            iId += 150000;
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                    }
                }
            }
            catch (Exception e)
            {
                // An exception while reading the rows, for example a cast of a null Product, is
                // logged, and the totals reached so far are still shown.
                Console.WriteLine(e.Message);
            }
            // 認証カメラ数
            lblCamLicense.Visibility = Visibility.Visible;
            tbkCamLicense.Text = iCamera.ToString();
            // 認証顔登録上限数
            if (iId == 0)
            {
                // The ID line is hidden when no ID option is present, while the camera total is
                // always shown.
                lblIdLicense.Visibility = Visibility.Hidden;
                tbkIdLicense.Text = string.Empty;
            }
            else
            {
                lblIdLicense.Visibility = Visibility.Visible;
                tbkIdLicense.Text = iId.ToString();
            }
        }


        /// <summary>
        /// ボタン[ライセンス修正]を押して呼び出されるイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生場所より状態・値の取得</param>
        /// <param name="e">イベントハンドラ引数</param>
        private void btnLicenseMod_Click(object sender, RoutedEventArgs e)
        {
            //ライセンスチェック
            string regStr = txtRegistrationKey1.Text + txtRegistrationKey2.Text
                  + txtRegistrationKey3.Text + txtRegistrationKey4.Text;
            // Modify works on the row selected in the grid, using the key currently typed in the
            // four boxes.
            string strResult = null;
            // Skips the duplicate scan, so a row can be saved again with its own unchanged key.
            // Failure returns without touching the tables.
            if (licenseRegKeyCheck(regStr, REGKEY_CHK_WITHOUTDUP, ref strResult) == true)
            {
                _chkRegistKey = true;
            }
            else
            {
                _chkRegistKey = false;
                return;
            }


            try
            {
                // The selected index is read here, before the selection is reset further down.
                // Only the key, model and registration number change, and the row stays pending.
                DataRow dr = this.licTable.Rows[gridLic.SelectedIndex];
                String wRegKey = (string)dr["RegKey"];
                dr["RegKey"] = txtRegistrationKey1.Text + "-" + txtRegistrationKey2.Text + "-"
                                + txtRegistrationKey3.Text + "-" + txtRegistrationKey4.Text;
                dr["ModelName"] = ModelName;
                dr["RegNum"] = this._RegistrationNo;
                // ライセンス登録テキストボックスをクリア
                licRegKeyInit();

                // ボタン制御を設定
                btnLicenseAdd.IsEnabled = false;
                btnLicenseDel.IsEnabled = false;
                btnLicenseMod.IsEnabled = false;
                licenseLviewSelectNo = -1;
                gridLic.SelectedIndex = licenseLviewSelectNo;


                // The old grid key, stripped of dashes, locates the matching info row, whose key
                // and product are then replaced. break stops at the first match.
                string strWork = wRegKey.Substring(0, 4) + wRegKey.Substring(5, 4) + wRegKey.Substring(10, 4) + wRegKey.Substring(15, 4);
                string wLKey = string.Empty;
                foreach (DataRow drinfo in licInfoTable.Rows)
                {
                    wLKey = (string)drinfo["LicenseKey"];
                    if ((wLKey) == strWork)
                    {
                        // ライセンスキーを再構成して保存する
                        drinfo["LicenseKey"] = regStr;
                        drinfo["Product"] = ModelName;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows a warning when the update fails, for example when no row is selected
                // (index -1), and skips the total refresh.
                string str1 = LangManager.Instance.GetMessage(10021006);
                string str2 = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(str1 + Environment.NewLine + ex.Message, str2, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            //認証カメラ数取得
            licInfoView();
        }

        /// <summary>
        /// ボタン[ライセンス削除]を押して呼び出されるイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生場所より状態・値の取得</param>
        /// <param name="e">イベントハンドラ引数</param>
        private void btnLicenseDel_Click(object sender, RoutedEventArgs e)
        {

            // 選択されたグリッド項目を取得する。
            DataRowView drv = (DataRowView)gridLic.SelectedItem;
            // SelectedItem is a DataRowView because the grid is bound to licTable.
            if (drv == null)
            {
                return;
            }

            // Only pending rows are removed from the tables. For a registered row only the boxes
            // are cleared and the buttons refreshed, and licenseDelete handles removal from the
            // database.
            bool blActFlg = (bool)drv.Row["ActFlag"]; //登録有りの場合はTrue
            // 未登録の場合
            if (!blActFlg)
            {
                // ライセンス情報テーブルからの削除
                string strRegKey = (string)drv.Row["RegKey"];
                string strWork = strRegKey.Substring(0, 4) + strRegKey.Substring(5, 4) + strRegKey.Substring(10, 4) + strRegKey.Substring(15, 4);
                string wLKey = string.Empty;
                foreach (DataRow drinfo in licInfoTable.Rows)
                {
                    wLKey = (string)drinfo["LicenseKey"];
                    if (wLKey == strWork)
                    {
                        // These rows were added without AcceptChanges, so Delete removes the row
                        // from the collection outright. The break is needed because the foreach
                        // must not continue over a changed collection.
                        drinfo.Delete();
                        break;
                    }
                }

                // ライセンステーブルからの削除
                licTable.Rows.RemoveAt(gridLic.SelectedIndex);

                // ボタン制御を設定
                btnLicenseMod.IsEnabled = false;
                // The licTable row is removed by index, so the selection is reset afterwards to
                // avoid pointing at a different row.
                btnLicenseDel.IsEnabled = false;
                licenseLviewSelectNo = -1;
                gridLic.SelectedIndex = licenseLviewSelectNo;

            }

            // 選択を解除する
            drv = null;

            // ライセンス登録用テキストボックスをクリア
            licRegKeyInit();

            //カメラ数登録値表示　以下ライセンステーブルから判定
            licInfoView();
            //登録Buttonの制御
            SetupRegisterButton();
        }

        /// <summary>
        /// すべてのライセンス状態を「登録済」に変更
        /// </summary>
        private void AllStsActivated()
        {
            // Marks every pending row as registered by setting ActSts to LIC_ACTIVATED and ActFlag
            // to true. Any exception is swallowed.
            try
            {
                DataRow[] drs = licTable.Select("ActFlag = false");
                if (drs.Length != 0)
                {
                    foreach (DataRow dr in drs)
                    {
                        dr["ActSts"] = LIC_ACTIVATED;
                        dr["ActFlag"] = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// ライセンス明細データテーブルを取得して、
        /// ライセンス情報データテーブルの各項目の初期化を行う
        /// 
        /// ライセンス状態（1=登録、2=登録（更新））となっているものに対し、
        /// ４項目のライセンスキーから
        /// 正式なライセンスかどうかの認証を行わせ、ライセンスキーの整合性チェックを行う。
        /// ライセンス名ライセンスチャンネル数、ライセンス有効期限を取得する
        /// </summary>
        private bool RegistLicense()
        {
            // 画面上に表示されているライセンスキーを１件づつ処理を行う。
            string strRegKey = string.Empty;
            // Prepares the info rows for insertion. For each pending grid row it finds the info
            // row with the same dashless key, sets its state to 2, and copies in the model, the
            // license name and channel count decoded from the key, an expiration date, the MAC
            // address as user, and the current time. licenseRegist then inserts exactly the rows
            // with state 2.
            string strWork = string.Empty;
            string licensename = string.Empty;
            short licensecount = 0;
            // UTCの現在時刻を取得する。
            DateTime nowDateTime = DateTime.Now;
            // The same UTC text is used as both create and update time for all rows in one
            // registration run.
            String strNowTime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(nowDateTime);

            foreach (DataRow drLic in licTable.Rows) //ライセンス一覧より１行ずつ行う。
            {
                // Registered rows (ActFlag true) are skipped, so only the keys added since the
                // last registration are prepared.
                if (!(bool)drLic["ActFlag"])  //テーブルActFlagがFalseの場合D
                {
                    // RegKeyを"-"無しのデータを作る。
                    strRegKey = (string)drLic["RegKey"];
                    // Removes the dashes so the key can be matched to LicenseKey, e.g.
                    // "1234-5678-9012-3456" to "1234567890123456".
                    strWork = strRegKey.Substring(0, 4) + strRegKey.Substring(5, 4) + strRegKey.Substring(10, 4) + strRegKey.Substring(15, 4);
                    // ライセンステーブルよりライセンス情報テーブルの対象データを探す
                    foreach (DataRow drinfo in licInfoTable.Rows)
                    {
                        string wLKey = (string)drinfo["LicenseKey"];
                        // ライセンステーブルRegKeyとライセンス情報テーブルのLicenseKeyが等しい
                        if (strWork == wLKey)
                        {
                            // ライセンス状態(正式キー)
                            drinfo["LicenseKeyState"] = 2;
                            // Product is taken again from the grid row, so a key changed by modify
                            // is stored with its current model.
                            drinfo["Product"] = drLic["ModelName"];

                            // ライセンス名、チャンネル数の取得
                            if (LicenseKeyManage.Instance.GetLicenseNameFromRegsirationKey(strWork, ref licensename, ref licensecount))
                            {
                                // ライセンス名を保存する
                                drinfo["LicenseName"] = licensename;
                                // チャンネル数を保存する
                                drinfo["ChNumber"] = licensecount;
                            }

                            // ライセンス有効期限の保存
                            if ("Demo-base license" == (string)drinfo["LicenseName"])
                            {
                                // 現在からトライ期間を計算
                                drinfo["ExpirationDate"] = DtimeConvert.Instance.ConvertLocalToUtcDatetime(DateTime.Now.AddDays(90));
                            }
                            else
                            {
                                // Only the license name "Demo-base license" gets an expiry, 90
                                // days from now. Every other name gets strNoLimitDate.
                                drinfo["ExpirationDate"] = strNoLimitDate;
                            }

                            // ライセンス情報の登録情報ユーザID(WV-ASF900本体に登録時にはMACアドレスを格納する)
                            drinfo["CreateUser"] = macAddr;
                            // CreateUser and UpdateUser both hold macAddr, which is empty if
                            // SetMprId could not read a MAC address.
                            drinfo["CreateDateTime"] = strNowTime;
                            // ライセンス情報の更新情報ユーザID(WV-ASF900本体に登録時にはMACアドレスを格納する)
                            drinfo["UpdateUser"] = macAddr;
                            drinfo["UpdateDateTime"] = strNowTime;
                            break;
                        }
                    }
                }
            }

            // The result is always true. licenseRegist still branches on it.
            return true;
        }
        /// <summary>
        /// ボタン[ライセンス登録]押して呼び出されるイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生場所より状態・値の取得</param>
        /// <param name="e">イベントハンドラ引数</param>
        private void btnLicenseReg_Click(object sender, RoutedEventArgs e)
        {
            // Asks for OK/Cancel confirmation, with OK as the default. Any other result leaves the
            // tables untouched.
            string str1 = LangManager.Instance.GetMessage(50020001);
            string str2 = LangManager.Instance.GetMessage(50020002);
            string str3 = LangManager.Instance.GetMessage(10011002);
            MessageBoxResult msgval = MessageBox.Show(str1 + Environment.NewLine + str2, str3, MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK);
            if (msgval != MessageBoxResult.OK)
            {
                return;
            }

            licenseRegist(); //ライセンスの登録
        }

        /// <summary>
        /// ボタン[登録削除]押して呼び出されるイベントハンドラ
        /// </summary>
        /// <param name="sender">イベント発生場所より状態・値の取得</param>
        /// <param name="e">イベントハンドラ引数</param>
        private void btnLicenseDelReg_Click(object sender, RoutedEventArgs e)
        {
            // Removes a registered key from the database and from both tables after confirmation.
            // Cancel or closing the box only clears the selection.
            string str1 = LangManager.Instance.GetMessage(50020025);
            string str2 = LangManager.Instance.GetMessage(10011002);
            MessageBoxResult msgval = MessageBox.Show(str1, str2, MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK);
            if (msgval != MessageBoxResult.OK)
            {
                // キャンセルかクローズ時の処理
                // ライセンス削除
                licenseLviewSelectNo = -1;
                // Closing the box counts as cancel, because only OK proceeds.
                gridLic.SelectedIndex = -1;
            }
            else
            {
                // グリッドビューで選択されているライセンスの番号をselIdxに設定
                int selIdx = gridLic.SelectedIndex;
                // ライセンステーブル件数取得
                int licinfoCnt = licTable.Rows.Count;
                // ライセンステーブルの行データの取り出し
                DataRow drlicense = licTable.Rows[selIdx];

                // ライセンスKey取得
                string licModelName = (string)drlicense["ModelName"];
                // A model name starting with the 950 main prefix cannot be removed while other
                // rows remain, so the main model must be the last key deleted. For example, with a
                // main model and one option listed, deleting the main model is refused, and after
                // the option is deleted the count is 1 and it goes through.
                if ((licModelName != null) && (licinfoCnt != 1))
                {
                    if (licModelName.StartsWith("WV-ASF950"))
                    {   // 選択登録Keyの製品NoがWV-ASF950の場合
                        // ライセンス解除メッセージ3の確認が必要.
                        string str3 = LangManager.Instance.GetMessage(50020026);
                        string str4 = LangManager.Instance.GetMessage(10011003);
                        MessageBox.Show(str3, str4, MessageBoxButton.OK, MessageBoxImage.Warning);
                        licenseLviewSelectNo = -1;
                        gridLic.SelectedIndex = -1;
                        return; //メッセージ3の場合は繰り返し選択した行がコントロールに反映したRERETUN
                    }
                }

                string strRegKey = (string)drlicense["RegKey"];
                /* ライセンス情報テーブルからの削除指示を出す */
                DataRow drinfo = licInfoTable.Rows[selIdx];
                // ライセンスキー取得
                string licinfoKey = (string)drinfo["LicenseKey"];
                // drinfo is taken at the same index as the grid row, so this step assumes both
                // tables hold matching rows in the same order. Its dashless LicenseKey is the key
                // sent to licenseDelete.
                string emsgtmp = string.Empty;
                if (licenseDelete(licinfoKey, ref emsgtmp)) // license削除(DB,WV900)
                {
                    // Both rows are removed only after the database delete succeeds. Because they
                    // were added without AcceptChanges, Delete drops them from their tables, and
                    // the totals are then recomputed.
                    drlicense.Delete();
                    drinfo.Delete();

                    //カメラ数登録値　以下ライセンステーブルから判定
                    licInfoView();

                    // Success message after the database delete and the table updates.
                    string str5 = LangManager.Instance.GetMessage(10020001);
                    string str6 = LangManager.Instance.GetMessage(10011001);
                    MessageBox.Show(str5, str6, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                    // A failure shows the exception text from licenseDelete and leaves both tables
                    // unchanged.
                    string str7 = LangManager.Instance.GetMessage(10011004);
                    MessageBox.Show(emsgtmp, str7, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                // The selection is reset on both outcomes.
                licenseLviewSelectNo = -1;
                gridLic.SelectedIndex = -1;
            }
        }
        /// <summary>
        /// ライセンス登録
        /// </summary>
        private void licenseRegist()
        {
            // 登録処理
            int licRegist = 0;
            // 0:切り替えなし(or invalid),
            // -1:切り替えでcontinue,
            // -2:切り替えでreturn,
            // -4:取得失敗
            int licRegistId = 0;
            // Validates the model mix before anything is written. strMsg collects model errors and
            // licRegist gets -1 (second main model), -2 (minimal system or option cap) or -4
            // (option without main). strMsgId collects ID-option errors with codes in licRegistId.
            // Any message stops registration. Otherwise RegistLicense prepares the rows, rows with
            // state 2 are inserted into license_info, and all grid rows are marked activated.
            string strMsg = string.Empty;
            string strMsgId = string.Empty;
            // 拡張オプション（WV-ASFE901/WV-ASFE904）の登録キー
            string[] regKeyC900 = new string[CAMERA_OPT_MAXNUM] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
                                                                string.Empty };

            // 主型式(WV-ASF900/WV-ASF950)
            string regKey900 = string.Empty;

            // 主型式のカメラ数
            short cntC900 = 0;
            // 拡張オプション（WV-ASFE901/WV-ASFE904）のカメラ数
            short cntOptC900 = 0;
            // 拡張オプション（WV-ASFE901/WV-ASFE904）の登録件数
            short idxC900 = 0;

            // 拡張オプション基本（WV-ASFE9000）
            string regKeyOpt9000 = string.Empty;

            // First pass: finds the main model, whose name starts with either main prefix. A
            // second main row stops the scan with a duplicate message.
            foreach (DataRow dr in licTable.Rows)
            {
                string modelStr = (string)dr["ModelName"];
                if (modelStr != null)
                {
                    if ((modelStr.StartsWith("WV-ASF950")) || (modelStr.StartsWith("WV-ASF900")))
                    {
                        // 主型式の登録数が重複している場合
                        if (!string.IsNullOrEmpty(regKey900))
                        {
                            // -1 also skips the option checks below, so only this message is
                            // shown.
                            licRegist = -1;
                            string str1 = LangManager.Instance.GetMessage(50020010);
                            strMsg = str1;
                            break;
                        }
                        regKey900 = (string)dr["RegKey"];
                        // A registered main model allows CAMERA_STD_MAXNUM cameras. cntC900 stays
                        // 0 when there is none, and the option checks test that.
                        cntC900 = CAMERA_STD_MAXNUM;
                    }
                }
            }

            // 拡張オプション系の確認
            if (licRegist == 0)
            {
                // 拡張オプションの確認（WV-ASF900,WV-ASF950のみに登録できる）
                short cntC9 = 0;
                // Second pass: camera options need a main model, are refused when
                // MainWindow.faceMinimalSystem is "1", and may add at most CAMERA_OPT_MAXNUM
                // cameras in total.
                foreach (DataRow dr in licTable.Rows)
                {
                    string modelStr = (string)dr["ModelName"];
                    if (modelStr != null)
                    {
                        if ((modelStr.StartsWith("WV-ASFE901")) || (modelStr.StartsWith("WV-ASFE904")))
                        {
                            // 主型式が登録されていない場合
                            if (cntC900 == 0)
                            {
                                // An option without a main model stops the pass with -4.
                                licRegist = -4;
                                string str2 = LangManager.Instance.GetMessage(50020013);
                                strMsg = str2;
                                break;
                            }

                            // On a minimal system no camera option can be registered at all.
                            if (MainWindow.faceMinimalSystem == "1")
                            {
                                // FACE MINIMUMの場合
                                strMsg = LangManager.Instance.GetMessage(50020011);
                                licRegist = -2;
                                break;
                            }

                            // プラスオプションをカウント
                            if (modelStr.StartsWith("WV-ASFE901"))
                            {
                                // cntC9 is the camera count of this row: 1 for the single option,
                                // 4 for the four-camera option.
                                cntC9 = 1;
                            }
                            else if (modelStr.StartsWith("WV-ASFE904"))
                            {
                                cntC9 = 4;
                            }

                            // プラスオプション登録可能件数オーバーの場合
                            if (CAMERA_OPT_MAXNUM < (cntOptC900 + cntC9))
                            {
                                // The row that would exceed 16 is not stored, and its message is
                                // kept while the loop continues. For example, four four-camera
                                // options reach 16, so a fifth option of either kind gives 17 and
                                // is refused.
                                strMsg = LangManager.Instance.GetMessage(50020011);
                                licRegist = -2;
                            }
                            else
                            {
                                // Every stored option adds at least one camera and the total never
                                // exceeds 16, so idxC900 stays within the 16-slot array.
                                regKeyC900[idxC900] = (string)dr["RegKey"];
                                cntOptC900 += cntC9;
                                idxC900++;
                            }
                        }
                        else if (modelStr.StartsWith("WV-ASFE951")) //特注
                        {
                            // 主型式が登録されていない場合
                            if (cntC900 == 0)
                            {
                                // This option has the same two rules, a main model first and no
                                // minimal system, with its own messages. It adds no camera count
                                // here.
                                licRegist = -4;
                                strMsg = LangManager.Instance.GetMessage(50020027);
                                break;
                            }

                            if (MainWindow.faceMinimalSystem == "1")
                            {
                                // FACE MINIMUMの場合
                                strMsg = LangManager.Instance.GetMessage(50020028);
                                licRegist = -2;
                                break;
                            }

                        }
                    }
                }

                // 拡張オプション基本の確認 0831:WV-ASFE9000
                foreach (DataRow dr in licTable.Rows)
                {
                    // Third pass: the base ID option. It is refused on a minimal system, allowed
                    // only once, and needs a main model. StartsWith also matches its W variant.
                    string modelStr = (string)dr["ModelName"];
                    if (modelStr != null)
                    {
                        if (modelStr.StartsWith("WV-ASFE9000"))
                        {
                            if (MainWindow.faceMinimalSystem == "1")
                            {
                                // FACE MINIMUMの場合
                                strMsg = LangManager.Instance.GetMessage(50020029);
                                licRegist = -2;
                                break;
                            }
                            // 拡張オプション基本が重複している場合
                            if (!string.IsNullOrEmpty(regKeyOpt9000))
                            {
                                // A second base ID option only sets the ID error, so a model error
                                // found earlier is still reported alongside it.
                                licRegistId = -1;
                                string str4 = LangManager.Instance.GetMessage(50020014);
                                strMsgId = str4;
                                break;
                            }

                            // 主型式の登録が既に登録されている場合

                            if (regKey900 != string.Empty)
                            {
                                // 請求Keyを保持
                                regKeyOpt9000 = (string)dr["RegKey"];
                            }
                            else
                            {
                                // The base ID option needs a main model, which regKey900 shows.
                                licRegistId = -4;
                                string str5 = LangManager.Instance.GetMessage(50020016);
                                strMsgId = str5;
                                break;
                            }
                        }
                    }
                }

                // 拡張オプションの確認
                if (licRegistId == 0)
                {
                    // Fourth pass, reached only when the base ID checks passed: if no base ID
                    // option was found, any of the four larger ID options is refused.
                    foreach (DataRow dr in licTable.Rows)
                    {
                        // 拡張オプション基本が登録されていない場合
                        if (regKeyOpt9000 == string.Empty)
                        {
                            string modelStr = (string)dr["ModelName"];
                            if (modelStr != null)
                            {
                                // 拡張オプションの確認
                                if ((modelStr.StartsWith("WV-ASFE9001")) || (modelStr.StartsWith("WV-ASFE9005"))
                                    || (modelStr.StartsWith("WV-ASFE9010")) || (modelStr.StartsWith("WV-ASFE9150")))
                                {
                                    // Reports the first larger ID option found without a base and
                                    // stops.
                                    licRegistId = -4;
                                    string str6 = LangManager.Instance.GetMessage(50020015);
                                    strMsgId = str6;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Both groups of messages are joined with a newline and shown together. Nothing is
            // written when either group has one.
            if ((strMsg != string.Empty) || (strMsgId != string.Empty))
            {
                // エラーメッセージの作成
                string strErr = string.Empty;
                if (strMsg != string.Empty)
                {
                    strErr += strMsg;
                    if (strMsgId != string.Empty)
                    {
                        strErr += Environment.NewLine;
                    }
                }
                if (strMsgId != string.Empty)
                {
                    strErr += strMsgId;
                }
                // Only the warning is shown in this branch. The tables and the database stay as
                // they were.
                string str1 = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(strErr, str1, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                // 拡張オプション基本が登録された場合
                if (regKeyOpt9000 != string.Empty)
                {
                    // ASF950連携Service bootup モード切り替え
                    ServiceControl.Instance.PpsEnableSet();
                }
                // ライセンスの登録用具体処理
                bool retval = RegistLicense();

                // When a base ID option was accepted, ServiceControl.PpsEnableSet has already run
                // before the rows were prepared.
                if (retval)
                {
                    string omm_connect_sql = getOmmConnectSql(); //DB接続

                    Npgsql.NpgsqlConnection omm = new Npgsql.NpgsqlConnection(omm_connect_sql);
                    omm.Open();
                    try
                    {
                        // Inserts one license_info row for each info row with state 2, then sets
                        // that row's state to 1. Rows already at state 1 from the database are not
                        // inserted again.
                        foreach (DataRow ldrinfo in licInfoTable.Rows)
                        {
                            // ライセンス情報テーブルの状態が登録の時は、ライセンス情報にライセンスキー情報をInsertする。
                            
                            if ((short)ldrinfo["LicenseKeyState"] == 2)
                            {
                                // The license_key_state column receives 0 for "Demo-base license"
                                // and 1 for other names. licenseLoadFromDB later lists only
                                // state-1 rows in the grid.
                                short trialflg = 0;
                                if ((string)ldrinfo["LicenseName"] != "Demo-base license")
                                {
                                    trialflg = 1;
                                }
                                // Text values go in as parameters. The three timestamps are
                                // formatted by DtimeConvert.ConvertDatetimeType and placed in the
                                // SQL text in quotes.
                                string insertSql = "INSERT INTO license_info (license_key, license_key_state, product, license_name, ch_numbar, expiration_date, create_user, create_datetime, update_user, update_datetime) ";
                                insertSql = insertSql + "values( ";
                                insertSql = insertSql + "@license_key" + ",";
                                insertSql = insertSql + "@license_key_state" + ",";
                                insertSql = insertSql + "@product" + ",";
                                insertSql = insertSql + "@license_name" + ",";
                                insertSql = insertSql + "@ch_numbar" + ",";
                                // ExpirationDate and the timestamps were assigned as strings in
                                // RegistLicense. The DateTime columns hold them converted, which
                                // is why they are cast back to DateTime here.
                                DateTime tempDt = (DateTime)ldrinfo["ExpirationDate"];
                                string eDate = DtimeConvert.Instance.ConvertDatetimeType(tempDt);
                                insertSql = insertSql + "'" + eDate + "'" + ",";
                                insertSql = insertSql + "@create_user" + ",";
                                tempDt = (DateTime)ldrinfo["CreateDateTime"];
                                string cDate = DtimeConvert.Instance.ConvertDatetimeType(tempDt);
                                insertSql = insertSql + "'" + cDate + "'" + ",";
                                insertSql = insertSql + "@update_user" + ",";
                                tempDt = (DateTime)ldrinfo["UpdateDateTime"];
                                string uDate = DtimeConvert.Instance.ConvertDatetimeType(tempDt);
                                insertSql = insertSql + "'" + uDate + "'" + "";
                                insertSql = insertSql + ");";
                                Npgsql.NpgsqlCommand cmdInsert = new Npgsql.NpgsqlCommand(insertSql, omm);
                                cmdInsert.Parameters.AddWithValue("@license_key", ldrinfo["LicenseKey"]);
                                cmdInsert.Parameters.AddWithValue("@license_key_state", trialflg);
                                cmdInsert.Parameters.AddWithValue("@product", ldrinfo["Product"]);
                                cmdInsert.Parameters.AddWithValue("@license_name", ldrinfo["LicenseName"]);
                                cmdInsert.Parameters.AddWithValue("@ch_numbar", ldrinfo["ChNumber"]);
                                cmdInsert.Parameters.AddWithValue("@create_user", ldrinfo["CreateUser"]);
                                cmdInsert.Parameters.AddWithValue("@update_user", ldrinfo["UpdateUser"]);
                                // ExecuteNonQuery returns the affected row count, which is only
                                // logged.
                                int result = cmdInsert.ExecuteNonQuery();
                                Console.WriteLine("It was added {0} lines in table license_info", result);

                                //ライセンス情報テーブルの状態を「登録」へに書き換える
                                ldrinfo["LicenseKeyState"] = 1;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // An insert error is shown with the exception text and ends the loop, so
                        // later rows keep state 2.
                        string str6 = LangManager.Instance.GetMessage(10021003);
                        string str7 = LangManager.Instance.GetMessage(10011004);
                        MessageBox.Show(str6 + Environment.NewLine + e.Message, str7, MessageBoxButton.OK, MessageBoxImage.Error);
                        Console.WriteLine("Error DB Insert failed");
                    }
                    finally
                    {
                        // The connection is closed on both success and failure.
                        omm.Close();
                    }

                    // [ライセンス一覧]に表示されているAllの状態を「登録 済み」に変更
                    AllStsActivated();
                    //PPS起動タイプの設定
                    PpsServiceStartCheck();
                    // テキストボックスの文字を削除
                    btnLicenseAdd.IsEnabled = false;
                    // After the inserts the grid rows are marked activated, the service start type
                    // is recomputed, all edit buttons are disabled and the key boxes are cleared.
                    btnLicenseMod.IsEnabled = false;
                    btnLicenseDel.IsEnabled = false;
                    btnLicenseReg.IsEnabled = false;
                    licRegKeyInit();

                    // Final information message at the end of the registration run.
                    string str8 = LangManager.Instance.GetMessage(10020001);
                    string str9 = LangManager.Instance.GetMessage(10011001);
                    MessageBox.Show(str8, str9, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                else
                {
                }
            }
        }
        /// <summary>
        /// License削除
        /// </summary>
        private bool licenseDelete(string regKey, ref string emsg)
        {
            // Deletes the license_info rows whose license_key equals the dashless regKey. emsg is
            // cleared first and gets the exception text on failure. The method returns true once
            // the statement runs, even when no row matched.
            bool bReturn = false;
            // エラーメッセ時間消ク
            emsg = string.Empty;
            string omm_connect_sql = getOmmConnectSql(); //DB接続

            // The connection is opened before the try, so a failed Open reaches the caller instead
            // of emsg.
            Npgsql.NpgsqlConnection omm = new Npgsql.NpgsqlConnection(omm_connect_sql);
            omm.Open();

            try
            {
                string deleteSql = "DELETE FROM license_info WHERE license_key = @license_key;";
                Npgsql.NpgsqlCommand cmdInsert = new Npgsql.NpgsqlCommand(deleteSql, omm);
                cmdInsert.Parameters.AddWithValue("@license_key", regKey);
                int result = cmdInsert.ExecuteNonQuery();
                // The affected row count is not checked. Zero deleted rows still count as success.
                bReturn = true;
            }
            catch (Exception e)
            {
                emsg = e.Message;
            }
            finally
            {
                // コネクションクローズ
                omm.Close();
            }

            return bReturn;
        }
        /// <summary>
        /// PPS起動タイプ設定
        /// </summary>
        private void PpsServiceStartCheck()
        {
            // Chooses the start type of the service named below from the listed keys. If any key
            // decodes to the license name "People search base license(1000ID)", the service is set
            // to start automatically and enabled. Otherwise it is set to start on demand.
            string regKey = string.Empty;
            string strWork = string.Empty;
            string licensename = string.Empty;
            short licensecount = 0;
            bool ppsFlg = false;

            // 画面上に表示されているライセンスキーを１件づつ処理を行う。
            foreach (DataRow drLic in licTable.Rows) //ライセンス一覧より１行ずつ行う。
            {
                // Every grid row is examined, pending or registered, so a key added but not yet
                // registered also counts.
                regKey = (string)drLic["RegKey"];
                // RegKeyを"-"無しのデータを作る。
                strWork = regKey.Substring(0, 4) + regKey.Substring(5, 4) + regKey.Substring(10, 4) + regKey.Substring(15, 4);
                // ライセンス名、チャンネル数の取得
                if (LicenseKeyManage.Instance.GetLicenseNameFromRegsirationKey(strWork, ref licensename, ref licensecount))
                {
                    Console.WriteLine("licenseName=" + licensename);
                    // The name must match this exact text. Keys that fail to decode are skipped.
                    if (licensename == "People search base license(1000ID)")
                    {
                        ppsFlg = true;
                    }
                }
            }

            // PPSブートアップモード起動設定
            if (ppsFlg)
            {
                // 顔認証あり
                ServiceControl.Instance.ServiceChangeToAuto(@"ASF950_PPS");
                // In the auto-start case PpsEnableSet is also called, as licenseRegist does when a
                // base ID option is registered.
                ServiceControl.Instance.PpsEnableSet();
            }
            else
            {
                // Without a matching key the service is set to start on demand.
                ServiceControl.Instance.ServiceChangeToDemand(@"ASF950_PPS");
            }
        }

        /// <summary>
        /// ライセンスに必要な固有情報を取得する
        /// </summary>
        /// <param name="srcFilePath"></param>
        private void GetInformationFromLicFile(string srcFilePath)
        {
            // ASF900のライセンスを開始する
            asf900RegKey = string.Empty;
            // ライセンスファイル(iproasf)から　　製品固有情報GETの為
            LicenseKeyManage lcn = LicenseKeyManage.Instance;
            // Loads the destination code and the LIC_ model codes into fields and hands them, in a
            // fixed order, to LicenseKeyManage.getModelCodeCopy. The constructor calls it first
            // because SetMprId needs dstCode.
            dstCode = LIC_DST_CODE; //仕様地コード="06"
            ModelCodeAsf900 = LIC_ASF900;
            ModelCodeAsfe901 = LIC_ASFE901;
            ModelCodeAsfe904 = LIC_ASFE904;
            ModelCodeAsmf900 = LIC_ASMF900;

            ModelCodeAsf900W = LIC_ASF900W;
            ModelCodeAsfe901W = LIC_ASFE901W;
            ModelCodeAsfe904W = LIC_ASFE904W;

            ModelCodeAsfe9000 = LIC_ASFE9000;
            ModelCodeAsfe9001 = LIC_ASFE9001;
            ModelCodeAsfe9005 = LIC_ASFE9005;
            ModelCodeAsfe9010 = LIC_ASFE9010;
            ModelCodeAsfe9150 = LIC_ASFE9150;

            ModelCodeAsfe9000W = LIC_ASFE9000W;
            ModelCodeAsfe9001W = LIC_ASFE9001W;
            ModelCodeAsfe9005W = LIC_ASFE9005W;
            ModelCodeAsfe9010W = LIC_ASFE9010W;
            ModelCodeAsfe9150W = LIC_ASFE9150W;

            ModelCodeAsf950 = LIC_ASF950;
            ModelCodeAsf950W = LIC_ASF950W;
            ModelCodeAsf950CH = LIC_ASF950CH;
            ModelCodeAsf950R = LIC_ASF950R;

            ModelCodeAsfe950UGW = LIC_ASFE950UGW;
            ModelCodeAsfe951 = LIC_ASFE951;
            ModelCodeAsfe951W = LIC_ASFE951W;
            // The argument order must match the parameter order of getModelCodeCopy, because every
            // argument is a string and a swapped pair would still compile.
            lcn.getModelCodeCopy(dstCode, ModelCodeAsf900, ModelCodeAsfe901, ModelCodeAsfe904, ModelCodeAsmf900,
                                 ModelCodeAsf900W, ModelCodeAsfe901W, ModelCodeAsfe904W, ModelCodeAsfe9000,
                                 ModelCodeAsfe9001, ModelCodeAsfe9005, ModelCodeAsfe9010, ModelCodeAsfe9150,
                                 ModelCodeAsfe9000W, ModelCodeAsfe9001W, ModelCodeAsfe9005W, ModelCodeAsfe9010W,
                                 ModelCodeAsfe9150W, ModelCodeAsf950, ModelCodeAsf950W, ModelCodeAsf950CH,
                                 ModelCodeAsf950R, ModelCodeAsfe950UGW, ModelCodeAsfe951, ModelCodeAsfe951W);
        }

        /// <summary>
        /// MPRIDの作成
        /// </summary>
        private void SetMprId()
        {
            // Mac address... MPRIDを作成するにはMAC アドレスを取得する必要がある.
            txtMPRID.Text = "";
            // Builds the MPRID in two steps: read the MAC address, then derive the MPRID from it
            // and dstCode. On either failure a warning has already been shown and txtMPRID stays
            // empty.
            if (licenseOwnMacAddressGet())
            {
                // The MAC address is kept for RegistLicense even if the MPRID step then fails.
                macAddr = LicenseKeyManage.Instance.MACaddressInfo;
                // MPRIDの作成
                if (licenseOwnMprIdMake(macAddr, dstCode))
                {
                    // txtMPRID is the MPRID source for licenseFailCheck, backup and restore.
                    txtMPRID.Text = LicenseKeyManage.Instance.MPRIDInfo;
                }
                else
                {
                    // MPRIDの作成で失敗
                }
            }
            else
            {
                // MACアドレスのエラーなどでMPRIDが作成できない
            }
        }

        /// <summary>
        /// ライセンス用データテーブルの作成（ライセンス画面制御用）
        /// </summary>
        private void licenseTableRegist()
        {
            // ライセンス用データテーブルの作成（ライセンス画面制御用）
            licTable = new DataTable();
            // テーブル内にカラムを定義する
            this.licTable.Columns.Add("RegKey", typeof(string));     //20181030プロダクト型式格納仕様変更
            // licTable columns: RegKey holds the dashed key shown in the grid, ModelName the model
            // from the key check, ActSts is empty until registered and then LIC_ACTIVATED, RegNum
            // is the registration number, and ActFlag is true once registered.
            this.licTable.Columns.Add("ModelName", typeof(string));  //20181030プロダクト型式格納仕様変更プロダクト型式格納仕様
            this.licTable.Columns.Add("ActSts", typeof(string));     //20181030プロダクト、型式格納仕様変更
            this.licTable.Columns.Add("RegNum", typeof(string));     //20181030プロダクト、型式仕様更  
            this.licTable.Columns.Add("ActFlag", typeof(bool));

            // ライセンス情報用データテーブルの作成
            licInfoTable = new DataTable();

            // テーブル内にカラムを定義する
            this.licInfoTable.Columns.Add("Seq", typeof(int));   // ライセンス情報登録順//20181030プロダクト、型式格納仕様変
            // LicenseKey holds the same key as RegKey but without dashes. The two tables are
            // paired through it.
            this.licInfoTable.Columns.Add("LicenseKey", typeof(string));    // ライセンスキー
            // State 2 marks a row prepared by RegistLicense and waiting for insertion. 1 means
            // stored.
            this.licInfoTable.Columns.Add("LicenseKeyState", typeof(Int16));  // ライセンスキー状態=1:登録 2:登録（更新）
            this.licInfoTable.Columns.Add("Product", typeof(string));  //20181030プロダクト、型式格納仕様変更
            this.licInfoTable.Columns.Add("LicenseName", typeof(string));  // ライセンス名
            this.licInfoTable.Columns.Add("ChNumber", typeof(Int16));   // チャンネル数
            this.licInfoTable.Columns.Add("ExpirationDate", typeof(DateTime));  // ライセンス有効期限
            this.licInfoTable.Columns.Add("CreateUser", typeof(string));  // 登録情報ユーザID
            this.licInfoTable.Columns.Add("CreateDateTime", typeof(DateTime));  // 登録情報日時
            this.licInfoTable.Columns.Add("UpdateUser", typeof(string));  // 更新情報ユーザID
            this.licInfoTable.Columns.Add("UpdateDateTime", typeof(DateTime));  // 更新情報日時
        }
        /// <summary>
        /// ライセンス情報データテーブルの各項目の初期化を行う。
        /// </summary>
        private void licenseTableInit()
        {
            // License table all delete.
            if (licTable != null)
            {
                // Removes every row. Select() takes a snapshot array first, because removing rows
                // while enumerating Rows directly would throw.
                try
                {
                    DataRow[] rows = licTable.Select();
                    Array.ForEach(rows, row => licTable.Rows.Remove(row));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// ライセンス情報情報データテーブルの各項目の初期化を行う。
        /// </summary>
        private void licenseInfoTableInit()
        {
            // License information table all delete.
            if (licInfoTable != null)
            {
                try
                {
                    // Same snapshot removal as licenseTableInit, applied to the info table. Errors
                    // are ignored.
                    DataRow[] rows= licInfoTable.Select();
                    Array.ForEach(rows, row => licInfoTable.Rows.Remove(row));
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Removes every row from license_info. Used by restore before the keys from the file are
        /// registered. On failure emsg gets a localized prefix plus the exception text.
        /// </summary>
        private bool licenseDeleteDB(ref string emsg)
        {
            bool Flg = false;
            emsg = string.Empty;
            string omm_connect_sql = getOmmConnectSql(); //DB接続

            Npgsql.NpgsqlConnection omm = new Npgsql.NpgsqlConnection(omm_connect_sql);
            try
            {
                omm.Open();

                // Delete table license_info
                string selectSql = "delete from license_info";
                Npgsql.NpgsqlCommand cmdSelect = new Npgsql.NpgsqlCommand(selectSql, omm);
                // The affected row count is not used, and success only means the statement ran.
                int result = cmdSelect.ExecuteNonQuery();

                Flg = true;
            }
            catch (Exception e)
            {
                // emsg is the only error report here. The restore handler shows it.
                string str1=LangManager.Instance.GetMessage(10021005);
                emsg = str1 + Environment.NewLine + e.Message;
            }
            finally
            {
                // コネクションクローズ
                omm.Close();
            }

            return Flg;
        }

        /// <summary>
        /// DBよりライセンス情報読み込み
        /// ライセンス情報データテーブルの各項目の初期化を行う。
        /// </summary>
        private bool licenseLoadFromDB()
        {
            // テーブル初期化完了の戻り値を戻す。
            bool retflag = false;

            // Reads every license_info row into licInfoTable, by column position: 1 key, 2 state,
            // 3 product, 4 name, 5 channel count. A grid row is added only for state-1 rows whose
            // key decodes. Returns true once all rows were read. Errors are shown in a box and
            // return false with the rows read so far kept.
            string omm_connect_sql = getOmmConnectSql(); //DB接続

            Npgsql.NpgsqlConnection omm = new Npgsql.NpgsqlConnection(omm_connect_sql);
            try
            {
                omm.Open();

                string selectSql = "select * from license_info";
                Npgsql.NpgsqlCommand cmdSelect = new Npgsql.NpgsqlCommand(selectSql, omm);
                // The reader is read forward once. seq counts the rows, but nothing in this method
                // stores it.
                Npgsql.NpgsqlDataReader r = cmdSelect.ExecuteReader();
                int seq = 1;
                // ライセンス情報DBのレコード数を繰り返してDB取込みを行う。

                while (r.Read())
                {
                    string strLicensekey = "";
                    // A null key becomes an empty string. The other columns are cast directly, so
                    // a null there throws and ends the load.
                    if (!r.IsDBNull(1))
                    {
                        strLicensekey = (string)r.GetValue(1);
                    }
                    // The state, column 2, must be a smallint for the short cast to succeed. The
                    // insert writes it as a short.
                    short licensekeystate = (short)r.GetValue(2);
                    string product = (string)r.GetValue(3);
                    string licensename = (string)r.GetValue(4);
                    short chnumber = (short)r.GetValue(5);
                    DataRow drinfo = licInfoTable.NewRow();

                    drinfo["LicenseKey"] = strLicensekey;
                    drinfo["LicenseKeyState"] = licensekeystate;
                    drinfo["Product"] = product;
                    drinfo["LicenseName"] = licensename;
                    drinfo["ChNumber"] = chnumber;
                    // Every database row enters licInfoTable, including demo rows stored with
                    // state 0, so they count in licInfoView even though the grid does not list
                    // them.
                    licInfoTable.Rows.Add(drinfo);

                    //license メニュー作成
                    string regnum = string.Empty;
                    string productno = string.Empty;
                    string modelno = string.Empty;
                    string originno = string.Empty;
                    // ４桁ことにハイフンを入れる
                    string dispLicKey = string.Empty;

                    // licenseをActivatedにして,ASF900で認証させる
                    if (licensekeystate == 1)
                    {
                        // Only stored rows (state 1) whose key decodes are listed in the grid.
                        if (LicenseKeyManage.Instance.GetCheckRegistKeyInfo(strLicensekey, ref regnum, ref productno, ref modelno, ref originno))
                        {
                            DataRow dr = this.licTable.NewRow();
                            // Inserts a dash after each group of four, e.g. "1234567890123456"
                            // becomes "1234-5678-9012-3456". The key must be at least 16
                            // characters long.
                            dr["RegKey"] = strLicensekey.Substring(0, 4) + "-" + strLicensekey.Substring(4, 4) + "-" + strLicensekey.Substring(8, 4) + "-" + strLicensekey.Substring(12, 4);
                            if (LicenseKeyManage.Instance.GetProductNoFromModelCode(productno, ref dispLicKey))
                            {
                            }
                            // ライセンスモードON/OFFと製品IDの関連ではその1製品固有文字列を設定する
                            dr["ModelName"] = product;
                            // The state value 1 converts to true in the bool ActFlag column, so
                            // loaded rows count as registered.
                            dr["ActFlag"] = licensekeystate;
                            dr["Actsts"] = LIC_ACTIVATED;

                            // ライセンス追加
                            licTable.Rows.Add(dr);
                        }
                    }
                    seq++;
                }
                // Set only after every row was read without an exception.
                retflag = true;
            }
            catch (Exception e)
            {
                // Errors are shown here, so the caller only needs the return value.
                string str1 = LangManager.Instance.GetMessage(10021006);
                string str2 = LangManager.Instance.GetMessage(10011004);
                MessageBox.Show(str1 + Environment.NewLine + e.Message, str2, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // コネクションクローズ
                omm.Close();
            }

            return retflag;
        }

        /// <summary>
        /// Mac address取得
        /// </summary>
        private bool licenseOwnMacAddressGet()
        {
            // Asks LicenseKeyManage to read the PC's MAC address, which it keeps in
            // MACaddressInfo. A failure shows a warning and returns false.
            bool bRet = false;
            // Mac address
            bRet = LicenseKeyManage.Instance.getMACaddressByPc();

            if (bRet == false)
            {
                string str1 = LangManager.Instance.GetMessage(50020017);
                string str2 = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(str1, str2, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return bRet;
        }

        /// <summary>
        /// MPRID作成
        /// </summary>
        private bool licenseOwnMprIdMake(string macAddress, string destinationCode)
        {
            bool bRet = false;

            // Builds the MPRID from the MAC address and destination code. LicenseKeyManage keeps
            // the result in MPRIDInfo, and failure shows the same warning as the MAC step.
            bRet = LicenseKeyManage.Instance.CreateMPRIDInfo(macAddress, destinationCode);

            if (bRet == false)
            {
                string founder = LangManager.Instance.GetMessage(50020017);
                string founder1 = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(founder, founder1, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return bRet;
        }

        /// <summary>
        /// Keeps only the first four ASCII digits of input, in order. For example, "12a345" gives
        /// "1234". Returns null when the input has no digit.
        /// </summary>
        private static string charCheck4(string input)
        {
            Regex regex = new Regex("^[0-9]+$");
            List<char> charList = new List<char>();
            charList.AddRange(input.ToCharArray());
            string alphanumericChar = null;
            foreach (char c in charList)
            {
                // The pattern tests one character at a time, so every non-digit, including
                // full-width digits, is dropped.
                if (regex.IsMatch(c.ToString()))
                {
                    if (String.IsNullOrEmpty(alphanumericChar))
                        alphanumericChar = c.ToString();
                    else
                        alphanumericChar += c;
                    //指定文字数分の入力を行った場合は、ループを抜ける
                    if (alphanumericChar.Length < 4)
                    {
                        continue;
                    }
                    else
                    {
                        /* 4文字をみたしたら落ちる */
                        break;
                    }
                }
            }
            // The result is null for input without digits, and at most four characters otherwise.
            return alphanumericChar;
        }

		/// <summary>
		/// Shared TextChanged handler for the four key boxes. It reduces each box to at most four
		/// digits, moves focus to the next box when four are present, and, while no grid row is
		/// selected, enables the add button only when all four boxes hold four characters.
		/// </summary>
		private void txt_Changed(Object sender, TextChangedEventArgs e)
        {
            TextBox tbox = (TextBox)sender;
            if (!String.IsNullOrEmpty(tbox.Text))
            {
                // Writing the filtered text back fires this handler again. The second call finds
                // the text unchanged, so the loop ends.
                string convStr = charCheck4(tbox.Text);
                if (!string.IsNullOrEmpty(convStr))
                {
                    if (tbox.Text != convStr)
                    {
                        /* テキストから抽出した文字と、一致しない */

                        // 特殊文字、全角文字、半角文字が混在した中から、
                        // 指定した半角文字のみを抽出した結果を、再度設定する処理は、カーソル位置が線形になるため、
                        // カーソル位置は、相補して設定しなおす
                        int pos = tbox.CaretIndex;

                        // The caret moves left by the number of characters removed. For example,
                        // "12a3" with the caret at 4 becomes "123" with the caret at 3.
                        pos -= tbox.Text.Length - convStr.Length;
                        // Writing the filtered text back replaces the whole value, which is why
                        // the caret is restored afterwards.
                        tbox.Text = convStr;

                        tbox.CaretIndex = pos;
                    }
                    else
                    { /* 抽出情報とテキストが同じ */

                    }
                }
                else
                {
                    // 混入文字なし
                    tbox.Text = convStr;
                }

                //入力の自動切り替え
                if (convStr != null)
                {
                    // Four digits move focus on to the next box. The fourth box has no next box,
                    // and the add button takes focus once the key is complete.
                    if (convStr.Length == 4)
                    {
                        if (tbox == txtRegistrationKey1)
                        {
                            txtRegistrationKey2.Focus();
                        }
                        else if (tbox == txtRegistrationKey2)
                        {
                            txtRegistrationKey3.Focus();
                        }
                        else if (tbox == txtRegistrationKey3)
                        {
                            txtRegistrationKey4.Focus();
                        }
                    }
                }
            }
            else
            {
            }

            // ライセンス追加グレー
            if (licenseLviewSelectNo == -1)
            {
                // ライセンス管理ボタン制御
                if (!string.IsNullOrEmpty(txtRegistrationKey1.Text) && txtRegistrationKey1.Text.Length == 4
                 && !string.IsNullOrEmpty(txtRegistrationKey2.Text) && txtRegistrationKey2.Text.Length == 4
                 && !string.IsNullOrEmpty(txtRegistrationKey3.Text) && txtRegistrationKey3.Text.Length == 4
                 && !string.IsNullOrEmpty(txtRegistrationKey4.Text) && txtRegistrationKey4.Text.Length == 4)
                {
                    // With all four groups full, the add button is enabled and takes focus, so
                    // Enter adds the key.
                    btnLicenseAdd.IsEnabled = true;
                    btnLicenseAdd.Focus();
                }
                else
                {
                    btnLicenseAdd.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// A click on the MPRID box copies its full text to the clipboard.
        /// </summary>
        private void txtMprid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //MPRIDテキストデータのContlol-CオペレーションでClipboardにをコピーする             
            System.Windows.Clipboard.SetDataObject(txtMPRID.Text);
        }

        /// <summary>
        /// «WV900»MAINパスワードをセットしてSQLコネクションパスを生成する
        /// </summary>
        /// <returns>SQLコネクションパス</returns>
        private string getOmmConnectSql()
        {
            // Puts MainWindow.p3 after the Password= prefix of OMM_CONNECT_SQL1, then a semicolon
            // and "Database=OMM;". Each database method opens its own connection with this string.
            return OMM_CONNECT_SQL1 + MainWindow.p3 + ";" + "Database=OMM;";
        }

        /// <summary>
        /// Writes a backup list: entry 0 is the current MPRID, and each later entry is a dashed
        /// grid key. Backup is refused while any row is unregistered or when the list has no key.
        /// The save folder comes from a folder dialog.
        /// </summary>
        private void btnBackup_Click(object sender, RoutedEventArgs e)
        {
            List<string> licenseList = new List<string>();
            string strMprId = txtMPRID.Text;
            // アクティブンーコードを退避
            licenseList.Add(strMprId);

            // Add all keys ----
            foreach (var dr in licTable.Rows)
            {
                // Both casts assume RegKey and ActSts are set. ActSts is empty only for rows that
                // have not been registered.
                string regkey = (string)((DataRow)dr)["RegKey"];
                string sts = (string)((DataRow)dr)["ActSts"];
                //not registered
                if (sts == string.Empty)
                {
                    string str1 = LangManager.Instance.GetMessage(50020018);
                    string str2 = LangManager.Instance.GetMessage(50020019);
                    string str3 = str1 + Environment.NewLine + str2;
                    string str4 = LangManager.Instance.GetMessage(10011003);
                    MessageBox.Show(str3, str4, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                // add registkey.
                licenseList.Add(regkey);
            }

            // A count of 1 means only the MPRID was added, i.e. the grid is empty.
            if (licenseList.Count <= 1)
            {
                // no more..
                string str1 = LangManager.Instance.GetMessage(50020024);
                string str2 = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(str1, str2, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string filename = string.Empty;
            // Save....
            if(saveDirectoryNameGet(ref filename))
            { 
                // Save method.
                LicenseKeyManage.Instance.saveSetting(licenseList, filename);
                // Success message after saveSetting has been called with the list and the chosen
                // folder.
                string str1 = LangManager.Instance.GetMessage(50020020);
                string str2 = LangManager.Instance.GetMessage(10011001);
                MessageBox.Show(str1, str2, MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        /// <summary>
        /// Opens a folder dialog that starts at the saved SAVE_DIALOG_PATH. A non-empty result is
        /// persisted as the new start folder and returned in filePath.
        /// </summary>
        private bool saveDirectoryNameGet(ref string filePath)
        {
            bool bret = false;

            string filename = string.Empty;
            string inidir = Properties.Settings.Default.SAVE_DIALOG_PATH;
            // An empty string from the dialog means nothing was chosen, and filePath is left
            // untouched.
            filename = FileUtility.Instance.openDirectoryNameGet(inidir);
            if (filename != string.Empty)
            {
                // success file open.
                saveInitialFolder(filename);
                filePath = filename;
                bret = true;
            }

            return bret;
        }

        /// <summary>
        /// Keeps the folder in _iniDirPath and persists it in the application settings right away,
        /// so the next dialog opens there.
        /// </summary>
        private void saveInitialFolder(string folderName)
        {
            // 初期ディレクト名の保存
            _iniDirPath = folderName;
            Properties.Settings.Default.SAVE_DIALOG_PATH = folderName;
            Properties.Settings.Default.Save();
        }



        /// <summary>
        /// Restores keys from a backup file. The file's MPRID must equal the current one and the
        /// user must confirm. The current tables are copied, then cleared and refilled from the
        /// file with each key checked. The database table is then emptied, and licenseRegist
        /// registers the keys from the file.
        /// </summary>
        private void btnRestore_Click(object sender, RoutedEventArgs e)
        {
            List<string> licenseList = null;
            
            string filename = string.Empty;
            if(loadFileNameGet(ref filename))
            {
                licenseList = LicenseKeyManage.Instance.readSetting(filename);
            }
            else
            {
                return;
            }

            // A file with no entries is reported and nothing changes.
            if (licenseList.Count == 0)
            {
                string str1 = LangManager.Instance.GetMessage(50020021);
                string str2 = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(str1, str2, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }


            // MPRID check.
            if (txtMPRID.Text != licenseList[0])
            {
                // Entry 0 must equal the MPRID of this PC. A backup taken on another PC is
                // refused.
                string str1 = LangManager.Instance.GetMessage(50020022);
                string str2 = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(str1, str2, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // enable windows...
            LicenseConfirm lcf = new LicenseConfirm(licenseList);
            // LicenseConfirm shows the list, and a status of -1 means the user cancelled.
            lcf.ShowDialog();
            if (lcf._ConfirmStatus == -1)
            {
                // キャンセルされた場合は
                return;
            }

            // Add anyway?
            if (licTable.Rows.Count > 0)
            {
                // Existing rows are replaced, so the user confirms first when the grid is not
                // empty.
                string str1 = LangManager.Instance.GetMessage(50020023);
                string str2 = LangManager.Instance.GetMessage(10020016);
                string str3 = LangManager.Instance.GetMessage(10011002);
                MessageBoxResult msgval = MessageBox.Show(str1 + Environment.NewLine + str2, str3, MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK);
                if (msgval != MessageBoxResult.OK)
                {
                    return;
                }
            }

            // button disable.
            btnDisable();

            // text clear
            licRegKeyInit();
            // copy current table.
            DataTable backtable = new DataTable();
            // Copies of both tables are kept so they can be put back if emptying the database
            // fails.
            DataTable backtable2 = new DataTable();
            //currenttable copy.
            backtable = licTable.Copy();
            backtable2 = licInfoTable.Copy();

            // add shows on store
            licenseInfoTableInit();
            // Both tables are cleared before the loop, so the duplicate check inside it compares
            // only against keys already taken from the file, and a key repeated in the file is
            // rejected.
            licenseTableInit();

            // add license.
            string emsg = string.Empty;
            int cntLicenseList = licenseList.Count;
            // Index 0 is the MPRID, so keys start at index 1.
            for (int index = 1; index < cntLicenseList; index++)
            {
                // query
                string s = licenseList[index];
                // Splitter
                string reg = "-";
                // Splitting on "-" gives the four groups of a dashed key. Joining them gives the
                // dashless form the check expects.
                string[] tmp1 = Regex.Split(s, reg);
                // splitted regkey
                string regKey = tmp1[0] + tmp1[1] + tmp1[2] + tmp1[3];

                // license check
                string chkMsg = string.Empty;
                // chkMsg is non-null, so the check returns its message instead of showing boxes.
                // On failure both tables are reloaded from the database, which has not been
                // touched yet.
                if (!licenseRegKeyCheck(regKey, REGKEY_CHK_WITHDUP, ref chkMsg))
                {

                    // faild restore and re-store table
                    licenseInfoTableInit();
                    licenseTableInit();
                    // DB情報よりライセンス情報を再取得する
                    licenseLoadFromDB();

                    // 入力したライセンスキーは異なっています。
                    // ERROR Message
                    string str1 = LangManager.Instance.GetMessage(10011003);
                    // Shows the message returned by the key check and stops the restore.
                    MessageBox.Show(chkMsg, str1, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                // add list.
                // ライセンステーブルに1行分のデータを追加する。
                DataRow dr = this.licTable.NewRow();
                // The grid row keeps the dashed text from the file, and ModelName and RegNum come
                // from the check just made.
                dr["RegKey"] = s; // original regitkey string.
                dr["ModelName"] = this.ModelName;
                dr["ActSts"] = "";
                dr["ActFlag"] = false;
                dr["RegNum"] = this._RegistrationNo;
                licTable.Rows.Add(dr);

                // info new.
                DataRow dr2 = this.licInfoTable.NewRow();
                dr2["LicenseKey"] = regKey;
                // Same pending state as rows added by hand, so RegistLicense prepares them.
                dr2["LicenseKeyState"] = false;
                dr2["Product"] = this.ModelName;
                licInfoTable.Rows.Add(dr2);
            }

            // ライセンス解除
            if (!licenseDeleteDB(ref emsg))
            {

                // faild restore and re-store table
                licenseInfoTableInit();
                // licTable is replaced by a new object, so the grid's DataContext has to be bound
                // again to show it.
                licenseTableInit();
                // copy backup table.
                this.licTable = backtable.Copy();
                this.licInfoTable = backtable2.Copy();
                // The grid is bound to the copied table before the error message is shown.
                gridLic.DataContext = licTable;

                string str1 = LangManager.Instance.GetMessage(10011004);
                MessageBox.Show(emsg, str1, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // With the database emptied, the totals are recomputed and licenseRegist checks the
            // model mix and inserts the keys taken from the file.
            licInfoView();

            // ライセンス登録
            licenseRegist();
        }

        /// <summary>
        /// Opens a file dialog limited to *.xml, starting at the saved folder. filePath always
        /// receives the dialog result. On a non-empty result the folder of that file becomes the
        /// saved start folder and true is returned.
        /// </summary>
        private bool loadFileNameGet(ref string filePath)
        {
            bool bRet = false;

            string filename = string.Empty;
            string chkfilter = string.Empty;
            short filterstart = 1;
            string temp = string.Empty;
            //*.xml  var
            temp = "";
            chkfilter = "Data File(*.xml)|*.xml";
            _iniDirPath = Properties.Settings.Default.SAVE_DIALOG_PATH;

            // filename is still empty here, so the dialog opens with no preset name, and temp is
            // passed as an empty string.
            filename = FileUtility.Instance.openFileNameGet(_iniDirPath, filename, chkfilter, filterstart, temp);

            filePath = filename;

            // An empty result means the dialog was cancelled, and false is returned.
            if (filename != string.Empty)
            {
                // success file open.
                string folder = FileUtility.Instance.dirNameGet(filename);
                saveInitialFolder(folder);
                bRet = true;
            }

            return bRet;
        }
    }
}
