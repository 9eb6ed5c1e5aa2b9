/*
 * Builds a monitor of how many best shots each camera sent per hour. It first fills a node table,
 * either from the broker PostgreSQL database or with the one typed address. For each node it then
 * reads camera receive records from Redis database 4 and camera IP addresses from PostgreSQL into
 * the shared DtCamRcvTable singleton. It shows them in a list view with four hourly count columns,
 * starting TERM_MAX hours before the current hour. Background threads do the database work while
 * the UI thread waits in a modal dialog that each worker closes through waitDispOffByThread.
 * Export writes the same layout to CSV, and header clicks re-sort the table and rebuild the list.
 */
using ASF900UtilityTool.Mapping;
using ASF900UtilityTool.SubWindow;
using ASF900UtilityTool.UserControls;
using ASF900UtilityTool.Utility;
using System;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Collections.ObjectModel;

using ASF900UtilityTool;
using System.Data.SqlTypes;
using Microsoft.Win32;
using System.ComponentModel.Design;
using Npgsql;
using System.Windows.Threading;

using ASF900UtilityTool.Page;

namespace ASF900UtilityTool.Page
{
    public partial class BestShotMonitorPage : UserControl
    {
        /// <summary>
        /// True once termDataGet has written hour-range headers on columns 4 to 7;
        /// BestShotPageLanguage then leaves those headers alone, and termLabelClear sets it back to
        /// false.
        /// </summary>
        private bool bDataGet;
        /// <summary>
        /// Holds a worker only while it is being started; it is set to null after the modal wait
        /// dialog returns.
        /// </summary>
        private Thread thread;
        /// <summary>
        /// Modal wait dialog opened by waitDispOn on the UI thread and closed by the worker through
        /// waitDispOffByThread.
        /// </summary>
        private ProcMessageWindow MessageProc;
        /// <summary>
        /// Capture time taken when ListViewCamRcv recomputes the hour window.
        /// </summary>
        private DateTime _utcTime;
        private const Int16 TERM01_POS = 4;
        /// <summary>
        /// The window spans TERM_MAX + 1 = 4 hourly slots, and the first slot is TERM_MAX hours
        /// before the current hour.
        /// </summary>
        private const Int16 TERM_MAX = 3;
        /// <summary>
        /// The M_ names are column names of the exported CSV, and the sort handler compares clicked
        /// header text with them.
        /// </summary>
        private const string M_CAMID = "Camera ID";
        private const string M_CAMIPA = "IP Address";
        private const string M_RCVTM = "Last Receive datetime";
        /// <summary>
        /// Column names read from the camera receive DataTable.
        /// </summary>
        private const string CAMID = "CameraId";
        private const string CAMIPA = "CameraIpa";
        private const string RCVTM = "RcvDate";
        /// <summary>
        /// Previously clicked header, used to decide between toggling the direction and restarting
        /// at ascending.
        /// </summary>
        private GridViewColumnHeader _lastHeaderClicked = null;
        private const string _CAMERA_ID = "CameraId";
        private const string _CAMERA_IP = "CameraIpa";
        private const string _RCV_DATE = "RcvDate";
        /// <summary>
        /// Direction values passed to CamRcvTableSort.
        /// </summary>
        private const int _SORT_DIR_ASC = 1;
        private const int _SORT_DIR_DESC = 0;

        /// <summary>
        /// Read-only wrapper over m_mapping2; the list view's ItemsSource is set to m_mapping2
        /// itself.
        /// </summary>
        private ReadOnlyObservableCollection<camRcvMappingItem> Mapping2 { get; set; }
        private readonly ObservableCollection<camRcvMappingItem> m_mapping2 = new ObservableCollection<camRcvMappingItem>();

        /// <summary>
        /// Mirrors the broker checkbox: it chooses whether nodes come from the broker database or
        /// from the typed IP alone, and which database id is used for camera addresses.
        /// </summary>
        private bool bBroker = true;

        /// <summary>
        /// First hour of the displayed window, -1 until ListViewCamRcv computes it; sorting and
        /// export reuse it so their hour columns match the screen.
        /// </summary>
        private short _minterm = -1;
        /// <summary>
        /// Capture time in "yyyy-MM-ddTHH:mm:ss.fff" form once set by ListViewCamRcv;
        /// beforeTimeStringGet parses this field.
        /// </summary>
        private string _strUtcTime = "2014-01-01 00:00:00";
        private int _sortDirection = _SORT_DIR_ASC;

