/*
 * Shared helper used by the table classes to empty a DataTable. Every row is removed while the
 * schema is kept, and dTableError currently does nothing.
 */
using System;
using System.Data;

namespace ASF900UtilityTool.Utility
{
    class DtCommon
    {
        private static DtCommon instance;

        /// <summary>
        /// インスタンス
        /// </summary>
        public static DtCommon Instance {
            get {
                if (instance == null) {
                    // まだインスタンスが無い場合だけ作る
                    instance = new DtCommon();
                }
                return instance;
            }
        }

        /// <summary>
        /// テーブル全てのデータ初期化
        /// </summary>
        public void dTableInit(System.Data.DataTable dTable)
        {
            if (dTable != null) {
                try {
                    // Select() takes an array of the rows first, so removing them does not change
                    // the collection being walked. Null tables and exceptions are ignored.
                    System.Array.ForEach(dTable.Select(), row => dTable.Rows.Remove(row));
                } catch (System.Exception) {
                }
            }
        }

        /// <summary>
        /// エラーメッセージ通知
        /// </summary>
        public void dTableError(string msg)
        {
        }
    }
}
