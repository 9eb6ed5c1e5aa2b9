/*
 * Localizes and switches the panels of the server configuration screen. ServerConfigPageLanguage
 * fetches each caption from LangManager.Instance by message number and writes it into the header
 * fields and the labels, buttons, combo items and list column headers of the child pages. It then
 * reloads the shared node data and rebuilds the tree. OnLoad runs the same reload through TreeLoad
 * and, when nodes exist, also fills the broker page. ServerPageReDraw(string) resets the panels,
 * routes the selected tree item by its kind to one page view method, and that method shows its own
 * panel, sets the tree's Add and Delete buttons, and records the kind and item in ServerConfigView
 * and ServerSelectItem. brokerIpAddressGet separately reads one parameter row from a PostgreSQL
 * database on the local machine.
 */
using Npgsql;
using System;
using System.Windows;
using System.Windows.Controls;
using CydeRio.Utilities.SystemUnit;

namespace CydeRio.PageView
{
    /// <summary>
    /// ServerConfigPageView.xaml の相互作用ロジック
    /// </summary>
    public partial class ServerConfigPageView : UserControl
    {
        /// <summary>
        /// Reassigns every caption from what LangManager.Instance currently returns, then reloads
        /// node data and rebuilds the tree; nothing here depends on an earlier call, so repeated
        /// calls simply overwrite the text. Every control path below must already exist. Each
        /// GridView cast throws InvalidCastException if that list's View is another type, and each
        /// column index must be below that GridView's column count. The selLang argument is not
        /// read in this body.
        /// </summary>
        public void ServerConfigPageLanguage(int selLang)
        {
            // These header strings go into fields rather than controls, and they are refreshed in
            // the same call that ends with nodeTreeView rebuilding the tree.
            brokerHeader = LangManager.Instance.GetMessage((long)LANG_MSG_NO.BROKER);
            facematchHeader = LangManager.Instance.GetMessage((long)LANG_MSG_NO.FACEMATCH);
            cameraHeader = LangManager.Instance.GetMessage((long)LANG_MSG_NO.CAMERA);
            noCameraHeader = LangManager.Instance.GetMessage((long)LANG_MSG_NO.NO_CAMERA);
            terminalHeader = LangManager.Instance.GetMessage((long)LANG_MSG_NO.TERMINAL);
            clientHeader = LangManager.Instance.GetMessage((long)LANG_MSG_NO.CLIENT);
            ioManagerHeader = LangManager.Instance.GetMessage((long)LANG_MSG_NO.IOUNIT_MANAGER);
            ioUnitHeader = LangManager.Instance.GetMessage((long)LANG_MSG_NO.IO_UNIT);
            
            // サーバ選択 ラベル
            this.ucBrkServerSelect.lblServerSel.Text = LangManager.Instance.GetMessage((long)LANG_MSG_NO.SERVER_SELECT_LABEL);

            // 選択リスト
            this.ucBrkServerSelect.cbxServerSel.Items[0] =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.SERVER_SELECT_LIST);

