using System.Collections.Generic;
using System.Windows;

namespace WellaNor
{
    /// <summary>
    /// FaceServerEdit.xaml の相互作用ロジック
    /// 監視サーバーの追加・編集（ノード種別、IPアドレス、ポート）
    /// </summary>
    public partial class FaceServerEdit : Window
    {
        /// <summary>
        /// 編集モード
        /// </summary>
        public enum E_Mode
        {
            Add,
            Edit
        }

        private E_Mode _mode;

        // 登録済みサーバー一覧（重複チェック用）
        private Dictionary<string, ServerControl> _dicServerList;

        // 編集中サーバーの DATA ID（追加時は "-1"）
        private string _dataId;

        /// <summary>
        /// 種別 "0":ブローカー、"1":FMノード
        /// </summary>
        public string NodeType
        {
            get { return (RbFMNode.IsChecked == true) ? ClsConst.NODETYPE_FMNODE : ClsConst.NODETYPE_BROKER; }
            set
            {
                RbFMNode.IsChecked = (value == ClsConst.NODETYPE_FMNODE);
                RbBroker.IsChecked = (value != ClsConst.NODETYPE_FMNODE);
            }
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IPAddr
        {
            get { return TxtIPAddr.Text; }
            set { TxtIPAddr.Text = value; }
        }

        /// <summary>
        /// IPポート
        /// </summary>
        public string IPPort
        {
            get { return TxtIPPort.Text; }
            set { TxtIPPort.Text = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mode">追加／編集</param>
        /// <param name="isSelectServerNode">ツリーでノードを選択中（FMノードを追加できる）</param>
        /// <param name="dicServerList">登録済みサーバー一覧</param>
        /// <param name="dataId">編集中サーバーの DATA ID</param>
        public FaceServerEdit(E_Mode mode, bool isSelectServerNode, Dictionary<string, ServerControl> dicServerList, string dataId)
        {
            InitializeComponent();

            _mode = mode;
            _dicServerList = dicServerList;
            _dataId = dataId;

            Title = LangCtl.GetText("msg0101");
            LblNodeType.Content = LangCtl.GetText("msg0102");
            RbBroker.Content = LangCtl.GetText("msg0136");
            RbFMNode.Content = LangCtl.GetText("msg0137");
            LblIPAddr.Content = LangCtl.GetText("msg0105");
            LblIPPort.Content = LangCtl.GetText("msg0108");
            BtnOK.Content = LangCtl.GetText("msg0113");
            BtnCancel.Content = LangCtl.GetText("msg0005");

            // 編集時は種別を変更しない。FMノードは親を選択中のときだけ追加できる
            if (_mode == E_Mode.Edit)
            {
                RbBroker.IsEnabled = false;
                RbFMNode.IsEnabled = false;
            }
            else if (!isSelectServerNode)
            {
                RbFMNode.IsEnabled = false;
            }
        }

        /// <summary>
        /// OKボタン
        /// </summary>
        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            string ipAddr = TxtIPAddr.Text.Trim();
            if (!Utils.ipV4AddressCheck(ref ipAddr))
            {
                MessageBox.Show(LangCtl.GetText("mbx0002"), "", MessageBoxButton.OK, MessageBoxImage.Stop);
                return;
            }

            // 同じアドレス・ポートのサーバー（編集中のもの以外）は登録しない
            foreach (KeyValuePair<string, ServerControl> pair in _dicServerList)
            {
                if (pair.Key != _dataId && pair.Value.IPAddr == ipAddr
                    && Utils.GetInt(pair.Value.IPPort, 0) == Utils.GetInt(TxtIPPort.Text.Trim(), 0))
                {
                    MessageBox.Show(string.Format(LangCtl.GetText("mbx0006"), ipAddr), "", MessageBoxButton.OK, MessageBoxImage.Stop);
                    return;
                }
            }

            TxtIPAddr.Text = ipAddr;
            TxtIPPort.Text = TxtIPPort.Text.Trim();
            DialogResult = true;
        }
    }
}
