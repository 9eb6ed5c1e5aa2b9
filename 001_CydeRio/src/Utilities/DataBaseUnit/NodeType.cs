namespace CydeRio.Utilities.DataBaseUnit
{
    /// <summary>
    /// ノード種別（alive_monitoring_info.node_type、ノードテーブルのNodeType）
    /// </summary>
    public static class NodeType
    {
        /// <summary>
        /// These numbers must match NodeTypeClass.NodeType. Keep both in step.
        /// </summary>
        public const short Broker = 0;      // ブローカー
        public const short FmUnit = 1;      // 顔照合サーバ
    }
}
