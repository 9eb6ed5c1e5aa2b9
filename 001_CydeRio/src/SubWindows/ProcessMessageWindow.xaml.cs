/*
 * Shows a modal wait message that blinks once per second, driven by a Windows Forms timer. Each
 * tick toggles the label between the message and blank text. After 300 seconds the window stops
 * the timer and closes itself. Callers can also close it directly. An optional Cancel button
 * aborts the thread that was passed in.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// ProcessMessageWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ProcessMessageWindow : Window
    {
        private System.Windows.Forms.Timer timer;
        private const int INTERVAL_TIME = 1000;
        /// <summary>
        /// 300000 ms is five minutes, which is 300 ticks at INTERVAL_TIME.
        /// </summary>
        private const int LIMIT_TIME = 300000;
        private Int16 cnt = 0;  // 1000msec毎にカウント(0,1)
        int timecnt = 0;        // 時間カウント
        string dispMessage = string.Empty;
        System.Threading.Thread threadSave = null;

        /// <summary>
        /// 処理中ウィンドウコンストラクタ
        /// </summary>
        /// <param name="message"></param>
        public ProcessMessageWindow(string message, bool bCancel = false, System.Threading.Thread thread = null)
        {
            this.InitializeComponent();

            dispMessage = message;

            // テキスト表示
            lblProcessStatus.Content = dispMessage;

            btnCancel.Content = LangManager.Instance.GetMessage(10012014);

            threadSave = thread;
            // キャンセルボタン表示無し(デフォルト)
            if(bCancel == false)
            {
                btnCancel.Visibility = Visibility.Hidden;
            }
            
            // The timer starts in the constructor, before ShowDialog, so counting begins when the
            // window is created.
            timerStart();
        }

        // タイマー開始
        private void timerStart()
        {
            cnt = 0;
            timecnt = 0;
            // タイマーを生成する
            this.timer = new System.Windows.Forms.Timer();
            // 動作設定（スタートのみ）
            this.timer.Enabled = true;

            // 繰り返しの間隔をミリ秒単位で取得または設定する
            this.timer.Interval = INTERVAL_TIME;
            // タイマーを開始する
            this.timer.Tick += new EventHandler(this.timer_Tick);
            // Setting Enabled to true has already started the timer, so Start only confirms that
            // state. The Tick handler is attached just before this call.
            timer.Start();
        }

        // タイマー終了
        private void timerStop()
        {
            timer.Stop();
        }

        /// <summary>
        /// カウントアップメソッド(2までカウント)
        /// </summary>
        private Int16 plusCount(Int16 count)
        {
            Int16 buf;

            buf = count;
            buf++;
            // Toggles between 0 and 1: 0 becomes 1, and 1 becomes 2 % 2 = 0.
            buf %= 2;

            return buf;
        }

        // ---------------------------------------------------
        // タイマー実行
        // ---------------------------------------------------
        private void timer_Tick(object sender, EventArgs e)
        {
            // カウント加算
            cnt = plusCount(cnt);

            // After 300 ticks timecnt is 300000, which still passes the check; the 301st tick
            // closes the window.
            timecnt = timecnt + INTERVAL_TIME;

            // 時間制限5分
            if (timecnt <= LIMIT_TIME)
            {
                string disp = dispMessage;
                // 1秒ごとに表示非表示切り替え
                if (cnt == 0)
                {
                    // The first tick sets cnt to 1 and blanks the text, so the message is hidden
                    // and shown on alternate seconds.
                    lblProcessStatus.Content = disp;
                }
                else
                {
                    lblProcessStatus.Content = string.Empty;
                }
            }
            else
            {
                processMsgBoxClose();
            }
        }

        /// <summary>
        /// 処理中メッセージボックスクローズ(つなげない、切れないなど)
        /// </summary>
        public void processMsgBoxClose()
        {
            // The timer is stopped before closing so that no further ticks act on the closed
            // window.
            timerStop();
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if(threadSave != null)
            {
                // Only when a thread was supplied does Cancel abort it and close the window. With
                // no thread, a click only writes to the console.
                threadSave.Abort();
                this.processMsgBoxClose();
            }
            Console.WriteLine("Cancel Cliccked!!!");
        }
    }
}
