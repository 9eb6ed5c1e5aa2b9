using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using CydeRio.Utilities;
using CydeRio.Utilities.DataTableUnit;

namespace CydeRio.PageView
{
    /// <summary>
    /// ServerConfigPageView.xaml の相互作用ロジック（テーブル登録、ツリービュー作成）
    /// </summary>
    public partial class ServerConfigPageView : UserControl
    {
        #region ツリー要素種別（ItemKindと同じ値）
        /// <summary>
        /// These values are kept equal to ItemKind, as the region title states.
        /// </summary>
        private const int NODE_BROKER = 0;
        private const int NODE_FACEMATCH = 1;
        private const int NODE_CAMERA = 2;
        private const int NODE_TERMINAL = 3;
        private const int NODE_CLIENT = 4;
        private const int NODE_NOCAMERA = 5;
        private const int NODE_IOMANAGER = 6;
        private const int NODE_IOUNIT = 7;
        #endregion

        #region メッセージ番号
        private const long WTIP10011002 = 10011002;
        private const long WTIP10011003 = 10011003;
        private const long WTIP10020010 = 10020010;
        private const long WTIP20011014 = 20011014;
        private const long WTIP20017021 = 20017021;
        private const long WTIP20020002 = 20020002;
        private const long WTIP20020003 = 20020003;
        private const long WTIP20021001 = 20021001;
        private const long WTIP20021007 = 20021007;
        private const long WTIP20024002 = 20024002;
        #endregion

        #region データテーブル登録
        /// <summary>
        /// データテーブル登録処理
        /// </summary>
        private void dataTableInit()
        {
            // Each step creates a new DataTable. Calling this again drops all rows and replaces
            // every table instance.
            nodeTableRegist();
            cameraInfoTableRegist();
            serverLinkTableRegist();
            camAssignTableRegist();
            terminalTableRegist();
            ioUnitTableRegist();
            ioActionTableRegist();
            nodeErrorTableRegist();
            cameraErrorTableRegist();
            terminalErrorTableRegist();
            macTableRegist();
        }

        /// <summary>
        /// ノード情報テーブル登録処理
        /// </summary>
        private void nodeTableRegist()
        {
            nodeTable = new System.Data.DataTable();
            this.nodeTable.Columns.Add("AliveID", typeof(long));
            this.nodeTable.Columns.Add("IPA", typeof(string));
            this.nodeTable.Columns.Add("Port", typeof(string));
            // nodeTreeView unboxes NodeType with (short), so changing this column type breaks the
            // tree build.
            this.nodeTable.Columns.Add("NodeType", typeof(short));
            this.nodeTable.Columns.Add("NodeTypeNo", typeof(short));
            this.nodeTable.Columns.Add("NodeTypeBrno", typeof(short));
            this.nodeTable.Columns.Add("Redun", typeof(short));
            this.nodeTable.Columns.Add("Key", typeof(short));

            nodeTableInit();
        }

        /// <summary>
        /// ノード情報テーブル初期化処理
        /// </summary>
        private void nodeTableInit()
        {
            DTableCommon.Instance.dTableInit(nodeTable);
        }

