/*
 * Shows a processing message in a window and makes it blink. A Windows Forms timer ticks once a
 * second and alternates the label between the message and an empty string. After about five
 * minutes of ticks, the window stops the timer and closes itself. The caller can close it earlier
 * through processMsgBoxClose, which also stops the timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ASF900UtilityTool.SubWindow
{
    /// <summary>
    /// ProcMessageWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ProcMessageWindow : Window
    {
        private string dispMessage = string.Empty;

        private System.Windows.Forms.Timer timer;
        private const int INTERVAL_TIME = 1000;
        private const int LIMIT_TIME = 300000;
        /// <summary>
        /// Toggle phase, which is only ever 0 or 1. At 0 the message is shown and at 1 the label is
        /// blanked, so the first tick clears the label and the second restores it.
        /// </summary>
        private Int16 cnt = 0;
        /// <summary>
        /// Milliseconds elapsed, grown by INTERVAL_TIME on each tick. The window closes on the
        /// first tick where this exceeds LIMIT_TIME, which is the 301st tick.
        /// </summary>
        private int timecnt = 0;

        public ProcMessageWindow(string message)
        {
            InitializeComponent();
            dispMessage = message;
            lblProcessStatus.Content = dispMessage;
            this.timerStart();
        }

        private void timerStart()
        {
            cnt = 0;
            timecnt = 0;
            timer = new System.Windows.Forms.Timer();
            timer.Enabled = true;
            timer.Interval = INTERVAL_TIME;
            timer.Tick += timer_Tick;
            timer.Start();
        }

        private void timerStop()
        {
            timer.Stop();
        }

        private Int16 plusCount(Int16 count)
        {
            return (Int16)((count + 1) % 2);
        }

        private void timer_Tick(object sender, System.EventArgs e)
        {
            cnt = this.plusCount(cnt);
            timecnt += INTERVAL_TIME;

            if (timecnt <= LIMIT_TIME)
            {
                string messageProcess = dispMessage;
                if (cnt==0)
                {
                    lblProcessStatus.Content = messageProcess;
                }
                else
                {
                    lblProcessStatus.Content = string.Empty;
                }
            }
            else
            {
                this.processMsgBoxClose();
            }
        }

        public void processMsgBoxClose()
        {
            timerStop();
            this.Close();
        }
    }
}
