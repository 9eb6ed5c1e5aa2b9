/*
 * Gets a device MAC address, either typed in colon-separated form or looked up from an IPv4
 * address. Search validates the address, then starts a worker thread on macSearchExecute and
 * passes it an object[3] holding the IP, a MAC byte buffer and an error text. The UI thread then
 * blocks in a modal wait window. The worker stores its result in that array and in threadStatus,
 * then closes the wait window through the Dispatcher. That lets macSearchSub continue, read the
 * results and fill the MAC text box. OK removes the colons and reports the address through
 * _macAddress and _macGetStatus.
 */
using CydeRio.Utilities;
using CydeRio.Utilities.SystemUnit;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// MacGet.xaml の相互作用ロジック
    /// </summary>
    public partial class MacGet : Window
    {
        /// <summary>
        /// Delegate type used to marshal waitDispOff onto the UI thread through Dispatcher.Invoke.
        /// </summary>
        delegate void messageDelegate();
        /// <summary>
        /// After OK this holds 12 characters with the separators removed.
        /// </summary>
        public string _macAddress = string.Empty;
        public int _macGetStatus = -1;
        private Thread thread = null;
        /// <summary>
        /// Written by the worker thread and read by the UI thread only after the wait window has
        /// closed.
        /// </summary>
        private bool threadStatus = false;
        private ProcessMessageWindow MessageProc = null;

        public MacGet()
        {
            this.InitializeComponent();

            lblIpAddress.Content = LangManager.Instance.GetMessage(20014006);
            btnSearch.Content = LangManager.Instance.GetMessage(10012006);
            lblMacAddress.Content = LangManager.Instance.GetMessage(10013004);
            btnOK.Content = LangManager.Instance.GetMessage(10012013);
            btnClose.Content = LangManager.Instance.GetMessage(10012019);
        }

        /// <summary>
        /// OKボタン押下時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // When macAddressCheck accepts the text, characters 0, 3, 6, 9, 12 and 15 start each
            // pair, so "00:11:22:33:44:55" becomes "001122334455".
            string macAddress = txtMacAddress.Text;

            // MACアドレス妥当性チェック
            if(Utility.Instance.macAddressCheck(macAddress, ":"))
            {
                // 区切り記号(":")削除
                _macAddress = macAddress.Substring(0, 2) + macAddress.Substring(3, 2) + macAddress.Substring(6, 2) +
                    macAddress.Substring(9, 2) + macAddress.Substring(12, 2) + macAddress.Substring(15, 2);
                // A value of 1 marks that a valid address was accepted; otherwise the field keeps
                // its initial -1.
                _macGetStatus = 1;
                Close();
            }
            else
            {
                /* No Action */
            }
        }

        /// <summary>
        /// キャンセルボタン押下時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// MACアドレス検索ボタン押下時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            string ipAddress = txtIpAddress.Text;
            macSearchSub(ipAddress);
        }

        /// <summary>
        /// MACアドレス検索ボタン押下時の処理
        /// </summary>
        /// <param name="ip"></param>
        private void macSearchSub(string ip)
        {
            byte[] ipaByte = new byte[4];
            byte[] macByte = new byte[6];
            string errMsg = string.Empty;

            // IPアドレス妥当性チェック
            if (!Utility.Instance.ipV4AddressCheck(ip) || (!ParseAddress.Instance.ipAddressGet(ip, ref ipaByte)))
            {
                // An invalid address ends the search without any message and without starting a
                // thread.
                return;
            }

            // This array is shared with the worker: slot 1 receives the MAC bytes and slot 2
            // receives the exception message.
            Object[] obj = new Object[3];
            obj[0] = ip;
            obj[1] = macByte;
            obj[2] = errMsg;
            thread = new Thread(this.macSearchExecute);
            thread.Start(obj);

            string waitMsg = LangManager.Instance.GetMessage(10020013);

            // ShowDialog does not return until the worker closes the wait window, so the reads
            // below happen after the worker has finished.
            waitDispOn(waitMsg);
            macByte = (byte[])obj[1];
            // The error text is read back but is not shown to the user.
            errMsg = (string)obj[2];
            if (threadStatus)
            {
                string tempMacAddress = string.Empty;

                // "MACアドレス"文字列作成
                if (ParseAddress.Instance.macAddressSet(macByte, ref tempMacAddress))
                {
                    // Inserts a colon after every second character, so "001122334455" becomes
                    // "00:11:22:33:44:55".
                    txtMacAddress.Text = tempMacAddress.Substring(0, 2) + ":" +
                                        tempMacAddress.Substring(2, 2) + ":" +
                                        tempMacAddress.Substring(4, 2) + ":" +
                                        tempMacAddress.Substring(6, 2) + ":" +
                                        tempMacAddress.Substring(8, 2) + ":" +
                                        tempMacAddress.Substring(10, 2);
                }
            }
            else
            {
                // When the search fails, the text box is left unchanged and the failure is only
                // written to the console.
                Console.WriteLine("MAC address Cannot get!!");
            }

            thread = null;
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
            // Reset first so that any path that does not reach a non-zero MAC reports failure.
            threadStatus = false;

            // The wait window is closed after this try block whether the lookup succeeds, fails or
            // throws.
            try
            {
                // MACアドレス取得
                mac = Utilities.SystemUnit.MacGet.Instance.getMacAddress(ip);

                string tempMac = string.Empty;
                // MACアドレスの作成
                if (ParseAddress.Instance.macAddressSet(mac, ref tempMac))
                {
                    // An all-zero result counts as not found, so objArray[1] keeps the original
                    // buffer.
                    if (tempMac != "000000000000")
                    {
                        objArray[1] = mac;
                        threadStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message goes back to macSearchSub through objArray[2].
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
            // Called on the UI thread; ShowDialog blocks here until waitDispOff closes the window.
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
                // The worker cannot close a window owned by the UI thread directly, so Invoke runs
                // waitDispOff on the UI thread and waits for it to finish.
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
                // Exceptions during close are written to the console rather than passed on to the
                // worker.
                MessageProc.Close();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("waitDispOff: " + ex.Message);
            }
        }
    }
}
