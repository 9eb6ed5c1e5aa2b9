namespace CydeRio.Utilities.DataBaseUnit
{
    /// <summary>
    /// ノード種別クラス
    /// </summary>
    public class NodeTypeClass
    {
        /// <summary>
        /// ノード種別（alive_monitoring_info.node_type）
        /// </summary>
        public enum NodeType : short
        {
            BROKER = 0,     // ブローカー
            FACEREG = 1     // 顔照合サーバ
        }
    }
}
