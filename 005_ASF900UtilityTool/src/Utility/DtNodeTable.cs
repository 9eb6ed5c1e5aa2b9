/*
 * Keeps a shared table of nodes, each row holding a server ID, a node number and the server's IP
 * address. nodeTableRegist must be called first to create the three typed columns. After that,
 * nodeTableAdd appends rows and nodeTableGet hands out an independent copy. nodeTableInit empties
 * the rows but keeps the columns.
 */
using System.Data;

namespace ASF900UtilityTool.Utility
{
    /// <summary>
    /// ノードテーブル管理クラス
    /// </summary>
    internal class DtNodeTable
    {
        /// <summary>
        /// Created on first access through Instance and reused by all callers.
        /// </summary>
        private static DtNodeTable instance;

        // テーブルフィールド（内部キャッシュ）
        private DataTable nodeTable;

        // テーブル フィールド名
        public const string DEF_SERVER_ID = "ServerId";
        public const string DEF_NODE_NO = "NodeNo";
        public const string DEF_IP_ADDRESS = "ServerIpa";

        /// <summary>
        /// インスタンス
        /// </summary>
        public static DtNodeTable Instance {
            get {
                if (instance == null) {
                    // まだインスタンスが無い場合だけ作る
                    instance = new DtNodeTable();
                }
                return instance;
            }
        }

        /// <summary>
        /// ノードテーブル：定義
        /// </summary>
        public void nodeTableRegist()
        {
            nodeTable = new System.Data.DataTable();

            // The columns are typed long, short and string, matching the parameter types of
            // nodeTableAdd.
            nodeTable.Columns.Add(DEF_SERVER_ID, typeof(long));
            nodeTable.Columns.Add(DEF_NODE_NO, typeof(short));
            nodeTable.Columns.Add(DEF_IP_ADDRESS, typeof(string));

            nodeTableInit();
        }

        /// <summary>
        /// ノードテーブル：初期化
        /// </summary>
        public void nodeTableInit()
        {
            if (nodeTable != null) {
                try {
                    // Select() gives a separate array, so rows can be removed while looping. A
                    // null table or any exception is ignored.
                    System.Array.ForEach(nodeTable.Select(), row => nodeTable.Rows.Remove(row));
                } catch (System.Exception) {
                }
            }
        }

        /// <summary>
        /// ノードテーブル：取得
        /// </summary>
        public bool nodeTableGet(ref DataTable tmpTable)
        {
            bool ret = false;

            if (nodeTable != null) {
                // Copy() includes the rows, so callers can change the result freely. If the table
                // was never defined, tmpTable stays as passed and false is returned.
                tmpTable = nodeTable.Copy();
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// ノードテーブル：登録
        /// </summary>
        public bool nodeTableAdd(long svId, short nodeNo, string svIpa)
        {
            // There is no try block, so this throws to the caller if nodeTableRegist has not run.
            // Repeated server IDs are accepted, and true is returned whenever no exception occurs.
            System.Data.DataRow dRow = nodeTable.NewRow();
            dRow[DEF_SERVER_ID] = svId;
            dRow[DEF_NODE_NO] = nodeNo;
            dRow[DEF_IP_ADDRESS] = svIpa;
            nodeTable.Rows.Add(dRow);
            return true;
        }
    }
}
