/*
 * Shows a tree of brokers and their child nodes loaded from XML, and a grid of receive-status rows
 * for the selected node. Selecting a node or pressing refresh clears the grid, records the node's
 * DataId, and starts a background worker. The worker looks that id up in _dicServerList and
 * fetches numbered status files over HTTP. It parses "time,count" lines, converting the times from
 * UTC to local time. The completion handler then shows the newest rows, up to a configured limit.
 * A failed fetch shows an error label for three seconds before the window unlocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Net;
using System.IO;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Threading;
using System.Globalization;

namespace WellaNor
{
    /// <summary>
    /// RecvStatusWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class RecvStatusWindow : Window
    {
        /// <summary>
        /// Keyed by the DataId after integer parsing and ToString, so "007" and "7" collide and a
        /// non-numeric id becomes "0". AddNodeToTree fills it and the worker reads it.
        /// </summary>
        private Dictionary<string, ServerControl> _dicServerList = new Dictionary<string, ServerControl>();
        private readonly BackgroundWorker worker = new BackgroundWorker();
        /// <summary>
        /// Set on the UI thread before RunWorkerAsync and only read by the worker, so each fetch
        /// targets the node selected when it started.
        /// </summary>
        private string _selectedDataId = string.Empty;
        /// <summary>
        /// Largest numeric DataID among all brokers and nodes, rebuilt by ReadData; ids that do not
        /// parse count as 0.
        /// </summary>
        private long _dataId = 0;
        /// <summary>
        /// Newest status file; older ones are fetched as this name plus ".1", ".2" and so on.
        /// </summary>
        private const string RECVDESTSTS_FILENAME = "BestShotLimited.txt";
        /// <summary>
        /// Outcome of HttpGetFile. GetRecvStsFile moves to the next file on FILE_NO_CONTENTS, stops
        /// the series on FILE_NOT_FOUND, parses on GOT_FILE, and treats CONN_NG or UNKNOWN as
        /// failure.
        /// </summary>
        private enum E_HTTP_RESULT
        {
            UNKNOWN = -2,
            CONN_NG = -1,
            GOT_FILE = 0,
            FILE_NO_CONTENTS = 1,
            FILE_NOT_FOUND = 2,
        }

        /// <summary>
        /// Rows bound to the grid; cleared at each fetch start and replaced wholesale when a fetch
        /// completes.
        /// </summary>
        private List<RecvStsLogItem> _recvStsLists;

        /// <summary>
        /// Keeps the error label on screen for 3000 ms after a failed fetch, then restores the
        /// normal view.
        /// </summary>
        private DispatcherTimer _gideDispTimer = new DispatcherTimer();

        public ObservableCollection<TreeSource> TreeRoot { get; set; }

        public RecvStatusWindow()
        {
            InitializeComponent();

            // Refresh stays disabled until StartGetRecvSts finds a selected node, so it cannot
            // fire with nothing to fetch.
            progRecvBack.Visibility = Visibility.Collapsed;
            BtnRefresh.IsEnabled = false;

            // Timer is only configured here; it is started by a failed fetch and stops itself on
            // its first tick.
            _gideDispTimer.Interval = TimeSpan.FromMilliseconds(3000);
            _gideDispTimer.Tick += new EventHandler(_gideDispTimer_Tick);

            InitDataGrid();
            SetupLang();

            // Bound here so the tree has a collection even when ReadData finds no XML and leaves
            // it empty.
            this.TreeRoot = new ObservableCollection<TreeSource>();
            this.TreeFaceServer.ItemsSource = this.TreeRoot;

            this.ReadData();

            worker.WorkerSupportsCancellation = true; //For Cancel
            worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
            worker.ProgressChanged += new ProgressChangedEventHandler(Worker_ProgressChanged);

            double left = 0;
            double top = 0;

            // Places the window in the bottom-right corner of the work area: a 1920x1040 area and
            // a 400x300 window give Left 1520 and Top 740.
            left = SystemParameters.WorkArea.Width - this.Width;
            top = SystemParameters.WorkArea.Height - this.Height;

            this.Left = left;
            this.Top = top;
        }

        /// <summary>
        /// DBGセットアップ
        /// </summary>
        private void InitDataGrid()
        {
            // Must exist before StartGetRecvSts, which calls Clear on it.
            _recvStsLists = new List<RecvStsLogItem>();
            UpdateList();
        }

        /// <summary>
        /// リストを再描画する。
        /// </summary>
        private void UpdateList()
        {
            try
            {
                // A new read-only wrapper is assigned each time so the grid gets a fresh
                // ItemsSource and redraws; the wrapper views _recvStsLists rather than copying it.
                this.dtgridLog.ItemsSource = new System.Collections.ObjectModel.ReadOnlyCollection<RecvStsLogItem>(_recvStsLists);
                this.LblCount.Content = string.Format(LangCtl.GetText("msg3006"), _recvStsLists.Count); // 表示件数： {0} 件
            }
            catch (Exception ex)
            {
                Utils.DBGTrace("Exception:" + ex.ToString());
            }
        }

        /// <summary>
        /// 言語情報の反映
        /// </summary>
        private void SetupLang()
        {
            this.LblTitle.Content = LangCtl.GetText("msg3001"); // 受信状態
            this.BtnOK.Content = LangCtl.GetText("msg2002"); // 閉じる
            // Column headers are set by fixed index, so the grid must define at least these two
            // columns in this order.
            this.dtgridLog.Columns[0].Header = LangCtl.GetText("msg3002"); // 発生日時
            this.dtgridLog.Columns[1].Header = LangCtl.GetText("msg3003"); // 破棄された件数
            this.BtnRefresh.Content = LangCtl.GetText("msg3004"); // 表示更新
            this.LblError.Content = LangCtl.GetText("msg3005"); // データの取得に失敗しました。
        }

        private void LblTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove requires the left button to be down, which is why the state is checked
                // and any exception swallowed.
                if (e.ButtonState != MouseButtonState.Pressed) return;
                this.DragMove();
            }
            catch { }
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ReadData()
        {
            if (XmlData.ReadXml())
            {
                // The tree is detached first because AddNodeToTree adds into this.TreeRoot, which
                // is replaced here and rebound only after the loop.
                this.TreeFaceServer.ItemsSource = null;
                this.TreeRoot = new ObservableCollection<TreeSource>();

                this._dataId = 0;
                // Cleared so a reload does not report every existing node as a duplicate id.
                this._dicServerList.Clear();

                foreach (var broker in XmlData.AsfServers.BrokerList)
                {
                    TreeSource rootSource = AddNodeToTree("0", broker.IPAddr, broker.IPPort, broker.Name, broker.DataID, null);
                    if (this._dataId < Utils.GetInt(broker.DataID, 0))
                    {
                        this._dataId = Utils.GetInt(broker.DataID, 0);
                    }

                    // Each broker scans the whole node list and keeps the nodes whose BrokerID
                    // matches, appending them as type "1" children.
                    foreach (var fm in XmlData.AsfServers.FMNodeList)
                    {
                        if (fm.BrokerID == broker.BrokerID)
                        {
                            AddNodeToTree("1", fm.IPAddr, fm.IPPort, fm.Name, fm.DataID, rootSource);
                            if (this._dataId < Utils.GetInt(fm.DataID, 0))
                            {
                                this._dataId = Utils.GetInt(fm.DataID, 0);
                            }
                        }
                    }
                }
                this.TreeFaceServer.ItemsSource = this.TreeRoot;
            }
        }

        private TreeSource AddNodeToTree(string nodeType, string ipAddr, string ipPort, string name, string dataId, TreeSource ts)
        {
            TreeSource node = new TreeSource();
            node.NodeType = nodeType;
            node.IPAddr = ipAddr;
            node.IPPort = ipPort;
            node.IsExpanded = false;
            node.ServerName = name;
            node.DataId = Utils.GetInt(dataId, 0);

            // Type "0" is a broker root, drawn in aquamarine and added at the top level. Any other
            // type is a child, drawn in yellow.
            if (nodeType == "0")
            {
                node.TextColor = new SolidColorBrush(Colors.Aquamarine);
            }
            else
            {
                node.TextColor = new SolidColorBrush(Colors.Yellow);
            }

            if (nodeType == "0")
            {
                this.TreeRoot.Add(node);
            }
            else
            {
                // A child goes under ts, or under ts.Parent when ts itself is a child. Passing a
                // child therefore adds a sibling. With ts null, the node is registered but never
                // shown.
                if (ts != null)
                {
                    if (ts.Parent != null)
                    {
                        ts.Parent.Add(node);
                        ts.Parent.IsExpanded = true;
                    }
                    else
                    {
                        ts.Add(node);
                        ts.IsExpanded = true;
                    }
                }
            }

            // Snapshot handed to the worker; NodeType is parsed to int while port and DataID stay
            // raw strings, and Status is copied once here.
            ServerControl sv = new ServerControl()
            {
                NodeType = Utils.GetInt(nodeType, 0),
                IPAddr = ipAddr,
                IPPort = ipPort,
                DataID = dataId,
                Name = name,
                Status = node.Status,
            };


            // On a duplicate id, the error box is shown but the node still stays in the tree.
            // Selecting it fetches from the server registered first under that id.
            if (!_dicServerList.ContainsKey(node.DataId.ToString()))
            {
                _dicServerList.Add(node.DataId.ToString(), sv);
            }
            else
            {
                MessageBox.Show(LangCtl.GetText("mbx0005"), "", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            return node;
        }

        /// <summary>
        /// ツリー選択変更イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeFaceServer_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            this.StartGetRecvSts();
        }

        /// <summary>
        /// 更新ボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.StartGetRecvSts();
        }

        private void StartGetRecvSts()
        {
            try
            {
                // The grid is cleared before the busy and selection checks. Old rows therefore
                // vanish even when no new fetch starts, though a fetch already running will still
                // fill the grid when it finishes.
                this._recvStsLists.Clear();
                this.UpdateList();

                if (worker.IsBusy) return;

                TreeSource ts = (TreeSource)this.TreeFaceServer.SelectedItem;
                if (ts == null) return;
                // Refresh becomes usable from the first successful selection onward.
                BtnRefresh.IsEnabled = true;

                this._selectedDataId = ts.DataId.ToString();

                try
                {
                    // The grid stays disabled until the completion handler or the error timer
                    // re-enables it, which blocks new selections mid-fetch.
                    this.mainGrid.IsEnabled = false;
                    this.progRecvBack.Visibility = Visibility.Visible;
                    this.progRecv.Visibility = Visibility.Visible;
                    this.LblError.Visibility = Visibility.Collapsed;

                    this.worker.RunWorkerAsync();
                }
                catch (Exception ex)
                {
                    Utils.DBGTrace("Exception:" + ex.ToString());

                    // Undoes the busy display when RunWorkerAsync throws, so the window is not
                    // left locked.
                    this.mainGrid.IsEnabled = true;
                    this.progRecvBack.Visibility = Visibility.Collapsed;
                    this.progRecv.Visibility = Visibility.Collapsed;
                    this.LblError.Visibility = Visibility.Collapsed;

                }
            }
            catch (Exception ex)
            {
                Utils.DBGTrace("Exception:" + ex.ToString());
            }
        }

        /// <summary>
        /// Runs on the worker thread. A null Result reports failure to the completion handler,
        /// while a list, even an empty one, reports success.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            e.Result = null;

            List<RecvStsLogItem> stsList = new List<RecvStsLogItem>();

            // An id missing from the dictionary leaves Result null, which the completion handler
            // shows as a fetch error.
            if (!this._dicServerList.ContainsKey(this._selectedDataId)) return;
            ServerControl svc = this._dicServerList[this._selectedDataId];
            if (svc == null) return;

            bool isError = false;
            bool flagExit = false;
            // The bound is inclusive: a limit of 3 fetches the base file plus ".1" to ".3", four
            // files at most.
            for (int fextid = 0; fextid <= ParamArr.GetParamInt("MAX_RECV_REST_STS_FILE_COUNT"); fextid++)
            {
                // Window_Closed requests cancellation, which is only seen between files; rows
                // gathered so far are still returned as the result.
                if (worker.CancellationPending) break;

                if (!GetRecvStsFile(fextid, svc, ref stsList, ref flagExit))
                {
                    isError = true;
                    break;
                }
                // With a line limit of 100, files giving 60 and then 50 rows stop the loop at 110.
                // The completion handler then keeps the newest 100.
                if (flagExit || stsList.Count >= ParamArr.GetParamInt("RECV_REST_STS_LINE_COUNT"))
                {
                    // 規定数以上取得できている場合は終了
                    break;
                }
            }

            if (!isError)
            {
                e.Result = stsList;
            }
        }

        /// <summary>
        /// 指定にファイルを取得してList<RecvStsLogItem>に設定する
        /// </summary>
        /// <param name="stsList"></param>
        /// <param name="fextid"></param>
        private bool GetRecvStsFile(int fextid, ServerControl svc, ref List<RecvStsLogItem> stsList, ref bool fExit)
        {
            // Appends parsed rows for one file to stsList. It returns false only when the server
            // could not be reached, and sets fExit when the series should end.
            try
            {
                string fileName = RECVDESTSTS_FILENAME;
                // Index 0 is the bare name; index 2 gives "BestShotLimited.txt.2".
                if (fextid > 0)
                {
                    fileName = fileName + "." + fextid.ToString();
                }

                string fileContens = string.Empty;
                E_HTTP_RESULT result = E_HTTP_RESULT.UNKNOWN;
                string checkURL = this.MakeCheckUrl(svc.IPAddr, Utils.GetInt(svc.IPPort, 0), fileName);
                this.HttpGetFile(checkURL, out result, out fileContens, svc.DataID);
                switch (result)
                {
                    // Also returned when reading the body failed, so the loop simply moves on to
                    // the next file.
                    case E_HTTP_RESULT.FILE_NO_CONTENTS: // ファイルの内容が0byte
                        return true;
                    // A missing file ends the series without error, so the rows gathered so far
                    // become the result.
                    case E_HTTP_RESULT.FILE_NOT_FOUND:
                        fExit = true;
                        return  true;
                    case E_HTTP_RESULT.GOT_FILE:
                        if (!string.IsNullOrEmpty(fileContens))
                        {
                            // Splitting on CR and LF separately with empties removed handles CRLF,
                            // LF and CR endings and drops blank lines.
                            var splitFileLines = fileContens.Split(new string[] { "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string line in splitFileLines)
                            {
                                string[] elms= line.Split(new char[] {','});
                                // Lines without exactly two comma-separated fields are skipped
                                // silently.
                                if (elms.Length == 2)
                                {
                                    string strDttm = elms[0];
                                    string strCount = elms[1];
                                    // The time field carries minutes only, so ":00" is appended to
                                    // fit the seconds-based formats; "yyyy/MM/dd HH:mm" becomes
                                    // "yyyy/MM/dd HH:mm:00".
                                    DateTime dtDttm = this.GetLocalDateTimeFromUTCStr(strDttm + ":00");
                                    // MinValue marks a time that failed to parse; such lines are
                                    // dropped.
                                    if (dtDttm != DateTime.MinValue)
                                    {

                                        RecvStsLogItem recvSts = new RecvStsLogItem()
                                        {
                                            OccurenceDttm = dtDttm.ToString("yyyy/MM/dd HH:mm", CultureInfo.InvariantCulture),
                                            DiscardedDataCount = Utils.GetInt(strCount,0)
                                        };

                                        stsList.Add(recvSts);
                                    }
                                }
                            }
                        }
                        break;
                    // Connection failure or an unknown outcome; returning false makes the worker
                    // abandon all rows and report an error.
                    default:
                        fExit = true;
                        return  false;
                }
            }
            catch (Exception ex)
            {
                // A parse exception keeps the rows already added and returns true, so the loop
                // continues with the next file.
                Utils.DBGTrace("Exception:" + ex.ToString());
            }

            return true;
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// 処理完了時のイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The finally block reads this to choose between the error display and the normal
            // unlock, so every early return must leave it set correctly.
            Visibility err = System.Windows.Visibility.Collapsed;

            try
            {
                if (e == null) return;

                if (e.Cancelled) return;

                // Null means the worker failed or could not find the server, so the error display
                // is chosen.
                if (e.Result == null)
                {    // 件数取得に失敗
                    err = System.Windows.Visibility.Visible;
                    return;
                }

                // 受信不可になった日時の一覧を取得
                try
                {
                    // Sorting descending by the formatted time string puts the newest first, then
                    // the row limit is applied across all fetched files.
                    var sortedListItem = (e.Result as List<RecvStsLogItem>).OrderByDescending(x => x.OccurenceDttm).Take(ParamArr.GetParamInt("RECV_REST_STS_LINE_COUNT"));
                    this._recvStsLists = new List<RecvStsLogItem>(sortedListItem);
                    this.UpdateList();
                }
                catch (Exception ex)
                {
                    Utils.DBGTrace("Exception:" + ex.ToString());
                }
                return;
            }
            catch (Exception ex)
            {
                Utils.DBGTrace("Exception:" + ex.ToString());
            }
            finally
            {
                // On success the overlay is hidden and the grid re-enabled. On error the overlay
                // stays, the spinner turns into the error label, and the grid stays locked until
                // the timer ticks.
                this.progRecvBack.Visibility = err;
                if (err == System.Windows.Visibility.Visible)
                {
                    this.progRecv.Visibility = System.Windows.Visibility.Collapsed;
                    this.LblError.Visibility = System.Windows.Visibility.Visible;
                    _gideDispTimer.Start();
                }
                else
                {
                    this.mainGrid.IsEnabled = true;
                }
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.worker != null)
                {
                    if (this.worker.IsBusy)
                    {
                        // CancelAsync only raises CancellationPending; the worker notices it
                        // before its next file request.
                        this.worker.CancelAsync();
                    }
                }
            }
            catch { }
        }

        private void _gideDispTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopped on the first tick so the error view lasts one interval only.
                _gideDispTimer.Stop();
            }
            catch { }
            finally
            {
                this.progRecvBack.Visibility = System.Windows.Visibility.Collapsed;
                // Spinner is restored but hidden with its overlay, ready for the next fetch to
                // show it.
                this.progRecv.Visibility = System.Windows.Visibility.Visible;
                this.LblError.Visibility = System.Windows.Visibility.Collapsed;
                this.mainGrid.IsEnabled = true;
            }
        }

        /// <summary>
        /// 件数取得用のURLを生成する
        /// </summary>
        /// <param name="host"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        private string MakeCheckUrl(string host, int port, string file)
        {
            string scheme = "http";
            return string.Format("{0}://{1}/asf900/{2}", scheme, host, file);
        }

        /// <summary>
        /// HTTPメソッドで指定したファイルを取得する
        /// </summary>
        /// <param name="url"></param>
        /// <param name="result"></param>
        /// <param name="svrDataId"></param>
        /// <returns></returns>
        private void HttpGetFile(string url, out E_HTTP_RESULT result, out string fileContens, string svrDataId)
        {
            // Defaults kept if the request cannot even be created.
            result = E_HTTP_RESULT.UNKNOWN;
            fileContens = string.Empty;
            HttpWebRequest request = null;

            try
            {
                request = (HttpWebRequest)HttpWebRequest.Create(url);
                request.Method = "GET";
                // HttpWebRequest timeouts are in milliseconds: one for getting the response, one
                // for each read of the body.
                request.Timeout = ParamArr.GetParamInt("HTTP_CONN_TIMER");
                request.ReadWriteTimeout = ParamArr.GetParamInt("HTTP_READWRITE_TIMER");
                // No proxy and no keep-alive, so each request opens and closes its own direct
                // connection.
                request.Proxy = null;
                request.KeepAlive = false;
                request.UserAgent = "ASFErrorChecker";
                request.Credentials = CredentialCache.DefaultCredentials;

                HttpWebResponse response = null;
                try
                {
                    // GetResponse throws WebException for error status codes, so a 404 reaches the
                    // ProtocolError branch below rather than the else branch.
                    response = (HttpWebResponse)request.GetResponse();

                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        result = E_HTTP_RESULT.GOT_FILE;

                        try
                        {
                            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.COMM, LogUtil.LKind2.SEND, svrDataId) + url);

                            StreamReader aStreamReader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
                            fileContens = aStreamReader.ReadToEnd();
                            aStreamReader.Close();

                            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.COMM, LogUtil.LKind2.RECV, svrDataId)
                                + "FileContents:" + fileContens.Replace("\r\n", "<CR><LF>").Replace("\n", "<LF>")
                                );
                        }
                        catch (Exception ex)
                        {
                            // A read failure after a 200 reply becomes FILE_NO_CONTENTS; the
                            // caller then skips this file and carries on instead of failing.
                            result = E_HTTP_RESULT.FILE_NO_CONTENTS;
                            LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId) + Properties.Resources.ERRLOG_EXCEPTION + ex.Message);
                        }
                    }
                    else
                    {
                        // A non-OK reply that does not throw is treated as a missing file.
                        result = E_HTTP_RESULT.FILE_NOT_FOUND;
                    }
                }
                catch (WebException webex)
                {
                    // ProtocolError means the server answered with an error status, and every such
                    // status counts as not found. Timeouts, refused connections and name failures
                    // become CONN_NG.
                    if (webex.Status == WebExceptionStatus.ProtocolError)
                    {
                        result = E_HTTP_RESULT.FILE_NOT_FOUND;
                    }
                    else
                    {
                        result = E_HTTP_RESULT.CONN_NG;
                    }
                }
                catch (Exception ex)
                {
                    LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId) + Properties.Resources.ERRLOG_EXCEPTION + ex.Message);

                    result = E_HTTP_RESULT.CONN_NG;
                }
                finally
                {
                    // Closing the response frees the connection whatever the outcome.
                    if (response != null)
                    {
                        response.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId) + Properties.Resources.ERRLOG_EXCEPTION + ex.ToString());
                result = E_HTTP_RESULT.CONN_NG;
            }
        }

        /// <summary>
        /// UTC日時をLocalTime日時へ変換します。
        /// </summary>
        /// <param name="utcStr"></param>
        /// <returns></returns>
        private DateTime GetLocalDateTimeFromUTCStr(string utcStr)
        {
            // MinValue is returned on any parse failure, and GetRecvStsFile tests for exactly that
            // value.
            DateTime localDate = DateTime.MinValue;

            try
            {
                // 現地時間に変換
                string[] formats = 
                    { 
                        "yyyy-MM-dd HH:mm:ss.fff", 
                        "yyyy-MM-dd HH:mm:ss",
                        "yyyy-M-d H:m:s.fff",
                        "yyyy-M-d H:m:s",
                        "yyyy/MM/dd HH:mm:ss.fff", //2010/02/04 10:21:29.000
                        "yyyy/MM/dd HH:mm:ss", //2010/02/04 10:21:29
                        "yyyy/M/d H:m:s.fff",   //2010/2/4 10:21:29.000
                        "yyyy/M/d H:m:s"   //2010/2/4 10:21:29
                    };

                // ParseExact tries each format in turn; AssumeUniversal reads the zone-less string
                // as UTC, and the value ends in local time.
                localDate = DateTime.ParseExact(utcStr, formats, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.AssumeUniversal);
                // ローカルタイムに変換
                localDate = localDate.ToLocalTime();
            }
            catch (Exception ex)
            {
                Utils.DBGTrace("Exception:" + ex.ToString());
            }
            return localDate;
        }

        /// <summary>
        /// Called from outside the window to set one tree item's status. StrParam1 is the address,
        /// IntParam1 the node type, IntParam2 the port, StrParam2 the data id and IntParam3 the new
        /// status. The ServerControl copies in _dicServerList keep their original status.
        /// </summary>
        public void UpdateStatus(CtrlQueItem qitem)
        {
            try
            {
                foreach (var item in this.TreeRoot)
                {
                    // A matching root ends the search at once. Otherwise its children are checked,
                    // and every matching child is updated without stopping.
                    if (item.IPAddr == qitem.StrParam1 && Utils.GetInt(item.NodeType, 0) == qitem.IntParam1
                        && Utils.GetInt(item.IPPort, 0) == qitem.IntParam2 && item.DataId == Utils.GetInt(qitem.StrParam2, 0))
                    {
                        item.Status = qitem.IntParam3;
                        break;
                    }
                    else if (item.Children != null)
                    {
                        foreach (var cld in item.Children)
                        {
                            if (cld.IPAddr == qitem.StrParam1 && Utils.GetInt(cld.NodeType, 0) == qitem.IntParam1
                                && Utils.GetInt(cld.IPPort, 0) == qitem.IntParam2 && cld.DataId == Utils.GetInt(qitem.StrParam2, 0))
                            {
                                cld.Status = qitem.IntParam3;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
