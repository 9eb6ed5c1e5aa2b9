using System.Windows;
using System.Windows.Controls;

namespace ASF900UtilityTool.UserControls
{
    /// <summary>
    /// サーバIPアドレス入力（ブローカ経由／直接指定）と読込ボタン
    /// </summary>
    public partial class UCServerSelect : UserControl
    {
        /// <summary>
        /// All three events bubble from this control. A parent can react to the load button and to
        /// both broker checkbox transitions with one handler each.
        /// </summary>
        public static readonly RoutedEvent LoadClickEvent = EventManager.RegisterRoutedEvent("LoadClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerSelect));
        public static readonly RoutedEvent BrokerCheckedEvent = EventManager.RegisterRoutedEvent("BrokerChecked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerSelect));
        public static readonly RoutedEvent BrokerUncheckedEvent = EventManager.RegisterRoutedEvent("BrokerUnchecked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerSelect));

        public UCServerSelect()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 読込ボタン押下時イベント
        /// </summary>
        public event RoutedEventHandler LoadClick
        {
            add { this.AddHandler(LoadClickEvent, value); }
            remove { this.RemoveHandler(LoadClickEvent, value); }
        }

        /// <summary>
        /// ブローカ指定チェック時イベント
        /// </summary>
        public event RoutedEventHandler BrokerChecked
        {
            add { this.AddHandler(BrokerCheckedEvent, value); }
            remove { this.RemoveHandler(BrokerCheckedEvent, value); }
        }

        /// <summary>
        /// ブローカ指定チェック解除時イベント
        /// </summary>
        public event RoutedEventHandler BrokerUnchecked
        {
            add { this.AddHandler(BrokerUncheckedEvent, value); }
            remove { this.RemoveHandler(BrokerUncheckedEvent, value); }
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(LoadClickEvent));
        }

        /// <summary>
        /// Checked and Unchecked are forwarded as separate events. A parent sees both directions,
        /// because the checkbox's own events do not leave this control.
        /// </summary>
        private void cbBrokerServerType_Checked(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(BrokerCheckedEvent));
        }

        private void cbBrokerServerType_Unchecked(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(BrokerUncheckedEvent));
        }
    }
}
