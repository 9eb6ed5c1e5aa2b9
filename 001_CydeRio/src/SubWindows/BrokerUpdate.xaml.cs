/*
 * Runs a WPF dialog that changes the broker server's primary IP address and MAC address and
 * manages its extra NIC addresses. It then pushes the new primary address to the alive-monitoring
 * and parameter tables of each face node, to the PostgreSQL configuration and to the cameras. The
 * constructor copies the node and camera tables and fills a combo box with the broker's NIC
 * addresses: item 0 is the primary address and later items are extra NICs, edited through the IP
 * edit and add/delete buttons. On update, the extra NIC list is first synced to the
 * alive-monitoring table. The primary address is then validated, checked against other face nodes
 * and written node by node. Each long step starts a worker thread and shows a modal wait window,
 * which the worker closes through the dispatcher before results are read back from a shared object
 * array and the threadStatus field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using CydeRio.Utilities.DataBaseUnit;
using CydeRio.Utilities.DataTableUnit;
using CydeRio.Utilities.ProtocolUnit;
using CydeRio.Utilities.SystemUnit;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// ブローカー更新
    /// </summary>
    public partial class BrokerUpdate : Window
    {
        /// <summary>
        /// Values stored in intUpdateMode. The initial -1 is neither of them, and btnUpdate_Click
        /// sends it down the same full-update path as an edit, because only NODE_MODE_ADD takes the
        /// short path.
        /// </summary>
        private const int NODE_MODE_ADD = 0;
        private const int NODE_MODE_EDIT = 1;
        /// <summary>
        /// Broker IP and MAC passed to the constructor. btnUpdate_Click compares the edited values
        /// against them, and the broker IP is the connection address used for the alive-monitoring
        /// updates and for the extra NIC rows.
        /// </summary>
        string strBrIpAddress = string.Empty;
        string strBrMacAddress = string.Empty;
        /// <summary>
        /// Set to the old broker IP just before the node update, so faceMatchingCameraUpdate can
        /// find the face node whose cameras must get the new address.
        /// </summary>
        string strFmIpAddress = string.Empty;
        private int intUpdateMode = -1;
        /// <summary>
        /// Set on the worker thread when the master's broker parameter or alive-monitoring update
        /// fails. BrokerNodeUpdate checks it after every node and returns at once, leaving the
        /// remaining face nodes untouched.
        /// </summary>
        private bool unConnectMaster = false;
        /// <summary>
        /// Camera traits from the latest camera query; both cameraUpdateExecute and
        /// faceMatchingCameraUpdate assign them.
        /// </summary>
        private bool bS2Camera = false;
        private string strS2Installid = string.Empty;
        private bool bX265Camera = false;
        //最大NIC数ボタンの表示制御
        private int intMaxNicNum = Properties.Settings.Default.NIC_MAX_NUM;
        /// <summary>
        /// True when the first broker row's IP differs from the IP passed in. In that case
        /// strForceOrgIP holds the table's IP, which replaces strBrIpAddress when looking up the
        /// master face node and its cameras, and btnUpdate_Click skips the IP and MAC checks.
        /// </summary>
        private bool bForceChangeIP = false;
        private string strForceOrgIP = "";
        /// <summary>
        /// Private copies of the caller's tables, so filtering here works on copies of the caller's
        /// rows. errtbl gets only the error table's schema, collects a row for each node whose
        /// update failed, and is public so it stays readable after the dialog closes.
        /// </summary>
        private DataTable nodetbl;
        private DataTable camtbl;
        public DataTable errtbl;

        //NICアドレス操作ボタン制御用
        private short iUpdateStatus = 0;
        /// <summary>
        /// Codes written to iButtonStatus for the last NIC action: edit, add, delete.
        /// </summary>
        private const short BTN_IPEDT = 0;
        private const short BTN_IPADD = 1;
        private const short BTN_IPDEL = 2;
        private short iButtonStatus = -1;
        /// <summary>
        /// Worker for the current long step. Each step is awaited through a modal wait window
        /// before the next one starts, so one field is enough, and it is reset to null after each
        /// step.
        /// </summary>
        private Thread thread = null;
        /// <summary>
        /// Result flag written by a worker thread and read on the UI thread once the wait window
        /// has closed. macSearchExecute resets it to false first; the other workers only assign it
        /// at their end.
        /// </summary>
        private bool threadStatus = false;
        /// <summary>
        /// Wait window opened by waitDispOn and closed from the worker through waitDispOffByThread;
        /// each step creates a new one.
        /// </summary>
        private ProcessMessageWindow MessageProc = null;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BrokerUpdate(DataTable nodeTable, DataTable cameraInfoTable, DataTable nodeErrorTable, string brkIpa, string brkMac)
        {
            // Windows コントロールのデザイン サポートに必要です。
            this.InitializeComponent();

            this.strBrIpAddress = brkIpa;
            this.strBrMacAddress = brkMac;
            // Copy() duplicates schema and rows, while Clone() copies only the schema, so errtbl
            // starts empty and holds only this dialog's failures.
            nodetbl = new DataTable();
            nodetbl = nodeTable.Copy();
            camtbl = new DataTable();
            camtbl = cameraInfoTable.Copy();
            errtbl = new DataTable();
            errtbl = nodeErrorTable.Clone();
            // Prepared before any worker can add failure rows to it.
            DTableCommon.Instance.dTableInit(errtbl);

            // MessageCore会話取得（表示用）
            lblBrokerInfo.Content = LangManager.Instance.GetMessage(20011018);
            lblIpAddress.Content = LangManager.Instance.GetMessage(10013001);
            lblPort.Content = LangManager.Instance.GetMessage(10013002);
            lblMacAddress.Content = LangManager.Instance.GetMessage(10013004);
            btnMacSearch.Content = LangManager.Instance.GetMessage(10012006);
            btnUpdate.Content =LangManager.Instance.GetMessage(10012002);            //"登録"
            btnIpEdit.Content = LangManager.Instance.GetMessage(20011029);            //"IPA編集"            
            btnIpAdd.Content = LangManager.Instance.GetMessage(20011028);　           //"IPA追加"

            // 画面初期化
            cbxHost.Items.Clear();

            // プロパティ処理
            DataRow[] rows = nodeTable.Select("NodeType=0");
            // Broker rows (NodeType=0), one per broker NIC, are read from the caller's table;
            // their count decides whether another NIC may be added.
            int rowcnt = rows.Length;
            if (rowcnt > 0)
            {
                DataRow brrow = rows[0];
                // The port comes from the first broker row, and this same txtPort text is later
                // written for every extra NIC row in IpAddressSetting.
                this.txtPort.Text = (string)brrow["Port"];
                // Example: with intMaxNicNum = 2 and two broker rows, 2 >= 2 hides the add button,
                // so no third NIC can be entered.
                if (rowcnt >= intMaxNicNum)
                {
                    this.btnIpAdd.Visibility = Visibility.Hidden;
                }
                foreach (DataRow row in rows)
                {
                    short pno = (short)row["NodeTypeBrno"];
                    // Items keep the order Select returned, so item 0 is the first broker row's IP
                    // and is treated as the primary address everywhere else.
                    this.cbxHost.Items.Add((string)row["IPA"]);
                }
                if ((string)cbxHost.Items[0] != strBrIpAddress)
                {
                    //IP不一致ありケース
                    bForceChangeIP = true;
                    strForceOrgIP = (string)cbxHost.Items[0];
                    cbxHost.Items[0] = strBrIpAddress;
                    
                    //画面非活性（IP追加を想定）
                    cbxHost.IsEnabled = false;            //ASF850
                }
                // Selecting index 0 runs cbxHost_SelectionChanged when it is attached, which makes
                // the MAC fields and search button visible. The IPA_CHANGE_ABILITY block below
                // runs afterwards, so its hiding is what remains.
                cbxHost.SelectedIndex = 0;
            }
            //----------------------------
            // Mac検索ボタン/MACアドレス入力欄
            //----------------------------
            // プロパティのIP変更可否がfalseなら
            if (!Properties.Settings.Default.IPA_CHANGE_ABILITY)
            {
                //ボタンを隠す
                btnMacSearch.Visibility = Visibility.Hidden;

                //テキスト編集不可
                txtMac1.IsEnabled = false;
                txtMac2.IsEnabled = false;
                txtMac3.IsEnabled = false;
                txtMac4.IsEnabled = false;
                txtMac5.IsEnabled = false;
                txtMac6.IsEnabled = false;
            }

            txtHost.Text = strBrIpAddress;
            // The stored MAC is a 12-character string without separators. Once macAddressCheck
            // accepts it, it is split into six two-character boxes; for example, 001A2B3C4D5E
            // gives 00, 1A, 2B, 3C, 4D and 5E.
            if (strBrMacAddress != null)
            {
                if (Utilities.Utility.Instance.macAddressCheck(strBrMacAddress, string.Empty))
                {
                    this.txtMac1.Text = strBrMacAddress.Substring(0, 2);
                    this.txtMac2.Text = strBrMacAddress.Substring(2, 2);
                    this.txtMac3.Text = strBrMacAddress.Substring(4, 2);
                    this.txtMac4.Text = strBrMacAddress.Substring(6, 2);
                    this.txtMac5.Text = strBrMacAddress.Substring(8, 2);
                    this.txtMac6.Text = strBrMacAddress.Substring(10, 2);
                }
            }

            // 最初のフォーカスはIPアドレスにする
            txtHost.Focus();
        }

        /// <summary>
        /// 親ページ再描画
        /// </summary>
        private void ServerPageReDraw()
        {
            // Called before each result message box that follows the node update.
            ViewControl.Instance.DoEvents();
        }


        /// <summary>
        /// MACアドレス検索ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMacSearch_Click(object sender, RoutedEventArgs e)
        {
            string macAddress = string.Empty;
            string ipAddress = string.Empty;

            // The boxes are cleared first, so a cancelled or failed search leaves them empty
            // instead of showing the previous MAC.
            this.txtMac1.Text = macAddress;
            this.txtMac2.Text = macAddress;
            this.txtMac3.Text = macAddress;
            this.txtMac4.Text = macAddress;
            this.txtMac5.Text = macAddress;
            this.txtMac6.Text = macAddress;

            // When txtHost does not hold a valid IPv4 address, no lookup by IP is possible, so
            // MacSellect lets the user pick a device. Only _macGetStatus == 1 counts as a choice,
            // and it supplies both the MAC and the IP.
            if (!Utilities.Utility.Instance.ipV4AddressCheck(this.txtHost.Text, false))
            {
                MacSellect msl = new MacSellect(string.Empty, string.Empty);
                msl.ShowDialog();
                if (msl._macGetStatus == 1)
                {
                    macAddress = msl._macAddress;
                    ipAddress = msl._ipAddress;
                    this.txtMac1.Text = macAddress.Substring(0, 2);
                    this.txtMac2.Text = macAddress.Substring(2, 2);
                    this.txtMac3.Text = macAddress.Substring(4, 2);
                    this.txtMac4.Text = macAddress.Substring(6, 2);
                    this.txtMac5.Text = macAddress.Substring(8, 2);
                    this.txtMac6.Text = macAddress.Substring(10, 2);
                    this.txtHost.Text = ipAddress;
                }
                return;
            }

            // With a valid IP the MAC is looked up on a worker thread; macSearchSub returns an
            // empty string on any failure, which leaves the boxes empty.
            macAddress = macSearchSub(txtHost.Text);
            if (macAddress != string.Empty)
            {
                this.txtMac1.Text = macAddress.Substring(0, 2);
                this.txtMac2.Text = macAddress.Substring(2, 2);
                this.txtMac3.Text = macAddress.Substring(4, 2);
                this.txtMac4.Text = macAddress.Substring(6, 2);
                this.txtMac5.Text = macAddress.Substring(8, 2);
                this.txtMac6.Text = macAddress.Substring(10, 2);
            }
        }

        /// <summary>
        /// 更新ボタンイベントハンドラ
        /// </summary>
        /// <param name="sender">_event呼出しオブジェクト_</param>
        /// <param name="e">イベント引数</param>
        private void btnUpdate_Click(object sender, RoutedEventArgs e)
        {
            //二重化対策時に追加した部分
            IpAddressSetting();

            //NICアドレス追加と同時の場合に対応（登録時）
            if (!Properties.Settings.Default.IPA_CHANGE_ABILITY)
            {
                // Without IP change rights, the extra NIC changes already written by
                // IpAddressSetting above are kept. The dialog then closes with the completion
                // message without touching the primary address.
                MessageBox.Show(LangManager.Instance.GetMessage(10020001), LangManager.Instance.GetMessage(10011001), MessageBoxButton.OK, MessageBoxImage.Information);
                Close();
                return;
            }

            // The primary address is always combo item 0, not what was typed in txtHost. It is
            // copied back into txtHost, so host and orgHost hold the same value below.
            object ob = cbxHost.Items[0];
            this.txtHost.Text = (string)ob;
            string orgHost = (string)ob;

            string host = this.txtHost.Text;
            string port = txtPort.Text;
            string mac1 = this.txtMac1.Text;
            string mac2 = this.txtMac2.Text;
            string mac3 = this.txtMac3.Text;
            string mac4 = this.txtMac4.Text;
            string mac5 = this.txtMac5.Text;
            string mac6 = this.txtMac6.Text;
            // The six boxes are joined without separators; for example, 00, 1A, 2B, 3C, 4D, 5E
            // becomes 001A2B3C4D5E, the same form as strBrMacAddress.
            string wrkmac = mac1 + mac2 + mac3 + mac4 + mac5 + mac6;
            string mesg = string.Empty;

            //IP強制変更ケースは飛ばす
            if (bForceChangeIP)
            {
                // In the forced case the entered MAC is taken as the stored one without
                // validation. Edit mode then sends the flow through the full node, PostgreSQL and
                // camera update.
                strBrMacAddress = wrkmac;
                intUpdateMode = NODE_MODE_EDIT;
            }
            else
            {
                //Broker追加が同時以外のケース処理
                if (strBrIpAddress == orgHost && strBrMacAddress == wrkmac)
                {
                    // Same IP and same MAC: the dialog closes with the completion message and does
                    // no database work.
                    MessageBox.Show(LangManager.Instance.GetMessage(10020001), LangManager.Instance.GetMessage(10011001), MessageBoxButton.OK, MessageBoxImage.Information);
                    Close();
                    return;
                }

                //IP妥当性チェック
                if (!Utilities.Utility.Instance.ipV4AddressCheck(host))
                    return;
                //MAC妥当性チェック
                if (!Utilities.Utility.Instance.macAddressCheck(wrkmac, string.Empty, true))
                    return;

                // A MAC that differs from the stored one is rejected, so past this check wrkmac
                // equals strBrMacAddress.
                if (wrkmac != strBrMacAddress)
                {
                    //MACアドレスは入替不可
                    mesg = LangManager.Instance.GetMessage(20023019) + Environment.NewLine + LangManager.Instance.GetMessage(20021008);
                    MessageBox.Show(mesg, LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                //変更モード判定
                if (Utilities.Utility.Instance.ipV4AddressSameCheck(host, strBrIpAddress))
                {
                    // Because of the MAC check above, a host equal to the stored IP lands on
                    // NODE_MODE_ADD here, and any other host gives -1.
                    if (wrkmac == strBrMacAddress)
                        intUpdateMode = NODE_MODE_ADD;
                    else
                        intUpdateMode = NODE_MODE_EDIT;
                }
                else
                {
                    intUpdateMode = -1;
                }
            }

            // NODE_MODE_ADD means the primary address did not change, so only the success message
            // is shown; every other mode runs the full update.
            if (intUpdateMode == NODE_MODE_ADD)
            {
                //モード識別が「変更」で帰ってきたケースを登録したことにして終了
                MessageBox.Show(LangManager.Instance.GetMessage(10020001), LangManager.Instance.GetMessage(10011001), MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                // The old IP is kept before anything is written, because the camera update later
                // finds the face node by this address.
                strFmIpAddress = strBrIpAddress;

                // The new address is refused if a face node with a different alive ID already uses
                // it.
                if (!otherNodeIpSameCheck(strFmIpAddress, host, ref mesg))
                {
                    MessageBox.Show(mesg, LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }

                //サーバ(Broker/ASFWeb)IPアドレス更新
                if (!BrokerNodeUpdate(host, port, wrkmac))
                {
                    // A failed node update returns before the PostgreSQL and camera steps; rows
                    // already written for earlier nodes are not undone in this method.
                    ServerPageReDraw();
                    MessageBox.Show(LangManager.Instance.GetMessage(10020006), LangManager.Instance.GetMessage(10011004), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                //---------------
                // NIC追加対応
                //---------------
                //Postgresql接続IP変更
                postgreConfigurationSet(host);

                //Postgresql再起動
                postgreRestart();

                //カメラ設定更新
                if (!faceMatchingCameraUpdate(host, ref mesg))
                {
                    // A camera failure only produces a warning; the node and PostgreSQL changes
                    // made above stay in place either way.
                    ServerPageReDraw();
                    MessageBox.Show(mesg + Environment.NewLine + LangManager.Instance.GetMessage(20021002), LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
                else
                {
                    ServerPageReDraw();
                    MessageBox.Show(LangManager.Instance.GetMessage(10020004) + Environment.NewLine + LangManager.Instance.GetMessage(20021002), LangManager.Instance.GetMessage(10011001), MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }

            // Every path reaching this line closes the dialog; validation failures above return
            // earlier and leave it open for correction.
            this.Close();
        }


        /// <summary>
        /// Postgresql接続IP追加
        /// </summary>
        private void postgreConfigurationSet(string faceIp)
        {
            // Passes the new IP to InstallStart.postgreConfigAppend; btnUpdate_Click calls this
            // just before postgreRestart.
            Utilities.SystemUnit.InstallStart.Instance.postgreConfigAppend(faceIp);
        }


        /// <summary>
        /// Postgresql再起動
        /// </summary>
        private void postgreRestart()
        {
            Utilities.SystemUnit.InstallStart.Instance.postgreRestart();
        }


        /// <summary>
        /// 顔照合IPチェック
        /// </summary>
        /// <param name="updateFmIp"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        private bool faceMatchingIpSameCheck(long aid, string updateFmIp, ref string emsg)
        {
            // Scans face nodes (NodeType=1) for one whose IP equals the new address, and fails
            // only if that node has another real alive ID. For example, aid 5 against a match with
            // AliveID 7 fails, while a match with AliveID 5 or -1 passes.
            bool fret = true;

            DataRow[] rows = nodetbl.Select("NodeType=1");
            foreach (DataRow row in rows)
            {
                string nodeIp = (string)row["IPA"];
                if (Utilities.Utility.Instance.ipV4AddressSameCheck(updateFmIp, nodeIp))
                {
                    long nodeAid = (long)row["AliveID"];
                    if (aid != nodeAid && nodeAid != -1)
                    {
                        //他ノードにおいて設定済みのノード設定を使用することはできません。
                        emsg = LangManager.Instance.GetMessage(20021010);
                        fret = false;
                        break;
                    }
                }
            }

            return fret;
        }


        /// <summary>
        /// Finds the alive ID of the face node that currently has fmIp, then checks updateFmIp
        /// against the other face nodes. If no face node has fmIp, aid stays -1 and any face node
        /// with a real alive ID on the new IP fails the check.
        /// </summary>
        private bool otherNodeIpSameCheck(string fmIp, string updateFmIp, ref string emsg)
        {
            bool fret = false;
            long aid = -1;

            DataRow[] rows = nodetbl.Select("NodeType=1");
            foreach (DataRow row in rows)
            {
                string nodeIp = (string)row["IPA"];
                if (Utilities.Utility.Instance.ipV4AddressSameCheck(fmIp, nodeIp))
                {
                    aid = (long)row["AliveID"];
                    break;
                }
            }

            fret = faceMatchingIpSameCheck(aid, updateFmIp, ref emsg);
            return fret;
        }

        /// <summary>
        /// ブローカーノード　DB情報更新
        /// </summary>
        private bool BrokerNodeUpdate(string updateBrkIp, string updateBrkPort, string updateBrkMac)
        {
            bool fret = false;
            string updateFmIp = strBrIpAddress;
            string updateFmMac = strBrMacAddress;
            long brkAid = -1;

            // Broker alive ID: the first broker row, or in the forced case the first row with
            // NodeTypeBrno 0. brkAid stays -1 if no row qualifies.
            DataRow[] rows = nodetbl.Select("NodeType=0");
            foreach(DataRow row in rows)
            {
                if (bForceChangeIP)
                {
                    short bno = (short)row["NodeTypeBrno"];
                    if (bno != 0)
                        continue;
                }
                brkAid = (long)row["AliveID"];
                break;
            }

            string faceIp = string.Empty;
            string faceMac = string.Empty;
            long faceAid = -1;
            short faceNo = -1;
            // Cleared here so only a master failure in this run can end the loop early.
            unConnectMaster = false;
            bool allOk = true;

            rows = nodetbl.Select("NodeType=1");
            // Only face rows with NodeTypeBrno 0 are updated; all other face rows are skipped.
            foreach (DataRow row2 in rows)
            {
                faceIp = (string)row2["IPA"];
                faceAid = (long)row2["AliveID"];
                faceNo = (short)row2["NodeTypeNo"];
                short bno = (short)row2["NodeTypeBrno"];
                if (bno != 0)
                    continue;

                //マスタ判定
                bool mFlag = true;
                // The master face node is the one at the broker's current IP, or at the table's
                // original IP when forced. For the master, serverConfigurationUpdate also rewrites
                // the broker's own parameter and alive-monitoring rows.
                if (!bForceChangeIP)
                {
                    mFlag = Utilities.Utility.Instance.ipV4AddressSameCheck(updateFmIp, faceIp);
                }
                else
                {
                    mFlag = Utilities.Utility.Instance.ipV4AddressSameCheck(strForceOrgIP, faceIp);
                }
                //表示メッセージ
                string doingMessage = string.Empty;
                if (mFlag)
                    doingMessage += LangManager.Instance.GetMessage(20010106) + ", ";
                doingMessage += LangManager.Instance.GetMessage(20010107) + " " + LangManager.Instance.GetMessage(10020014);
                // Each face node result is kept here, and any failure is remembered in allOk.
                // Failures are also recorded as rows in errtbl.
                fret = serverConfigurationUpdateSub(brkAid, updateFmIp, updateFmMac, updateBrkIp, updateBrkMac,
                                         faceAid, faceIp, faceMac, faceNo, mFlag, intUpdateMode, doingMessage);
                // When the master update failed, the worker has set unConnectMaster, and the
                // method returns that node's false result at once.
                if (!fret)
                    allOk = false;
                if (unConnectMaster)
                    return fret;
            }
            // With no qualifying face rows the loop never runs and allOk stays true.
            fret = allOk;
            // An error table with no entries counts as success, whatever the nodes returned.
            if (!DtNodeErrorTable.Instance.nodeErrorCheck(errtbl))
                fret = true;

            return fret;
        }


        /// <summary>
        /// Runs one node update on a worker thread, with slot 11 of the args array carrying the
        /// result back. waitDispOn blocks here in a modal wait window until the worker closes it,
        /// so args is read after the worker has written to it. A false threadStatus also forces the
        /// result to false.
        /// </summary>
        private bool serverConfigurationUpdateSub(long brokerId, string brokerIp, string brokerMac,
            string updateBrkIp, string updateBrkMac, long faceId, string faceIp, string faceMac, short nodeNo, bool mFlag, int upMode, string doingMessage)
        {
            bool fret = true;

            object[] args = new object[] { brokerId, brokerIp, brokerMac, updateBrkIp, updateBrkMac, faceId, faceIp, faceMac, nodeNo, mFlag, upMode, fret };
            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.serverConfigurationUpdateExecute));
            thread.Start(args);
            waitDispOn(doingMessage);
            fret = (bool)args[11];

            //中身チェック
            if (!threadStatus)
                fret = false;

            thread = null;
            return fret;
        }

        private void serverConfigurationUpdateExecute(object args)
        {
            object[] arg = (object[])args;

            long brokerId = (long)arg[0];
            string brokerIp = (string)arg[1];
            string brokerMac = (string)arg[2];
            string updateBrkIp = (string)arg[3];
            string updateBrkMac = (string)arg[4];
            long faceId = (long)arg[5];
            string faceIp = (string)arg[6];
            string faceMac = (string)arg[7];
            short nodeNo = (short)arg[8];
            bool mFlag = (bool)arg[9];
            int upMode = (int)arg[10];

            bool fret = serverConfigurationUpdate(brokerId, brokerIp, brokerMac, updateBrkIp, updateBrkMac, faceId, faceIp, faceMac, nodeNo, mFlag, upMode);

            // The result goes into both slot 11 and threadStatus before the wait window is closed,
            // so both are set when waitDispOn returns on the UI thread.
            arg[11] = fret;
            threadStatus = fret;
            waitDispOffByThread();
        }


        /// <summary>
        /// サーバ(Broker/ASFWeb)IPアドレス更新
        /// </summary>
        /// <param name="brokerId"></param>
        /// <param name="brokerIp"></param>
        /// <param name="updateBrkIp"></param>
        /// <param name="updateBrkMac"></param>
        /// <param name="faceId"></param>
        /// <param name="faceIp"></param>
        /// <returns></returns>
        private bool serverConfigurationUpdate(long brokerId, string brokerIp, string brokerMac,
            string updateBrkIp, string updateBrkMac, long faceId, string faceIp, string faceMac, short nodeNo, bool mFlag,int upMode)
        {
            bool fret = true;
            string connDbIp = string.Empty;

            //マスタのみはブローカー情報更新
            if (mFlag)
            {
                // For the master, the broker's parameter and alive-monitoring rows are updated
                // through a connection to the old broker IP. Either failure records brokerId in
                // errtbl, sets unConnectMaster and skips the face-node update.
                if (!brokerParamaterInfoUpdateToDB(brokerIp, updateBrkIp, updateBrkMac, brokerId))
                {
                    fret = false;
                    DtNodeErrorTable.Instance.nodeErrorTableAdd(errtbl, brokerId, 0);
                    unConnectMaster = true;
                    return fret;
                }

                if (!this.aliveMonitoringInfoUpdateToDB(brokerIp, brokerId, updateBrkIp, (short)0))
                {
                    fret = false;
                    DtNodeErrorTable.Instance.nodeErrorTableAdd(errtbl, brokerId, 0);
                    unConnectMaster = true;
                    return fret;
                }

                // The master face node shares the broker's address, so its rows are written
                // through the old broker IP with the broker's new IP and MAC. Other nodes are
                // written through a connection to their own IP.
                connDbIp = brokerIp;
                faceIp = updateBrkIp;
                faceMac = updateBrkMac;
            }
            else
            {
                connDbIp = faceIp;
            }

            string emsg = string.Empty;
            // A face parameter failure records faceId in errtbl but does not stop the
            // alive-monitoring update below.
            if (!fmParameterInfoUpdateToDB(connDbIp, updateBrkIp, updateBrkMac, brokerId, faceIp, faceMac, faceId, nodeNo, ref emsg))
            {
                fret = false;
                DtNodeErrorTable.Instance.nodeErrorTableAdd(errtbl, faceId, 0);
            }

            // The face node's alive-monitoring row is updated with type 1 and its node number,
            // through the old broker IP. A failure here is recorded under brokerId, not faceId.
            if (!this.aliveMonitoringInfoUpdateToDB(brokerIp, faceId, faceIp, (short)1, nodeNo))
            {
                fret = false;
                DtNodeErrorTable.Instance.nodeErrorTableAdd(errtbl, brokerId, 0);
            }
            return fret;
        }

        /// <summary>
        /// 個体監視設定更新(IPアドレスのみ）
        /// </summary>
        /// <param name="connIp">取得先IP</param>
        /// <param name="aid"></param>
        /// <param name="ipa"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool aliveMonitoringInfoUpdateToDB(string connIp, long aid, string ipa, short type)
        {
            // Passes the fixed string "80" where NodeUpdateToDB passes the txtPort text; this
            // overload has no node number.
            return (DbAliveMonitoringInfo.Instance.aliveMonitoringInfoUpdate(connIp, aid, ipa, "80", type));
        }

        /// <summary>
        /// Same call with the node number added; used for face-node rows.
        /// </summary>
        private bool aliveMonitoringInfoUpdateToDB(string connIp, long aid, string ipa, short type, short no)
        {
            return (DbAliveMonitoringInfo.Instance.aliveMonitoringInfoUpdate(connIp, aid, ipa, "80", type, no));
        }

        /// <summary>
        /// サーバ(Broker用）パラメータテーブル更新
        /// </summary>
        /// <param name="connnIp"></param>
        /// <param name="brokerIp"></param>
        /// <param name="brokerMac"></param>
        /// <param name="brokerId"></param>
        /// <returns></returns>
        private bool brokerParamaterInfoUpdateToDB(string connnIp, string brokerIp, string brokerMac, long brokerId)
        {
            // connnIp is the database host to connect to, while brokerIp and brokerMac are the new
            // values written for brokerId.
            return DbParameterInfo.Instance.parameterInfoUpdateForBroker(connnIp, brokerIp, brokerMac, brokerId, (short)1);
        }

        private bool fmParameterInfoUpdateToDB()
        {
            bool fret = false;

            return fret;
        }

        /// <summary>
        /// サーバ(ASFWeb用）パラメータテーブル更新
        /// </summary>
        /// <param name="connIp"></param>
        /// <param name="brokerIp"></param>
        /// <param name="brokerMac"></param>
        /// <param name="brokerId"></param>
        /// <param name="faceIp"></param>
        /// <param name="faceMac"></param>
        /// <param name="faceId"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        private bool fmParameterInfoUpdateToDB(string connIp, string brokerIp, string brokerMac, long brokerId,
            string faceIp, string faceMac, long faceId, short nodeNo,ref string emsg)
        {
            // emsg receives whatever message parameterInfoUpdateForFaceMatch sets on failure.
            bool fRet = DbParameterInfo.Instance.parameterInfoUpdateForFaceMatch(connIp, brokerIp, brokerMac, brokerId, 
                faceIp, faceMac, faceId, nodeNo,ref emsg);
            return fRet;
        }


        /// <summary>
        /// カメラ設置情報更新
        /// </summary>
        /// <returns></returns>
        private bool faceMatchingCameraUpdate(string updateIp, ref string emsg)
        {
            bool fret = false;

            //このIPが孫階層以下に設定されていることはわかっているが、孫データが１件もないケースを考慮
            //マスタが同じ
            short errcnt = 0;

            // The old IP is the broker IP saved in btnUpdate_Click. An unchanged IP without a
            // forced change skips all camera work and returns true.
            string oldIp = strFmIpAddress;
            long orgAid = -1;
            if (oldIp != updateIp || bForceChangeIP)
            {
                DataRow[] rows = nodetbl.Select("NodeType=1");
                foreach (DataRow row in rows)
                {
                    string nodeIp = (string)row["IPA"];
                    if (bForceChangeIP)
                    {
                        if (Utilities.Utility.Instance.ipV4AddressSameCheck(strForceOrgIP, nodeIp))
                        {
                            orgAid = (long)row["AliveID"];
                            break;
                        }
                    }
                    else
                    {
                        if (Utilities.Utility.Instance.ipV4AddressSameCheck(oldIp, nodeIp))
                        {
                            orgAid = (long)row["AliveID"];
                            break;
                        }
                    }
                }
                // No face node at the old address means its cameras cannot be found, so the method
                // fails with message 20011023 before any camera is touched.
                if (orgAid == -1)
                {
                    emsg = LangManager.Instance.GetMessage(20011023);
                    return fret;
                }

                short pcounter = 0;
                // Every camera row with the face node's alive ID gets the new IP; pcounter numbers
                // them in the wait message, so the third matching camera shows 3.
                foreach (DataRow row2 in camtbl.Rows)
                {
                    long aid = (long)row2["AliveId"];
                    if (aid == orgAid)
                    {
                        //カメラ情報
                        long camInfoId = (long)row2["CamInfoId"];
                        string cipa = (string)row2["CamIpa"];
                        string cport = (string)row2["CamPort"];
                        string cuser = (string)row2["CamUser"];
                        string cpass = (string)row2["CamPass"];

                        //申し送り要素
                        string cmac = string.Empty;
                        string bbuf = string.Empty;
                        bool s2flag = false;
                        string s2id = string.Empty;
                        bool x265flag = false;
                        string megasd = string.Empty;
                        string https = string.Empty;

                        //処理メッセージ
                        emsg = string.Empty;

                        pcounter++;
                        string doingMessage = string.Empty;
                        doingMessage += LangManager.Instance.GetMessage(20010108 ) + pcounter.ToString() + " " + LangManager.Instance.GetMessage(10020014);
                        // A true result here only means the worker ran to the end; per-camera
                        // failures are counted in errcnt, which is checked after the loop.
                        if (this.cameraUpdateSub(cipa, cport, cuser, cpass, ref cmac, ref bbuf, ref s2flag, ref s2id, ref x265flag, ref megasd, ref https, ref emsg, ref errcnt, updateIp, doingMessage))
                        {
                            bS2Camera = s2flag;
                            strS2Installid = s2id;
                            bX265Camera = x265flag;
                        }
                    }
                }

                // Any counted failure makes the whole step return false with a combined message,
                // even if other cameras were updated.
                if (errcnt > 0)
                {
                    emsg = LangManager.Instance.GetMessage(20011021) + " " + LangManager.Instance.GetMessage(10012002) + Environment.NewLine
                       + LangManager.Instance.GetMessage(10020006);
                }
                else
                {
                    fret = true;
                }
            }
            else
            {
                fret = true;
            }
            return fret;
        }

        /// <summary>
        /// Same thread-and-wait pattern as serverConfigurationUpdateSub, with a 15-slot args array.
        /// Slots 6, 7, 9 and 12 are read back after the wait window closes, and the result comes
        /// from threadStatus, which cameraUpdateExecute sets to true whenever it reaches its end.
        /// </summary>
        private bool cameraUpdateSub(string ipa, string port, string user, string pass, ref string mac, ref string buffer,
            ref bool s2flag, ref string s2id, ref bool x265flag, ref string megasd, ref string https, ref string emsg, ref short errcnt, string updateIp,string doingMessage)
        {
            bool fret = false;

            object[] args = new object[] { ipa, port, user, pass, mac, buffer, s2flag, s2id, emsg, errcnt, fret, updateIp, x265flag, megasd, https };
            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.cameraUpdateExecute));
            thread.Start(args);
            waitDispOn(doingMessage);
            s2flag = (bool)args[6];
            s2id = (string)args[7];
            x265flag = (bool)args[12];
            errcnt = (short)args[9];
            fret = threadStatus;

            thread = null;
            return fret;
        }

        private void cameraUpdateExecute(object args)
        {
            object[] arg = (object[])args;

            string ipa = (string)arg[0];
            string port = (string)arg[1];
            string user = (string)arg[2];
            string pass = (string)arg[3];
            string mac = (string)arg[4];
            string buffer = (string)arg[5];
            bool s2flag = (bool)arg[6];
            string s2id = (string)arg[7];
            string emsg = (string)arg[8];
            short errcnt = (short)arg[9];
            bool fret = (bool)arg[10];
            string updateIp = (string)arg[11];
            bool x265flag = (bool)arg[12];
            string megasd = (string)arg[13];
            string https = (string)arg[14];

            // The camera is first queried for its MAC and traits. Only when that succeeds is its
            // face data server IP set to updateIp, and either failure adds one to errcnt.
            if (cameraMacAddressGet(ipa, port, user, pass, ref mac, ref buffer, ref s2flag, ref s2id, ref x265flag, ref megasd, ref https, ref emsg))
            {
                bS2Camera = s2flag;
                bX265Camera = x265flag;
                strS2Installid = s2id;

                if (!updateFaceDataServerIp(ipa, port, user, pass, s2flag, s2id, updateIp, ref emsg))
                {
                    errcnt++;
                }
            }
            else
            {
                errcnt++;
            }
            // Values are written back into the shared array before the wait window closes, so
            // cameraUpdateSub reads them after waitDispOn returns.
            arg[4] = mac;
            arg[5] = buffer;
            arg[6] = s2flag;
            arg[7] = s2id;
            arg[8] = emsg;
            arg[9] = errcnt;

            threadStatus = true;
            waitDispOffByThread();
        }

        private bool cameraMacAddressGet(string ipa, string port, string user, string pass, ref string mac, ref string buffer, 
            ref bool s2flag, ref string s2id, ref bool x265flag, ref string megasd, ref string https, ref string emsg)
        {
            // The final argument to cameraMacAddressGet is fixed to false.
            return (camInterface.Instance.cameraMacAddressGet(ipa, port, user, pass, ref mac, ref buffer, ref s2flag, ref s2id, ref x265flag, ref megasd, ref https,ref emsg,false));
        }


        private bool updateFaceDataServerIp(string ipa, string port, string user, string pass, bool s2flag, string s2id, string updateIp, ref string emsg)
        {
            // The camInterface call takes user and pass before ipa and port, the reverse of this
            // wrapper's parameter order, and gets "80" as a fixed string.
            return (camInterface.Instance.updateFaceDataServerIp(user, pass, ipa, port, s2flag, s2id, updateIp, "80", ref emsg));
        }

        //=========================
        //IPA入力チェック
        //=========================
        private void txt_Changed(object sender, TextChangedEventArgs e)
        {
            // Each entry is cut to two characters and passed through charCheck16. When that
            // changes the text, the caret moves back by the number of characters removed; for
            // example, a 3-character text filtered to 2 characters moves the caret from 3 to 2.
            TextBox tb = (TextBox)sender;

            if (!string.IsNullOrEmpty(tb.Text))
            {
                string tmp = this.charCheck2(tb.Text);
                if (!string.IsNullOrEmpty(tmp))
                {
                    if (tb.Text != tmp)
                    {
                        int caretIdx = tb.CaretIndex;
                        caretIdx = caretIdx - (tb.Text.Length - tmp.Length);
                        // Assigning Text raises this handler again; on that pass the text already
                        // equals its filtered value, so nothing changes.
                        tb.Text = tmp;
                        tb.CaretIndex = caretIdx;
                    }
                    else
                    {
                        //何もしない
                    }
                }
                else
                {
                    // An empty or null filter result replaces the text outright.
                    tb.Text = tmp;
                }
                if (tmp != null) 
                { 
                    // A full two-character box moves focus to the next MAC box; txtMac6 has no
                    // successor, so focus stays there.
                    if (tmp.Length == 2)
                    {
                        if (tb == this.txtMac1)
                        {
                            this.txtMac2.Focus();
                        }
                        else if (tb == this.txtMac2)
                        {
                            this.txtMac3.Focus();
                        }
                        else if (tb == this.txtMac3)
                        {
                            this.txtMac4.Focus();
                        }
                        else if (tb == this.txtMac4)
                        {
                            this.txtMac5.Focus();
                        }
                        else if (tb == this.txtMac5)
                        {
                            this.txtMac6.Focus();
                        }
                    }
                }
            }
            else
            {
                //何もしない
            }
        }

        /// <summary>
        /// Keeps at most the first two characters, so "1A2" becomes "1A", and returns what
        /// charCheck16 makes of them.
        /// </summary>
        private string charCheck2(string input)
        {
            string fret;
            if (input.Length > 2)
                fret = input.Substring(0, 2);
            else
                fret = input;

            return Utilities.Utility.Instance.charCheck16(fret);
        }

        /// <summary>
        /// Mac検索サブ関数
        /// </summary>
        /// <param name="ipa"></param>
        /// <returns></returns>
        private string macSearchSub(string ipa)
        {
            // intIp is filled only to confirm that the string parses as an address; invalid input
            // returns the empty string without starting a thread.
            byte[] intIp = new byte[4];
            byte[] macAddress = new byte[6];
            string message = string.Empty;
            string fret = string.Empty;
            
            //IPアドレス文字列チェック
            if (!Utilities.Utility.Instance.ipV4AddressCheck(ipa)
                || !ParseAddress.Instance.ipAddressGet(ipa, ref intIp))
                return fret;

            // Slot 1 carries the MAC bytes back and slot 2 any exception message; waitDispOn
            // blocks until macSearchExecute closes the wait window.
            object[] args = new object[] { ipa, macAddress, message };
            thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(this.macSearchExecute));
            thread.Start(args);
            waitDispOn(LangManager.Instance.GetMessage(10020013));
            macAddress = (byte[])args[1];
            message = (string)args[2];

            //中身チェック
            if (threadStatus)
            {
                // On success the bytes are formatted into fret by macAddressSet; if formatting
                // fails, fret stays empty.
                if (!ParseAddress.Instance.macAddressSet(macAddress, ref fret))
                {
                    //何もしないためデフォルト値で抜ける
                }
            }
            else
            {
                //失敗しているメッセージを表示
                Console.WriteLine("MAC address Cannot get!!");
            }

            thread = null;
            return fret;
        }

        /// <summary>
        /// Mac検索実行関数
        /// </summary>
        /// <param name="args"></param>
        private void macSearchExecute(object args)
        {
            object[] arg = (object[])args;

            string ipa = (string)arg[0];
            byte[] macAddress = (byte[])arg[1];
            string message = string.Empty;

            // Reset first, so an exception or an all-zero MAC leaves the search marked as failed.
            threadStatus = false;
            try
            {
                macAddress = Utilities.SystemUnit.MacGet.Instance.getMacAddress(ipa);
                
                string parseAddr = string.Empty;
                if (ParseAddress.Instance.macAddressSet(macAddress, ref parseAddr))
                {
                    // An all-zero address counts as no answer and is not passed back.
                    if (parseAddr != "000000000000")
                    {
                        arg[1] = macAddress;
                        threadStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                //例外がなくてもWaitOnを解除するために必要
                //例外がある場合は、それがThread戻り値として処理元に感知させるのを想定
                message = ex.Message;
                arg[2] = message;
            }

            //WaitOnの解除
            waitDispOffByThread();
        }

        /// <summary>
        /// 待ち画面ON
        /// </summary>
        private void waitDispOn(string msg)
        {
            // ShowDialog blocks the calling handler while still processing dispatcher messages,
            // which lets a worker's Dispatcher.Invoke run waitDispOff and end the wait.
            MessageProc = new ProcessMessageWindow(msg, false,null);
            MessageProc.ShowDialog();
        }

        private delegate void messageDelegate();
        /// <summary>
        /// Called from worker threads. The wait window belongs to the UI thread, so closing it goes
        /// through Dispatcher.Invoke, which returns after waitDispOff has run; exceptions are only
        /// written to the console.
        /// </summary>
        private void waitDispOffByThread()
        {
            try
            {
                this.Dispatcher.Invoke(new messageDelegate(waitDispOff));
            }
            catch(Exception ex)
            {
                Console.WriteLine("waitDispOffByThread: " + ex.Message);
            }
           
        }

        /// <summary>
        /// 待ち画面OFF
        /// </summary>
        private void waitDispOff()
        {
            try
            {
                // Closing the window ends the ShowDialog call in waitDispOn, letting the waiting
                // handler read the results.
                MessageProc.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("waitDispOff: " + ex.Message);
            }
        }

        /// <summary>
        /// Replaces the selected combo entry with text from ManualInput, and an empty result counts
        /// as a cancel. iUpdateStatus follows the selected index through cbxHost_SelectionChanged,
        /// so only an edit of the primary address also updates txtHost.
        /// </summary>
        private void btnIpEdit_Click(object sender, RoutedEventArgs e)
        {
            int idx = cbxHost.SelectedIndex;
            if (idx == -1)
            {
                return;
            }
            object selectobj = cbxHost.Items[idx];
            string ipa = (string)selectobj;

            ManualInput manual = new ManualInput();
            manual.ShowDialog();
            string ret = manual._inputData;

            if (ret == string.Empty)
            {
                return;
            }

            if (iUpdateStatus == 0)
            {
                this.txtHost.Text = ret;
            }

            iButtonStatus = BTN_IPEDT;

            // The entry is replaced and then selected again, which reruns cbxHost_SelectionChanged
            // for that index.
            cbxHost.Items[idx] = ret;
            cbxHost.SelectedIndex = idx;
        }

        /// <summary>
        /// One button serves both add and delete. cbxHost_SelectionChanged gives it the add text at
        /// index 0 and the delete text otherwise, and the comparison with the add text chooses the
        /// branch.
        /// </summary>
        private void btnIpAdd_Click(object sender, RoutedEventArgs e)
        {
            if (this.btnIpAdd.Content == LangManager.Instance.GetMessage(20011028)) 
            {
                ManualInput manual = new ManualInput();
                manual.ShowDialog();
                string ret = manual._inputData;

                if (ret == string.Empty)
                {
                    return;
                }

                iButtonStatus = BTN_IPADD;
                iUpdateStatus++;

                // The new address goes to the end and is selected, which switches the button to
                // its delete role for that entry.
                cbxHost.Items.Add(ret);
                cbxHost.SelectedIndex = cbxHost.Items.Count - 1;
            }
            else
            {
                int idx = cbxHost.SelectedIndex;
                if (idx == -1)
                {
                    return;
                }

                object selectobj = cbxHost.SelectedItem;
                string ipa = (string)selectobj;

                iButtonStatus = BTN_IPDEL;
                iUpdateStatus--;

                // Items.Remove removes the first entry equal to the selected string, and the
                // selection then returns to the primary address.
                cbxHost.Items.Remove(ipa);
                cbxHost.SelectedIndex = 0;
            }
        }

        private void cbxHost_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int idx = cbxHost.SelectedIndex;
            // A negative index means nothing is selected, so the buttons are left as they are.
            if (idx < 0)
                return;
            // Mirrors the selected index, so 0 means the primary address is selected.
            iUpdateStatus = (short)idx;
            if (idx == 0)
            {
                //Mac追加
                MacVisible();
                this.btnIpAdd.Content = LangManager.Instance.GetMessage(20011028);

                //最大値を超えていたら＋
                if (!(cbxHost.Items.Count < Properties.Settings.Default.NIC_MAX_NUM))
                {
                    // For example, with NIC_MAX_NUM 3 and three entries, the count is not below
                    // the maximum and the add button is hidden.
                    this.btnIpAdd.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.btnIpAdd.Visibility = Visibility.Visible;
                }

                //IP変更不可なら編集ボタンを隠す
                if (!Properties.Settings.Default.IPA_CHANGE_ABILITY)
                {
                    btnIpEdit.Visibility = Visibility.Hidden;
                }
                else
                {
                    btnIpEdit.Visibility = Visibility.Visible;
                }
            }
            else
            {
                //Mac抑止
                MacHidden();
                // For an extra NIC the MAC fields are hidden and the add button becomes the delete
                // button, and edit stays visible even without IP change rights.
                this.btnIpAdd.Content = LangManager.Instance.GetMessage(20011030);
                this.btnIpAdd.Visibility = Visibility.Visible;
                this.btnIpEdit.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 2枚目以降のMAC隠し
        /// </summary>
        private void MacHidden()
        {
            MacViewControl(false);
        }

        /// <summary>
        /// 2枚目以降のMAC表示
        /// </summary>
        private void MacVisible()
        {
            MacViewControl(true);
        }


        #region MAC欄変更
        /// <summary>
        /// Shows or hides the MAC label, the search button, the six MAC boxes and the five colon
        /// labels together.
        /// </summary>
        private void MacViewControl(bool bView)
        {
            if (bView)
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
        #region 更新時：Fmbrno定義に抱え込ませたNICアドレスの編集位置変更
        /// <summary>
        /// Writes the combo's extra NIC entries (index 1 and up) to the alive-monitoring table,
        /// pairing each entry with a face row and a broker row. The face node at the broker's IP
        /// supplies NodeTypeNo; its face rows and all broker rows, each sorted by NodeTypeBrNo, are
        /// compared with the combo items index by index. A changed IP updates both rows and
        /// continues, a new entry adds both rows and stops, a removed entry deletes both rows and
        /// stops, and an index empty on both sides ends the scan.
        /// </summary>
        private void IpAddressSetting()
        {
            string updateFmIp = strBrIpAddress;
            // Single quotes in the IP are doubled so the DataTable filter string stays valid.
            DataRow[] rows = nodetbl.Select("NodeType=1 AND IPA='" + (updateFmIp ?? string.Empty).Replace("'", "''") + "'", "NodeTypeBrNo ASC");
            if (rows.Length == 0)
                return;

            //FmNo
            short fmno = (short)rows[0]["NodeTypeNo"];

            DataRow[] fmrows = nodetbl.Select("NodeType=1 AND NodeTypeNo=" + fmno.ToString(), "NodeTypeBrNo ASC");
            DataRow[] brrows = nodetbl.Select("NodeType=0", "NodeTypeBrNo ASC");
            int cnodecnt = fmrows.Length;
            int cifcnt = cbxHost.Items.Count;

            //２から設定用とする
            for (int i = 1; i < Properties.Settings.Default.NIC_MAX_NUM; i++)
            {
                // Index 0 is the primary address, handled later in btnUpdate_Click, so the loop
                // starts at 1.
                string curnodeIpa = string.Empty;
                string curnodename = string.Empty;
                DataRow nodeitem = null;
                // Example: face rows at A and B with combo items X, B, C. Index 1 compares B with
                // B and does nothing; index 2 has no face row, so C is added with NodeTypeBrNo 2
                // and the scan ends.
                if (i < cnodecnt)
                {
                    nodeitem = fmrows[i];
                    curnodeIpa = (string)nodeitem["IPA"];
                }
                if (i < cifcnt)
                {
                    object objnodename = cbxHost.Items[i];
                    curnodename = (string)objnodename;
                }

                if (curnodeIpa == string.Empty && curnodename == string.Empty)
                    //両ケースクリアのため、最後まで設定無しのため終了
                    return;

                //追加ケース（dbを確認してしまう＝個体値なしで追加なので）
                if (curnodeIpa == string.Empty)
                {
                    // aid is passed by reference to both calls, so whatever the first call leaves
                    // in it is what the second call receives. Both new rows get cnodecnt as their
                    // NodeTypeBrNo.
                    long aid = -1;
                    //fr
                    NodeSetToDB(updateFmIp, ref aid, curnodename, txtPort.Text, (short)NodeTypeClass.NodeType.FACEREG, fmno, (short)cnodecnt, (short)ReDundancyClass.RedundancyNo.NO);
                    //br
                    NodeSetToDB(updateFmIp, ref aid, curnodename, txtPort.Text, (short)NodeTypeClass.NodeType.BROKER, fmno, (short)cnodecnt, (short)ReDundancyClass.RedundancyNo.NO);
                    return;
                }

                // The broker row at the same index is paired with the face row; both alive IDs are
                // needed for a delete or an update.
                DataRow nbritem = brrows[i];

                //acbr.FMbsNoが不一致しているので、acfrとacbrのAliveIDが不整合
                long faliveid = (long)nodeitem["AliveID"];
                long baliveid = (long)nbritem["AliveID"];

                //削除ケース（DBは最後にあり、cnodecnt == inodecntにも関わらず。。）
                if (curnodename == string.Empty)
                {
                    NodeDeleteFromDB(updateFmIp, faliveid);
                    NodeDeleteFromDB(updateFmIp, baliveid);
                    return;
                }
                //変更検知ケース
                if (curnodeIpa != curnodename)
                {
                    // Each row keeps its own NodeTypeBrNo while the new IP and the dialog's port
                    // are written to it.
                    NodeUpdateToDB(updateFmIp, faliveid,curnodename, txtPort.Text, (short)NodeTypeClass.NodeType.FACEREG, fmno, (short)nodeitem["NodeTypeBrNo"], (short)ReDundancyClass.RedundancyNo.NO);
                    NodeUpdateToDB(updateFmIp, baliveid,curnodename, txtPort.Text, (short)NodeTypeClass.NodeType.BROKER, fmno, (short)nbritem["NodeTypeBrNo"], (short)ReDundancyClass.RedundancyNo.NO);
                }
            }
        }

        private bool NodeSetToDB(string brkIp, ref long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        {
            bool fret = false;

            //Alive系Noの役割逆転が生じたため（修正する）
            fret = DbAliveMonitoringInfo.Instance.aliveMonitoringInfoSet(brkIp, ref aliveid, ipa, port, type, no, brno, redun);
            return fret;
        }

        private bool NodeUpdateToDB(string brkIp, long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        {
            bool fret = false;
            fret = DbAliveMonitoringInfo.Instance.aliveMonitoringInfoUpdate(brkIp, aliveid, ipa, port, type, no, brno, redun);

            return fret;
        }

        private bool NodeDeleteFromDB(string brkIp, long aid)
        {
            // An alive ID of -1 means there is no row, which counts as already deleted.
            if (aid == -1)
                return true;

            return DbAliveMonitoringInfo.Instance.aliveMonitoringInfoDelete(brkIp, aid);
        }

        #endregion

    }
}
