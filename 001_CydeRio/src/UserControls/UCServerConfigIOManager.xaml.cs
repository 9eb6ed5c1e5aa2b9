/*
 * Exposes two bubbling routed events, IOManagerEdit and IOManagerDelete, each raised by its own
 * button's click handler, so an ancestor element does the actual editing or deletion. Nothing is
 * confirmed or changed here; the control only signals which action was requested.
 */
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.UserControls 
{
    /// <summary>
    /// UCServerConfigIOManager.xaml の相互作用ロジック
    /// </summary>
    public partial class UCServerConfigIOManager : UserControl
    {
        public static readonly RoutedEvent IOManagerEditEvent = EventManager.RegisterRoutedEvent("IOManagerEdit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerConfigIOManager));
        public event RoutedEventHandler IOManagerEdit
        {
            add { this.AddHandler(IOManagerEditEvent, value); }
            remove { this.RemoveHandler(IOManagerEditEvent, value); }
        }

        /// <summary>
        /// Delete is a separate event rather than a flag on the edit event, so handlers tell the
        /// two actions apart by which routed event they subscribed to, since the args carry no
        /// other data.
        /// </summary>
        public static readonly RoutedEvent IOManagerDeleteEvent = EventManager.RegisterRoutedEvent("IOManagerDelete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerConfigIOManager));
        public event RoutedEventHandler IOManagerDelete
        {
            add { this.AddHandler(IOManagerDeleteEvent, value); }
            remove { this.RemoveHandler(IOManagerDeleteEvent, value); }
        }

        public UCServerConfigIOManager()
        {
            InitializeComponent();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs p_evtArgs = new RoutedEventArgs(IOManagerEditEvent);
            RaiseEvent(p_evtArgs);
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            // The event is raised at once with no confirmation step in this control, so any prompt
            // before deleting has to come from the handler.
            RoutedEventArgs p_evtArgs = new RoutedEventArgs(IOManagerDeleteEvent);
            RaiseEvent(p_evtArgs);
        }

    }
}
