/*
 * Runs the node tree and connection flow of the server configuration page. A connect click loads
 * nodes, cameras, server links, terminals and I/O units from the chosen broker into shared
 * DataTables under a mutex, then builds the tree. A tree selection classifies the clicked node by
 * its header text, takes the address from the bracketed part of the label and fills the matching
 * page. Fields such as strFmIpAddress and strCameraIpAddress are set by the selection handler and
 * read by later helpers, so the steps in each branch must run in order. Camera checks query the
 * device on a worker thread, which hands results back through a shared object array while a wait
 * dialog is shown.
 */
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Npgsql;
using CydeRio;
using CydeRio.Utilities;
using CydeRio.Utilities.DataBaseUnit;
using CydeRio.Utilities.ProtocolUnit;
using CydeRio.Utilities.KMSUnit;

namespace CydeRio.PageView
{
	public partial class ServerConfigPageView : UserControl
	{
        #region treeview node selectedItem
        /// <summary>
        /// ツリービュー ノード クリック時の処理
        /// </summary>
        private void nodeTreeSelectedItem()
        {
            // SelectedItem can be null when no node is selected, and then nothing on the page is
            // changed.
            System.Windows.Controls.TreeViewItem selectedItem = (System.Windows.Controls.TreeViewItem)ucSystemTreeView.treeSystemView.SelectedItem;
            if (null == selectedItem)
            {
                return;
            }

            // Each tree header is expected to be a StackPanel whose second child (index 1) is the
            // TextBlock holding the node label; the casts throw if a header is built another way.
            // The header keyword in the label picks the node kind, and the bracketed part of the
            // label gives the address.
            StackPanel selectedStackPanel = (StackPanel)selectedItem.Header;
            TextBlock selectedTextBlock = (TextBlock)selectedStackPanel.Children[0x01];
            string selectedTextBlockString = selectedTextBlock.Text;

            // SelectedItemKindGet returns -1 for a label with no known header. That value falls to
            // the default branch and leaves the page unchanged.
            switch (SelectedItemKindGet(selectedTextBlockString))
            {
                case NODE_BROKER:
                    // Each branch first calls the matching PageView method with the label. The
                    // address fields are parsed and filled only when it returns true, so a false
                    // result leaves the previous values in place.
                    if (BrokerPageView(selectedTextBlockString))
                    {
                        // クリックした次の100MBマスターボードローカルIPを設定する
                        int startIndex = selectedTextBlockString.IndexOf("[");
                        int endIndex = selectedTextBlockString.IndexOf("]");
                        strBrkIpAddress = selectedTextBlockString.Substring((startIndex + 1), (endIndex - startIndex - 1));

                        // Brokerのページに移動
                        this.BrokerPageInit();
                        // Brokerのノード情報を設定
                        brokerNodeInfoSet();
                        // Serverページ背景色を変更する
                        ServerPageReDraw(selectedTextBlockString);
                    }
                    break;

                case NODE_FACEMATCH:
                    if (FaceMatchPageView(selectedTextBlockString))
                    {
                        // クリックした次の100MBマスターボードローカルIPを設定する
                        int startIndex = selectedTextBlockString.IndexOf("[");
                        int endIndex = selectedTextBlockString.IndexOf("]");
                        // Uses the same bracket extraction as the broker branch. strFmIpAddress
                        // must be set first, because cameraDataLoad uses it to find the face match
                        // node and faceMatchServerCheck passes it to the server check.
                        strFmIpAddress = selectedTextBlockString.Substring((startIndex + 1), (endIndex - startIndex - 1));

                        // FaceMatchのページに移動
                        this.FaceMatchPageInit();
                        // FaceMatchのノード情報を設定
                        cameraDataLoad();
                        // cameraDataLoad has just rebuilt camAssignTable and camAssignCount, so
                        // the mapping and the entry count label read the freshly loaded assignment
                        // list.
                        cameraAssignMappingAll(camAssignTable);

                        ucFaceMatchPage.lblCameraEntryNo.Content = camAssignCount.ToString();

                        // faceMatchServerCheck can replace strFmIpAddress and strFmMacAddress with
                        // values from the server record. fmNodeInfoSet must come after it to show
                        // the updated address and MAC.
                        this.faceMatchServerCheck();
                        // FaceMatchのノード情報を設定
                        fmNodeInfoSet();
                        // Serverページ背景色を変更する
                        ServerPageReDraw(selectedTextBlockString);
                    }
                    break;

                case NODE_CAMERA:
                    if (CameraPageView(selectedTextBlockString))
                    {
                        string almTerm = "";
                        // クリックした次の100MBマスターボードローカルIPを設定する
                        int startIndex = selectedTextBlockString.IndexOf("[");
                        strCameraIpAddress = selectedTextBlockString.Substring((startIndex + 1), (selectedTextBlockString.Length - startIndex - 2));

                        // Finds the first camera row whose address matches the clicked one. Its
                        // AliveId leads to the linked node, whose address becomes strFmIpAddress;
                        // cameraConnectSet later uses it for the face server check. The alarm
                        // terms and mail settings of the same row are kept in fields for the
                        // camera page.
                        foreach (DataRow dr in cameraInfoTable.Rows)
                        {
                            string camIpa = (string)dr["CamIpa"];
                            if (Utility.Instance.ipV4AddressSameCheck(camIpa, strCameraIpAddress))
                            {
                                long aliveId = (long)dr["AliveId"];
                                DataRow[] selectnode = nodeTable.Select("AliveID = " + aliveId.ToString());
                                // nodeDataLoadCommon writes AliveId into camera rows from the
                                // server link table. A camera whose AliveId matches no node row
                                // gets an empty face match address.
                                if (selectnode.Length != 0)
                                {
                                    foreach (DataRow dr2 in selectnode)
                                    {
                                        strFmIpAddress = (string)dr2["IPA"];
                                        break;
                                    }
                                }
                                else
                                {
                                    strFmIpAddress = string.Empty;
                                }
                                // If no camera row matches, almTerm stays empty and the mail
                                // fields keep their previous values.
                                almTerm = (string)dr["AlarmTerms"];
                                strMailEnable = (string)dr["MailEnable"];
                                strMailAddr = (string)dr["MailAddr"];
                                strMailTmpPath = (string)dr["MailTmpPath"];
                                strMailImgSend = (string)dr["MailImgSnd"];
                                break;
                            }
                        }

                        // CameraのCameraノード情報を設定
                        cameraInfoSet();

                        // cameraInfoSet must run first. cameraConnectSet reads the address, port,
                        // user, password, SSL flag and stored MAC back from the camera page
                        // controls that cameraInfoSet fills.
                        cameraConnectSet();

                        // After the connection check, iMaskDetect is written into the Mask column
                        // of the first camera row with the selected address only.
                        foreach (DataRow dr in cameraInfoTable.Rows)
                        {
                            string camIpa = (string)dr["CamIpa"];
                            if (Utility.Instance.ipV4AddressSameCheck(camIpa, strCameraIpAddress))
                            {
                                dr["Mask"] = iMaskDetect;
                                break;
                            }
                        }

                        // Serverページ背景色を変更する
                        ServerPageReDraw(selectedTextBlockString);

                        // Passes the alarm terms of the matched camera row, or an empty string
                        // when no row matched.
                        terminalCamMappingAll(terminalTable, almTerm);
                    }
                    break;

                case NODE_TERMINAL:
                    if (TerminalPageView(selectedTextBlockString))
                    {
                        // Terminalのクライアント情報を設定
                        terminalDataLoad();

                        // terminalCount is read after terminalDataLoad, which this branch calls
                        // just before.
                        ucTerminalPage.lblCameraEntryNo.Content = terminalCount.ToString();

                        // Serverページ背景色を変更する
                        ServerPageReDraw(selectedTextBlockString);
                    }
                    break;

                case NODE_CLIENT:
                    if (ClientPageView(selectedTextBlockString))
                    {
                        // Localized client type names, in the order tested below; each index pairs
                        // with one TERM_ constant. The first name found in the label wins, so if a
                        // name contains another name that appears earlier in the list, the earlier
                        // one is matched.
                        string[] clientY = { LangManager.Instance.GetMessage(20014015), LangManager.Instance.GetMessage(20014016), LangManager.Instance.GetMessage(20014017),
                                             LangManager.Instance.GetMessage(20014022), LangManager.Instance.GetMessage(20014020), LangManager.Instance.GetMessage(20014021),
                                             LangManager.Instance.GetMessage(20014026), LangManager.Instance.GetMessage(20014028), LangManager.Instance.GetMessage(20014029),
                                             LangManager.Instance.GetMessage(20014030), LangManager.Instance.GetMessage(20014031), LangManager.Instance.GetMessage(20014032) };

                        // クリック時端末種類を判断
                        if (selectedTextBlockString.IndexOf(clientY[0]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_ASM970);
                        }
                        else if (selectedTextBlockString.IndexOf(clientY[1]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_ASC970);
                        }
                        else if (selectedTextBlockString.IndexOf(clientY[2]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_ASM200);
                        }
                        else if (selectedTextBlockString.IndexOf(clientY[3]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_ASM300);
                        }
                        else if (selectedTextBlockString.IndexOf(clientY[4]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_GSCDESK);
                        }
                        else if (selectedTextBlockString.IndexOf(clientY[5]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_GSCCENTER);
                        }
                        else if (selectedTextBlockString.IndexOf(clientY[6]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_VISERVER);
                        }
                        else if (selectedTextBlockString.IndexOf(clientY[7]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_VICLIENT);
                        }
                        else if (selectedTextBlockString.IndexOf(clientY[8]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_FACEALERT);
                        }
                        else if (selectedTextBlockString.IndexOf(clientY[9]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_OTHERS);
                        }
                        else if (selectedTextBlockString.IndexOf(clientY[10]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_MISTONES);
                        }
                        else if (selectedTextBlockString.IndexOf(clientY[11]) >= 0)
                        {
                            intClientType = Convert.ToInt32(TERM_MISTONEC);
                        }
                        else
                        {
                            // When no name matches, the type falls back to the ASM200 or GSCDESK
                            // constant, depending on the settings flags tested in that order. If
                            // both flags are false, intClientType keeps the value from the
                            // previous selection.
                            if (Properties.Settings.Default.TERM_TYPE_ASM)
                            {
                                intClientType = Convert.ToInt32(TERM_ASM200);
                            }
                            else
                            {
                                if (Properties.Settings.Default.TERM_TYPE_GENETEC)
                                {
                                    intClientType = Convert.ToInt32(TERM_GSCDESK);
                                }
                            }
                        }


                        // ノードTreeViewのクリックしたクライエント端末情報を取得する
                        int startIndex = selectedTextBlockString.IndexOf("[");
                        // Uses the same bracket extraction as the camera branch. The bracketed
                        // value may be an IPv4 address or a colon-separated MAC, and only the
                        // field for the recognized form is filled.
                        string ipAddressOrMacAddress = selectedTextBlockString.Substring((startIndex + 1), (selectedTextBlockString.Length - startIndex - 0x02));

                        if (Utility.Instance.ipV4AddressCheck(ipAddressOrMacAddress, false))
                        {
                            strClientIpAddress = ipAddressOrMacAddress;
                            strClientMacAddress = string.Empty;
                        }
                        else if (Utility.Instance.macAddressCheck(ipAddressOrMacAddress, ":", false))
                        {
                            strClientIpAddress = string.Empty;
                            // Removes the colons by taking the two-character pairs at offsets 0,
                            // 3, 6, 9, 12 and 15, so "AA:BB:CC:DD:EE:FF" becomes "AABBCCDDEEFF".
                            // This separator-free form is the one brokerNodeInfoSet checks and
                            // formats.
                            strClientMacAddress = ipAddressOrMacAddress.Substring(0, 2) + ipAddressOrMacAddress.Substring(3, 2) +
                                                  ipAddressOrMacAddress.Substring(6, 2) + ipAddressOrMacAddress.Substring(9, 2) +
                                                  ipAddressOrMacAddress.Substring(12, 2) + ipAddressOrMacAddress.Substring(15, 2);
                        }
                        else
                        {
                            // When neither form is recognized, both client fields are cleared, so
                            // terminalInfoSet and terminalConnectSet receive empty identifiers.
                            strClientIpAddress = string.Empty;
                            strClientMacAddress = string.Empty;
                        }

                        // Clientのクライアント情報をページに設定する
                        terminalInfoSet(intClientType);

                        // Receives the client type chosen above and the IP address, which is empty
                        // when the label carried a MAC.
                        terminalConnectSet(intClientType, strClientIpAddress);

                        // Serverページ背景色を変更する
                        ServerPageReDraw(selectedTextBlockString);
                    }
                    break;

                case NODE_NOCAMERA:
                    if (this.UnAssignedCameraPageView())
                    {
                        // The unassigned camera view has no face match server, so the face match
                        // address is cleared. This branch does not do the background redraw used
                        // by the others.
                        this.strFmIpAddress = string.Empty;
                    }

                    break;

                case NODE_IOMANAGER:
                    if (this.IOUnitMgrPageView(selectedTextBlockString))
                    {
                        // Shows iounitCount next to the I/O manager page.
                        ucIOMgrPage.lblIOUnitEntryNo.Content = iounitCount.ToString();

                        // Serverページ背景色を変更する
                        ServerPageReDraw(selectedTextBlockString);
                    }
                    break;

                case NODE_IOUNIT:
                    if (this.IOUnitPageView(selectedTextBlockString))
                    {
                        // ノードTreeViewのクリックしたクライエント端末情報を取得する
                        int startIndex = selectedTextBlockString.IndexOf("[");
                        string ipa_port = selectedTextBlockString.Substring(startIndex + 1, (selectedTextBlockString.Length - startIndex - 2));
                        string[] ss = ipa_port.Split(new string[] { ":" }, StringSplitOptions.None);
                        strIoUnitIpAddress = string.Empty;
                        strIoUnitPort = string.Empty;
                        // A value with no colon, or with more than one, gives a part count other
                        // than two and leaves both fields empty.
                        if (ss.Length == 2)
                        {
                            if (Utility.Instance.ipV4AddressCheck(ss[0], false))
                            {
                                strIoUnitIpAddress = ss[0];
                            }
                            if (Utility.Instance.portNoCheck(ss[1], false))
                            {
                                strIoUnitPort = ss[1];
                            }
                        }

                        //  ページのサーバ情報を設定
                        iounitInfoSet();

                        // Serverページ背景色を変更する
                        ServerPageReDraw(selectedTextBlockString);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Tree selection handler; all the work is done in nodeTreeSelectedItem.
        /// </summary>
        private void ucTreeSystemView_SelectedItemChanged(object sender, RoutedEventArgs e)
        {
            this.nodeTreeSelectedItem();
        }

        #endregion

        #region encryptKeyCheck
        /// <summary>
        /// 暗号鍵の一致チェック
        /// </summary>
        private int encryptKeyCheck(string brkIPA, string ommIPA, ref bool stsBRK, ref bool stsOMM)
        {
            // Returns 1 when the two databases agree on the encryption key and 0 otherwise. Both
            // status flags are reset first, so after an early return they report only what was
            // read before the failure.
            int retCode = 0;

            string brkKey = string.Empty;
            string ommKey = string.Empty;
            stsBRK = false;
            stsOMM = false;

            NpgsqlConnection connection = null;
            // If the broker database cannot be reached, the method returns 0 with both flags
            // false.
            if (false == DbConnect.Instance.ConnectPostgre(brkIPA, "BRK", ref connection, true))
            {
                return retCode;
            }
            stsBRK = DbParameterInfo.Instance.encryptKeyCheck(connection, out brkKey);

            DbConnect.Instance.ClosePostgre(connection);
            // The same connection variable is reused after the broker connection is closed. If
            // this second connect fails, stsBRK keeps the value just read and 0 is returned.
            if (false == DbConnect.Instance.ConnectPostgre(ommIPA, "OMM", ref connection, true))
            {
                return retCode;
            }
            stsOMM = DbParameterInfo.Instance.encryptKeyCheck(connection, out ommKey);
            DbConnect.Instance.ClosePostgre(connection);

            // The keys agree when both sides report a key and the two strings are equal, or when
            // neither side reports one. So equal keys on both sides give 1, a key on only one side
            // gives 0, and no key on either side gives 1.
            if (stsBRK)
            {
                if (stsOMM && brkKey == ommKey)
                {
                    retCode = 1;
                }
            }
            else
            {
                if (false == stsOMM)
                {
                    retCode = 1;
                }
            }

            return retCode;
        }
        #endregion
        #region faceMatchServerCheck
        /// <summary>
        /// 顔照合サーバー選択時のチェック
        /// </summary>
        private void faceMatchServerCheck()
        {
            // Reloads server data before checking, passing the DBCONTO setting as the argument. If
            // the load fails, the MAC is cleared and the node is marked with error code 0.
            if (serverDataLoadFromDBsub(Convert.ToInt32(Properties.Settings.Default.DBCONTO)))
            {
                // A return value of 0 means the selected face match server passed the check. The
                // underscore-prefixed fields hold the values from the loaded records.
                int rc = ServerCheck.Instance.faceMatchServerErrorCheck(nodeTable, this.strFmIpAddress, this.strBrIpAddress, this.strBrkMacAddress,
                                                           this._strBrkIpAddress, this._strBrkMacAddress, this._strFaceId, this._strNodeNo, this._strFaceIpAddress,
                                                                this._strFaceMacAddress);
                if (rc == 0)
                {
                    // Adopts the face match address and MAC from the server record, so
                    // fmNodeInfoSet shows them afterwards.
                    this.strFmIpAddress = this._strFaceIpAddress;
                    this.strFmMacAddress = this._strFaceMacAddress;

                    bool sts_brk = false;
                    bool sts_omm = false;
                    int rcc = encryptKeyCheck(this._strBrkIpAddress, this._strFaceIpAddress, ref sts_brk, ref sts_omm);
                    if (rcc != 0)
                    {
                        // When the keys agree, the error is reset, with a last argument of 1 if
                        // the face match database reports a key and 0 if neither side does. A key
                        // mismatch sets the error with 1L, while server check or load failures use
                        // 0L.
                        short t = 0;
                        if (sts_omm)
                        {
                            t = 1;
                        }
                        nodeErrorReset(this.strFmIpAddress, 1, t);
                    }
                    else
                    {
                        nodeErrorSet(this.strFmIpAddress, 1, 1L);
                    }
                }
                else
                {
                    nodeErrorSet(this.strFmIpAddress, 1, 0L);
                }
            }
            else
            {
                this.strFmMacAddress = string.Empty;
                nodeErrorSet(this.strFmIpAddress, 1, 0L);
            }
        }
        #endregion
        #region SelectedItemKindGet
        /// <summary>
        /// 選択した要素の種類を検出する。
        /// </summary>
        /// <param name="item">取得データ</param>
        private int SelectedItemKindGet(string item)
        {
            // Headers are tested in a fixed order and the first one found in the text wins, so a
            // label containing two header words gets the earlier kind. No match returns -1.
            int kind = -1;
            if (item.IndexOf(this.brokerHeader) != -1)
            {
                kind = NODE_BROKER;
            }
            else if (item.IndexOf(this.facematchHeader) != -1)
            {
                kind = NODE_FACEMATCH;
            }
            else if (item.IndexOf(this.cameraHeader) != -1)
            {
                kind = NODE_CAMERA;
            }
            else if (item.IndexOf(this.terminalHeader) != -1)
            {
                kind = NODE_TERMINAL;
            }
            else if (item.IndexOf(this.clientHeader) != -1)
            {
                kind = NODE_CLIENT;
            }
            else if (item.IndexOf(this.noCameraHeader) != -1)
            {
                kind = NODE_NOCAMERA;
            }
            else if (item.IndexOf(this.ioManagerHeader) != -1)
            {
                kind = NODE_IOMANAGER;
            }
            else if (item.IndexOf(this.ioUnitHeader) != -1)
            {
                kind = NODE_IOUNIT;
            }

            return kind;
        }

        #endregion

        /// <summary>
        /// ツリービュー ノード クリック時の処理
        /// </summary>
        private void tvNode_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }

        private void ucBtnConnect_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 is treated the same as no selection, so only later entries in the server
            // combo box start a connection; the others show a warning.
            int index = this.ucBrkServerSelect.cbxServerSel.SelectedIndex;
            if ((index == -1) || (index == 0x00))
            {
                // Please select connected target.
                string message = LangManager.Instance.GetMessage(10022005);
                // 10011:ASF900 Management Tool
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // The text of the selected combo item is taken as the broker address.
            this.strBrIpAddress = this.ucBrkServerSelect.cbxServerSel.SelectedItem.ToString();

            // An address that fails the IPv4 check ends the click without a message. After it
            // passes, the error tables are reset, then the broker page is initialized, then data
            // is loaded and the tree is built. brokerNodeInfoSet runs last because it displays the
            // broker address and MAC that the load sets.
            if (!Utility.Instance.ipV4AddressCheck(this.strBrIpAddress))
            {
                return;
            }

            // ローエラー情報ロード
            nodeErrorTableInit();
            // ロー状態情報ロード
            cameraErrorTableInit();
            // クライアント端末状態情報ロード
            terminalErrorTableInit();

            // Brokerのページに移動
            this.BrokerPageInit();

            // サーバ情報を取得する
            nodeDataLoadCommon();

            // <--------- TreeView --------->
            nodeTreeView();

            // brokerのノード情報を設定
            brokerNodeInfoSet();
        }

        private void brokerNodeInfoSet()
        {
            // Shows the broker version from the loaded record, the node label and strBrkIpAddress.
            // The MAC box is cleared first, so it stays empty when no valid MAC is stored.
            this.ucBrokerPage.ucNodeInfo.tbkVersion.Text = string.Format("({0})", this._strBrkVersion);
            this.ucBrokerPage.ucNodeInfo.tbkNode.Text = LangManager.Instance.GetMessage(20011108);
            this.ucBrokerPage.ucNodeInfo.tbkIpAddress.Text = this.strBrkIpAddress;
            this.ucBrokerPage.ucNodeInfo.tbkMac.Text = string.Empty;
            if (this.strBrkMacAddress != null)
            {
                if (Utility.Instance.macAddressCheck(this.strBrkMacAddress, string.Empty, false))
                {
                    // Inserts colons into a separator-free MAC, so "AABBCCDDEEFF" becomes
                    // "AA:BB:CC:DD:EE:FF".
                    this.ucBrokerPage.ucNodeInfo.tbkMac.Text = this.strBrkMacAddress.Substring(0, 2)
                                                                                    + ":"
                                                                                    + this.strBrkMacAddress.Substring(2, 2)
                                                                                    + ":"
                                                                                    + this.strBrkMacAddress.Substring(4, 2)
                                                                                    + ":"
                                                                                    + this.strBrkMacAddress.Substring(6, 2)
                                                                                    + ":"
                                                                                    + this.strBrkMacAddress.Substring(8, 2)
                                                                                    + ":"
                                                                                    + this.strBrkMacAddress.Substring(10, 2);
                }
            }
        }

        private void fmNodeInfoSet()
        {
            try
            {
                this.ucFaceMatchPage.ucNodeInfo.tbkVersion.Text = string.Format("({0})", this._strFaceVersion);
                this.ucFaceMatchPage.ucNodeInfo.tbkNode.Text = LangManager.Instance.GetMessage(20011009);
                this.ucFaceMatchPage.ucNodeInfo.tbkIpAddress.Text = this.strFmIpAddress;
                // Formats the MAC the same way as the broker MAC, but without a validity check. A
                // null or shorter value throws inside the try, and the catch writes the message to
                // the console and leaves the MAC box empty.
                this.ucFaceMatchPage.ucNodeInfo.tbkMac.Text = this.strFmMacAddress.Substring(0, 2) + ":" + strFmMacAddress.Substring(2, 2) + ":" +
                    this.strFmMacAddress.Substring(4, 2) + ":" + strFmMacAddress.Substring(6, 2) + ":" +
                    this.strFmMacAddress.Substring(8, 2) + ":" + strFmMacAddress.Substring(10, 2);
            }
            catch (Exception p)
            {
                Console.WriteLine(p.Message);
                this.ucFaceMatchPage.ucNodeInfo.tbkMac.Text = string.Empty;
            }
        }

        #region ノード情報関連
        /// <summary>
        /// ノード情報取得処理
        /// </summary>
        private void nodeDataLoadCommon()
        {
            // The mutex guards the shared node, camera, terminal and I/O tables during the reload.
            // Every return path below releases it, including the two early broker exits.
            mxNodeDataLoad.WaitOne();
            // サーバ情報ロード
            // テーブル初期化
            nodeTableInit();
            nodeMappingClear();

            // When the node read succeeds, the broker address is saved to the application
            // settings. When it fails, the else branch empties the tables and counters instead.
            if (nodeDataLoadFromDBsub())
            {
                Properties.Settings.Default.BROKER_IP = strBrIpAddress;
                Properties.Settings.Default.Save();

                // Broker内蔵gpu情報をDBから取得して保持する。
                BrokerSystemStatusSet();

                // サーバ情報のマッピング
                nodeMappingAll(nodeTable);
                nodeMappingView();

                // カメラ情報ロード
                // テーブル初期化
                cameraInfoTableInit();
                // DB読みだし
                cameraInfoDataLoadFromDBsub();
                // カメラ情報のマッピング
                cameraMappingAll(cameraInfoTable);

                string errmsg;

                // For each node, the link table is reloaded and every linked camera row is stamped
                // with that node's AliveId and link id. cameraDataLoad and the camera selection
                // branch rely on these AliveId values. If a camera is linked under several nodes,
                // the last node in nodeTable order wins.
                foreach (DataRow dr in nodeTable.Rows)
                {
                    long aliveid = (long)dr["AliveId"];

                    serverLinkTableInit();
                    if (serverLinkedInfoLoadFromDBsub(aliveid))
                    {
                        foreach (DataRow lnk in serverLinkTable.Rows)
                        {
                            long caminfoid = (long)lnk["CamInfoId"];
                            long servlinkid = (long)lnk["ServerLinkId"];
                            // Only the first camera row with that CamInfoId is updated; links to
                            // unknown cameras are skipped.
                            DataRow[] camins = cameraInfoTable.Select("CamInfoId = " + caminfoid.ToString());
                            if (camins.Length != 0)
                            {
                                camins[0]["ServerLinkId"] = servlinkid;
                                camins[0]["AliveId"] = aliveid;
                            }
                        }
                    }
                }
                // クライアント端末情報ロード

                // テーブル初期化
                terminalTableInit();
                errmsg = string.Empty;
                // Terminal and I/O unit load failures show the error text but do not stop the
                // reload. The mappings below still run with whatever the tables hold.
                if (false == terminalInfoLoadFromDBsub(ref errmsg))
                {
                    MessageBox.Show(errmsg);
                }

                // マスターテーブルのマッピング
                terminalMappingAll(terminalTable);

                // IOUnit情報をロード
                ioUnitTableInit();
                ioActionTableInit();
                errmsg = string.Empty;
                if (false == iounitInfoLoadFromDBsub(ref errmsg))
                {
                    MessageBox.Show(errmsg);
                }
                iounitMappingAll();

                // Shows the I/O manager address and port from the fields iounitMgrIpa and
                // iounitMgrPort.
                this.ucIOMgrPage.ucIOMgrInfo.tbkIpAddress.Text = iounitMgrIpa;
                this.ucIOMgrPage.ucIOMgrInfo.tbkPortNo.Text = iounitMgrPort;
                // A stored I/O manager sequence above 0 means one is registered, so the button
                // offers edit; otherwise it offers register.
                if (this.iounitMgrTermSeq > 0)
                {
                    // [変更]
                    this.ucIOMgrPage.btnEdit.Content = LangManager.Instance.GetMessage(10012018);
                }
                else
                {
                    // [登録]
                    this.ucIOMgrPage.btnEdit.Content = LangManager.Instance.GetMessage(10012001);
                }

                // Broker情報 取得
                if (brokerDataLoadFromDBsub())
                {

                    // check : _strBrkIpAddressが存在しない
                    if (((this._strBrkIpAddress == string.Empty) || (this._strBrkPortNo == string.Empty)) || (this._strBrkMacAddress == string.Empty))
                    {
                        // A broker record missing its address, port or MAC ends the reload after
                        // releasing the mutex. The tables loaded so far stay in place.
                        mxNodeDataLoad.ReleaseMutex();
                        this.ucBrkServerSelect.cbxServerSel.Focus();
                        MessageBox.Show("Broker Not Registered!!(dummy)");
                        return;
                    }

                    // The loaded broker values are copied into the page fields only when they
                    // match the address chosen in the combo box. Otherwise strBrkIpAddress and
                    // strBrkMacAddress keep their earlier values.
                    if (this.strBrIpAddress == this._strBrkIpAddress)
                    {
                        strBrkIpAddress = _strBrkIpAddress;
                        strBrkMacAddress = _strBrkMacAddress;
                    }
                    else
                    {
                    }
                }
                else
                {
                    // Takes the same early exit when the broker record cannot be read.
                    mxNodeDataLoad.ReleaseMutex();
                    this.ucBrkServerSelect.cbxServerSel.Focus();
                    MessageBox.Show("Broker Not Registered!!(dummy2)");
                    return;

                }
            }
            else
            {
                // DB読みだしエラーの場合特に何もしない
                this.ucBrkServerSelect.cbxServerSel.Focus();
                // Clears strBrIpAddress and the node and camera tables, then reapplies the empty
                // mappings and sets the counts and the broker page label to zero.
                this.strBrIpAddress = string.Empty;

                // サーバ情報テーブル初期化
                nodeTableInit();
                nodeMappingAll(nodeTable);
                cameraInfoTableInit();
                cameraMappingAll(cameraInfoTable);

                nodeCount = 0;
                cameraCount = 0;
                this.ucBrokerPage.lblCameraEntryNo.Content = "0";
            }
            mxNodeDataLoad.ReleaseMutex();
        }
        #endregion

        #region ノード情報関連
        /// <summary>
        /// Broker内蔵ハード情報 取得
        /// </summary>
        private void BrokerSystemStatusSet()
        {
            NpgsqlConnection connection = null;
            try
            {
                // Reads hardware information from the broker database at strBrIpAddress. Only the
                // value written into MainWindow.brokerMinimalSystem is kept; the CPU and memory
                // strings are discarded.
                if (DbConnect.Instance.ConnectPostgre(this.strBrIpAddress, "BRK", ref connection))
                {
                    string cpu = "";
                    string mem = "";
                    if (DbParameterInfo.Instance.GpuInfoGet(connection, ref cpu, ref MainWindow.brokerMinimalSystem, ref mem))
                    {

                    }
                }
            }
            catch (Exception x)
            {
                // Errors are only written to the console; the finally block still closes any
                // opened connection.
                System.Console.WriteLine(x.Message);
            }
            finally
            {
                if (connection != null)
                {
                    // DB切断
                    DbConnect.Instance.ClosePostgre(connection);
                }
            }
        }

        #endregion

        #region カメラ割当関連

        /// <summary>
        /// 顔照合サーバーに紐付けされているカメラ情報とアサイン可能なカメラ情報のロード
        /// </summary>
        private void cameraDataLoad()
        {

            // Rebuilds the assignment list from scratch for the face match server at
            // strFmIpAddress.
            camAssignTableInit();
            camAssignCount = 0;

            // 選択ノードIDを取得
            long aliveid = -1;
            string selectip = this.strFmIpAddress;

            // Looks only at face match nodes and takes the first one whose address matches.
            // aliveid stays -1 when none does.
            foreach (DataRow dr in nodeTable.Rows)
            {
                string ipa = (string)dr["IPA"];                 // アドレス
                short ntype = (short)dr["NodeType"];
                if (ntype == DB_DEF_FM_NODE)
                {
                    if (Utility.Instance.ipV4AddressSameCheck(selectip, ipa))
                    {
                        aliveid = (long)dr["AliveID"];
                        break;
                    }
                }
            }
            // With no matching node, a message is shown and the list view is bound to the empty
            // table.
            if (aliveid == -1)
            {
                string message = LangManager.Instance.GetMessage(20021013);
                // 機能  顔照合サーバー選択時のカメラマッピング
                // エラー内容 顔照合サーバーの情報が存在しません
                MessageBox.Show(message);
            }
            else
            {
                try
                {
                    // Camera rows carry the AliveId stamped by the link pass in
                    // nodeDataLoadCommon, so this selects the cameras linked to the chosen server.
                    // Each one is copied with its ids, Guid, MAC and address, and counted.
                    DataRow[] drs = cameraInfoTable.Select("AliveId=" + aliveid.ToString());

                    foreach (DataRow dr in drs)
                    {
                        long caminfoid = (long)dr["CamInfoId"];
                        long camid = (long)dr["CamId"];
                        string guid = (string)dr["Guid"];
                        string mac = (string)dr["Mac"];
                        string camip = (string)dr["CamIpa"];

                        DataRow newRow = camAssignTable.NewRow();
                        newRow["CamInfoId"] = caminfoid;
                        newRow["CamId"] = camid;
                        newRow["Guid"] = guid;
                        newRow["Mac"] = mac;
                        newRow["CamIpa"] = camip;
                        camAssignTable.Rows.Add(newRow);
                        camAssignCount += 1;
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
            // The binding is set in every case, so the list always shows the rebuilt table.
            this.ucFaceMatchPage.LViewAssignCameraList.DataContext = camAssignTable;

        }

        /// <summary>
        /// CameraInfotableから、cidを持つレコード(複数)のAliveIdからnodeTableのIPAを返す
        /// </summary>
        private string cameraLinkedIpAddressGet(long cid)
        {
            // Returns the address of the node linked to the first camera row with this CamInfoId.
            // It returns an empty string when there is no such row or no such node; the outer
            // break stops after the first row.
            string ipaddress = string.Empty;
            DataRow[] q = cameraInfoTable.Select("CamInfoId=" + cid.ToString());
            foreach (DataRow dr in q)
            {
                long aliveid = (long)dr["AliveId"];
                foreach (DataRow r in nodeTable.Rows)
                {
                    long aid = (long)r["AliveID"];

                    if (aid == aliveid)
                    {
                        ipaddress = (string)r["IPA"];
                        break;
                    }
                }
                break;
            }
            return ipaddress;
        }

        private void cameraInfoSet()
        {
            // Every row with the selected address is applied in turn, with no break, so if several
            // rows match, the page shows the last one.
            string selectIp = strCameraIpAddress;
            foreach (DataRow dr in cameraInfoTable.Rows)
            {
                string camIp = (string)dr["CamIpa"];
                if (Utility.Instance.ipV4AddressSameCheck(camIp, selectIp))
                {
                    this.ucCameraPage.tbkCameraIPA.Text = selectIp;
                    this.ucCameraPage.tbkCameraPort.Text = (string)dr["CamPort"];
                    this.ucCameraPage.tbkUser.Text = (string)dr["CamUser"];
                    this.ucCameraPage.txtPassword.Password = (string)dr["CamPass"];
                    string factorymac = (string)dr["Mac"];
                    // The stored MAC is expected in 12-character separator-free form and is shown
                    // with colons. cameraConnectSet later compares this text against the MAC
                    // reported by the camera.
                    this.ucCameraPage.tbkGetMacAddr.Text = factorymac.Substring(0, 2) + ":" + factorymac.Substring(2, 2) + ":"
                                                                                        + factorymac.Substring(4, 2) + ":" + factorymac.Substring(6, 2) + ":"
                                                                                        + factorymac.Substring(8, 2) + ":" + factorymac.Substring(10, 2);
                    string guid = (string)dr["Guid"];
                    this.ucCameraPage.tbkGuid.Text = guid;

                    // SSL and mail are stored as strings, and only "1" turns them on; any other
                    // value counts as off. Enabling mail also shows the alarm mail button.
                    string ssl = (string)dr["Ssl"];
                    if (ssl == "1")
                    {
                        this.ucCameraPage.Ssl = true;
                    }
                    else
                    {
                        this.ucCameraPage.Ssl = false;
                    }

                    strMailEnable = (string)dr["MailEnable"];
                    if (strMailEnable == "1")
                    {
                        this.ucCameraPage.RadioMailEnable.IsChecked = true;
                        this.ucCameraPage.RadioMailDisable.IsChecked = false;
                        this.ucCameraPage.btnAlarmMail.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        this.ucCameraPage.RadioMailEnable.IsChecked = false;
                        this.ucCameraPage.RadioMailDisable.IsChecked = true;
                        this.ucCameraPage.btnAlarmMail.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private void cameraConnectSet()
        {
            // アサインしたカメラへの接続確認 ＆ 必要なパラメータの取得
            string cameraip = this.ucCameraPage.tbkCameraIPA.Text;
            // Reads the connection settings back from the controls filled by cameraInfoSet. An
            // empty port is replaced by PORT_DEFAULT, both on the page and for the connect.
            string cameraport = this.ucCameraPage.tbkCameraPort.Text;
            if (cameraport == string.Empty)
            {
                this.ucCameraPage.tbkCameraPort.Text = PORT_DEFAULT;
                cameraport = PORT_DEFAULT;
            }
            string cameraUser = this.ucCameraPage.tbkUser.Text;
            string camerapswd = ucCameraPage.txtPassword.Password;
            // cameraErr counts failed checks; the camera error is reset only when every step
            // passes.
            int cameraErr = 0;
            bool cameraSsl = this.ucCameraPage.Ssl;
            string errmsg = string.Empty;
            // カメラのパラメータ整合性チェック
            if (false == cameraConnectParameterCheck(cameraip, cameraport, cameraUser, camerapswd, ref errmsg))
            {
                // 11003:Node Management
                string messageCaption = LangManager.Instance.GetMessage(10011003);
                // A parameter check failure shows the message and marks the camera in error
                // without contacting it.
                MessageBox.Show(errmsg, messageCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                cameraErrorSet(cameraip);
                cameraErr++;
            }
            else
            {
                // カメラと接続し、MacAddressの取得
                string cameraMac = string.Empty;
                string buffer = string.Empty;
                bool s2flag = false;
                string s2id = string.Empty;
                bool x265flag = false;
                string https = string.Empty;
                // Queries the device on a worker thread behind a wait dialog. strFaceSuperDynamic
                // is passed by ref and takes the returned value even when the query fails.
                if (false == cameraMacAddressGet(cameraip, cameraport, cameraUser, camerapswd, ref cameraMac, ref buffer, ref s2flag, ref s2id, ref x265flag, ref strFaceSuperDynamic, ref https, cameraSsl, ref errmsg))
                {
                    // On failure, the S2 and X265 flags still take the returned values, the face
                    // parameter controls are disabled and the super dynamic selection is cleared.
                    this.bS2Camera = s2flag;
                    bX265Camera = x265flag;
                    faceParmDisableDisp();
                    this.ucCameraPage.CbxSuperDynamic.SelectedIndex = -1;


                    // 11003:Node Management
                    string messageCaption = LangManager.Instance.GetMessage(10011003);
                    MessageBox.Show(errmsg, messageCaption, MessageBoxButton.OK, MessageBoxImage.Warning);
                    cameraErrorSet(cameraip);
                    cameraErr++;
                }
                else
                {
                    this.bS2Camera = s2flag;
                    // The install id from the camera is also handed to Protocol.Instance.
                    this.strS2Installid = s2id;
                    bX265Camera = x265flag; //265の場合、X265Flagを立たせる
                    // Installidに対する設定を行う
                    Protocol.Instance.strInstallId = s2id;
                    // 取得したMACアドレスのチェック
                    string cameraMac2 = cameraMac.Substring(0, 2) + ":" + cameraMac.Substring(2, 2) + ":"
                                        + cameraMac.Substring(4, 2) + ":" + cameraMac.Substring(6, 2) + ":"
                                            + cameraMac.Substring(8, 2) + ":" + cameraMac.Substring(10, 2);
                    // The camera reports a separator-free MAC, which is formatted with colons
                    // before the comparison; for example, "AABBCCDDEEFF" is compared as
                    // "AA:BB:CC:DD:EE:FF". A mismatch marks an error but continues. An invalid
                    // stored MAC marks an error and returns before the face parameters are parsed
                    // and before the face server is checked.
                    if (Utility.Instance.macAddressCheck(this.ucCameraPage.tbkGetMacAddr.Text, ":", false))
                    {
                        if (cameraMac2 != ucCameraPage.tbkGetMacAddr.Text)
                        {
                            cameraErrorSet(cameraip);
                            cameraErr++;
                        }
                    }
                    else
                    {
                        cameraErrorSet(cameraip);
                        cameraErr++;
                        return;
                    }

                    // Buffer(FaceParmGet.iniの中身)の解析
                    faceParmGet(buffer);

                    // カメラと連携する顔照合サーバー接続確認
                    if (ServerCheck.Instance.cameraFaceServerErrorCheck(this.strFmIpAddress, this.strFaceServIPSv, this.strFaceServ2IPSv) != 0)
                    {
                        // The face server check runs after faceParmGet has parsed the camera
                        // buffer. It uses strFmIpAddress from the selection handler together with
                        // strFaceServIPSv and strFaceServ2IPSv; a nonzero result marks the camera
                        // in error.
                        cameraErrorSet(cameraip);
                        cameraErr++;
                    }

                    if (cameraErr == 0)
                    {
                        cameraErrorReSet(cameraip);
                    }
                }
            }
        }

        /// <summary>
        /// カメラ設定値の整合性チェック
        /// </summary>
        private bool cameraConnectParameterCheck(string camIp, string camPort, string camUser, string camPswd, ref string emsg)
        {
            // Fills a fresh CameraInfo, after initialize, with the four values. Validation and the
            // message in emsg come from camInterface.
            CameraInfo camInfo = new CameraInfo();
            camInfo.initialize();
            camInfo.ip_address = camIp;
            camInfo.port = camPort;
            camInfo.user = camUser;
            camInfo.password = camPswd;

            return camInterface.Instance.cameraConnectParameterCheck(ref camInfo, ref emsg);
        }

        /// <summary>
        /// カメラからＭＡＣアドレスの取得
        /// </summary>
        /// <param name="camIp">カメラ情報（IPA)</param>
        /// <param name="camPort">カメラ情報（Port)</param>
        /// <param name="camUser">カメラ情報（Username)</param>
        /// <param name="camPswd">カメラ情報（Password)</param>
        /// <param name="camMac">取得したＭＡＣアドレス</param>
        /// <param name="emsg">エラーメッセージ</param>
        private bool cameraMacAddressGet(string camIp, string camPort, string camUser, string camPswd,
			ref string camMac, ref string buffer, ref bool s2flag, ref string s2id, ref bool x265flag, ref string megasd, ref string https, bool ssl, ref string emsg)
        {
            bool ret = false;

			// Slot layout shared with the worker: 0-3 are inputs, 4 is the MAC, 5 the error
			// message, 6 the parameter buffer, 7 the S2 flag, 8 the install id, 9 the X265 flag,
			// 10 the super dynamic value, 11 https and 12 SSL. The worker writes its results back
			// into this same array.
			object[] param = { camIp, camPort, camUser, camPswd, camMac, emsg, buffer, s2flag, s2id, x265flag, megasd, https, ssl };

            // スレッドの作成
            thread = new Thread(new ParameterizedThreadStart(cameraMacAddressGetExecute));
            // The thread starts before the wait dialog is shown, and the worker closes the dialog
            // through waitDispOffByThread when it finishes. threadStatus and the array are read
            // only after waitDispOn returns.
            thread.Start(param);

            // 10020010:Start camera connect.
            string waitMessage = LangManager.Instance.GetMessage(10020010);
            // ウエイトダイアログを表示する
            waitDispOn(waitMessage, true, null);

            thread = null;

            // 実行結果を取得する
            if (this.threadStatus)
            {
                // On success, every result slot except https is copied out; the https slot is not
                // copied back.
                camMac = (string)param[4];
                buffer = (string)param[6];
                s2flag = (bool)param[7];
                s2id = (string)param[8];
                x265flag = (bool)param[9];
                megasd = (string)param[10];
                ret = true;
            }
            else
            {
                // On failure, only the error message is used, with a localized default when the
                // worker left it empty.
                emsg = (string)param[5];
                // 10020018:Camera Connect Failure.
                if (emsg == "")
                {
                    emsg = LangManager.Instance.GetMessage(10020018);
                }
            }
            // The super dynamic slot is copied in both outcomes, because the worker writes it back
            // even after a failed query.
            megasd = (string)param[10];
            return ret;
        }

        /// <summary>
        /// カメラからＭＡＣアドレスの取得を実行するスレッド処理
        /// </summary>
        /// <param name="args">カメラ情報</param>
        private void cameraMacAddressGetExecute(object args)
        {
            // Unpacks the slot layout built by cameraMacAddressGet; each cast depends on that
            // order.
            object[] param = (object[])args;

            // カメラ情報
            string cameraIp = (string)param[0];         // カメラ情報（IPA)
            string cameraPort = (string)param[1];       // カメラ情報（Port)
            string cameraUser = (string)param[2];       // カメラ情報（Username)
            string cameraPswd = (string)param[3];       // カメラ情報（Password)

            string camMac = (string)param[4];
            string camErrMsg = (string)param[5];
            string chBuffer = (string)param[6];
            bool s2flag = (bool)param[7];
            string s2id = (string)param[8];
            bool x265flag = (bool)param[9];
            string megasd = (string)param[10];
            string https = (string)param[11];

            // threadStatus starts false and becomes true only after a successful query; the caller
            // reads it to choose the outcome.
            this.threadStatus = false;
            bool ssl = (bool)param[12];                 //カメラ情報(ssl)

            // On failure, only the message slot and the super dynamic slot are written; the other
            // slots keep their input values.
            if (false == camInterface.Instance.cameraMacAddressGet(cameraIp, cameraPort, cameraUser, cameraPswd, ref camMac, ref chBuffer, ref s2flag, ref s2id, ref x265flag, ref megasd, ref https, ref camErrMsg, ssl))
            {
                param[5] = camErrMsg;
            }
            else
            {
                param[4] = camMac;
                param[6] = chBuffer;
                param[7] = s2flag;
                param[8] = s2id;
                param[9] = x265flag;
                param[10] = megasd;
                this.threadStatus = true;
            }
            param[10] = megasd;
            // Signals the end of the work by closing the wait dialog shown by the caller.
            this.waitDispOffByThread();
        }
        #endregion
        /// <summary>
        /// クォートの削除処理
        /// </summary>
        /// <param name="buf">文字列</param>
        private string quoteDelBuf(string buf)
        {
            // Delegates to the shared utility method of the same name.
            return Utility.Instance.quoteDelBuf(buf);
        }

        private void faceParmSaveAreaInit()
        {
            // Empties the saved face parameter strings, including the two face server addresses
            // that cameraConnectSet passes to the face server check.
            this.strFaceDetectionSv = "";
            this.strFaceServIPSv = "";
            this.strFaceServPortSv = "";
            this.strFaceThumbServiceSv = "";
            this.strFaceAlgoIdSv = "";
            this.strFaceBaseDetSv = "";
            this.strFaceSenseSv = "";

            this.strFaceServ2IPSv = "";
            this.strFaceServ2PortSv = "";
            this.strFaceThumbService2Sv = "";
            return;
        }
	}
}
