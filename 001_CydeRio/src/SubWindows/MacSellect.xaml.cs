/*
 * Scans a range of IPv4 addresses for MAC addresses, lists the findings in the shared
 * MainWindow.macTable and lets the user pick one. Search saves the range to MainWindow and to user
 * settings. It requires the first three octets to match, clears the table, and then steps the last
 * octet from start to end. For each address it runs a worker thread and a modal wait window, as in
 * MacGet, and adds each non-zero result as a row. Clicking a row copies its MAC and IP. OK hands
 * them to the caller and sets _macGetStatus to 1 when the MAC passes macAddressCheck.
 */
using CydeRio.Utilities.SystemUnit;
using System;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// MacSellect.xaml の相互作用ロジック
    /// </summary>
    public partial class MacSellect : Window
    {
        private delegate void messageDelegate();
        private Thread thread = null;
        private bool threadStatus = false;
        private ProcessMessageWindow MessageProc = null;
        /// <summary>
        /// Set by the mouse-up handler and copied to _macAddress only when OK is pressed.
        /// </summary>
        private string selMacAddress = string.Empty;
        private string selIpAddress = string.Empty;
        public string _ipAddress = string.Empty;
        public string _macAddress = string.Empty;
        public int _macGetStatus = -1;

        /// <summary>
        /// Empty arguments fall back to the range most recently saved in MainWindow.
        /// </summary>
        public MacSellect(string sttIpa,string endIpa)
        {
            this.InitializeComponent();

            lblIpRange.Content = LangManager.Instance.GetMessage(20014024);
            btnSearch.Content = LangManager.Instance.GetMessage(10012006);
            lblMacList.Content = LangManager.Instance.GetMessage(20014025);
            btnOK.Content = LangManager.Instance.GetMessage(10012013);
            btnClose.Content = LangManager.Instance.GetMessage(10012019);

            // リスト(GridView)ヘッダ文言設定
            ((GridView)this.LViewMacList.View).Columns[0].Header = LangManager.Instance.GetMessage(10013004);
            ((GridView)this.LViewMacList.View).Columns[1].Header = LangManager.Instance.GetMessage(10013001);

            if(sttIpa== string.Empty)
            {
                sttIpa = MainWindow.strMacSearchStartIpAddres;
            }
            txtIpStartAddress.Text = sttIpa;

            if(endIpa == string.Empty)
            {
                endIpa = MainWindow.strMacSearchEndIpAddres;
            }
            txtIpEndAddress.Text = endIpa;


            // The list binds to the shared table, so results from a previous search are still
            // listed when the dialog reopens.
            LViewMacList.DataContext = MainWindow.macTable;
            LViewMacListDisp();
        }

        /// <summary>
        /// MACアドレス検索ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            string startIpa = txtIpStartAddress.Text;
            string endIpa = txtIpEndAddress.Text;

            macSearchIpSave(startIpa, endIpa);
            macSearchSub(startIpa, endIpa);
        }

        /// <summary>
        /// OKボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            _macAddress = selMacAddress;
            _ipAddress = selIpAddress;

            // MacAdresss妥当性チェック
            if (Utilities.Utility.Instance.macAddressCheck(_macAddress, string.Empty))
            {
                _macGetStatus = 1;
                Close();
            }
            else
            {
                /* No Action */
            }
        }

        /// <summary>
        /// クローズボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void LViewMacListDisp()
        {
        }

        /// <summary>
        /// リスト行選択時作動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LViewMacList_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The ListView index is used directly as a row index into MainWindow.macTable. This
            // relies on the list showing the table's rows in the same order.
            int selIndex = LViewMacList.SelectedIndex;
            if (selIndex == -1)
            {
                // A click that leaves nothing selected clears both stored values.
                selMacAddress = string.Empty;
                selIpAddress = string.Empty;
            }
            else
            {
                DataRow selRow = MainWindow.macTable.Rows[selIndex];
                selMacAddress = (string)selRow["MacAddress"];
                selIpAddress = (string)selRow["Ipa"];
            }
        }

        /// <summary>
        /// MACアドレス検索範囲IPアドレス保存
        /// </summary>
        /// <param name="startIpa"></param>
        /// <param name="endIpa"></param>
        private void macSearchIpSave(string startIpa, string endIpa)
        {
            MainWindow.strMacSearchStartIpAddres = startIpa;
            MainWindow.strMacSearchEndIpAddres = endIpa;
            Properties.Settings.Default.MACSEARCH_STARTIP = startIpa;
            Properties.Settings.Default.MACSEARCH_ENDIP = endIpa;
            // Saving persists the range, so it is the default for later searches, including after
            // a restart.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// 指定範囲でのMACアドレス検索
        /// </summary>
        /// <param name="startIpa"></param>
        /// <param name="endIpa"></param>
        private void macSearchSub(string startIpa, string endIpa)
        {
            string searchIpa = startIpa;
            byte[] startIpaByte = new byte[4];
            byte[] endIpaByte = new byte[4];
            byte[] macByte = new byte[6];
            string errMsg = string.Empty;

            // IPアドレス妥当性チェック
            if (!Utilities.Utility.Instance.ipV4AddressCheck(startIpa) || (!ParseAddress.Instance.ipAddressGet(startIpa, ref startIpaByte)))
            {
                return;
            }
            if (!Utilities.Utility.Instance.ipV4AddressCheck(endIpa) || (!ParseAddress.Instance.ipAddressGet(endIpa, ref endIpaByte)))
            {
                return;
            }

            for (int x = 0; x < 3; x++)
            {
                if (startIpaByte[x] != endIpaByte[x])
                {
                    System.Windows.MessageBox.Show(LangManager.Instance.GetMessage(20024007) + Environment.NewLine + LangManager.Instance.GetMessage(20024008),
                        LangManager.Instance.GetMessage(10011003), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    return;
                }
            }
            // The table is cleared only after both addresses and the range check have passed.
            Utilities.DataTableUnit.MacAddressTable.Instance.macTableInit(MainWindow.macTable);
            byte endAddrresss = endIpaByte[3];
            byte[] macAddresss = new byte[4];
            // macAddresss now refers to the same array as startIpaByte, and the scan steps that
            // array's last byte.
            macAddresss = startIpaByte;

            do
            {
                // An address that ipAddressSet cannot format is skipped, and the loop still moves
                // on to the next octet.
                if (ParseAddress.Instance.ipAddressSet(macAddresss, ref searchIpa))
                {

                    Object[] obj = new Object[3];
                    obj[0] = searchIpa;
                    obj[1] = macByte;
                    obj[2] = errMsg;
                    thread = new Thread(this.macSearchExecute);
                    thread.Start(obj);

                    string waitMsg = LangManager.Instance.GetMessage(10020013);

                    waitDispOn(waitMsg);
                    // obj[1] starts as the previous macByte, but a failed lookup also leaves
                    // threadStatus false, so stale bytes are never added.
                    macByte = (byte[])obj[1];
                    errMsg = (string)obj[2];
                    if (threadStatus)
                    {
                        String tmpmacAddress = string.Empty;

                        // "MACアドレス"文字列作成
                        if (ParseAddress.Instance.macAddressSet(macByte, ref tmpmacAddress))
                        {
                            // Each found address becomes one row with its MAC string and the
                            // scanned IP.
                            Utilities.DataTableUnit.MacAddressTable.Instance.macTableAdd(MainWindow.macTable, tmpmacAddress, searchIpa);
                        }
                    }
                    else
                    {
                        Console.WriteLine("MAC address Cannot get!!");
                    }
                    thread = null;
                }
                // The end octet is scanned before this check stops the loop, so .10 to .12 scans
                // .10, .11 and .12. If the start octet is above the end octet, the byte wraps from
                // 255 to 0 and the scan continues until it reaches the end value.
                if (macAddresss[3] == endAddrresss)
                {
                    break;
                }
                macAddresss[3]++;

            } while (true);

        }

        /// <summary>
        /// MACアドレス検索
        /// </summary>
        /// <param name="args"></param>
        private void macSearchExecute(Object args)
        {
            Object[] objArray = (Object[])args;
            string ip = (string)objArray[0];
            byte[] mac = (byte[])objArray[1];
            string err = string.Empty;
            // Reset at the start of every address, so each result reflects only the current
            // lookup.
            threadStatus = false;

            try
            {
                // MACアドレス取得
                mac = Utilities.SystemUnit.MacGet.Instance.getMacAddress(ip);

                string tempMac = string.Empty;
                // MACアドレスの作成
                if (ParseAddress.Instance.macAddressSet(mac, ref tempMac))
                {
                    // An all-zero MAC is treated as no answer from that address.
                    if (tempMac != "000000000000")
                    {
                        objArray[1] = mac;
                        threadStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is stored in objArray[2] and read back into errMsg, but it is not
                // displayed.
                err = ex.Message;
                objArray[2] = err;
            }

            // 処理終了通知
            waitDispOffByThread();
        }

        /// <summary>
        /// 処理中ウィンドウ表示
        /// </summary>
        /// <param name="msg"></param>
        private void waitDispOn(string msg)
        {
            // Blocks the scan loop until the worker closes this window, so addresses are queried
            // one at a time.
            MessageProc = new ProcessMessageWindow(msg, false, null);
            MessageProc.ShowDialog();
        }

        /// <summary>
        /// スレッドからウィンドウクローズ指示
        /// </summary>
        private void waitDispOffByThread()
        {
            try
            {
                // Runs waitDispOff on the UI thread, because the worker thread cannot close the
                // window itself.
                Dispatcher.Invoke(new messageDelegate(this.waitDispOff));
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("waitDispOffByThread: " + ex.Message);
            }
        }

        /// <summary>
        /// 処理中ウィンドウクローズ
        /// </summary>
        private void waitDispOff()
        {
            try
            {
                MessageProc.Close();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("waitDispOff: " + ex.Message);
            }
        }
    }
}
