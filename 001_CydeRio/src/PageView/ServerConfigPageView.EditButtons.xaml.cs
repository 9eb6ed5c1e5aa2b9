using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using CydeRio.SubWindows;

namespace CydeRio.PageView
{
    /// <summary>
    /// ServerConfigPageView.xaml の相互作用ロジック（編集、IO管理装置削除）
    /// </summary>
    public partial class ServerConfigPageView : UserControl
    {
        #region 編集ボタン

        /// <summary>
        /// 顔照合サーバー編集ボタン押下時の処理
        /// </summary>
        private void ucBtnFaceMatchEdit_Click(object sender, RoutedEventArgs e)
        {
            // The current broker and face-match addresses go in with DatabaseUI.Update, so the
            // dialog opens on the registered server rather than as a new entry.
            FaceMatchAdd wndProc = new FaceMatchAdd(nodeTable, cameraInfoTable, nodeErrorTable, strBrIpAddress, strBrkMacAddress, strFmIpAddress, strFmMacAddress, DatabaseUI.Update);
            wndProc.ShowDialog();

            // This reload runs after the modal dialog closes, whatever the dialog returned. The
            // tree and the page are then rebuilt in that order, which every handler in this class
            // follows.
            nodeDataLoadCommon();
            nodeTreeView();
            ServerPageReDraw();
        }

        /// <summary>
        /// カメラ編集ボタン押下時の処理
        /// </summary>
        private void ucBtnCameraEdit_Click(object sender, RoutedEventArgs e)
        {
            // All three IDs start at -1. cameraIdGet leaves them untouched and returns false when
            // no camera row has strCameraIpAddress, and in that case no dialog opens and nothing
            // is reloaded.
            long camId = -1L;
            long slId = -1L;
            long camInfoId = -1L;
            if (!cameraIdGet(strCameraIpAddress, ref camId, ref slId, ref camInfoId))
            {
                return;
            }

            bool dispTerm = Properties.Settings.Default.CAMERA_TYPE_ASM;
            bool termType = Properties.Settings.Default.CAMERA_TYPE_GENETEC;
            // Control-only mode is on only when the GENETEC type setting is on and the ASM type
            // setting is off. Every other combination leaves it false.
            bool termCtrlType = false;
            if (termType && !dispTerm)
            {
                termCtrlType = true;
            }

            // With stream reception on, CameraSetWindow gets only camInfoId. Otherwise CameraAdd
            // gets a one-row copy that carries the face settings currently on screen.
            if (Properties.Settings.Default.STREAM_DATA_RCV == true)
            {
                CameraSetWindow wndProc = new CameraSetWindow(DatabaseUI.Update, nodeTable, cameraInfoTable, camInfoId, strBrkIpAddress, strFmIpAddress, termCtrlType);
                wndProc.ShowDialog();
            }
            else
            {
                // 選択カメラの情報と画面に表示した顔検出設定を編集画面に渡す
                DataTable tempTable = cameraInfoTable.Clone();
                // The filter text is built from the ID, for example "CamInfoId=42". rows[0] relies
                // on cameraIdGet having just found this ID in the same table.
                DataRow[] rows = cameraInfoTable.Select("CamInfoId=" + camInfoId.ToString());
                // ImportRow copies the row into the cloned table, so the overrides below change
                // only the copy and never cameraInfoTable.
                tempTable.ImportRow(rows[0]);
                DataRow row = tempTable.Rows[0];
                // IsChecked is a nullable bool, so an unset radio button (null) is stored as
                // false.
                row["FaceDet"] = (ucCameraPage.RadioEnable.IsChecked == true);
                row["FaceSense"] = strFaceSenseSv;
                row["FaceServer"] = strFaceServIPSv;
                row["SuperDynamic"] = strFaceSuperDynamic;
                row["TransCycle"] = strFaceTransCycle;
                // The direct cast requires Mac to hold a string. A DBNull value throws here,
                // before the dialog opens.
                string camMac = (string)row["Mac"];

                CameraAdd wndProc = new CameraAdd(nodeTable, tempTable, cameraInfoTable, terminalTable, strBrkIpAddress, strFmIpAddress, strCameraIpAddress, camMac, camInfoId, bS2Camera, strS2Installid, bX265Camera, termCtrlType, DatabaseUI.Update, _alarmMailEnable, camFaceEnableState, iounitMgrTermSeq);
                wndProc.ShowDialog();
            }

            nodeDataLoadCommon();
            nodeTreeView();
            ServerPageReDraw();
        }