        /// <summary>
        /// カメラ情報テーブル登録処理
        /// </summary>
        private void cameraInfoTableRegist()
        {
            cameraInfoTable = new System.Data.DataTable();
            this.cameraInfoTable.Columns.Add("CamInfoId", typeof(long));
            this.cameraInfoTable.Columns.Add("CamId", typeof(long));
            this.cameraInfoTable.Columns.Add("Guid", typeof(string));
            this.cameraInfoTable.Columns.Add("Mac", typeof(string));
            this.cameraInfoTable.Columns.Add("CamIpa", typeof(string));
            this.cameraInfoTable.Columns.Add("CamPort", typeof(string));
            this.cameraInfoTable.Columns.Add("CamUser", typeof(string));
            this.cameraInfoTable.Columns.Add("CamPass", typeof(string));
            this.cameraInfoTable.Columns.Add("ServerLinkId", typeof(long));
            // Cameras are matched to nodes through this AliveId against nodeTable.AliveID, both in
            // the tree and in the unassigned check.
            this.cameraInfoTable.Columns.Add("AliveId", typeof(long));
            this.cameraInfoTable.Columns.Add("bAssign", typeof(bool));
            this.cameraInfoTable.Columns.Add("bAddReq", typeof(bool));
            this.cameraInfoTable.Columns.Add("AlarmTerms", typeof(string));
            this.cameraInfoTable.Columns.Add("MailEnable", typeof(string));
            this.cameraInfoTable.Columns.Add("MailAddr", typeof(string));
            this.cameraInfoTable.Columns.Add("MailTmpPath", typeof(string));
            this.cameraInfoTable.Columns.Add("MailImgSnd", typeof(string));
            this.cameraInfoTable.Columns.Add("StreamAspect", typeof(string));
            this.cameraInfoTable.Columns.Add("StreamResolution", typeof(string));
            this.cameraInfoTable.Columns.Add("Ssl", typeof(string));
            this.cameraInfoTable.Columns.Add("Mask", typeof(int));
            // カメラ編集画面に渡す顔検出設定
            this.cameraInfoTable.Columns.Add("FaceDet", typeof(bool));
            this.cameraInfoTable.Columns.Add("FaceSense", typeof(string));
            this.cameraInfoTable.Columns.Add("FaceServer", typeof(string));
            this.cameraInfoTable.Columns.Add("SuperDynamic", typeof(string));
            this.cameraInfoTable.Columns.Add("TransCycle", typeof(string));

            cameraInfoTableInit();
        }

        /// <summary>
        /// カメラ情報テーブル初期化処理
        /// </summary>
        private void cameraInfoTableInit()
        {
            DTableCommon.Instance.dTableInit(cameraInfoTable);
        }

        /// <summary>
        /// サーバ紐付き情報テーブル登録処理
        /// </summary>
        private void serverLinkTableRegist()
        {
            serverLinkTable = new System.Data.DataTable();
            this.serverLinkTable.Columns.Add("ServerLinkId", typeof(long));
            this.serverLinkTable.Columns.Add("AliveId", typeof(long));
            this.serverLinkTable.Columns.Add("CamInfoId", typeof(long));

            serverLinkTableInit();
        }

        /// <summary>
        /// サーバ紐付き情報テーブル初期化処理
        /// </summary>
        private void serverLinkTableInit()
        {
            DTableCommon.Instance.dTableInit(serverLinkTable);
        }

        /// <summary>
        /// カメラ割当情報テーブル登録処理
        /// </summary>
        private void camAssignTableRegist()
        {
            camAssignTable = new System.Data.DataTable();
            this.camAssignTable.Columns.Add("CamInfoId", typeof(long));
            this.camAssignTable.Columns.Add("CamId", typeof(long));
            this.camAssignTable.Columns.Add("Guid", typeof(string));
            this.camAssignTable.Columns.Add("Mac", typeof(string));
            this.camAssignTable.Columns.Add("CamIpa", typeof(string));

            camAssignTableInit();
        }

        /// <summary>
        /// カメラ割当情報テーブル初期化処理
        /// </summary>
        private void camAssignTableInit()
        {
            DTableCommon.Instance.dTableInit(camAssignTable);
        }

        /// <summary>
        /// 端末情報テーブル登録処理
        /// </summary>
        private void terminalTableRegist()
        {
            terminalTable = new System.Data.DataTable();
            // nodeTreeView unboxes Seq with (int), so this column must stay int.
            this.terminalTable.Columns.Add("Seq", typeof(int));
            this.terminalTable.Columns.Add("Mac", typeof(string));
            this.terminalTable.Columns.Add("Remarks", typeof(string));
            this.terminalTable.Columns.Add("Host", typeof(string));
            this.terminalTable.Columns.Add("Port", typeof(string));
            this.terminalTable.Columns.Add("Division", typeof(string));
            this.terminalTable.Columns.Add("Type", typeof(string));
            this.terminalTable.Columns.Add("User", typeof(string));
            this.terminalTable.Columns.Add("Password", typeof(string));
            this.terminalTable.Columns.Add("KeyNo", typeof(string));
            this.terminalTable.Columns.Add("UserCrypt", typeof(string));
            this.terminalTable.Columns.Add("PasswordCrypt", typeof(string));
            this.terminalTable.Columns.Add("EnhancedAlarm", typeof(short));
            this.terminalTable.Columns.Add("AlarmPort", typeof(string));
            this.terminalTable.Columns.Add("AlarmSsl", typeof(short));

            terminalTableInit();
        }

