using System;
using System.Data;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using ASF900UtilityTool.Properties;
using ASF900UtilityTool.SubWindow;
using ASF900UtilityTool.Utility;
using ASF900UtilityTool.Utility.ProcessUnit;
using CydeRio.Utilities.SystemUnit;

namespace ASF900UtilityTool.UserControls
{
    /// <summary>
    /// プロセス（製品のWindowsサービスと監視タスク）の起動・停止・状態表示
    /// 起動は一覧の順、停止は逆順。選択がなければ全プロセスが対象。
    /// </summary>
    public partial class UCProcessControl : UserControl
    {
        private const string COL_PROCESS = "Process";
        private const string COL_STATUS = "Status";

        // サービス名と、起動後に開始・停止前に止める監視タスク（起動順）
        // 製品のサービスすべて（データ初期化はどれかが動作中なら拒否）。Redisは最初に起動し最後に停止
        private readonly string[][] procList = new string[][]
        {
            new string[] { Settings.Default.REDIS_TASK },
            new string[] { Settings.Default.EXT01_TASK, Settings.Default.EXT01_MONITOR_TASK, Settings.Default.FVC_MONITOR_TASK },
            new string[] { Settings.Default.MSM_TASK, Settings.Default.MSM_MONITOR_TASK },
            new string[] { Settings.Default.BM_TASK, Settings.Default.BM_MONITOR_TASK },
            new string[] { Settings.Default.BRK01_TASK, Settings.Default.BRK01_MONITOR_TASK },
            new string[] { Settings.Default.BRK03_TASK, Settings.Default.BRK03_MONITOR_TASK },
            new string[] { Settings.Default.EXT06_TASK, Settings.Default.EXT06_MONITOR_TASK },
            new string[] { Settings.Default.PPS_TASK, Settings.Default.PPS_MONITOR_TASK },
            new string[] { Settings.Default.IOM_TASK, Settings.Default.IOM_MONITOR_TASK },
            new string[] { Settings.Default.HTTPD_TASK },
        };

        private DataTable procTable;
        private Thread thread;
        private ProcMessageWindow MessageProc;
        /// <summary>
        /// This is the delegate type used to pass waitDispOff to Dispatcher.Invoke.
        /// </summary>
        private delegate void messageDelegate();

        public UCProcessControl()
        {
            this.InitializeComponent();

            procTable = new DataTable();
            procTable.Columns.Add(COL_PROCESS, typeof(string));
            procTable.Columns.Add(COL_STATUS, typeof(string));
            foreach (string[] proc in procList)
            {
                DataRow row = procTable.NewRow();
                // Row i must stay aligned with procList[i]; procStatusRefresh writes status by
                // that index.
                row[COL_PROCESS] = proc[0];
                row[COL_STATUS] = string.Empty;
                procTable.Rows.Add(row);
            }
            lvProcess.DataContext = procTable;
            procStatusRefresh();
        }

        private void btnProcRefresh_Click(object sender, RoutedEventArgs e)
        {
            procStatusRefresh();
        }

        private void btnProcStart_Click(object sender, RoutedEventArgs e)
        {
            procExecute(new ParameterizedThreadStart(StartProcExe));
        }

        private void btnProcStop_Click(object sender, RoutedEventArgs e)
        {
            procExecute(new ParameterizedThreadStart(StopProcExe));
        }

        private void rbtnAllProc_Checked(object sender, RoutedEventArgs e)
        {
            // The null check covers Checked being raised while InitializeComponent runs, before
            // lvProcess is assigned.
            if (lvProcess != null) lvProcess.SelectedIndex = -1;
        }

        private void lvProcess_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 一覧で選択した場合は選択プロセスのみ
            if (lvProcess.SelectedIndex >= 0) rbtnAllProc.IsChecked = false;
        }

