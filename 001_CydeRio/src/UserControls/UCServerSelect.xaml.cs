/*
 * Lets the user pick a server from a combo box, where index 0 is reserved for typing a new
 * address. Selection changes, the connect button and two radio buttons become bubbling routed
 * events for a parent element. The last selected index is remembered, so that ConnectServer is
 * raised on a selection change only when it moves to a different entry. None of the events carries
 * data beyond its identity.
 */
using CydeRio.SubWindows;
using Npgsql;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.UserControls
{
    /// <summary>
    /// UCServerSelect.xaml の相互作用ロジック
    /// </summary>
    public partial class UCServerSelect : UserControl
    {
        public static readonly RoutedEvent ConnectServerEvent = EventManager.RegisterRoutedEvent("ConnectServer", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerSelect));
        public static readonly RoutedEvent RadioBrkCheckEvent = EventManager.RegisterRoutedEvent("RadioBrkCheck", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerSelect));
        public static readonly RoutedEvent RadioFmCheckEvent = EventManager.RegisterRoutedEvent("RadioFmCheck", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCServerSelect));

        /// <summary>
        /// Stays -1 until InitializeComponent returns, so selection changes raised while the markup
        /// loads are ignored.
        /// </summary>
        private int _initEnd = -1;
        /// <summary>
        /// Starts at 1, so a first selection of index 1 raises no ConnectServer event.
        /// </summary>
        private int _idxServer = 1;     // サーバー選択ボックスの前回の選択位置

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UCServerSelect()
        {
            this.InitializeComponent();

            _initEnd = 0;
        }

        /// <summary>
        /// サーバー接続ボタン押下時イベント
        /// </summary>
        public event RoutedEventHandler ConnectServer
        {
            add { this.AddHandler(ConnectServerEvent, value); }
            remove { this.RemoveHandler(ConnectServerEvent, value); }
        }

        /// <summary>
        /// ブローカーラジオボタン選択イベント
        /// </summary>
        public event RoutedEventHandler RadioBrkCheck
        {
            add { this.AddHandler(RadioBrkCheckEvent, value); }
            remove { this.RemoveHandler(RadioBrkCheckEvent, value); }
        }

        /// <summary>
        /// 認証サーバーラジオボタン選択イベント
        /// </summary>
        public event RoutedEventHandler RadioFmCheck
        {
            add { this.AddHandler(RadioFmCheckEvent, value); }
            remove { this.RemoveHandler(RadioFmCheckEvent, value); }
        }

        /// <summary>
        /// 接続ボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ucbtnConnect_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(ConnectServerEvent);
            RaiseEvent(routedEventArgs);
        }

        /// <summary>
        /// サーバー選択が変更されたときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbxServerSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int _idc = cbxServerSel.SelectedIndex;
            if ((_idc == -1) || (_initEnd == -1)) return;
            // Index 0 opens a modal ManualInput dialog; an empty result clears the selection,
            // which re-enters this handler and returns at the -1 check.
            if (_idc == 0)      // 手動入力
            {
                _idxServer = _idc;

                ManualInput manualInput = new ManualInput();
                manualInput.ShowDialog();
                string _ipa = manualInput._inputData;
                if (_ipa == string.Empty)
                {
                    cbxServerSel.SelectedIndex = -1;
                }
                else
                {
                    // Selecting the appended address re-enters this handler, and because
                    // _idxServer is now 0 that call raises ConnectServer. Example: with items
                    // manual, A and B, typing C adds index 3, and selecting it raises the event
                    // and stores 3.
                    cbxServerSel.Items.Add(_ipa);
                    cbxServerSel.SelectedIndex = cbxServerSelItemGetFromName(_ipa);
                }

            }
            else
            {
                Console.WriteLine("idx=" + _idxServer.ToString() + "-->" + _idc.ToString());
                // Re-choosing the recorded entry does not reconnect.
                if (_idc != _idxServer)
                {
                    // 接続サーバーを変えると、拠点情報を再取得する
                    // 拠点情報を再取得
                    RoutedEventArgs routedEventArgs = new RoutedEventArgs(ConnectServerEvent);
                    RaiseEvent(routedEventArgs);
                }
                _idxServer = _idc;
            }
        }

        /// <summary>
        /// 指定のサーバー名に対応するインデックスを取得
        /// </summary>
        /// <param name="ipa"></param>
        /// <returns></returns>
        private int cbxServerSelItemGetFromName(string ipa)
        {
            int _idx = -1;
            if (ipa != string.Empty)
            {
                int _idn = 0;

                // Each item is cast to string, so a non-string item throws InvalidCastException.
                // The first match wins, so typing an address already listed adds a duplicate but
                // selects the earlier entry.
                foreach (string _item in cbxServerSel.Items)
                {
                    if (ipa == _item)
                    {
                        _idx = _idn;
                        break;
                    }
                    _idn++;
                }
            }

            return (_idx);
        }

        /// <summary>
        /// ブローカーを選択
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnBroker_Checked(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(RadioBrkCheckEvent);
            RaiseEvent(routedEventArgs);
        }

        /// <summary>
        /// 認証サーバーを選択
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbtnFaceMatch_Checked(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(RadioFmCheckEvent);
            RaiseEvent(routedEventArgs);
        }
    }
}