            // リフレッシュボタン
            this.ucSystemTreeView.btnAdd.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ADD_BUTTON);
            // btnAdd gets the generic add caption here. The broker, face match and terminal page
            // methods below overwrite it with their own caption the next time one of those items
            // is selected, so this text lasts only until then.
            this.ucSystemTreeView.btnDelete.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.DELETE_BUTTON);
            this.ucSystemTreeView.btnRefresh.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.REFRESH_BUTTON);

            // ブローカー編集ボタン
            this.ucBrokerPage.btnEdit.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.EDIT_BUTTON);
            // ノード情報のラベル、グループボックス
            this.ucBrokerPage.lblNodeInformation.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NODE_INFOMATION_LABEL);
            // The broker and face match pages each hold their own node info control, so the same
            // four captions are written to both: once here and once in the face match block
            // further down.
            this.ucBrokerPage.ucNodeInfo.lblNode.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NODE_LABEL);
            this.ucBrokerPage.ucNodeInfo.lblIpAddress.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.IP_ADDRESS);
            this.ucBrokerPage.ucNodeInfo.lblPortNo.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.PORT_NO);
            this.ucBrokerPage.ucNodeInfo.lblMac.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.MAC_ADDRESS);

            // ノードリストボタン
            this.ucBrokerPage.btnNodeList.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.NODE_LIST_BUTTON);

            // ノードリストのヘッダ
            ((System.Windows.Controls.GridView)this.ucBrokerPage.LViewNodeList.View).Columns[0].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NO_HEADDER);
            ((System.Windows.Controls.GridView)this.ucBrokerPage.LViewNodeList.View).Columns[1].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.KIND_HEADER);
            ((System.Windows.Controls.GridView)this.ucBrokerPage.LViewNodeList.View).Columns[2].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.TYPE_HEADER);
            ((System.Windows.Controls.GridView)this.ucBrokerPage.LViewNodeList.View).Columns[3].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NODE_LABEL);
            ((GridView)this.ucBrokerPage.LViewNodeList.View).Columns[4].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.IP_ADDRESS);
            ((GridView)this.ucBrokerPage.LViewNodeList.View).Columns[5].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.PORT_NO);

            // カメラリストボタン
            this.ucBrokerPage.btnCameraList.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.CAMERA_LIST_BUTTON);

            // カメラリストのヘッダ
            ((System.Windows.Controls.GridView)this.ucBrokerPage.LViewCameraList.View).Columns[0].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NO_HEADDER);
            ((System.Windows.Controls.GridView)this.ucBrokerPage.LViewCameraList.View).Columns[1].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.CAMERA_NAME);
            ((System.Windows.Controls.GridView)this.ucBrokerPage.LViewCameraList.View).Columns[2].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.MAC_ADDRESS);
            ((System.Windows.Controls.GridView)this.ucBrokerPage.LViewCameraList.View).Columns[3].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.GUID);

            // 登録名ラベル
            this.ucBrokerPage.lblEntryName.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENTRY_NAME_LABEL);

            // 照合サーバの各コントール
            // 編集ボタン
            this.ucFaceMatchPage.btnEdit.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.EDIT_BUTTON);
            // ノード情報
            this.ucFaceMatchPage.lblNodeInformatin.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NODE_INFOMATION_LABEL);
            this.ucFaceMatchPage.ucNodeInfo.lblNode.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NODE_LABEL);
            this.ucFaceMatchPage.ucNodeInfo.lblIpAddress.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.IP_ADDRESS);
            this.ucFaceMatchPage.ucNodeInfo.lblPortNo.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.PORT_NO);
            this.ucFaceMatchPage.ucNodeInfo.lblMac.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.MAC_ADDRESS);

            // 登録カメラ一覧ボタン
            this.ucFaceMatchPage.btnCameraList.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.CAMERA_LIST_BUTTON);
            // 登録カメラリストのヘッダ
            ((System.Windows.Controls.GridView)this.ucFaceMatchPage.LViewAssignCameraList.View).Columns[0].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NO_HEADDER);
            ((System.Windows.Controls.GridView)this.ucFaceMatchPage.LViewAssignCameraList.View).Columns[1].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.CAMERA_NAME);
            ((System.Windows.Controls.GridView)this.ucFaceMatchPage.LViewAssignCameraList.View).Columns[2].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.MAC_ADDRESS);
            ((System.Windows.Controls.GridView)this.ucFaceMatchPage.LViewAssignCameraList.View).Columns[3].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.GUID);

            // 登録名ラベル
            this.ucFaceMatchPage.lblEntryName.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENTRY_NAME_LABEL);

            // カメラ情報の各コントロール
            this.ucCameraPage.lblCameraInformation.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.CAMERA_INFORMATION_LABEL);
            // 編集ボタン
            this.ucCameraPage.btnEdit.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.EDIT_BUTTON);
            // IPアドレス
            this.ucCameraPage.lblCameraIPA.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.CAMERA_IP);
            // ポート番号
            this.ucCameraPage.lblPortNo.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.CAMERA_PORT);
            // ユーザ
            this.ucCameraPage.lblUser.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.CAMERA_USER);
            // パスワード
            this.ucCameraPage.lblPassword.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.CAMERA_PW);
            // MACアドレス
            this.ucCameraPage.lblMacAddr.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.MAC_ADDRESS);
            // GUID
            this.ucCameraPage.lblGuid.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.GUID);
            // カメラ設定　ラベル、グループボックス
            this.ucCameraPage.lblCameraSetting.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.CAMERA_SETTING_LABEL);
            // 顔検出機能
            this.ucCameraPage.lblFaceDetFunc.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.FACE_DETECT_FUNC_LABEL);
            // The enable and disable captions are reused further down for the super dynamic combo,
            // so the same two message numbers feed both radio buttons and combo items.
            this.ucCameraPage.RadioEnable.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENABLE_BUTTON);
            this.ucCameraPage.RadioDisable.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.DISABLE_BUTTON);
            // 顔検出感度
            this.ucCameraPage.lblFaceSensitivity.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.FACE_SENSITIVE_LABEL);
            // Sensitivity items take consecutive message numbers starting at this value: the first
            // ComboBoxItem gets 20013011, the second 20013012, and so on. The number of items in
            // CbxSense therefore decides how many numbers are used, and any item that is not a
            // ComboBoxItem makes the foreach cast throw InvalidCastException.
            long sense = 20013011;
            foreach (ComboBoxItem c1 in this.ucCameraPage.CbxSense.Items)
            {
                // Post-increment passes the current number and only then advances it, which is why
                // the first item receives the starting value itself.
                c1.Content = LangManager.Instance.GetMessage(sense++);
            }
            // 照合サーバIPA
            this.ucCameraPage.lblFaceServerIPA.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.FACEMATCH_SERVER_IP_LABEL);
            // 照合サーバポート
            this.ucCameraPage.lblFaceServerPort.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.PORT_NO);
            // URL登録ボタン
            this.ucCameraPage.btnCameraURL.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.URL_REGIST_BUTTON);
            // 高ダイナミック
            this.ucCameraPage.lblSuperDynamic.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.SUPER_DYNAMIC_LABEL);
            // The super dynamic combo is filled by position: item 0 receives the disable caption
            // and item 1 the enable caption. The combo therefore needs at least two entries, and
            // both must be ComboBoxItem for the casts to succeed.
            ComboBoxItem sDyn = (ComboBoxItem)this.ucCameraPage.CbxSuperDynamic.Items[0];
            sDyn.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.DISABLE_BUTTON);

            ComboBoxItem sDyn1 = (ComboBoxItem)this.ucCameraPage.CbxSuperDynamic.Items[1];
            sDyn1.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENABLE_BUTTON);

            // 一括取得枚数
            this.ucCameraPage.lblNumOfImage.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.ONCE_NUM_IMAGE_LABEL);

            // マスクあり顔検知次数
            this.ucCameraPage.lblMaskDetect.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.MASK_DETECT_LABEL);
            // Mask detection items count downward instead: the first item gets 20013058, the
            // second 20013057, so items listed top to bottom map to descending message numbers.
            long mdsens = 20013058;
            foreach (ComboBoxItem t1 in this.ucCameraPage.CbxMaskDetect.Items)
            {
                // Post-decrement passes the current number before lowering it, so the first item
                // gets the starting value.
                t1.Content = LangManager.Instance.GetMessage(mdsens--);
            }

            // 端末リストボタン
            this.ucCameraPage.lblTermList.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.TERMINAL_LIST_LABEL);
            // アラートメール送信
            this.ucCameraPage.lblMailSend.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ALERT_MAIL);
            // アラートメール送信先ボタン
            this.ucCameraPage.btnAlarmMail.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ALERT_MAIL_BUTTON);

            // 端末リストのヘッダ
            ((System.Windows.Controls.GridView)this.ucCameraPage.LViewTerminalList.View).Columns[0].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NO_HEADDER);
            ((System.Windows.Controls.GridView)this.ucCameraPage.LViewTerminalList.View).Columns[1].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.TERMINAL_TYPE_HEADER);
            ((System.Windows.Controls.GridView)this.ucCameraPage.LViewTerminalList.View).Columns[2].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.REMAKS_HEADER);
            ((System.Windows.Controls.GridView)this.ucCameraPage.LViewTerminalList.View).Columns[3].Header =
                LangManager.Instance.GetMessage(10013003L);
            ((System.Windows.Controls.GridView)this.ucCameraPage.LViewTerminalList.View).Columns[4].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENTRY_NAME_HEADER);

            // 端末情報の各コントロール
            this.ucTerminalPage.lblTerminalSet.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.TERMINAL_SETTING_LABEL);

            // 端末情報リスト
            this.ucTerminalPage.btnTerminalList.Content = LangManager.Instance.GetMessage(20014003L);

            // 端末リストのヘッダ
            ((System.Windows.Controls.GridView)this.ucTerminalPage.LViewTerminalList.View).Columns[0].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NO_HEADDER);
            ((System.Windows.Controls.GridView)this.ucTerminalPage.LViewTerminalList.View).Columns[1].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.TERMINAL_TYPE_HEADER);
            ((System.Windows.Controls.GridView)this.ucTerminalPage.LViewTerminalList.View).Columns[2].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.REMAKS_HEADER);
            ((System.Windows.Controls.GridView)this.ucTerminalPage.LViewTerminalList.View).Columns[3].Header =
                LangManager.Instance.GetMessage(10013003L);
            ((System.Windows.Controls.GridView)this.ucTerminalPage.LViewTerminalList.View).Columns[4].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.MAC_ADDRESS);
            ((System.Windows.Controls.GridView)this.ucTerminalPage.LViewTerminalList.View).Columns[5].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENTRY_NAME_HEADER);

            // 登録名ラベル
            this.ucTerminalPage.lblEntryName.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENTRY_NAME_LABEL);

            // ClientPage
            this.ucClientPage.lblTerminalSet.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.TERMINAL_SETTING_LABEL);
            // The client page reuses the terminal captions. Its remarks label gets the entry name
            // header text, not the remarks header used by the terminal list columns above.
            this.ucClientPage.btnEdit.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.EDIT_BUTTON);
            this.ucClientPage.ucTerminalInfo.lblTerminalType.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.TERMINAL_TYPE_HEADER);
            this.ucClientPage.ucTerminalInfo.lblRemarks.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENTRY_NAME_HEADER);
            this.ucClientPage.ucTerminalInfo.lblIpAddress.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.IP_ADDRESS);
            this.ucClientPage.ucTerminalInfo.lblPortNo.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.PORT_NO);
            this.ucClientPage.ucTerminalInfo.lblMac.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.MAC_ADDRESS);

            // IOUnitManagerPage
            ucIOMgrPage.lblIOUnitMgrInfo.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.EDIT_IOMANAGER_LABEL);
            // The IO manager edit button also serves as an add button. A positive iounitMgrTermSeq
            // shows the edit caption, while zero or a negative value, e.g. 0, shows the add
            // caption. The choice is made only when this method runs, so a later change to
            // iounitMgrTermSeq does not update the caption by itself.
            if (iounitMgrTermSeq > 0) {
                ucIOMgrPage.btnEdit.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.EDIT_BUTTON);
            }
            else {
                ucIOMgrPage.btnEdit.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ADD_BUTTON);
            }
            ucIOMgrPage.btnDelete.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.DELETE_BUTTON);

            // The IO manager info control only has IP address and port captions set here; unlike
            // the node info controls it gets no node or MAC caption.
            ucIOMgrPage.ucIOMgrInfo.lblIpAddress.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.IP_ADDRESS);
            ucIOMgrPage.ucIOMgrInfo.lblPortNo.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.PORT_NO);

            // IOUnitリストボタン
            ucIOMgrPage.lblIOUnitSet.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.EDIT_IOUNIT_LABEL);
            // The IO unit list button caption is set separately from the section label above it;
            // both live on the IO manager page.
            ucIOMgrPage.btnIOUnitList.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.IOUNIT_LIST_BUTTON);
            // 登録名ラベル
            ucIOMgrPage.lblEntryName.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENTRY_NAME_LABEL);
            ucIOMgrPage.lblEntryName.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENTRY_NAME_LABEL);
            // IOUnitリストのヘッダ
            ((System.Windows.Controls.GridView)this.ucIOMgrPage.LViewIOUnitList.View).Columns[0].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NO_HEADDER);
            ((System.Windows.Controls.GridView)this.ucIOMgrPage.LViewIOUnitList.View).Columns[1].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.IOUNIT_MODEL_HEADER);
            ((System.Windows.Controls.GridView)this.ucIOMgrPage.LViewIOUnitList.View).Columns[2].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.IOUNIT_TERMINAL_HEADER);
            ((System.Windows.Controls.GridView)this.ucIOMgrPage.LViewIOUnitList.View).Columns[3].Header =
                LangManager.Instance.GetMessage(10013003L);

            // IOUnitPage
            ucIOUnitPage.lblIOUnitInfoSet.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.EDIT_IOUNIT_INFOMATION_LABEL);
            // The IO unit page always shows the edit caption, unlike the IO manager page, whose
            // caption depends on iounitMgrTermSeq.
            ucIOUnitPage.btnEdit.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.EDIT_BUTTON);

            ucIOUnitPage.ucIOUnitInfo.lblIpAddress.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.IP_ADDRESS);
            ucIOUnitPage.ucIOUnitInfo.lblPortNo.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.PORT_NO);
            // The model caption uses the label form of the model text; the IO unit list column
            // further up uses the header form.
            ucIOUnitPage.ucIOUnitInfo.lblModel.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.IOUNIT_MODEL_LABEL);

            // IOAction
            ucIOUnitPage.lblIOAction.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.IOUNIT_ACTION_LABEL);
            // 登録名ラベル
            ucIOUnitPage.lblEntryName.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENTRY_NAME_LABEL);
            ucIOUnitPage.lblEntryName.Content = LangManager.Instance.GetMessage((long)LANG_MSG_NO.ENTRY_NAME_LABEL);
            // IOアクションリストのヘッダ
            ((System.Windows.Controls.GridView)this.ucIOUnitPage.LViewIOActList.View).Columns[0].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NO_HEADDER);
            ((System.Windows.Controls.GridView)this.ucIOUnitPage.LViewIOActList.View).Columns[1].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.IOUNIT_ACTION_KIND_HEADER);
            ((System.Windows.Controls.GridView)this.ucIOUnitPage.LViewIOActList.View).Columns[2].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.IOUNIT_ACTION_LINE_HEADER);
            ((System.Windows.Controls.GridView)this.ucIOUnitPage.LViewIOActList.View).Columns[3].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.IOUNIT_ACTION_TIME_HEADER);
            ((System.Windows.Controls.GridView)this.ucIOUnitPage.LViewIOActList.View).Columns[4].Header =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.IOUNIT_ACTION_LINK_HEADER);

            // サーバ登録台数設定（全サーバ共通情報）
            nodeDataLoadCommon();
            // TreeViewにノードを設定する
            nodeTreeView();
            return;
        }

        // Loadイベントメソッド
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            // OnLoad does no work of its own; the whole load sequence is in TreeLoad.
            TreeLoad();
            return;
        }

        /// <summary>
        /// Reloads the common node data and rebuilds the tree. Only when nodeCount is nonzero does
        /// it write the count into the broker page and fill its node info through
        /// brokerNodeInfoSet. With nodeCount at 0 the broker page keeps whatever count and node
        /// info it already showed. ServerConfigPageLanguage runs the same reload but never touches
        /// these broker page fields.
        /// </summary>
        private void TreeLoad()
        {
            // サーバ登録台数設定（全サーバ共通情報）
            nodeDataLoadCommon();
            // TreeViewにノードを設定する
            nodeTreeView();
            // 初期値
            if (nodeCount != 0)
            {
                // ブローカーページの登録数表示
                this.ucBrokerPage.lblCameraEntryNo.Content = nodeCount.ToString();

                // ブローカーページのノード情報設定
                this.brokerNodeInfoSet();
            }
            return;
        }

        /// <summary>
        /// Reads the broker's IP address from the parameter_info table. On success it stores the
        /// value of the first matching row in brkIp and returns true. It returns false and leaves
        /// brkIp untouched when the connection cannot be opened, when no row matches, or when the
        /// query throws, because that exception is caught and dropped.
        /// </summary>
        private bool brokerIpAddressGet(ref string brkIp)
        {
            bool bRet = false;
            // 接続文字列
            string cmdTxt;
            // TimeOut is the Npgsql connection timeout in seconds, so an unreachable server makes
            // Open fail after about six seconds.
            string ConnectionString = "Server=127.0.0.1;Port=5432;"
                                    + "User Id=OMM_USER;Password=" + MainWindow.p3 + ";Database=OMM;TimeOut=6";

            //DB接続
            NpgsqlConnection _cn = new NpgsqlConnection(ConnectionString);
            try
            {
                // Only Open is guarded here. A failure returns before any query is built.
                _cn.Open();
            }
            catch (Exception ex)
            {
                // A failed Open only writes the message to the console. The method returns false
                // before reaching the try whose finally closes the connection.
                System.Console.WriteLine(ex.Message);
                return bRet;
            }

            // 取得したいデータのSQL文
            cmdTxt = @"SELECT value FROM parameter_info WHERE (key1 = 'broker_1' AND key2 = 'ip_address')";

            // This try covers creating the command, executing it and reading the result, and its
            // finally closes the connection opened above.
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(cmdTxt, _cn);
                // SQL実行、NpgsqlDataReaderで結果を受け取る
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                {
                    // At most one row is read: the first value is taken and the loop breaks, so if
                    // several rows match, the others are ignored.
                    while (reader.Read())
                    {
                        // GetString throws if the stored value is NULL. That exception lands in
                        // the empty catch, and because bRet is set only after this line, the
                        // method then returns false with brkIp unchanged.
                        brkIp = reader.GetString(0);
                        bRet = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                _cn.Close();		// returnを複数設定出来るようにするため、Close忘れ防止で置いておく
            }

            return (bRet);
        }

        // 画面再描画
        private void ServerPageReDraw()
        {
            // Called as the last step of the string overload, after all visibility and button
            // changes have been made.
            ViewControl.Instance.DoEvents();
        }

        // 各画面のコントロールを最前面へ表示する前準備
        private void ServerPageReDraw(string item)
        {
            // Every panel is reset first, so an item whose kind matches no case still ends with
            // the broker page and the tree visible. In that case the tree's Add and Delete buttons
            // keep whatever state the previous selection left.
            ucSystemTreeView.Visibility = Visibility.Hidden;
            ucBrokerPage.Visibility = Visibility.Visible;
            ucFaceMatchPage.Visibility = Visibility.Hidden;
            ucCameraPage.Visibility = Visibility.Hidden;
            ucTerminalPage.Visibility = Visibility.Hidden;
            ucClientPage.Visibility = Visibility.Hidden;
            ucSystemTreeView.Visibility = Visibility.Visible;
            ucIOMgrPage.Visibility = Visibility.Hidden;
            ucIOUnitPage.Visibility = Visibility.Hidden;

            // サーバ選択 ...
            switch (SelectedItemKindGet(item))
            {
                // The cases compare against ItemKind values cast to int, so SelectedItemKindGet
                // must return the same numbering. Each case shows exactly one page and sets the
                // tree buttons for that kind.
                case (int)ItemKind.Broker:
                    BrokerPageView(item);
                    break;
                case (int)ItemKind.FaceMatch:
                    FaceMatchPageView(item);
                    break;
                case (int)ItemKind.Camera:
                    CameraPageView(item);
                    break;
                case (int)ItemKind.Terminal:
                    TerminalPageView(item);
                    break;
                case (int)ItemKind.Client:
                    ClientPageView(item);
                    break;
                // The unassigned camera case passes no item, so ServerSelectItem keeps the
                // previously selected item.
                case (int)ItemKind.NoCamera:
                    UnAssignedCameraPageView();
                    break;
                case (int)ItemKind.IOUnitMgr:
                    IOUnitMgrPageView(item);
                    break;
                case (int)ItemKind.IOUnit:
                    IOUnitPageView(item);
                    break;
                default:
                    break;
            }
            ServerPageReDraw();

            return;
        }

        // broker Serverの初期化
        private bool BrokerPageView(string item)
        {
            // Shows the broker page alone, offers only the Add button with the broker-specific
            // caption, and records the selection. Returns true when the stored kind or item
            // changed, e.g. when moving from a camera item to a broker item. Returns false when
            // the same broker item is selected again, and the stored fields then stay as they
            // were.
            bool bRet = false;

            ucBrokerPage.Visibility = Visibility.Visible;
            ucFaceMatchPage.Visibility = Visibility.Hidden;
            ucCameraPage.Visibility = Visibility.Hidden;
            ucTerminalPage.Visibility = Visibility.Hidden;
            ucClientPage.Visibility = Visibility.Hidden;
            ucIOMgrPage.Visibility = Visibility.Hidden;
            ucIOUnitPage.Visibility = Visibility.Hidden;

            ucSystemTreeView.btnAdd.Visibility = Visibility.Visible;
            ucSystemTreeView.btnDelete.Visibility = Visibility.Hidden;

            ucSystemTreeView.btnAdd.IsEnabled = true;
            ucSystemTreeView.btnDelete.IsEnabled = false;

            // This overwrites the generic add caption set by ServerConfigPageLanguage. It is
            // written on every call, so it also picks up a language change the next time a broker
            // item is shown.
            ucSystemTreeView.btnAdd.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.NO_CAMERA_ADD_BUTTON);

            // Items are compared by string value, so two tree items with identical text count as
            // the same selection and the second one returns false.
            if ((ServerConfigView != (short)ItemKind.Broker) || (ServerSelectItem != item)) {
                ServerConfigView = (short)ItemKind.Broker;
                ServerSelectItem = item;
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Clears only the IP address and MAC text on the broker node info control; its other
        /// fields keep their values.
        /// </summary>
        private void BrokerPageInit()
        {
            ucBrokerPage.ucNodeInfo.tbkIpAddress.Text = string.Empty;
            ucBrokerPage.ucNodeInfo.tbkMac.Text = string.Empty;
        }

        // facematch Serverの初期化
        private bool FaceMatchPageView(string item)
        {
            // Follows the broker pattern, but both Add and Delete are shown and enabled, and Add
            // carries the face match caption.
            bool bRet = false;

            ucBrokerPage.Visibility = Visibility.Hidden;
            ucFaceMatchPage.Visibility = Visibility.Visible;
            ucCameraPage.Visibility = Visibility.Hidden;
            ucTerminalPage.Visibility = Visibility.Hidden;
            ucClientPage.Visibility = Visibility.Hidden;
            ucIOMgrPage.Visibility = Visibility.Hidden;
            ucIOUnitPage.Visibility = Visibility.Hidden;

            ucSystemTreeView.btnAdd.Visibility = Visibility.Visible;
            ucSystemTreeView.btnDelete.Visibility = Visibility.Visible;

            ucSystemTreeView.btnAdd.IsEnabled = true;
            ucSystemTreeView.btnDelete.IsEnabled = true;

            ucSystemTreeView.btnAdd.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.STANDBY_FACEMATCH_ADD_BUTTON);

            if ((ServerConfigView != (short)ItemKind.FaceMatch) || (ServerSelectItem != item)) {
                ServerConfigView = (short)ItemKind.FaceMatch;
                ServerSelectItem = item;
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// Face match counterpart of BrokerPageInit, clearing the same two fields on the face match
        /// node info control.
        /// </summary>
        private void FaceMatchPageInit()
        {
            ucFaceMatchPage.ucNodeInfo.tbkIpAddress.Text = string.Empty;
            ucFaceMatchPage.ucNodeInfo.tbkMac.Text = string.Empty;
        }

        // camera Serverの初期化
        private bool CameraPageView(string item)
        {
            // Camera items allow deletion only. Add is hidden and disabled, and its caption is
            // left as the last page method or ServerConfigPageLanguage set it.
            bool bRet = false;

            ucBrokerPage.Visibility = Visibility.Hidden;
            ucFaceMatchPage.Visibility = Visibility.Hidden;
            ucCameraPage.Visibility = Visibility.Visible;
            // One radio button inside the camera page is hidden each time the camera page is
            // shown, whatever state it had before.
            ucCameraPage.rBtnGenetec.Visibility = Visibility.Hidden;
            ucTerminalPage.Visibility = Visibility.Hidden;
            ucClientPage.Visibility = Visibility.Hidden;
            ucIOMgrPage.Visibility = Visibility.Hidden;
            ucIOUnitPage.Visibility = Visibility.Hidden;

            ucSystemTreeView.btnAdd.Visibility = Visibility.Hidden;
            ucSystemTreeView.btnDelete.Visibility = Visibility.Visible;

            ucSystemTreeView.btnAdd.IsEnabled = false;
            ucSystemTreeView.btnDelete.IsEnabled = true;

            if ((ServerConfigView != (short)ItemKind.Camera) || (ServerSelectItem != item)) {
                ServerConfigView = (short)ItemKind.Camera;
                ServerSelectItem = item;
                bRet = true;
            }

            return bRet;
        }

        // UnAssignedcamera Pageの表示
        private bool UnAssignedCameraPageView()
        {
            // Hides every page, leaving only the tree visible, and hides and disables both tree
            // buttons. Only ServerConfigView is recorded, because this kind has no item to store.
            bool bRet = true;

            ucBrokerPage.Visibility = Visibility.Hidden;
            ucFaceMatchPage.Visibility = Visibility.Hidden;
            ucCameraPage.Visibility = Visibility.Hidden;
            ucTerminalPage.Visibility = Visibility.Hidden;
            ucClientPage.Visibility = Visibility.Hidden;
            ucIOMgrPage.Visibility = Visibility.Hidden;
            ucIOUnitPage.Visibility = Visibility.Hidden;

            ucSystemTreeView.btnAdd.Visibility = Visibility.Hidden;
            ucSystemTreeView.btnDelete.Visibility = Visibility.Hidden;

            ucSystemTreeView.btnAdd.IsEnabled = false;
            ucSystemTreeView.btnDelete.IsEnabled = false;

            if (ServerConfigView != (short)ItemKind.NoCamera) {
                ServerConfigView = (short)ItemKind.NoCamera;
                bRet = true;
            }

            return bRet;
        }

        // terminal Serverの初期化
        private bool TerminalPageView(string item)
        {
            // Terminal items get Add only, with the terminal unit caption. Delete is hidden and
            // disabled.
            bool bRet = false;

            ucBrokerPage.Visibility = Visibility.Hidden;
            ucFaceMatchPage.Visibility = Visibility.Hidden;
            ucCameraPage.Visibility = Visibility.Hidden;
            ucTerminalPage.Visibility = Visibility.Visible;
            ucClientPage.Visibility = Visibility.Hidden;
            ucIOMgrPage.Visibility = Visibility.Hidden;
            ucIOUnitPage.Visibility = Visibility.Hidden;

            ucSystemTreeView.btnAdd.Visibility = Visibility.Visible;
            ucSystemTreeView.btnDelete.Visibility = Visibility.Hidden;

            ucSystemTreeView.btnAdd.IsEnabled = true;
            ucSystemTreeView.btnDelete.IsEnabled = false;
            ucSystemTreeView.btnAdd.Content =
                LangManager.Instance.GetMessage((long)LANG_MSG_NO.TERMINAL_UNIT_ADD_BUTTON);

            if ((ServerConfigView != (short)ItemKind.Terminal) || (ServerSelectItem != item)) {
                ServerConfigView = (short)ItemKind.Terminal;
                ServerSelectItem = item;
                bRet = true;
            }
            return bRet;
        }

        // client Serverの初期化
        private bool ClientPageView(string item)
        {
            // Client items are the reverse of terminal items: Delete only, with Add hidden,
            // disabled and its caption left unchanged.
            bool bRet = false;

            ucBrokerPage.Visibility = Visibility.Hidden;
            ucFaceMatchPage.Visibility = Visibility.Hidden;
            ucCameraPage.Visibility = Visibility.Hidden;
            ucTerminalPage.Visibility = Visibility.Hidden;
            ucClientPage.Visibility = Visibility.Visible;
            ucIOMgrPage.Visibility = Visibility.Hidden;
            ucIOUnitPage.Visibility = Visibility.Hidden;

            ucSystemTreeView.btnAdd.Visibility = Visibility.Hidden;
            ucSystemTreeView.btnDelete.Visibility = Visibility.Visible;

            ucSystemTreeView.btnAdd.IsEnabled = false;
            ucSystemTreeView.btnDelete.IsEnabled = true;

            // As in the other page methods, a true result means the selection moved to a different
            // kind or item, and ServerConfigView and ServerSelectItem now describe the client
            // item.
            if ((ServerConfigView != (short)ItemKind.Client) || (ServerSelectItem != item)) {
                ServerConfigView = (short)ItemKind.Client;
                ServerSelectItem = item;
                bRet = true;
            }

            return bRet;
        }
    }
}
