using System;
using System.Threading;

namespace WellaNor
{
    /// <summary>
    /// スレッド同期イベント
    /// </summary>
    public class ThreadSyncEvents : IDisposable
    {
        // キュー投入通知（1回の待機で1回分）
        private EventWaitHandle _newItemEvent;
        // スレッド停止通知（通知状態を保持）
        private EventWaitHandle _exitThreadEvent;
        // スレッド初期化完了通知（通知状態を保持）
        private EventWaitHandle _initializedThreadEvent;
        // 待機用配列 [0]=キュー投入、[1]=スレッド停止
        private WaitHandle[] _eventArray;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ThreadSyncEvents()
        {
            _newItemEvent = new AutoResetEvent(false);
            _exitThreadEvent = new ManualResetEvent(false);
            _initializedThreadEvent = new ManualResetEvent(false);

            _eventArray = new WaitHandle[2];
            _eventArray[0] = _newItemEvent;
            _eventArray[1] = _exitThreadEvent;
        }

        public EventWaitHandle NewItemEvent
        {
            get { return _newItemEvent; }
        }

        public EventWaitHandle ExitThreadEvent
        {
            get { return _exitThreadEvent; }
        }

        public EventWaitHandle InitializedThreadEvent
        {
            get { return _initializedThreadEvent; }
        }

        public WaitHandle[] EventArray
        {
            get { return _eventArray; }
        }

        /// <summary>
        /// イベントの解放
        /// </summary>
        public void Dispose()
        {
            _newItemEvent.Close();
            _exitThreadEvent.Close();
            _initializedThreadEvent.Close();
        }
    }
}
