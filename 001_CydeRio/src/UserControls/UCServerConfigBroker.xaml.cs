/*
 * Turns button clicks into bubbling routed events, so ancestor elements can react to broker edit,
 * node list and camera list requests without holding a reference to this control. The two list
 * buttons act as a pair of tabs. Each one shows its own list, hides the other and swaps the orange
 * and gray button backgrounds before raising its event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CydeRio.UserControls 
{
    /// <summary>
    /// UCServerConfigBroker.xaml の相互作用ロジック
    /// </summary>
    public partial class UCServerConfigBroker : UserControl
    {
        /// <summary>
        /// Registered with Bubble routing, so once raised here the event climbs the element tree
        /// and any ancestor can catch it, for example with AddHandler on a containing panel.
        /// </summary>
        public static readonly RoutedEvent BrokerEditEvent = EventManager.RegisterRoutedEvent("BrokerEdit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerConfigBroker));
        public event RoutedEventHandler BrokerEdit
        {
            add { this.AddHandler(BrokerEditEvent, value); }
            remove { this.RemoveHandler(BrokerEditEvent, value); }
        }

        public static readonly RoutedEvent BrokerNodeListEvent = EventManager.RegisterRoutedEvent("BrokerNodeList", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerConfigBroker));
        public event RoutedEventHandler BrokerNodeList
        {
            add { this.AddHandler(BrokerNodeListEvent, value); }
            remove { this.RemoveHandler(BrokerNodeListEvent, value); }
        }

        public static readonly RoutedEvent BrokerCameraListEvent = EventManager.RegisterRoutedEvent("BrokerCameraList", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerConfigBroker));
        public event RoutedEventHandler BrokerCameraList
        {
            add { this.AddHandler(BrokerCameraListEvent, value); }
            remove { this.RemoveHandler(BrokerCameraListEvent, value); }
        }

        public UCServerConfigBroker()
        {
            InitializeComponent();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // The args carry only the event's identity, and RaiseEvent sets this control as their
            // Source.
            RoutedEventArgs p_evtArgs = new RoutedEventArgs(BrokerEditEvent);
            RaiseEvent(p_evtArgs);

        }

        private void btnNodeList_Click(object sender, RoutedEventArgs e)
        {
            // Hidden rather than Collapsed keeps the hidden list's layout space, so switching
            // lists does not resize the control.
            LViewNodeList.Visibility = Visibility.Visible;
            LViewCameraList.Visibility = Visibility.Hidden;
            // Opaque orange marks the selected list button and gray (0xAA on each channel) marks
            // the other; the camera handler sets the reverse pair.
            btnNodeList.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0x80, 0x00));
            btnCameraList.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0xAA, 0xAA, 0xAA));

            RoutedEventArgs p_evtArgs = new RoutedEventArgs(BrokerNodeListEvent);
            RaiseEvent(p_evtArgs);
        }

        private void btnCameraList_Click(object sender, RoutedEventArgs e)
        {
            LViewNodeList.Visibility = Visibility.Hidden;
            LViewCameraList.Visibility = Visibility.Visible;
            btnNodeList.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0xAA, 0xAA, 0xAA));
            btnCameraList.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF, 0xFF, 0x80, 0x00));


            // Handlers run during RaiseEvent, after the lists and colors have switched, so they
            // already see the camera list showing.
            RoutedEventArgs p_evtArgs = new RoutedEventArgs(BrokerCameraListEvent);
            RaiseEvent(p_evtArgs);
        }
    }
}
