namespace WellaNor
{
    /// <summary>
    /// 通知用定数
    /// </summary>
    public static class Constants
    {
        // 理由ID：MDDB/DBエラー検出（理由の詳細なし）
        public const string REASON_ID_SNDL_FFFF = "FFFF";
    }
}
