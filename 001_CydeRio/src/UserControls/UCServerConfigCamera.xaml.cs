/*
 * Turns two button clicks into bubbling routed events that an ancestor handles to edit camera or
 * alarm-mail settings, and shows or hides the alarm-mail button from a pair of radio buttons. The
 * radio handlers act only once the constructor has finished loading the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.UserControls
{
    /// <summary>
    /// UCServerConfigCamera.xaml 의 상호 작용 논리
    /// </summary>
    public partial class UCServerConfigCamera : UserControl
    {
        /// <summary>
        /// Bubble routing lets any ancestor element handle this event without holding a reference
        /// to the control.
        /// </summary>
        public static readonly RoutedEvent CameraEditEvent = EventManager.RegisterRoutedEvent("CameraEdit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerConfigCamera));
        // 알람 메일 관련
        public static readonly RoutedEvent AlarmMailEditEvent = EventManager.RegisterRoutedEvent("AlarmMailEdit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerConfigCamera));
        /// <summary>
        /// Stays false while InitializeComponent runs, so Checked events raised by the XAML's
        /// initial radio state are ignored.
        /// </summary>
        private bool InitWindow = false;
        public bool Ssl = false;

        public UCServerConfigCamera()
        {
            InitializeComponent();
            InitWindow = true;
        }

        /// <summary>
        /// Wrapper so handlers can be attached with += or in XAML.
        /// </summary>
        public event RoutedEventHandler CameraEdit
        {
            add { AddHandler(CameraEditEvent, value); }
            remove { RemoveHandler(CameraEditEvent, value); }
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs s = new RoutedEventArgs(UCServerConfigCamera.CameraEditEvent);
            RaiseEvent(s);
        }

        public event RoutedEventHandler AlarmMailEdit
        {
            add { AddHandler(AlarmMailEditEvent, value); }
            remove { RemoveHandler(AlarmMailEditEvent, value); }
        }

        private void btnAlarmMail_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs s = new RoutedEventArgs(UCServerConfigCamera.AlarmMailEditEvent);
            RaiseEvent(s);
        }

        private void RadioMailEnable_Checked(object sender, RoutedEventArgs e)
        {
            if ((RadioMailEnable?.IsChecked == true) && (InitWindow == true))
            {
                btnAlarmMail.Visibility = Visibility.Visible;
            }
        }
        private void RadioMailDisable_Checked(object sender, RoutedEventArgs e)
        {
            if ((RadioMailDisable?.IsChecked == true) && (InitWindow == true))
            {
                // Hidden keeps the button's layout space, so neighbouring controls don't shift.
                btnAlarmMail.Visibility = Visibility.Hidden;
            }
        }
    }
}
