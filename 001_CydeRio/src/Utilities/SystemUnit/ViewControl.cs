using System.Windows.Threading;

namespace CydeRio.Utilities.SystemUnit
{
    /// <summary>
    /// 画面制御
    /// </summary>
    class ViewControl
    {
        //Private変数
        private static ViewControl instance;

        //インスタンス取得
        public static ViewControl Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ViewControl();
                }
                return instance;
            }
        }

        /// <summary>
        /// 溜まっている画面メッセージを処理する（DoEvents）
        /// </summary>
        public void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            // Background priority runs after input and render work, so the nested frame handles
            // those first, then ExitFrame ends it.
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        private object ExitFrame(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
    }
}
