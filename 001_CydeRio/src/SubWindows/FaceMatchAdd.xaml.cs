/*
 * Registers a new face-matching server node under a broker, or edits an existing one, along with
 * its MAC address, its extra network addresses and the cameras linked to it. The constructor keeps
 * copies of the node and camera tables, and every lookup after that reads those copies rather than
 * the caller's tables. Database and camera work runs on a worker thread. Each call packs an object
 * array, starts the thread, then blocks in a modal wait window until the worker writes its results
 * back into the array and threadStatus and closes that window through the dispatcher. The fields
 * thread, threadStatus and MessageProc are shared by all such calls, so a new call must not start
 * until the previous wait window has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Data;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CydeRio.Utilities;
using CydeRio.Utilities.DataBaseUnit;
using CydeRio.Utilities.DataTableUnit;
using CydeRio.Utilities.ProtocolUnit;
using CydeRio.Utilities.SystemUnit;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// FaceMatchADD.xaml の相互作用ロジック
    /// </summary>
    public partial class FaceMatchAdd : Window
    {
        #region 定数
        /// <summary>ノード区分：追加
        /// </summary>
        const int NODE_MODE_ADD = 0;

        /// <summary>ノード区分：編集
        /// </summary>
        const int NODE_MODE_EDIT = 1;
        #endregion

        #region クラス変数
        /// <summary>
        /// ノード用DataTable
        /// </summary>
        private DataTable nodetbl = null;
        /// <summary>
        /// カメラ用DataTable
        /// </summary>
        private DataTable camtbl = null;
        /// <summary>
        /// ノード用DataTable(エラー復旧用)
        /// </summary>
        public DataTable errtbl = null;

        /// <summary>
        /// ブローカーのIPアドレス
        /// </summary>
        private string strBrIpAddress = string.Empty;
        /// <summary>
        /// ブローカーのMACアドレス
        /// </summary>
        private string strBrMacAddress = string.Empty;
        /// <summary>
        /// 顔照合のIPアドレス
        /// </summary>
        private string strFmIpAddress = string.Empty;
        /// <summary>
        /// 顔照合のMACアドレス
        /// </summary>
        private string strFmMacAddress = string.Empty;
        /// <summary>
        /// ノード区分
        /// </summary>
        private int intNodeMode = -1;

        /// <summary>
        /// S2指定カメラ追加フラグ
        /// </summary>
        private bool bS2Camera = false;
        /// <summary>
        /// 設置環境用ID
        /// </summary>
        private string strS2Installid = string.Empty;

        /// <summary>
        /// X265認証変更カメラ追加フラグ
        /// </summary>
        private bool bX265Camera = false;

        /// <summary>
        /// 追加可能なネットワーク接続数
        /// </summary>
        private int intMaxNicNum = Properties.Settings.Default.NIC_MAX_NUM;
        #endregion

        #region WAIT DIAPLAY用
        /// <summary>
        /// 処理スレッド
        /// </summary>
        private Thread thread = null;
        /// <summary>
        /// 処理スレッドの実行結果
        /// </summary>
        private Boolean threadStatus = false;
        /// <summary>
        /// WAIT DISPLAYウィンドウ宣言
        /// </summary>
        private ProcessMessageWindow MessageProc = null;
        /// <summary>
        /// Parameterless delegate that waitDispOffByThread hands to Dispatcher.Invoke, so that
        /// waitDispOff runs on the UI thread that owns the wait window.
        /// </summary>
        private delegate void messageDelegate();
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        #region public FaceMatchAdd(DataTable nodeTable, DataTable cameraInfoTable, DataTable nodeErrorTable, string brkIpa, string brkMac, string fmIpa, string fmMac, int mode)
        public FaceMatchAdd(DataTable nodeTable, DataTable cameraInfoTable, DataTable nodeErrorTable, string brkIpa, string brkMac, string fmIpa, string fmMac, int mode)
        {
            InitializeComponent();

            // These four values are kept for the life of the window. The broker pair is used for
            // every database write. The face-matching pair is the state before an edit: rows are
            // looked up by it, changes are compared against it, and it is restored into the boxes
            // after a failed change.
            this.strBrIpAddress = brkIpa;
            this.strBrMacAddress = brkMac;
            this.strFmIpAddress = fmIpa;
            this.strFmMacAddress = fmMac;
            // mode is NODE_MODE_ADD (0) or NODE_MODE_EDIT (1). Any other value leaves the empty
            // add layout in place, and btnAdd_Click then only validates the input before closing.
            this.intNodeMode = mode;
            
            nodetbl = new DataTable();
            // Copy takes both schema and rows, so nothing this window writes to the database ever
            // appears in nodetbl or camtbl; all later selects see the state at construction.
            nodetbl = nodeTable.Copy();
            camtbl = new DataTable();
            camtbl = cameraInfoTable.Copy();
            errtbl = new DataTable();
            // Clone takes only the schema of the node error table, so errtbl, which is public,
            // starts without rows before DTableCommon.dTableInit is applied to it.
            errtbl = nodeErrorTable.Clone();
            DTableCommon.Instance.dTableInit(errtbl);

            // Captions come from LangManager message numbers; in edit mode the add button's
            // caption is replaced further down by a resource string.
            lblServerInfo.Content = LangManager.Instance.GetMessage(20011016);     // 登録サーバ情報
            lblIpAddress.Content = LangManager.Instance.GetMessage(10013001);      // サーバIPアドレス
            lblPort.Content = LangManager.Instance.GetMessage(10013002);           // ポート番号
            lblMacAddress.Content = LangManager.Instance.GetMessage(10013004);     // 登録サーバMACアドレス
            btnMacSearch.Content = LangManager.Instance.GetMessage(10012006);      // MAC検索
            btnAdd.Content = LangManager.Instance.GetMessage(10012001);            // 追加
            btnIpEdit.Content = LangManager.Instance.GetMessage(20011029);         // IP編集
            btnIpAdd.Content = LangManager.Instance.GetMessage(20011028);          //　IP追加

            // Only edit mode preloads the fields. In add mode the address list stays empty, so
            // btnAdd_Click falls back to whatever was typed into txtHost.
            if (mode == NODE_MODE_EDIT)
            {
                txtHost.Text = this.strFmIpAddress;

                // The stored MAC is split into the six boxes only when it passes macAddressCheck.
                // It is read as twelve characters, two per box, e.g. 0011223344AA gives 00, 11,
                // 22, 33, 44 and AA.
                if (Utility.Instance.macAddressCheck(this.strFmMacAddress, string.Empty, false) == true)
                {
                    txtMac1.Text = this.strFmMacAddress.Substring(0, 2);
                    txtMac2.Text = this.strFmMacAddress.Substring(2, 2);
                    txtMac3.Text = this.strFmMacAddress.Substring(4, 2);
                    txtMac4.Text = this.strFmMacAddress.Substring(6, 2);
                    txtMac5.Text = this.strFmMacAddress.Substring(8, 2);
                    txtMac6.Text = this.strFmMacAddress.Substring(10, 2);
                }
                btnAdd.Content = Properties.Resources.msg0101;                 // 変更

                // FaceMatchingModule IPアドレスドロップダウン
                cbxHost.Items.Clear();              // ｺﾝﾎﾞﾎﾞｯｸｽ初期化
                // 顔照合NODE情報を取得
                DataRow[] rw1 = nodetbl.Select("NodeType=1 AND IPA='" + this.strFmIpAddress + "'", "NodeTypeBrNo ASC");
                // The original address must exist as a NodeType=1 row, otherwise indexing rw1[0]
                // throws. Its NodeTypeNo identifies the server, and every row sharing that number
                // is one of its network connections.
                short nodeNo = (short)rw1[0]["NodeTypeNo"];
                // 同じNodeNoを検索して、複数NICデータを収集する
                DataRow[] rw2 = nodetbl.Select("NodeType=1 AND NodeTypeNo=" + nodeNo.ToString(), "NodeTypeBrNo ASC");
                // The rows are ordered by NodeTypeBrNo, so the list shows them in branch order
                // with the first row at index 0; e.g. rows with NodeTypeNo 3 and branches 0 and 1
                // fill the list with those two addresses in that order.
                int intRowCount = rw2.Length;

                // NICの設定可能なポート番号
                if (intRowCount > 0)
                {
                    DataRow dr = rw2[0];
                    // Only the first row's Port is shown, and btnAdd_Click reads the port from
                    // this box.
                    this.txtPort.Text = (string)dr["Port"];

                    // When the rows already reach intMaxNicNum, no further address can be added,
                    // so the add button is hidden; e.g. a limit of 2 and two rows hides it.
                    if (intRowCount >= intMaxNicNum)
                    {
                        btnIpAdd.Visibility = Visibility.Hidden;
                    }

                    foreach (DataRow nodeRow in rw2)
                    {
                        cbxHost.Items.Add((string)nodeRow["IPA"]);          // IPAｺﾝﾎﾞｲﾝﾀﾞｳｾｯﾄ
                    }

                    // Selecting index 0 raises cbxHost_SelectionChanged, which shows the MAC
                    // controls and resets both IP buttons. The hiding below must come after this
                    // line, or that handler would make them visible again.
                    cbxHost.SelectedIndex = 0;			            // 顔照合IPをセットする
                }
                // IP編集可否をチェックする
                if (Properties.Settings.Default.IPA_CHANGE_ABILITY == false)
                {
                    // When address changes are disabled, MAC search is hidden and the six boxes
                    // are locked. btnAdd_Click then closes right after IpAddressSetting, without
                    // comparing or writing the primary address.
                    btnMacSearch.Visibility = Visibility.Hidden;

                    txtMac1.IsEnabled = false;
                    txtMac2.IsEnabled = false;
                    txtMac3.IsEnabled = false;
                    txtMac4.IsEnabled = false;
                    txtMac5.IsEnabled = false;
                    txtMac6.IsEnabled = false;
                }
            }

            // フォーカスをセットする
            txtHost.Focus();
        }
        #endregion

        /// <summary>
        /// サーバ登録画面を再描画を行う
        /// </summary>
        #region private void ServerPageReDraw()
        private void ServerPageReDraw()
        {
            // Calls ViewControl.DoEvents. btnAdd_Click calls it after resetting the fields and
            // before opening a modal message box.
            ViewControl.Instance.DoEvents();
        }
        #endregion

        /// <summary>
        /// MAC検索
        /// </summary>
        #region private void btnMacSearch_Click(object sender, RoutedEventArgs e)
        private void btnMacSearch_Click(object sender, RoutedEventArgs e)
        {
            // All six MAC boxes are cleared first, so a failed or cancelled search leaves them
            // empty rather than showing the previous address.
            string macAddress = string.Empty;
            string ipAddress = string.Empty;

            // MACアドレス欄初期化
            txtMac1.Text = string.Empty;
            txtMac2.Text = string.Empty;
            txtMac3.Text = string.Empty;
            txtMac4.Text = string.Empty;
            txtMac5.Text = string.Empty;
            txtMac6.Text = string.Empty;

            // When txtHost does not hold a valid IPv4 address, the MacSellect picker opens instead
            // of a direct search. The MAC and the chosen IP are copied back only when its status
            // is 1.
            if (Utility.Instance.ipV4AddressCheck(txtHost.Text, false) == false)
            {
                // 不正の値の場合
                MacSellect dlg = new MacSellect(string.Empty, string.Empty);
                dlg.ShowDialog();
                if (dlg._macGetStatus == 1)
                {
                    // 結果画面にMACアドレスをセットする
                    macAddress = dlg._macAddress;
                    ipAddress = dlg._ipAddress;
                    // The picked MAC is used as twelve characters; Substring throws if it is
                    // shorter.
                    txtMac1.Text = macAddress.Substring(0, 2);
                    txtMac2.Text = macAddress.Substring(2, 2);
                    txtMac3.Text = macAddress.Substring(4, 2);
                    txtMac4.Text = macAddress.Substring(6, 2);
                    txtMac5.Text = macAddress.Substring(8, 2);
                    txtMac6.Text = macAddress.Substring(10, 2);
                    // 結果画面にIPアドレスをセットする
                    txtHost.Text = ipAddress;
                }
            }
            else
            {
                // macSearchSub returns an empty string on any failure, so only a found address
                // fills the boxes, and txtHost keeps what was typed.
                macAddress = this.macSearchSub(txtHost.Text);
                // MAC検索
                if (macAddress != string.Empty)
                {
                    // 結果画面にMACアドレスをセットする
                    txtMac1.Text = macAddress.Substring(0, 2);
                    txtMac2.Text = macAddress.Substring(2, 2);
                    txtMac3.Text = macAddress.Substring(4, 2);
                    txtMac4.Text = macAddress.Substring(6, 2);
                    txtMac5.Text = macAddress.Substring(8, 2);
                    txtMac6.Text = macAddress.Substring(10, 2);
                }
            }
        }
        #endregion

        /// <summary>
        /// 追加・変更
        /// </summary>
        #region private void btnAdd_Click(object sender, RoutedEventArgs e)
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The first list entry is the primary address and overrides what was typed; with an
            // empty list the typed address is used.
            if (cbxHost.Items.Count > 0)
            {
                object tmpdata = cbxHost.Items[0];
                txtHost.Text = (string)tmpdata;
            }
            // 入力値を取得
            string fmIp = txtHost.Text;
            string fmPort = txtPort.Text;
            // The six boxes are joined without separators, e.g. 00, 11, 22, 33, 44 and AA give
            // 0011223344AA, the same form the constructor splits.
            string fmMac = txtMac1.Text + txtMac2.Text + txtMac3.Text + txtMac4.Text + txtMac5.Text + txtMac6.Text;
            string emsg = string.Empty;

            // 入力値チェック
            if (Utility.Instance.ipV4AddressCheck(fmIp) == false)
            {
                // Invalid input ends the click here without closing the window; this method shows
                // no message of its own for either check.
                return;
            }
            if (Utility.Instance.macAddressCheck(fmMac, string.Empty, true) == false)
            {
                return;
            }
            // In add mode, passing AliveID -1 to faceMatchingIpSameCheck means no row is excluded,
            // so any node that already holds the address is a conflict.
            if (this.intNodeMode == NODE_MODE_ADD)
            {
                //サーバー追加の場合
                if (faceMatchingIpSameCheck(-1, fmIp, ref emsg) == false)
                {
                    // On a duplicate, the list and every field are cleared before the warning, so
                    // the user starts the entry over.
                    cbxHost.Items.Clear();
                    txtHost.Text = string.Empty;
                    txtMac1.Text = string.Empty;
                    txtMac2.Text = string.Empty;
                    txtMac3.Text = string.Empty;
                    txtMac4.Text = string.Empty;
                    txtMac5.Text = string.Empty;
                    txtMac6.Text = string.Empty;
                    string strMessage = LangManager.Instance.GetMessage(10011003);
                    MessageBox.Show(emsg, strMessage, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // faceMatchingNodeAdd blocks in a wait window while a worker thread inserts the
                // node and writes its parameters; emsg brings the reason back when it fails.
                if (faceMatchingNodeAdd(fmIp, fmPort, fmMac, ref emsg) == false)
                {
                    cbxHost.Items.Clear();
                    txtHost.Text = string.Empty;
                    txtMac1.Text = string.Empty;
                    txtMac2.Text = string.Empty;
                    txtMac3.Text = string.Empty;
                    txtMac4.Text = string.Empty;
                    txtMac5.Text = string.Empty;
                    txtMac6.Text = string.Empty;
                    //画面をリフレッシュ
                    this.ServerPageReDraw();

                    string strMessage = LangManager.Instance.GetMessage(10011004);
                    MessageBox.Show(emsg, strMessage, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // Success shows the completion message and then falls through to Close at the end
                // of the method.
                string strMessage1 = LangManager.Instance.GetMessage(10020002);        // サーバの登録が完了しました。
                string strMessage2 = LangManager.Instance.GetMessage(10011001);        // 登録完了
                MessageBox.Show(strMessage1, strMessage2, MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else if (this.intNodeMode == NODE_MODE_EDIT)
            {
                string strMessage1 = string.Empty;
                string strMessage2 = string.Empty;

                // 入力項目をチェック
                IpAddressSetting();

                // IpAddressSetting has already written any added, changed or removed extra
                // addresses to the database. They are saved even when address changes are disabled
                // and the window closes here with the no-edit message.
                if (Properties.Settings.Default.IPA_CHANGE_ABILITY == false)
                {
                    strMessage1 = LangManager.Instance.GetMessage(10020001);           // 入力内容に編集はありませんでした。
                    strMessage2 = LangManager.Instance.GetMessage(10011001);           // 登録完了
                    MessageBox.Show(strMessage1, strMessage2, MessageBoxButton.OK, MessageBoxImage.Information);

                    this.Close();
                    return;
                }

                // 入力内容に変更が無いか確認
                object tmpdata1 = cbxHost.Items[0];
                // Items[0] is the primary address, filled by the constructor in edit mode and
                // changed only through btnIpEdit_Click.
                string updateFmIp = (string)tmpdata1;
                string updateFmMac = txtMac1.Text + txtMac2.Text + txtMac3.Text + txtMac4.Text + txtMac5.Text + txtMac6.Text;

                // Both values are compared by exact string equality. A change to an extra address
                // alone therefore counts as no edit here, even though IpAddressSetting has already
                // saved it.
                if (this.strFmIpAddress == updateFmIp && this.strFmMacAddress == updateFmMac)
                {
                    strMessage1 = LangManager.Instance.GetMessage(10020001);           // 入力内容に編集はありませんでした。
                    strMessage2 = LangManager.Instance.GetMessage(10011001);           // 登録完了
                    MessageBox.Show(strMessage1, strMessage2, MessageBoxButton.OK, MessageBoxImage.Information);
                    this.Close();
                    return;
                }

                // ノード登録情報をリストアップして変更後のIPがあるか確認
                if (otherNodeIpSameCheck(this.strFmIpAddress, updateFmIp, ref emsg) == false)
                {
                    // otherNodeIpSameCheck excludes this server's own row by its AliveID, so
                    // keeping the same address is not a duplicate. On a conflict, the list head,
                    // host box and MAC boxes are restored from the original values.
                    cbxHost.Items[0] = this.strFmIpAddress;
                    txtHost.Text = this.strFmIpAddress;
                    txtMac1.Text = this.strFmMacAddress.Substring(0, 2);
                    txtMac2.Text = this.strFmMacAddress.Substring(2, 2);
                    txtMac3.Text = this.strFmMacAddress.Substring(4, 2);
                    txtMac4.Text = this.strFmMacAddress.Substring(6, 2);
                    txtMac5.Text = this.strFmMacAddress.Substring(8, 2);
                    txtMac6.Text = this.strFmMacAddress.Substring(10, 2);
                    strMessage2 = LangManager.Instance.GetMessage(10011003);
                    MessageBox.Show(emsg, strMessage2, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                // 顔照合ノード情報を変更
                if (faceMatchingNodeUpdate(updateFmIp, fmPort, updateFmMac, ref emsg) == false)
                {
                    // A failed node update restores the same original values and returns without
                    // closing, so the user can correct the entry and try again.
                    cbxHost.Items[0] = this.strFmIpAddress;
                    txtHost.Text = this.strFmIpAddress;
                    txtMac1.Text = this.strFmMacAddress.Substring(0, 2);
                    txtMac2.Text = this.strFmMacAddress.Substring(2, 2);
                    txtMac3.Text = this.strFmMacAddress.Substring(4, 2);
                    txtMac4.Text = this.strFmMacAddress.Substring(6, 2);
                    txtMac5.Text = this.strFmMacAddress.Substring(8, 2);
                    txtMac6.Text = this.strFmMacAddress.Substring(10, 2);
                    //画面をリフレッシュ
                    this.ServerPageReDraw();
                    strMessage2 = LangManager.Instance.GetMessage(10011004);               // 登録失敗
                    MessageBox.Show(emsg, strMessage2, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                // 顔照合API設定を変更
                if (faceMatchingCameraUpdate(updateFmIp, ref emsg) == false)
                {
                    //画面をリフレッシュ
                    this.ServerPageReDraw();
                    // When not every linked camera could be repointed, the error is shown, but the
                    // node change was already written and the method still reaches Close.
                    strMessage2 = LangManager.Instance.GetMessage(10011004);               // 登録失敗
                    MessageBox.Show(emsg, strMessage2, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    //画面をリフレッシュ
                    this.ServerPageReDraw();

                    strMessage1 = LangManager.Instance.GetMessage(10020004);           // サーバの変更が完了しました。
                    string strMessage3 = LangManager.Instance.GetMessage(20021006);    // 反映には顔照合カメラを再起動する必要があります。
                    strMessage2 = LangManager.Instance.GetMessage(10011001);           // 登録完了

                    // Both success texts are joined with a newline into a single message box.
                    MessageBox.Show(strMessage1 + System.Environment.NewLine + strMessage3, strMessage2, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
            // Reached after a successful add, and in edit mode after the camera step, whether that
            // step succeeded or not.
            this.Close();
        }
        #endregion

        /// <summary>
        /// 顔照合IPアドレス重複チェック
        /// </summary>
        #region private bool faceMatchingIpSameCheck(long aid, string updateFmIp,ref string emsg)
        private bool faceMatchingIpSameCheck(long aid, string updateFmIp, ref string emsg)
        {
            // Every node row is scanned regardless of NodeType, so an address held by a broker or
            // any other node also counts. A match is a conflict only when its AliveID differs from
            // aid and is not -1; e.g. with aid 12, a matching row with AliveID 12 passes, while
            // one with AliveID 15 fails.
            bool bRtn = true;

            foreach (DataRow row in nodetbl.Rows)
            {
                string fmIp = (string)row["IPA"];
                if (Utility.Instance.ipV4AddressSameCheck(updateFmIp, fmIp) == true)
                {
                    long tid = (long)row["AliveID"];
                    if (aid != tid && tid != -1)
                    {
                        // The first conflict stops the scan and sets the warning text; emsg is
                        // left untouched when there is no conflict.
                        emsg = Properties.Resources.dmsg6022;
                        bRtn = false;
                        break;
                    }
                }
            }
            return bRtn;
        }
        #endregion

        /// <summary>
        /// 顔照合IPアドレス重複チェック
        /// </summary>
        #region private bool otherNodeIpSameCheck(string fmIp, string updateFmIp, ref string emsg)
        private bool otherNodeIpSameCheck(string fmIp, string updateFmIp, ref string emsg)
        {
            // Finds the AliveID of the face-matching row that holds the original address and
            // passes it on, so that row is skipped in the duplicate scan. If no row matches, aid
            // stays -1 and every matching row counts as a conflict.
            bool bRtn = false;

            long aid = -1;
            DataRow[] tmpRow = nodetbl.Select("NodeType=1");
            foreach (DataRow row in tmpRow)
            {
                string tmpfmIp = (string)row["IPA"];
                if (Utility.Instance.ipV4AddressSameCheck(fmIp, tmpfmIp) == true)
                {
                    aid = (long)row["AliveID"];
                    break;
                }
            }

            bRtn = faceMatchingIpSameCheck(aid, updateFmIp, ref emsg);

            return bRtn;
        }
        #endregion

        /// <summary>
        /// 追加処理
        /// </summary>
        #region private bool faceMatchingNodeAdd(string fmIp, string fmPort, string fmMac, ref string emsg)
        private bool faceMatchingNodeAdd(string fmIp, string fmPort, string fmMac, ref string emsg)
        {
            // The broker is the one given to the constructor, and Utility.serverInfoCheck checks
            // the pair against the new server before anything is written.
            bool bRtn = false;
            string brkIp = this.strBrIpAddress;
            string brkMac = this.strBrMacAddress;

            // ブローカー、顔照合サーバー情報チェック
            if (serverInfoCheck(brkIp, brkMac, fmIp, fmMac) == false)
            {
                string strmsg1 = LangManager.Instance.GetMessage(20011017);
                string strmsg2 = LangManager.Instance.GetMessage(10012001);
                string strmsg3 = LangManager.Instance.GetMessage(10020006);
                // The error text is built from three messages: the first two on one line separated
                // by a space, the third on the next line.
                emsg = strmsg1 + " " + strmsg2 + System.Environment.NewLine + strmsg3;
                return bRtn;
            }
            bool mFlag = false;
            // mFlag becomes true when the new server has the same IPv4 address as the broker, and
            // is handed on as bMaster.
            if (Utility.Instance.ipV4AddressSameCheck(brkIp, fmIp) == true)
            {
                mFlag = true;
            }

            // 認識サーバ設定処理
            bRtn = serverConfigurationSetSub(brkIp, brkMac, fmIp, fmMac, mFlag, ref emsg);

            return bRtn;
        }
        #endregion

        /// <summary>
        /// 変更処理
        /// </summary>
        #region private bool faceMatchingNodeUpdate(string updateIp, string updatePort, string updateMac, ref string emsg)
        private bool faceMatchingNodeUpdate(string updateIp, string updatePort, string updateMac, ref string emsg)
        {
            // Returns true without writing anything when neither the primary address nor the MAC
            // changed, the same test btnAdd_Click makes before calling.
            bool bRtn = false;

            // 入力内容に変更があるか確認
            if (updateIp == this.strFmIpAddress && updateMac == this.strFmMacAddress)
            {
                // 入力情報に編集はなかったため処理を行わない場合
                bRtn = true;
            }
            else
            {
                // The update needs both sets of values. The original address finds the node row
                // and is the address the parameter write is directed at; the new address and MAC
                // are the values written.
                string brkIp = this.strBrIpAddress;
                string brkMac = this.strBrMacAddress;
                string fmIp = this.strFmIpAddress;
                string fmMac = this.strFmMacAddress;

                // ブローカー、顔照合サーバー情報チェック
                if (serverInfoCheck(brkIp, brkMac, updateIp, updateMac) == false)
                {
                    string strmsg1 = LangManager.Instance.GetMessage(20011017);
                    string strmsg2 = LangManager.Instance.GetMessage(10012002);
                    string strmsg3 = LangManager.Instance.GetMessage(10020006);
                    emsg = strmsg1 + " " + strmsg2 + System.Environment.NewLine + strmsg3;
                    return bRtn;
                }

                // Moving an existing server onto the broker's address is refused here. That layout
                // is only created by the add path, where mFlag marks it.
                if (Utility.Instance.ipV4AddressSameCheck(brkIp, updateIp) == true)
                {
                    string strmsg1 = LangManager.Instance.GetMessage(20021007);     // 認識サーバー
                    string strmsg2 = LangManager.Instance.GetMessage(20021008);     // をマスター顔照合サーバーに設定するには、一度顔照合サーバーを削除後、認識サーバーの追加を行ってください
                    emsg = strmsg1 + System.Environment.NewLine + strmsg2;
                    return bRtn;
                }

                // Runs serverConfigurationUpdate on the worker thread behind a wait window and
                // returns its result and error text.
                bRtn = serverConfigurationUpdateSub(brkIp, brkMac, fmIp, fmMac, updateIp, updateMac, ref emsg);
            }

            return bRtn;
        }
        #endregion

        /// <summary>
        /// ブローカー、顔照合サーバー情報チェック
        /// </summary>
        #region private bool serverInfoCheck(string brkIp, string brkMac, string fmIp, string fmMac)
        private bool serverInfoCheck(string brkIp, string brkMac, string fmIp, string fmMac)
        {
            // Thin wrapper over Utility.serverInfoCheck with the same argument order.
            return Utility.Instance.serverInfoCheck(brkIp, brkMac, fmIp, fmMac);
        }
        #endregion

        /// <summary>
        /// 認識サーバー設定登録
        /// </summary>
        #region private bool serverConfigurationSetSub(string brokerIp, string brokerMac, string fmIp, string fmMac, bool bMaster, ref string emsg)
        private bool serverConfigurationSetSub(string brokerIp, string brokerMac, string fmIp, string fmMac, bool bMaster, ref string emsg)
        {
            // パラメータ設定
            object[] args =  {  brokerIp,	// ブローカーIP
                                brokerMac,	// ブローカーMAC
                                fmIp,	    // 顔照合IP
                                fmMac,	    // 顔照合MAC
                                bMaster,      // 顔照合マスター：true:顔照合がマスター
                                emsg
                            };

            // The wait caption joins messages 20011017 and 10012001 with a space and ends with an
            // ellipsis. The array above is the only channel to the worker: its order must match
            // PARAM_INDEX.
            string strmsg = LangManager.Instance.GetMessage(20011017) + " " + LangManager.Instance.GetMessage(10012001) + "...";

            // スレッド起動
            thread = new Thread(new ParameterizedThreadStart(serverConfigurationSetExecute));
            // waitDispOn blocks in ShowDialog until the worker closes the wait window, which is
            // what lets the reads below see the worker's results.
            thread.Start(args);

            // メッセージ表示
            this.waitDispOn(strmsg);

            // 実行結果取得
            bool bRtn = this.threadStatus;
            // The error text is taken from the array and not from the local emsg, because the
            // worker replaced that slot.
            emsg = (string)args[(int)PARAM_INDEX.EMSG];
            // The thread reference is dropped once its results have been read.
            thread = null;

            return bRtn;
        }
        #endregion

        #region パラメータ定義
        /// <summary>
        /// 処理スレッド用引数インデックス
        /// </summary>
        enum PARAM_INDEX : int
        {
            /// <summary>
            /// Slot numbers into the array built in serverConfigurationSetSub; they must follow
            /// that literal's order, slots 0 to 5.
            /// </summary>
            BROKER_IP = 0,		// ブローカーＩＰ
            BROKER_MAC,		    // ブローカーMACアドレス
            FACE_IP,		        // 顔照合ＩＰ
            FACE_MAC,		    // 顔照合MACアドレス
            MASTER_FLAG,		    // 顔照合マスターかどうか
            EMSG			        // エラーメッセージ
        }

        /// <summary>
        /// 更新処理スレッド用引数インデックス
        /// </summary>
        enum UPDATE_PARAM_INDEX : int
        {
            /// <summary>
            /// Slot numbers into the array built in serverConfigurationUpdateSub, slots 0 to 6 in
            /// the order of its literal. FACE_IP and FACE_MAC hold the values before the edit, and
            /// the UPDATE slots hold the new ones.
            /// </summary>
            BROKER_IP = 0,		// ブローカーＩＰ
            BROKER_MAC,		    // ブローカーMACアドレス
            FACE_IP,		        // 顔照合ＩＰ
            FACE_MAC,		    // 顔照合MACアドレス
            UPDATE_FACE_IP,		// 変更後の顔照合ＩＰ
            UPDATE_FACE_MAC,	// 変更後の顔照合MACアドレス
            EMSG			        // エラーメッセージ
        }
        #endregion 

        /// <summary>
        /// 顔照合システム設定登録
        /// </summary>
        #region private void serverConfigurationSetExecute(Object args)
        private void serverConfigurationSetExecute(Object args)
        {
            // パラメータ設定
            object[] parameters = (object[])args;
            // Runs on the worker thread. The casts rely on the types serverConfigurationSetSub put
            // into each slot.
            string brkIp = (string)parameters[(int)PARAM_INDEX.BROKER_IP];
            string brkMac = (string)parameters[(int)PARAM_INDEX.BROKER_MAC];
            string fmIp = (string)parameters[(int)PARAM_INDEX.FACE_IP];
            string fmMac = (string)parameters[(int)PARAM_INDEX.FACE_MAC];
            bool bFlag = (bool)parameters[(int)PARAM_INDEX.MASTER_FLAG];
            string emsg = (string)parameters[(int)PARAM_INDEX.EMSG];

            // 顔照合システム設定登録
            bool result = serverConfigurationSet(brkIp, brkMac, fmIp, fmMac, bFlag, ref emsg);
            // Results return through the shared array and the threadStatus field. Both must be set
            // before waitDispOffByThread, because serverConfigurationSetSub reads them as soon as
            // the wait window closes.
            parameters[(int)PARAM_INDEX.EMSG] = emsg;

            //実行結果取得
            this.threadStatus = result;

            // メッセージ終了
            this.waitDispOffByThread();
        }
        #endregion

        /// <summary>
        /// 顔照合システム設定登録
        /// </summary>
        #region private bool serverConfigurationSet(string brokerIp, string brokerMac, string faceIp, string faceMac, bool mFlag, ref string emsg)
        private bool serverConfigurationSet(string brokerIp, string brokerMac, string faceIp, string faceMac, bool mFlag, ref string emsg)
        {
            // The steps run in a fixed order: find the broker, reserve a node number, insert the
            // node row, then write the parameters. Only a failure of the last step undoes an
            // earlier one.
            bool bRtn = false;
            long brokerId = -1;	// ブローカAliveID
            long faceId = -1;	// 顔照合AliveID
            short nodeNo = -1;	// 顔照合NodeNo

            // ブローカID検索
            DataRow[] rows = nodetbl.Select("NodeType=0");
            // The broker is found by comparing its address with the NodeType=0 rows of the copied
            // table; brokerId stays -1 when no row matches.
            foreach (DataRow row in rows)
            {
                string tmpIp = (string)row["IPA"];
                if (Utility.Instance.ipV4AddressSameCheck(brokerIp, tmpIp) == true)
                {
                    brokerId = (long)row["AliveID"];
                    break;
                }
            }
            if (brokerId == -1)
            {
                emsg = LangManager.Instance.GetMessage(20021012);                      // ブローカーが登録されていません。
                return bRtn;
            }

				// 空きNODE検索
            if (nodeNoReserve(nodetbl, ref nodeNo) == false)
            {
                // nodeNoReserve picks a free NodeTypeNo among the face-matching rows; that method
                // has worked numbers.
                emsg = LangManager.Instance.GetMessage(20021003);             // 空きノード検索に失敗しました。
                return bRtn;
            }
				// 顔照合NODE設定
            if (fmNodeSetToDB(brokerIp, ref faceId, faceIp, "80", 1, nodeNo, 0, 0) == false)
            {
                // Reached when the insert fails. The insert uses port "80", NodeType 1,
                // NodeTypeBrNo 0 and redundancy 0, and on success returns the new row's AliveID
                // through faceId.
                emsg = LangManager.Instance.GetMessage(20021004);             // 顔照合ノードの登録に失敗しました。
                return bRtn;
            }

            // 顔照合システム設定登録
            if (fmParameteInfoUpdateToDB(faceIp, brokerIp, brokerMac, brokerId, faceIp, faceMac, faceId, nodeNo, ref emsg) == false)
            {
                //認識サーバシステム登録失敗時はノード情報記録をリストアする
                this.fmNodeDeleteFromDB(brokerIp, faceId);
                // For a new server, the parameter write is directed at the new server's own
                // address. If it fails, the row inserted above is deleted again by its AliveID,
                // and emsg keeps the text from the parameter step.
                return bRtn;
            }

            bRtn = true;

            return bRtn;
        }
        #endregion

        #region private bool fmNodeSetToDB(string brkIp, ref long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        /// <summary>
        /// Thin wrapper over DbAliveMonitoringInfo.aliveMonitoringInfoSet; aliveid is passed by
        /// reference so the caller receives the id of the new row.
        /// </summary>
        private bool fmNodeSetToDB(string brkIp, ref long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        {
            return DbAliveMonitoringInfo.Instance.aliveMonitoringInfoSet(brkIp, ref aliveid, ipa, port, type, no, brno, redun);
        }
        #endregion

        #region private bool fmNodeUpdateToDB(string brkIp, long aliveid, string ipa, string port, short type, short no)
        /// <summary>
        /// Update wrapper without branch number or redundancy arguments, unlike NodeUpdateToDB
        /// further down, which passes both.
        /// </summary>
        private bool fmNodeUpdateToDB(string brkIp, long aliveid, string ipa, string port, short type, short no)
        {
            return DbAliveMonitoringInfo.Instance.aliveMonitoringInfoUpdate(brkIp, aliveid, ipa, port, type, no);
        }
        #endregion

        #region private bool fmNodeDeleteFromDB(string brkIp, long aid)
        /// <summary>
        /// AliveID -1, the value callers hold when no row exists, skips the delete and counts as
        /// success.
        /// </summary>
        private bool fmNodeDeleteFromDB(string brkIp, long aid)
        {
            bool bRtn = true;

            if (aid != -1)
            {
                bRtn = DbAliveMonitoringInfo.Instance.aliveMonitoringInfoDelete(brkIp, aid);
            }

            return bRtn;
        }
        #endregion

        /// <summary>
        /// 認識サーバー設定更新
        /// </summary>
        #region private bool serverConfigurationUpdateSub(string brkIp, string brkMac, string fmIp, string fmMac, string updateIp, string updateMac, ref string emsg)
        private bool serverConfigurationUpdateSub(string brkIp, string brkMac, string fmIp, string fmMac, string updateIp, string updateMac, ref string emsg)
        {
            // パラメータ設定
            object[] args =  {  brkIp,	    // ブローカーIP
                                brkMac,     // ブローカーMAC
                                fmIp,	    // 顔照合IP
                                fmMac,	    // 顔照合MAC
                                updateIp,	// 顔照合ＩＰ
                                updateMac,	// 顔照合MACアドレス
                                emsg
                            };

            // Same worker handshake as serverConfigurationSetSub, with the array laid out per
            // UPDATE_PARAM_INDEX and a caption built from messages 20011017 and 10012002.
            string strmsg = LangManager.Instance.GetMessage(20011017) + " " + LangManager.Instance.GetMessage(10012002) + "...";

            // スレッド起動
            thread = new Thread(new ParameterizedThreadStart(serverConfigurationUpdateExecute));
            // The wait window opened next blocks until serverConfigurationUpdateExecute has stored
            // its result and closed it.
            thread.Start(args);

            // メッセージ表示
            this.waitDispOn(strmsg);

            // 実行結果取得
            bool bRtn = this.threadStatus;
            // The error text again comes from the array slot the worker rewrote.
            emsg = (string)args[(int)UPDATE_PARAM_INDEX.EMSG];
            thread = null;

            return bRtn;
        }
        #endregion

        /// <summary>
        /// 認識サーバー設定更新
        /// </summary>
        #region private void serverConfigurationUpdateExecute(Object args)
        private void serverConfigurationUpdateExecute(Object args)
        {
            // パラメータ設定
            object[] parameters = (object[])args;
            // Worker-thread counterpart of serverConfigurationSetExecute for an edit; the casts
            // depend on the slot types set by serverConfigurationUpdateSub.
            string brkIp = (string)parameters[(int)UPDATE_PARAM_INDEX.BROKER_IP];
            string brkMac = (string)parameters[(int)UPDATE_PARAM_INDEX.BROKER_MAC];
            string fmIp = (string)parameters[(int)UPDATE_PARAM_INDEX.FACE_IP];
            string fmMac = (string)parameters[(int)UPDATE_PARAM_INDEX.FACE_MAC];
            string updateIp = (string)parameters[(int)UPDATE_PARAM_INDEX.UPDATE_FACE_IP];
            string updateMac = (string)parameters[(int)UPDATE_PARAM_INDEX.UPDATE_FACE_MAC];
            string emsg = (string)parameters[(int)UPDATE_PARAM_INDEX.EMSG];

            // 顔照合システム設定登録
            bool result = serverConfigurationUpdate(brkIp, brkMac, fmIp, fmMac, updateIp, updateMac, ref emsg);
            // Written back before threadStatus and the close request, for the same reason as in
            // serverConfigurationSetExecute.
            parameters[(int)UPDATE_PARAM_INDEX.EMSG] = emsg;

            //実行結果取得
            this.threadStatus = result;

            // メッセージ終了
            this.waitDispOffByThread();
        }
        #endregion

        /// <summary>
        /// 顔照合システム設定変更
        /// </summary>
        #region private bool serverConfigurationUpdate(string brkIp, string brkMac, string fmIp, string fmMac, string updateIp, string updateMac, ref string emsg)
        private bool serverConfigurationUpdate(string brkIp, string brkMac, string fmIp, string fmMac, string updateIp, string updateMac, ref string emsg)
        {
            // The broker and the face-matching node are both found by the addresses held before
            // the edit. The face-matching row also supplies nodeNo, which stays the same across
            // the update.
            bool bRtn = false;
            long brokerId = -1;	// ブローカAliveID
            long faceId = -1;	// 認識サーバAliveID
            short nodeNo = -1;	// NodeNo

            // ブローカAliveID検索
            DataRow[] rows = nodetbl.Select("NodeType=0");
            foreach (DataRow row in rows)
            {
                string tmpBrkIp = (string)row["IPA"];
                if (Utility.Instance.ipV4AddressSameCheck(brkIp, tmpBrkIp) == true)
                {
                    brokerId = (long)row["AliveID"];
                    break;
                }
            }
            // 顔照合システムAliveID検索
            rows = nodetbl.Select("NodeType=1");
            foreach (DataRow row in rows)
            {
                string tmpFmIp = (string)row["IPA"];
                if (Utility.Instance.ipV4AddressSameCheck(fmIp, tmpFmIp) == true)
                {
                    faceId = (long)row["AliveID"];
                    nodeNo = (short)row["NodeTypeNo"];
                    break;
                }
            }
            // A miss in any of the three lookups aborts before anything is written and gives one
            // combined message.
            if (brokerId == -1 || faceId == -1 || nodeNo == -1)
            {
                string strmsg2 = LangManager.Instance.GetMessage(20021013);            // ブローカー情報または
                string strmsg3 = LangManager.Instance.GetMessage(20021012);            // 顔照合サーバー情報が見つかりませんでした。
                emsg = strmsg2 + "/" + strmsg3;
                return bRtn;
            }

				// 認識サーバ情報変更
            if (fmNodeUpdateToDB(brkIp, faceId, updateIp, "80", 1, nodeNo) == false)
            {
                // Reached when rewriting the node row fails. That rewrite gives the row the new
                // address with port "80" and NodeType 1, and keeps its AliveID and nodeNo.
                emsg = Properties.Resources.dmsg6014;             // 認識サーバノードの更新に失敗しました。
                return bRtn;
            }

            // 認識サーバシステム登録更新
            if (fmParameteInfoUpdateToDB(fmIp, brkIp, brkMac, brokerId, updateIp, updateMac, faceId, nodeNo, ref emsg) == false)
            {
                //認識サーバシステム登録失敗時はノード情報記録をリストアする
                fmNodeUpdateToDB(brkIp, faceId, fmIp, "80", 1, nodeNo);
                // When the parameter write fails, the node row is rewritten back to the original
                // address as an undo. The parameter write itself is directed at the original
                // address fmIp and sends the new address and MAC.
                return bRtn;
            }

            bRtn = true;

            return bRtn;
        }
        #endregion

        #region private bool fmParameteInfoUpdateToDB(string connIp, string brokerIp, string brokerMac, long brokerId, string faceIp, string faceMac, long faceId, short nodeNo, ref string emsg)
        /// <summary>
        /// Thin wrapper over DbParameterInfo.parameterInfoUpdateForFaceMatch. connIp is the new
        /// server's own address when adding and the address before the change when editing.
        /// </summary>
        private bool fmParameteInfoUpdateToDB(string connIp, string brokerIp, string brokerMac, long brokerId, string faceIp, string faceMac, long faceId, short nodeNo, ref string emsg)
        {
            return DbParameterInfo.Instance.parameterInfoUpdateForFaceMatch(connIp, brokerIp, brokerMac, brokerId, faceIp, faceMac, faceId, nodeNo, ref emsg);
        }
        #endregion

        /// <summary>
        /// 空きNODEを検索する
        /// </summary>
        #region private bool nodeNoReserve(DataTable table, ref short nodeNo)
        private bool nodeNoReserve(DataTable table, ref short nodeNo)
        {
            // Chooses a NodeTypeNo for a new face-matching server from the numbers used by
            // NodeType=1 rows of nodetbl. No rows gives 1. Otherwise the number just below the
            // smallest is used if the smallest is above 1, then the first gap between smallest and
            // largest, then largest plus one.
            bool bRtn = false;

            // 該当プロセスの空きNodeNoをリストアップ
            short tmpNodeNo = -1;
            short minNodeNo = -1;
            short maxNodeNo = -1;

            DataRow[] rows = null;

            // Schema copy that holds only the face-matching rows' AliveID, NodeType, NodeTypeNo
            // and IPA, so the MAX, MIN and equality selects below see only those rows.
            DataTable tables = new DataTable();
            tables = nodetbl.Clone();
            rows = nodetbl.Select("NodeType = 1");
            // ロケーションテーブルをInsert
            foreach (DataRow row in rows)
            {
                long tmpAid = (long)row["AliveID"];
                short tmpType = (short)row["NodeType"];
                short tmpNo = (short)row["NodeTypeNo"];
                string tmpIpa = (string)row["IPA"];

                DataRow tmpRow = tables.NewRow();
                tmpRow["AliveID"] = tmpAid;
                tmpRow["NodeType"] = tmpType;
                tmpRow["NodeTypeNo"] = tmpNo;
                tmpRow["IPA"] = tmpIpa;
                tables.Rows.Add(tmpRow);
            }

            // 登録済みのノードがない場合
            if (rows.Length == 0)
            {
                // There are no face-matching rows yet, so numbering starts at 1.
                nodeNo = 1;
                return true;
            }

            // 使用不可能なNodeNoを検索
            rows = tables.Select("NodeTypeNo=MAX(NodeTypeNo)");
            // A select with a MAX or MIN aggregate expression returns every row holding that
            // extreme value; the loops only take the value itself.
            foreach (DataRow row in rows)
            {
                maxNodeNo = (short)row["NodeTypeNo"];
            }
            rows = tables.Select("NodeTypeNo=MIN(NodeTypeNo)");
            foreach (DataRow row in rows)
            {
                minNodeNo = (short)row["NodeTypeNo"];
            }

            // A gap below the smallest number is used first, taking the number just under it:
            // smallest 3 gives 2, and smallest 5 gives 4, not 1.
            if (minNodeNo > 1)
            {
                tmpNodeNo = (short)(minNodeNo - 1);
                nodeNo = tmpNodeNo;
                return true;
            }

            // 該当プロセスの中で空きNodeNoを検索
            tmpNodeNo = (short)(minNodeNo + 1);
            // Walks the numbers strictly between smallest and largest; e.g. with 1, 2 and 4 it
            // tests 2, which is taken, then 3, which is free, and returns 3.
            while (tmpNodeNo < maxNodeNo)
            {
                rows = tables.Select("NodeTypeNo=" + tmpNodeNo);
                if (rows.Length != 0)
                {
                    tmpNodeNo++;
                    continue;
                }
                nodeNo = tmpNodeNo;
                bRtn = true;
                break;
            }

            // 該当プロセスに空きNodeNoがなしの場合
            if (bRtn == false)
            {
                // 使用不可能なNodeNoの次のNo取得
                tmpNodeNo = (short)(maxNodeNo + 1);
                // With no gap, e.g. 1, 2 and 3, the next number 4 is used. If the largest is
                // short.MaxValue, adding one wraps to a negative value, this test fails and false
                // is returned.
                if (tmpNodeNo > 0)
                {
                    nodeNo = tmpNodeNo;
                    return true;
                }
            }

            return bRtn;
        }
        #endregion

        /// <summary>
        /// 顔照合API設定を変更
        /// </summary>
        #region private bool faceMatchingCameraUpdate(string updateIp, ref string emsg)
        private bool faceMatchingCameraUpdate(string updateIp, ref string emsg)
        {
            // Only a changed primary address needs the cameras repointed; with the address
            // unchanged, the method succeeds at once. errCnt is passed by reference through every
            // camera, so one failure among several fails the whole step.
            bool bRtn = false;
            short errCnt = 0;
            string fmIp = this.strFmIpAddress;
            long fmAid = -1;

            // IPアドレスが変更されていれば
            if (fmIp != updateIp)
            {
                // 顔照合システムAliveID検索
                DataRow[] rows = null;
                // The server's AliveID is found by its address before the edit, and camtbl rows
                // link cameras to a server by that AliveID.
                rows = nodetbl.Select("NodeType=1");
                foreach (DataRow row in rows)
                {
                    string tmpFmIp = (string)row["IPA"];
                    if (Utility.Instance.ipV4AddressSameCheck(fmIp, tmpFmIp) == true)
                    {
                        fmAid = (long)row["AliveID"];
                        break;
                    }
                }
                if (fmAid == -1)
                {
                    emsg = "DataTable(node) error";     // エラーメッセージ
                    return bRtn;
                }

                // カメラ設定
                int camCount = 0;
                // Each camera row whose AliveId equals the server's is handled in turn, each on
                // its own worker thread behind its own wait window.
                foreach (DataRow camRow in camtbl.Rows)
                {
                    long camAid = (long)camRow["AliveId"];
                    if (camAid == fmAid)
                    {
                        long camInfoId = (long)camRow["CamInfoId"];
                        string camIp = (string)camRow["CamIpa"];
                        string camPort = (string)camRow["CamPort"];
                        string camUser = (string)camRow["CamUser"];
                        string camPass = (string)camRow["CamPass"];

                        string tmpMac = string.Empty;
                        string tmpBuffer = string.Empty;
                        bool s2Flag = false;
                        string s2Id = string.Empty;
                        bool x265Flag = false;
                        string tmpMegasd = string.Empty;
                        string tmpHttps = string.Empty;

                        // emsg is reset for each camera, so after the loop it holds text from the
                        // last camera only, and it is replaced with a general message if any
                        // camera failed.
                        emsg = string.Empty;
                        // 処理済みのカメラ台数をインクリメント
                        camCount++;

                        string strMessage2 = string.Empty;
                        // The wait caption counts the cameras handled so far; e.g. three linked
                        // cameras show captions numbered 1, 2 and 3.
                        strMessage2 += LangManager.Instance.GetMessage(20010108) + camCount.ToString() + " " + LangManager.Instance.GetMessage(10012002) + "...";	// 設定登録中 

                        // The S2 and X265 results of the most recent camera whose call returned
                        // true are kept in the window's fields. A failing camera counts through
                        // errCnt, not through the return value.
                        if (cameraUpdateSub(camIp, camPort, camUser, camPass,
                                            ref tmpMac, ref tmpBuffer,
                                            ref s2Flag, ref s2Id,
                                            ref x265Flag, ref tmpMegasd, ref tmpHttps,
                                            ref emsg, ref errCnt, updateIp, strMessage2) == true)
                        {
                            this.bS2Camera = s2Flag;
                            this.strS2Installid = s2Id;
                            this.bX265Camera = x265Flag;
                        }
                    }
                }

                // 処理結果確認
                if (errCnt > 0)
                {
                    // Any error count above zero fails the step; e.g. three cameras with one
                    // failure give errCnt 1 and this message.
                    string strMessage1 = LangManager.Instance.GetMessage(20011021);              // カメラ指定情報登録に失敗しました。
                    string strMessage2 = LangManager.Instance.GetMessage(10012002);              // 変更
                    string strMessage3 = LangManager.Instance.GetMessage(10020006);
                    emsg = strMessage1 + " " + strMessage2 + System.Environment.NewLine + strMessage3;
                }
                else
                {
                    bRtn = true;
                }
            }
            else
            {
                // IPアドレス変更がない場合
                bRtn = true;
            }

            return bRtn;
        }
        #endregion

        #region カメラ設定
        /// <summary>
        /// カメラ設定
        /// </summary>
        /// <returns></returns>
        private bool cameraUpdateSub(string ipa, string port, string user, string pass, ref string mac, ref string buffer, ref bool s2flag, ref string s2id, ref bool x265flag, ref string megasd, ref string https, ref string emsg, ref short errcnt, string updateIp, string doingMessage)
        {
            // Packs the camera's values in CAMERA_PARAM_INDEX order. The DUMMY slot carries bRtn,
            // still false here, so that every later slot lines up with its enum number.
            bool bRtn = false;

            // パラメータ設定
            object[] args =  {  ipa, 				// カメラIP
                                port,               // ポート番号
                                user,               // ユーザ名
                                pass,               // パスワード
                                mac,    				// カメラMAC
                                buffer,				// バッファサイズ
                                s2flag, 				// S2指定カメラ追加フラグ
                                s2id,    			// 設置環境用ID
                                emsg,				// エラーメッセージ
                                errcnt,				// エラー数
                                bRtn,                // 顔照合連携カメラ判別信号
                                updateIp,			// 顔照合サーバIP
                                x265flag,           // X265認証
                                megasd,             // MEGASD搭載カメラ判別信号
                                https               // HTTPＳ通信判別信号 
                            };

            // スレッド起動
            thread = new Thread(new ParameterizedThreadStart(cameraUpdateExecute));
            // The wait window opened next blocks until cameraUpdateExecute has written its results
            // and closed it.
            thread.Start(args);

            // メッセージ表示
            this.waitDispOn(doingMessage);

            // Only the S2 flag, install id, error count and X265 flag are read back; the MAC,
            // buffer, MEGASD and HTTPS slots are not copied to the caller.
            s2flag = (bool)args[(int)CAMERA_PARAM_INDEX.S2_FLAG];
            s2id = (string)args[(int)CAMERA_PARAM_INDEX.S2_INSTALL_ID];
            // errcnt comes back boxed, so the worker must store a short in this slot for the cast
            // to succeed.
            errcnt = (short)args[(int)CAMERA_PARAM_INDEX.ERR_COUNT];
            x265flag = (bool)args[(int)CAMERA_PARAM_INDEX.X265_FLAG];

            // 実行結果取得
            bRtn = this.threadStatus;

            // cameraUpdateExecute sets threadStatus to true when it finishes, so a camera failure
            // shows up only through errcnt.
            thread = null;

            return bRtn;
        }
        #endregion

        #region パラメータ定義
        /// <summary>
        /// カメラ処理スレッド用引数インデックス
        /// </summary>
        enum CAMERA_PARAM_INDEX : int
        {
            /// <summary>
            /// Slot numbers into the array built in cameraUpdateSub, slots 0 to 14 in the order of
            /// its literal. DUMMY is slot 10, which cameraUpdateExecute reads into its local bRtn.
            /// </summary>
            CAMERA_IP = 0,		// カメラＩＰ
            CAMERA_PORT,		// ポート
            CAMERA_USER,		// ユーザ名
            CAMERA_PASS,		// パスワード
            CAMERA_MAC,		// カメラMAC
            CAMERA_BUFFER,	// バッファサイズ
            S2_FLAG,			// S2指定カメラ判別
            S2_INSTALL_ID,	// 設置環境ID
            EMSG,				// エラーメッセージ
            ERR_COUNT,		// エラー件数
            DUMMY,
            UPDATE_FACE_IP,	// コネクションサーバー
            X265_FLAG,       // X265認証カメラ判別
            MEGASD,          // MEGASD舶載カメラ判別
            HTTPS            // HTTPS通信カメラ判別
        }
        #endregion

        /// <summary>
        /// カメラ設定
        /// </summary>
        #region private void cameraUpdateExecute(Object args)
        private void cameraUpdateExecute(Object args)
        {
            // パラメータ設定
            object[] parameters = (object[])args;
            // Runs on the worker thread for one camera. It first reads the camera's parameters
            // through camInterface and, only if that succeeds, points the camera at the new
            // face-matching address.
            string ipa = (string)parameters[(int)CAMERA_PARAM_INDEX.CAMERA_IP];
            string port = (string)parameters[(int)CAMERA_PARAM_INDEX.CAMERA_PORT];
            string user = (string)parameters[(int)CAMERA_PARAM_INDEX.CAMERA_USER];
            string pass = (string)parameters[(int)CAMERA_PARAM_INDEX.CAMERA_PASS];
            string mac = (string)parameters[(int)CAMERA_PARAM_INDEX.CAMERA_MAC];
            string buffer = (string)parameters[(int)CAMERA_PARAM_INDEX.CAMERA_BUFFER];
            bool s2flag = (bool)parameters[(int)CAMERA_PARAM_INDEX.S2_FLAG];
            string s2id = (string)parameters[(int)CAMERA_PARAM_INDEX.S2_INSTALL_ID];
            string emsg = (string)parameters[(int)CAMERA_PARAM_INDEX.EMSG];
            short errcnt = (short)parameters[(int)CAMERA_PARAM_INDEX.ERR_COUNT];
            bool bRtn = (bool)parameters[(int)CAMERA_PARAM_INDEX.DUMMY];
            string connIp = (string)parameters[(int)CAMERA_PARAM_INDEX.UPDATE_FACE_IP];
            bool x265Flag = (bool)parameters[(int)CAMERA_PARAM_INDEX.X265_FLAG];
            string megaSd = (string)parameters[(int)CAMERA_PARAM_INDEX.MEGASD];
            string https = (string)parameters[(int)CAMERA_PARAM_INDEX.HTTPS];

            // カメラパラメータ取得処理
            if (cameraMacAddressGet(ipa, port, user, pass,
                                    ref mac, ref buffer,
                                    ref s2flag, ref s2id,
                                    ref x265Flag, ref megaSd, ref https,
                                    ref emsg) == true)
            {
                // The S2 values are also stored in the window's fields from this worker thread,
                // before cameraUpdateSub copies them from the array again.
                this.bS2Camera = s2flag;
                this.strS2Installid = s2id;
                // API設定〜MAC取得処理正常終了時処理
                if (updateFaceDataServerIp(ipa, port, user, pass, s2flag, s2id, connIp, ref emsg) == false)
                {
                    // Either failing step adds one to the count carried in the array, so each
                    // camera adds at most one.
                    errcnt++;
                }
            }
            else
            {
                // エラーイベント記録
                errcnt++;
            }

            // 結果更新
            parameters[(int)CAMERA_PARAM_INDEX.CAMERA_MAC] = mac;
            // Results are written back before threadStatus and the close request, because
            // cameraUpdateSub reads them as soon as the wait window closes.
            parameters[(int)CAMERA_PARAM_INDEX.CAMERA_BUFFER] = buffer;
            parameters[(int)CAMERA_PARAM_INDEX.S2_FLAG] = s2flag;
            parameters[(int)CAMERA_PARAM_INDEX.S2_INSTALL_ID] = s2id;
            parameters[(int)CAMERA_PARAM_INDEX.EMSG] = emsg;
            parameters[(int)CAMERA_PARAM_INDEX.ERR_COUNT] = errcnt;

            // 実行結果取得
            this.threadStatus = true;                                                       // 処理実行結果

            // メッセージ終了
            this.waitDispOffByThread();
        }
        #endregion

        /// <summary>
        /// MACアドレス取得
        /// </summary>
        #region private bool cameraMacAddressGet(string ipa, string port, string user, string pass, ref string mac, ref string buffer, ref bool s2flag, ref string s2id, ref bool x265flag, ref string megasd, ref string https, ref string emsg)
        private bool cameraMacAddressGet(string ipa, string port, string user, string pass,
                                         ref string mac, ref string buffer,
                                         ref bool s2flag, ref string s2id,
                                         ref bool x265flag, ref string megasd, ref string https,
                                         ref string emsg)
        {
            // Thin wrapper over camInterface.cameraMacAddressGet. Every ref argument may be filled
            // by the camera query, and the last argument is the constant false.
            bool bRtn = camInterface.Instance.cameraMacAddressGet(ipa, port, user, pass,
                                                                  ref mac, ref buffer,
                                                                  ref s2flag, ref s2id,
                                                                  ref x265flag, ref megasd, ref https,
                                                                  ref emsg, false);
            return bRtn;
        }
        #endregion

        /// <summary>
        /// API設定
        /// </summary>
        #region private bool updateFaceDataServerIp(string ipa, string port, string user, string pass, bool s2flag, string s2id, string updateIp, ref string emsg)
        private bool updateFaceDataServerIp(string ipa, string port, string user, string pass, bool s2flag, string s2id, string updateIp, ref string emsg)
        {
            // The wrapped call takes user and password before address and port, and it is given
            // the literal "80" next to the new address.
            return camInterface.Instance.updateFaceDataServerIp(user, pass, ipa, port, s2flag, s2id, updateIp, "80", ref emsg);
        }
        #endregion

        /// <summary>
        /// IPアドレス入力時イベント
        /// </summary>
        #region private void txt_Changed(object sender, TextChangedEventArgs e)
        private void txt_Changed(object sender, TextChangedEventArgs e)
        {
            // 入力値を取得
            TextBox txt = (TextBox)sender;

            // Handles the MAC text boxes. Each keeps at most two characters after filtering
            // through Utility.charCheck16, and focus moves on once two remain. Setting Text raises
            // this event again, but on that pass the text already equals the filtered result, so
            // nothing changes.
            if (string.IsNullOrEmpty(txt.Text) == false)
            {
                string str_txtInput = charCheck2(txt.Text);
                if (string.IsNullOrEmpty(str_txtInput) == false)
                {
                    if (txt.Text != str_txtInput)
                    {
                        int caretIndex = txt.CaretIndex;

                        // The caret moves back by the number of characters removed; e.g. typing a
                        // third character into AB gives ABC, and if the filter returns AB, caret 3
                        // becomes 2.
                        caretIndex -= (txt.Text.Length - str_txtInput.Length);

                        txt.Text = str_txtInput;

                        txt.CaretIndex = caretIndex;
                    }
                }
                else
                {
                    // An empty or null filter result is written back as it is, clearing the box.
                    txt.Text = str_txtInput;
                }

                // Two characters fill a box, so focus jumps from box 1 to 2 and so on; box 6 has
                // no next box and keeps focus.
                if (str_txtInput != null && str_txtInput.Length == 2)
                {
                    if (txt == txtMac1)
                    {
                        txtMac2.Focus();
                    }
                    else if (txt == txtMac2)
                    {
                        txtMac3.Focus();
                    }
                    else if (txt == txtMac3)
                    {
                        txtMac4.Focus();
                    }
                    else if (txt == txtMac4)
                    {
                        txtMac5.Focus();
                    }
                    else if (txt == txtMac5)
                    {
                        txtMac6.Focus();
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 入力制限チェック
        /// </summary>
        #region private string charCheck2(string input)
        private string charCheck2(string input)
        {
            // Cuts the input to its first two characters before filtering, e.g. ABC becomes AB;
            // shorter input is filtered unchanged.
            string input2;
            if (input.Length > 2)
            {
                input2 = input.Substring(0, 2);
            }
            else
            {
                input2 = input;
            }

            return Utility.Instance.charCheck16(input2);
        }
        #endregion

        /// <summary>
        /// MAC検索
        /// </summary>
        #region private string macSearchSub(string ipa)
        private string macSearchSub(string ipa)
        {
            // Returns the MAC for the given address as the string from ParseAddress.macAddressSet.
            // It returns an empty string when the address fails the check, cannot be parsed, or
            // the search finds nothing.
            byte[] ipByte = new byte[4];
            byte[] macByte = new byte[6];
            string getBuffer = string.Empty;
            string macAddress = string.Empty;

            // IPアドレスのチェック、及びIPアドレスの解析
            if (Utility.Instance.ipV4AddressCheck(ipa) == false
                || ParseAddress.Instance.ipAddressGet(ipa, ref ipByte) == false)
            {
                return macAddress;
            }

            // パラメータ設定
            object[] args = {   ipa,	        // カメラIP
                                macByte,		// カメラMAC
                                getBuffer	    // エラーバッファ
                            };

            // スレッド起動
            thread = new Thread(new ParameterizedThreadStart(macSearchExecute));
            // The worker writes the found bytes into the MAC slot and any exception text into the
            // BUFFER slot; ShowDialog in waitDispOn blocks until the worker closes the wait
            // window.
            thread.Start(args);

            // メッセージ表示 
            string strMessage = LangManager.Instance.GetMessage(10020013);             // カメラを検索中です・・・
            this.waitDispOn(strMessage);

            // 取得したMACアドレスの設定
            macByte = (byte[])args[(int)MAC_SEARCH_PARAM_INDEX.MAC];
            getBuffer = (string)args[(int)MAC_SEARCH_PARAM_INDEX.BUFFER];

            if (this.threadStatus)
            {
                // The bytes are converted only when the worker reported success; the bool result
                // of the conversion is not acted on.
                if (ParseAddress.Instance.macAddressSet(macByte, ref macAddress) == true)
                { }
            }
            else
            {
                // コンソール出力（MACアドレス取得ボタン用）
                System.Console.WriteLine("MAC address Cannot get!!");
            }

            thread = null;

            return macAddress;
        }
        #endregion

        #region パラメータ定義
        /// <summary>
        /// MAC検索処理スレッド用引数インデックス
        /// </summary>
        enum MAC_SEARCH_PARAM_INDEX : int
        {
            IP = 0,		// カメラＩＰ
            MAC,		// カメラMAC
            BUFFER		// 応答情報
        }
        #endregion

        /// <summary>
        /// MAC検索
        /// </summary>
        #region private void macSearchExecute(Object args)
        private void macSearchExecute(Object args)
        {
            // パラメータ設定
            object[] parameters = (object[])args;
            // threadStatus starts as false, so every failure path, including an exception, reports
            // no result.
            string ipa = (string)parameters[(int)MAC_SEARCH_PARAM_INDEX.IP];		    // カメラＩＰ
            byte[] mac = (byte[])parameters[(int)MAC_SEARCH_PARAM_INDEX.MAC];		// カメラMAC
            string bfDt = string.Empty;		                                        // エラーバッファ

            // 処理実行結果
            this.threadStatus = false;

            try
            {
                // MacGet.getMacAddress resolves the address. The bytes are stored back only when
                // their string form is not twelve zeros, so an all-zero answer counts as not
                // found.
                mac = Utilities.SystemUnit.MacGet.Instance.getMacAddress(ipa);

                string tmpMac = string.Empty;
                if (ParseAddress.Instance.macAddressSet(mac, ref tmpMac) == true)
                {
                    if (tmpMac != "000000000000")
                    {
                        // 取得したMACアドレス
                        parameters[(int)MAC_SEARCH_PARAM_INDEX.MAC] = mac;
                        this.threadStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text goes into the BUFFER slot, and the wait window is still
                // closed below, so the UI thread is released either way.
                bfDt = ex.Message;
                // エラーバッファ
                parameters[(int)MAC_SEARCH_PARAM_INDEX.BUFFER] = bfDt;
            }

            // メッセージ終了
            this.waitDispOffByThread();
        }
        #endregion

        /// <summary>
        /// 処理中画面表示
        /// </summary>
        #region private void waitDispOn(string msg)
        private void waitDispOn(string msg)
        {
            // ShowDialog runs a modal loop on the UI thread and returns only after waitDispOff
            // closes the window, which is what makes each calling method wait for its worker.
            MessageProc = new ProcessMessageWindow(msg, false, null);
            MessageProc.ShowDialog();
        }
        #endregion

        /// <summary>
        /// 処理中画面を消去
        /// </summary>
        #region private void waitDispOffByThread()
        private void waitDispOffByThread()
        {
            try
            {
                // A WPF window can only be touched from the thread that created it, so the close
                // is marshalled with Dispatcher.Invoke; errors are written to the console and not
                // rethrown.
                this.Dispatcher.Invoke(new messageDelegate(waitDispOff));
            }
            catch (Exception err)
            {
                System.Console.WriteLine("waitDispOffByThread: " + err.Message);
            }
        }
        #endregion

        #region private void waitDispOff()
        private void waitDispOff()
        {
            try
            {
                // Closes the wait window most recently stored by waitDispOn; any exception is only
                // logged.
                MessageProc.Close();
            }
            catch (Exception err)
            {
                System.Console.WriteLine("waitDispOff: " + err.Message);
            }
        }
        #endregion

        #region private void btnIpEdit_Click(object sender, RoutedEventArgs e)
        /// <summary>
        /// Replaces the selected address with one typed into ManualInput. An empty entry cancels,
        /// and with no selection nothing happens; the new text is not checked here.
        /// </summary>
        private void btnIpEdit_Click(object sender, RoutedEventArgs e)
        {
            // 入力値を取得
            int index = cbxHost.SelectedIndex;
            if (index == -1)
            {
                // 未選択の場合
            }
            else
            {
                object tmpdata1 = cbxHost.Items[index];
                string targetIpAddress = (string)tmpdata1;

                // 手入力画面表示
                ManualInput dlg = new ManualInput();

                dlg.ShowDialog();

                string inputIpAddress = dlg._inputData;
                if (inputIpAddress == string.Empty)
                {
                    return;
                }

                // リスト更新
                cbxHost.Items[index] = inputIpAddress;
                // The index is selected again after the replacement, so the edited entry stays
                // selected.
                cbxHost.SelectedIndex = index;
            }
        }
        #endregion

        #region private void btnIpAdd_Click(object sender, RoutedEventArgs e)
        private void btnIpAdd_Click(object sender, RoutedEventArgs e)
        {
            // The same button adds or deletes an address. Its content is the add caption while the
            // primary entry is selected or the list has just been filled, and the delete caption
            // set by cbxHost_SelectionChanged for any other entry.
            if (btnIpAdd.Content == (object)LangManager.Instance.GetMessage(20011028))
            {
                // 手入力画面表示
                ManualInput dlg = new ManualInput();

                dlg.ShowDialog();

                string inputIpAddress = dlg._inputData;
                if (inputIpAddress == string.Empty)
                {
                    return;
                }

                // When nothing or the primary entry is selected, the typed address also goes into
                // txtHost. In add mode with an empty list, this entry becomes index 0, the address
                // btnAdd_Click registers.
                if (cbxHost.SelectedIndex < 1)
                {
                    txtHost.Text = inputIpAddress;				    // FaceMatching IPアドレス
                }
                // Selecting the new last entry raises cbxHost_SelectionChanged; for an entry above
                // index 0, that hides the MAC boxes and turns this button into delete.
                cbxHost.Items.Add(inputIpAddress);
                // リスト更新
                cbxHost.SelectedIndex = cbxHost.Items.Count - 1;
            }
            else
            {
                int index = cbxHost.SelectedIndex;
                if (index == -1)
                {
                    return;
                }

                // 選択されているIPアドレスを取得
                object sellectItem = cbxHost.SelectedItem;
                string targetIpAddress = (string)sellectItem;

                // Items.Remove takes out the first entry equal to the selected string, and index 0
                // is then selected, so the button returns to add.
                cbxHost.Items.Remove(targetIpAddress);
                // リスト更新
                cbxHost.SelectedIndex = 0;
            }
        }
        #endregion

        #region private void cbxHost_SelectionChanged(object sender, SelectionChangedEventArgs e)
        private void cbxHost_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the primary entry, index 0, has a MAC address in this form, so the MAC controls
            // are shown for it and hidden for every other entry.
            int index = cbxHost.SelectedIndex;
            if (index < 0)
            {
                // 未選択の場合
            }
            else if (index == 0)
            {
                MacVisible();       // MAC表示
                btnIpAdd.Content = LangManager.Instance.GetMessage(20011028); //"IP追加";

                // The add button stays available while fewer than NIC_MAX_NUM addresses are
                // listed; e.g. with a limit of 3 and 3 entries, it is hidden.
                if (cbxHost.Items.Count >= Properties.Settings.Default.NIC_MAX_NUM)
                {
                    btnIpAdd.Visibility = Visibility.Hidden;
                }
                else
                {
                    btnIpAdd.Visibility = Visibility.Visible;
                }

                // The primary entry can be edited only when IPA_CHANGE_ABILITY is set, while the
                // else branch below makes both buttons visible for any other entry.
                if (Properties.Settings.Default.IPA_CHANGE_ABILITY == true)
                {
                    btnIpEdit.Visibility = Visibility.Visible;
                }
                else
                {
                    btnIpEdit.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                MacHidden();        // MAC非表示
                btnIpAdd.Content = LangManager.Instance.GetMessage(20011030); //"IP削除";
                btnIpAdd.Visibility = Visibility.Visible;
                btnIpEdit.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region private void MacHidden()
        private void MacHidden()
        {
            MacViewControl(false);
        }
        #endregion

        #region private void MacVisible()
        private void MacVisible()
        {
            MacViewControl(true);
        }
        #endregion

        #region private void MacViewControl(bool bView)
        /// <summary>
        /// Shows or hides the MAC caption, the search button, the six boxes and the five colon
        /// labels together, so the MAC row changes as one unit.
        /// </summary>
        private void MacViewControl(bool bView)
        {
            if (bView == true)
            {
                lblMacAddress.Visibility = Visibility.Visible;
                btnMacSearch.Visibility = Visibility.Visible;
                txtMac1.Visibility = Visibility.Visible;
                txtMac2.Visibility = Visibility.Visible;
                txtMac3.Visibility = Visibility.Visible;
                txtMac4.Visibility = Visibility.Visible;
                txtMac5.Visibility = Visibility.Visible;
                txtMac6.Visibility = Visibility.Visible;
                lblColon1.Visibility = Visibility.Visible;
                lblColon2.Visibility = Visibility.Visible;
                lblColon3.Visibility = Visibility.Visible;
                lblColon4.Visibility = Visibility.Visible;
                lblColon5.Visibility = Visibility.Visible;
            }
            else
            {
                lblMacAddress.Visibility = Visibility.Hidden;
                btnMacSearch.Visibility = Visibility.Hidden;
                txtMac1.Visibility = Visibility.Hidden;
                txtMac2.Visibility = Visibility.Hidden;
                txtMac3.Visibility = Visibility.Hidden;
                txtMac4.Visibility = Visibility.Hidden;
                txtMac5.Visibility = Visibility.Hidden;
                txtMac6.Visibility = Visibility.Hidden;
                lblColon1.Visibility = Visibility.Hidden;
                lblColon2.Visibility = Visibility.Hidden;
                lblColon3.Visibility = Visibility.Hidden;
                lblColon4.Visibility = Visibility.Hidden;
                lblColon5.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #region private void IpAddressSetting()
        /// <summary>
        /// Syncs the extra network addresses, list indices 1 and above, with the database rows of
        /// the same node, pairing list entry i with the i-th row in NodeTypeBrNo order. Index 0 is
        /// left to the primary update in btnAdd_Click.
        /// </summary>
        private void IpAddressSetting()
        {
            // The rows are found by the address the dialog opened with, because txtHost may
            // already hold an edited primary address that the table does not have yet.
            string fmIpAddress = this.strFmIpAddress;
            // FaceMatching NODE情報を取得
            DataRow[] rw1 = nodetbl.Select("NodeType=1 AND IPA='" + fmIpAddress + "'", "NodeTypeBrNo ASC");
            // Same lookup as in the constructor; the original address must still be in nodetbl, or
            // indexing rw1[0] throws.
            short nodeNo = (short)rw1[0]["NodeTypeNo"];
            // 同じNodeNoを検索して、複数NICデータを収集する
            DataRow[] rw2 = nodetbl.Select("NodeType=1 AND NodeTypeNo=" + nodeNo.ToString(), "NodeTypeBrNo ASC");
            int dbRowCount = rw2.Length;

            int cmbRowCount = cbxHost.Items.Count;

            // Pairs run from index 1 to NIC_MAX_NUM minus 1. A list entry without a row is
            // inserted, a row without a list entry is deleted, and differing addresses are
            // updated. Each insert or delete ends the method, so at most one of them happens per
            // call.
            for (int i = 1; i < Properties.Settings.Default.NIC_MAX_NUM; i++)
            {
                string strDbIp = string.Empty;
                string strComIp = string.Empty;
                DataRow dbRow = null;
                if (i < dbRowCount)
                {
                    dbRow = rw2[i];
                    strDbIp = (string)dbRow["IPA"];
                }
                if (i < cmbRowCount)
                {
                    object comData = cbxHost.Items[i];
                    strComIp = (string)comData;
                }

                // Neither side has an entry at this index, so no later index can differ either.
                if (strDbIp == string.Empty && strComIp == string.Empty)
                {
                    return;
                }

                long aliveID;
                if (strDbIp == string.Empty)
                {
                    aliveID = -1;
                    // A new row gets NodeTypeBrNo equal to the current row count and the port from
                    // txtPort; e.g. rows at branches 0 and 1 with three listed addresses insert
                    // the third at branch 2. aliveID is -1 before the insert.
                    NodeSetToDB(this.strBrIpAddress, ref aliveID, strComIp, txtPort.Text, 1, nodeNo, (short)dbRowCount, 0);
                    return;
                }

                aliveID = (long)dbRow["AliveID"];
                if (strComIp == string.Empty)
                {
                    // The list is shorter than the rows, so the row at this index is deleted; e.g.
                    // list [A] against rows [A, B] removes B's row.
                    NodeDeleteFromDB(this.strBrIpAddress, aliveID);
                    return;
                }

                if (strDbIp != strComIp)
                {
                    // A changed address keeps the row's AliveID and NodeTypeBrNo and takes its
                    // port from txtPort; e.g. rows [A, B] against list [A, C] update B's row to C.
                    NodeUpdateToDB(this.strBrIpAddress, aliveID, strComIp, txtPort.Text, 1, nodeNo, (short)dbRow["NodeTypeBrNo"], 0);
                }
            }
        }
        #endregion

        #region private bool NodeSetToDB(string brkIp, ref long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        /// <summary>
        /// Insert wrapper with the same call as fmNodeSetToDB, used by IpAddressSetting for extra
        /// addresses.
        /// </summary>
        private bool NodeSetToDB(string brkIp, ref long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        {
            return DbAliveMonitoringInfo.Instance.aliveMonitoringInfoSet(brkIp, ref aliveid, ipa, port, type, no, brno, redun);
        }
        #endregion

        #region private bool NodeUpdateToDB(string brkIp, long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        /// <summary>
        /// Update wrapper that, unlike fmNodeUpdateToDB, also passes the branch number and
        /// redundancy, so an extra address keeps its branch.
        /// </summary>
        private bool NodeUpdateToDB(string brkIp, long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        {
            return DbAliveMonitoringInfo.Instance.aliveMonitoringInfoUpdate(brkIp, aliveid, ipa, port, type, no, brno, redun);
        }
        #endregion

        #region private bool NodeDeleteFromDB(string brkIp, long aid)
        /// <summary>
        /// Same -1 skip as fmNodeDeleteFromDB: no delete is attempted and the result counts as
        /// success.
        /// </summary>
        private bool NodeDeleteFromDB(string brkIp, long aid)
        {
            bool bRtn = true;

            if (aid != -1)
            {
                bRtn = DbAliveMonitoringInfo.Instance.aliveMonitoringInfoDelete(brkIp, aid);
            }

            return bRtn;
        }
        #endregion
    }
}
