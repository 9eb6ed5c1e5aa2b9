/*
 * Shared constants: string codes for two node kinds and integer receive statuses, with zero
 * unknown and one OK.
 */
namespace WellaNor
{
    //受信するノード種別
    public static class ClsConst
    {
        public const string NODETYPE_BROKER = "0";//ブローカー
        public const string NODETYPE_FMNODE = "1";//FMノード

        // 受信ステータス
        public const int STS_UNK =0 ;
        public const int STS_OK = 1;
        public const int STS_RESTART = -2;
        public const int STS_ERR_CONN = -4;
    }
}