        /// <summary>
        /// Wraps the list collection, hides the import button, registers and clears the node and
        /// camera receive tables, then fills the broker IP from settings.
        /// </summary>
        public BestShotMonitorPage()
        {
            Mapping2 = new ReadOnlyObservableCollection<camRcvMappingItem>(m_mapping2);

            this.InitializeComponent();

            ucBestShotFileLoad.ImportButton.Visibility = System.Windows.Visibility.Hidden;

            //dbマネージャ初期化
            DtNodeTable.Instance.nodeTableRegist();
            DtNodeTable.Instance.nodeTableInit();
            DtCamRcvTable.Instance.CamRcvTableRegist();
            DtCamRcvTable.Instance.CamRcvTableInit();

            ucBestShotDataLoad.ServerIpText.Text = Properties.Settings.Default.BROKER_IP;
            // An invalid stored IP puts focus in the text box for editing; the return only skips
            // moving focus to the Load button.
            if (Utility.Utility.Instance.ipV4AddressCheck(ucBestShotDataLoad.ServerIpText.Text) == false)
            {
                ucBestShotDataLoad.ServerIpText.Focus();
                return;
            }
            ucBestShotDataLoad.btnLoad.Focus();
        }

        /// <summary>
        /// Sets localized texts by message id. Columns 0 to 2 are always relabeled, and columns 4
        /// to 7 only while no load has set hour ranges, so a language change keeps those ranges.
        /// </summary>
        public void BestShotPageLanguage(int selLang)
        {
            this.ucTitleBestShot.lblTitle.Content = LangManager.Instance.GetMessage(40010002);
            this.ucTitleBestShot.tbkDescription.Text = LangManager.Instance.GetMessage(40010003);

            this.ucBestShotDataLoad.lblServerIp.Content = LangManager.Instance.GetMessage(40010004);
            this.ucBestShotDataLoad.cbBrokerServerType.Content = LangManager.Instance.GetMessage(10010107);
            this.ucBestShotDataLoad.btnLoad.Content = LangManager.Instance.GetMessage(40010005);

            this.ucBestShotFileLoad.lblFileExport.Content = LangManager.Instance.GetMessage(40010006);
            this.ucBestShotFileLoad.ExportButton.Content = LangManager.Instance.GetMessage(10010010);
            this.ucBestShotFileLoad.ImportButton.Content = LangManager.Instance.GetMessage(10010011);

            ((GridView)m_listView2.View).Columns[0].Header = LangManager.Instance.GetMessage(40010101);
            ((GridView)m_listView2.View).Columns[1].Header = LangManager.Instance.GetMessage(40010102);
            ((GridView)m_listView2.View).Columns[2].Header = LangManager.Instance.GetMessage(40010103);
            if (!bDataGet)
            {
                ((GridView)m_listView2.View).Columns[4].Header = LangManager.Instance.GetMessage(40010104);
                ((GridView)m_listView2.View).Columns[5].Header = LangManager.Instance.GetMessage(40010105);
                ((GridView)m_listView2.View).Columns[6].Header = LangManager.Instance.GetMessage(40010106);
                ((GridView)m_listView2.View).Columns[7].Header = LangManager.Instance.GetMessage(40010107);
            }
        }

        private void ucBtnLoad_click(object sender, System.Windows.RoutedEventArgs e)
        {
            LoadButton_Click(sender, e);
        }
        /// <summary>
        /// Disables the IP box and Load button for the whole load; LoadData runs on the UI thread,
        /// and each worker step inside it blocks in the modal dialog.
        /// </summary>
        private void LoadButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            inputControlEnable(false);
            LoadData();
            inputControlEnable(true);
        }

        private string CheckInputData()
        {
            string strRet = string.Empty;

            return strRet;
        }

        /// <summary>
        /// Empties the bound collection and rebinds it, so the list view shows no rows.
        /// </summary>
        private void ListViewCamClear()
        {
            m_mapping2.Clear();
            GC.Collect();
            m_listView2.ItemsSource = m_mapping2;
        }

