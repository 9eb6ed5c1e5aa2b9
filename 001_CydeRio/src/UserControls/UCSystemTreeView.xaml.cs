/*
 * Turns tree selection changes and clicks on the add, delete and refresh buttons into four
 * bubbling routed events. A parent element can then react without reaching into the control's
 * children. Each handler here only raises its event, with no payload, and leaves all other work,
 * such as changing or reloading the tree, to the parent's handlers.
 */
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.UserControls
{
    /// <summary>
    /// UCSystemTreeView.xaml の相互作用ロジック
    /// </summary>
    public partial class UCSystemTreeView : UserControl
    {
        /// <summary>
        /// Bubble routing lets any ancestor element handle these events as well as subscribers to
        /// the CLR event wrappers below.
        /// </summary>
        public static readonly RoutedEvent TreeViewSelectEvent = EventManager.RegisterRoutedEvent("TreeViewSelect", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCSystemTreeView));
        public static readonly RoutedEvent TreeViewAddEvent = EventManager.RegisterRoutedEvent("TreeViewAdd", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCSystemTreeView));
        public static readonly RoutedEvent TreeViewDeleteEvent = EventManager.RegisterRoutedEvent("TreeViewDelete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCSystemTreeView));
        public static readonly RoutedEvent TreeViewUpdateEvent = EventManager.RegisterRoutedEvent("TreeViewUpdate", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCSystemTreeView));

        /// <summary>
        /// ツリー選択イベント
        /// </summary>
        public event RoutedEventHandler TreeViewSelect
        {
            add { this.AddHandler(TreeViewSelectEvent, value); }
            remove { this.RemoveHandler(TreeViewSelectEvent, value); }
        }

        /// <summary>
        /// 追加ボタン押下時イベント
        /// </summary>
        public event RoutedEventHandler TreeViewAdd
        {
            add { this.AddHandler(TreeViewAddEvent, value); }
            remove { this.RemoveHandler(TreeViewAddEvent, value); }
        }

        /// <summary>
        /// 削除ボタン押下時イベント
        /// </summary>
        public event RoutedEventHandler TreeViewDelete
        {
            add { this.AddHandler(TreeViewDeleteEvent, value); }
            remove { this.RemoveHandler(TreeViewDeleteEvent, value); }
        }

        /// <summary>
        /// 更新ボタン押下時イベント
        /// </summary>
        public event RoutedEventHandler TreeViewUpdate
        {
            add { this.AddHandler(TreeViewUpdateEvent, value); }
            remove { this.RemoveHandler(TreeViewUpdateEvent, value); }
        }

        /// <summary>
        /// These header texts are read from the resource strings once, when each instance is
        /// constructed.
        /// </summary>
        private string brokerHeader = Properties.Resources.msg0300;
        private string facematchHeader = Properties.Resources.msg0301;
        private string cameraHeader = Properties.Resources.msg0302;
        private string noCameraHeader = Properties.Resources.msg0303;
        private string terminalHeader = Properties.Resources.msg0304;
        private string clientHeader = Properties.Resources.msg0305;

        public UCSystemTreeView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// ツリーの選択アイテムが変更されるときに呼ばれるイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeSystemView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The raised event carries no item, so handlers need to read the selection from the
            // tree itself.
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(TreeViewSelectEvent);
            RaiseEvent(routedEventArgs);
        }

        /// <summary>
        /// 設定追加
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(TreeViewAddEvent);
            RaiseEvent(routedEventArgs);
        }

        /// <summary>
        /// 設定削除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(TreeViewDeleteEvent);
            RaiseEvent(routedEventArgs);
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Like Add and Delete, Refresh only signals the parent; any reload happens in that
            // parent's handler.
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(TreeViewUpdateEvent);
            RaiseEvent(routedEventArgs);
        }
    }
}
