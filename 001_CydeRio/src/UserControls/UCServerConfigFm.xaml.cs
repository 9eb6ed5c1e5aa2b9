/*
 * Converts a click on the edit button into a bubbling FaceMatchEdit routed event and leaves the
 * response to whichever ancestor element handles it.
 */
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.UserControls 
{
    /// <summary>
    /// UCServerConfigFm.xaml の相互作用ロジック
    /// </summary>
    public partial class UCServerConfigFm : UserControl
    {
         /// <summary>
         /// The event is registered with this control type as owner, so only listeners for
         /// FaceMatchEditEvent receive it, not those for the other config controls' edit events.
         /// </summary>
         public static readonly RoutedEvent FaceMatchEditEvent = EventManager.RegisterRoutedEvent("FaceMatchEdit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerConfigFm));
        public event RoutedEventHandler FaceMatchEdit
        {
            add { this.AddHandler(FaceMatchEditEvent, value); }
            remove { this.RemoveHandler(FaceMatchEditEvent, value); }
        }

        public UCServerConfigFm()
        {
            InitializeComponent();
        }

        private void btnEdit_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs p_evtArgs = new RoutedEventArgs(FaceMatchEditEvent);
            RaiseEvent(p_evtArgs);
        }


    }
}
