using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Media;

namespace WellaNor
{
    /// <summary>
    /// サーバーツリーのノード（ブローカー／FMノード）
    /// </summary>
    public class TreeSource : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string _nodeType;
        private string _ipAddr;
        private string _ipPort;
        private string _serverName;
        private int _dataId;
        private int _status;
        private bool _isExpanded;
        private Brush _textColor;

        /// <summary>
        /// 種別 "0":ブローカー、"1":FMノード
        /// </summary>
        public string NodeType
        {
            get { return _nodeType; }
            set { _nodeType = value; OnPropertyChanged("NodeType"); }
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IPAddr
        {
            get { return _ipAddr; }
            set { _ipAddr = value; OnPropertyChanged("IPAddr"); OnPropertyChanged("ServerName"); }
        }

        /// <summary>
        /// IPポート
        /// </summary>
        public string IPPort
        {
            get { return _ipPort; }
            set { _ipPort = value; OnPropertyChanged("IPPort"); }
        }

        /// <summary>
        /// 装置名（名前が無い場合は IPアドレス：受信状態ウィンドウのツリーに表示する）
        /// </summary>
        public string ServerName
        {
            get { return string.IsNullOrEmpty(_serverName) ? _ipAddr : _serverName; }
            set { _serverName = value; OnPropertyChanged("ServerName"); }
        }

        /// <summary>
        /// DATA ID
        /// </summary>
        public int DataId
        {
            get { return _dataId; }
            set { _dataId = value; OnPropertyChanged("DataId"); }
        }

        /// <summary>
        /// 状態（ClsConst.STS_xxx）
        /// </summary>
        public int Status
        {
            get { return _status; }
            set { _status = value; OnPropertyChanged("Status"); }
        }

        /// <summary>
        /// 展開状態
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; OnPropertyChanged("IsExpanded"); }
        }

        /// <summary>
        /// 表示色
        /// </summary>
        public Brush TextColor
        {
            get { return _textColor; }
            set { _textColor = value; OnPropertyChanged("TextColor"); }
        }

        /// <summary>
        /// 親ノード（ルートは null）
        /// </summary>
        public TreeSource Parent { get; set; }

        /// <summary>
        /// 子ノード（最初の Add で作成）
        /// </summary>
        public ObservableCollection<TreeSource> Children { get; private set; }

        /// <summary>
        /// 子ノードを追加する
        /// </summary>
        public void Add(TreeSource child)
        {
            if (Children == null)
            {
                Children = new ObservableCollection<TreeSource>();
                OnPropertyChanged("Children");
            }
            child.Parent = this;
            Children.Add(child);
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