        // 最終受信日時を受信O時○分～O時○分 列追加分
        private void ListViewCamRcv(DataTable dt, Int16 minTerm)
        {
            // -1 asks for a new window from the current clock. For example, with local hour 14 and
            // a setting other than "UTC", minTerm is 11 and the columns are 11, 12, 13 and 14;
            // with hour 1 it is 1 + 24 - 3 = 22, giving 22, 23, 0 and 1.
            if (minTerm == -1)
            {
                _utcTime = DateTime.UtcNow;
                _strUtcTime = _utcTime.ToString("yyyy-MM-ddTHH:mm:ss.fff");
                DateTime lclDt = DateTime.Now;
                DateTime tmpChkDt;
                if (Properties.Settings.Default.REDIS_TZONE == "UTC")
                {
                    tmpChkDt = _utcTime;
                }
                else
                {
                    tmpChkDt = lclDt;
                }
                // The hour is read from the UTC or the local clock, depending on REDIS_TZONE.
                Int16 tmpHour = Int16.Parse(tmpChkDt.ToString("HH"));
                Int16 termOffset = TERM_MAX;
                if (tmpHour < termOffset)
                {
                    minTerm = (Int16)(tmpHour + 24 - termOffset);
                }
                else
                {
                    minTerm = (Int16)(tmpHour - termOffset);
                }
                // Stored so sorting and export can rebuild the same four columns without reading
                // the clock again.
                _minterm = minTerm;
            }

            // A row that lacks a column or holds a non-string value throws on the cast; it is
            // logged and skipped, and the other rows are still added.
            foreach (System.Data.DataRow row in dt.Rows)
            {
                try
                {
                    string camId = (string)row[CAMID];
                    string camIpa = (string)row[CAMIPA];
                    string rcvDate = (string)row[RCVTM];
                    // One slot per hour in the window, filled in order by termDataGet.
                    string[] rcvData = new string[TERM_MAX+1]{"","","",""};
                    termDataGet(row, minTerm, ref rcvData);
                    var item = new camRcvMappingItem(
                        camId,
                        camIpa,
                        rcvDate,
                        rcvData
                    );
                    m_mapping2.Add(item);
                }
                catch (Exception exp)
                {
                    logWrite(" -ListView: " + exp.Message);
                }
            }
            m_listView2.ItemsSource = m_mapping2;
        }

        /// <summary>
        /// Steps an hour forward around the clock: 23 becomes 0, and any other value goes up by
        /// one.
        /// </summary>
        private Int16 incTermPtr(Int16 term)
        {
            term++;
            if(term > 23)
            {
                term = 0;
            }
            return term;
        }

        /// <summary>
        /// Reads the _strUtcTime field, not strUtc, subtracts offsetHour hours, converts the result
        /// with DateTimeUtil.LocalDateTime and returns its hour as two digits, e.g. "09".
        /// </summary>
        private string beforeTimeStringGet(string strUtc, Int16 offsetHour)
        {
            DateTime dtUtc = DateTime.ParseExact(_strUtcTime, "yyyy-MM-ddTHH:mm:ss.fff", null);
            TimeSpan ts = new TimeSpan(0, offsetHour, 0, 0);
            dtUtc = dtUtc - ts;
            DateTime dtLcl = DateTimeUtil.LocalDateTime(dtUtc.ToString("yyyy-MM-ddTHH:mm:ss.fff"));
            Int16 term = Int16.Parse(dtLcl.ToString("HH"));
            return String.Format("{0:D2}", term);
        }
        /// <summary>
        /// Puts "*" before a label equal to the previous column's label, so two columns with the
        /// same hour still get distinct headers.
        /// </summary>
        private string termLabelGet(string strTerm, string strTermSv)
        {
            string strRet = strTerm;
            if (strTerm == strTermSv)
            {
                strRet = "*" + strTerm;
            }
            return strRet;
        }

