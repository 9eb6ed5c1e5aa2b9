/*
 * Shows a process message in a window whose label blinks once a second and which closes itself
 * after a time limit. The constructor fills the label, hides the cancel button when asked, and
 * starts a Windows Forms timer. Each Tick toggles cnt between 0 and 1 and adds the interval to
 * timecnt. When timecnt passes LIMIT_TIME, the tick calls processMsgBoxClose. Other code can also
 * call processMsgBoxClose to stop the timer and close the window early.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using winForms = System.Windows.Forms;


namespace ASF900VersionUp.SubWindows
{
    public partial class ProcessMessageWindow : Window
    {
        /// <summary>タイマ</summary>
        private winForms.Timer timer;
        
        #region 定数
        /// <summary>
        /// 文言チラつきインターバル
        /// </summary>
        private const int INTERVAL_TIME = 1 * 1000;
        /// <summary>
        /// ラベル消滅までの時間
        /// </summary>
        private const int LIMIT_TIME = 300 * 1000;
        #endregion

        #region 変数
        /// <summary>
        /// タイマーカウント
        /// </summary>
        private short cnt = 0;
        /// <summary>
        /// タイマーコール発生時、経過させる時間を足して
        /// 300S超えると消滅させる
        /// </summary>
        private int timecnt = 0;
        /// <summary>
        /// The message is kept here so the blinking tick can put it back after blanking the label.
        /// </summary>
        private string dispMessage = string.Empty;
        /// <summary>
        /// キャンセルの有無
        /// </summary>
        private bool _cancelFlag = false;
        /// <summary>
        /// 時間制限の有無
        /// </summary>
        private bool _tmLimitFlag = true;
        #endregion

        public ProcessMessageWindow(string message, bool cancelFlag, bool tmLimitFlag)
        {
            InitializeComponent();
            this.dispMessage = message;
            this._cancelFlag = cancelFlag;
            this._tmLimitFlag = tmLimitFlag;
            // The label starts filled, so the first tick (cnt becomes 1) blanks it and the second
            // tick (cnt back to 0) shows it again.
            lblProcessStatus.Content = this.dispMessage;
            //キャンセルボタン表出の有無
            if (!this._cancelFlag)
            {
                this.btnCancel.Visibility = Visibility.Hidden;
            }

            timerStart();
        }

        /// <summary>
        /// タイマースタート
        /// </summary>
        private void timerStart()
        {
            cnt = 0;
            timecnt = 0;
            timer = new winForms.Timer();
            timer.Enabled = true;
            timer.Interval = INTERVAL_TIME;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }
        /// <summary>
        /// タイマーストップ
        /// </summary>
        private void timerStop()
        {
            // timer is created only in timerStart, which the constructor calls, so it is already
            // set whenever this runs.
            timer.Stop();
        }

        /// <summary>
        /// Toggles a value between 0 and 1: 0 gives 1 and 1 gives 0, so successive ticks alternate
        /// between blank and message.
        /// </summary>
        private short plusCount(short count)
        {
            count++; 
            count %= 2; 
            return count;
        }

        #region ThreadingTimer処理
        /// <summary>
        /// タイマーイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Tick(object sender, EventArgs e)
        {
            cnt = plusCount(cnt);
            timecnt += INTERVAL_TIME;
            // Blinking continues while timecnt is at most 300000. At tick 300 it equals the limit
            // and still blinks, so the window closes on tick 301, about 301 seconds after opening.
            if (timecnt <= LIMIT_TIME)
            {
                string text = this.dispMessage;
                if (cnt == 0)
                {
                    lblProcessStatus.Content = text;
                }
                else
                {
                    lblProcessStatus.Content = string.Empty;
                }
            }
            else
            {
                //チェック処理の際、ウィンドウを制御できないため、チェックウィンドウは強制的に消滅させる
                processMsgBoxClose();
            }
        }

        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public void processMsgBoxClose()
        {
            //タイマーを止める
            timerStop();

            //プロセスダイアログ表示状態を解除
            this.Close();

            // The timer is stopped before Close so that Tick no longer fires and touches the label
            // once the window is gone.
            return;
        }
        #endregion

        #region ボタンクリック
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}
