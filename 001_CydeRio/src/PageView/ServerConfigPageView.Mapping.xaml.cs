/*
 * Fills the server settings page's item lists from DataTables, binds them to list views on its
 * sub-pages, and shows and closes a modal progress window. Each *All method clears its list, which
 * also rebinds the view, adds one item per accepted row, then rebinds again. Row numbers count
 * from 1 in table order, except in the terminal-camera list, which uses each row's Seq. The clear
 * methods catch any exception and show its message in a box. The remaining members toggle the
 * alarm-mail controls on load and build connection strings.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Data;
using Microsoft.VisualBasic;

using System.Threading;
using CydeRio.Properties;
using CydeRio.MapView;
using CydeRio.SubWindows;
using Npgsql;

using A9EKM_SME_XT01;

namespace CydeRio.PageView {
    /// <summary>
    /// ServerConfigPageView.xaml の相互作用ロジック
    /// </summary>
    ///<summary>サーバ設定画面パネルビュー</summary>
    public partial class ServerConfigPageView : UserControl
    {
        /// <summary>Mutexオブジェクト（ﾉｰﾄﾞﾃﾞｰﾀ処理用）</summary>
        private static Mutex mxNodeDataLoad = new Mutex(true);

        /// <summary>Mutexオブジェクト（ﾂﾘｰﾋﾞｭｰ処理用）</summary>
        private static Mutex mxNodeTreeView = new Mutex(true);

        private static readonly int[] MASK_INDEX_INFO = {5, 4, 3, 2, 1, 0 };

        #region " データ設定処理 "
        /// <summary>
        /// カメラ割り当て情報格納DataTable設定
        /// </summary>
        /// <param name="dt"></param>
        private void cameraAssignMappingAll(System.Data.DataTable dt)
        {

            // rowNo is a short so it can go straight into the item's short number parameter. It is
            // incremented before use, so the first row gets 1.
            short rowNo = 0;
            string sVal = "";
            string sVal2 = "";
            string sVal3 = "";

            // まずクリヤ
            cameraAssignMappingClear();
            // Columns are read with a direct string cast, so a DBNull cell in CamIpa, Mac or Guid
            // throws InvalidCastException. This method does not catch it.
            foreach (DataRow dr in dt.Rows)
            {
                rowNo++;
                sVal = (string)(dr)["CamIpa"];
                sVal2 = (string)(dr)["Mac"];
                sVal3 = (string)(dr)["Guid"];
                MappingItemCamAssign item = new MappingItemCamAssign(rowNo, sVal, sVal2, sVal3);
                camAssignView_mapping.Add(item);
            }

            // ビュー更新
            cameraAssignMappingView();
        }

        /// <summary>
        /// カメラ割り当て情報格納DataTableクリヤ
        /// </summary>
        private void cameraAssignMappingClear()
        {
            try
            {
                camAssignView_mapping.Clear();
                // Forces a full, blocking garbage collection after the items are dropped. This
                // runs on every clear, including the one at the start of each refill.
                GC.Collect();

                cameraAssignMappingView();
            }
            catch (Exception ex)
            {
                // A failure while clearing or rebinding is shown to the user instead of
                // propagating, so the calling refill carries on.
                MessageBox.Show(ex.Message, CydeRio.Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// カメラ割り当て情報更新
        /// </summary>
        private void cameraAssignMappingView()
        {
            // The view is bound to the CamAssignViewMapping property. Both the clear and the
            // refill call this as their last step.
            ucFaceMatchPage.LViewAssignCameraList.ItemsSource = CamAssignViewMapping;
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報格納DataTable設定1
        /// </summary>
        /// <param name="dt">入出力ﾕﾆｯﾄ情報格納DataTable</param>
        private void terminalMappingAll(System.Data.DataTable dt)
        {
            short rowNo = 0;
            string sVal = "";
            string sVal2 = "";
            string sVal3 = "";
            string sVal4 = "";
            string sVal5 = "";

            // まずクリヤ
            terminalMappingClear();

            foreach (DataRow dr in dt.Rows)
            {
                rowNo++;
                sVal = (string)dr["Type"];
                // The raw Type text goes through terminalTypeConvert, so the item holds the
                // converted value, not the column's own text.
                string strTValue = terminalTypeConvert(sVal);
                sVal2 = (string)(dr)["Host"];
                sVal3 = (string)(dr)["Port"];
                sVal4 = (string)(dr)["Mac"];
                sVal5 = (string)(dr)["Remarks"];
                MappingItemTerminalInfo item = new MappingItemTerminalInfo(rowNo, strTValue, sVal2, sVal3, sVal4, sVal5);

                terminal_mapping.Add(item);
            }
            // ビュー更新
            terminalMappingView();
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報格納DataTableクリヤ1
        /// </summary>
        private void terminalMappingClear()
        {
            try
            {
                terminal_mapping.Clear();
                GC.Collect();

                terminalMappingView();
            }
            catch (Exception ex)
            {
                string strMessage = LangManager.Instance.GetMessage(Constants.MsgConstants.MSG_ID_10011003);
                MessageBox.Show(ex.Message, strMessage, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報の更新
        /// </summary>
        private void terminalMappingView()
        {
            ucTerminalPage.LViewTerminalList.ItemsSource = TerminalMapping;
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報格納DataTable設定2
        /// </summary>
        /// <param name="dt">入出力ﾕﾆｯﾄ情報格納DataTable</param>
        /// <param name="terminals">接続端末の"Seq"、カンマで区切る</param>
        private void terminalCamMappingAll(System.Data.DataTable dt, string terminals)
        {
            short rowNo = 0;
            string sVal = "";
            string sVal2 = "";
            string sVal3 = "";
            string sVal4 = "";
            string sVal5 = "";

            bool flg1 = false;
            bool flg2 = false;

            // Split keeps every piece, so an empty terminals string yields one empty entry that
            // matches no Seq, and the list stays empty. Pieces are compared as exact strings, so "
            // 3" does not match Seq 3.
            string[] terminalInfo = terminals.Split(',');
            for (int i = 0; i < terminalInfo.Length; i++)
            {
                // A "0" anywhere in the list means all terminals: every row with a host and a port
                // then passes. For example, "4,0" includes all rows.
                if ("0" == terminalInfo[i])
                {
                    flg1 = true;
                    break;
                }
            }

            // まずクリヤ
            terminalCamMappingClear();

            foreach (DataRow dr in dt.Rows)
            {
                // Hostは空の場合
                sVal2 = (string)(dr)["Host"];
                // Rows whose Host is the empty string are skipped and never listed.
                if (sVal2 == "")
                {
                    continue;
                }

                // Portは空の場合
                sVal3 = dr.Field<string>("Port");
                if (string.IsNullOrEmpty(sVal3))
                {
                    continue;
                }

                // The number here is the row's own Seq, not a counter, so gaps in Seq show in the
                // list. Convert.ToInt16 throws if Seq is outside the short range.
                rowNo = Convert.ToInt16(dr["Seq"]);
                sVal = rowNo.ToString();
                // flg2 is recomputed for every row, so a match does not carry over. With terminals
                // "2,5", the row with Seq 5 is added and the row with Seq 3 is not.
                if (flg1)
                {
                    flg2 = true;
                }
                else
                {
                    flg2 = false;
                    for (int i = 0; i < terminalInfo.Length; i++)
                    {
                        if (sVal == terminalInfo[i])
                        {
                            flg2 = true;
                            break;
                        }
                    }
                }


                if (flg2)
                {
                    // sVal is reused: it held the Seq text for matching and now holds the Type
                    // text for conversion.
                    sVal = (string)dr["Type"];
                    string strTValue = terminalTypeConvert(sVal);
                    sVal4 = (string)(dr)["Remarks"];
                    // The item takes the Seq, the converted type, the host, the port and the
                    // remarks; Mac is not read for this list.
                    MappingItemTerminalInfo3 item3 = new MappingItemTerminalInfo3(rowNo, strTValue, sVal2, sVal3, sVal4);
                    terminal_cam_mapping.Add(item3);
                }
            }
            // ビュー更新
            terminalCamMappingView();
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報格納DataTableクリヤ
        /// </summary>
        private void terminalCamMappingClear()
        {
            try
            {
                terminal_cam_mapping.Clear();
                GC.Collect();

                terminalCamMappingView();
            }
            catch (Exception ex)
            {
                string strMessage = LangManager.Instance.GetMessage(Constants.MsgConstants.MSG_ID_10011003);
                MessageBox.Show(ex.Message, strMessage, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報の更新2
        /// </summary>
        private void terminalCamMappingView()
        {
            ucCameraPage.LViewTerminalList.ItemsSource = TerminalCamMapping;
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報格納DataTable設定3
        /// </summary>
        private void iounitMappingAll()
        {
            int rowNo = 0;
            long nVal = 0;
            string sVal = "";
            string sVal2 = "";
            string sVal3 = "";
            string sVal4 = "";
            string sVal5 = "";

            // まずクリヤ
            iounitMappingClear();

            // Reads the ioUnitTable field rather than a parameter, so only rows already in that
            // table at call time are listed.
            foreach (DataRow dr in ioUnitTable.Rows)
            {              
                rowNo++;  //user no, start from 1
                sVal2 = (string)(dr)["Host"];
                sVal3 = (string)(dr)["Port"];
                sVal = (string)(dr)["Model"];
                sVal4 = (string)(dr)["Remarks"];
                // Unboxing with (long) needs the IoUnitID cell to be a boxed Int64; an Int32 or
                // DBNull value throws InvalidCastException.
                nVal = (long)(dr)["IoUnitID"];
                MappingItemIOUnitInfo item = new MappingItemIOUnitInfo(rowNo, sVal, sVal2, sVal3, sVal4, nVal);

                iounit_mapping.Add(item);
            }
            // ビュー更新
            iounitMappingView();
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報格納DataTableクリヤ3
        /// </summary>
        private void iounitMappingClear()
        {
            try
            {
                iounit_mapping.Clear();

                iounitMappingView();
            }
            catch (Exception ex)
            {
                string strMessage = LangManager.Instance.GetMessage(Constants.MsgConstants.MSG_ID_10011003);
                MessageBox.Show(ex.Message, strMessage, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報の更新3
        /// </summary>
        private void iounitMappingView()
        {
            ucIOMgrPage.LViewIOUnitList.ItemsSource = IOUnitMapping;
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報格納DataTable設定3
        /// </summary>
        /// <param name="iounitId">入出力ﾕﾆｯﾄID</param>
        private void ioactionMappingAll(long iounitId)
        {
            // ioactionCount is reset here and incremented once per matching row. After the loop it
            // equals the number of actions shown for this unit, or 0 if there are none.
            ioactionCount = 0;
            // まずクリヤ
            ioactionMappingClear();

            // Keeps only actions whose IoUnitID equals the given ID, sorted by bit position and
            // then camera IP. The query runs when the loop enumerates it, and Field<long> throws
            // there if a row's IoUnitID is DBNull.
            var query =
                from s in ioActionTable.AsEnumerable()
                where s.Field<long>("IoUnitID") == iounitId
                orderby s.Field<short>("BitPos"), s.Field<string>("CamIpa")
                select s;

            int rowNo = 0;
            foreach (DataRow dr in query)
            {
                rowNo++;  //user no, start from 1
                ioactionCount++;

                // The display number is the 1-based position in this sorted order, so it shifts
                // when actions are added or re-sorted. It is not the database ID kept in ioactId.
                long ioactNum = rowNo;
                long ioactId = dr.Field<long?>("IoActID") ?? 0;
                long caminfoId = dr.Field<long?>("CamInfoId") ?? 0;
                long iounitId2 = dr.Field<long?>("IoUnitID") ?? 0;
                int bitPos = dr.Field<short?>("BitPos") ?? 0;
                int dwellSec = dr.Field<int?>("DwellTM") ?? 0;
                // Integer division to seconds drops the remainder: 1500 ms becomes 1 and 500 ms
                // becomes 0.
                dwellSec /= 1000;// m/s -> s
                string camIpa = dr.Field<string>("CamIpa");
                string camGuid = dr.Field<string>("CamGuid");
                MappingItemIOAction item2 = new MappingItemIOAction(
                    ioactNum,
                    ioactId,
                    caminfoId,
                    iounitId2,
                    camIpa,
                    bitPos,
                    dwellSec,
                    camGuid
                   );

                iounit_action_mapping.Add(item2);
            }
            // ビュー更新
            ioactionMappingView();
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報格納DataTableクリヤ3
        /// </summary>
        private void ioactionMappingClear()
        {
            try
            {
                iounit_action_mapping.Clear();

                ioactionMappingView();
            }
            catch (Exception ex)
            {
                string strMessage = LangManager.Instance.GetMessage(Constants.MsgConstants.MSG_ID_10011003);
                MessageBox.Show(ex.Message, strMessage, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        /// <summary>
        /// 入出力ﾕﾆｯﾄ情報の更新3
        /// </summary>
        private void ioactionMappingView()
        {
            ucIOUnitPage.LViewIOActList.ItemsSource = IOUnitActionMapping;
        }
        #endregion

        #region " スレッド処理 "

        /// <summary>
        /// メッセージスレッド起動
        /// </summary>
        /// <param name="msg">表示メッセージ</param>
        /// <param name="bCancel">処理キャンセル可能にするかどうか</param>
        /// <param name="threadInfo">起動するスレッド</param>
        private void waitDispOn(string msg, bool bCancel = true, Thread threadInfo = null)
        {
            threadInfo = thread;
            // Popup送信
            MessageProc = new ProcessMessageWindow(msg, bCancel, threadInfo);
            // ShowDialog blocks this thread until the window closes. The work it waits on
            // therefore runs elsewhere and ends the window through waitDispOffByThread.
            MessageProc.ShowDialog();
        }

        private delegate void messageDelegate();

        /// <summary>
        /// メッセージスレッド強制終了(スレッド経由)
        /// </summary>
        private void waitDispOffByThread()
        {
            try
            {
                // Dispatcher.Invoke runs waitDispOff synchronously on the thread that owns this
                // control, because a WPF window may only be closed from its own thread. The
                // calling worker waits here until it has run.
                this.Dispatcher.Invoke(new messageDelegate(this.waitDispOff));
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("waitDispOffByThread: " + ex.Message);
            }
        }

        /// <summary>
        /// メッセージスレッド強制終了
        /// </summary>
        private void waitDispOff()
        {
            try
            {
                // Any exception from Close, such as when MessageProc was never set, is only
                // written to the console.
                MessageProc.Close();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("waitDispOff: " + ex.Message);
            }
        }

        #endregion
        #region " イベント処理 "

        /// <summary>
        /// ucBrkServerSelect_Loadedイベントハンドラ
        /// </summary>
        /// <param name="sender">オブジェクト</param>
        /// <param name="e">イベントパラメータ</param>
        private void ucBrkServerSelect_Loaded(object sender, RoutedEventArgs e)
        {

        }

        #endregion

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the space of the four alarm-mail controls in the layout,
        /// so the page does not reflow when mail is disabled.
        /// </summary>
        private void ucCameraPage_Loaded(object sender, RoutedEventArgs e)
        {
            // アラームメール機能チェック
            if (!this._alarmMailEnable)
            {
                ucCameraPage.lblMailSend.Visibility = Visibility.Hidden;
                ucCameraPage.RadioMailEnable.Visibility = Visibility.Hidden;
                ucCameraPage.RadioMailDisable.Visibility = Visibility.Hidden;
                ucCameraPage.btnAlarmMail.Visibility = Visibility.Hidden;
            }
            else
            {
                ucCameraPage.lblMailSend.Visibility = Visibility.Visible;
                ucCameraPage.RadioMailEnable.Visibility = Visibility.Visible;
                ucCameraPage.RadioMailDisable.Visibility = Visibility.Visible;
                ucCameraPage.btnAlarmMail.Visibility = Visibility.Visible;
            }
        }

        private string getOmmConnectSql2()
        {
            // The value of MainWindow.p3 is placed between the OMM_CONNECT_SQL21 prefix and
            // ";Database=OMM;", with no separator added.
            return OMM_CONNECT_SQL21 + MainWindow.p3 + ";Database=OMM;";
        }

        private string getOmmConnectSql3()
        {
            // Same pattern, using OMM_CONNECT_SQL31 and MainWindow.p1 and selecting the BRK
            // database.
            return OMM_CONNECT_SQL31 + MainWindow.p1 + ";Database=BRK;";
        }
    }
}