        // 最終受信日時を受信O時○分～O時○分 列追加分
        private void termDataGet(DataRow dr, Int16 tm, ref string[] rcvData)
        {
            // termCurr starts empty, so the first column never gets the "*" mark.
            string term = string.Empty;
            string termCurr = string.Empty;
            string termSv = string.Empty;
            string outTerm = string.Empty;
            // Data columns are named "Time" plus a two-digit hour, e.g. tm 22 reads "Time22".
            term = String.Format("{0:D2}", tm);
            outTerm = "Time" + term;
            rcvData[0] = (string)dr[outTerm];
            // With the "UTC" setting the data still comes from UTC hour tm, but the header shows
            // the local hour of capture time minus 3, 2, 1 or 0 hours; otherwise the header is the
            // same hour as the data.
            if (Properties.Settings.Default.REDIS_TZONE == "UTC")
            {
                term = beforeTimeStringGet(_strUtcTime, 3);
            }
            term = termLabelGet(term, termCurr);
            termCurr = term;
            // Headers are rewritten for every row with the same values, since they depend only on
            // the window and not on the row.
            GridView view = (GridView)m_listView2.View;
            view.Columns[4].Header = term + ":00-" + term + ":59";

            // Each slot takes the next hour, wrapping past 23, so the window can cross midnight.
            tm = incTermPtr(tm);
            term = String.Format("{0:D2}", tm);
            outTerm = "Time" + term;
            rcvData[1] = (string)dr[outTerm];
            if (Properties.Settings.Default.REDIS_TZONE == "UTC")
            {
                term = beforeTimeStringGet(_strUtcTime, 2);
            }
            term = termLabelGet(term, termCurr);
            termCurr = term;
            ((GridView)m_listView2.View).Columns[5].Header = term + ":00-" + term + ":59";

            tm = incTermPtr(tm);
            term = String.Format("{0:D2}", tm);
            outTerm = "Time" + term;
            rcvData[2] = (string)dr[outTerm];
            if (Properties.Settings.Default.REDIS_TZONE == "UTC")
            {
                term = beforeTimeStringGet(_strUtcTime, 1);
            }
            term = termLabelGet(term, termCurr);
            termCurr = term;
            ((GridView)m_listView2.View).Columns[6].Header = term + ":00-" + term + ":59";

            tm = incTermPtr(tm);
            term = String.Format("{0:D2}", tm);
            outTerm = "Time" + term;
            rcvData[3] = (string)dr[outTerm];
            if (Properties.Settings.Default.REDIS_TZONE == "UTC")
            {
                term = beforeTimeStringGet(_strUtcTime, 0);
            }
            term = termLabelGet(term, termCurr);
            termCurr = term;
            ((GridView)m_listView2.View).Columns[7].Header = term + ":00-" + term + ":59";

            tm = incTermPtr(tm);
            // Marks the hour headers as set, so a language change won't overwrite them.
            bDataGet = true;
        }

        /// <summary>
        /// Puts the localized default texts back on the four hour columns before a new load.
        /// </summary>
        private void termLabelClear()
        {
            ((GridView)m_listView2.View).Columns[4].Header = LangManager.Instance.GetMessage(40010104);
            ((GridView)m_listView2.View).Columns[5].Header = LangManager.Instance.GetMessage(40010105);
            ((GridView)m_listView2.View).Columns[6].Header = LangManager.Instance.GetMessage(40010106);
            ((GridView)m_listView2.View).Columns[7].Header = LangManager.Instance.GetMessage(40010107);
            bDataGet = false;
        }
        /// <summary>
        /// Order matters: headers and list are cleared first, node loading blocks until its worker
        /// finishes, and only then is the node table read to drive the per-node loads.
        /// </summary>
        private void LoadData()
        {
            termLabelClear();
            ListViewCamClear();
            GC.Collect();
            LoadNodeData();
            DataTable dtNode = new DataTable();
            if (DtNodeTable.Instance.nodeTableGet(ref dtNode))
            {
                LoadCamRcvData(dtNode);
            }
        }