        /// <summary>
        /// 状態の再表示
        /// </summary>
        private void procStatusRefresh()
        {
            for (int i = 0; i < procList.Length; i++)
            {
                // Any result other than run or stop shows "-".
                int sts = ServiceControl.Instance.ServiceStartCheck(procList[i][0]);
                if (sts == (int)Service_Start.run)
                {
                    procTable.Rows[i][COL_STATUS] = "Running";
                }
                else if (sts == (int)Service_Start.stop)
                {
                    procTable.Rows[i][COL_STATUS] = "Stopped";
                }
                else
                {
                    procTable.Rows[i][COL_STATUS] = "-";
                }
            }
        }

        /// <summary>
        /// 起動・停止を別スレッドで実行し、終了後に状態を再表示
        /// </summary>
        private void procExecute(ParameterizedThreadStart exe)
        {
            int sel = -1;
            // IsChecked is bool?, so a null state also falls through to the list selection.
            if (rbtnAllProc.IsChecked != true) sel = lvProcess.SelectedIndex;
            controlEnable(false);
            thread = new Thread(exe);
            // The selection travels boxed in an object array; -1 means every process.
            thread.Start(new object[] { sel });
            // ShowDialog blocks here until the worker closes the window through
            // waitDispOffByThread. The refresh and re-enable below therefore run only after the
            // start or stop loop has finished.
            waitDispOn("Please wait...");
            thread = null;
            procStatusRefresh();
            controlEnable(true);
        }

        /// <summary>
        /// 起動（一覧の順）。起動に失敗したら以降は行わない。
        /// </summary>
        private void StartProcExe(object args)
        {
            int sel = (int)((object[])args)[0];
            for (int i = 0; i < procList.Length; i++)
            {
                if (sel >= 0 && sel != i) continue;
                string[] proc = procList[i];
                if (!ServiceControl.Instance.ServiceStart(proc[0]))
                {
                    logWrite(" -Process start failed: " + proc[0]);
                    // Services later in the list are skipped. The failed service's monitor tasks
                    // are not started.
                    break;
                }
                logWrite(" -Process started: " + proc[0]);
                // 監視タスクの開始
                for (int j = 1; j < proc.Length; j++)
                {
                    SchTaskControl.Instance.ScheduleStart(proc[j]);
                }
            }
            // This must be reached, or the wait dialog stays open and the buttons stay disabled.
            waitDispOffByThread();
        }

        /// <summary>
        /// 停止（一覧の逆順）。監視タスクを先に止める。
        /// </summary>
        private void StopProcExe(object args)
        {
            int sel = (int)((object[])args)[0];
            for (int i = procList.Length - 1; i >= 0; i--)
            {
                if (sel >= 0 && sel != i) continue;
                string[] proc = procList[i];
                // Monitor tasks are stopped before their service. Unlike starting, a failed stop
                // is logged and the loop continues with the rest.
                for (int j = 1; j < proc.Length; j++)
                {
                    SchTaskControl.Instance.ScheduleStop(proc[j]);
                }
                if (ServiceControl.Instance.ServiceStop(proc[0]))
                {
                    logWrite(" -Process stopped: " + proc[0]);
                }
                else
                {
                    logWrite(" -Process stop failed: " + proc[0]);
                }
            }
            waitDispOffByThread();
        }

        private void controlEnable(bool status)
        {
            btnProcRefresh.IsEnabled = status;
            btnProcStart.IsEnabled = status;
            btnProcStop.IsEnabled = status;
        }

        private void logWrite(string msg)
        {
            LogWrite.Instance.LogWriteData(msg);
        }

        private void waitDispOn(string msg)
        {
            MessageProc = new ProcMessageWindow(msg);
            MessageProc.ShowDialog();
        }

        private void waitDispOffByThread()
        {
            try
            {
                // The window belongs to the UI thread, so closing it is marshalled there. Invoke
                // blocks this worker until ShowDialog's message loop runs it.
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
                MessageProc.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("waitDispOff: " + ex.Message);
            }
        }
    }
}