        /// <summary>
        /// アラームメール送信先ボタン押下時の処理（参照のみ。メール設定はカメラと共に保存する）
        /// </summary>
        private void ucBtnAlarmMailEdit_Click(object sender, RoutedEventArgs e)
        {
            int imgSend = 0;
            if (!int.TryParse(strMailImgSend, out imgSend))
            {
                imgSend = 0;
            }

            // Unlike the other edit handlers, nothing is reloaded or redrawn after this dialog.
            AlarmSetup dlg = new AlarmSetup(strMailAddr, strMailTmpPath, imgSend);
            dlg.ShowDialog();
        }

        /// <summary>
        /// 端末編集ボタン押下時の処理
        /// </summary>
        private void ucBtnClientEdit_Click(object sender, RoutedEventArgs e)
        {
            TerminalAdd termWndProc = new TerminalAdd(terminalTable, strBrkIpAddress, strClientType, strClientIpAddress, strClientMacAddress, DatabaseUI.Update);
            termWndProc.ShowDialog();

            nodeDataLoadCommon();
            nodeTreeView();
            ServerPageReDraw();
        }

        /// <summary>
        /// IO管理装置編集ボタン押下時の処理（未登録の場合は追加となる）
        /// </summary>
        private void ucBtnIOManagerEdit_Click(object sender, RoutedEventArgs e)
        {
            // Add mode is decided before the dialog and the reload, because both can change
            // iounitMgrTermSeq.
            bool add = (iounitMgrTermSeq < 0);

            IOManagerAdd ioMgrWndProc = new IOManagerAdd(terminalTable, "127.0.0.1", TERM_IOMANAGER, iounitMgrIpa, iounitMgrPort, iounitMgrTermSeq, DatabaseUI.Update);
            ioMgrWndProc.ShowDialog();

            // _status is read from the IOManagerAdd class, not from this window instance. A value
            // of -1 skips the reload and the redraw.
            if (IOManagerAdd._status == -1)
            {
                return;
            }

            nodeDataLoadCommon();
            nodeTreeView();
            if (add)
            {
                // The alarm notification is updated only when the manager was newly registered,
                // not when an existing one was edited.
                iounitMgrUpdateAlarmNotification();
            }
            ServerPageReDraw();
        }

        /// <summary>
        /// IOユニット編集ボタン押下時の処理
        /// </summary>
        private void ucBtnIOUnitEdit_Click(object sender, RoutedEventArgs e)
        {
            IOUnitAdd wndProc = new IOUnitAdd(ioUnitTable, ioActionTable, cameraInfoTable, nodeTable, strBrkIpAddress, selIoUnitId, DatabaseUI.Update);
            wndProc.ShowDialog();

            nodeDataLoadCommon();
            nodeTreeView();
            ServerPageReDraw();
        }

        /// <summary>
        /// IO管理装置削除ボタン押下時の処理
        /// </summary>
        private void ucBtnIOManagerDelete_Click(object sender, RoutedEventArgs e)
        {
            string caption = LangManager.Instance.GetMessage(WTIP10011002);
            string msg = LangManager.Instance.GetMessage(WTIP20024002);
            // OK is the default button, and any other result cancels the whole deletion.
            MessageBoxResult res = MessageBox.Show(msg, caption, MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK);
            if (res != MessageBoxResult.OK)
            {
                return;
            }

            string errmsg = string.Empty;
            // IO管理装置を通知先にしているカメラがある場合のみ、通知先から外してから端末情報を削除する
            if (iomgrAlarmNotifyCameraExist(iounitMgrTermSeq))
            {
                // The result of the notification removal is not checked. The terminal delete below
                // runs either way and writes to the same errmsg.
                iomgrDeleteAlarmNotificationFromDBsub(iounitMgrTermSeq, ref errmsg);
            }
            // The data is reloaded only when the terminal delete succeeds, but the page is redrawn
            // in both cases. errmsg is not shown to the user.
            if (iomgrTerminalInfoDeleteFromDBsub(ref errmsg))
            {
                nodeDataLoadCommon();
                nodeTreeView();
            }
            ServerPageReDraw();
        }

        /// <summary>
        /// IO管理装置（登録済みの場合）をアラーム通知先にしているカメラがあるか
        /// </summary>
        private bool iomgrAlarmNotifyCameraExist(int iomgrTSeq)
        {
            // A sequence of zero or less counts as not registered, so no camera row is scanned.
            if (iomgrTSeq <= 0)
            {
                return false;
            }
            foreach (DataRow dr in cameraInfoTable.Rows)
            {
                // AlarmTerms is a comma list, and a null or DBNull value counts as empty. Matching
                // is on whole tokens, so with "3,12,40" the sequence 12 matches but 1 does not. A
                // token with spaces, such as " 12", does not match.
                string[] terms = ((dr["AlarmTerms"] as string) ?? string.Empty).Split(',');
                if (Array.IndexOf(terms, iomgrTSeq.ToString()) >= 0)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
