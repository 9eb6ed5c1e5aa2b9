/*
 * Loads service log entries from a PostgreSQL database into a DataTable that is bound to the
 * page's ListView. Pressing Load clears the table, turns the optional From/To text into UTC
 * timestamp strings, and then runs three database steps in order: connect, read the log rows, and
 * read alive-monitoring rows that fill in node type, node number and IP. Each step starts a worker
 * thread and then opens a modal ProcMessageWindow on the UI thread. The worker writes its results
 * back into a shared object array and then closes that window through the Dispatcher. Closing the
 * window lets ShowDialog return, and the caller then reads the array.
 */
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Npgsql;
using System.Threading;
using ASF900UtilityTool.SubWindow;

namespace ASF900UtilityTool.Page
{
    /// <summary>
    /// UserControl LogInformationPage.xaml の相互作用ロジック
    /// </summary>
    public partial class LogInformationPage : UserControl
    {
        /// <summary>
        /// The same DataTable instance stays the ListView's DataContext for the page's lifetime, so
        /// loading and clearing change its rows in place instead of replacing it.
        /// </summary>
        DataTable svcLogTable;
        /// <summary>
        /// Holds the worker thread for the current database step and is set to null after the
        /// step's results are read.
        /// </summary>
        Thread thread;
        /// <summary>
        /// Created by waitDispOn on the UI thread and closed by waitDispOff. Workers reach it only
        /// by marshalling through the Dispatcher.
        /// </summary>
        ProcMessageWindow MessageProc;


        // Display LIST 
        const string SVCLOGTBL_ALIVEID = "AliveId";
        const string SVCLOGTBL_NODETYPE = "NodeType";
        const string SVCLOGTBL_NODENO = "NodeNo";
        const string SVCLOGTBL_IPADR = "Ipa";
        const string SVCLOGTBL_DATE = "Dtime";
        const string SVCLOGTBL_SERVICE = "Service";
        const string SVCLOGTBL_DIVISION = "Division";
        const string SVCLOGTBL_EVENT = "Event";
        /// <summary>
        /// svcLogDataTableUpdateById matches rows on HistoryNo, not on AliveId, because several log
        /// rows can share one AliveId.
        /// </summary>
        const string SVCLOGTBL_HISNO = "HistoryNo";

        public LogInformationPage()
        {
            InitializeComponent();

            LogInformationUiHidden();

            LogInformationDataTableRegist();

            // Only the date range and the load, clear and export buttons are used on this page, so
            // the file-load control is hidden.
            ucLogFileLoad.Visibility = Visibility.Hidden;
            // Binding happens after LogInformationDataTableRegist, so the view sees a table whose
            // columns already exist.
            LViewServiceLogList.DataContext = this.svcLogTable;
        }

        private void LogInformationUiHidden()
        {
            ucLogFileLoad.ImportButton.Visibility = Visibility.Hidden;
        }

        private void ucBtnLoad_click(object sender, RoutedEventArgs e)
        {
            // Clearing first means repeated loads replace the list instead of appending duplicate
            // rows.
            svcLogTableClear(); // Data Clear

            if( this.svcLogTableLoad() ) {
                MessageBox.Show(" Log Information Get !");
            }
            else {
                MessageBox.Show(" Database Access Error !");
            }
        }

        private void ucBtnClear_click(object sender, RoutedEventArgs e)
        {
            svcLogTableClear();
        }

        private void ucBtnExport_click(object sender, RoutedEventArgs e)
        {
            // Export only shows a message box; nothing is written.
            MessageBox.Show("Don't Care !");
        }

        private void LogInformationDataTableRegist()
        {
            this.svcLogTable = new DataTable();

            svcLogDataTableRegist(this.svcLogTable ); 

        }

        /// <summary>
        /// Lets a worker thread marshal waitDispOff onto the UI thread through Dispatcher.Invoke.
        /// </summary>
        private delegate void messageDelegate();


        /// <summary>
        /// AliveId and HistoryNo are typed long because svcLogTableLoad unboxes them with (long)
        /// casts; changing their type would make those casts throw.
        /// </summary>
        private void svcLogDataTableRegist(DataTable dt)
        {
            dt.Columns.Add(SVCLOGTBL_ALIVEID, typeof(long));
            dt.Columns.Add(SVCLOGTBL_NODETYPE, typeof(string));
            dt.Columns.Add(SVCLOGTBL_NODENO, typeof(string));
            dt.Columns.Add(SVCLOGTBL_IPADR, typeof(string));
            dt.Columns.Add(SVCLOGTBL_DATE, typeof(string));
            dt.Columns.Add(SVCLOGTBL_SERVICE, typeof(string));
            dt.Columns.Add(SVCLOGTBL_DIVISION, typeof(string));
            dt.Columns.Add(SVCLOGTBL_EVENT, typeof(string));
            dt.Columns.Add(SVCLOGTBL_HISNO, typeof(long));

            svcLogDataTableInit(dt);
        }

