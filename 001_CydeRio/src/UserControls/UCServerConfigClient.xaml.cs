/*
 * Forwards the edit button's click as a bubbling ClientEdit routed event, so the response is
 * handled by an ancestor element rather than here.
 */
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.UserControls 
{
    /// <summary>
    /// UCServerConfigClient.xaml の相互作用ロジック
    /// </summary>
    public partial class UCServerConfigClient : UserControl
    {
        public static readonly RoutedEvent ClientEditEvent = EventManager.RegisterRoutedEvent("ClientEdit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerConfigClient));
        public event RoutedEventHandler ClientEdit
        {
            add { this.AddHandler(ClientEditEvent, value); }
            remove { this.RemoveHandler(ClientEditEvent, value); }
        }

        public UCServerConfigClient()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The incoming Click is not marked handled, so it keeps bubbling, and ancestors receive
        /// both Click and ClientEdit.
        /// </summary>
        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs p_evtArgs = new RoutedEventArgs(ClientEditEvent);
            RaiseEvent(p_evtArgs);

        }
    }
}
