/*
 * Defines a five-column, all-string DataTable layout for alarm log entries and adds rows to it,
 * sending errors to the shared DtCommon helper. almLogTableRegist must run once on a fresh table
 * before almLogDataTableAdd, because rows are filled by these column names.
 */
using System;
using System.Data;

namespace ASF900UtilityTool.Utility
{
    class DtAlarmLogTable
    {
        private static DtAlarmLogTable instance;
        public const string ALMLOGTBL_NODENO = "NodeNo";
        public const string ALMLOGTBL_IPADR = "Ipa";
        public const string ALMLOGTBL_ALMID = "AlarmId";
        public const string ALMLOGTBL_SEQ = "Seq";
        public const string ALMLOGTBL_DATE = "Dtime";

        public static DtAlarmLogTable Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DtAlarmLogTable();
                }
                return instance;
            }
        }
        //----------------------------------------------------
        // Dtable:Alarm-Log
        //       Columns
        //----------------------------------------------------
        public void almLogTableRegist(DataTable dt)
        {
            // Columns.Add throws DuplicateNameException when the name already exists, so
            // registering the same table twice fails.
            dt.Columns.Add(ALMLOGTBL_NODENO, typeof(string));
            dt.Columns.Add(ALMLOGTBL_IPADR, typeof(string));
            dt.Columns.Add(ALMLOGTBL_ALMID, typeof(string));
            dt.Columns.Add(ALMLOGTBL_SEQ, typeof(string));
            dt.Columns.Add(ALMLOGTBL_DATE, typeof(string));

            // Once the columns exist, the table is passed to DtCommon.dTableInit.
            almLogDataTableInit(dt);          
        }

        public void almLogDataTableInit(DataTable dt)
        {

            DtCommon.Instance.dTableInit(dt);
        }

        public bool almLogDataTableAdd(DataTable dt, string nno, string ipa, string id, string seq, string dtime)
        {
            bool rc = false;
            try
            {
                // NewRow follows the table's current columns. On a table that was never
                // registered, the name lookups below throw, which lands in the catch and returns
                // false.
                DataRow row = dt.NewRow();
                row[ALMLOGTBL_NODENO] = nno;
                row[ALMLOGTBL_IPADR] = ipa;
                row[ALMLOGTBL_ALMID] = id;
                row[ALMLOGTBL_SEQ] = seq;
                row[ALMLOGTBL_DATE] = dtime;

                //		Register Datatable -> Row
                dt.Rows.Add(row);
                rc = true;
            }
            catch (Exception e)
            {
                DtCommon.Instance.dTableError(e.Message);
            }
            return (rc);
        }
    }
}
