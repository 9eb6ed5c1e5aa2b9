/*
 * Polls configured servers over HTTP for a set of text files and turns each file's appearance,
 * change or disappearance into per-server status changes and messages for the main window's queue.
 * A timer tick on a pool thread queues a batch of check requests per server, then a TIMER_RESTART
 * item, into a static concurrent queue. The single worker thread started by Start drains that
 * queue one item at a time through ProcessQueue. Per-server state lives in a dictionary keyed by
 * DataID, and HttpErrCount, kept by the status check, lets the other checks skip a failing server.
 * TIMER_RESTART also drives a daily deletion of dated log folders.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;

namespace WellaNor
{
    /// <summary>
    /// Construction reads settings and loads the server table; Start launches the worker and then
    /// the timer, and Stop undoes both in reverse order and empties the queue.
    /// </summary>
    public class MonitoringProc : IDisposable
    {
        /// <summary>
        /// Outcome of HttpGetFile. GOT_FILE is a 200 response whose body was read; FILE_NOT_FOUND
        /// covers any other non-exception response and protocol errors below 500; CONN_NG covers
        /// 500 and above and transport failures. Every check treats any value other than GOT_FILE
        /// and FILE_NOT_FOUND as a failed connection.
        /// </summary>
        private enum E_HTTP_RESULT
        {
            /// <summary>
            /// Starting value only; HttpGetFile replaces it on every path it takes.
            /// </summary>
            UNKNOWN = -2,
            CONN_NG = -1,
            GOT_FILE = 0,
            /// <summary>
            /// Set only when a 200 response arrived but reading its body threw.
            /// </summary>
            FILE_NO_CONTENTS = 1,
            FILE_NOT_FOUND = 2,
        }

        /// <summary>
        /// The one code accepted on the first line of the DB repair file; Enum.IsDefined against
        /// this type rejects every other number.
        /// </summary>
        private enum E_DB_REPAIR_CODE
        {
            ID_MISMATCH = 103
        }

        /// <summary>
        /// Codes accepted on the first line of the MDDB repair file; each selects its own message
        /// ID and recovery-time handling in CheckEventFile.
        /// </summary>
        private enum E_MDDB_REPAIR_CODE
        {
            DB_INIT = 101,
            RECOVER_BACKUP = 102,
            ID_MISMATCH = 103
        }

        /// <summary>
        /// Static, so shared by every instance. ThreadRun sets it true before signalling readiness,
        /// StartMainThread decides success from it, and the timer handler ignores ticks while it is
        /// false.
        /// </summary>
        static private bool _fStarted = false;
        // メインスレッドへの命令をキューイングするキューリスト
        static private ConcurrentQueue<CtrlQueItem> _mainQueue = new ConcurrentQueue<CtrlQueItem>();

        /// <summary>
        /// Holds the worker's new-item, exit and initialized events; recreated by each
        /// StartMainThread and set to null by StopMainThread, which also stops Enqueue from
        /// signalling.
        /// </summary>
        private ThreadSyncEvents _syncEventsMainProc = null;
        private Thread _mainProcTread = null;
        /// <summary>
        /// Fires once 100 ms after Start and later at _stsCheckInterval, but each tick stops it and
        /// only the worker's handling of TIMER_RESTART starts it again.
        /// </summary>
        private System.Timers.Timer _stsCheckTimer = null;

        /// <summary>
        /// Server table keyed by DataID; each entry keeps its error counter, status and failure and
        /// event records across polls. It also serves as the lock object for the timer handler and
        /// for DB_UPDATE.
        /// </summary>
        private Dictionary<string, ServerControl> _dicServerList = new Dictionary<string, ServerControl>();

        /// <summary>
        /// Overwritten in the constructor by STSCHECK_INTERVAL; applied from the first tick onward.
        /// </summary>
        private int _stsCheckInterval = 15000;   //微調整値 メインタイマー間隔[ms]

        /// <summary>
        /// Next moment at which log folders may be deleted; MinValue makes the first TIMER_RESTART
        /// delete straight away.
        /// </summary>
        private DateTime _logDelDttm = DateTime.MinValue;
        /// <summary>
        /// Parent folder of the dated log folders; empty turns log deletion off.
        /// </summary>
        private string _logBaseFolder = string.Empty;

        /// <summary>
        /// Days of dated log folders to keep; GetLogInfo forces it to at least 1.
        /// </summary>
        private int _logKeepDays = 30;
        /// <summary>
        /// Daily deletion time as four characters, hours then minutes, such as "0230".
        /// </summary>
        private string _logDelTime = "0000";

        /// <summary>
        /// Constructor
        /// </summary>
        public MonitoringProc()
        {
            // Reset so that StartMainThread judges only whether this instance's worker reached its
            // start-up.
            _fStarted = false;

            _stsCheckInterval = ParamArr.GetParamInt("STSCHECK_INTERVAL");

            // Full refresh before the timer exists, so the very first tick already sees every
            // configured server.
            UpdateControlData(true);

            _stsCheckTimer = new System.Timers.Timer();
            // The short first interval makes the first poll run almost at once after Start; the
            // handler switches to the configured interval on that first tick.
            _stsCheckTimer.Interval = 100d;
            _stsCheckTimer.Elapsed += _stsCheckTimer_Elapsed;


            // 正当性確認コールバックメソッドの登録
            System.Net.ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(
              delegate (object sender, X509Certificate certification, X509Chain chain, System.Net.Security.SslPolicyErrors errors)
              {
                  // 証明書の検証結果を返す
                  return errors == System.Net.Security.SslPolicyErrors.None;
              }
            );
            // TLS1.1とTLS1.2で通信するよう指定
            System.Net.ServicePointManager.SecurityProtocol =
                SecurityProtocolType.Tls11 | //TLS1.1
                SecurityProtocolType.Tls12;  //TLS1.2

            //ログ出力情報の取得
            GetLogInfo();
        }

        /// <summary>
        /// ログ出力情報の取得
        /// </summary>
        private void GetLogInfo()
        {
            // Any exception here empties _logBaseFolder, which disables CheckLogDelete; keep days
            // and deletion time keep whatever values they held when it happened.
            try
            {
                string logFilePath = LogUtil.GetLogFilePath();
                //ログファイル出力パスから、日付(yyyyMMdd)フォルダを削除したものがログ出力ベースフォルダ
                _logBaseFolder = Path.GetDirectoryName(logFilePath);
                // For a log file path of the form base\yyyyMMdd\name.log, the first
                // GetDirectoryName gives base\yyyyMMdd and this second call gives base, the folder
                // ExecLogDelete scans.
                _logBaseFolder = Path.GetDirectoryName(_logBaseFolder);

                _logKeepDays = ParamArr.GetParamInt("LOG_KEEP_DAYS");
                // Zero or a negative setting becomes 1, which keeps today's and the previous day's
                // folders.
                if (_logKeepDays <= 0)
                {
                    _logKeepDays = 1;
                }

                _logDelTime = ParamArr.GetParamStr("LOG_DEL_TIME");
                // Only the length is validated; any value that is not exactly four characters
                // falls back to midnight.
                if (string.IsNullOrEmpty(_logDelTime) || _logDelTime.Length != 4)
                {
                    _logDelTime = "0000";
                }
            }
            catch (Exception ex)
            {
                _logBaseFolder = string.Empty;
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                    + Properties.Resources.ERRLOG_EXCEPTION + ex.ToString());
            }
        }

        /// <summary>
        /// 設定ファイルデータ取得
        /// </summary>
        /// <param name="fRefresh"></param>
        private void UpdateControlData(bool fRefresh)
        {
            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "") + Properties.Resources.LOG_MAINPROC_102);

            // 初期取得時はリストクリア
            if (fRefresh)
            {
                // With fRefresh the table is rebuilt from scratch, dropping every server's
                // counters and failure state; without it, servers missing from the file stay in
                // the table.
                _dicServerList.Clear();
            }

            //定義ファイル読み込み
            if (XmlData.ReadXml())
            {
                foreach (Broker broker in XmlData.AsfServers.BrokerList)
                {
                    ServerControl sc;
                    // A DataID already present, from an earlier load or from earlier in this pass,
                    // is updated in place instead of added.
                    if (_dicServerList.ContainsKey(broker.DataID))
                    {
                        // すでにリストにある場合は、情報を更新(状態は引き継ぐ)
                        sc = _dicServerList[broker.DataID];
                        sc.IPAddr = broker.IPAddr;
                        sc.IPPort = broker.IPPort;
                        sc.Name = broker.Name;
                    }
                    else
                    {
                        // サーバーリストに新規登録
                        sc = new ServerControl
                        {
                            IPAddr = broker.IPAddr,
                            IPPort = broker.IPPort,
                            Name = broker.Name,
                            DataID = broker.DataID,
                            NodeType = Utils.GetInt("0", 0),
                        };
                        // Broker entries get NodeType from "0"; FM nodes below get it from "1",
                        // and this value is copied into every check request for the server.
                        _dicServerList.Add(broker.DataID, sc);
                    }
                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                        + Properties.Resources.msg0136 + ":DataID=" + broker.DataID + ":" + broker.IPAddr);
                }

                // Runs after the broker loop, so an FM node sharing a broker's DataID updates that
                // broker's entry and keeps its NodeType from "0".
                foreach (FMNode node in XmlData.AsfServers.FMNodeList)
                {
                    ServerControl sc;
                    if (_dicServerList.ContainsKey(node.DataID))
                    {
                        // すでにリストにある場合は、情報を更新(状態は引き継ぐ)
                        sc = _dicServerList[node.DataID];
                        sc.IPAddr = node.IPAddr;
                        sc.IPPort = node.IPPort;
                        sc.Name = node.Name;
                    }
                    else
                    {
                        // サーバーリストに新規登録
                        sc = new ServerControl
                        {
                            IPAddr = node.IPAddr,
                            IPPort = node.IPPort,
                            Name = node.Name,
                            DataID = node.DataID,
                            NodeType = Utils.GetInt("1", 0),
                        };
                        _dicServerList.Add(node.DataID, sc);
                    }
                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                        + Properties.Resources.msg0137 + ":DataID=" + node.DataID + ":" + node.IPAddr);
                }
            }

            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "") + Properties.Resources.LOG_MAINPROC_103);

            return;
        }

        /// <summary>
        /// メインタイマー経過時の処理
        /// </summary>
        private void _stsCheckTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Ticks that arrive while _fStarted is false are ignored and the timer keeps running
            // at its current interval.
            if (_fStarted)
            {
                // Stopping first prevents a second tick from queueing another batch while this one
                // is still being worked through.
                _stsCheckTimer.Stop();
                // The interval is measured from when the worker restarts the timer, so the real
                // period is the batch's processing time plus this value.
                _stsCheckTimer.Interval = _stsCheckInterval;

                // The lock keeps the table from being rewritten by a DB_UPDATE on the worker
                // thread while requests are built from it.
                lock (_dicServerList) { RequestStatusCheck(); }
                // Queued after every check, so by FIFO order the timer restarts only once this
                // tick's checks have all run.
                RequestTimerRestart();
            }
        }

        /// <summary>
        /// 状態チェックのリクエスト
        /// </summary>
        private void RequestStatusCheck()
        {
            // Queues ten requests per server, all carrying the same NodeType, port from
            // Utils.GetInt(IPPort, 0), address and DataID; the checks read DataID from StrParam2
            // and the host from StrParam1.
            foreach (KeyValuePair<string, ServerControl> pair in _dicServerList)
            {
                ServerControl sc = pair.Value;
                // The status check is queued first because it maintains HttpErrCount, which every
                // later check for the same server reads before deciding whether to poll.
                CtrlQueItem item = new CtrlQueItem(CtrlQueItem.CONT_CODE.EXEC_STATUSCHECK,
                    sc.NodeType, Utils.GetInt(sc.IPPort, 0), sc.IPAddr, sc.DataID);
                Enqueue(item);

                // MDDBエラー検出チェックリクエスト
                item = new CtrlQueItem(CtrlQueItem.CONT_CODE.EXEC_MDDBCHECK,
                    sc.NodeType, Utils.GetInt(sc.IPPort, 0), sc.IPAddr, sc.DataID);
                Enqueue(item);

                // DBエラー検出チェックリクエスト
                item = new CtrlQueItem(CtrlQueItem.CONT_CODE.EXEC_DBCHECK,
                    sc.NodeType, Utils.GetInt(sc.IPPort, 0), sc.IPAddr, sc.DataID);
                Enqueue(item);

                // MDDBエラー回復開始通知検出チェックリクエスト
                item = new CtrlQueItem(CtrlQueItem.CONT_CODE.EXEC_MDDB_REPAIR_START_CHECK,
                    sc.NodeType, Utils.GetInt(sc.IPPort, 0), sc.IPAddr, sc.DataID);
                Enqueue(item);

                // MDDBエラー回復通知検出チェックリクエスト
                item = new CtrlQueItem(CtrlQueItem.CONT_CODE.EXEC_MDDB_REPAIR_CHECK,
                    sc.NodeType, Utils.GetInt(sc.IPPort, 0), sc.IPAddr, sc.DataID);
                Enqueue(item);

                // DBエラー回復開始通知検出チェックリクエスト
                item = new CtrlQueItem(CtrlQueItem.CONT_CODE.EXEC_DB_REPAIR_START_CHECK,
                    sc.NodeType, Utils.GetInt(sc.IPPort, 0), sc.IPAddr, sc.DataID);
                Enqueue(item);

                // DBエラー回復通知検出チェックリクエスト
                item = new CtrlQueItem(CtrlQueItem.CONT_CODE.EXEC_DB_REPAIR_CHECK,
                    sc.NodeType, Utils.GetInt(sc.IPPort, 0), sc.IPAddr, sc.DataID);
                Enqueue(item);

                // 再起動通知検出チェックリクエスト
                item = new CtrlQueItem(CtrlQueItem.CONT_CODE.EXEC_SERVICE_RESTART_CHECK,
                    sc.NodeType, Utils.GetInt(sc.IPPort, 0), sc.IPAddr, sc.DataID);
                Enqueue(item);

                // 運用状態開始通知検出チェックリクエスト
                item = new CtrlQueItem(CtrlQueItem.CONT_CODE.EXEC_SERVICE_START_CHECK,
                    sc.NodeType, Utils.GetInt(sc.IPPort, 0), sc.IPAddr, sc.DataID);
                Enqueue(item);

                // PageFile情報通知検出チェックリクエスト
                item = new CtrlQueItem(CtrlQueItem.CONT_CODE.EXEC_PAGEFILE_CHECK,
                    sc.NodeType, Utils.GetInt(sc.IPPort, 0), sc.IPAddr, sc.DataID);
                Enqueue(item);
            }
        }

        /// <summary>
        /// メインタイマーの再起動リクエスト
        /// </summary>
        private void RequestTimerRestart()
        {
            // Carries no server data; ProcessQueue uses it to restart the timer and then run the
            // log deletion check.
            CtrlQueItem item = new CtrlQueItem(CtrlQueItem.CONT_CODE.TIMER_RESTART);
            Enqueue(item);
        }

        /// <summary>
        /// サーバーの状態監視処理を開始
        /// </summary>
        /// <returns>成否</returns>
        public bool Start()
        {
            try
            {
                // Published before the worker starts so other code can reach this instance through
                // Common; Stop sets it back to null.
                Common.monitoringProcInstance = this;

                // If the worker does not report readiness, the timer is never started and no
                // polling takes place.
                if (!StartMainThread())
                {
                    return false;
                }

                //メインタイマー開始
                _stsCheckTimer.Start();
            }
            catch (Exception ex)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                    + Properties.Resources.ERRLOG_EXCEPTION + ex.ToString());
                // An exception also leaves Common.monitoringProcInstance pointing at this
                // instance.
                return false;
            }

            return true;
        }

        /// <summary>
        /// サーバーの状態監視処理を終了
        /// </summary>
        public void Stop()
        {
            // Stopped first so no new batch is queued while the worker shuts down.
            _stsCheckTimer.Stop();

            // Blocks until the worker leaves its loop; the item being processed, including any
            // HTTP request in flight, finishes first.
            StopMainThread();
            // Whatever is left in the static queue is discarded, so a later Start begins with an
            // empty queue.
            Term();

            Common.monitoringProcInstance = null;
        }

        /// <summary>
        /// キューを空にする
        /// </summary>
        private void Term()
        {
            if (_mainQueue != null)
            {
                // Loops until Count reads zero; items queued by other threads meanwhile are
                // discarded as well.
                while (_mainQueue.Count > 0)
                {
                    Dequeue();
                }
            }
        }

        /// <summary>
        /// メインスレッドを起動する
        /// </summary>
        /// <returns></returns>
        private bool StartMainThread()
        {
            //スレッド起動時にイベントを作成して、スレッド内でイベントが発生するのを待つようにする
            _syncEventsMainProc = new ThreadSyncEvents();

            //メインスレッドを作成
            _mainProcTread = new Thread(new ThreadStart(ThreadRun));
            //スレッドを起動
            _mainProcTread.Start();

            //スレッドの初期化完了(_fStarted=true)まで待機
            _syncEventsMainProc.InitializedThreadEvent.WaitOne(3000);
            // The wait ends after at most 3000 ms either way; success rests on _fStarted, so a
            // worker slower than that is treated as failed and stopped.
            if (!_fStarted)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "") + Properties.Resources.LOG_MAINPROC_007);
                //スレッド起動失敗時は、スレッド停止
                this.StopMainThread();
                // Start returns false in turn and never starts the timer.
                return false;
            }

            return true;
        }

        /// <summary>
        /// メインスレッドを停止する
        /// </summary>
        private void StopMainThread()
        {
            try
            {
                // Has no effect if no worker exists, so a second call or a call after a failed
                // start does nothing.
                if (_mainProcTread != null)
                {
                    //イベントを通知してスレッドを停止する
                    if (_syncEventsMainProc != null)
                    {
                        // ThreadRun watches this event ahead of NewItemEvent and leaves its loop
                        // when it sees it.
                        _syncEventsMainProc.ExitThreadEvent.Set();
                        // From here on Enqueue still stores items but wakes no thread.
                        _syncEventsMainProc = null;
                    }

                    // Join has no timeout, so the caller waits for the current item to finish.
                    _mainProcTread.Join();
                    _mainProcTread = null;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "") + Properties.Resources.ERRLOG_EXCEPTION + ex.ToString());
            }
        }

        /// <summary>
        /// メインスレッド
        /// </summary>
        public void ThreadRun()
        {
            // Set only on the exit event; an exception from ProcessQueue also ends the loop,
            // through the catch below.
            bool fExit = false;

            LogUtil.Info(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "") + Properties.Resources.LOG_MAINPROC_009);

            // An exception escaping any handler is logged and ends the worker; nothing in this
            // class starts it again.
            try
            {
                //スレッド起動前処理
                _fStarted = true;

                //スレッドの初期化終了(スレッド起動成功をStartMainThread関数に通知)
                if (!_syncEventsMainProc.InitializedThreadEvent.WaitOne(0, true))
                {
                    // Setting this releases StartMainThread's wait; _fStarted was set first so the
                    // waiting side sees it as true.
                    _syncEventsMainProc.InitializedThreadEvent.Set();
                }

                //イベント定義
                WaitHandle[] waitHandles = new WaitHandle[2];
                // Exit is placed at index 0 because WaitAny returns the lowest signalled index, so
                // a stop request wins over pending items.
                waitHandles[0] = _syncEventsMainProc.EventArray[1]; // ExitThreadEvent
                waitHandles[1] = _syncEventsMainProc.EventArray[0]; // NewItemEvent

                //スレッド停止イベント(_syncEventsMainProc.ExitThreadEvent)が発生するまでループ
                while (!fExit)
                {
                    // キュー(_mainQueue)に命令が投入されるか、
                    // 停止命令(_syncEventsMainProc.ExitThreadEvent)が通知されるまで待つ
                    if (WaitHandle.WaitAny(waitHandles) == 0)
                    {
                        //スレッド停止イベントが発生したらスレッド停止
                        fExit = true;
                        break;
                    }

                    // One item per wake-up; the re-signal below keeps the loop going while items
                    // remain, so a batch queued with few signals is still drained.
                    CtrlQueItem item = Dequeue();
                    // Null when another caller such as Term emptied the queue first; that wake-up
                    // is then spent without work.
                    if (item != null)
                    {
                        //受信したキューに対する処理
                        ProcessQueue(item);
                    }

                    // Checked between items so Stop waits for at most the current item rather than
                    // the whole queue.
                    if (_syncEventsMainProc.ExitThreadEvent.WaitOne(0, true))
                    {
                        //スレッド停止イベントが発生したらスレッド停止
                        fExit = true;
                        break;
                    }

                    // Re-arms the new-item event so the next WaitAny returns at once while items
                    // are still queued.
                    if (_mainQueue != null && !_mainQueue.IsEmpty)
                    {
                        //キューが空になっていないなら、キュー投入イベントを設定し、続けて処理する
                        _syncEventsMainProc.NewItemEvent.Set();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "") + Properties.Resources.ERRLOG_EXCEPTION + ex.ToString());
            }

            LogUtil.Info(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "") + Properties.Resources.LOG_MAINPROC_010);
        }

        /// <summary>
        /// キューに対する処理
        /// </summary>
        /// <param name="qitem">キュー情報</param>
        private void ProcessQueue(CtrlQueItem qitem)
        {
            // Runs only on the worker thread, so checks for all servers run one after another and
            // each slow HTTP request delays everything behind it by up to its timeout.
            switch (qitem.ContCode)
            {
                case CtrlQueItem.CONT_CODE.EXEC_STATUSCHECK:
                    CheckStatus(qitem);
                    break;

                case CtrlQueItem.CONT_CODE.EXEC_MDDBCHECK:
                    CheckMDDBStatus(qitem);
                    break;

                case CtrlQueItem.CONT_CODE.EXEC_DBCHECK:
                    CheckDBStatus(qitem);
                    break;

                // These seven codes share one handler that chooses the file and event record from
                // the code.
                case CtrlQueItem.CONT_CODE.EXEC_MDDB_REPAIR_CHECK:
                case CtrlQueItem.CONT_CODE.EXEC_DB_REPAIR_CHECK:
                case CtrlQueItem.CONT_CODE.EXEC_SERVICE_RESTART_CHECK:
                case CtrlQueItem.CONT_CODE.EXEC_SERVICE_START_CHECK:
                case CtrlQueItem.CONT_CODE.EXEC_MDDB_REPAIR_START_CHECK:
                case CtrlQueItem.CONT_CODE.EXEC_DB_REPAIR_START_CHECK:
                case CtrlQueItem.CONT_CODE.EXEC_PAGEFILE_CHECK:
                    CheckEventFile(qitem);
                    break;

                case CtrlQueItem.CONT_CODE.DB_UPDATE:
                    // IntParam1 equal to 1 rebuilds the table; any other value merges the file
                    // into the existing entries. Locked to match the timer handler.
                    lock (_dicServerList) { UpdateControlData((qitem.IntParam1 == 1 ? true : false)); }
                    break;

                case CtrlQueItem.CONT_CODE.TIMER_RESTART:
                    // The timer is restarted before the log deletion check, so a slow deletion
                    // does not push back the next poll.
                    _stsCheckTimer.Start();
                    CheckLogDelete();
                    break;

                case CtrlQueItem.CONT_CODE.RESULT_STATUSCHECK:
                    // Result items are meant for the main window's queue; one arriving here is
                    // accepted and dropped.
                    break;
            }
        }

        /// <summary>
        /// 運用状態参照チェック
        /// </summary>
        /// <param name="qitem"></param>
        private void CheckStatus(CtrlQueItem qitem)
        {
            string responseStr = string.Empty;
            E_HTTP_RESULT result = E_HTTP_RESULT.UNKNOWN;
            string svrDataId = qitem.StrParam2;

            // A queued request can name a DataID that a full DB_UPDATE has since removed; it is
            // logged and dropped.
            if (!_dicServerList.ContainsKey(svrDataId))
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                    + " Not found DataID = " + svrDataId);
                return;
            }

            ServerControl sc = _dicServerList[svrDataId];
            if (sc == null)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                    + " Server control object is null.");
                return;
            }

            // The server's PC-reset failure record; its status decides whether finding the file
            // starts a new reset or only refreshes its contents.
            FailureInfo curFailPCReset = sc.FailPCReset;

            // PCResetRequest.txt is the trigger: finding it starts the reset state, and its later
            // absence ends it.
            string url = MakeCheckUrl(qitem.StrParam1, qitem.IntParam2, "PCResetRequest.txt");
            HttpGetFile(url, out result, out responseStr, svrDataId);

            bool fNotify = false;
            ClsEnum.E_MSG_ID msgId = ClsEnum.E_MSG_ID.NONE;

            // Passed to CheckHTTPConnection; only GOT_FILE and FILE_NOT_FOUND count as the server
            // being reachable.
            bool isConnSuccess = false;
            switch (result)
            {
                // Any 200 whose body was read counts as the file being present, even when the body
                // is empty.
                case E_HTTP_RESULT.GOT_FILE:
                    isConnSuccess = true;
                    //エラー回数リセット
                    sc.HttpErrCount = 0;

                    //エラー未発生の場合に、ファイルが指定ファイルが存在し、内容が空でないならば
                    //ログ出力
                    //ASFに対してPC再起動シーケンス開始を要求
                    if (curFailPCReset.FailureStatus == FailureInfo.E_FSTS.NONE)
                    {
                        // NONE to ERR: the server becomes STS_RESTART and a single PCRESTART
                        // message goes out; later polls that still find the file only keep
                        // FileContents current.
                        fNotify = true;

                        curFailPCReset.FailureStatus = FailureInfo.E_FSTS.ERR;
                        curFailPCReset.FileContents = responseStr;
                        curFailPCReset.DetectedDttm = DateTime.Now; //サーバーの現在時刻を使用する場合は無いので、常にローカルをセット
                        sc.Status = ClsConst.STS_RESTART;
                        msgId = ClsEnum.E_MSG_ID.PCRESTART;
                    }

                    if (curFailPCReset.FileContents != responseStr)
                    {
                        curFailPCReset.FileContents = responseStr;
                    }
                    break;

                // A missing file while in ERR ends the reset state; in any other state it only
                // clears the error counter.
                case E_HTTP_RESULT.FILE_NOT_FOUND:
                    isConnSuccess = true;
                    //エラー回数リセット
                    sc.HttpErrCount = 0;

                    if (curFailPCReset.FailureStatus == FailureInfo.E_FSTS.ERR)
                    {
                        //PC再起動シーケンス中でファイルが存在しない場合は
                        //ASFに対してPC再起動シーケンス完了を要求
                        //エラー検出を解除
                        fNotify = true;

                        // The recovered state is OK, which has the value of NONE, so the GOT_FILE
                        // branch above detects the file again when it comes back.
                        curFailPCReset.FailureStatus = FailureInfo.E_FSTS.OK;
                        curFailPCReset.FileContents = "";
                        curFailPCReset.DetectedDttm = DateTime.Now; //サーバーの現在時刻を使用する場合は無いので、常にローカルをセット
                        // Status returns to OK only when neither the MDDB nor the DB failure is
                        // active; otherwise the status those checks set is kept.
                        if (sc.FailMDDBCrash.FailureStatus == FailureInfo.E_FSTS.NONE
                              && sc.FailDBCrash.FailureStatus == FailureInfo.E_FSTS.NONE)
                        {
                            sc.Status = ClsConst.STS_OK;
                        }
                        // The end of the reset state is reported with message ID NONE.
                        msgId = ClsEnum.E_MSG_ID.NONE;
                    }
                    break;

                default:
                    // CONN_NG, FILE_NO_CONTENTS and UNKNOWN land here and count as a failed
                    // connection.
                    isConnSuccess = false;
                    break;
            }

            // The third string parameter is the message ID, the detection time as yyyy/MM/dd
            // HH:mm:ss and the reason, joined by commas, as in PCRESTART,<time>,<reason>. With no
            // main window instance the state change still stands but no message is sent.
            if (fNotify)
            {
                //ASFへのキューの読み込みを確実にするため先に送信
                if (Common.mainWindowInstance != null)
                {
                    List<string> wkList = new List<string>();
                    wkList.Add(msgId.ToString());

                    string wk = string.Empty;
                    wk = curFailPCReset.DetectedDttm.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                    wkList.Add(wk);

                    // On the recovery path FileContents was just cleared, so the reason field is
                    // empty.
                    string failReason = GetPCResetRequestErrorCode(curFailPCReset.FileContents);
                    wkList.Add(failReason);

                    CtrlQueItem item = new CtrlQueItem(CtrlQueItem.CONT_CODE.RESULT_STATUSCHECK,
                        qitem.IntParam1, qitem.IntParam2, sc.Status, qitem.StrParam1, qitem.StrParam2,
                        string.Join(",", wkList));
                    Common.mainWindowInstance.Enqueue(item);

                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                        + Properties.Resources.LOG_MAINPROC_105 + "Status=" + sc.Status + ":"
                        + "NodeType=" + qitem.IntParam1 + ":" + qitem.StrParam1 + ":" + "DataID=" + qitem.StrParam2
                        + ":Param3=" + string.Join(",", wkList));
                }
            }

            // A notification takes the place of the connection update for this poll; otherwise
            // errExec is true, so every failed request here counts toward HTTP_CONN_ERROR_COUNT.
            if (!fNotify)
            {
                CheckHTTPConnection(qitem, isConnSuccess, true);
            }
        }

        /// <summary>
        /// PC再起動原因コード取得
        /// </summary>
        /// <param name="fileContents">通知ファイル内容</param>
        /// <returns>取得ファイル内容</returns>
        private string GetPCResetRequestErrorCode(string fileContents)
        {
            string failureReason = string.Empty;

            try
            {
                // Empty or null contents give an empty reason without splitting.
                if (!string.IsNullOrEmpty(fileContents))
                {
                    //メッセージID、通知日時、メッセージオプションの３つ
                    string[] wk = fileContents.Split(new string[] { "\r\n" },
                        StringSplitOptions.RemoveEmptyEntries);
                    // Exactly three non-empty CRLF-separated lines are needed; "A\r\nB\r\nC\r\n"
                    // gives "C", while two or four lines give an empty reason, and lines ending in
                    // a bare LF are not split.
                    if (wk.Length == 3)
                    {
                        failureReason = wk[2];
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                   + Properties.Resources.ERRLOG_EXCEPTION + ex.Message);
            }

            return failureReason;
        }

        /// <summary>
        /// Moves a server into or out of STS_ERR_CONN from the outcome of one poll and notifies the
        /// main window only when the status changes. httpConn true clears ERR_CONN or UNK to OK;
        /// httpConn false with errExec true counts a failure; httpConn false with errExec false
        /// changes nothing.
        /// </summary>
        private void CheckHTTPConnection(CtrlQueItem qitem, bool httpConn, bool errExec = false)
        {
            bool fNotify = false;
            ClsEnum.E_MSG_ID msgId = ClsEnum.E_MSG_ID.NONE;

            string svrDataId = qitem.StrParam2;
            if (!_dicServerList.ContainsKey(svrDataId))
            {
                return;
            }

            ServerControl sc = _dicServerList[svrDataId];
            if (sc == null)
            {
                return;
            }

            if (httpConn)
            {
                // Only ERR_CONN and UNK are cleared here, so a reachable server in STS_RESTART
                // keeps that status until its failure file disappears.
                if (sc.Status == ClsConst.STS_ERR_CONN || sc.Status == ClsConst.STS_UNK)
                {
                    fNotify = true;

                    sc.Status = ClsConst.STS_OK;
                    msgId = ClsEnum.E_MSG_ID.NONE;
                }
            }
            else if (errExec)
            {
                //接続エラー
                sc.HttpErrCount++;
                // Read on every failure, so a changed threshold applies from the next failed poll.
                int errCount = ParamArr.GetParamInt("HTTP_CONN_ERROR_COUNT");
                if (sc.HttpErrCount >= errCount)
                {
                    // Capped at the threshold. With 3, failures one and two are silent, the third
                    // sets ERR_CONN and notifies, and further failures hold the count at 3 without
                    // repeating the message; a threshold of 0 or less triggers on the first
                    // failure.
                    sc.HttpErrCount = errCount;
                    //前回と異なる場合のみ通知
                    if (sc.Status != ClsConst.STS_ERR_CONN)
                    {
                        fNotify = true;

                        sc.Status = ClsConst.STS_ERR_CONN;
                        msgId = ClsEnum.E_MSG_ID.ERR_CONN;
                    }
                }
            }

            // The payload here is only the message ID: NONE on recovery and ERR_CONN on failure.
            if (fNotify)
            {
                if (Common.mainWindowInstance != null)
                {
                    //ASFへのキューの読み込みを確実にするため直接送信
                    CtrlQueItem item = new CtrlQueItem(CtrlQueItem.CONT_CODE.RESULT_STATUSCHECK,
                        qitem.IntParam1, qitem.IntParam2, sc.Status, qitem.StrParam1, qitem.StrParam2,
                        msgId.ToString());
                    Common.mainWindowInstance.Enqueue(item);

                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                        + Properties.Resources.LOG_MAINPROC_105 + "Status=" + sc.Status + ":"
                        + "NodeType=" + qitem.IntParam1 + ":" + qitem.StrParam1 + ":" + "DataID=" + qitem.StrParam2
                        + ":MesID=" + msgId);
                }
            }
        }

        /// <summary>
        /// MDDBエラー検出リクエスト状態参照チェック
        /// </summary>
        /// <param name="qitem"></param>
        private void CheckMDDBStatus(CtrlQueItem qitem)
        {
            string responseStr = string.Empty;
            E_HTTP_RESULT result = E_HTTP_RESULT.UNKNOWN;
            string svrDataId = qitem.StrParam2;

            if (!_dicServerList.ContainsKey(svrDataId))
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                    + " Not found DataID = " + svrDataId);
                return;
            }

            ServerControl sc = _dicServerList[svrDataId];
            if (sc == null)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                    + " Server control object is null.");
                return;
            }

            FailureInfo curFailMDDBCrash = sc.FailMDDBCrash;
            // Skipped whenever any failure is counted; the debug line appears only below the
            // threshold, so a server already in ERR_CONN is skipped without a log entry.
            if (sc.HttpErrCount > 0)
            {
                //連続サーバーダウン抑止
                if (sc.HttpErrCount < ParamArr.GetParamInt("HTTP_CONN_ERROR_COUNT"))
                {
                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                        + " Skip check. HttpErrCount=" + sc.HttpErrCount);
                }
                return;
            }

            // MddbErrorDetect.txt follows the same present and absent cycle as the PC-reset file,
            // but drives FailMDDBCrash and message ERR_MDDB.
            string url = MakeCheckUrl(qitem.StrParam1, qitem.IntParam2, "MddbErrorDetect.txt");
            HttpGetFile(url, out result, out responseStr, svrDataId);

            bool fNotify = false;
            ClsEnum.E_MSG_ID msgId = ClsEnum.E_MSG_ID.NONE;

            bool isConnSuccess = false;
            switch (result)
            {
                case E_HTTP_RESULT.GOT_FILE:
                    isConnSuccess = true;
                    //エラー回数リセット
                    sc.HttpErrCount = 0;

                    //エラー未発生の場合に、ファイルが指定ファイルが存在し、内容が空でないならば
                    //ログ出力
                    //ASFに対してPC再起動シーケンス開始を要求
                    if (curFailMDDBCrash.FailureStatus == FailureInfo.E_FSTS.NONE)
                    {
                        // NONE to ERR marks the server STS_RESTART and sends ERR_MDDB once; later
                        // polls that find the file only refresh FileContents.
                        fNotify = true;

                        curFailMDDBCrash.FailureStatus = FailureInfo.E_FSTS.ERR;
                        curFailMDDBCrash.FileContents = responseStr;
                        curFailMDDBCrash.DetectedDttm = DateTime.Now;   //サーバーの現在時刻を使用する場合は無いので、常にローカルをセット
                        sc.Status = ClsConst.STS_RESTART;
                        msgId = ClsEnum.E_MSG_ID.ERR_MDDB;
                    }

                    if (curFailMDDBCrash.FileContents != responseStr)
                    {
                        curFailMDDBCrash.FileContents = responseStr;
                    }
                    break;

                case E_HTTP_RESULT.FILE_NOT_FOUND:
                    isConnSuccess = true;
                    //エラー回数リセット
                    sc.HttpErrCount = 0;

                    // The file vanishing while in ERR ends the MDDB failure and is reported with
                    // message ID NONE.
                    if (curFailMDDBCrash.FailureStatus == FailureInfo.E_FSTS.ERR)
                    {
                        //PC再起動シーケンス中でファイルが存在しない場合は
                        //ASFに対してPC再起動シーケンス完了を要求
                        fNotify = true;

                        curFailMDDBCrash.FailureStatus = FailureInfo.E_FSTS.OK;
                        curFailMDDBCrash.FileContents = "";
                        curFailMDDBCrash.DetectedDttm = DateTime.Now;   //サーバーの現在時刻を使用する場合は無いので、常にローカルをセット
                        //DB定義のFAILURE_STATUSが5要因で分かれているが、PCリセットかMDDB終了要求かDB終了要求ならステータスを維持
                        if (sc.FailPCReset.FailureStatus == FailureInfo.E_FSTS.NONE
                              && sc.FailDBCrash.FailureStatus == FailureInfo.E_FSTS.NONE)
                        {
                            sc.Status = ClsConst.STS_OK;
                        }
                        msgId = ClsEnum.E_MSG_ID.NONE;
                    }
                    break;

                default:
                    isConnSuccess = false;
                    break;
            }

            if (fNotify)
            {
                //ASFへのキューの読み込みを確実にするため先に送信
                if (Common.mainWindowInstance != null)
                {
                    List<string> wkList = new List<string>();
                    wkList.Add(msgId.ToString());

                    string wk = string.Empty;
                    wk = curFailMDDBCrash.DetectedDttm.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                    wkList.Add(wk);

                    // The reason field is the fixed Constants.REASON_ID_SNDL_FFFF, not anything
                    // read from the file.
                    wkList.Add(Constants.REASON_ID_SNDL_FFFF);

                    CtrlQueItem item = new CtrlQueItem(CtrlQueItem.CONT_CODE.RESULT_STATUSCHECK,
                        qitem.IntParam1, qitem.IntParam2, sc.Status, qitem.StrParam1, qitem.StrParam2,
                        string.Join(",", wkList));
                    Common.mainWindowInstance.Enqueue(item);

                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                        + Properties.Resources.LOG_MAINPROC_105 + "Status=" + sc.Status + ":"
                        + "NodeType=" + qitem.IntParam1 + ":" + qitem.StrParam1 + ":" + "DataID=" + qitem.StrParam2
                        + ":Param3=" + string.Join(",", wkList));
                }
            }

            if (!fNotify)
            {
                // The early return above leaves HttpErrCount at zero whenever this line is
                // reached, so errExec is true and a failure here adds to the count just as in
                // CheckStatus.
                CheckHTTPConnection(qitem, isConnSuccess, (sc.HttpErrCount == 0));
            }
        }

        /// <summary>
        /// DBエラー検出リクエスト状態参照チェック
        /// </summary>
        /// <param name="qitem"></param>
        private void CheckDBStatus(CtrlQueItem qitem)
        {
            string responseStr = string.Empty;
            E_HTTP_RESULT result = E_HTTP_RESULT.UNKNOWN;
            string svrDataId = qitem.StrParam2;

            if (!_dicServerList.ContainsKey(svrDataId))
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                    + " Not found DataID = " + svrDataId);
                return;
            }

            ServerControl sc = _dicServerList[svrDataId];
            if (sc == null)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                    + " Server control object is null.");
                return;
            }

            // Skipped under the same rule as the MDDB check: no polling while any connection
            // failure is counted.
            FailureInfo curFailDB = sc.FailDBCrash;
            if (sc.HttpErrCount > 0)
            {
                //連続サーバーダウン抑止
                if (sc.HttpErrCount < ParamArr.GetParamInt("HTTP_CONN_ERROR_COUNT"))
                {
                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                        + " Skip check. HttpErrCount=" + sc.HttpErrCount);
                }
                return;
            }

            // DBErrorDetect.txt drives FailDBCrash and message ERR_DB with the same present and
            // absent cycle.
            string url = MakeCheckUrl(qitem.StrParam1, qitem.IntParam2, "DBErrorDetect.txt");
            HttpGetFile(url, out result, out responseStr, svrDataId);

            bool fNotify = false;
            ClsEnum.E_MSG_ID msgId = ClsEnum.E_MSG_ID.NONE;

            bool isConnSuccess = false;
            switch (result)
            {
                case E_HTTP_RESULT.GOT_FILE:
                    isConnSuccess = true;
                    //エラー回数リセット
                    sc.HttpErrCount = 0;

                    //エラー未発生の場合に、ファイルが指定ファイルが存在し、内容が空でないならば
                    //ログ出力
                    //ASFに対してPC再起動シーケンス開始を要求
                    if (curFailDB.FailureStatus == FailureInfo.E_FSTS.NONE)
                    {
                        // NONE to ERR marks the server STS_RESTART and sends ERR_DB once.
                        fNotify = true;

                        curFailDB.FailureStatus = FailureInfo.E_FSTS.ERR;
                        curFailDB.FileContents = responseStr;
                        curFailDB.DetectedDttm = DateTime.Now;  //サーバーの現在時刻を使用する場合は無いので、常にローカルをセット
                        sc.Status = ClsConst.STS_RESTART;
                        msgId = ClsEnum.E_MSG_ID.ERR_DB;
                    }

                    if (curFailDB.FileContents != responseStr)
                    {
                        curFailDB.FileContents = responseStr;
                    }
                    break;

                case E_HTTP_RESULT.FILE_NOT_FOUND:
                    isConnSuccess = true;
                    //エラー回数リセット
                    sc.HttpErrCount = 0;

                    // The file vanishing while in ERR ends the DB failure; status returns to OK
                    // only if the PC-reset and MDDB failures are both inactive.
                    if (curFailDB.FailureStatus == FailureInfo.E_FSTS.ERR)
                    {
                        //PC再起動シーケンス中でファイルが存在しない場合は
                        //ASFに対してPC再起動シーケンス完了を要求
                        fNotify = true;

                        curFailDB.FailureStatus = FailureInfo.E_FSTS.OK;
                        curFailDB.FileContents = "";
                        curFailDB.DetectedDttm = DateTime.Now;  //サーバーの現在時刻を使用する場合は無いので、常にローカルをセット
                        //DB定義のFAILURE_STATUSが5要因で分かれているが、PCリセットかMDDB終了要求かDB終了要求ならステータスを維持
                        if (sc.FailPCReset.FailureStatus == FailureInfo.E_FSTS.NONE
                              && sc.FailMDDBCrash.FailureStatus == FailureInfo.E_FSTS.NONE)
                        {
                            sc.Status = ClsConst.STS_OK;
                        }
                        msgId = ClsEnum.E_MSG_ID.NONE;
                    }
                    break;

                default:
                    isConnSuccess = false;
                    break;
            }

            if (fNotify)
            {
                //ASFへのキューの読み込みを確実にするため先に送信
                if (Common.mainWindowInstance != null)
                {
                    List<string> wkList = new List<string>();
                    wkList.Add(msgId.ToString());

                    string wk = string.Empty;
                    wk = curFailDB.DetectedDttm.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                    wkList.Add(wk);

                    // Same fixed reason value as the MDDB check.
                    wkList.Add(Constants.REASON_ID_SNDL_FFFF);

                    CtrlQueItem item = new CtrlQueItem(CtrlQueItem.CONT_CODE.RESULT_STATUSCHECK,
                        qitem.IntParam1, qitem.IntParam2, sc.Status, qitem.StrParam1, qitem.StrParam2,
                        string.Join(",", wkList));
                    Common.mainWindowInstance.Enqueue(item);

                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                        + Properties.Resources.LOG_MAINPROC_105 + "Status=" + sc.Status + ":"
                        + "NodeType=" + qitem.IntParam1 + ":" + qitem.StrParam1 + ":" + "DataID=" + qitem.StrParam2
                        + ":Param3=" + string.Join(",", wkList));
                }
            }

            if (!fNotify)
            {
                // HttpErrCount is zero here for the same reason as in CheckMDDBStatus, so failures
                // are counted.
                CheckHTTPConnection(qitem, isConnSuccess, (sc.HttpErrCount == 0));
            }
        }

        /// <summary>
        /// ログ削除メイン処理
        /// </summary>
        private void CheckLogDelete()
        {
            try
            {
                // Empty when GetLogInfo failed; deletion is then skipped on every call.
                if (string.IsNullOrEmpty(_logBaseFolder))
                {
                    return;
                }

                // The first call finds MinValue already past and deletes at once; afterwards
                // deletion waits until _logDelDttm has passed.
                if (_logDelDttm < DateTime.Now)
                {
                    // Hours and minutes come from the two halves of the setting, so "0230" gives 2
                    // and 30.
                    int hour = Utils.GetInt(_logDelTime.Substring(0, 2), 0);
                    int min = Utils.GetInt(_logDelTime.Substring(2, 2), 0);
                    int sec = 0;

                    DateTime nextDelDt = DateTime.Now;
                    nextDelDt = nextDelDt.AddDays(1);

                    // Next run is tomorrow at that time, so a call at 10:15 with "0230" schedules
                    // 02:30 the next day; it runs at the first timer restart after that. An hour
                    // above 23 or minute above 59 throws here, which is logged and retried on
                    // every restart.
                    _logDelDttm = new DateTime(nextDelDt.Year, nextDelDt.Month, nextDelDt.Day, hour, min, sec);

                    // The schedule is advanced before deleting, so a deletion that fails is not
                    // retried until the next scheduled time.
                    ExecLogDelete();
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                    + Properties.Resources.ERRLOG_EXCEPTION + ex.Message);
            }
        }

        /// <summary>
        /// ログ削除実行
        /// </summary>
        private void ExecLogDelete()
        {
            try
            {
                DateTime chkDt = DateTime.Now;
                //ログ保持日数分前の日を計算
                chkDt = chkDt.AddDays(_logKeepDays * -1);
                // The cutoff is midnight _logKeepDays days ago; with 30, a folder dated 31 days
                // ago is deleted and one dated exactly 30 days ago is kept, because the test below
                // is strict.
                chkDt = new DateTime(chkDt.Year, chkDt.Month, chkDt.Day, 0, 0, 0);

                // Only direct children of the base folder are examined.
                string[] dirArr = Directory.GetDirectories(_logBaseFolder, "*", SearchOption.TopDirectoryOnly);
                foreach (string dir in dirArr)
                {
                    string dirName = Path.GetFileName(dir);

                    // Names that are not eight characters long are never treated as dates.
                    if (dirName.Length != "yyyyMMdd".Length)
                    {
                        continue;
                    }

                    try
                    {
                        // Requires eight digits; the date is built from yyyy, MM and dd, and an
                        // impossible one such as month 13 throws and is skipped by the empty
                        // catch.
                        if (Regex.IsMatch(dirName, "^[0-9]+$"))
                        {
                            DateTime dirDate = new DateTime(Utils.GetInt(dirName.Substring(0, 4), 0),
                                Utils.GetInt(dirName.Substring(4, 2), 0),
                                Utils.GetInt(dirName.Substring(6, 2), 0),
                                0, 0, 0);
                            if (dirDate < chkDt)
                            {
                                LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                                    + Properties.Resources.LOG_MAINPROC_113 + dir);

                                // Removes the folder and everything under it; an error on one
                                // folder, such as a file in use, is swallowed and the loop moves
                                // on.
                                Directory.Delete(dir, true);
                            }
                        }
                    }
                    catch
                    {
                        //ディレクトリ名が日付形式以外ならスルー
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached when the base folder cannot be listed, for example when it does not
                // exist.
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                    + Properties.Resources.ERRLOG_EXCEPTION + ex.Message);
            }
        }

        /// <summary>
        /// HTTPチェック用URL作成
        /// </summary>
        /// <param name="host">ホスト</param>
        /// <param name="port">ポート番号</param>
        /// <param name="file">ファイル名</param>
        private string MakeCheckUrl(string host, int port, string file)
        {
            string baseUrl = "http";

            return string.Format("{0}://{1}/asf900/{2}", baseUrl, host, file);
        }

        /// <summary>
        /// WEBチェック用URLにリクエスト発行し、ベージをそのまま受け取る
        /// WEBローカルサーバー(Tomcat)にアクセスするためブラウザを起動する必要がない
        /// レスポンスは 200 と 404 を想定
        /// 200
        ///   ファイルの内容を取得。最後が改行されているので、これを除去。
        /// 404
        ///   ファイルなし。（特に処理をしない）
        /// 500
        ///   サーバーのダウンを想定。
        /// </summary>
        /// <param name="url">WEBチェック用URL</param>
        /// <param name="result">WEB結果（200=OK,404=Not found, E_HTTP_RESULT.CONN_NG＝サーバース 停止）</param>
        /// <param name="fileContens">ファイル内容</param>
        private void HttpGetFile(string url, out E_HTTP_RESULT result, out string fileContens, string svrDataId)
        {
            // Defaults the out values so every path returns a defined result and an empty body
            // unless a 200 body was read.
            result = E_HTTP_RESULT.UNKNOWN;
            fileContens = string.Empty;

            HttpWebRequest req = null;
            try
            {
                //指定したURIの新しい要求を初期化
                req = (HttpWebRequest)WebRequest.Create(url);
                //GETメソッド
                req.Method = "GET";
                //タイムアウト
                req.Timeout = ParamArr.GetParamInt("HTTP_CONN_TIMER");
                // Both timeouts are read from parameters on every request, in milliseconds as
                // HttpWebRequest expects.
                req.ReadWriteTimeout = ParamArr.GetParamInt("HTTP_READWRITE_TIMER");
                //プロキシを経由しない
                req.Proxy = null;
                //KeepAliveをしない
                req.KeepAlive = false;
                //ユーザーエージェントを設定
                req.UserAgent = "ASFErrorChecker";
                //ネットワーク認証に既定の資格情報を使用する
                req.Credentials = CredentialCache.DefaultCredentials;

                HttpWebResponse res = null;
                try
                {
                    //サーバーからの応答を受信するためのStreamReaderを作成
                    res = (HttpWebResponse)req.GetResponse();

                    //定義ファイル取得OK
                    if (res.StatusCode == HttpStatusCode.OK)
                    {
                        // Only status 200 counts as the file being present; any other status that
                        // does not throw falls to FILE_NOT_FOUND.
                        result = E_HTTP_RESULT.GOT_FILE;
                        try
                        {
                            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.COMM, LogUtil.LKind2.SEND, svrDataId)
                                + url);

                            // The body is decoded as UTF-8 whatever the response headers declare,
                            // and is returned unchanged, line endings included.
                            StreamReader sr = new StreamReader(res.GetResponseStream(), Encoding.UTF8);

                            //ファイルの内容全部を読み込む
                            fileContens = sr.ReadToEnd();
                            sr.Close();

                            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.COMM, LogUtil.LKind2.RECV, svrDataId)
                                + "FileContents:" + fileContens.Replace("\r\n", "<CR><LF>").Replace("\n", "<LF>"));
                        }
                        catch (Exception ex)
                        {
                            // A 200 whose body cannot be read is not treated as present; callers
                            // handle FILE_NO_CONTENTS like a failed connection.
                            result = E_HTTP_RESULT.FILE_NO_CONTENTS;
                            LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                + Properties.Resources.ERRLOG_EXCEPTION + ex.Message);
                        }
                    }
                    else
                    {
                        result = E_HTTP_RESULT.FILE_NOT_FOUND;
                    }
                }
                catch (WebException wex)
                {
                    /*
                    Status    CONST HttpStatusCode   説明
                    OK           200   OK            成功
                    Redirect     302   Found         別のURIにリソースが見つかりました
                    NotFound     404 Not Found       リクエストされたリソースが見つかりませんでした
                    ServerError  500 InternalServerError サーバー内部でエラーが発生しました
*/
                    //404は「ProtocolError」
                    //500も「ProtocolError」となるため、ステータスコードでサーバーダウンを判定する
                    HttpWebResponse errRes = wex.Response as HttpWebResponse;
                    // HttpWebRequest throws for error statuses. A protocol error below 500, such
                    // as 404 or 403, means the server answered without the file; 500 and above,
                    // timeouts, refused connections and name lookup failures all become CONN_NG.
                    if (wex.Status == WebExceptionStatus.ProtocolError
                        && (errRes == null || (int)errRes.StatusCode < 500))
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
                    LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                        + Properties.Resources.ERRLOG_EXCEPTION + ex.Message);
                    // Any other exception while getting the response is also reported as a failed
                    // connection.
                    result = E_HTTP_RESULT.CONN_NG;
                }
                finally
                {
                    // The response is closed on every path so its connection is released.
                    if (res != null)
                    {
                        //閉じる
                        res.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                    + Properties.Resources.ERRLOG_EXCEPTION + ex.ToString());
                // Failures while creating or configuring the request, such as a malformed URL,
                // also end as CONN_NG.
                result = E_HTTP_RESULT.CONN_NG;
            }

            return;
        }

        /// <summary>
        /// UTC文字列→ローカル時間変換
        /// </summary>
        /// <param name="utcStr">UTCの文字列</param>
        /// <returns>ローカル時間</returns>
        private DateTime GetLocalDateTimeFromUTCStr(string utcStr)
        {
            // MinValue is the failure result that every caller tests for.
            DateTime dt = DateTime.MinValue;
            // Accepts dash or slash dates, with or without three-digit milliseconds; any other
            // layout fails the parse.
            string[] formatsA = {
                "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss",
                "yyyy/MM/dd HH:mm:ss.fff", "yyyy/MM/dd HH:mm:ss"
            };

            try
            {
                //  UTCとしてParse→ローカル時間に変換
                dt = DateTime.ParseExact(utcStr, formatsA,
                    System.Globalization.DateTimeFormatInfo.InvariantInfo,
                    System.Globalization.DateTimeStyles.AssumeUniversal);
                // AssumeUniversal reads text without a zone as UTC, and the value returned is in
                // local time.
                dt = dt.ToLocalTime();
            }
            catch (Exception ex)
            {
                // A parse failure is traced and the method returns MinValue.
                Utils.DBGTrace("Exception:" + ex.ToString(), LibLog.LogW.LVL.ERROR);
            }

            return dt;
        }

        /// <summary>
        /// PC再起動中通知ファイルの存在チェック状態参照チェック
        /// </summary>
        /// <param name="qitem"></param>
        private void CheckEventFile(CtrlQueItem qitem)
        {
            string responseStr = string.Empty;
            E_HTTP_RESULT result = E_HTTP_RESULT.UNKNOWN;
            string svrDataId = qitem.StrParam2;

            if (!_dicServerList.ContainsKey(svrDataId))
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                    + " Not found DataID = " + svrDataId);
                return;
            }

            ServerControl sc = _dicServerList[svrDataId];
            if (sc == null)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                    + " Server control object is null.");
                return;
            }

            // Unlike the failure checks, this one skips silently whenever any connection failure
            // is counted.
            if (sc.HttpErrCount > 0)
            {
                return;
            }

            string fileName = string.Empty;
            EventInfo curEvInfo = null;
            ClsEnum.E_MSG_ID msgId = ClsEnum.E_MSG_ID.NONE;
            // Maps the request code to the file to fetch, the EventInfo record that remembers the
            // last contents and times, and the message ID; the two repair checks leave the ID at
            // NONE here and take it from the file's code below.
            switch (qitem.ContCode)
            {
                case CtrlQueItem.CONT_CODE.EXEC_MDDB_REPAIR_CHECK:
                    fileName = "MddbErrorRepair.txt";
                    curEvInfo = sc.EvMDDBRepair;
                    break;

                case CtrlQueItem.CONT_CODE.EXEC_DB_REPAIR_CHECK:
                    fileName = "DBErrorRepair.txt";
                    curEvInfo = sc.EvDBRepair;
                    break;

                case CtrlQueItem.CONT_CODE.EXEC_SERVICE_RESTART_CHECK:
                    fileName = "ServiceRestart.txt";
                    curEvInfo = sc.EvSystemRecover;
                    msgId = ClsEnum.E_MSG_ID.RESTART_SERVICE;
                    break;

                case CtrlQueItem.CONT_CODE.EXEC_SERVICE_START_CHECK:
                    fileName = "ServiceStart.txt";
                    curEvInfo = sc.EvSystemExecuted;
                    msgId = ClsEnum.E_MSG_ID.START_SYSTEM;
                    break;

                case CtrlQueItem.CONT_CODE.EXEC_MDDB_REPAIR_START_CHECK:
                    fileName = "MddbRepairStart.txt";
                    curEvInfo = sc.EvMDDBRepairStart;
                    msgId = ClsEnum.E_MSG_ID.RECOVER_MDDB_START;
                    break;

                case CtrlQueItem.CONT_CODE.EXEC_DB_REPAIR_START_CHECK:
                    fileName = "DBRepairStart.txt";
                    curEvInfo = sc.EvDBRepairStart;
                    msgId = ClsEnum.E_MSG_ID.RECOVER_DB_START;
                    break;

                case CtrlQueItem.CONT_CODE.EXEC_PAGEFILE_CHECK:
                    fileName = "PageFileInfo.txt";
                    curEvInfo = sc.EvPageFileInfo;
                    msgId = ClsEnum.E_MSG_ID.PAGEFILE_INFO;
                    break;

                case CtrlQueItem.CONT_CODE.RESULT_STATUSCHECK:
                default:
                    // Any code without a file here ends the method without polling.
                    return;
            }

            string url = MakeCheckUrl(qitem.StrParam1, qitem.IntParam2, fileName);
            HttpGetFile(url, out result, out responseStr, svrDataId);

            bool fNotify = false;

            bool isConnSuccess = false;
            switch (result)
            {
                case E_HTTP_RESULT.GOT_FILE:
                    isConnSuccess = true;
                    //エラー回数リセット
                    sc.HttpErrCount = 0;

                    // Only a changed, non-empty body is an event, so the same file served on every
                    // poll is reported once.
                    if (curEvInfo.FileContents != responseStr && !string.IsNullOrEmpty(responseStr))
                    {
                        //エラー中には検出しない
                        if (sc.FailPCReset.FailureStatus == FailureInfo.E_FSTS.NONE
                            && sc.FailMDDBCrash.FailureStatus == FailureInfo.E_FSTS.NONE
                            && sc.FailDBCrash.FailureStatus == FailureInfo.E_FSTS.NONE)
                        {
                            // Contents are stored before parsing, so a file rejected below is not
                            // parsed again until its contents change.
                            fNotify = true;

                            curEvInfo.FileContents = responseStr;

                            string[] memo;
                            // Splits on CRLF keeping empty entries, so a trailing CRLF adds an
                            // empty element that the length checks count.
                            memo = responseStr.Split(new string[] { "\r\n" },
                                StringSplitOptions.None);
                            //asf044|title,detected,recovered
                            if (qitem.ContCode == CtrlQueItem.CONT_CODE.EXEC_MDDB_REPAIR_CHECK)
                            {
                                try
                                {
                                    // Expected lines: repair code, detection time in UTC and
                                    // recovery time in UTC.
                                    if (memo.Length >= 3)
                                    {
                                        int val = Utils.GetInt(memo[0], 0);
                                        // The code must be 101, 102 or 103 as listed in
                                        // E_MDDB_REPAIR_CODE; any other value suppresses the
                                        // message.
                                        if (Enum.IsDefined(typeof(E_MDDB_REPAIR_CODE), val))
                                        {
                                            DateTime dt = GetLocalDateTimeFromUTCStr(memo[1]);
                                            // A detection time equal to the one already stored
                                            // counts as a repeat and is suppressed even though the
                                            // contents differ.
                                            if (dt != DateTime.MinValue && curEvInfo.DetectedDttm != dt)
                                            {
                                                curEvInfo.DetectedDttm = dt;
                                            }
                                            else
                                            {
                                                fNotify = false;
                                                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                                   + Properties.Resources.LOG_MAINPROC_115);
                                            }

                                            // This switch still runs after a suppression, setting
                                            // the message ID, but the message stays suppressed.
                                            switch ((E_MDDB_REPAIR_CODE)val)
                                            {
                                                case E_MDDB_REPAIR_CODE.RECOVER_BACKUP:     //102:MDDBバックアップ復旧成功
                                                    msgId = ClsEnum.E_MSG_ID.RECOVER_MDDB_BKUP;

                                                    // Backup recovery also needs a valid third-line
                                                    // time, which becomes the recovery field of the
                                                    // message.
                                                    dt = GetLocalDateTimeFromUTCStr(memo[2]);
                                                    if (dt != DateTime.MinValue && fNotify)
                                                    {
                                                        curEvInfo.DataRecoverDttm = dt;

                                                        LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                                           + "MDDB Repaired : " + curEvInfo.DataRecoverDttm.ToString("yyyy/MM/dd HH:mm:ss.fff", CultureInfo.InvariantCulture));
                                                    }
                                                    else
                                                    {
                                                        fNotify = false;
                                                        LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                                            + Properties.Resources.LOG_MAINPROC_115);
                                                    }
                                                    break;

                                                case E_MDDB_REPAIR_CODE.DB_INIT:            //101:MDDB初期化検出
                                                    msgId = ClsEnum.E_MSG_ID.RECOVER_MDDB_INIT;

                                                    // Initialization carries no recovery time, so the
                                                    // message's third field is left empty.
                                                    curEvInfo.DataRecoverDttm = DateTime.MinValue;

                                                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                                        + "MDDB Initialized");
                                                    break;

                                                case E_MDDB_REPAIR_CODE.ID_MISMATCH:        //103:世代ID不一致
                                                    msgId = ClsEnum.E_MSG_ID.RECOVER_MDDB_IDERR;

                                                    // ID mismatch likewise sends an empty recovery
                                                    // field.
                                                    curEvInfo.DataRecoverDttm = DateTime.MinValue;

                                                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                                        + "MDDB Repaired.");
                                                    break;

                                                default:
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            fNotify = false;
                                        }
                                    }
                                    else
                                    {
                                        // With fewer than three lines only the recovery time is
                                        // cleared here.
                                        curEvInfo.DataRecoverDttm = DateTime.MinValue;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // An exception here is logged and leaves fNotify and the
                                    // message ID as they were at that point.
                                    LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                        + Properties.Resources.ERRLOG_EXCEPTION + ex.Message);
                                }
                            }
                            //dsd004|title,detected
                            else if (qitem.ContCode == CtrlQueItem.CONT_CODE.EXEC_DB_REPAIR_CHECK)
                            {
                                try
                                {
                                    // Same three-line layout as the MDDB file, with 103 the only
                                    // accepted code.
                                    if (memo.Length >= 3)
                                    {
                                        int val = Utils.GetInt(memo[0], 0);
                                        if (Enum.IsDefined(typeof(E_DB_REPAIR_CODE), val))
                                        {
                                            // As for MDDB repair, an unparsable or unchanged
                                            // detection time suppresses the message.
                                            DateTime dt = GetLocalDateTimeFromUTCStr(memo[1]);
                                            if (dt != DateTime.MinValue && curEvInfo.DetectedDttm != dt)
                                            {
                                                curEvInfo.DetectedDttm = dt;
                                            }
                                            else
                                            {
                                                fNotify = false;
                                                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                                   + Properties.Resources.LOG_MAINPROC_115);
                                            }

                                            E_DB_REPAIR_CODE recCode = (E_DB_REPAIR_CODE)val;
                                            switch (recCode)
                                            {
                                                case E_DB_REPAIR_CODE.ID_MISMATCH:        //103:世代ID不一致
                                                    msgId = ClsEnum.E_MSG_ID.RECOVER_DB_IDERR;

                                                    curEvInfo.DataRecoverDttm = DateTime.MinValue;

                                                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                                        + "DB Repaired.");
                                                    break;

                                                default:
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            fNotify = false;
                                        }
                                    }
                                    else
                                    {
                                        curEvInfo.DataRecoverDttm = DateTime.MinValue;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                        + Properties.Resources.ERRLOG_EXCEPTION + ex.Message);
                                }
                            }
                            else if (qitem.ContCode == CtrlQueItem.CONT_CODE.EXEC_PAGEFILE_CHECK)
                            {
                                // The page-file event uses the local poll time as its detection
                                // time rather than a time from the file.
                                curEvInfo.DetectedDttm = DateTime.Now;

                                // Contents beginning with the literal ?:\pagefile.sys are logged
                                // as an error and not reported; they were already stored, so they
                                // are not examined again.
                                if (curEvInfo.FileContents.StartsWith("?:\\pagefile.sys"))
                                {
                                    fNotify = false;
                                    LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                        + Properties.Resources.LOG_MAINPROC_118);
                                }
                            }
                            else
                            {
                                //asf032|detected
                                //asf034|detected
                                //asf040|detected
                                //asf042|detected
                                //asf013 PC Reset Request:何もしない
                                if (memo.Length >= 1)
                                {
                                    // For restart, start and repair-start files the first line is
                                    // the event's UTC time; it must parse and differ from the
                                    // stored time.
                                    DateTime dt = GetLocalDateTimeFromUTCStr(memo[0]);
                                    if (dt != DateTime.MinValue && curEvInfo.DetectedDttm != dt)
                                    {
                                        curEvInfo.DetectedDttm = dt;
                                    }
                                    else
                                    {
                                        fNotify = false;
                                        LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                           + Properties.Resources.LOG_MAINPROC_115);
                                    }
                                }
                                else
                                {
                                    fNotify = false;
                                    LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                        + Properties.Resources.LOG_MAINPROC_115);
                                }
                                // These events never carry a recovery time, so their message's
                                // third field is always empty.
                                curEvInfo.DataRecoverDttm = DateTime.MinValue;
                            }
                        }
                        else
                        {
                            // While a failure is active, these four events are stored as seen and
                            // so are not reported once the failure clears; repair and page-file
                            // contents are not stored and are evaluated again after it ends.
                            if (qitem.ContCode == CtrlQueItem.CONT_CODE.EXEC_SERVICE_RESTART_CHECK
                                || qitem.ContCode == CtrlQueItem.CONT_CODE.EXEC_SERVICE_START_CHECK
                                || qitem.ContCode == CtrlQueItem.CONT_CODE.EXEC_MDDB_REPAIR_START_CHECK
                                || qitem.ContCode == CtrlQueItem.CONT_CODE.EXEC_DB_REPAIR_START_CHECK)
                            {
                                curEvInfo.FileContents = responseStr;
                            }

                            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                                + Properties.Resources.LOG_MAINPROC_116);
                        }
                    }
                    break;

                // An absent event file only confirms the server is reachable; the stored contents
                // stay, so the same file reappearing later is not reported again.
                case E_HTTP_RESULT.FILE_NOT_FOUND:
                    isConnSuccess = true;
                    //エラー回数リセット
                    sc.HttpErrCount = 0;
                    break;

                default:
                    isConnSuccess = false;
                    break;
            }

            if (fNotify)
            {
                //ASFへのキューの読み込みを確実にするため先に送信
                if (Common.mainWindowInstance != null)
                {
                    // Payload is message ID, detection time and recovery time or an empty field,
                    // as in RECOVER_MDDB_BKUP,<detected>,<recovered> or START_SYSTEM,<detected>,
                    // with nothing after the last comma.
                    List<string> wkList = new List<string>();
                    wkList.Add(msgId.ToString());

                    string wk = string.Empty;
                    wk = curEvInfo.DetectedDttm.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                    wkList.Add(wk);
                    wk = string.Empty;
                    //リカバリー日時設定無し
                    if (curEvInfo.DataRecoverDttm != DateTime.MinValue)
                    {
                        wk = curEvInfo.DataRecoverDttm.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                    }
                    wkList.Add(wk);

                    // The server's status is passed on as it is, since this method never changes
                    // sc.Status.
                    CtrlQueItem item = new CtrlQueItem(CtrlQueItem.CONT_CODE.RESULT_STATUSCHECK,
                        qitem.IntParam1, qitem.IntParam2, sc.Status, qitem.StrParam1, qitem.StrParam2,
                        string.Join(",", wkList));
                    Common.mainWindowInstance.Enqueue(item);

                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, svrDataId)
                        + Properties.Resources.LOG_MAINPROC_105 + "Status=" + sc.Status + ":"
                        + "NodeType=" + qitem.IntParam1 + ":" + qitem.StrParam1 + ":" + "DataID=" + qitem.StrParam2
                        + ":Param3=" + string.Join(",", wkList));
                }
            }

            if (!fNotify)
            {
                // HttpErrCount is zero here because of the early return above, so a failed request
                // is counted.
                CheckHTTPConnection(qitem, isConnSuccess, (sc.HttpErrCount == 0));
            }
        }

        /// <summary>
        /// キューの追加
        /// </summary>
        /// <param name="qitem"></param>
        public void Enqueue(CtrlQueItem qitem)
        {
            if (_mainQueue == null)
            {
                return;
            }

            // Items are stored even before Start or after Stop; they are only processed once a
            // worker is running.
            _mainQueue.Enqueue(qitem);

            //キュー投入を通知し、スレッドを起動
            if (_syncEventsMainProc != null)
            {
                // With _syncEventsMainProc null no thread is woken; the item waits for the next
                // signal.
                _syncEventsMainProc.NewItemEvent.Set();
            }
        }

        /// <summary>
        /// キューの取り出し
        /// </summary>
        /// <returns>キュー情報</returns>
        public CtrlQueItem Dequeue()
        {
            CtrlQueItem qitem = null;

            if (_mainQueue == null)
            {
                return qitem;
            }

            // Returns null when the queue is empty or missing.
            _mainQueue.TryDequeue(out qitem);

            return qitem;
        }

        /// <summary>
        /// キューが空になっているかを確認する
        /// </summary>
        /// <returns>空判定</returns>
        public bool IsQueueEmpty()
        {
            if (_mainQueue == null)
            {
                return true;
            }
            // The answer may already be stale by the time the caller uses it, since other threads
            // enqueue and dequeue concurrently.
            return _mainQueue.IsEmpty;
        }

        /// <summary>
        /// キューの先頭を参照
        /// </summary>
        public bool QueueTryPeek(out CtrlQueItem qitem)
        {
            if (_mainQueue == null)
            {
                qitem = null;
                return false;
            }
            // Looks at the oldest item without removing it; false when the queue is empty or
            // missing.
            return _mainQueue.TryPeek(out qitem);
        }

        /// <summary>
        /// キューの追加(キュー内に同一情報が無い場合のみ追加)
        /// </summary>
        /// <returns>追加したかどうか</returns>
        public bool EnqueueNotContains(CtrlQueItem ctrlQitem)
        {
            bool result = false;
            try
            {
                if (_mainQueue == null)
                {
                    return false;
                }

                // Duplicates are judged by CtrlQueItemComparer over the queue's current contents.
                CtrlQueItemComparer comp = new CtrlQueItemComparer();
                if (_mainQueue.Contains(ctrlQitem, comp) == false)
                {
                    // The item is added only when no equal item is queued, and the worker is woken
                    // as in Enqueue.
                    _mainQueue.Enqueue(ctrlQitem);

                    //キュー投入を通知し、スレッドを起動
                    if (_syncEventsMainProc != null)
                    {
                        _syncEventsMainProc.NewItemEvent.Set();
                    }
                    result = true;
                }
            }
            catch (Exception ex)
            {
                LogUtil.Error(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE, "")
                    + Properties.Resources.ERRLOG_EXCEPTION + ex.ToString());
            }

            // True only when the item was added; false for a duplicate, a missing queue or an
            // exception.
            return result;
        }

        // 重複する呼び出しを検出するには
        private bool disposedValue = false;

        /// <summary>
        /// DISPOSEパターンを実装
        /// 管理・非管理リソースの解放
        /// </summary>
        /// <param name="disposing">管理リソースは解放状況 trueは未解放</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Still set only if StopMainThread has not run, because StopMainThread sets
                    // this field to null.
                    if (_syncEventsMainProc != null)
                    {
                        _syncEventsMainProc.Dispose();
                        _syncEventsMainProc = null;
                    }

                    if (_stsCheckTimer != null)
                    {
                        // The handler is detached before the timer is disposed, so the timer no
                        // longer refers to this instance.
                        _stsCheckTimer.Elapsed -= _stsCheckTimer_Elapsed;
                        _stsCheckTimer.Dispose();
                        _stsCheckTimer = null;
                    }
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// IDisposable
        /// </summary>
        public void Dispose()
        {
            // The worker thread is not stopped or joined here; Stop does that.
            Dispose(true);
        }
    }
}
