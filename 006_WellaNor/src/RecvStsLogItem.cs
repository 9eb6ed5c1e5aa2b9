/*
 * Holds one row of the controller receive-status log display: an occurrence time kept as text and
 * a count of discarded data, both freely settable with no validation.
 */
namespace WellaNor
{
    /// <summary>
    /// このクラスは、制御台受信状態ログ表示データをあらわすクラスです。
    /// </summary>
    public class RecvStsLogItem
    {
        #region プロパティ：OccurenceDttm - 描画用に保持しているデータ

        /// <summary>
        /// 発生日時。
        /// </summary>
        public string OccurenceDttm
        {
            get;
            set;
        }

        /// <summary>
        /// 棄却データ件数。
        /// </summary>
        public int DiscardedDataCount
        {
            get;
            set;
        }
        #endregion プロパティ：OccurenceDttm - 描画用に保持しているデータ

        #region コンストラクタ

        public RecvStsLogItem()
        {
        }

        #endregion コンストラクタ
    }
}
