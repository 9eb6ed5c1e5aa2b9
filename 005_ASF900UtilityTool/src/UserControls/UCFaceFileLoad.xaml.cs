using System.Windows;
using System.Windows.Controls;

namespace ASF900UtilityTool.UserControls
{
    /// <summary>
    /// ファイル出力・取込ボタン
    /// </summary>
    public partial class UCFaceFileLoad : UserControl
    {
        /// <summary>
        /// Both events bubble, so a containing window can handle ExportClick or ImportClick. It
        /// needs no reference to this control.
        /// </summary>
        public static readonly RoutedEvent ExportClickEvent = EventManager.RegisterRoutedEvent("ExportClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCFaceFileLoad));
        public static readonly RoutedEvent ImportClickEvent = EventManager.RegisterRoutedEvent("ImportClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCFaceFileLoad));

        public UCFaceFileLoad()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 出力ボタン押下時イベント
        /// </summary>
        public event RoutedEventHandler ExportClick
        {
            add { this.AddHandler(ExportClickEvent, value); }
            remove { this.RemoveHandler(ExportClickEvent, value); }
        }

        /// <summary>
        /// 取込ボタン押下時イベント
        /// </summary>
        public event RoutedEventHandler ImportClick
        {
            add { this.AddHandler(ImportClickEvent, value); }
            remove { this.RemoveHandler(ImportClickEvent, value); }
        }

        private void ExportButton_Click(object sender, RoutedEventArgs e)
        {
            // The new event starts at this control, so its source is the control itself rather
            // than the inner button.
            RaiseEvent(new RoutedEventArgs(ExportClickEvent));
        }

        private void ImportButton_Click(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(ImportClickEvent));
        }
    }
}
