/*
 * Dialog for adding or updating one camera entry. Connect takes the IP address, port, user and
 * password, checks them through camInterface, and reads the camera's MAC address on a worker
 * thread while a modal progress window is shown. Regist rejects an IP or MAC that another row of
 * the copied camera table already uses, then writes to the database. The shared cameraInfo object
 * carries values between tabs, and switching tabs redraws each tab's read-only fields from it.
 * InitWindow stays false until the constructor finishes, so control events raised during setup do
 * nothing.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;

using CydeRio.Utilities;
using CydeRio.Utilities.ProtocolUnit;
using CydeRio.Utilities.SystemUnit;
using CydeRio.Properties;


namespace CydeRio.SubWindows
{
    /// <summary>
    /// CameraSetWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class CameraSetWindow : Window
    {
        /// <summary>
        /// Worker that reads the MAC address. The UI thread waits on a modal dialog while it runs.
        /// </summary>
        private Thread thread;
        /// <summary>
        /// Set by the worker thread and read by the UI thread only after the progress dialog has
        /// closed. True means the MAC read succeeded.
        /// </summary>
        private bool threadStatus;
        // window create flag
        private bool InitWindow = false;   // window create flag
        /// <summary>
        /// 0 adds a camera and 1 updates one. btnRegist_Click and the constructor branch on it.
        /// </summary>
        private int _mode = 0;
        /// <summary>
        /// Camera id given to the constructor and copied into cameraInfo.camera_id.
        /// </summary>
        private long _cid = 0;
        private string _brkIp;
        /// <summary>
        /// Server address whose combo entry is preselected in cbxServerSel.
        /// </summary>
        private string _fmIp;
        // data table
        private DataTable nodetbl;
        /// <summary>
        /// Private copy of the caller's camera table. Each row needs CamInfoId (long), CamIpa
        /// (string) and Mac (12 characters, no separators) for the duplicate checks.
        /// </summary>
        private DataTable cameraAllTable;
        // class
        private ProcessMessageWindow MessageProc = null;
        /// <summary>
        /// Holds the camera values that the Connect step and the combo and radio handlers fill, and
        /// that the Regist and Set Parameters views display.
        /// </summary>
        private CameraInfo cameraInfo = null;
        
        // string data
        private string STR_CAMERA = "Camera";
        /// <summary>
        /// STR_CAMERA and the two recorder strings are display names for device_type 7, 10 and 9.
        /// </summary>
        private string STR_RECORDER_NX = "Recorder(NX)";
        private string STR_RECORDER_OT = "Recorder";
        /// <summary>
        /// The tab strings must equal the XAML TabItem headers exactly, because
        /// TabControl_SelectionChanged matches on them.
        /// </summary>
        private string STR_TAB_CONNECT = "Connect";
        private string STR_TAB_REGIST = "Regist";
        private string STR_TAB_SET = "Set Parameters";
        // delegate prototype
        delegate void messageDelegate();

    #region initialize and setting controls

        /// <summary>
        /// Constractor
        /// </summary>
        public CameraSetWindow(int mode, DataTable nodeTable, DataTable cameraTable, long cid, string brkIp, string fmIp, bool bGenGuid)
        {
            // InitializeComponent runs while InitWindow is still false, so any Checked or
            // SelectionChanged events raised here return early.
            InitializeComponent();
            _cid = cid;
            _mode = mode;
            _brkIp = brkIp;
            _fmIp = fmIp;
            nodetbl = new DataTable();
            // Copy() makes independent tables, so nothing this window does changes the caller's
            // DataTables.
            nodetbl = nodeTable.Copy();
            cameraAllTable = cameraTable.Copy();
            cameraInfo = new CameraInfo();
            cameraInfo.initialize();
            // Sets camera_id after initialize() so the reset does not wipe it.
            set_cameraInfo_cid( _cid );
            // Fills the server combo, preselecting the entry whose address matches _fmIp.
            cbxServerSelItemSet(nodetbl, _fmIp);
            // Event handlers act only after this point.
            InitWindow = true;
            
            // set focus
            if( _mode == 1 )   // camera update
            {
            }
            else // camera add
            {
                txtCameraIPA.Focus();
            }
            // Runs after InitWindow is true. If the box was unchecked, cbBestShot_Checked fires
            // and hides the channel and stream controls.
            cbBestShot.IsChecked = true;
        }

        /// <summary>
        /// Rows with NodeType 0 are skipped. The rest are listed as "FM&lt;n&gt;:&lt;IPA&gt;" with
        /// n counting from 1. Example: rows (0, A), (1, B), (2, C) with selIp C give "FM1:B" and
        /// "FM2:C", and index 1 is selected.
        /// </summary>
        private void cbxServerSelItemSet(DataTable nodeTable, string selIp)
        {
            string FM_str = "FM";
            cbxServerSel.Items.Clear();
            int defIdx = -1;
            int idx = 0;
            
            foreach (DataRow dr in nodeTable.Rows)
            {
                // The casts need NodeType typed as Int16 and IPA as a non-null string. Otherwise
                // they throw InvalidCastException.
                short nodeType = (short)dr["NodeType"];

                string serverIpa = (string)dr["IPA"];

                if (nodeType == 0)
                {
                    continue;
                }

                if (Utility.Instance.ipV4AddressSameCheck(selIp, serverIpa))
                {
                    // idx is read before the increment, so defIdx is the 0-based combo index. If
                    // several rows match, the last one wins.
                    defIdx = idx;
                }

                idx++;

                string tmp = FM_str + idx.ToString() + ":" + serverIpa;

                cbxServerSel.Items.Add(tmp);
            }

            if (defIdx != -1)
            {
                // Setting SelectedIndex raises cbxServerSel_SelectionChanged. No selection is made
                // when no address matches.
                cbxServerSel.SelectedIndex = defIdx;
            }
        }

        /// <summary>
        /// 「カメラAdd」画面の”FaceMatchサーバ”切替
        /// </summary>
        private void cbxServerSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // -1 means no item is selected, for example after Items.Clear().
            if (cbxServerSel.SelectedIndex == -1)
            {
                return;
            }

            string data = (string)cbxServerSel.SelectedItem;
            string[] serverIpa;

            serverIpa = data.Split(':');
        }

        /// <summary>
        // Click Event.Button Connect
        /// </summary>
        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            string camIp = txtCameraIPA.Text;
            string camPort = txtCameraPort.Text;
            // An empty port becomes the default "80", and the text box is updated to match.
            if (camPort == string.Empty)
            {
                txtCameraPort.Text = "80";
                camPort = "80";
            }
            string camUser = txtUser.Text;
            string camPswd = txtPassword.Password;
            string emsg = string.Empty;

            // Validation works on a temporary CameraInfo, so a failed check leaves the shared
            // cameraInfo untouched.
            if (!cameraConnectParameterCheck(camIp, camPort, camUser, camPswd, ref emsg))
            {
                MessageBox.Show(emsg, Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // Reset cameraInfo before the new connection values are copied in, so nothing from an
            // earlier connect attempt remains.
            cameraInfo.initialize();
            cameraInfo.ip_address = txtCameraIPA.Text;
            cameraInfo.port = txtCameraPort.Text;
            cameraInfo.user = txtUser.Text;
            cameraInfo.password = txtPassword.Password;            
            
            // color clear
            cameraConnectStatusClear();
            // Get Mac adddress
            string camMac = string.Empty;
            string buffer = string.Empty;
            bool s2flag = false;
            string s2id = string.Empty;
            bool x265flag = false;
            string megasd = string.Empty;
            string https = string.Empty;
            // Blocks until the worker finishes and closes the progress dialog. On failure emsg
            // holds the message from camInterface.
            if (!cameraMacAddressGet(
                camIp,
                camPort,
                camUser,
                camPswd,
                ref camMac,
                ref buffer,
                ref s2flag,
                ref s2id,
                ref x265flag,
                ref megasd,
                ref https,
                ref emsg))
            {
                MessageBox.Show(emsg, Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            
            // display MAC-Address
            tbkGetMacAddr.Text = camMac.Substring(0, 2)
                + ":" + camMac.Substring(2, 2)
                + ":" + camMac.Substring(4, 2)
                + ":" + camMac.Substring(6, 2)
                + ":" + camMac.Substring(8, 2)
                + ":" + camMac.Substring(10, 2);

            this.cameraInfo.mac_Address = camMac;

            this.set_cameraInfo_mac(camMac);
            // Reads the device combo to set device_type, camera_type and ch_number.
            this.set_cameraInfo_device();
            this.set_cameraInfo_bs_parameters(buffer);

            // connect done
            cameraConnectStatusSet(Properties.Resources.msg4016);
        }
        /// <summary>
        // Click Event.Button Regist
        /// </summary>
        private void btnRegist_Click(object sender, RoutedEventArgs e)
        {
            // Any _mode other than 0 or 1 does nothing.
            if (_mode == 0)             // camera add
            {
                cameraRegist();
            }
            else if (_mode == 1)        // camera update
            {
                cameraRegistUpdate();
            }
        }

        /// <summary>
        /// カメラ情報登録処理.
        /// </summary>
        /// <returns>true=OK/false=NG</returns>
        private bool cameraRegist()
        {
            bool ret = false;
            string emsg = string.Empty;

            // parameter check
            if (!cameraAddressCheck(-1, ref emsg))
            {
                MessageBox.Show(emsg, Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                return ret;
            }


            // data regist
            emsg = string.Empty;


            // register to DB
            if (cameraRegistToDB(ref emsg))
            {
                // camera assign DB
                this.cameraAssignToDB(ref emsg);
            }
            else
            {
                // The error text comes from cameraRegistToDB through emsg.
                MessageBox.Show(emsg, Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                return ret;
            }

            // regist done
            ret = true;
            return ret;
        }

        /// <summary>
        /// カメラ情報変更処理.
        /// </summary>
        /// <returns>true=OK/false=NG</returns>
        private bool cameraRegistUpdate()
        {
            bool ret = false;
            string emsg = string.Empty;

            return ret;
        }

        /// <summary>
        /// カメラ情報をデータベース登録.
        /// </summary>
        /// <returns>true=OK/false=NG</returns>
        private bool cameraRegistToDB(ref string emsg)
        {
            bool ret = false;

            return ret;
        }

        /// <summary>
        /// カメラ割り当て情報登録.
        /// </summary>
        private void cameraAssignToDB(ref string emsg)
        {
        }

        #endregion
        #region parameter check

        /// <summary>
        /// カメラ情報文字列置換チェック.
        /// </summary>
        /// <param name="passCid">immitate update cid and if cid is -1 then regist mode</param>
        /// <returns>true=OK/false=NG</returns>
        private bool cameraAddressCheck(long passCid, ref string emsg)
        {
            // Takes the MAC from the displayed Connect result, not from cameraInfo. So Connect
            // must have succeeded and filled tbkGetMacAddr.
            bool ret = false;

            // copy
            string IPAddress = this.txtCameraIPA.Text;
            string MacAddress = this.tbkGetMacAddr.Text;

            // The MAC text must pass the colon-separated format check, or the registration stops
            // here.
            if (!Utility.Instance.macAddressCheck(MacAddress, ":", false))
            {
                emsg = Properties.Resources.dmsg0304;     // Mac-Addressが入力されていません。
                return ret;
            }

            // Turns the colon form back into 12 characters by taking the pairs at offsets 0, 3, 6,
            // 9, 12 and 15. "00:11:22:AA:BB:CC" gives "001122AABBCC".
            string MacAddress1 = MacAddress.Substring(0, 2)
                + MacAddress.Substring(3, 2)
                + MacAddress.Substring(6, 2)
                + MacAddress.Substring(9, 2)
                + MacAddress.Substring(12, 2)
                + MacAddress.Substring(15, 2);

            // IP-Address check
            foreach (DataRow dr in this.cameraAllTable.Rows)
            {
                // Each row needs non-null values of these types. A DBNull throws
                // InvalidCastException.
                long cid = (long)dr["CamInfoId"];
                string ipa = (string)dr["CamIpa"];
                string mac = (string)dr["Mac"];

                // IP addresses are compared with ipV4AddressSameCheck, not plain string equality.
                if (Utility.Instance.ipV4AddressSameCheck(ipa, IPAddress))
                {
                    // A row matching the camera being updated (passCid) is its own record and is
                    // not a conflict.
                    if (passCid != cid)
                    {
                        emsg = Properties.Resources.dmsg4229;     // 既に同じIPAddressのカメラが登録されています。
                        return ret;
                    }
                }

                // The MAC comparison is exact and case-sensitive string equality against the
                // stored value.
                if (mac == MacAddress1)
                {
                    if (passCid != cid)
                    {
                        emsg = Properties.Resources.dmsg4207;     // 既に同じMacAddressのカメラが登録されています。
                        return ret;
                    }
                }
            }

            // done
            ret = true;
            return ret;
        }

        /// <summary>
        /// ユーザ入力情報チェック（カメラ情報）
        /// </summary>
        /// <returns>true=OK/false=NG</returns>
        private bool cameraConnectParameterCheck(
            string camIp,
            string camPort,
            string camUser,
            string camPswd,
            ref string emsg)
        {
            // A throwaway CameraInfo carries the four inputs, so the check in camInterface never
            // touches the shared cameraInfo.
            CameraInfo ci = new CameraInfo();
            ci.initialize();
            ci.ip_address = camIp;
            ci.port = camPort;
            ci.user = camUser;
            ci.password = camPswd;

            return camInterface.Instance.cameraConnectParameterCheck(ref ci, ref emsg);
        }
        #endregion
        #region get Mac adress
        /// <summary>
        /// MAC-Address取得
        /// </summary>
        /// <returns>true = OK / false = NG</returns>
        private bool cameraMacAddressGet(
            string camIp,
            string camPort,
            string camUser,
            string camPswd,
            ref string camMac,
            ref string buffer,
            ref bool s2flag,
            ref string s2id,
            ref bool x265flag,
            ref string megasd,
            ref string https,
            ref string emsg)
        {
            bool ret = false;
            // Positional hand-off to the worker. Slots 0-3 hold the inputs, 4 the MAC, 5 the error
            // text, 6 the buffer, 7 s2flag, 8 s2id, 9 x265flag, 10 megasd and 11 https. The worker
            // writes its results back into this same array.
            var args = new object[]
            {
                camIp,
                camPort,
                camUser,
                camPswd,
                camMac,
                emsg,
                buffer,
                s2flag,
                s2id,
                x265flag,
                megasd,
                https,
            };
            thread = new Thread(new ParameterizedThreadStart(cameraMacAddressGetExecute));
            // The thread must start before waitDispOn, because ShowDialog blocks this UI thread
            // until the worker closes the dialog.
            thread.Start(args);
            // window interrupt
            waitDispOn(Properties.Resources.msg0200);
            // window status
            if (threadStatus)
            {
                // Only slots 4 and 6-9 are copied back on success.
                camMac = (string)args[4];
                buffer = (string)args[6];
                s2flag = (bool)args[7];
                s2id = (string)args[8];
                x265flag= (bool)args[9];
                ret = true;
            }
            else
            {
                emsg = (string)args[5];
            }

            return ret;
        }
        /// <summary>
        /// MAC-Address取得実行
        /// </summary>
        private void cameraMacAddressGetExecute(Object args)
        {
            // Unpacks the array built by cameraMacAddressGet. The indices must match that layout.
            var objs = (object[])args;

            var camIp = (string)objs[0];
            var camPort = (string)objs[1];
            var camUser = (string)objs[2];
            var camPswd = (string)objs[3];
            var camMac = (string)objs[4];
            var emsg = (string)objs[5];
            var buffer  = (string)objs[6];
            var s2flag = (bool)objs[7];
            var s2id = (string)objs[8];
            var x265flag = (bool)objs[9];
            var megasd = (string)objs[10];
            var https = (string)objs[11];

            // Cleared before the call, so any failure path leaves it false.
            threadStatus = false;
            // The camera request runs here, off the UI thread, so the progress dialog stays
            // responsive.
            if (camInterface.Instance.cameraMacAddressGet(
                camIp,
                camPort,
                camUser,
                camPswd,
                ref camMac,
                ref buffer,
                ref s2flag,
                ref s2id,
                ref x265flag,
                ref megasd,
                ref https,
                ref emsg,
                false))
            {
                // Results go back into the shared array slots, because ParameterizedThreadStart
                // cannot return values or take ref arguments.
                objs[4] = camMac;
                objs[6] = buffer;
                objs[7] = s2flag;
                objs[8] = s2id;
                objs[9] = x265flag;

                threadStatus = true;
            }
            else
            {
                objs[5] = emsg;
            }
            // window interrpt off
            waitDispOffByThread();
        }
        #endregion
        #region process dialog
        // processing dialog
        private void waitDispOn(string msg)
        {
            // ShowDialog runs a nested message loop. That lets the worker's Dispatcher.Invoke
            // reach waitDispOff while the caller is blocked here.
            MessageProc = new ProcessMessageWindow(msg, false, null);
            MessageProc.ShowDialog();
        }
        // by thread on
        private void waitDispOffByThread()
        {
            try
            {
                // Marshals Close onto the UI thread, since a WPF window can only be touched by its
                // own thread. Invoke blocks the worker until Close has run.
                Dispatcher.Invoke(new messageDelegate(waitDispOff));
            }
            catch (Exception e)
            {
                // Errors are only written to the console, so the worker thread still finishes.
                Console.WriteLine("waitDispOffByThread: " + e.Message);
            }
        }

        // processing dialog
        private void waitDispOff()
        {
            try
            {
                // Closing the dialog makes ShowDialog in waitDispOn return.
                MessageProc.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("waitDispOff: " + e.Message);
            }
        }
        #endregion
        #region color mark

        // label color for scene state

        // カメラConnect Content UnMark
        private void cameraConnectedUnMark()
        {
            // label mark
            lblCameraConnect.Foreground = new SolidColorBrush(Colors.White);
        }
        // カメラConnect Content Mark
        private void cameraConnetedMark()
        {
            // label mark
            lblCameraConnect.Foreground = new SolidColorBrush(Colors.LightGreen);
        }
        // カメラConnect Status Clear
        private void cameraConnectStatusClear()
        {
            // White is the "not done" colour and LightGreen the "done" colour. The Regist and Set
            // Parameters labels use the same scheme.
            cameraConnectedUnMark();
            lblCameraConnectStatus.Content = string.Empty;
        }
        // カメラConnect Status set
        private void cameraConnectStatusSet(string msg)
        {
            cameraConnetedMark();
            lblCameraConnectStatus.Content = msg;
        }
        #endregion
        #region tab control
        /// <summary>
        /// カメラ接続パラメータ表示
        /// </summary>
        private void CameraConnectView()
        {
        }

        /// <summary>
        /// 顔認識パラメータ disable
        /// </summary>
        private void faceParmDisable()
        {
        }
        
        /// <summary>
        /// 顔認識パラメータ enable
        /// </summary>
        private void faceParmEnable()
        {
        }
        #endregion
        #region カメラ登録
        // カメラ登録 Content UnMark
        private void cameraRegistUnMark()
        {
            // label mark
            lblCameraRegist.Foreground = new SolidColorBrush(Colors.White);
        }
        // カメラ登録 Content Mark
        private void cameraRegistedMark()
        {
            // label mark
            lblCameraRegist.Foreground = new SolidColorBrush(Colors.LightGreen);
        }
        /// <summary>
        /// カメラ登録パラメータ表示
        /// </summary>
        private void CameraRegistView()
        {
            // カメラ種別
            switch (cameraInfo.device_type)
            {
                // Maps the numeric device_type to a display name: 7 is Camera, 10 is Recorder(NX),
                // 9 is Recorder. Any other value shows as Camera.
                case 7:     // 1ch
                    txtRegDevice.Text = STR_CAMERA;
                    break;
                case 10:    // nch
                    txtRegDevice.Text = STR_RECORDER_NX;
                    break;
                case 9:     // nch old
                    txtRegDevice.Text = STR_RECORDER_OT;
                    break;
                default:
                    txtRegDevice.Text = STR_CAMERA;
                    break;
            }
            txtRegIPA.Text = cameraInfo.ip_address;
            txtRegPort.Text = cameraInfo.port;
            txtRegUser.Text = cameraInfo.user;
            pbxRegPassword.Password = cameraInfo.password;
            string macAdr = cameraInfo.mac_Address;
            // If mac_Address is null or shorter than 12 characters, Substring throws. The empty
            // catch then leaves the box's previous text in place.
            try
            {
                tbkRegMacAddr.Text = macAdr.Substring(0, 2)
                    + ":" + macAdr.Substring(2, 2)
                    + ":" + macAdr.Substring(4, 2)
                    + ":" + macAdr.Substring(6, 2)
                    + ":" + macAdr.Substring(8, 2)
                    + ":" + macAdr.Substring(10, 2);
            }
            catch
            {
            }
            // GUID
            if (this.rBtnGenetec.IsChecked == true)
            {
                txtGuid1.IsReadOnly = false;
                txtGuid2.IsReadOnly = false;
                // Genetec takes its fixed parts from application settings, and the last part is
                // the raw 12-character MAC.
                txtGuid2.Text = Settings.Default.GENETEC_GUID2;
                txtGuid4.Text = Settings.Default.GENETEC_GUID4;
                txtGuid6.Text = cameraInfo.mac_Address;
                txtIpInput.Text = cameraInfo.mac_Address;
            }
            else if (this.rBtnASC970.IsChecked == true) // ASC970
            {
                txtGuid1.IsReadOnly = false;
                txtGuid2.IsReadOnly = false;
                txtGuid2.Text = "00000";
                txtGuid4.Text = "0000";
                // The last GUID part is the IPv4 address padded to 12 digits. See cameraIpToText.
                this.cameraIpToText(txtGuid6, cameraInfo.ip_address);
                cameraIpToText(txtIpInput, cameraInfo.ip_address);
            }
            else // ASM200
            {
                // ASM200 makes the first two GUID parts read-only, unlike the other two modes.
                txtGuid1.IsReadOnly = true;
                txtGuid2.IsReadOnly = true;
                txtGuid2.Text = "00000";
                txtGuid4.Text = "0000";
                this.cameraIpToText(txtGuid6, cameraInfo.ip_address);
                cameraIpToText(txtIpInput, cameraInfo.ip_address);
            }
        }
        #endregion
        #region カメラ設定
        // カメラ設定 Content UnMark
        private void cameraSettingsUnMark()
        {
            // label mark
            lblCameraSetting.Foreground = new SolidColorBrush(Colors.White);
        }
        // カメラ設定 Content Mark
        private void cameraSettingsMark()
        {
            // label mark
            lblCameraSetting.Foreground = new SolidColorBrush(Colors.LightGreen);
        }

        /// <summary>
        /// カメラ設定パラメータ表示
        /// </summary>
        private void CameraSettingView()
        {
            // カメラ種別
            switch (cameraInfo.device_type)
            {
                case 7:     // 1ch
                    txtCurDevice.Text = STR_CAMERA;
                    break;
                case 10:    // nch
                    txtCurDevice.Text = STR_RECORDER_NX;
                    break;
                case 9:     // nch old
                    txtCurDevice.Text = STR_RECORDER_OT;
                    break;
                default:
                    txtCurDevice.Text = STR_CAMERA;
                    break;
            }
            txtCurIPA.Text = cameraInfo.ip_address;
            txtCurPort.Text = cameraInfo.port;
            txtCurUser.Text = cameraInfo.user;
            pbxCurPassword.Password = cameraInfo.password;
            string macAdr = cameraInfo.mac_Address;
            try
            {
                // Same colon formatting and silent fallback as in CameraRegistView.
                tbkCurMacAddr.Text = macAdr.Substring(0, 2)
                    + ":" + macAdr.Substring(2, 2)
                    + ":" + macAdr.Substring(4, 2)
                    + ":" + macAdr.Substring(6, 2)
                    + ":" + macAdr.Substring(8, 2)
                    + ":" + macAdr.Substring(10, 2);
            }
            catch
            {
            }
        }
        #endregion
        #region tab transform
        /// <summary>
        /// Tab controlが切り替わった場合の処理
        /// カメラAdd
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes during construction are ignored.
            if (!InitWindow)
            {
                return;
            }

            // The header is cast to string, so each tab header must be plain text for the match
            // below to work.
            TabItem tabItem = (TabItem)TabControl.Items[TabControl.SelectedIndex];
            string header = (string)tabItem.Header;
            if (header == STR_TAB_CONNECT)
            {
                CameraConnectView();
            }
            else if (header == STR_TAB_REGIST)
            {
                CameraRegistView();
            }
            else if (header == STR_TAB_SET)
            {
                CameraSettingView();
            }
            else
            {
            }
        }
        #endregion
        #region parameter change
        /// <summary>
        /// 個別画面から入力された内容から、CameraInfoDTOクラスの
        /// フィールドに値を設定する
        /// カメラ接続Tabの内容
        /// </summary>
        private void set_device_type()
        {
            // device type = カメラ種別
            switch (cbxDeviceSel.SelectedIndex)
            {
                // Combo index 0, 1 and 2 map to device_type 7, 10 and 9. Any other index leaves
                // the current value unchanged.
                case 0:
                    cameraInfo.device_type = 7; // 1ch
                    break;
                case 1:
                    cameraInfo.device_type = 10; // Nch
                    break;
                case 2:
                    cameraInfo.device_type = 9; // Nch Old
                    break;
                default:
                    break;
            }
        }

        private void set_camera_type()
        {
        }

        /// <summary>
        /// 個別画面から入力された内容から、CameraInfoDTOクラスの
        /// フィールドに値を設定する
        /// カメラ接続Tabの内容
        /// </summary>
        private void set_cameraInfo_device()
        {
            // device type = カメラ種別
            switch (cbxDeviceSel.SelectedIndex)
            {
                // A single camera always gets one channel. Recorders take the number from
                // txtChannelNum.
                case 0:
                    cameraInfo.device_type = 7;
                    cameraInfo.camera_type = 0;
                    cameraInfo.ch_number = 1;
                    break;
                case 1:
                    cameraInfo.device_type = 10;
                    cameraInfo.camera_type = 0;
                    // channelNumberGet may rewrite txtChannelNum to "1" as a side effect.
                    cameraInfo.ch_number = channelNumberGet();
                    break;
                case 2:
                    cameraInfo.device_type = 9;
                    cameraInfo.camera_type = 0;
                    cameraInfo.ch_number = channelNumberGet();
                    break;

                default:
                    break;
            }

            // camera type = レンズ種別
            set_camera_type();

        }

        /// <summary>
        /// チャンネル数取得
        /// Empty, non-numeric or out-of-range text falls back to 1, and the box is updated to
        /// match.
        /// </summary>
        private short channelNumberGet()
        {
            short chNum;
            // TryParse fails for text beyond the Int16 range, for example "40000". Zero and
            // negative numbers such as "-3" parse and are returned unchanged.
            if (!Int16.TryParse(this.txtChannelNum.Text, out chNum))
            {
                chNum = 1;
                this.txtChannelNum.Text = "1";
            }
            return chNum;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cid"></param>
        private void set_cameraInfo_cid(long cid)
        {
            // The constructor calls this after cameraInfo.initialize().
            cameraInfo.camera_id = cid;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="mac"></param>
        private void set_cameraInfo_mac(string mac)
        {
            // The MAC is stored as 12 characters without separators, as returned by the camera.
            cameraInfo.mac_Address = mac;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="resData"></param>
        private void set_cameraInfo_bs_parameters(string resData)
        {
            // The camera's response buffer is only written to the console here.
            Console.WriteLine(resData);
        }
        
        
        
        #endregion
        #region parameter event
        /// <summary>
        /// コンボボックス非表示
        /// </summary>
        private void cbxDeviceSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!InitWindow)
                return;

            // Updates device_type at once and shows or hides the channel and stream controls for
            // the chosen device.
            switch (cbxDeviceSel.SelectedIndex)
            {
                case 0:     // Camera
                    cameraInfo.device_type = 7;
                    // The channel number is checked only when non-empty. A non-numeric or
                    // out-of-range value is set back to 1.
                    if (this.txtChannelNum.Text != string.Empty)
                    {
                        // channelNumberGet resets invalid text to "1" itself. A valid value above
                        // 1 is also forced to 1, since a camera has one channel.
                        if (channelNumberGet() > 1)
                        {
                            txtChannelNum.Text = "1";
                        }
                    }
                    // The controls are hidden only while Best Shot is checked. Otherwise their
                    // current visibility is kept.
                    if (this.cbBestShot.IsChecked == true)
                    {
                        this.lblChannelNum.Visibility = Visibility.Hidden;
                        this.txtChannelNum.Visibility = Visibility.Hidden;
                        this.lblStreamType.Visibility = Visibility.Hidden;
                        this.cbxStreamSel.Visibility = Visibility.Hidden;
                    }
                    break;
                case 1:     // Recorder(NX) レコーダー
                    cameraInfo.device_type = 10;
                    this.lblChannelNum.Visibility = Visibility.Visible;
                    this.txtChannelNum.Visibility = Visibility.Visible;
                    this.lblStreamType.Visibility = Visibility.Visible;
                    this.cbxStreamSel.Visibility = Visibility.Visible;
                    // Unchecking Best Shot raises cbBestShot_Unchecked, which shows the same
                    // controls again.
                    this.cbBestShot.IsChecked = false;
                    break;
                case 2:     // Recorder レコーダー(旧)
                    cameraInfo.device_type = 9;
                    this.lblChannelNum.Visibility = Visibility.Visible;
                    this.txtChannelNum.Visibility = Visibility.Visible;
                    this.lblStreamType.Visibility = Visibility.Visible;
                    this.cbxStreamSel.Visibility = Visibility.Visible;
                    this.cbBestShot.IsChecked = false;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Best Shot and the channel and stream controls are mutually exclusive in the UI:
        /// unchecking shows them and checking hides them.
        /// </summary>
        private void cbBestShot_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!InitWindow)
                return;

            this.lblChannelNum.Visibility = Visibility.Visible;
            this.txtChannelNum.Visibility = Visibility.Visible;
            this.lblStreamType.Visibility = Visibility.Visible;
            this.cbxStreamSel.Visibility = Visibility.Visible;
        }

        private void cbBestShot_Checked(object sender, RoutedEventArgs e)
        {
            if (!InitWindow)
                return;

            this.lblChannelNum.Visibility = Visibility.Hidden;
            this.txtChannelNum.Visibility = Visibility.Hidden;
            this.lblStreamType.Visibility = Visibility.Hidden;
            this.cbxStreamSel.Visibility = Visibility.Hidden;
        }
        #endregion
        #region get mac address
        private void rBtnASM200_Checked(object sender, RoutedEventArgs e)
        {
            if (!InitWindow)
            {
                return;
            }

            // guid_type 0 is ASM200, 1 is ASC970 and 10 is Genetec.
            cameraInfo.guid_type = 0;
            txtGuid1.IsReadOnly = true;
            txtGuid2.IsReadOnly = true;
            txtGuid2.Text = "00000";
            txtGuid4.Text = "0000";
            // Uses the IP text as typed on the Connect tab, not cameraInfo.ip_address. txtIpInput
            // is left unchanged here.
            cameraIpToText(txtGuid6, txtCameraIPA.Text);
        }

        private void rBtnASC970_Checked(object sender, RoutedEventArgs e)
        {
            if (!InitWindow)
            {
                return;
            }
            cameraInfo.guid_type = 1;
            txtGuid1.IsReadOnly = false;
            txtGuid2.IsReadOnly = false;
            txtGuid2.Text = "00000";
            txtGuid4.Text = "0000";
            cameraIpToText(txtGuid6, txtCameraIPA.Text);
        }

        private void rBtnGenetec_Checked(object sender, RoutedEventArgs e)
        {
            if (!InitWindow)
            {
                return;
            }
            cameraInfo.guid_type = 10;
            txtGuid1.IsReadOnly = false;
            txtGuid2.IsReadOnly = false;
            txtGuid2.Text = Settings.Default.GENETEC_GUID2;
            txtGuid4.Text = Settings.Default.GENETEC_GUID4;
            // Uses the MAC stored by the last successful Connect. Before that it holds whatever
            // initialize() set.
            string mac = cameraInfo.mac_Address;
            txtGuid6.Text = mac;
            txtIpInput.Text = mac;
        }

        private void cameraIpToText(TextBox tbk, string ipa)
        {
            byte[] ip = new byte[4];
            if (Utility.Instance.ipV4AddressCheck(ipa, false)
                && ParseAddress.Instance.ipAddressGet(ipa, ref ip))
            {
                string tmp = string.Empty;
                for (int i = 0; i < 4; i++)
                {
                    // The "d3" format pads with leading zeros, so every result is exactly 12
                    // digits.
                    tmp += string.Format("{0:d3}", ip[i]);
                }
                tbk.Text = tmp;
            }
            else
            {
                tbk.Text = string.Empty;
            }
        }

        private void cameraMacToGuid6(string mac)
        {
            string[] macAdr = new string[6];
            try
            {
                // The value comes from cameraInfo.mac_Address. The six parts returned by
                // ParseAddress are joined without separators.
                if (ParseAddress.Instance.macAddressGet(cameraInfo.mac_Address, ref macAdr))
                {
                    txtGuid6.Text = macAdr[0]
                        + macAdr[1]
                        + macAdr[2]
                        + macAdr[3]
                        + macAdr[4]
                        + macAdr[5];
                }
                else
                {
                    txtGuid6.Text = string.Empty;
                }
            }
            catch
            {
                // Any exception from parsing clears the field instead of propagating.
                txtGuid6.Text = string.Empty;
            }
        }

        #endregion

        private void cbxBestShot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!InitWindow)
            {
                return;
            }
        }

        private void cbxStreamSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            // Copies the user-editable txtIpInput value into the last GUID part.
            txtGuid6.Text = txtIpInput.Text;
        }
    }
}
