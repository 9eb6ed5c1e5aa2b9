namespace CydeRio.SubWindows
{
    /// <summary>
    /// IOユニット登録画面のコンボボックスアイテム（カメラ・ビット位置・滞在時間）
    /// </summary>
    public class IOComboItem
    {
        /// <summary>値（カメラ情報ID・ビット位置・滞在時間（ミリ秒））</summary>
        public long ID { get; private set; }
        /// <summary>表示文字列</summary>
        public string Name { get; private set; }

        /// <summary>
        /// ID holds whichever of the three kinds of value the combo box lists. Both properties are
        /// set only here.
        /// </summary>
        public IOComboItem(long id, string name)
        {
            ID = id;
            Name = name;
        }
    }
}