        /// <summary>
        /// Reads the IP from the text box again; an invalid address shows a message and leaves the
        /// node table as it was, which LoadData still reads afterwards.
        /// </summary>
        private void LoadNodeData()
        {
            string strBrokerIp = ucBestShotDataLoad.ServerIpText.Text;
            if (Utility.Utility.Instance.ipV4AddressCheck(strBrokerIp) == false)
            {
                MessageBox.Show("Please check [Broker Ip Address] ...");
                return;
            }

            // Without broker mode the typed address is used directly as the only face match node.
            if (bBroker == false)
            {
                /***  ノードテーブルに直接指定IPA格納 ***/
                LoadNodeDataOne();
                return;
            }
            object[] args = new object[] { strBrokerIp };
            // The worker gets the IP in an object array; waitDispOn then blocks the UI thread
            // until the worker closes the dialog.
            thread = new Thread(new ParameterizedThreadStart(LoadNodeDataExecute));
            thread.Start(args);
            waitDispOn("Please wait...");
            thread = null;
        }

        /// <summary>
        /// Clears the node table and adds one entry with id 1 and node number 1 for the typed
        /// address.
        /// </summary>
        private void LoadNodeDataOne()
        {
            string strBrokerIp = ucBestShotDataLoad.ServerIpText.Text;
            DtNodeTable.Instance.nodeTableInit();
            string strRet = " [[ Face Match Server Node(Direct) ]]";
            logWrite(strRet);
            strRet = "   ID[Dummy] Node no[Dummy] IPA[" + strBrokerIp + "]";
            logWrite(strRet);
            DtNodeTable.Instance.nodeTableAdd(1, 1, strBrokerIp);
        }

        /// <summary>
        /// Runs on the worker thread. If the "BRK" connection fails it closes the dialog and
        /// returns without clearing the node table.
        /// </summary>
        private void LoadNodeDataExecute(Object args)
        {
            string strBrokerIp = (string)((Object[])args)[0];
            /***  ブローカDBコネクション取得 ***/
            NpgsqlConnection conn = null;
            if (DbConnect.Instance.ConnectPostgre(strBrokerIp, "BRK", ref conn) == false)
            {
                waitDispOffByThread();
                return;
            }

            /***  ノードテーブル格納 ***/
            DtNodeTable.Instance.nodeTableInit();
            long id = 0;
            Int16 nodeNo = 0;
            string ipa = string.Empty;
            NpgsqlDataReader rdr = null;
            string strRet = " [[ Face Match Server Node ]]";
            logWrite(strRet);
            // Adds one node per record while FaceMatchNodeDbGet returns true.
            while (DbAliveMonitoringInfo.Instance.FaceMatchNodeDbGet(conn, ref rdr, ref id, ref nodeNo, ref ipa))
            {
                // Pads for the log, e.g. id 42 and node 3 appear as "00000042" and "03".
                strRet = "   ID[" + String.Format("{0:D8}", id) + "] Node no[" + String.Format("{0:D2}", nodeNo) + "] IPA[" + ipa + "]";
                logWrite(strRet);
                DtNodeTable.Instance.nodeTableAdd(id, nodeNo, ipa);
            }
            conn.Close();
            // Closing the dialog releases the UI thread blocked in LoadNodeData.
            waitDispOffByThread();
        }

        /// <summary>
        /// Same thread and dialog pattern as LoadNodeData, for one face match node.
        /// </summary>
        private void LoadCamRcvDataByFmNode(string svIpa)
        {
            object[] args = new object[] { svIpa };
            thread = new Thread(new ParameterizedThreadStart(LoadCamRcvDataByFmNodeExecute));
            thread.Start(args);
            waitDispOn("Please wait...");
            thread = null;
        }

