/*
 * Window that lists detected errors, newest first, bound through DataContext to an
 * ObservableCollection that AddBadServer fills. Texts come from LangCtl when the window is built.
 * The window opens in the bottom-right corner of the work area, can be dragged by its title, and
 * shows the selected row's detail in the guide text area.
 */
using System.Windows;
using System.Windows.Controls;



namespace WellaNor
{
    /// <summary>
    /// WarningWindow.xaml の相互動作ロジック
    /// </summary>
    public partial class WarningWindow : Window
    {
        /// <summary>
        /// The list is the window's own data; the only way to add rows from outside is
        /// AddBadServer.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ServerInfoIndication> badServers;
        public WarningWindow()
        {
            // InitializeComponent must run before SetupLang, because the named controls exist only
            // after the XAML is loaded.
            InitializeComponent();
            SetupLang();

            //画面右下に表示する処理
            double top  = 0;
            double left = 0;
            // WorkArea leaves out the taskbar, and Width and Height come from the XAML. For
            // example, a 1920-wide work area and a 400-wide window give Left = 1520.
            left = System.Windows.SystemParameters.WorkArea.Width  - this.Width;
            top  = System.Windows.SystemParameters.WorkArea.Height - this.Height;
            this.Left = left;
            this.Top  = top;

            badServers = new System.Collections.ObjectModel.ObservableCollection<ServerInfoIndication>();
            // Setting the collection as DataContext lets the XAML list box bind to it, so inserts
            // and removals appear without any manual refresh.
            this.DataContext = badServers;
        }

        /// <summary>
        /// 表示言語をセットする
        /// </summary>
        private void SetupLang()
        {
            // The title is the message text followed by a space and the version string from Utils.
            this.LblTitle.Content = LangCtl.GetText("msg2001") + " " + Utils.GetAppVersionString();
            this.LblGidemesText.Text = LangCtl.GetText("msg2003");
            this.BtnOK.Content    = LangCtl.GetText("msg2002");
        }

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Close destroys the window, so a caller that keeps a reference needs a new
            // WarningWindow to show it again.
            Close();
        }

        /// <summary>
        /// 異常データを新規追加する（リストボックスに追記）
        /// </summary>
        /// <param name="badDttm"></param>
        /// <param name="listInfo"></param>
        /// <param name="listDetail"></param>
        /// <param name="category"></param>
        public void AddBadServer(string badDttm, string listInfo, string listDetail, int category)
        {
            ServerInfoIndication serverInfoObj = new ServerInfoIndication
            {
                DetectDttm = badDttm,
                ListInfo   = listInfo,
                ListDetail = listDetail,
                Category   = category,
            };

            // Inserting at index 0 puts the newest error at the top.
            badServers.Insert(0, serverInfoObj);

            // The limit is 500 rows. The 501st insert removes the last, oldest row, so the count
            // stays at 500.
            if (badServers.Count > 500)
            {
                try
                {
                    badServers.RemoveAt(badServers.Count - 1);
                }
                catch { }
            }
        }


        /// <summary>
        /// 移動できるよう変更する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LblTitle_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left button is down, so the state is checked first,
                // and any remaining exception is swallowed.
                if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
            catch { }
        }

        /// <summary>
        /// 選択されたアイテムの詳細をガイドメッセージ欄に表示する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LbxBadServers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // SelectedItem is null when the selection is cleared, for example after the
                // selected row is removed, and the cast of null succeeds.
                ServerInfoIndication dataObj = (ServerInfoIndication)this.LbxBadServers.SelectedItem;
                if (dataObj != null)
                {
                    this.LblGidemesText.Text = dataObj.ListDetail;
                }
                else
                {
                    // With nothing selected, the guide text goes back to the default message set
                    // in SetupLang.
                    this.LblGidemesText.Text = LangCtl.GetText("msg2003");
                }
            }
            catch { }
        }
    }
}
