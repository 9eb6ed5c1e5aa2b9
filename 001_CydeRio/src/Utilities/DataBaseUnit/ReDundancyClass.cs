namespace CydeRio.Utilities.DataBaseUnit
{
    /// <summary>
    /// 冗長化クラス
    /// </summary>
    public class ReDundancyClass
    {
        /// <summary>
        /// 冗長化番号（alive_monitoring_info.server_state）
        /// </summary>
        public enum RedundancyNo : short
        {
            NO = 0          // 冗長化なし
        }
    }
}
