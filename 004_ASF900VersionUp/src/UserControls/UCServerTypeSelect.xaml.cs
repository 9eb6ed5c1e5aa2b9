/*
 * Lets the user pick the master or face-match server with two radio buttons, keeping the choice in
 * the static MainWindow.bMasterMode. The constructor checks the button that matches the current
 * flag. Each Checked handler rewrites the flag and raises a bubbling routed event, MasterChecked
 * or MasterUnchecked, so parent elements can react to the switch.
 */
using System.Windows;
using System.Windows.Controls;

namespace ASF900VersionUp.UserControls
{
    /// <summary>
    /// UCServerTypeSelect.xaml の相互作用ロジック
    /// </summary>
    public partial class UCServerTypeSelect : UserControl
    {
        //ラジオボタンコントロールをチェックした時に発行するイベント
        public static readonly RoutedEvent MasterCheckedEvent =
        EventManager.RegisterRoutedEvent(
           "MasterChecked", RoutingStrategy.Bubble,
           typeof(RoutedEventHandler), typeof(UCServerTypeSelect));

        /// <summary>
        /// Wraps the routed event so handlers can be attached with ordinary event syntax; the
        /// bubbling strategy lets ancestors of this control handle it too.
        /// </summary>
        public event RoutedEventHandler MasterChecked
        {
          add { this.AddHandler(MasterCheckedEvent, value); }
          remove { this.RemoveHandler(MasterCheckedEvent, value); }
        }

        //ラジオボタンコントロールのチェックを外した時に発行するイベント.
        public static readonly RoutedEvent MasterUncheckedEvent =
        EventManager.RegisterRoutedEvent(
           "MasterUnchecked", RoutingStrategy.Bubble,
           typeof(RoutedEventHandler), typeof(UCServerTypeSelect));


        public event RoutedEventHandler MasterUnchecked
        {
          add { this.AddHandler(MasterUncheckedEvent, value); }
           remove { this.RemoveHandler(MasterUncheckedEvent, value); }
        }

        public UCServerTypeSelect()
        {
            InitializeComponent();
            //前回登録時または、マスター側から起動時はマスターチェック
            if(MainWindow.bMasterMode)
            {
                // Both buttons are set explicitly so the selection shown matches the flag kept
                // from the previous choice.
                rbtnMaster.IsChecked = true;
                rbtnFaceMatch.IsChecked = false;
            }
            else
            {//顔認証サーバ
                rbtnMaster.IsChecked = false;
                rbtnFaceMatch.IsChecked = true;
            }
        }

        #region ラジオボタン処理
        /// <summary>
        /// マスター側の時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnMaster_Checked(object sender, RoutedEventArgs e)
        {
            //マスターモードに設定
            MainWindow.bMasterMode = true;
            //イベントを発生させ、親に通知する
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(MasterCheckedEvent);
            // The flag is set before raising, so MasterChecked handlers already read true from
            // MainWindow.bMasterMode.
            this.RaiseEvent(routedEventArgs);
        }

        private void rbtnFaceMatch_Checked(object sender, RoutedEventArgs e)
        {
            //マスターモードを解除
            MainWindow.bMasterMode = false;
            //イベントを発生させ、親に通知する
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(MasterUncheckedEvent);
            // Likewise, MasterUnchecked handlers already see MainWindow.bMasterMode as false when
            // this event arrives.
            this.RaiseEvent(routedEventArgs);
        }
        #endregion

    }
}