        /// <summary>
        /// 端末情報テーブル初期化処理
        /// </summary>
        private void terminalTableInit()
        {
            DTableCommon.Instance.dTableInit(terminalTable);
        }
        #endregion

        #region ノード障害情報
        /// <summary>
        /// ノード障害情報テーブル登録処理
        /// </summary>
        private void nodeErrorTableRegist()
        {
            nodeErrorTable = new System.Data.DataTable();
            // AliveID is stored as a long, the same type as nodeTable.AliveID that it refers to.
            this.nodeErrorTable.Columns.Add("AliveID", typeof(long));
            this.nodeErrorTable.Columns.Add("ErrorType", typeof(long));

            nodeErrorTableInit();
        }

        /// <summary>
        /// ノード障害情報テーブル初期化処理
        /// </summary>
        private void nodeErrorTableInit()
        {
            DtNodeErrorTable.Instance.nodeErrorTableInit(nodeErrorTable);
        }

        /// <summary>
        /// ノード障害情報_追加処理
        /// </summary>
        private bool nodeErrorTableAdd(long aid, long errType)
        {
            return DtNodeErrorTable.Instance.nodeErrorTableAdd(nodeErrorTable, aid, errType);
        }

        /// <summary>
        /// ノード障害情報_削除処理
        /// </summary>
        private bool nodeErrorTableDel(long aid)
        {
            return DtNodeErrorTable.Instance.nodeErrorTableDel(nodeErrorTable, aid);
        }
        #endregion

        #region 削除処理
        /// <summary>
        /// 顔照合サーバーに紐付いたカメラの削除
        /// </summary>
        private bool fmLinkedCameraDelete(long aid)
        {
            return serverLinkedInfoDeleteFromDBsub(aid);
        }

        /// <summary>
        /// 顔照合サーバーノードの削除（nodeInfoDeleteFromDBはaliveIdを削除対象とする）
        /// </summary>
        private bool fmNodeDelete(long aid)
        {
            // This sets the aliveId field as a side effect, and the field keeps this value after
            // the delete.
            this.aliveId = aid;
            return nodeInfoDeleteFromDBsub();
        }

        /// <summary>
        /// IO管理装置をアラーム通知先に登録
        /// </summary>
        private bool iounitMgrUpdateAlarmNotification()
        {
            // The error message filled by the call is discarded; only the bool result is returned.
            string emsg = string.Empty;
            return iomgrUpdateAlarmNotificationToDBsub(ref emsg);
        }
        #endregion

        #region IO管理装置、IOユニット ページ表示
        // IO管理装置ページの表示
        private bool IOUnitMgrPageView(string item)
        {
            bool bRet = false;

            ucBrokerPage.Visibility = Visibility.Hidden;
            ucFaceMatchPage.Visibility = Visibility.Hidden;
            ucCameraPage.Visibility = Visibility.Hidden;
            ucTerminalPage.Visibility = Visibility.Hidden;
            ucClientPage.Visibility = Visibility.Hidden;
            ucIOMgrPage.Visibility = Visibility.Visible;
            ucIOUnitPage.Visibility = Visibility.Hidden;

            // On the IO manager page only adding is possible. On the IO unit page the buttons are
            // reversed.
            ucSystemTreeView.btnAdd.Visibility = Visibility.Visible;
            ucSystemTreeView.btnDelete.Visibility = Visibility.Hidden;

            ucSystemTreeView.btnAdd.IsEnabled = true;
            ucSystemTreeView.btnDelete.IsEnabled = false;
            ucSystemTreeView.btnAdd.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.ADD_BUTTON);

            // This returns true only when the view kind or the selected item changed. The page and
            // button states above are applied every time regardless.
            if ((ServerConfigView != (short)ItemKind.IOUnitMgr) || (ServerSelectItem != item)) {
                ServerConfigView = (short)ItemKind.IOUnitMgr;
                ServerSelectItem = item;
                bRet = true;
            }
            return bRet;
        }

