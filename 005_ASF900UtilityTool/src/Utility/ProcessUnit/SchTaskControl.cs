/*
 * Starts or stops monitoring tasks by running a file in the program's current directory, chosen by
 * the task name. ScheduleStart and ScheduleStop compare the name with the nine *_MONITOR_TASK
 * settings in the same order. They then take the matching *_ENB or *_DIS setting as the file name.
 * An unknown name returns without doing anything. The file is launched minimized with the RunAs
 * verb, the methods do not wait for it, and a failure to start is written to the console.
 */
using ASF900UtilityTool.Properties;
using System;
using System.Diagnostics;

namespace ASF900UtilityTool.Utility.ProcessUnit
{
    /// <summary>
    /// Schedule Task Controlクラス
    /// </summary>
    class SchTaskControl
    {
        /// <summary>
        /// Holds the single instance handed out by Instance. It is created on the first read of
        /// that property.
        /// </summary>
        private static SchTaskControl instance;
        public static SchTaskControl Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SchTaskControl();
                }
                return instance;
            }
        }

        //====================================
        //schedule task start
        //====================================
        public void ScheduleStart(string task)
        {
            try
            {
                // Stays empty unless one of the branches below matches the task name.
                string target = string.Empty;

                // Names are compared with ordinal, case-sensitive equality, top to bottom, and the
                // first equal setting wins. If two task settings held the same text, the earlier
                // branch would always be taken.
                if (task == Settings.Default.EXT01_MONITOR_TASK)
                {
                    // The path is the current directory, a backslash and the setting value; for
                    // example, directory D:\app and value f give D:\app\f.
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.EXT01_MONITOR_ENB;
                }
                else if (task == Settings.Default.MSM_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.MSM_MONITOR_ENB;
                }
                else if (task == Settings.Default.BM_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.BM_MONITOR_ENB;
                }
                else if (task == Settings.Default.FVC_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.FVC_MONITOR_ENB;
                }
                else if (task == Settings.Default.BRK01_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.BRK01_MONITOR_ENB;
                }
                else if (task == Settings.Default.BRK03_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.BRK03_MONITOR_ENB;
                }
                else if (task == Settings.Default.EXT06_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.EXT06_MONITOR_ENB;
                }
                else if (task == Settings.Default.PPS_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.PPS_MONITOR_ENB;
                }
                else if (task == Settings.Default.IOM_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.IOM_MONITOR_ENB;
                }
                else
                {
                    // An unknown task name returns silently: no process is started and nothing is
                    // logged.
                    return;
                }

                Process proc = new Process();
                proc.StartInfo.FileName = target;
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                // The RunAs verb requests elevation, which can raise a consent prompt. If the
                // prompt is declined, Start throws and the catch below logs the message.
                proc.StartInfo.Verb = "RunAs";

                // Start returns as soon as the file is launched, without waiting for it to finish
                // or reading its exit code.
                proc.Start();
            }
            catch (Exception e)
            {
                // Errors such as a missing target file end up here and are only written to the
                // console; the caller gets no signal.
                System.Console.WriteLine(e.Message);
            }
        }

        //====================================
        //schedule task stop
        //====================================
        public void ScheduleStop(string task)
        {
            try
            {
                // Uses the same task order as ScheduleStart but takes each task's *_DIS setting
                // instead of *_ENB.
                string target = string.Empty;

                if (task == Settings.Default.EXT01_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.EXT01_MONITOR_DIS;
                }
                else if (task == Settings.Default.MSM_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.MSM_MONITOR_DIS;
                }
                else if (task == Settings.Default.BM_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.BM_MONITOR_DIS;
                }
                else if (task == Settings.Default.FVC_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.FVC_MONITOR_DIS;
                }
                else if (task == Settings.Default.BRK01_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.BRK01_MONITOR_DIS;
                }
                else if (task == Settings.Default.BRK03_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.BRK03_MONITOR_DIS;
                }
                else if (task == Settings.Default.EXT06_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.EXT06_MONITOR_DIS;
                }
                else if (task == Settings.Default.PPS_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.PPS_MONITOR_DIS;
                }
                else if (task == Settings.Default.IOM_MONITOR_TASK)
                {
                    target = FileAccess.Instance.currentDirectoryGet() + "\\" + Settings.Default.IOM_MONITOR_DIS;
                }
                else
                {
                    // An unknown task name returns silently, as in ScheduleStart.
                    return;
                }

                // Launched the same way as in ScheduleStart: minimized, with the RunAs verb, and
                // without waiting.
                Process proc = new Process();
                proc.StartInfo.FileName = target;
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
                proc.StartInfo.Verb = "RunAs";

                proc.Start();
            }
            catch (Exception e)
            {
                // Launch failures are only written to the console; nothing is returned to the
                // caller.
                System.Console.WriteLine(e.Message);
            }
        }
    }
}
