namespace CydeRio.PageView
{
    /// <summary>
    /// 設定画面の言語ファイルメッセージ番号（値は名前の番号）
    /// </summary>
    public static class Def
    {
        /// <summary>
        /// Each value equals the digits in its name. MSG_10011003 and MSG_10011004 hold the same
        /// ids as LangMID.E10011003 and E10011004, and Constants.MsgConstants.MSG_ID_10011003
        /// repeats the first, so changing one class leaves the others as they were.
        /// </summary>
        public const long MSG_10011003 = 10011003;
        public const long MSG_10011004 = 10011004;
        public const long MSG_10013006 = 10013006;
        public const long MSG_10013007 = 10013007;
        /// <summary>
        /// 10020010 is also passed as a literal for the wait screen text in ServerConfigPageView.
        /// </summary>
        public const long MSG_10020010 = 10020010;
        public const long MSG_10021003 = 10021003;
        public const long MSG_10021006 = 10021006;
        public const long MSG_10022001 = 10022001;
        public const long MSG_10022008 = 10022008;
        public const long MSG_10022009 = 10022009;
        public const long MSG_20011017 = 20011017;
        public const long MSG_20015001 = 20015001;
        public const long MSG_20015002 = 20015002;
        public const long MSG_20015003 = 20015003;
        public const long MSG_20015004 = 20015004;
        public const long MSG_20015005 = 20015005;
        public const long MSG_20015006 = 20015006;
        public const long MSG_20015007 = 20015007;
        public const long MSG_20015008 = 20015008;
        public const long MSG_20015009 = 20015009;
        public const long MSG_30010001 = 30010001;
        public const long MSG_30010002 = 30010002;
        public const long MSG_30010003 = 30010003;
        public const long MSG_30010005 = 30010005;
        public const long MSG_30010006 = 30010006;
        public const long MSG_30010011 = 30010011;
        public const long MSG_30010012 = 30010012;
        public const long MSG_30010013 = 30010013;
        public const long MSG_30010014 = 30010014;
        public const long MSG_30010016 = 30010016;
        public const long MSG_30010031 = 30010031;
        public const long MSG_30010041 = 30010041;
        public const long MSG_40020002 = 40020002;
        public const long MSG_40020004 = 40020004;
    }
}