        // 最終受信日時を受信O時○分～O時○分 列追加分
        private void LoadCamRcvDataByFmNodeExecute(Object args)
        {
            // Runs on the worker thread and connects to Redis on the node's own address.
            string strFmIp = (string)((Object[])args)[0];
            /***  フェイスマッチノードからRedis情報取得 ***/
            var con = new TeamDev.Redis.RedisDataAccessProvider();
            con.Configuration.LogUnbalancedCommands = true;
            con.Configuration.Host = strFmIp;// ip
            // 6379 is the standard Redis port.
            con.Configuration.Port = 6379;// RedisPort(Default);
            try
            {
                con.Connect();

                // DB4 select
                Object ret_obj = con.WaitComplete(con.SendCommand(TeamDev.Redis.RedisCommand.SELECT, "4"));

                string strRet = "[FM node] " + strFmIp;
                logWrite(strRet);

                // カメラ受信情報取得 キー"camrcv:"
                var camid = string.Empty;
                var recvtm = string.Empty;
                var term = string.Empty;
                var datanum = string.Empty;
                // Keys of the form "camrcv:<camid>" hold the last receive time as a string; the
                // camera id is the second colon-separated part.
                for (int ii = 0; ii < con.Key["camrcv:*"].Length; ii++)
                {
                    string key = con.Key["camrcv:*"].GetValue(ii).ToString();
                    camid = key.Split(':')[1];
                    recvtm = con.Strings[key].Get();
                    // With the "UTC" setting, stored times are converted to local time before they
                    // are saved.
                    if (Properties.Settings.Default.REDIS_TZONE == "UTC")
                    {
                        recvtm = DateTimeUtil.ConvUTCToLocalDateTime(recvtm).ToString();
                    }

                    /***  camrcvテーブルにnode, camid, recvtm格納  ***/
                    DtCamRcvTable.Instance.CamRcvTableAdd(strFmIp, camid, recvtm);
                    strRet = "CamId[" + camid + "] RcvDate[" + recvtm + "]";
                    logWrite(strRet);
                }

                // Keys of the form "cam:<camid>:<term>" are hashes; their data_num count is stored
                // for that camera and term, and the start and end times are only logged.
                for (int ii = 0; ii < con.Key["cam:*"].Length; ii++)
                {
                    string key = con.Key["cam:*"].GetValue(ii).ToString();
                    string[] ds = key.Split(':');
                    camid = ds[1];          // camid
                    term = ds[2];           // term
                    datanum = con.Hash[key].Get("data_num");

                    /***  camrcvテーブルにnode, camid, term, datanum格納 ***/
                    DtCamRcvTable.Instance.CamRcvTableUpdate(strFmIp, camid, term, datanum);

                    strRet = "CamId[" + camid + "] Term[" + term + "] count[" + datanum + "]";
                    logWrite(strRet);

                    logWrite(key + " start_time\t" + con.Hash[key].Get("start_time"));
                    logWrite(key + " end_time\t" + con.Hash[key].Get("end_time"));
                    logWrite(key + " data_num\t" + con.Hash[key].Get("data_num"));
                }
            }
            catch (Exception exp)
            {
                string strRet = "Error- " + exp.Message;
                logWrite(strRet);
            }
            con.Close();

            /***  cameraテーブルからipa取得 ***/
            NpgsqlConnection conn = null;
            // Broker mode reads addresses from "BRK" and direct mode from "OMM", both on the
            // node's IP.
            string dbId = "BRK";
            if (bBroker) dbId = "BRK";
            else dbId = "OMM";
            if (DbConnect.Instance.ConnectPostgre(strFmIp, dbId, ref conn))
            {
                NpgsqlDataReader rdr = null;
                long cameraId = 0;
                string ipa = string.Empty;
                // Sets an IP address on camera rows for each record while CameraIpAddressGet
                // returns true.
                while (DbCameraInfo.Instance.CameraIpAddressGet(bBroker, conn, ref rdr, ref cameraId, ref ipa))
                {
                    DtCamRcvTable.Instance.CamRcvTableIpaSet(strFmIp, cameraId.ToString(), ipa);
                }
                conn.Close();
            }

            // Closes the dialog whether or not either database step succeeded.
            waitDispOffByThread();
        }

        /// <summary>
        /// The receive table is cleared once, then every node adds to it in turn. After each node
        /// the list is rebuilt from the whole table with a fresh window, so the final view holds
        /// all nodes.
        /// </summary>
        private void LoadCamRcvData(DataTable dt)
        {
            DtCamRcvTable.Instance.CamRcvTableInit();
            foreach (DataRow row in dt.Rows)
            {
                string strFmIp = (string)row["ServerIpa"];
                LoadCamRcvDataByFmNode(strFmIp);
                DataTable dtCamRcv = new DataTable();
                ListViewCamClear();
                if (DtCamRcvTable.Instance.CamRcvTableGet(ref dtCamRcv))
                {
                    ListViewCamRcv(dtCamRcv, -1);
                }
            }
        }

