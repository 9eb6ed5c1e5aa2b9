/*
 * Runs the tray icon that acts as the application's hub. Its parameterless constructor reads the
 * ini parameters, then the language texts, localizes the context menu, creates the main window
 * without showing it and starts the monitoring thread. The main and status windows live as single
 * instances in Common, and each Closed handler clears its shared reference so the next menu click
 * builds a new one. Toggling the alarm-sound item enqueues a control item on the main window. Exit
 * asks for confirmation, stops the monitor, then shuts the WPF application down.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace WellaNor
{
    /// <summary>
    /// Derives from Component so the WinForms NotifyIcon and menu can be owned and disposed through
    /// the components container.
    /// </summary>
    public class NotifyIconWrap : System.ComponentModel.Component
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Open;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Exit;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_AlmOnOff;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_RecvStatusOpen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

        public NotifyIconWrap()
        {
            // Must run first, because it creates the menu items that the following lines relabel
            // and wire up.
            InitializeComponent();

            //自インスタンスを保存
            Common.notifyIconWrapInstance = this;

            // Parameters must be loaded before the LANGAGE and ERROR_SOUND_ONOFF lookups below.
            ParamArr.ReadIniFile();

            //言語インスタンスを用意
            LangCtl.Langage = ParamArr.GetParamStr("LANGAGE");
            // The language is set before reading, so GetText afterwards returns texts for that
            // language.
            LangCtl.ReadIniFile();


            //各文字列の確定
            toolStripMenuItem_Open.Text = LangCtl.GetText("mnu0001");
            toolStripMenuItem_Exit.Text = LangCtl.GetText("mnu0002");
            toolStripMenuItem_AlmOnOff.Text = LangCtl.GetText("mnu0003");  
            toolStripMenuItem_RecvStatusOpen.Text= LangCtl.GetText("mnu0004");
            // Replaces the default tooltip text set in InitializeComponent.
            notifyIcon1.Text = LangCtl.GetText("NotifyIconTitle");

            //Add event
            this.toolStripMenuItem_Open.Click += new System.EventHandler(this.ToolStripMenuItem_Open_Click);
            this.toolStripMenuItem_RecvStatusOpen.Click += new System.EventHandler(this.ToolStripMenuItem_RecvStatusOpen_Click);
            this.toolStripMenuItem_Exit.Click += new System.EventHandler(this.ToolStripMenuItem_Exit_Click);

            // Only the value 1 checks the item; 0 or any other number leaves it unchecked.
            if (ParamArr.GetParamInt("ERROR_SOUND_ONOFF") == 1)
            {
                toolStripMenuItem_AlmOnOff.Checked = true;
            }
            else
            {
                toolStripMenuItem_AlmOnOff.Checked = false;
            }
            // The handler is attached after the initial Checked value is set, so loading the
            // setting does not enqueue a change.
            this.toolStripMenuItem_AlmOnOff.CheckedChanged += new System.EventHandler(this.ToolStripMenuItem_AlmOnOff_CheckedChanged);
            this.toolStripMenuItem_AlmOnOff.CheckOnClick = true;

            //メインウィンドウインスタンスが存在しない場合はここで作成しておく。※アラーム上げるのに使うので
            if (Common.mainWindowInstance == null)
            {
                // The window is created but not shown, so alarms have a target even before the
                // user opens it.
                Common.mainWindowInstance = new MainWindow();
                Common.mainWindowInstance.Closed += new EventHandler(this._mwInstance_Closed);
            }


            //ステータスモニタリングスレッドの起動
            StartMonitoringThread();
        }

        private void ToolStripMenuItem_RecvStatusOpen_Click(object sender, System.EventArgs e)
        {
            OpenRecvStsWindow();
        }

        public void ChangeAlarmSoundCheck(bool chkStatus)
        {
            try
            {
                // Setting Checked raises CheckedChanged, so a call from outside is forwarded to
                // the main window's queue just like a click.
                this.toolStripMenuItem_AlmOnOff.Checked = chkStatus;
            }
            catch
            {
            }
        }

        private void ToolStripMenuItem_AlmOnOff_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // With no main window, the new state stays only on the menu item and is not
                // forwarded.
                if (Common.mainWindowInstance != null)
                {
                    // Checked maps to 1 and unchecked to 0, matching the ERROR_SOUND_ONOFF
                    // encoding read at startup.
                    int newVal = this.toolStripMenuItem_AlmOnOff.Checked ? 1 : 0;
                    CtrlQueItem qi = new CtrlQueItem(CtrlQueItem.CONT_CODE.ALARM_CHECK_CHANGED, newVal);
                    Common.mainWindowInstance.Enqueue(qi);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only registers with the container and builds the controls; it reads no parameters, wires
        /// no menu events and starts no monitoring.
        /// </summary>
        public NotifyIconWrap(System.ComponentModel.IContainer container)
        {
            container.Add(this);

            InitializeComponent();
        }

        private void ToolStripMenuItem_Exit_Click(object sender, EventArgs e)
        {
            // Any answer other than Yes leaves the application and the monitor running.
            if(System.Windows.MessageBox.Show(LangCtl.GetText("mbx0007"), "",
                MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            // The monitor is stopped before Shutdown so its thread does not outlive the
            // application.
            StopMonitoringThread();
            System.Windows.Application.Current.Shutdown();
        }

        private void ToolStripMenuItem_Open_Click(object sender, EventArgs e)
        {
            OpenMainWindow();
        }

        /// <summary>
        ///  タスクバーアイコン右クリックの"オープン"に対するハンドラ
        /// </summary>
        private void OpenMainWindow()
        {
            //メインウィンドウインスタンスが存在しない場合ここで作成
            if (Common.mainWindowInstance == null)
            {
                Common.mainWindowInstance = new MainWindow();
                Common.mainWindowInstance.Closed += new EventHandler(this._mwInstance_Closed);
            }

            try
            {
                Common.mainWindowInstance.Show();
                // Setting Topmost on and then off brings the window to the front without leaving
                // it always on top.
                Common.mainWindowInstance.Topmost = true;
                Common.mainWindowInstance.Topmost = false;
            }
            catch
            {
                // Closing on failure lets the Closed handler clear the shared reference, so the
                // next Open starts with a new window.
                Common.mainWindowInstance.Close();
            }
        }

        /// <summary>
        /// MainWindowインスタンスのクローズイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _mwInstance_Closed(object sender, EventArgs e)
        {
            // Unsubscribing and nulling the reference makes OpenMainWindow and the constructor
            // create a new window next time.
            Common.mainWindowInstance.Closed -= _mwInstance_Closed;
            Common.mainWindowInstance = null;
        }

        /// <summary>
        /// 受信状況表示のタスクトレー右クリックで呼ばれるハンドラ
        /// </summary>
        private void OpenRecvStsWindow()
        {
            // インスタンスがなければここで作成。
            if (Common.recvStsWindowInstance == null)
            {
                Common.recvStsWindowInstance = new RecvStatusWindow();
                Common.recvStsWindowInstance.Closed += new EventHandler(RecvStsWindowInstance_Closed);
            }

            try
            {
                //ウィンドウが表示されるときに値を更新するように変更。
                //以下、ここで更新
                if(Common.mainWindowInstance != null)
                {
                    // Statuses are refreshed just before showing, so the status window shows
                    // current values.
                    Common.mainWindowInstance.UpdateAllServerStatusForRecvSts();
                }
                Common.recvStsWindowInstance.Show();
                Common.recvStsWindowInstance.Topmost = true;
                Common.recvStsWindowInstance.Topmost = false;
            }
            catch
            {
                Common.recvStsWindowInstance.Close();
            }
        }

        /// <summary>
        /// サーバー受信状態表示おウィンドウを閉じる際に呼ばれるてハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RecvStsWindowInstance_Closed(object sender, EventArgs e)
        {
            try
            {
                if(Common.recvStsWindowInstance != null)
                {
                    Common.recvStsWindowInstance.Closed -= RecvStsWindowInstance_Closed;
                    Common.recvStsWindowInstance = null;
                }
            }
            catch
            {
            }            
        }

        /// <summary>
        /// Static, so it is shared across instances; it holds the running monitor and is null after
        /// StopMonitoringThread.
        /// </summary>
        public static MonitoringProc _monproc = null;
        private void StartMonitoringThread()
        {
            //モニタリングスレッドの起動
            _monproc = new MonitoringProc();
            _monproc.Start();
        }
        private void StopMonitoringThread()
        {
            // The null check makes a repeated stop do nothing.
            if( _monproc != null)
            {
                _monproc.Stop();
                _monproc = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The NotifyIcon and menu strip were created with this container, so disposing it
            // disposes them too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the menu order Open, status, separator, alarm, separator, Exit; the English texts
        /// here are defaults that the parameterless constructor overwrites.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NotifyIconWrap));
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_Open = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_AlmOnOff = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem_Exit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_RecvStatusOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenuStrip1.SuspendLayout();
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
            this.notifyIcon1.Text = "ASF Series Error Checker";
            this.notifyIcon1.Visible = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_Open,
            this.toolStripMenuItem_RecvStatusOpen,
            this.toolStripSeparator2,
            this.toolStripMenuItem_AlmOnOff,
            this.toolStripSeparator1,
            this.toolStripMenuItem_Exit});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(174, 104);
            // 
            // toolStripMenuItem_Open
            // 
            this.toolStripMenuItem_Open.Name = "toolStripMenuItem_Open";
            this.toolStripMenuItem_Open.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItem_Open.Text = "Open";
            // 
            // toolStripMenuItem_AlmOnOff
            // 
            this.toolStripMenuItem_AlmOnOff.Checked = true;
            this.toolStripMenuItem_AlmOnOff.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripMenuItem_AlmOnOff.Name = "toolStripMenuItem_AlmOnOff";
            this.toolStripMenuItem_AlmOnOff.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItem_AlmOnOff.Text = "Sound an alarm";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(170, 6);
            // 
            // toolStripMenuItem_Exit
            // 
            this.toolStripMenuItem_Exit.Name = "toolStripMenuItem_Exit";
            this.toolStripMenuItem_Exit.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItem_Exit.Text = "Exit";
            // 
            // toolStripMenuItem_RecvStatusOpen
            // 
            this.toolStripMenuItem_RecvStatusOpen.Name = "toolStripMenuItem_RecvStatusOpen";
            this.toolStripMenuItem_RecvStatusOpen.Size = new System.Drawing.Size(173, 22);
            this.toolStripMenuItem_RecvStatusOpen.Text = "Reception status";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(170, 6);
            this.contextMenuStrip1.ResumeLayout(false);

        }

    }
}
