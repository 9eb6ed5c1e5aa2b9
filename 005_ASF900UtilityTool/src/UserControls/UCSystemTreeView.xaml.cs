/*
 * Wraps a tree view with Load and Check buttons and turns their interactions into three bubbling
 * routed events: TreeViewSelect, TreeViewMake and TreeViewCheck. An enclosing element can handle
 * these by event name. Each handler raises a bare RoutedEventArgs, so listeners receive no
 * selected item or button data and must read whatever state they need from the control itself. The
 * four header strings are read from the resources when the control is created.
 */
using System.Windows;
using System.Windows.Controls;


namespace ASF900UtilityTool.UserControls
{
    /// <summary>
    /// UCSystemTreeView.xaml の相互作用ロジック
    /// </summary>
    public partial class UCSystemTreeView : UserControl
    {
        /// <summary>
        /// Read once per instance at construction, so they reflect the resource culture in effect
        /// at that moment and do not change afterwards.
        /// </summary>
        private string brokerHeader = Properties.Resources.msg0300;
        private string facematchHeader = Properties.Resources.msg0301;
        private string cameraHeader
 = Properties.Resources.msg0302;
        private string noCameraHeader = Properties.Resources.msg0303;


        /// <summary>
        /// TreeView選択のルーティンイベント
        /// </summary>
        public static readonly RoutedEvent TreeViewSelectEvent
            = EventManager.RegisterRoutedEvent("TreeViewSelect",RoutingStrategy.Bubble,typeof(RoutedEventHandler),typeof(UCSystemTreeView));

        /// <summary>
        /// TreeView選択のルーティンイベント
        /// </summary>
        public event RoutedEventHandler TreeViewSelect
        {
            // The CLR event is only a wrapper that stores handlers with the routed event system on
            // this element. Ancestors can instead attach to TreeViewSelectEvent directly, and they
            // receive it as it bubbles up.
            add { this.AddHandler(UCSystemTreeView.TreeViewSelectEvent, value); }
            remove { this.RemoveHandler(UCSystemTreeView.TreeViewSelectEvent, value); }
        }

        /// <summary>
        /// Tree作製のためのルーティンイベント
        /// </summary>
        public static readonly RoutedEvent TreeViewMakeEvent
            = EventManager.RegisterRoutedEvent("TreeViewMake",RoutingStrategy.Bubble,typeof(RoutedEventHandler),typeof(UCSystemTreeView));

        /// <summary>
        /// Tree作製のためのルーティンイベント
        /// </summary>
        public event RoutedEventHandler TreeViewMake
        {
            add { this.AddHandler(UCSystemTreeView.TreeViewMakeEvent, value); }
            remove { this.RemoveHandler(UCSystemTreeView.TreeViewMakeEvent, value); }
        }

        /// <summary>
        /// ツリーのチェックボタンのイベント
        /// </summary>
        public static readonly RoutedEvent TreeViewCheckEvent
            = EventManager.RegisterRoutedEvent("TreeViewCheck",RoutingStrategy.Bubble,typeof(RoutedEventHandler),typeof(UCSystemTreeView));

        /// <summary>
        /// ツリーのチェックボタンのイベント
        /// </summary>
        public event RoutedEventHandler TreeViewCheck
        {
            add { this.AddHandler(UCSystemTreeView.TreeViewCheckEvent, value); }
            remove { this.RemoveHandler(UCSystemTreeView.TreeViewCheckEvent, value); }
        }

        public UCSystemTreeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// TreeView上の選択が行われた時に呼び出される
        /// </summary>
        /// <remarks>
        /// なお、ここで呼び出しているのはルーティンイベントなので、
        /// 呼び出し先では"TreeViewSelect"で呼び出し可能となる。
        /// </remarks>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeSystemView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The old and new values carried by e are not forwarded. The routed event starts at
            // this control and bubbles up through its ancestors.
            RoutedEventArgs args = new RoutedEventArgs(UCSystemTreeView.TreeViewSelectEvent);
            RaiseEvent(args);
            return;
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            // Load button: signals TreeViewMake, leaving the actual building of the tree to
            // whoever handles the event.
            RoutedEventArgs args = new RoutedEventArgs(UCSystemTreeView.TreeViewMakeEvent);
            RaiseEvent(args);
            return;
        }

        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            // Check button: raises TreeViewCheck with no payload, the same way as the other two
            // handlers.
            RoutedEventArgs args = new RoutedEventArgs(UCSystemTreeView.TreeViewCheckEvent);
            RaiseEvent(args);
        }
    }
}
