/*
 * Tracks fault state for broker and FM nodes, cameras and terminals, and reads and writes the
 * alive_monitoring_info table over Npgsql for the server configuration view. The fault methods
 * find a row by IPv4 address or Seq in nodeTable, cameraInfoTable or terminalTable. They swap the
 * icon of whichever tree item is currently selected, then record or remove the faulted ID in
 * in-memory tables (cameraErrorTable, terminalErrorTable, or via nodeErrorTableAdd and
 * nodeErrorTableDel). DB work is split in pairs: each *sub method packs its arguments, starts a
 * Thread on the matching *execute method and calls waitDispOn. The execute method runs the DB
 * method, writes its outcome to the shared threadStatus field and the shared object array, and
 * calls waitDispOffByThread last. The sub method reads those results only after waitDispOn
 * returns, so the code needs that call to outlast the worker's run.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CydeRio.Utilities.CommonUnit;
using CydeRio.Utilities.DataTableUnit;
using CydeRio.UserControls;
using Npgsql;


namespace CydeRio.PageView
{
    /// <summary>
    /// ServerConfigPageView.xaml の相互作用ロジック
    /// </summary>
    public partial class ServerConfigPageView : UserControl
    {
        #region ノードIP監視処理（NodeIPA_Monitoring）
        /// <summary>
        /// ノード障害設定処理
        /// </summary>
        /// <param name="ipa">IPアドレス</param>
        /// <param name="nodeType">ノードタイプ</param>
        /// <param name="errType">障害種別</param>
        private bool nodeErrorSet(string ipa, short nodeType, long errType = 0)
        {
            // Scans nodeTable for the first row whose NodeType equals nodeType and whose IPA
            // matches ipa by ipV4AddressSameCheck. On a match it changes the icon of the tree's
            // selected item, which need not be that node's item, and records the row's AliveID
            // through nodeErrorTableAdd, whose result is returned. It returns false when no row
            // matches or when nothing is selected.
            bool sts = false;
            foreach (DataRow row in nodeTable.Rows)
            {
                string cmpIpa = (string)row["IPA"];
                short type = (short)row["NodeType"];
                if (nodeType == type)
                {
                    if (CydeRio.Utilities.Utility.Instance.ipV4AddressSameCheck(ipa, cmpIpa))
                    {
                        long aliveId = (long)row["AliveID"];
                        //アイコン変更
                        //ノード種別判定
                        TreeViewItem tvItem = (TreeViewItem)this.ucSystemTreeView.treeSystemView.SelectedItem;
                        // With no selected tree item the loop ends and false is returned, so the
                        // fault is not written to the DB either.
                        if (tvItem == null)
                        {
                            break;
                        }
                        // The header must be a StackPanel whose first child is the icon Image; a
                        // header of another shape makes these casts throw InvalidCastException.
                        StackPanel sp = (StackPanel)tvItem.Header;
                        Image img = (Image)sp.Children[0];
                        // A nodeType that is neither the broker nor the FM constant keeps its icon
                        // but still has its fault recorded below.
                        if (nodeType == DB_DEF_BROKER_NODE)
                        {
                            //ブローカ
                            switch (errType)
                            {
                                // For a broker, errType 0 and every other value give the same
                                // broker error image.
                                case 0:
                                    img.Source = new BitmapImage(new Uri("../Images/icon_broker_err.png", UriKind.Relative));
                                    break;
                                default:
                                    img.Source = new BitmapImage(new Uri("../Images/icon_broker_err.png", UriKind.Relative));
                                    break;
                            }
                        }
                        else if (nodeType == DB_DEF_FM_NODE)
                        {
                            //FM
                            switch (errType)
                            {
                                case 0:
                                    img.Source = new BitmapImage(new Uri("../Images/icon_fm_err.png", UriKind.Relative));
                                    break;
                                // errType 1 selects the FM key-error image; 0 and any other value
                                // use the plain FM error image.
                                case 1:                                                                   //認証エラー
                                    Uri uri = new Uri("../Images/icon_fm_key_err.png", UriKind.Relative);
                                    img.Source = new BitmapImage(new Uri("../Images/icon_fm_key_err.png", UriKind.Relative));
                                    break;
                                default:
                                    img.Source = new BitmapImage(new Uri("../Images/icon_fm_err.png", UriKind.Relative));
                                    break;
                            }
                        }

                        //DBに設定
                        sts = nodeErrorTableAdd(aliveId, errType);
                        // Only the first row that matches both type and address is handled.
                        break;
                    }
                }
            }
            return sts;
        }

        private bool nodeErrorReset(string ipa, short nodeType, short key)
        {
            // Undoes nodeErrorSet for the matching node: it restores a normal icon on the selected
            // item and removes the AliveID through nodeErrorTableDel, returning that call's
            // result. key chooses the icon variant: 0 gives the plain broker or FM image, any
            // other value the key image.
            bool sts = false;
            foreach (DataRow row in nodeTable.Rows)
            {
                string cmpIpa = (string)row["IPA"];
                short type = (short)row["NodeType"];
                // Like nodeErrorSet, the row must match both type and address, and with nothing
                // selected in the tree the method stops without an icon change or a DB write.
                if (nodeType == type && CydeRio.Utilities.Utility.Instance.ipV4AddressSameCheck(ipa, cmpIpa))
                {
                    long aliveId = (long)row["AliveID"];
                    //アイコン変更
                    TreeViewItem tvItem = (TreeViewItem)this.ucSystemTreeView.treeSystemView.SelectedItem;
                    if (tvItem == null)
                    {
                        break;
                    }
                    StackPanel sp = (StackPanel)tvItem.Header;
                    Image img = (Image)sp.Children[0];
                    if (nodeType == DB_DEF_BROKER_NODE)
                    {
                        if (key == 0)
                        {
                            img.Source = new BitmapImage(new Uri("../Images/icon_broker.png", UriKind.Relative));
                        }
                        else
                        {
                            img.Source = new BitmapImage(new Uri("../Images/icon_broker_key.png", UriKind.Relative));
                        }
                    }
                    else
                    {
                        // Every nodeType other than the broker constant takes the FM images here,
                        // while nodeErrorSet tests for the FM constant explicitly.
                        if (key == 0)
                        {
                            img.Source = new BitmapImage(new Uri("../Images/icon_fm.png", UriKind.Relative));
                        }
                        else
                        {
                            img.Source = new BitmapImage(new Uri("../Images/icon_fm_key.png", UriKind.Relative));
                        }
                    }
                    //DBに設定
                    sts = nodeErrorTableDel(aliveId);
                    // Only the first matching row is handled; with no match false is returned and
                    // nothing changes.
                    break;
                }
            }
            return sts;
        }
        #endregion

        #region カメラ監視処理（Camera_Monitoring）
        /// <summary>
        /// カメラ障害情報テーブル登録
        /// </summary>
        private void cameraErrorTableRegist()
        {
            //カメラ障害情報テーブル
            cameraErrorTable = new System.Data.DataTable();
            // A camera counts as faulted purely by having at least one row with its CamInfoId in
            // this single-column table.
            this.cameraErrorTable.Columns.Add("CamInfoId", typeof(System.Int64));

            //カメラ障害情報テーブル初期化
            cameraErrorTableInit();
        }

        /// <summary>
        /// カメラ障害情報テーブル初期化
        /// </summary>
        private void cameraErrorTableInit()
        {
            DTableCommon.Instance.dTableInit(cameraErrorTable);
        }

        /// <summary>
        /// カメラ障害情報_追加処理
        /// </summary>
        /// <param name="cid">カメラID</param>
        private bool cameraErrorTableAdd(long cid)
        {
            // Appends a row without looking for an existing one, so setting the same camera twice
            // leaves two rows; cameraErrorTableDel later removes all of them. An exception is
            // written to the console and reported as false.
            bool result = false;
            try
            {
                DataRow tnewRow = this.cameraErrorTable.NewRow();
                tnewRow["CamInfoId"] = cid;
                this.cameraErrorTable.Rows.Add(tnewRow);
                result = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// カメラ障害情報テーブル_削除処理
        /// </summary>
        /// <param name="cid">カメラID</param>
        private bool cameraErrorTableDel(long cid)
        {
            bool result = false;
            try
            {
                // The filter is built from the number, e.g. cid 42 gives "CamInfoId=42"; since cid
                // is a long the expression is always a plain integer comparison.
                System.Data.DataRow[] errRows = this.cameraErrorTable.Select("CamInfoId=" + cid.ToString());
                if (errRows.Length != 0)
                {
                    foreach (DataRow errRow in errRows)
                    {
                        if (errRow.RowState != DataRowState.Deleted)
                        {
                            errRow.Delete();
                        }
                    }
                    // AcceptChanges removes the rows just marked Deleted from the table at once,
                    // and it also commits any other pending change in cameraErrorTable.
                    cameraErrorTable.AcceptChanges();
                    result = true;
                }
                else
                {
                    // An ID with no row also counts as success, so resetting a camera that was
                    // never marked faulted returns true.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // On failure the pending changes are rolled back, which restores rows marked
                // Deleted but not yet accepted.
                cameraErrorTable.RejectChanges();
            }
            return result;
        }

        private bool cameraErrorCheck(long cid)
        {
            // Returns true when cameraErrorTable holds one or more rows for cid, false otherwise.
            bool result = false;
            //カメラ障害情報確認
            DataRow[] errRows = cameraErrorTable.Select("CamInfoId=" + cid.ToString());
            if (errRows.Length != 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// カメラ障害設定処理
        /// </summary>
        /// <param name="ipa">IPアドレス</param>
        private bool cameraErrorSet(string ipa)
        {
            // Finds the first cameraInfoTable row whose CamIpa matches ipa, sets the selected tree
            // item's icon to the camera-fault image and adds the row's CamInfoId to
            // cameraErrorTable. With no match it returns false and changes nothing. When a camera
            // matches, a tree item must be selected, because SelectedItem is cast and its Header
            // used directly.
            bool sts = false;
            foreach (DataRow row in cameraInfoTable.Rows)
            {
                string cmpIpa = (string)row["CamIpa"];
                if (CydeRio.Utilities.Utility.Instance.ipV4AddressSameCheck(ipa, cmpIpa))
                {
                    long cid = (long)row["CamInfoId"];
                    TreeViewItem tvItem = (TreeViewItem)this.ucSystemTreeView.treeSystemView.SelectedItem;
                    StackPanel sp = (StackPanel)tvItem.Header;
                    Image img = (Image)sp.Children[0];
                    img.Source = new BitmapImage(new Uri("../Images/t_camera_not_01.png", UriKind.Relative));
                    sts = cameraErrorTableAdd(cid);
                    break;
                }
            }
            return sts;
        }

        /// <summary>
        /// カメラ障害回復処理
        /// </summary>
        /// <param name="ipa">IPアドレス</param>
        private bool cameraErrorReSet(string ipa)
        {
            // Mirror of cameraErrorSet: the first camera matching ipa gets the normal camera icon
            // on the selected item and its CamInfoId removed from cameraErrorTable. It returns
            // false only when no camera matches or the removal throws; a camera with no fault row
            // still returns true.
            bool sts = false;
            foreach (DataRow row in cameraInfoTable.Rows)
            {
                string cmpIpa = (string)row["CamIpa"];
                if (CydeRio.Utilities.Utility.Instance.ipV4AddressSameCheck(ipa, cmpIpa))
                {
                    long cid = (long)row["CamInfoId"];
                    TreeViewItem tvItem = (TreeViewItem)this.ucSystemTreeView.treeSystemView.SelectedItem;
                    StackPanel sp = (StackPanel)tvItem.Header;
                    Image img = (Image)sp.Children[0];
                    img.Source = new BitmapImage(new Uri("../Images/t_camera_01.png", UriKind.Relative));
                    sts = cameraErrorTableDel(cid);
                    break;
                }
            }
            return sts;
        }
        #endregion

        #region 端末監視処理（Terminal_Monitoring）
        /// <summary>
        /// 端末障害情報テーブル登録処理
        /// </summary>
        private void terminalErrorTableRegist()
        {
            //端末障害情報テーブル
            terminalErrorTable = new System.Data.DataTable();
            // A terminal counts as faulted by having at least one row with its Seq in this
            // single-column table.
            this.terminalErrorTable.Columns.Add("Seq", typeof(System.Int32));

            //端末障害情報テーブル初期化
            terminalErrorTableInit();
        }

        /// <summary>
        /// 端末障害情報テーブル初期化処理
        /// </summary>
        private void terminalErrorTableInit()
        {
            DTableCommon.Instance.dTableInit(terminalErrorTable);
        }

        /// <summary>
        /// 端末障害情報_追加処理
        /// </summary>
        /// <param name="seq">SEQ番号</param>
        private bool terminalErrorTableAdd(int seq)
        {
            // Like cameraErrorTableAdd, it appends without checking for duplicates; exceptions are
            // printed and give false.
            bool result = false;
            try
            {
                DataRow tnewRow = this.terminalErrorTable.NewRow();
                tnewRow["Seq"] = seq;
                this.terminalErrorTable.Rows.Add(tnewRow);
                result = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// 端末障害情報テーブル_削除処理
        /// </summary>
        /// <param name="seq">SEQ番号</param>
        private bool terminalErrorTableDel(int seq)
        {
            bool result = false;
            try
            {
                // Seq is an int, so the filter is always a plain comparison such as "Seq=7", and
                // every row for that value is removed.
                System.Data.DataRow[] errRows = this.terminalErrorTable.Select("Seq=" + seq.ToString());
                if (errRows.Length != 0)
                {
                    foreach (DataRow errRow in errRows)
                    {
                        if (errRow.RowState != DataRowState.Deleted)
                        {
                            errRow.Delete();
                        }
                    }
                    // AcceptChanges drops the deleted rows from the table right away instead of
                    // leaving them marked Deleted.
                    terminalErrorTable.AcceptChanges();
                    result = true;
                }
                else
                {
                    // A Seq that has no fault row is still reported as success.
                    result = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Rolls back pending changes so rows marked Deleted but not accepted come back.
                terminalErrorTable.RejectChanges();
            }
            return result;
        }

        /// <summary>
        /// 端末障害情報存在確認処理
        /// </summary>
        /// <param name="clientType">端末種別</param>
        /// <param name="clientIpa">端末IPアドレス</param>
        private bool terminalErrorCheck(string clientType, string clientIpa)
        {
            // The result starts as true, so a terminal whose address and normalized type match no
            // terminalTable row is reported as faulted. A matching row gives the answer of the Seq
            // lookup in terminalErrorTable instead.
            bool result = true;

            //端末種別判定
            string chgType = clientType.Substring(0, 3) + "000" + clientType.Substring(6, 3);
            if ((chgType == TERM_ASM970) || (chgType == TERM_GSCDESK))
            {
                //ASM970もしくはGSCDESKの場合は、障害ではない
                result = false;
                return result;
            }

            // The loop never breaks, so when several rows share the address and normalized type,
            // the last of them decides the result.
            foreach (DataRow row in terminalTable.Rows)
            {
                string cmpHost = (string)row["Host"];
                if (CydeRio.Utilities.Utility.Instance.ipV4AddressSameCheck(cmpHost, clientIpa))
                {
                    int seq = (int)row["Seq"];
                    //端末種別チェック
                    string cmpType = (string)row["Type"];
                    // Stored Type values go through the same normalization, so each of them must
                    // also be at least 9 characters long.
                    string cmpChgType = cmpType.Substring(0, 3) + "000" + cmpType.Substring(6, 3);
                    if (cmpChgType == chgType)
                    {
                        result = terminalErrorCheck(seq);
                    }
                }
            }
            return result;
        }

        private bool terminalErrorCheck(int seq)
        {
            // Returns true when terminalErrorTable holds one or more rows for seq.
            bool result = false;
            //端末障害情報確認
            DataRow[] errRows = terminalErrorTable.Select("Seq=" + seq.ToString());
            if (errRows.Length != 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 端末障害設定処理
        /// </summary>
        /// <param name="seq">SEQ番号</param>
        private bool terminalErrorSet(int seq)
        {
            // Matches on Seq alone, not on address. The first row with that Seq sets the terminal
            // error icon on the selected item and adds seq to terminalErrorTable. No matching row
            // returns false; a match requires a selected tree item, which is cast and used without
            // a null check.
            bool sts = false;
            foreach (DataRow row in terminalTable.Rows)
            {
                int cmpSeq = (int)row["Seq"];
                if (cmpSeq == seq)
                {
                    //アイコン変更
                    TreeViewItem tvItem = (TreeViewItem)this.ucSystemTreeView.treeSystemView.SelectedItem;
                    StackPanel sp = (StackPanel)tvItem.Header;
                    Image img = (Image)sp.Children[0];
                    img.Source = new BitmapImage(new Uri("../Images/terminal_err.png", UriKind.Relative));
                    sts = terminalErrorTableAdd(seq);
                    break;
                }
            }
            return sts;
        }

        /// <summary>
        /// 端末障害回復処理
        /// </summary>
        /// <param name="seq">SEQ番号</param>
        private bool terminalErrorReset(int seq)
        {
            // Mirror of terminalErrorSet: restores the normal terminal icon on the selected item
            // and removes seq from terminalErrorTable. It returns false when terminalTable has no
            // row with that Seq.
            bool sts = false;
            foreach (DataRow row in terminalTable.Rows)
            {
                int cmpSeq = (int)row["Seq"];
                if (cmpSeq == seq)
                {
                    //アイコン変更
                    TreeViewItem tvItem = (TreeViewItem)this.ucSystemTreeView.treeSystemView.SelectedItem;
                    StackPanel sp = (StackPanel)tvItem.Header;
                    Image img = (Image)sp.Children[0];
                    img.Source = new BitmapImage(new Uri("../Images/terminal.png", UriKind.Relative));
                    sts = terminalErrorTableDel(seq);
                    break;
                }
            }
            return sts;
        }
        #endregion

        #region ブローカ設定共通
        /// <summary>
        /// MACアドレス変換テーブル登録処理
        /// </summary>
        private void macTableRegist()
        {
            // macTable is reached through the MainWindow type name, so it is a static member
            // shared beyond this view, and each call replaces it with a fresh table handed to
            // MacAddressTable.macTableRegist.
            MainWindow.macTable = new System.Data.DataTable();
            MacAddressTable.Instance.macTableRegist(MainWindow.macTable);
        }
        #endregion

        #region 入出力ユニット登録（IO_Unit_Regist）

        /// <summary>
        /// 入出力ユニット情報テーブル登録処理
        /// </summary>
        private void ioUnitTableRegist()
        {
            // Builds the I/O unit table layout before ioUnitTableInit runs. Values stored later
            // must fit these column types, e.g. Port is text while PollTM is an int, since DataRow
            // assignments are converted to the column type.
            ioUnitTable = new System.Data.DataTable();
            this.ioUnitTable.Columns.Add("IoUnitID", typeof(long));
            this.ioUnitTable.Columns.Add("Remarks", typeof(string));
            this.ioUnitTable.Columns.Add("Host", typeof(string));
            this.ioUnitTable.Columns.Add("Port", typeof(string));
            this.ioUnitTable.Columns.Add("Model", typeof(string));
            this.ioUnitTable.Columns.Add("PollTM", typeof(int));

            //入出力ユニット情報テーブル初期化
            ioUnitTableInit();
        }

        /// <summary>
        /// 入出力ユニット情報テーブル初期化処理
        /// </summary>
        private void ioUnitTableInit()
        {
            DTableCommon.Instance.dTableInit(ioUnitTable);
        }

        /// <summary>
        /// 入出力動作情報テーブル登録処理
        /// </summary>
        private void ioActionTableRegist()
        {
            // Each I/O action row names a camera (CamInfoId, CamIpa, CamGuid) and an I/O unit
            // (IoUnitID), plus a BitPos held as short and DwellTM and Operation held as int.
            ioActionTable = new System.Data.DataTable();
            this.ioActionTable.Columns.Add("IoActID", typeof(long));
            this.ioActionTable.Columns.Add("CamInfoId", typeof(long));
            this.ioActionTable.Columns.Add("IoUnitID", typeof(long));
            this.ioActionTable.Columns.Add("BitPos", typeof(short));
            this.ioActionTable.Columns.Add("DwellTM", typeof(int));
            this.ioActionTable.Columns.Add("Operation", typeof(int));
            this.ioActionTable.Columns.Add("CamIpa", typeof(string));
            this.ioActionTable.Columns.Add("CamGuid", typeof(string));

            //入出力動作情報テーブル初期化
            ioActionTableInit();
        }

        /// <summary>
        /// 入出力動作情報テーブル初期化処理
        /// </summary>
        private void ioActionTableInit()
        {
            DTableCommon.Instance.dTableInit(ioActionTable);
        }
        #endregion

        #region ブローカ設定

        /// <summary>
        /// DB接続文字列取得処理
        /// </summary>
        private string brokerDataBaseSelect()
        {
            // Picks the tail of the connection string from the bMASTERNODE application setting:
            // getOmmConnectSql3 when true, getOmmConnectSql2 otherwise. Each DB method here
            // appends this after OMM_CONNECT_SQL1, the broker address and a semicolon.
            string ommConnectSql = string.Empty;

            if (Properties.Settings.Default.bMASTERNODE)
            {
                ommConnectSql = getOmmConnectSql3();
            }
            else
            {
                ommConnectSql = getOmmConnectSql2();
            }

            return ommConnectSql;
        }


        /// <summary>
        /// ノードデータ取得処理（別スレッド実行）
        /// </summary>
        private void nodeDataLoadFromDBexecute()
        {
            // Runs on the worker thread started by nodeDataLoadFromDBsub. threadStatus is cleared
            // first so a true left by an earlier run cannot pass as this run's result, and
            // waitDispOffByThread is called only after threadStatus has its final value.
            threadStatus = false;
            if (this.nodeDataLoadFromDB())
            {
                threadStatus = true;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// 稼働保証管理テーブル登録処理(１ブロック)（別スレッド実行）
        /// </summary>
        private void nodeInfoSetToDBexecute(object args)
        {
            // Unpacks the seven-slot array built by nodeInfoSetToDBsub; the unboxing casts need
            // exactly a long, two strings and four shorts in this order, or they throw
            // InvalidCastException.
            object[] sparam = (object[])args;
            long aliveid = (long)sparam[0];
            string ipa = (string)sparam[1];
            string port = (string)sparam[2];
            short type = (short)sparam[3];
            short no = (short)sparam[4];
            short brno = (short)sparam[5];
            short redun = (short)sparam[6];

            threadStatus = false;
            if (this.nodeInfoSetToDB(ref aliveid, ipa, port, type, no, brno, redun))
            {
                threadStatus = true;
                // The new ID is written into slot 0 of the same array the caller holds, which is
                // how the ref result crosses threads.
                sparam[0] = aliveid;
            }
            else
            {
                threadStatus = false;
                // -1 marks failure; the caller reads slot 0 back only when threadStatus is true.
                sparam[0] = -1;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// 稼働保証管理テーブル更新処理(１ブロック)（別スレッド実行）
        /// </summary>
        private void nodeInfoDataUpdateDBexecute(object args)
        {
            // Same seven-slot layout as the insert path, but slot 0 carries the ID of the row to
            // update and nothing is written back.
            object[] sparam = (object[])args;
            long aliveid = (long)sparam[0];
            string ipa = (string)sparam[1];
            string port = (string)sparam[2];
            short type = (short)sparam[3];
            short no = (short)sparam[4];
            short brno = (short)sparam[5];
            short redun = (short)sparam[6];

            threadStatus = false;
            if (this.nodeInfoDataUpdateDB(aliveid, ipa, port, type, no, brno, redun))
            {
                threadStatus = true;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// 稼働保証管理テーブル削除処理(１ブロック)（別スレッド実行）
        /// </summary>
        private void nodeInfoDeleteFromDBexecute()
        {
            // The row to delete comes from the aliveId field rather than an argument, so that
            // field must be set before nodeInfoDeleteFromDBsub is called.
            threadStatus = false;
            if (this.nodeInfoDeleteFromDB())
            {
                threadStatus = true;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// ノードデータ取得処理
        /// </summary>
        private bool nodeDataLoadFromDBsub()
        {
            // Starts the load on a worker thread, then shows the wait display with a LangManager
            // message. threadStatus is read after waitDispOn returns, and thread is set to null
            // without a Join.
            bool sts = false;
            thread = new Thread(new ThreadStart(nodeDataLoadFromDBexecute));
            thread.Start();
            string message = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(message);
            thread = null;

            if (threadStatus)
            {
                sts = true;
            }
            return sts;
        }

        /// <summary>
        /// 稼働保証管理テーブル登録処理(１ブロック)
        /// </summary>
        private bool nodeInfoSetToDBsub(ref long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        {
            bool sts = false;
            // waliveid starts at -1, so aliveid comes back as -1 whenever the worker reports
            // failure.
            long waliveid = -1;

            // ParameterizedThreadStart takes one object, so the arguments travel boxed in an
            // array; slot 0 holds -1 on the way in and the new ID on the way out.
            object[] sparam = new object[7];
            sparam[0] = waliveid;
            sparam[1] = ipa;
            sparam[2] = port;
            sparam[3] = type;
            sparam[4] = no;
            sparam[5] = brno;
            sparam[6] = redun;

            thread = new Thread(nodeInfoSetToDBexecute);
            thread.Start(sparam);
            string message = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(message);
            thread = null;

            if (threadStatus)
            {
                // Slot 0 is unboxed as long only on success; on success the worker has put the
                // long ID there.
                waliveid = (long)sparam[0];
                sts = true;
            }
            aliveid = waliveid;
            return sts;
        }

        /// <summary>
        /// 稼働保証管理テーブル更新処理(１ブロック)
        /// </summary>
        private bool nodeInfoDataUpdateDBsub(long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        {
            // Same thread hand-off as the insert path, passing aliveid in slot 0 as the row to
            // change; the result comes only from threadStatus.
            bool sts = false;
            object[] sparam = new object[7];
            sparam[0] = aliveid;
            sparam[1] = ipa;
            sparam[2] = port;
            sparam[3] = type;
            sparam[4] = no;
            sparam[5] = brno;
            sparam[6] = redun;

            thread = new Thread(nodeInfoDataUpdateDBexecute);
            thread.Start(sparam);
            string message = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(message);
            thread = null;

            if (threadStatus)
            {
                sts = true;
            }
            return sts;
        }

        /// <summary>
        /// 稼働保証管理テーブル削除処理(１ブロック)
        /// </summary>
        private bool nodeInfoDeleteFromDBsub()
        {
            // Runs nodeInfoDeleteFromDB on a worker thread behind the wait display and returns the
            // threadStatus it leaves.
            bool sts = false;
            thread = new Thread(new ThreadStart(nodeInfoDeleteFromDBexecute));
            thread.Start();
            string message = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(message);
            thread = null;

            if (threadStatus)
            {
                sts = true;
            }
            return sts;
        }

        /// <summary>
        /// ノードデータ取得処理
        /// </summary>
        private bool nodeDataLoadFromDB()
        {
            // Appends all non-deleted alive_monitoring_info rows to nodeTable in two queries,
            // node_type 0 first and then node_type 1, each ordered by node_no. Existing rows in
            // nodeTable are not cleared here. It returns false when no broker address is set, the
            // connection cannot open, or a query throws; the last two also show an error dialog.
            bool sts = false;
            //ODBC接続文字列の作成
            string ommConnectSql = OMM_CONNECT_SQL1;
            //ブローカのIPアドレス
            if (strBrIpAddress == string.Empty)
            {
                // An empty broker address ends the load before any connection is attempted.
                return sts;
            }
            // e.g. with broker address A the string becomes OMM_CONNECT_SQL1, then A, then ";",
            // then the part chosen by brokerDataBaseSelect.
            ommConnectSql = ommConnectSql + strBrIpAddress + ";" + brokerDataBaseSelect();

            NpgsqlConnection ommConnection = new NpgsqlConnection(ommConnectSql);

            //DB接続
            try
            {
                ommConnection.Open();
            }
            catch (Exception ex)
            {
                string strCaption = LangManager.Instance.GetMessage(10021006L);
                string title = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(strCaption + Environment.NewLine + ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
                return sts;
            }

            //DBアクセス
            try
            {
                string errNodeIpaList = string.Empty;
                string queryString = "select alive_monitoring_info_id, ip_address, port, node_type, node_no, node_br_no, server_state from alive_monitoring_info ";
                string nodeSearchSql1 = "where node_type = 0  and delete_flg = 0  ";
                string nodeSearchSql2 = "where node_type = 1  and delete_flg = 0  ";
                string nodeSearchSql3 = "order by node_no asc;";
                queryString = queryString + nodeSearchSql1 + nodeSearchSql3;

                NpgsqlCommand command = new NpgsqlCommand(queryString, ommConnection);
                NpgsqlDataReader record = command.ExecuteReader();
                while (record.Read())
                {
                    // Values are read by position, so these indexes must stay in step with the
                    // select list order: id, address, port, type, node number, branch number,
                    // server state.
                    long long0 = record.GetInt64(0);
                    string text1 = record.GetString(1);
                    string text2 = record.GetString(2);
                    short short3 = record.GetInt16(3);
                    short short4 = record.GetInt16(4);
                    short short5 = record.GetInt16(5);
                    short short6 = record.GetInt16(6);

                    System.Data.DataRow nrow = nodeTable.NewRow();
                    nrow["AliveID"] = long0;
                    nrow["IPA"] = text1;
                    nrow["Port"] = text2;
                    nrow["NodeType"] = short3;
                    nrow["NodeTypeNo"] = short4;
                    nrow["NodeTypeBrno"] = short5;
                    nrow["Redun"] = short6;
                    // Only rows from this first query set Key, to 0; rows from the second query
                    // leave Key unset.
                    nrow["Key"] = 0;
                    nodeTable.Rows.Add(nrow);
                    // A server_state of 0 adds the address to errNodeIpaList, one address per
                    // line.
                    if (short6 == 0)
                    {
                        errNodeIpaList = errNodeIpaList + text1 + Environment.NewLine;
                    }
                }

                errNodeIpaList = string.Empty;
                queryString = "select alive_monitoring_info_id, ip_address, port, node_type, node_no, node_br_no, server_state from alive_monitoring_info " + nodeSearchSql2 + nodeSearchSql3;

                // The first reader is closed before this second ExecuteReader on the same
                // connection.
                record.Close();
                // The command is rebuilt for the node_type 1 query and reuses the open connection.
                command = new NpgsqlCommand(queryString, ommConnection);
                record = command.ExecuteReader();
                while (record.Read())
                {
                    long long0 = record.GetInt64(0);
                    string text1 = record.GetString(1);
                    string text2 = record.GetString(2);
                    short short3 = record.GetInt16(3);
                    short short4 = record.GetInt16(4);
                    short short5 = record.GetInt16(5);
                    short short6 = record.GetInt16(6);

                    System.Data.DataRow nrow = nodeTable.NewRow();
                    nrow["AliveID"] = long0;
                    nrow["IPA"] = text1;
                    nrow["Port"] = text2;
                    nrow["NodeType"] = short3;
                    nrow["NodeTypeNo"] = short4;
                    nrow["NodeTypeBrno"] = short5;
                    nrow["Redun"] = short6;
                    nodeTable.Rows.Add(nrow);
                    //障害有りが一つでも存在する場合は障害とする
                    if (short6 == 0)
                    {
                        errNodeIpaList = errNodeIpaList + text1 + Environment.NewLine;
                    }
                }
                // sts becomes true only after both result sets have been read without an
                // exception.
                sts = true;
            }
            catch (Exception ex)
            {
                string strCaption = LangManager.Instance.GetMessage(10021006L);
                string title = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(strCaption + Environment.NewLine + ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs on every path after a successful Open, including a query failure, so the
                // connection is always closed here.
                ommConnection.Close();
            }

            return sts;
        }

        /// <summary>
        /// 稼働保証管理テーブル登録処理(１ブロック)
        /// </summary>
        private bool nodeInfoSetToDB(ref long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        {
            // Inserts one alive_monitoring_info row with unavailable_flg and delete_flg 0,
            // 'system' as creating and updating user, and the current time converted to UTC text
            // for all three timestamps, then reads back the new ID. ipa and port go in as
            // parameters; the numeric fields are written into the SQL text.
            bool sts = false;
            // aliveid stays -1 unless the lookup after the insert returns a row.
            aliveid = -1;
            //ODBC接続文字列の作成
            string ommConnectSql = OMM_CONNECT_SQL1;
            ommConnectSql = ommConnectSql + strBrIpAddress + ";" + brokerDataBaseSelect();

            System.DateTime dt = DateTime.Now;
            string udatetime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);
            string inssql = string.Empty;
            inssql = "insert into alive_monitoring_info (ip_address, port, node_type, node_no, node_br_no, server_state, unavailable_flg, last_communication_datetime, delete_flg, create_user, create_datetime, update_user, update_datetime) ";
            inssql = inssql + "values( @ipa, @port, ";
            // Numbers are joined as text, e.g. type 1, no 2, brno 0, redun 1 give "1, 2, 0, 1, 0,
            // " after the two parameters.
            inssql = inssql + type + ", " + no + ", " + brno + ", " + redun + ", " + 0 + ", ";
            inssql = inssql + "'" + udatetime + "', ";
            inssql = inssql + 0 + ", ";
            inssql = inssql + "'system', '" + udatetime + "', ";
            inssql = inssql + "'system', '" + udatetime + "') ";
            inssql = inssql + ";";
            // The new ID is found again by address and node type among non-deleted rows, in ID
            // order, so the loop keeps the row just inserted.
            string selsql = "select alive_monitoring_info_id from alive_monitoring_info where ip_address=@ipa and node_type=@type and delete_flg = 0 order by alive_monitoring_info_id;";
            NpgsqlConnection ommConnection = new NpgsqlConnection(ommConnectSql);

            //DBアクセス
            try
            {
                ommConnection.Open();
                //登録処理
                NpgsqlCommand command = new NpgsqlCommand(inssql, ommConnection);
                // A null address or port is stored as an empty string, not SQL NULL.
                command.Parameters.AddWithValue("@ipa", ipa ?? string.Empty);
                command.Parameters.AddWithValue("@port", port ?? string.Empty);
                int rc1 = command.ExecuteNonQuery();

                //ID取得
                NpgsqlCommand command2 = new NpgsqlCommand(selsql, ommConnection);
                command2.Parameters.AddWithValue("@ipa", ipa ?? string.Empty);
                command2.Parameters.AddWithValue("@type", type);
                NpgsqlDataReader record2 = command2.ExecuteReader();
                while (record2.Read())
                {
                    aliveid = record2.GetInt64(0);
                }
                // sts is true once both commands ran, even when the lookup returned no row and
                // aliveid is still -1.
                sts = true;
            }
            catch (Exception ex)
            {
                string strCaption = LangManager.Instance.GetMessage(10021003L);
                string title = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(strCaption + Environment.NewLine + ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                ommConnection.Close();
            }

            return sts;
        }

        /// <summary>
        /// 稼働保証管理テーブル更新処理(１ブロック)
        /// </summary>
        private bool nodeInfoDataUpdateDB(long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        {
            // Rewrites address, port, type, node number, branch number, server_state and
            // update_datetime of the row whose ID is aliveid. It returns true whenever the command
            // runs, whatever number of rows it changed.
            bool sts = false;
            //ODBC接続文字列の作成
            string ommConnectSql = OMM_CONNECT_SQL1;
            ommConnectSql = ommConnectSql + strBrIpAddress + ";" + brokerDataBaseSelect();

            System.DateTime dt = DateTime.Now;
            string udatetime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);
            string updsql = string.Empty;
            updsql = "update  alive_monitoring_info set ip_address = @ipa, port = @port, node_type = " + type + ", node_no = " + no + ", node_br_no = " + brno + ", server_state = " + redun + ", update_datetime = '" + udatetime + "' ";
            updsql = updsql + "where alive_monitoring_info_id=" + aliveid;
            updsql = updsql + ";";

            NpgsqlConnection ommConnection = new NpgsqlConnection(ommConnectSql);

            //DBアクセス
            try
            {
                ommConnection.Open();
                //更新処理
                NpgsqlCommand command = new NpgsqlCommand(updsql, ommConnection);
                command.Parameters.AddWithValue("@ipa", ipa ?? string.Empty);
                command.Parameters.AddWithValue("@port", port ?? string.Empty);
                int rc1 = command.ExecuteNonQuery();
                sts = true;
            }
            catch (Exception ex)
            {
                string strCaption = LangManager.Instance.GetMessage(10021003L);
                string title = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(strCaption + Environment.NewLine + ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                ommConnection.Close();
            }

            return sts;
        }

        /// <summary>
        /// 稼働保証管理テーブル削除処理(１ブロック)
        /// </summary>
        private bool nodeInfoDeleteFromDB()
        {
            bool sts = false;
            // Marks the row as deleted by setting delete_flg to 1 and refreshing update_datetime
            // rather than removing it; nodeDataLoadFromDB filters on delete_flg = 0, so the node
            // no longer loads afterwards.
            long waliveid = aliveId;
            //ODBC接続文字列の作成
            string ommConnectSql = OMM_CONNECT_SQL1;
            ommConnectSql = ommConnectSql + strBrIpAddress + ";" + brokerDataBaseSelect();
            System.DateTime dt = DateTime.Now;
            string udatetime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(dt);
            string delsql = string.Empty;
            delsql = "update  alive_monitoring_info set delete_flg = 1, update_datetime = '" + udatetime + "' ";
            delsql = delsql + "where alive_monitoring_info_id=" + waliveid;
            delsql = delsql + ";";
            NpgsqlConnection ommConnection = new NpgsqlConnection(ommConnectSql);

            //DBアクセス
            try
            {
                ommConnection.Open();
                //削除処理
                NpgsqlCommand command = new NpgsqlCommand(delsql, ommConnection);
                command.ExecuteNonQuery();
                sts = true;
            }
            catch (Exception ex)
            {
                string strCaption = LangManager.Instance.GetMessage(10021005L);
                string title = LangManager.Instance.GetMessage(10011004L);
                MessageBox.Show(strCaption + Environment.NewLine + ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                ommConnection.Close();
            }

            return sts;
        }

        /// <summary>
        /// ブローカ情報テーブルデータ取得処理（別スレッド実行）
        /// </summary>
        private void brokerDataLoadFromDBexecute()
        {
            // Worker body for brokerDataLoadFromDBsub: threadStatus is cleared first and set only
            // when brokerDataLoadFromDB succeeds, before the wait display is closed.
            threadStatus = false;
            if (this.brokerDataLoadFromDB())
            {
                threadStatus = true;
            }
            waitDispOffByThread();
        }

        /// <summary>
        /// システム統括・ブローカ通信条件情報テーブルデータ更新処理（別スレッド実行）
        /// </summary>
        private void brokerDataUpdateToDBexecute(object args)
        {
            // Slot 3 carries the error message both ways: the caller's emsg in, and whatever
            // brokerDataUpdateToDB left in its ref argument out.
            object[] sparam = (object[])args;
            string ip = (string)sparam[0];
            string port = (string)sparam[1];
            string mac = (string)sparam[2];
            string emsg = (string)sparam[3];
            threadStatus = false;
            if (brokerDataUpdateToDB(ip, port, mac, ref emsg))
            {
                threadStatus = true;
            }
            sparam[3] = emsg;
            waitDispOffByThread();
        }

        /// <summary>
        /// FMサーバ情報テーブルデータ取得処理（別スレッド実行）
        /// </summary>
        private void serverDataLoadFromDBexecute(object args)
        {
            // Slots: 0 address, 1 message in and out, 2 result out, 3 timeout; slot 2 is not read
            // here. The outcome is written both to threadStatus and to slot 2.
            object[] sparam = (object[])args;
            string ipa = (string)sparam[0];
            string emsg = (string)sparam[1];
            int timeOut = (int)sparam[3];
            threadStatus = false;
            if (serverDataLoadFromDB(ipa, timeOut, ref emsg))
            {
                threadStatus = true;
            }

            sparam[1] = emsg;
            sparam[2] = threadStatus;
            waitDispOffByThread();
        }

        /// <summary>
        /// ブローカ情報テーブルデータ取得処理
        /// </summary>
        private bool brokerDataLoadFromDBsub()
        {
            // Runs brokerDataLoadFromDB on a worker thread behind the wait display and returns the
            // threadStatus it leaves.
            bool sts = false;
            thread = new Thread(new ThreadStart(brokerDataLoadFromDBexecute));
            thread.Start();
            string message = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(message);
            thread = null;

            if (threadStatus)
            {
                sts = true;
            }
            return sts;
        }

        /// <summary>
        /// システム統括・ブローカ通信条件情報テーブルデータ更新処理
        /// </summary>
        private bool brokerDataUpdateToDBsub(string ip, string port, string mac, ref string emsg)
        {
            // Packs the broker address, port, MAC and message into a four-slot array; emsg is
            // copied back from slot 3 once waitDispOn returns, whether or not the update
            // succeeded.
            bool sts = false;
            object[] sparam = new object[4];
            sparam[0] = ip;
            sparam[1] = port;
            sparam[2] = mac;
            sparam[3] = emsg;

            thread = new Thread(brokerDataUpdateToDBexecute);
            thread.Start(sparam);
            string message = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(message);
            emsg = (string)sparam[3];
            thread = null;

            if (threadStatus)
            {
                sts = true;
            }
            return sts;
        }

        /// <summary>
        /// FMサーバ情報テーブルデータ取得処理
        /// </summary>
        private bool serverDataLoadFromDBsub()
        {
            // Passes 0 as the timeout to the overload below.
            return serverDataLoadFromDBsub(0);
        }

        /// <summary>
        /// FMサーバ情報テーブルデータ取得処理
        /// </summary>
        private bool serverDataLoadFromDBsub(int tmout)
        {
            // Loads FM server data for strFmIpAddress on a worker thread, then works out the
            // message to show. A warning dialog appears only when the load failed; on success
            // nothing is shown here.
            bool sts = false;
            string ipa = strFmIpAddress;
            string emsg = string.Empty;

            object[] sparam = new object[4];
            sparam[0] = ipa;
            sparam[1] = emsg;
            sparam[2] = sts;
            sparam[3] = tmout;

            thread = new Thread(serverDataLoadFromDBexecute);
            thread.Start(sparam);
            string message = LangManager.Instance.GetMessage(10020010L);
            waitDispOn(message);
            thread = null;

            emsg = (string)sparam[1];
            // The result is taken from slot 2 rather than threadStatus; the worker writes the same
            // value to both.
            sts = (bool)sparam[2];

            // e.g. the load fails with no message and ipa differs from _strFaceIpAddress: the
            // dialog shows the LangManager message fetched here; if the addresses are equal the
            // dialog text stays empty.
            if (emsg == string.Empty)
            {
                if (ipa != _strFaceIpAddress)
                {
                    //他システムIPアドレス設定変更
                    string cap = LangManager.Instance.GetMessage(20021009L);
                    emsg = cap;
                }
            }
            if (!sts)
            {
                //エラー発生時はエラーメッセージ表示
                string title = LangManager.Instance.GetMessage(10011003L);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return sts;
        }

        #endregion

    }
}
