/*
 * Relays the edit button's click as a bubbling IOUnitEdit routed event so an ancestor element can
 * respond to the request.
 */
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.UserControls 
{
    /// <summary>
    /// UCServerConfigIOUnit.xaml の相互作用ロジック
    /// </summary>
    public partial class UCServerConfigIOUnit : UserControl 
    {
        public static readonly RoutedEvent IOUnitEditEvent = EventManager.RegisterRoutedEvent("IOUnitEdit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerConfigIOUnit));
        public event RoutedEventHandler IOUnitEdit
        {
            add { this.AddHandler(IOUnitEditEvent, value); }
            remove { this.RemoveHandler(IOUnitEditEvent, value); }
        }

        public UCServerConfigIOUnit()
        {
            InitializeComponent();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            // Because the event bubbles, one handler on a shared container can serve several of
            // these controls and tell them apart by the args' Source.
            RoutedEventArgs p_evtArgs = new RoutedEventArgs(IOUnitEditEvent);
            RaiseEvent(p_evtArgs);
        }
    }
}
