namespace CydeRio.SubWindows
{
    /// <summary>
    /// 登録画面の動作モード
    /// </summary>
    public static class DatabaseUI
    {
        public const int Add = 0;       // 追加
        public const int Update = 1;    // 変更
    }
}
