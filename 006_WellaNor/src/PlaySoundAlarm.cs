/*
 * Plays an alarm sound a set number of times on a background task through the winmm PlaySound
 * function. It uses the WAV file when that file existed at construction, and the SystemHand system
 * sound otherwise. StartPlay either starts a new LoopSound task through _execSoundTask, or, when
 * tasks are registered and the shared loop-end flag is set, cancels them through _cancelSoundTask
 * and starts again; StopPlay only cancels. Running tasks and their cancellation sources live in a
 * per-instance dictionary, while the play counter and the loop-end flag are static and so shared
 * by every instance. Each play blocks its task until the sound ends, so cancellation takes effect
 * only between plays.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace WellaNor
{
    /// <summary>
    /// PlaySound API を使用してWavまたはSystemSound を再生する
    /// </summary>
    public class PlaySoundAlarm
    {
        #region Windows Sound Name

        /// <summary>
        /// Names passed to PlaySound with SND_ALIAS; in this code only SOUND_WIN_SystemHand is
        /// used, as the fallback when no sound file exists.
        /// </summary>
        public const string SOUND_WIN_SystemAsterisk = "SystemAsterisk";
        public const string SOUND_WIN_Default = ".Default";
        public const string SOUND_WIN_SystemExclamation = "SystemExclamation";
        public const string SOUND_WIN_SystemHand = "SystemHand";
        public const string SOUND_WIN_SystemQuestion = "SystemQuestion";
        public const string SOUND_WIN_SystemStart = "SystemStart";
        public const string SOUND_WIN_SystemExit = "SystemExit";
        public const string SOUND_WIN_WindowsLogon = "WindowsLogon";
        public const string SOUND_WIN_WindowsLogoff = "WindowsLogoff";
        #endregion Windows Sound Name

        #region PlaySound Code Define

        /// <summary>
        /// Flag values for the fdwSound argument of PlaySound; being [Flags], they are combined
        /// with |, as LoopSound does with SND_NODEFAULT | SND_ALIAS.
        /// </summary>
        [Flags]
        public enum PlaySoundFlags : int
        {
            // 同期再生
            SND_SYNC = 0x0000,
            // 非同期再生
            SND_ASYNC = 0x0001,
            // サウンドが見つからない場合でも既定のサウンドを鳴らさない
            SND_NODEFAULT = 0x0002,
            // サウンドデータがメモリ上にあり、引数で指定されている
            SND_MEMORY = 0x0004,
            // サウンドを繰り返し再生する
            SND_LOOP = 0x0008,
            // 別のサウンドを再生中の場合は、現在のサウンドを止めない
            SND_NOSTOP = 0x0010,
            // 別のサウンドを再生中の場合は鳴動しない
            SND_NOWAIT = 0x00002000,
            // 指定したシステムサウンド区分の割り当てを示すレジストリ データ項目の名前を、
            // pszSound パラメーターが参照するように指定します。
            SND_ALIAS = 0x00010000,
            // pszSound パラメーターが定義済みのシステムサウンド識別子であることを示す
            SND_ALIAS_ID = 0x00110000,
            // サウンドはファイルから読み込まれ、ファイル名が引数によって指定されます。
            SND_FILENAME = 0x00020000,
            // サウンドはリソースから読み込まれ，リソースの識別子が引数によって指定されます。
            SND_RESOURCE = 0x00040004,
            // 再生中のサウンドを停止する
            SND_PURGE = 0x0040,
            SND_APPLICATION = 0x0080
        }
        #endregion PlaySound Code Define

        #region Import PlaySound API

        /// <summary>
        /// PlaySound관련 DLL import
        /// [msdn]http://msdn.microsoft.com/en-us/library/dd743680(VS.85).aspx
        /// </summary>
        internal static class NativeMethods
        {
            /// <summary>
            /// Unicode marshalling matches the string argument to the wide-character PlaySound
            /// entry point; LoopSound ignores the bool result, so a failed play still counts as one
            /// play.
            /// </summary>
            [DllImport("winmm.dll", CharSet = CharSet.Unicode, EntryPoint = "PlaySound")]
            internal static extern bool PlaySound(string pszSound, IntPtr hmod, PlaySoundFlags fdwSound);
        }
        #endregion #region Import PlaySound API

        #region Member

        // アラームの数をカウントする
        private int _alarmSoundCount;
        
        // アラームファイルの存在チェック
        private bool _fFileExists;
        #endregion Member

        #region Property

        /// <summary>
        /// 警報障害の音ファイルパス。
        /// </summary>
        public string AlarmSoundFilePath
        {
            get
            {
                return _alarmSoundFilePath;
            }
        }

        /// <summary>
        /// 再生数をカウントする
        /// </summary>
        public int AlarmSoundCount
        {
            get
            {
                return _alarmSoundCount;
            }
            private set
            {
                _alarmSoundCount = value;
            }
        }
        #endregion Property

        private string _alarmSoundFilePath = string.Empty;

        // アラームループキャンセル用タスク、ソースリスト
        private ConcurrentDictionary<Task, CancellationTokenSource> _dicTasks = new ConcurrentDictionary<Task, CancellationTokenSource>();

        // ループ鳴動数とそのロックオブジェクト
        private static int _loopSoundCount = 0;
        /// <summary>
        /// The counter above and this lock are static, so one count is shared by every instance and
        /// every running loop; StartPlay resets it to 0 and LoopSound adds one after each play.
        /// </summary>
        private static object _loopSoundCountLock = new object();

        /// <summary>
        /// Static flag shared across instances: LoopSound clears it when a loop starts and sets it
        /// when the loop finishes or is cancelled; StartPlay reads it to decide whether a
        /// registered loop may be restarted.
        /// </summary>
        private static bool _loopEnd = false;
        private static object _loopEndLock = new object();
        #region Constructor
        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public PlaySoundAlarm()
        {
            // With this constructor _fFileExists stays false, so playback always falls back to the
            // SystemHand sound.
            this._alarmSoundFilePath = "";
            this._alarmSoundCount = 0;
        }

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="alarmSoundFilePath">アラーム音ファイルパス</param>
        /// <param name="alarmSoundCount">発生した数</param>
        public PlaySoundAlarm (string alarmSoundFilePath, int alarmSoundCount)
        {
            this._alarmSoundFilePath = alarmSoundFilePath;
            this._alarmSoundCount = alarmSoundCount;

            // File existence is checked only here; a file created or deleted later does not change
            // whether LoopSound plays the file or the system sound.
            this._fFileExists = false;
            if (!string.IsNullOrEmpty(this._alarmSoundFilePath))
            {
                if (File.Exists(this._alarmSoundFilePath))
                {
                    this._fFileExists = true;
                }
            }
            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE)
                                  + "PlaySoundAlarm: File=" + this._alarmSoundFilePath
                                  + " Count=" + this._alarmSoundCount
                                  + " fileExists=" + this._fFileExists);
        }
        #endregion Constructor

        #region Public Method

        /// <summary>
        /// アラームを鳴動する
        /// </summary>
        public void StartPlay()
        {
            try
            {
                // Any exception from the overload is swallowed, so this call never fails to the
                // caller.
                this.StartPlay(this._alarmSoundCount);
            }
            catch (Exception) {}
        }

        /// <summary>
        /// アラームを鳴動する
        /// </summary>
        /// <param name="soundCount">鳴動回数</param>
        public void StartPlay(int soundCount)
        {
            // The lambda in _execSoundTask reads this count when a new task starts; a loop already
            // running keeps the count it was started with.
            this._alarmSoundCount = soundCount;
            lock (_loopSoundCountLock)
            {
                // Resetting the shared counter also extends a loop that is still running: if a
                // loop started with 3 has played 2 times and StartPlay(5) arrives, the counter
                // returns to 0 and that loop plays 3 more times, not 5.
                _loopSoundCount = 0;
            }

            // ループ終了中か？
            bool fLoopEnd = false;
            lock (_loopEndLock)
            {
                fLoopEnd = _loopEnd;
            }
            // An empty dictionary means no task of this instance is registered, so a new loop is
            // started at once.
            if (_dicTasks.Count <= 0)
            {
                //ループ音鳴動が行われて無い場合は、鳴動音を開始する
                this._execSoundTask();
                return;
            }

            // ループ処理が行われている場合に、
            // ループが終了していれば、鳴動を停止してから再度開始する。
            // ループ動作中は鳴動を停止せず、そのまま鳴動を継続する。
            if (fLoopEnd)
            {
                // _cancelSoundTask returns to this caller at its first pending await, so
                // _execSoundTask may start the new loop before the cancelled tasks have ended.
                this._cancelSoundTask();
                this._execSoundTask();
            }
        }

        /// <summary>
        /// 鳴動を停止する
        /// 成功の場合は、TRUE,失敗の場合は、FALSEを返す
        /// </summary>
        /// <returns></returns>
        public bool StopPlay()
        {
            try
            {
                this._cancelSoundTask();
            }
            catch { }
            // The result is true in every case, since any exception from cancelling is swallowed.
            return true;
        }
        #endregion Public Method

        #region Private Method

        /// <summary>
        /// 通常の鳴動エリアから鳴動を行うための処理を使用する場合
        /// このメソッドを使用する。
        /// </summary>
        private async void _execSoundTask()
        {
            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE)
                                  + "ExecSoundTask(): Called.");

            // アラームのループ音キャンセラーを作成
            CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
            CancellationToken cancelToken = cancelTokenSource.Token;
            Task task = null;

            try
            {
                // 警報障害のループ音処理を開始する
                task = Task.Run(() =>
                {
                    // The path and count are read when the task begins running, not when Task.Run
                    // queues it.
                    this.LoopSound(this._alarmSoundFilePath, this._alarmSoundCount, cancelToken);
                }, cancelToken);

                // 管理辞書に登録
                CancellationTokenSource tokenSrc = null;
                // The task is registered only after Task.Run returns, so a very short loop may
                // already be finished when it is added; the removal after the await and the one in
                // finally still clear it.
                this._dicTasks.TryAdd(task, cancelTokenSource);

                // 処理完了
                await task;

                // ここに到達したらTaskは完了している

                // 管理辞書から削除
                this._dicTasks.TryRemove(task, out tokenSrc);
            }
            // キャンセル時の処理
            catch (OperationCanceledException)
            {
                // Reached mainly when the token was cancelled before the task began, because
                // LoopSound catches its own cancellation exception and then completes normally.
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                if (task != null)
                {
                    // 管理辞書から削除
                    CancellationTokenSource removedSrc;
                    // This second removal covers the exception paths; after a normal finish the
                    // entry is already gone and TryRemove just returns false.
                    this._dicTasks.TryRemove(task, out removedSrc);
                }
                // finallyブロックでCancellationTokenSourceを破棄
                cancelTokenSource?.Dispose();
            }
        }

        /// <summary>
        /// 鳴動処理をキャンセルする時この処理を使用する
        /// </summary>
        private async void _cancelSoundTask()
        {
            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE)
                                  + "CancelSoundTask(): Called.");

            // コンカレント辞書をTask へ変換
            KeyValuePair<Task, CancellationTokenSource>[] temp = this._dicTasks.ToArray();
            List<Task> lstTask = new List<Task>();

            // Works on a snapshot of the dictionary, so entries added or removed while cancelling
            // do not disturb this loop.
            foreach (KeyValuePair<Task, CancellationTokenSource> item in temp)
            {
                // If _execSoundTask has already disposed this source, Cancel throws
                // ObjectDisposedException; the empty catch skips that entry, and its task is not
                // awaited.
                try
                {
                    // Taskの中でキャンセルを確認していれば直ぐに抜けるが
                    // していないと再生中の音が終了するのを待ってから終了する
                    item.Value.Cancel();
                    lstTask.Add(item.Key);
                }
                catch
                {
                }
            }
            if (lstTask.Count > 0)
            {
                // 先行が残っていればそれが完了するのを待つ
                try
                {
                    // A task cancelled before it started makes WhenAll throw a cancellation
                    // exception, which is caught here; tasks whose loop caught its own
                    // cancellation simply complete.
                    await Task.WhenAll(lstTask.ToArray());
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

         /// <summary>
        /// Nループ再生
        /// </summary>
        /// <param name="filePath">再生するファイルへのパス</param>
        /// <param name="soundCount">再生する回数</param>
        private void LoopSound(string filePath, int soundCount, CancellationToken ct)
        {
            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE)
                                  + "LoopSound(): Start.");

            try
            {
                // ループ鳴動中フラグを設定する
                lock (_loopEndLock)
                {
                    // Clearing the flag marks the loop as running, so a StartPlay during it leaves
                    // the loop alone instead of restarting it.
                    _loopEnd = false;
                }

                // キャンセル確認
                if (ct.IsCancellationRequested)
                {
                    LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + "PlaySound: Canceled.");

                    // ループ終了フラグを設定する
                    lock (_loopEndLock)
                    {
                        // The flag is set before throwing, so a later StartPlay sees the loop as
                        // ended and may restart it.
                        _loopEnd = true;
                    }

                    // キャンセル確認が出された時、キャンセルのために関数を使用する事になっている
                    ct.ThrowIfCancellationRequested();
                }

                // 指定した回数、指定したファイルを再生する
                while (_loopSoundCount < soundCount)
                {

                    // キャンセル確認
                    if (ct.IsCancellationRequested)
                    {
                        LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + "PlaySound: Canceled.");
                        // ループ終了フラグを設定する
                        lock (_loopEndLock)
                        {
                            _loopEnd = true;
                        }

                        ct.ThrowIfCancellationRequested();
                    }

                    // サウンドファイル存在チェック
                    if (_fFileExists)
                    {
                        LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + "PlaySound: " + filePath);
                        // Without SND_ASYNC the call returns only when the sound has finished,
                        // which is why cancellation is checked before and after each play rather
                        // than during it.
                        NativeMethods.PlaySound(filePath, IntPtr.Zero, PlaySoundFlags.SND_FILENAME);
                    }
                    else
                    {
                        // サウンドファイルが存在しない場合は、Windows標準アラームを鳴動させる
                        string soundAlarm = SOUND_WIN_SystemHand;
                        LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + "PlaySound: " + soundAlarm);
                        // SND_NODEFAULT keeps Windows from playing its default sound when the
                        // alias cannot be found, so that pass is silent but still counted.
                        NativeMethods.PlaySound(soundAlarm, IntPtr.Zero, PlaySoundFlags.SND_NODEFAULT | PlaySoundFlags.SND_ALIAS);
                    }

                    // キャンセル確認
                    if (ct.IsCancellationRequested)
                    {
                        LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE) + "PlaySound: Canceled.");
                        // ループ終了フラグを設定する
                        lock (_loopEndLock)
                        {
                            _loopEnd = true;
                        }
                        ct.ThrowIfCancellationRequested();
                    }

                    // _loopSoundCountループ鳴動数（警報障害の数）をカウントする
                    lock (_loopSoundCountLock)
                    {
                        // Each pass adds one whether or not a sound played: with soundCount 3 and
                        // the counter at 0, plays run at counts 0, 1 and 2, three in all. A
                        // soundCount of 0 or less skips the loop and only sets the end flag.
                        _loopSoundCount++;
                    }

                }

                // ループ終了フラグを設定する
                lock (_loopEndLock)
                {
                    _loopEnd = true;
                }
            
            }
            catch
            {
            }

            // The empty catch above swallows the cancellation exception, so the task ends normally
            // and this line is reached after both cancellation and a normal finish.
            LogUtil.Debug(LogUtil.GetLogHead(LogUtil.LKind1.CONT, LogUtil.LKind2.NONE)
                                  + "LoopSound(): End.");
        }
        #endregion Private Method
    }
}
