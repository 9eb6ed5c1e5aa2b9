/*
 * Keeps an in-memory DataTable of AliveID values that the caller owns and passes into every
 * method. nodeErrorTableRegist must run first: it resets the table and gives it the single long
 * AliveID column that the add, delete and check methods rely on. Errors are written to the console
 * and reported as false.
 */
using System;
using System.Data;

namespace ASF900UtilityTool.Utility.DataTableUnit
{
    class DtNodeErrorTable
    {
        #region Singleton
        private static DtNodeErrorTable instance;
        public static DtNodeErrorTable Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DtNodeErrorTable();
                }
                return instance;
            }
        }
        #endregion
        public void nodeErrorTableRegist(DataTable dTable)
        {
            // Reset drops all existing columns, rows and constraints, so any earlier schema is
            // gone before the AliveID column is added.
            dTable.Reset();
            dTable.Columns.Add("AliveID", typeof(long));

            // Calls the shared DtCommon initialization only after the AliveID column exists.
            nodeErrorTableInit(dTable);
        }
        public void nodeErrorTableInit(DataTable dTable)
        {
            DtCommon.Instance.dTableInit(dTable);
        }

        public bool nodeErrorTableAdd(DataTable dTable, long aid)
        {
            bool ret = false;
            try
            {
                DataRow dr = dTable.NewRow();
                // Duplicates are not checked, so adding the same aid twice gives two rows.
                dr["AliveID"] = aid;
                dTable.Rows.Add(dr);
                ret = true;
            }
            catch (Exception e)
            {
                Console.WriteLine("nodeErrorTableAdd: " + e.Message);
            }
            return ret;
        }
        public bool nodeErrorTableDel(DataTable dTable, long aid)
        {
            bool ret = false;
            try
            {
                // Builds a filter such as "AliveID=42" from the number, so every row with that id
                // is matched. The column must exist or Select throws.
                DataRow[] targetRow = dTable.Select("AliveID=" + aid.ToString());
                if (targetRow.Length > 0)
                {
                    foreach (DataRow dr in targetRow)
                    {
                        if (dr.RowState != DataRowState.Deleted)
                        {
                            dr.Delete();
                        }
                    }
                    // AcceptChanges makes the deletions final and removes the rows from the table.
                    // It also commits any other pending changes in the same table.
                    dTable.AcceptChanges();
                    ret = true;
                }
                else
                {
                    // An aid with no rows still counts as success, so false comes back only after
                    // an exception.
                    ret = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("nodeErrorTableDel: " + e.Message);
                // RejectChanges restores rows marked deleted. It also rolls back every other
                // pending edit, including rows added since the last AcceptChanges.
                dTable.RejectChanges();
            }
            return ret;
        }
        public bool nodeErrorCheck(DataTable dTable, long aid)
        {
            bool ret = false;
            try
            {
                // True when at least one current row has this aid.
                DataRow[] targetRow = dTable.Select("AliveID=" + aid.ToString());
                if (targetRow.Length > 0)
                {
                    ret = true;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("nodeErrorCheck(" + aid.ToString() + "): " + e.Message);
            }
            return ret;
        }
        public bool nodeErrorCheck(DataTable dTable)
        {
            bool ret = false;
            try
            {
                // Rows.Count also includes rows marked Deleted that have not been accepted yet.
                if (dTable.Rows.Count > 0)
                {
                    ret = true;
                }
            }
            catch(Exception e)
            {
                Console.WriteLine("nodeErrorCheck: " + e.Message);
            }
            return ret;
        }
    }
}