        // Data Init
        public void svcLogDataTableInit(DataTable dt)
        {
            // Both the initial setup and every Clear or Load call go through this one DtCommon
            // routine.
            Utility.DtCommon.Instance.dTableInit( dt );
        }

        private void svcLogTableClear()
        {
            svcLogDataTableInit(this.svcLogTable);
        }


        private bool svcLogTableLoad()
        {
            string sDateFrom = string.Empty;
            string sDateTo = string.Empty;

            // An empty box means no bound on that side, and an empty string is passed on.
            if( ucLogDateRange.TxtFrom.Text != string.Empty ) {
                // Seconds ":00" are appended before conversion, and the result is formatted with
                // milliseconds, so it always ends in ":00.000".
                sDateFrom = Utility.DateTimeUtil.ConvLocalToUTCDateTime(ucLogDateRange.TxtFrom.Text + ":00").ToString("yyyy-MM-dd HH:mm:ss.fff");
            }

            if( ucLogDateRange.TxtTo.Text != string.Empty ) {
                sDateTo = Utility.DateTimeUtil.ConvLocalToUTCDateTime(ucLogDateRange.TxtTo.Text + ":00").ToString("yyyy-MM-dd HH:mm:ss.fff");
            }

            return svcLogTableLoad(this.svcLogTable, sDateFrom, sDateTo );
        }

        /// <summary>
        /// Runs on a worker thread. Slots are [0] IP, [1] database name, [2] connection, [3]
        /// result. The connection and result are written back into slots 2 and 3 because the caller
        /// reads them from the array.
        /// </summary>
        private void svcLogTableOpenExe(Object args)
        {
            object[] args2 = (object[])args;
            string connIpa = (string)args2[0];
            string connDb = (string)args2[1];
            NpgsqlConnection conn = (NpgsqlConnection)args2[2];
            bool rtn = (bool)args2[3];

            rtn = Utility.DbConnect.Instance.ConnectPostgre(connIpa, connDb, ref conn);
            args2[2] = conn;
            args2[3] = rtn;

            // Closing the wait window must come after the write-back, because the UI thread reads
            // the array as soon as ShowDialog returns.
            waitDispOffByThread();
        }

        /// <summary>
        /// Slots are [0] connection, [1] from, [2] to, [3] reader, [4] result. The reader and
        /// result are written back before the wait window is closed.
        /// </summary>
        private void svcLogTableGetExe(Object args)
        {
            object[] args2 = (object[])args;

            NpgsqlConnection conn = (NpgsqlConnection)args2[0];
            string sDateFrom = (string)args2[1];
            string sDateTo = (string)args2[2];
            NpgsqlDataReader _table = (NpgsqlDataReader)args2[3];
            bool rtn = Utility.DbMonitoringHistory.Instance.ServiceLogDbGet(conn, sDateFrom, sDateTo, ref _table);

            args2[3] = _table;
            args2[4] = rtn;

            waitDispOffByThread();
        }

        /// <summary>
        /// Slots are [0] connection, [1] reader, [2] result, and they follow the same
        /// write-back-then-close order as the other workers.
        /// </summary>
        private void nodeTableGetExe(Object args)
        {
            object[] args2 = (object[])args;

            NpgsqlConnection conn = (NpgsqlConnection)args2[0];
            NpgsqlDataReader _table = (NpgsqlDataReader)args2[1];
            bool rtn = Utility.DbAliveMonitoringInfo.Instance.aliveMonitoringInfoGet(conn, ref _table);

            args2[1] = _table;
            args2[2] = rtn;

            waitDispOffByThread();
        }


