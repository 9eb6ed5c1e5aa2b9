/*
 * Creates, enables, disables and verifies Windows scheduled tasks for a fixed set of task names.
 * Enable and disable work through the Task Scheduler COM interface: they connect, scan the root
 * folder for the exact name, flip Enabled, and poll until the new state reads back or the retry
 * count runs out. Creation instead runs schtasks.exe through ProcessControl with argument strings
 * looked up by task name, then disables the few tasks listed for that. TaskRegistCheck ties these
 * together by repeatedly comparing the wanted names against registered tasks and creating the
 * absent ones. Errors inside the COM and process calls are caught and reported through a bool and
 * a ref message string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Windows;
using System.Threading;
using ASF900VersionUp.Utilities.SystemUnit;
using ASF900VersionUp.Utilities;
using CydeRio.Utilities.SystemUnit;


namespace ASF900VersionUp.Utilities
{
    /// <summary>
    /// タスクスケジューラー制御クラス
    /// </summary>
    public static class TaskSchedulerControl
    {
       //作成タスクのバッチ、引数
       private static Dictionary<string, string> CREATE_SCHEDULLER_PARMS = new Dictionary<string, string>
       {
           { "ASF950 check BM start", @"/create /it  /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 check BM start"" /tr C:\ASF900\tool\ASF950Tool\Run_CheckBM_BAT.bat /sc onstart /delay ""0005:00"" /rl highest" },
           { "ASF950 check BM", @"/create /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 check BM"" /tr C:\ASF900\tool\ASF900CheckBM\CheckBM.bat /sc MINUTE /MO 1" },
           { "ASF950_BRK04", @"/create /tn ""ASF950_BRK04"" /tr C:\ASF900\tool\brk04.bat /sc daily /st 00:00:00 /ru ""NT AUTHORITY\SYSTEM"" /F" },
           { "ASF950_MNT-Broker", @"/create /tn ""ASF950_MNT-Broker"" /tr C:\ASF900\tool\mnt01_brk_start.bat /sc MINUTE /MO 1 /ru ""NT AUTHORITY\SYSTEM"" /F" },
           { "ASF950 check EXT01 start", @"/create /it  /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 check EXT01 start"" /tr ""C:\ASF900\tool\ASF950Tool\Run_CheckEXT01_BAT.bat"" /sc onstart /delay ""0005:00"" /rl highest" },
           { "ASF950 check EXT01", @"/create /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 check EXT01"" /tr C:\ASF900\tool\ASF900CheckEXT01\CheckEXT01.bat /sc MINUTE /MO 1" },
           { "ASF950 check MSM start", @"/create /it  /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 check MSM start"" /tr ""C:\ASF900\tool\ASF950Tool\Run_CheckMSM_BAT.bat"" /sc onstart /delay ""0005:00"" /rl highest" },
           { "ASF950 check MSM", @"/create /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 check MSM"" /tr C:\ASF900\tool\ASF900CheckMSM\CheckMSM.bat /sc MINUTE /MO 1" },
           { "ASF950 check regist_work", @"/create /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 check regist_work"" /tr C:\ASF900\tool\ASF950CheckRegistwork\Check_regist_work.bat /sc MINUTE /MO 20" },
           { "ASF950 Fvcheck Initialize start", @"/create /it  /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 Fvcheck Initialize start"" /tr C:\ASF900\FvCheck\Clean_FvCheckFile.bat /sc onstart  /rl highest" },
           { "ASF950 Fvcheck start", @"/create /it  /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 Fvcheck start"" /tr ""C:\ASF900\tool\ASF950Tool\Run_CheckFVC_BAT.bat"" /sc onstart /delay ""0005:00"" /rl highest" },
           { "ASF950 Fvcheck", @"/create /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 Fvcheck"" /tr ""C:\ASF900\FvCheck\bin\ASF950FvCheckMain.exe"" /sc MINUTE /MO 5" },
           { "ASF950_MNT-FMNode", @"/create /tn ""ASF950_MNT-FMNode"" /tr C:\ASF900\tool\mnt01_fmn_start.bat /sc MINUTE /MO 1 /ru ""NT AUTHORITY\SYSTEM"" /F" },
           { "ASF950_FileGC", @"/create /tn ""ASF950_FileGC"" /tr C:\ASF900\tool\filegc.bat /sc daily /st 02:00:00 /ru ""NT AUTHORITY\SYSTEM"" /F" },
           { "ASF950 SynergisSync start", @"/create /it /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 SynergisSync start"" /tr ""C:\ASF900\tool\ASF950Tool\Run_SynergisSync.bat"" /sc onstart /delay ""0005:00"" /rl highest /F" },
           { "ASF950 SynergisSync", @"/create /tn ""ASF950 SynergisSync"" /tr C:\ASF900\tool\ASF950SynergisSync\SynergisSync.exe /sc daily /st 03:00:00 /ru ""NT AUTHORITY\SYSTEM"" /F" },
           { "ASF950_ShutdownMonitor Start", @"/create /it  /tn ""ASF950_ShutdownMonitor Start"" /tr C:\ASF900\tool\ASF950ShutdownMonitor\ASF950MonitorStart.bat /sc onlogon /rl highest" },
           { "ASF950 check Shutdown", @"/create /tn ""ASF950 check Shutdown"" /tr C:\ASF900\tool\ASF950ShutdownMonitor\ASF950CheckShutdownMonitor.exe /sc MINUTE /MO 1 /rl highest" }
        };

       // 削除タスクのバッチ、引数
       private static Dictionary<string, string> DISABLE_SCHEDULLER_PARMS = new Dictionary<string, string>
       {
           { "ASF950 check BM", @"/change /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 check BM"" /Disable" },
           { "ASF950 check EXT01", @"/change /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 check EXT01"" /Disable" },
           { "ASF950 check MSM", @"/change /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 check MSM"" /Disable" },
           { "ASF950 Fvcheck", @"/change /ru ""NT AUTHORITY\SYSTEM"" /tn ""ASF950 Fvcheck"" /Disable" }
       };

       // タスクスケジューラの（Disable設定、Enable設定後の）反映所要時間を間の出力を抑制するための待ち時間
       // [ms] 下記リトライ回数の掛け算で待ち時間が算出される
       private static short intervalTime = 50;



        /// <summary>
        /// タスクスケジューラー有効化メソッド
        /// </summary>
        /// <param name="tname">タスクスケジューラ名</param>
        /// <param name="rcnt">状態確認リトライ回数</param>
        /// <param name="emsg">エラーメッセージ格納用</param>
        /// <returns>処理結果</returns>
        public static bool TaskEnable(string tname, short rcnt, ref string emsg)
        {

            // Stays true when no task of that name exists in the root folder or it is already
            // enabled. Only an exception or an unconfirmed change makes it false.
            bool ret = true;
            string logMessage = string.Empty;
            // Cleared on entry, so a caller passing the same variable to several calls sees only
            // the latest message.
            emsg = string.Empty;
            TaskScheduler.ITaskService taskService = null;

            logMessage = "[TaskEnable] " + tname + " retry[" + rcnt + "] start";
            LogWrite.logWrite("Info", logMessage);

            try
            {
                // タスクスケジューラ制御用インターフェース生成
                taskService = new TaskScheduler.TaskSchedulerClass();
                // タスクスケジューラ制御用インターフェースとの接続
                taskService.Connect(Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // タスクスケジュールのルートフォルダから、タスクのチェック
                TaskScheduler.ITaskFolder taskFolder = null;
                // An empty path selects the root folder, so tasks in subfolders are never matched.
                taskFolder = taskService.GetFolder(@"");

                TaskScheduler.IRegisteredTaskCollection taskLists = null;
                TaskScheduler.IRegisteredTask taskRecord = null;

                try
                {
                    // One countdown serves the whole scan. rcnt is the number of intervalTime (50
                    // ms) polls, so rcnt = 10 waits at most about 500 ms.
                    short retryCnt = rcnt;
                    // 登録されているタスクスケジュールを取得
                    taskLists = taskFolder.GetTasks(0);
                    //タスクスケジュールから検索情報と一致するか
                    foreach (TaskScheduler.IRegisteredTask rec in taskLists)
                    {
                        taskRecord = rec;
                        // タスクスケジュール名と検索情報の文言が一致するか
                        if (taskRecord.Name == tname)
                        {
                            bool enflg = taskRecord.Enabled;
                            // 無効化されていれば
                            if (enflg == false)
                            {   // 無効化されている
                                LogWrite.logWrite("Info", "[TaskEnable] " + tname + "[" + enflg + "] : Enable set");
                                // Setting Enabled writes the change, and the loop below re-reads
                                // the property until it reports true.
                                taskRecord.Enabled = true;

                                // With rcnt 0 the loop never runs and the change counts as
                                // successful without a read-back. For example, with rcnt 3 the
                                // state is read after about 50, 100 and 150 ms; if the third read
                                // is still false, retryCnt is 0 and "[NG] Retry over" is stored.
                                while (0 < retryCnt)
                                {
                                    Thread.Sleep(intervalTime);

                                    retryCnt--;

                                    enflg = taskRecord.Enabled;
                                    if (enflg == true)
                                    {
                                        LogWrite.logWrite("Info", "[TaskEnable] " + tname + "[" + enflg + "] : Enabled");
                                        break;
                                    }
                                    else
                                    {
                                        LogWrite.logWrite("Debug", "[TaskEnable] " + tname + "[" + enflg + "] : Enable retry");

                                        if (retryCnt <= 0)
                                        {
                                            LogWrite.logWrite("Info", "[TaskEnable] " + tname + "[" + enflg + "] : Enable failed");

                                            emsg = "[NG] Retry over";
                                            ret = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                LogWrite.logWrite("Info", "[TaskDisable] " + tname + "[" + enflg + "] : Enable skipped");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures while listing or changing tasks land here, and failures in creating
                    // the service, connecting or opening the folder go to the outer catch. Either
                    // way the result is false and emsg holds one message starting with "[NG] ".
                    emsg = "[NG] " + ex.Message;
                    ret = false;
                }
                finally
                {
                    // Releases the collection's COM reference whether or not enumeration threw.
                    if (taskLists != null) Marshal.ReleaseComObject(taskLists);
                }
            }
            catch (Exception ex)
            {
                emsg += "[NG] " + ex.Message;
                ret = false;
            }

            return ret;
        }

       /// <summary>
        /// タスクスケジューラー有効化メソッド(配列版)
       /// </summary>
        /// <param name="tskname">タスクスケジューラ名</param>
       /// <param name="rcnt">状態確認リトライ回数</param>
        /// <param name="emsg">エラーメッセージ格納用</param>
        /// <returns>処理結果</returns>
        public static bool TaskEnable(string[] tskname, short rcnt, ref string emsg)
        {
            bool ret = true;
            // Every name is tried even after a failure, and the result is false if any single call
            // failed. Because each call resets emsg, only the last processed name's message
            // survives: a failure on the first of three names followed by two successes leaves
            // emsg empty.
            foreach (string item in tskname)
            {
                // Empty entries are skipped, since TaskRegistCheck1 blanks names it has already
                // found before passing the array on. A null entry is not empty and reaches the
                // single-name overload.
                if(item == string.Empty)
                {// 空白は無視するで 
                    continue;
                }
                if (TaskEnable(item, rcnt, ref emsg) == false)
                {
                    ret = false;
                }
            }
            return ret;
        }


       /// <summary>
        /// タスクスケジューラのDisableメソッド
       /// </summary>
        /// <param name="tname">タスクスケジューラ名</param>
       /// <param name="rcnt">状態確認リトライ回数</param>
        /// <param name="emsg">エラーメッセージ格納用</param>
        /// <returns>処理結果</returns>
        public static bool TaskDisable(string tname, short rcnt, ref string emsg)
        {
            // Same flow as TaskEnable with the states swapped. It returns true when the task is
            // absent or already disabled, and false on an exception or when the read-back still
            // shows it enabled after rcnt polls.
            bool ret = true;
            string logMessage = string.Empty;
            emsg = string.Empty;

            TaskScheduler.ITaskService taskService = null;

            logMessage = "[TaskDisable] " + tname + " retry[" + rcnt + "] start";
            LogWrite.logWrite("Info", logMessage);

            try
            {
                // タスクスケジューラ制御用インターフェース生成
                taskService = new TaskScheduler.TaskSchedulerClass();
                // タスクスケジューラ制御用インターフェースとの接続
                taskService.Connect(Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // タスクスケジュールのルートフォルダから、タスクのチェック
                TaskScheduler.ITaskFolder taskFolder = null;
                // Only the root folder is searched, as in TaskEnable.
                taskFolder = taskService.GetFolder(@"");

                TaskScheduler.IRegisteredTaskCollection taskLists = null;
                TaskScheduler.IRegisteredTask taskRecord = null;

                try
                {
                    short retryCnt = rcnt;
                    // 登録されているタスクスケジュールを取得
                    taskLists = taskFolder.GetTasks(0);

                    //タスクスケジュールから検索情報と一致するか
                    foreach (TaskScheduler.IRegisteredTask rec in taskLists)
                    {
                        taskRecord = rec;
                        // タスクスケジュール名と検索情報の文言が一致するか
                        if (taskRecord.Name == tname)
                        {
                            bool enflg = taskRecord.Enabled;
                            // 有効化されていれば
                            if (enflg == true)
                            {   // 無効化されていない
                                LogWrite.logWrite("Info", "[TaskDisable] " + tname + "[" + enflg + "] : Disable set");
                                taskRecord.Enabled = false;

                                // With rcnt 0 there is no confirmation. Each pass sleeps
                                // intervalTime before reading, so the wait is at most rcnt × 50
                                // ms.
                                while (0 < retryCnt)
                                {
                                    Thread.Sleep(intervalTime);

                                    retryCnt--;

                                    enflg = taskRecord.Enabled;
                                    if (enflg == false)
                                    {
                                        LogWrite.logWrite("Info", "[TaskDisable] " + tname + "[" + enflg + "] : Disableed");
                                        break;
                                    }
                                    else
                                    {
                                        LogWrite.logWrite("Debug", "[TaskDisable] " + tname + "[" + enflg + "] : Disable retry");

                                        if (retryCnt <= 0)
                                        {
                                            LogWrite.logWrite("Info", "[TaskDisable] " + tname + "[" + enflg + "] : Disable failed");

                                            emsg = "[NG] Retry over";
                                            ret = false;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                LogWrite.logWrite("Info", "[TaskDisable] " + tname + "[" + enflg + "] : Disable skipped");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // This overwrites emsg, while the outer catch covers creating, connecting to
                    // and opening the service.
                    emsg = "[NG] " + ex.Message;
                    ret = false;
                }
                finally
                {
                    // Releases the collection's COM reference on every path through the inner try.
                    if (taskLists != null) Marshal.ReleaseComObject(taskLists);
                }
            }
            catch (Exception ex)
            {
                emsg += "[NG] " + ex.Message;
                ret = false;
            }

            return ret;
        }



       /// <summary>
        /// タスクスケジューラのDisableメソッド
       /// </summary>
        /// <param name="tskname">タスクスケジューラ名</param>
       /// <param name="rcnt">状態確認リトライ回数</param>
        /// <param name="emsg">エラーメッセージ格納用</param>
        /// <returns>処理結果</returns>
        public static bool TaskDisable(string[] tskname, short rcnt, ref string emsg)
        {
            bool ret = true;
            // Same rules as the array form of TaskEnable: all names are tried, one failure makes
            // the result false, and emsg keeps only the last call's text.
            foreach (string item in tskname)
            {
                if(item == string.Empty)
                {// 空白は無視するで 
                    continue;
                }
                if (TaskDisable(item, rcnt, ref emsg) == false)
                {
                    ret = false;
                }
            }
            return ret;
        }


        /// <summary>
        /// タスクスケジューラの作成メソッド
        /// </summary>
        /// <param name="tname">タスクスケジューラ名</param>
        /// <param name="rcnt">状態確認リトライ回数</param>
        /// <param name="emsg">エラーメッセージ格納用</param>
        /// <returns>処理結果</returns>
        public static bool TaskRegist(string tname, short rcnt, ref string emsg)
        {

            // Never set to false, so the method returns true in every case. rcnt and emsg are not
            // used, and failures appear only in the log.
            bool ret = true;

            try
            {
                // 作成タスクのバッチファイル、引数情報
                string regPrm = string.Empty;

                // Keys match the /tn name inside each argument string. For a name not in the
                // table, TryGetValue leaves regPrm null and it is passed on unchanged.
                CREATE_SCHEDULLER_PARMS.TryGetValue(tname, out regPrm);
                // schtasks.exeで、タスクスケジュールを作成する
                string shtPrg = "schtasks.exe ";
                // The create call comes first because the /change /Disable arguments below name
                // the same task and need it to exist.
                ProcessControl.Instance.ExtUacProcessStartWait(shtPrg, regPrm);

                // Disable追加して、schtasks.exeで、タスクスケジュールを作成した後の状態にする
                try
                {
                    string disPrm = string.Empty;
                    // Only four periodic tasks (check BM, check EXT01, check MSM, Fvcheck) have a
                    // disable entry, so they are created and then left disabled. Other names skip
                    // this step because disPrm is null, and any error here is ignored so the
                    // creation still counts.
                    DISABLE_SCHEDULLER_PARMS.TryGetValue(tname, out disPrm);
                    if ((disPrm != null) && (disPrm != ""))
                    {
                        ProcessControl.Instance.ExtUacProcessStart(shtPrg, disPrm);
                    }
                }
                catch (Exception)
                { }
            }
            catch (Exception ex)
            {
                // Logged at Info level, including for exceptions from the create call.
                LogWrite.logWrite("Info", "[TaskRegist] " + tname + "nothing... "+  ex.Message);
            }

            return ret;
        }


        /// <summary>
        /// タスクスケジューラの作成メソッド(配列指定版)
        /// </summary>
        /// <param name="tskname">タスクスケジューラ名</param>
        /// <param name="rcnt">状態確認リトライ回数</param>
        /// <param name="emsg">エラーメッセージ格納用</param>
        /// <returns>処理結果</returns>
        public static bool TaskRegist(string[] tskname, short rcnt, ref string emsg)
        {
            bool ret = true;
            foreach (string item in tskname)
            {
                if (item == string.Empty)
                {// 空白は無視するで 
                    continue;
                }
                if (TaskRegist(item, rcnt, ref emsg) == false)
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// タスクスケジューラ登録チェック処理1
        /// </summary>
        /// <param name="tskname">タスクスケジューラ名</param>
        /// <param name="rcnt">状態確認リトライ回数</param>
        /// <param name="emsg">エラーメッセージ格納用</param>
        /// <returns>処理結果</returns>
        private static bool TaskRegistCheck1(string[] tskname, short rcnt, ref string emsg)
        {

            // Returns true only when every wanted name was found and no exception occurred.
            bool ret = true;
            string logMessage = string.Empty;
            emsg = string.Empty;
            // Counts names still missing after the scan, plus one for an exception. It decides
            // both the result and the final log line.
            short notFoundTaskCount = 0;

            logMessage = "[TaskRegistCheck] start" ;
            LogWrite.logWrite("Info", logMessage);

            TaskScheduler.ITaskService taskService = null;
            TaskScheduler.IRegisteredTaskCollection taskLists = null;
            TaskScheduler.ITaskFolder taskFolder = null;

            try
            {
                // タスクスケジューラ制御用インターフェース生成
                taskService = new TaskScheduler.TaskSchedulerClass();
                // タスクスケジューラ制御用インターフェースとの接続
                taskService.Connect(Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                // タスクスケジュールのルートフォルダから、登録済みのタスク検索
                taskFolder = taskService.GetFolder(@"");
                // 検索したタスク名を取得
                taskLists = taskFolder.GetTasks(0);
                // 要望タスク検索用配列に置き換える
                short nameCnt = 0;
                int taskCnt = taskLists.Count; // インデックスもサイズも入力1オリジン

                // Registered names are copied into a plain array so each wanted name can be
                // compared against all of them with ordinal, case-sensitive string equality.
                string[] NS = new string[taskCnt];
                foreach (TaskScheduler.IRegisteredTask rec in taskLists)
                {
                    NS[nameCnt++] = rec.Name;
                }

                // 要望登録タスク名リストを検索
                for (short i = 0; i < tskname.Length; i++)
                {
                    // Found names are overwritten with string.Empty in the caller's array, so
                    // afterwards it holds only the missing names. On a later pass those blanks
                    // neither count as missing nor get registered again.
                    string targetString = tskname[i];

                    logMessage = "[TaskRegistCheck] " + targetString + " must be Needed." ;
                    LogWrite.logWrite("Debug", logMessage);

                    // 取得した要望タスクに文言が一致しているか検索
                    foreach (string str in NS)
                    {
                        // 文言が一致していれば 
                        if (targetString == str)
                        {
                            // 検索済みにする
                            tskname[i] = string.Empty;
                            logMessage = "[TaskRegistCheck] " + targetString + " is Rregisterd.";
                            LogWrite.logWrite("Info", logMessage);
                            break;
                        }
                    }

                    // 一致していないタスク名で 
                    if (tskname[i] != string.Empty)
                    {
                        // For example, wanting A, B and C with only B registered leaves {A, "", C}
                        // and a count of 2. When all are found, the array is all blanks and the
                        // registration call below creates nothing.
                        notFoundTaskCount++;
                    }
                }
                //登録されていない場合は登録する
                TaskRegist(tskname, rcnt, ref emsg);
            }
            catch (Exception ex)
            {
                // emsg was cleared at entry, so it holds this exception's text, and the count is
                // raised so the result is false.
                emsg += "[NG] " + ex.Message;
                notFoundTaskCount++;
            }
            finally
            {
                if (taskLists != null) Marshal.ReleaseComObject(taskLists);
            }

            // 未検索が0件なので検索完了
            if (notFoundTaskCount == 0)
            {
                // 検索完了
                logMessage = "[TaskRegistCheck] end";
                ret = true;
            }
            else
            {
                // When names were missing but nothing threw, emsg is empty and "next end" is
                // logged. The false result then makes TaskRegistCheck run another pass after the
                // creation above.
                if (emsg == string.Empty)
                {
                    // 検索しきれていないものがあり
                    logMessage = "[TaskRegistCheck] next end";
                    ret = false;
                }
                else
                {
                    logMessage = "[TaskRegistCheck] end.... " + emsg;
                    ret = false;
                }
            }
            LogWrite.logWrite("Info", logMessage);

            return ret;
        }

        /// <summary>
        /// タスクスケジューラ登録チェックメソッド
        /// </summary>
        /// <param name="tskname">タスクスケジューラ名</param>
        /// <param name="rcnt">状態確認リトライ回数</param>
        /// <param name="emsg">エラーメッセージ格納用</param>
        /// <returns>処理結果</returns>
        public static bool TaskRegistCheck(string[] tskname, short rcnt, ref string emsg)
        {
            bool ret = false;
            // One is added so rcnt counts retries after a first attempt: rcnt 2 gives three calls
            // to TaskRegistCheck1, receiving 2, 1 and 0.
            rcnt += 1;

            // Because tskname is blanked in place, each later pass only rechecks names that were
            // still missing, including those created by the previous pass.
            while (0 < rcnt)
            {
                rcnt--;

                // 指定のタスクスケジューラが存在するかの確認
                if (TaskRegistCheck1(tskname, rcnt, ref emsg))
                {   // 存在する
                    ret = true;
                    break;
                }
                // The pause follows every failed pass, the last one included, so an unsuccessful
                // run with rcnt 2 costs three scans plus about 150 ms of sleep.
                Thread.Sleep(intervalTime);
            }

            // False means some name was still absent, or an error occurred, on the final pass, and
            // emsg holds that pass's message.
            return ret;
        }


    }
}
