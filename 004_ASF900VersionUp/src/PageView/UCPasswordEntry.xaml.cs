/*
 * Lets the user enter a code and pick a GPU, and decides when the Next button appears.
 * Construction lists the detected GPU devices. Picking a device parses its driver version and
 * records whether it meets GpuInfo.MUST_VERSION; OK validates the code, and editing the code
 * withdraws that approval. The selection, OK and text-change handlers each end in btnNextCheck,
 * which reads the shared selectOK and clickOK state to set the button's label and visibility. Next
 * then bubbles SelectToNext to the parent.
 */
using ASF900VersionUp.Properties;
using ASF900VersionUp.Utilities.SystemUnit;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace ASF900VersionUp.PageView
{
    /// <summary>
    /// コード入力・GPU確認画面
    /// </summary>
    public partial class UCPasswordEntry : UserControl
    {
        /// <summary>
        /// selectOK takes one of these values: no valid pick yet, driver new enough, driver too
        /// old, or no GPU found.
        /// </summary>
        private const int SELECT_NON = -1;
        private const int SELECT_OK = 0;
        private const int SELECT_NG = 1;
        private const int SELECT_CANNOT = 2;

        public static readonly RoutedEvent SelectToNextEvent = EventManager.RegisterRoutedEvent(
            "SelectToNext", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCPasswordEntry));

        public event RoutedEventHandler SelectToNext
        {
            add { AddHandler(SelectToNextEvent, value); }
            remove { RemoveHandler(SelectToNextEvent, value); }
        }

        private GpuInfo gpuInfo;

        public int driverStatus = SELECT_NON;
        /// <summary>
        /// Starts false, so a valid GPU selection alone does not show Next until a code is
        /// confirmed with OK.
        /// </summary>
        private bool clickOK = false;
        private int selectOK = SELECT_NON;

        public UCPasswordEntry()
        {
            InitializeComponent();
            // With no GPU found, the button is shown at once with the msg00027 label, so the page
            // does not wait on a selection.
            if (!gpuDeviceCheck())
            {
                btnNext.Content = Properties.Resources.msg00027;
                btnNext.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// GPUデバイスの一覧を取得して表示する
        /// </summary>
        private bool gpuDeviceCheck()
        {
            bool found = false;
            gpuInfo = new GpuInfo();
            gpuInfo.SetGpuInfo();

            int count = 0;
            foreach (GpuInfoData device in gpuInfo.GpuDevice)
            {
                count++;
                lboxGpu.Items.Add(device.DeviceName);
            }

            if (count == 0)
            {
                tbkReason.Text = Properties.Resources.msg00076;
                selectOK = SELECT_CANNOT;
            }
            else
            {
                found = true;
                // With exactly one device, it is selected automatically; this raises the list
                // box's SelectionChanged event, so the user does not have to click it.
                if (count == 1)
                {
                    lboxGpu.SelectedIndex = 0;
                }
            }
            return found;
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Text shorter than seven characters is rejected; the length test already covers the
            // empty-string test.
            if (txtPosCode.Text == "" || txtPosCode.Text.Length < 7)
            {
                MessageBox.Show(Properties.Resources.dmsg4204);
                return;
            }

            // Code page 932 is Shift-JIS, where full-width characters take two bytes, so byte and
            // character counts match only when every character is single-byte. For example,
            // "ABC1234" gives 7 bytes for 7 characters and passes, while "ＡBC1234" gives 8 bytes
            // for 7 characters and is rejected.
            Encoding sjis = Encoding.GetEncoding(932);
            int byteCount = sjis.GetByteCount(txtPosCode.Text);
            if (byteCount != txtPosCode.Text.Length)
            {
                MessageBox.Show(Properties.Resources.msg00073);
                return;
            }

            clickOK = true;
            btnNextCheck();
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs(SelectToNextEvent);
            RaiseEvent(args);
        }

        /// <summary>
        /// 次へボタンの表示状態を更新する
        /// </summary>
        private void btnNextCheck()
        {
            if (selectOK == SELECT_NG)
            {
                tbkReason.Text = Properties.Resources.msg00075;
                btnNext.Content = Properties.Resources.msg00027;
                btnNext.Visibility = Visibility.Visible;
            }
            else if (selectOK == SELECT_CANNOT)
            {
                btnNext.Visibility = Visibility.Visible;
            }
            else
            {
                btnNext.Content = Properties.Resources.msg00005;
                // Both a confirmed code and an accepted driver are needed here; an unselected list
                // (SELECT_NON) keeps Next hidden even after OK.
                if (clickOK && selectOK == SELECT_OK)
                {
                    btnNext.Visibility = Visibility.Visible;
                }
                else
                {
                    btnNext.Visibility = Visibility.Hidden;
                }
            }
        }

        private void txtPosCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any edit withdraws the earlier OK, so in the normal branch Next hides again until OK
            // is pressed for the new text.
            clickOK = false;
            btnNextCheck();
        }

        private void lboxGpu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int index = lboxGpu.SelectedIndex;
            if (index == -1)
            {
                return;
            }
            // List positions match GpuDevice indexes because gpuDeviceCheck adds the names in the
            // same order.
            if (gpuInfo.GpuDevice[index] == null)
            {
                return;
            }

            GpuInfoData device = gpuInfo.GpuDevice[index];
            int[] version = device.Version;
            // The number compared is the last digit of version[2] followed by version[3] as text.
            // For version 31.0.15.4601, "5" and "4601" give 54601. Version must have at least four
            // parts.
            string build = version[2].ToString();
            string lastDigit = build.Substring(build.Length - 1, 1);
            string driverText = lastDigit + version[3].ToString();
            int driverVersion = int.Parse(driverText);

            if (driverVersion < GpuInfo.MUST_VERSION)
            {
                selectOK = SELECT_NG;
            }
            else
            {
                selectOK = SELECT_OK;
            }
            btnNextCheck();
        }
    }
}
