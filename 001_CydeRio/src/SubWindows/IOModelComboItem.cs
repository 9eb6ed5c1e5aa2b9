namespace CydeRio.SubWindows
{
    /// <summary>
    /// IOユニット登録画面のモデルコンボボックスアイテム
    /// </summary>
    public class IOModelComboItem
    {
        public int ID { get; private set; }
        /// <summary>表示文字列</summary>
        public string Name { get; private set; }
        /// <summary>モデル名（DB登録値）</summary>
        public string Model { get; private set; }
        /// <summary>入力ビット数</summary>
        public int MaxIn { get; private set; }
        /// <summary>出力ビット数</summary>
        public int MaxOut { get; private set; }
        /// <summary>既定ポート番号</summary>
        public int DefaultPort { get; private set; }

        /// <summary>
        /// All properties are set only by this constructor, so an item never changes after it is
        /// added to a combo box. MaxIn and MaxOut are bit counts, not highest bit indexes.
        /// </summary>
        public IOModelComboItem(int id, string name, string model, int maxIn, int maxOut, int defaultPort)
        {
            ID = id;
            Name = name;
            Model = model;
            MaxIn = maxIn;
            MaxOut = maxOut;
            DefaultPort = defaultPort;
        }
    }
}
