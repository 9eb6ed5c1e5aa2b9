namespace ASF900VersionUp.Utilities.SystemUnit
{
    /// <summary>
    /// 起動時のチェック種別（MainWindow のハードチェック配列の添字）
    /// </summary>
    public enum CheckKind
    {
        DEFRFAG_INSTALLED = 0       // Defragツール導入済チェック
    }
}