        // IOユニットページの表示
        private bool IOUnitPageView(string item)
        {
            bool bRet = false;

            ucBrokerPage.Visibility = Visibility.Hidden;
            ucFaceMatchPage.Visibility = Visibility.Hidden;
            ucCameraPage.Visibility = Visibility.Hidden;
            ucTerminalPage.Visibility = Visibility.Hidden;
            ucClientPage.Visibility = Visibility.Hidden;
            ucIOMgrPage.Visibility = Visibility.Hidden;
            ucIOUnitPage.Visibility = Visibility.Visible;

            ucSystemTreeView.btnAdd.Visibility = Visibility.Hidden;
            ucSystemTreeView.btnDelete.Visibility = Visibility.Visible;

            ucSystemTreeView.btnAdd.IsEnabled = false;
            ucSystemTreeView.btnDelete.IsEnabled = true;

            // This returns true only when the view kind or the selected item changed. The
            // visibility changes above happen even when it returns false.
            if ((ServerConfigView != (short)ItemKind.IOUnit) || (ServerSelectItem != item)) {
                ServerConfigView = (short)ItemKind.IOUnit;
                ServerSelectItem = item;
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// 選択したIOユニットの情報とIOアクション一覧を設定
        /// </summary>
        private void iounitInfoSet()
        {
            ucIOUnitPage.ucIOUnitInfo.tbkIpAddress.Text = strIoUnitIpAddress;
            ucIOUnitPage.ucIOUnitInfo.tbkPortNo.Text = strIoUnitPort;
            // The model and selIoUnitId are reset before the search, so if nothing matches the
            // model is empty and ioactionMappingAll receives 0.
            ucIOUnitPage.ucIOUnitInfo.tbkModel.Text = string.Empty;
            selIoUnitId = 0;

            foreach (DataRow dr in ioUnitTable.Rows)
            {
                string host = (string)dr["Host"];
                string port = (string)dr["Port"];
                // Hosts are compared with ipV4AddressSameCheck, while ports must match exactly as
                // strings. The first matching row wins.
                if (Utility.Instance.ipV4AddressSameCheck(host, strIoUnitIpAddress) && port == strIoUnitPort)
                {
                    ucIOUnitPage.ucIOUnitInfo.tbkModel.Text = (string)dr["Model"];
                    selIoUnitId = (long)dr["IoUnitID"];
                    break;
                }
            }

            ioactionMappingAll(selIoUnitId);
            ucIOUnitPage.lblIOActEntryNo.Content = ioactionCount.ToString();
        }
        #endregion

        #region ツリービュー
        /// <summary>
        /// ツリービューにノードを設定する
        /// <para>ブローカー配下に顔照合サーバー（紐付けカメラ）、未割当カメラ、端末、IO管理装置（IOユニット）を表示する</para>
        /// </summary>
        private void nodeTreeView()
        {
            // WaitOne sits outside the try, so the finally releases the mutex only after it was
            // actually acquired. The early return for a missing broker still passes through the
            // finally.
            mxNodeTreeView.WaitOne();
            try
            {
                // The tree is cleared first, so when no broker is connected the view stays empty
                // rather than stale.
                ucSystemTreeView.treeSystemView.Items.Clear();
                // ブローカー未接続時は表示しない
                if (string.IsNullOrEmpty(strBrIpAddress))
                {
                    return;
                }

                // ブローカー
                string brkIcon = "icon_broker.png";
                // There is no break, so an error on any broker row (NodeType 0) switches the
                // single broker icon to the error icon.
                foreach (DataRow row in nodeTable.Rows)
                {
                    // The literal 0 here and 1 below are the same values as NODE_BROKER and
                    // NODE_FACEMATCH. The cast requires NodeType to stay a short column.
                    if ((short)row["NodeType"] == 0 && nodeErrorCheck((long)row["AliveID"]))
                    {
                        brkIcon = "icon_broker_err.png";
                    }
                }
                TreeViewItem brkItem = nodeTreeItemCreate(brkIcon, brokerHeader + " [" + strBrIpAddress + "]");
                ucSystemTreeView.treeSystemView.Items.Add(brkItem);

                // ブローカーのカメラ
                foreach (DataRow row in nodeTable.Rows)
                {
                    if ((short)row["NodeType"] == 0)
                    {
                        // Cameras of every broker row are attached under the one broker item,
                        // which is labelled with strBrIpAddress rather than the row's IPA.
                        cameraTreeItemAdd(brkItem, (long)row["AliveID"]);
                    }
                }

                // 顔照合サーバー
                foreach (DataRow row in nodeTable.Rows)
                {
                    if ((short)row["NodeType"] != 1)
                    {
                        continue;
                    }
                    long aid = (long)row["AliveID"];
                    string fmIcon = "icon_fm.png";
                    long errType = -1;
                    if (DtNodeErrorTable.Instance.nodeErrorCheck(nodeErrorTable, aid, ref errType))
                    {
                        // Error type 1 gets the key-error icon; any other error type gets the
                        // generic error icon.
                        fmIcon = (errType == 1) ? "icon_fm_key_err.png" : "icon_fm_err.png";
                    }
                    TreeViewItem fmItem = nodeTreeItemCreate(fmIcon, facematchHeader + " [" + (string)row["IPA"] + "]");
                    brkItem.Items.Add(fmItem);
                    cameraTreeItemAdd(fmItem, aid);
                }

                // 未割当カメラ
                TreeViewItem noCamItem = null;
                foreach (DataRow dr in cameraInfoTable.Rows)
                {
                    long camAid = (long)dr["AliveId"];
                    // A camera is treated as unassigned only when its AliveId matches no node row
                    // of any type. Cameras of node types other than 0 and 1 are listed neither
                    // above nor here.
                    if (nodeTable.Select("AliveID = " + camAid.ToString()).Length != 0)
                    {
                        continue;
                    }
                    // The unassigned group is created only when at least one such camera exists.
                    // The terminal group below is always added, even if it is empty.
                    if (noCamItem == null)
                    {
                        noCamItem = nodeTreeItemCreate("t_camera_not_01.png", noCameraHeader);
                        brkItem.Items.Add(noCamItem);
                    }
                    noCamItem.Items.Add(cameraTreeItemCreate(dr));
                }

                // 端末
                TreeViewItem termItem = nodeTreeItemCreate("terminal.png", terminalHeader);
                brkItem.Items.Add(termItem);
                foreach (DataRow dr in terminalTable.Rows)
                {
                    string type = (string)dr["Type"];
                    // IO管理装置はIO管理装置ノードに表示する
                    if (type == TERM_IOMANAGER)
                    {
                        continue;
                    }
                    string host = (string)dr["Host"];
                    string mac = (string)dr["Mac"];
                    // A nine-character type is reduced to its first and last three characters with
                    // "000" in between, so "123456789" becomes "123000789". Any other length is
                    // used unchanged. The result is the kind compared against the TERM_ constants
                    // and passed to terminalKindNameGet.
                    string kind = (type.Length == 9) ? (type.Substring(0, 3) + "000" + type.Substring(6, 3)) : type;
                    // 管理端末（デスク）はMACアドレス、その他はIPアドレスで識別する
                    string addr = host;
                    bool macValid = Utility.Instance.macAddressCheck(mac, string.Empty, false);
                    // The MAC address is shown only when it is valid and the kind is TERM_ASM970
                    // or TERM_GSCDESK, or when the host is not a valid IPv4 address. In every
                    // other case the host is shown.
                    if (macValid && ((kind == TERM_ASM970) || (kind == TERM_GSCDESK) || !Utility.Instance.ipV4AddressCheck(host, false)))
                    {
                        // This runs only after macAddressCheck accepted the value, and it expects
                        // at least twelve characters: "0123456789AB" is shown as
                        // "01:23:45:67:89:AB". A shorter string would throw here, and the catch
                        // below would stop the rest of the tree from being built.
                        addr = mac.Substring(0, 2) + ":" + mac.Substring(2, 2) + ":" + mac.Substring(4, 2) + ":"
                             + mac.Substring(6, 2) + ":" + mac.Substring(8, 2) + ":" + mac.Substring(10, 2);
                    }
                    // The cast to int matches the Seq column type declared in terminalTableRegist.
                    string termIcon = terminalErrorCheck((int)dr["Seq"]) ? "terminal_err.png" : "terminal.png";
                    termItem.Items.Add(nodeTreeItemCreate(termIcon, clientHeader + " " + terminalKindNameGet(kind) + " [" + addr + "]"));
                }

                // IO管理装置、IOユニット
                string ioMgrText = ioManagerHeader;
                // Without a manager address, the header text alone is shown and the port is
                // ignored.
                if (!string.IsNullOrEmpty(iounitMgrIpa))
                {
                    ioMgrText = ioManagerHeader + " [" + iounitMgrIpa + ":" + iounitMgrPort + "]";
                }
                TreeViewItem ioMgrItem = nodeTreeItemCreate("terminal.png", ioMgrText);
                brkItem.Items.Add(ioMgrItem);
                foreach (DataRow dr in ioUnitTable.Rows)
                {
                    ioMgrItem.Items.Add(nodeTreeItemCreate("terminal.png", ioUnitHeader + " [" + (string)dr["Host"] + ":" + (string)dr["Port"] + "]"));
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so a failure leaves the tree built up to the point
                // where it failed.
                Console.WriteLine("nodeTreeView: " + ex.Message);
            }
            finally
            {
                mxNodeTreeView.ReleaseMutex();
            }
        }

        /// <summary>
        /// 端末種別の表示名（nodeTreeSelectedItemが端末種別の判定に使う文字列）
        /// </summary>
        private string terminalKindNameGet(string kind)
        {
            // -1 marks a kind that has no message number. Such kinds fall back to
            // terminalTypeConvert.
            long code = -1;
            switch (kind)
            {
                case TERM_ASM970: code = 20014015; break;
                case TERM_ASC970: code = 20014016; break;
                case TERM_ASM200: code = 20014017; break;
                case TERM_ASM300: code = 20014022; break;
                case TERM_GSCDESK: code = 20014020; break;
                case TERM_GSCCENTER: code = 20014021; break;
                case TERM_VISERVER: code = 20014026; break;
                case TERM_VICLIENT: code = 20014028; break;
                case TERM_FACEALERT: code = 20014029; break;
                case TERM_OTHERS: code = 20014030; break;
                case TERM_MISTONES: code = 20014031; break;
                case TERM_MISTONEC: code = 20014032; break;
            }
            if (code == -1)
            {
                return terminalTypeConvert(kind);
            }
            return LangManager.Instance.GetMessage(code);
        }

        /// <summary>
        /// ノードに紐付いたカメラをツリーに追加
        /// </summary>
        private void cameraTreeItemAdd(TreeViewItem parent, long aid)
        {
            DataRow[] drs = cameraInfoTable.Select("AliveId = " + aid.ToString());
            foreach (DataRow dr in drs)
            {
                parent.Items.Add(cameraTreeItemCreate(dr));
            }
        }

        /// <summary>
        /// カメラのツリー要素を作成
        /// </summary>
        private TreeViewItem cameraTreeItemCreate(DataRow dr)
        {
            // A camera in error uses the same icon as the unassigned-cameras group.
            string camIcon = cameraErrorCheck((long)dr["CamInfoId"]) ? "t_camera_not_01.png" : "t_camera_01.png";
            return nodeTreeItemCreate(camIcon, cameraHeader + " [" + (string)dr["CamIpa"] + "]");
        }

        /// <summary>
        /// ツリー要素を作成（ヘッダはアイコンと表示文字列のStackPanel）
        /// </summary>
        private TreeViewItem nodeTreeItemCreate(string icon, string text)
        {
            StackPanel sp = new StackPanel();
            sp.Orientation = Orientation.Horizontal;

            Image img = new Image();
            img.Width = 16;
            img.Height = 16;
            // Icons are loaded through a relative URI under ../Images and drawn at 16 by 16
            // pixels.
            img.Source = new BitmapImage(new Uri("../Images/" + icon, UriKind.Relative));
            sp.Children.Add(img);

            TextBlock tb = new TextBlock();
            tb.Text = text;
            tb.Margin = new Thickness(4, 0, 0, 0);
            sp.Children.Add(tb);

            TreeViewItem item = new TreeViewItem();
            item.Header = sp;
            // Every item is created expanded, so the whole tree opens fully after each rebuild.
            item.IsExpanded = true;
            return item;
        }

        /// <summary>
        /// ノード障害情報の存在確認
        /// </summary>
        private bool nodeErrorCheck(long aid)
        {
            long errType = -1;
            return DtNodeErrorTable.Instance.nodeErrorCheck(nodeErrorTable, aid, ref errType);
        }
        #endregion
    }
}