        private void ucBtnExport_click(object sender, System.Windows.RoutedEventArgs e)
        {
            ExportButton_Click(sender, e);
        }
        /// <summary>
        /// Refuses to export when the table can't be read or is empty. The completion message
        /// appears once the worker has closed the dialog.
        /// </summary>
        private void ExportButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            //データ取得有無
            DataTable dtTmp = new DataTable();
            if (!DtCamRcvTable.Instance.CamRcvTableGet(ref dtTmp) || dtTmp.Rows.Count == 0)
            {
                MessageBox.Show("Data is nothing !!"+"\r\n"+"You can not export.");
                return;
            }

            thread = new Thread(new ThreadStart(ExportDataExecuteWithListView));
            thread.Start();
            waitDispOn("Please wait...");
            thread = null;
            MessageBox.Show("'Export' is Completed !");

        }
        /// <summary>
        /// Writes the receive table as is to a CSV in the current directory, named with the local
        /// time to the second.
        /// </summary>
        private void ExportDataExecute()
        {
            DataTable dt = new DataTable();
            if (DtCamRcvTable.Instance.CamRcvTableGet(ref dt))
            {
                /***  ファイル生成  ***/
                DateTime nowtime = DateTime.Now;
                string fname = @"./camRcvTable_" ;  
                fname += nowtime.ToString("yyyyMMddHHmmss") + ".csv";
                CsvConvert.Instance.ConvertDataTableToCsv(dt, fname, true);
            }
            waitDispOffByThread();
        }

        // 最終受信日時を受信O時○分～O時○分 列追加分
        private void ExportDataExecuteWithListView()
        {
            // Builds the same columns as the list view, so the CSV matches what was shown.
            DataTable dt = new DataTable();
            if (DtCamRcvTable.Instance.CamRcvTableGet(ref dt))
            {
                DataTable outTable = new DataTable();
                // Starts from the stored window, not the clock, so the exported hours equal the
                // displayed ones.
                Int16 term = _minterm;
                string[] termLabel = new string[TERM_MAX + 1];


                outTable.Columns.Add(M_CAMID, typeof(string));
                outTable.Columns.Add(M_CAMIPA, typeof(string));
                outTable.Columns.Add(M_RCVTM, typeof(string));
                string termCur = string.Empty;
                // Labels come out like "11:00-11:59" and are made the same way as termDataGet's
                // headers, with the UTC offsets 3, 2, 1 and 0.
                for (Int16 ii = 0; ii < TERM_MAX + 1; ii++)
                {
                    string strTerm = string.Empty;
                    if (Properties.Settings.Default.REDIS_TZONE == "UTC")
                    {
                        strTerm = beforeTimeStringGet(_strUtcTime, (Int16)(TERM_MAX - ii));
                    }
                    else
                    {
                        strTerm = String.Format("{0:D2}", term);
                    }
                    if (strTerm == termCur)
                    {
                        strTerm = "*" + strTerm;
                    }
                    termCur = strTerm;
                    termLabel[ii] = strTerm + ":00-" + strTerm + ":59";
                    // The "*" mark matters here: a DataTable rejects two columns with the same
                    // name.
                    outTable.Columns.Add(termLabel[ii], typeof(string));
                    term = incTermPtr(term);
                }

                foreach (System.Data.DataRow row in dt.Rows)
                {
                    // Reset per row so every row reads the same four "TimeNN" columns.
                    term = _minterm;
                    DataRow outRow = outTable.NewRow();
                    outRow[M_CAMID] = (string)row[CAMID];
                    outRow[M_CAMIPA] = (string)row[CAMIPA];
                    outRow[M_RCVTM] = (string)row[RCVTM];
                    for (Int16 ii = 0; ii < TERM_MAX+1; ii++)
                    {
                        string outTerm = "Time" + String.Format("{0:D2}", term);
                        outRow[(string)termLabel[ii]] = (string)row[outTerm];
                        term = incTermPtr(term);
                    }
                    outTable.Rows.Add(outRow);
                }

                /***  ファイル生成  ***/
                DateTime nowtime = DateTime.Now;
                // Two exports within the same second get the same file name.
                string fname = @"./camRcvTable_";
                fname += nowtime.ToString("yyyyMMddHHmmss") + ".csv";
                CsvConvert.Instance.ConvertDataTableToCsv(outTable, fname, true);
            
            }
            // Releases the UI thread blocked in ExportButton_Click.
            waitDispOffByThread();
        }

        private void ImportButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Read at the next load, which decides between broker lookup and the single typed node.
        /// </summary>
        private void ucCbBroker_checked(object sender, System.Windows.RoutedEventArgs e)
        {
            bBroker = true;
        }

        private void ucCbBroker_unchecked(object sender, System.Windows.RoutedEventArgs e)
        {
            bBroker = false;
        }

        /// <summary>
        /// A second click on the same header toggles the direction, and a new header starts
        /// ascending. Only headers whose text equals an M_ name map to a field; any other header
        /// leaves fieldName empty and passes it to the sort as is.
        /// </summary>
        private void m_listView2_ColumnHeaderClick(object sender, RoutedEventArgs e)
        {
            // Get the GridViewColumnHeader
            var headerClicked = e.OriginalSource as GridViewColumnHeader;

            string fieldName = string.Empty;

            if (headerClicked != null)
            {
                // The Padding header is the filler area past the last column, so clicks there are
                // ignored.
                if (headerClicked.Role != GridViewColumnHeaderRole.Padding)
                {
                    if (headerClicked != _lastHeaderClicked)
                    {
                        _sortDirection = _SORT_DIR_ASC;
                    }
                    else
                    {
                        if (_sortDirection == _SORT_DIR_ASC)
                        {
                            _sortDirection = _SORT_DIR_DESC;
                        }
                        else
                        {
                            _sortDirection = _SORT_DIR_ASC;
                        }
                    }

                    string hdName = headerClicked.Column.Header as string;
                    if (hdName == M_CAMID)
                    {
                        fieldName = _CAMERA_ID;
                    }
                    else if (hdName == M_CAMIPA)
                    {
                        fieldName = _CAMERA_IP;
                    }
                    else if (hdName == M_RCVTM)
                    {
                        fieldName = _RCV_DATE;
                    }

                    DataTable dt = new DataTable();
                    // The sorted table is shown with the stored window, so the hour columns don't
                    // shift on re-sort.
                    if (DtCamRcvTable.Instance.CamRcvTableSort(fieldName, _sortDirection, ref dt))
                    {
                        ListViewCamClear();
                        ListViewCamRcv(dt, _minterm);
                    }

                    // Clears the template of the header clicked before, when another header is
                    // clicked.
                    if (_lastHeaderClicked != null)
                    {
                        if (_lastHeaderClicked != headerClicked)
                        {
                            _lastHeaderClicked.Column.HeaderTemplate = null;
                        }
                    }
                    _lastHeaderClicked = headerClicked;
                }
            }
        }
        private void ExportAlarmHistory(string baseDirName)
        {

        }
        /// <summary>
        /// Enables or disables the Load button and IP box together.
        /// </summary>
        private void inputControlEnable(bool status)
        {
            ucBestShotDataLoad.btnLoad.IsEnabled = status;
            ucBestShotDataLoad.ServerIpText.IsEnabled = status;

        }

        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
        }

        private void logWrite(string msg)
        {
            LogWrite.Instance.LogWriteData(msg);
        }

        /// <summary>
        /// ShowDialog blocks the calling UI thread until the dialog is closed.
        /// </summary>
        private void waitDispOn(string msg)
        {
            MessageProc = new ProcMessageWindow(msg);
            MessageProc.ShowDialog();
        }

        private delegate void messageDelegate();
        /// <summary>
        /// Workers can't touch the dialog directly, so the close goes through the page's
        /// Dispatcher; any error is written to the console.
        /// </summary>
        private void waitDispOffByThread()
        {
            try
            {
                this.Dispatcher.Invoke(new messageDelegate(waitDispOff));
            }
            catch (Exception ex)
            {
                Console.WriteLine("waitDispOffByThread: " + ex.Message);
            }
        }

        /// <summary>
        /// Any error while closing is written to the console.
        /// </summary>
        private void waitDispOff()
        {
            try
            {
                MessageProc.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("waitDispOff: " + ex.Message);
            }
        }
    }
}