        /// <summary>
        /// Returns false if connecting or the log query fails. Past that point, the return value is
        /// the node lookup's result, so the log rows can already be in the table when false comes
        /// back.
        /// </summary>
        private bool svcLogTableLoad(DataTable dt, string connIpa, string startDate, string endDate )
        {
            bool rtn = false;
            long aid = -1;
            long hisno = -1;
            string node = string.Empty;
            string dtime = string.Empty;
            string evt = string.Empty;
            // The database name is fixed and is passed with the IP to ConnectPostgre on the
            // worker.
            string connDb = connDb = "BRK";

            NpgsqlConnection conn = null;

            object[] args = new object[4];
            args[0] = connIpa;
            args[1] = connDb;
            args[2] = conn;
            args[3] = rtn;

            thread = new Thread(new ParameterizedThreadStart(svcLogTableOpenExe));
            thread.Start(args);

            // Blocks here modally until the worker closes the window; only after that are args[2]
            // and args[3] read.
            waitDispOn("Connecting");

            conn = (NpgsqlConnection)args[2];
            rtn = (bool)args[3];
            thread = null;

            if (!rtn)
            {
                return rtn;
            }

            NpgsqlDataReader _table = null;

            object[] args3 = new object[5];

            args3[0] = conn;
            args3[1] = startDate;
            args3[2] = endDate;
            args3[3] = _table;
            args3[4] = rtn;

            thread = new Thread(new ParameterizedThreadStart(svcLogTableGetExe));
            thread.Start(args3);

            waitDispOn("Loading");

            _table = (NpgsqlDataReader)args3[3];
            rtn = (bool)args3[4];
            thread = null;

            if (!rtn)
            {
                // The connection is closed before returning on a failed log query.
                conn.Close();
                return rtn;
            }

            {

                try
                {
                    // Expected reader columns are 0 alive id, 1 node text, 2 UTC timestamp, 3 IP,
                    // 4 event code, 5 history number.
                    while (_table.Read())
                    {
                        aid = _table.GetInt64(0);

                        node = _table.GetString(1);

                        // date 
                        dtime = Utility.DateTimeUtil.ConvUTCToLocalDateTime(_table.GetDateTime(2)).ToString();

                        // The IP is used only to build the event text and is not stored in the Ipa
                        // column here.
                        string ipa = _table.GetString(3);

                        short nEvent = _table.GetInt16(4);
                        hisno = _table.GetInt64(5);

                        // The division text and the event text are both derived from the same
                        // short event code.
                        string svc = Utility.DbMonitoringHistory.Instance.DivisionGet(nEvent);
                        evt = Utility.DbMonitoringHistory.Instance.EventGet(nEvent, ipa);

                        // The arguments are shifted against the parameter names. The node text
                        // lands in Service, the division text in Division, and NodeType, NodeNo
                        // and Ipa stay empty until the node lookup fills them.
                        this.svcLogDataTableAdd(dt, aid, string.Empty, string.Empty, string.Empty, dtime, node, svc, evt, hisno);
                    }
                    // The first reader is closed before the second query runs on the same
                    // connection, since Npgsql allows one open reader per connection by default.
                    _table.Close();

                        NpgsqlDataReader _table2 = null;
                        object[] args4 = new object[3];
                        args4[0] = conn;
                        args4[1] = _table2;
                        args4[2] = rtn;

                        thread = new Thread(new ParameterizedThreadStart(nodeTableGetExe));
                        thread.Start(args4);

                        waitDispOn("Loading");

                        _table2 = (NpgsqlDataReader)args4[1];
                        // From here on, rtn reflects the node lookup. When it fails, the log rows
                        // keep empty node columns.
                        rtn = (bool)args4[2];

                        if( true == rtn ) {
                            string nodeType = string.Empty;
                            string nodeNo = string.Empty;
                            string nodeIpa = string.Empty;

                            // A temporary lookup table with numeric node columns, separate from
                            // the display table where these columns are strings.
                            DataTable aliveTemp = new DataTable();

                            aliveTemp.Columns.Add(SVCLOGTBL_ALIVEID, typeof(long));
                            aliveTemp.Columns.Add(SVCLOGTBL_NODETYPE, typeof(short));
                            aliveTemp.Columns.Add(SVCLOGTBL_NODENO, typeof(short));
                            aliveTemp.Columns.Add("IpAddress", typeof(string));

                            Utility.DtCommon.Instance.dTableInit( aliveTemp );

                            // alive table
                            
                            while (_table2.Read())
                            {
                                // Expected reader columns are 0 alive id, 1 IP, 2 node type, 3
                                // node number.
                                long pAliveId = _table2.GetInt64(0);

                                nodeIpa = _table2.GetString(1);
                                Int16 nodeType2 = _table2.GetInt16(2);
                                Int16 nodeNo2 = _table2.GetInt16(3);


                                DataRow row = aliveTemp.NewRow();
                                row[SVCLOGTBL_ALIVEID] = pAliveId;
                                row[SVCLOGTBL_NODETYPE] = nodeType2;
                                row[SVCLOGTBL_NODENO] = nodeNo2;
                                row["IpAddress"] = nodeIpa;

                                aliveTemp.Rows.Add(row);
                            }

                        // find logTable

                        foreach (DataRow row in dt.Rows)
                        {
                            aid = (long)row[SVCLOGTBL_ALIVEID];
                            hisno = (long)row[SVCLOGTBL_HISNO];

                            // For example, aid 12 builds the filter "AliveID =12". If several rows
                            // match, only the first is used.
                            DataRow[] rows = aliveTemp.Select("AliveID =" + aid.ToString() );

                            nodeType = string.Empty;
                            nodeNo = string.Empty; 
                            nodeIpa = string.Empty; 
                            // When no alive row matches, all three values stay empty, and the
                            // update skips empty arguments, so those cells remain empty.
                            if (rows.Length != 0) {
                                DataRow find = rows[0];

                                // Type 0 shows as "Broker node"; any other value shows as "FM
                                // node".
                                if( (short)find[SVCLOGTBL_NODETYPE] == 0) {
                                    nodeType = "Broker node";
                                }
                                else {
                                    nodeType = "FM node";
                                }

                                nodeNo = find[SVCLOGTBL_NODENO].ToString();
                                nodeIpa = (string)find["IpAddress"];
                            }

                            // Rows are looked up by history number, so each log row is updated on
                            // its own even when several share an alive id.
                            svcLogDataTableUpdateById(dt, aid, nodeType, nodeNo, nodeIpa, string.Empty, string.Empty, string.Empty, string.Empty, hisno);
                        }
                    }
                }

                catch (Exception ex)
                {
                    // The error is only written to the console; rows added before the exception
                    // stay in the table and the method still reaches Close.
                    Console.WriteLine("svcLogTableLoad: "  + ex.Message);
                }
            }

            // Reached both after success and after a caught exception, since the catch block does
            // not return.
            conn.Close();
            return rtn;

        }

