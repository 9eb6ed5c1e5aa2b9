/*
 * Provides, through one lazily created shared instance, a helper that removes every row from a
 * DataTable while keeping its columns.
 */
using System;
using System.Data;
using System.Diagnostics;
using CydeRio.Utilities.CommonUnit;

namespace ASF900VersionUp.Utilities.DataTableUnit
{
    class xCommonTable
    {
        #region 定義セクション

        /// <summary>クラス自体のインスタンス  </summary>
        private static xCommonTable instance = null;

        #endregion


        #region クラス外部インターフェース

        /// <summary>
        /// インスタンスチェック
        /// </summary>
        public static xCommonTable Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new xCommonTable();
                }

                return instance;
            }
        }

        #endregion


        #region xCommonTable Method
        /// <summary>
        /// dataTableInit
        /// </summary>
        /// <param name="dTable"></param>
        /// <returns>なし</returns>
        public void dTableInit(DataTable dTable)
        {
            // Guard
            if (dTable != null)
            {
                DataRow[] dr;

                try
                {

                    // Select() with no filter returns a snapshot array, so removing rows while
                    // walking it does not change the collection being iterated. Remove takes each
                    // row out entirely rather than marking it Deleted. A null table is ignored,
                    // and errors only go to debug output.
                    dr = dTable.Select();
                    Array.ForEach(dr, row => dTable.Rows.Remove(row));

                }
                catch (Exception ex)
                {
                    Debug.WriteLine("DataTable Remove Error.. " + ex.Message);
                }

                dr = null;
            }
        }
        #endregion

        public void dTableError(string errmsg)
        {
        }
    }
}
