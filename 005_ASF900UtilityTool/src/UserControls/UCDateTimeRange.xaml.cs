using System.Windows;
using System.Windows.Controls;

namespace ASF900UtilityTool.UserControls
{
    /// <summary>
    /// 日時範囲（From/To、ローカル時刻 yyyy/MM/dd HH:mm）と読込・クリアボタン
    /// </summary>
    public partial class UCDateTimeRange : UserControl
    {
        /// <summary>
        /// Bubbling routed events let an ancestor handle LoadClick or ClearClick in XAML. The inner
        /// button's Click never leaves this control under those names.
        /// </summary>
        public static readonly RoutedEvent LoadClickEvent = EventManager.RegisterRoutedEvent("LoadClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCDateTimeRange));
        public static readonly RoutedEvent ClearClickEvent = EventManager.RegisterRoutedEvent("ClearClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCDateTimeRange));

        public UCDateTimeRange()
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
        /// クリアボタン押下時イベント
        /// </summary>
        public event RoutedEventHandler ClearClick
        {
            add { this.AddHandler(ClearClickEvent, value); }
            remove { this.RemoveHandler(ClearClickEvent, value); }
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            // The event is raised from this control, so handlers see it as the source rather than
            // btnLoad.
            RaiseEvent(new RoutedEventArgs(LoadClickEvent));
        }

        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(ClearClickEvent));
        }
    }
}