        private bool svcLogTableLoad(DataTable dt, string startDate, string endDate)
        {
            // The target IP comes from the BROKER_IP application setting.
            string connIpa = Properties.Settings.Default.BROKER_IP;

            return svcLogTableLoad(dt, connIpa, startDate, endDate); 
        }


        // ServiceLogInformationをDataTableへ格納する
        //
        private bool svcLogDataTableAdd(DataTable dt, long aid, string node, string nno, string ipa, string dtime, string svc, string division, string evt, long hisno)
        {
            // Returns true once the row is added. On an exception it reports through dTableError
            // and returns false. The load loop ignores the return value.
            bool rtn = false;

            try
            {
                DataRow row = dt.NewRow();

                row[SVCLOGTBL_ALIVEID] = aid;
                row[SVCLOGTBL_NODETYPE] = node;
                row[SVCLOGTBL_NODENO] = nno;
                row[SVCLOGTBL_IPADR] = ipa;
                row[SVCLOGTBL_DATE] = dtime;
                row[SVCLOGTBL_SERVICE] = svc;
                row[SVCLOGTBL_DIVISION] = division;
                row[SVCLOGTBL_EVENT] = evt;
                row[SVCLOGTBL_HISNO] = hisno;

                dt.Rows.Add(row);

                rtn = true;
            }
            catch (Exception e)
            {
                Utility.DtCommon.Instance.dTableError(e.Message);
            }
            return rtn;
        }

        // ServiceLogInformationをDataTableへ格納する
        //
        private bool svcLogDataTableUpdateById(DataTable dt, long aid, string node, string nno, string ipa, string dtime, string svc, string division, string evt, long hisno)
        {
            // Updates only the first row whose HistoryNo equals hisno. An empty string means
            // "leave this cell unchanged", so a cell cannot be cleared through this method.
            // Returns false when no row matches.
            bool rtn = false;

            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    if ((long)row[SVCLOGTBL_HISNO] == hisno)
                    {
                        if (node != string.Empty) {
                            row[SVCLOGTBL_NODETYPE] = node; 
                        }
                        if (nno != string.Empty)
                        {
                            row[SVCLOGTBL_NODENO] = nno; 
                        }
                        if (ipa != string.Empty)
                        {
                            row[SVCLOGTBL_IPADR] = ipa; 
                        }
                        if (dtime != string.Empty) {
                            row[SVCLOGTBL_DATE] = dtime; 
                        }
                        if (svc != string.Empty) {
                            row[SVCLOGTBL_SERVICE] = svc; 
                        }
                        if (division != string.Empty) {
                            row[SVCLOGTBL_DIVISION] = division; 
                        }
                        if (evt != string.Empty) {
                            row[SVCLOGTBL_EVENT] = evt; 
                        }

                        rtn = true;

                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Utility.DtCommon.Instance.dTableError(e.Message);
            }
            return rtn;
        }


        // message ProcMessageWindow
        //
        private void waitDispOn(string msg)
        {
            // A new window is created for every step, and the field is overwritten so waitDispOff
            // closes the latest one.
            MessageProc = new ProcMessageWindow(msg);
            MessageProc.ShowDialog();
        }

        private void waitDispOffByThread()
        {
            try
            {
                // Invoke is synchronous, so the worker waits until the window has been closed on
                // the UI thread.
                this.Dispatcher.Invoke(new messageDelegate(waitDispOff));
            }
            catch (Exception ex)
            {
                Console.WriteLine("waitDispOffByThread: " + ex.Message);
            }
        }

        private void waitDispOff()
        {
            try
            {
                // Exceptions from Close are only written to the console and are not rethrown to
                // the worker.
                MessageProc.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("waitDispOff: " + ex.Message);
            }
        }
    }
}
