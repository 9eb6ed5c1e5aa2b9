/*
 * Starts, stops and detects external processes. The plain starts hand the name to the shell, so a
 * URL or document opens in its default program, and they report failure in a warning dialog built
 * from resource strings. The UAC variants request elevation with the RunAs verb; they return false
 * and log to the console instead of showing a dialog, and the Wait variants also block until the
 * started process exits. Stopping and checking look processes up by name.
 */
using System;
using System.Diagnostics;

using CydeRio.Properties;

using System.Windows;

namespace CydeRio.Utilities.SystemUnit
{
    class ProcessControl
    {
        //Private変数
        private static ProcessControl instance;

        //インスタンス取得
        public static ProcessControl Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ProcessControl();
                }
                return instance;
            }
        }
        
        /// <summary>
        /// Opening a URL this way depends on the shell's association for it. Any exception shows
        /// dmsg9201 together with the exception text.
        /// </summary>
        public void WebProcessStart(string fname)
        {
            try
            {
                //ブラウザ起動
                Process.Start(fname);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.dmsg9201 + Environment.NewLine + ex.Message, Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            return;
        }
        
        public void ExtProcessStart(string fname)
        {
            try
            {
                //アプリケーション起動
                Process.Start(fname);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.dmsg9202 + Environment.NewLine + ex.Message, Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            return;
        }
        /// <summary>
        /// para is passed as the whole argument string, so quoting paths that contain spaces is the
        /// caller's job.
        /// </summary>
        public void ExtProcessStart(string fname, string para)
        {
            try
            {
                //アプリケーション起動
                Process.Start(fname, para);
            }
            catch (Exception ex)
            {
                MessageBox.Show(Resources.dmsg9202 + Environment.NewLine + ex.Message, Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            return;
        }
        
        /// <summary>
        /// Returns true as soon as the process is launched, without waiting for it. A declined
        /// elevation prompt surfaces as an exception and returns false.
        /// </summary>
        public bool ExtUacProcessStart(string fname)
        {
            bool ret = false;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = fname;
                startInfo.Verb = "RunAs";

                //アプリケーション起動
                Process myProcess = Process.Start(startInfo);

                //戻り値の更新
                ret = true;
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return ret;
        }
        
        public bool ExtUacProcessStart(string fname, string para)
        {
            bool ret = false;

            try
            {
                Console.WriteLine(fname);
                Console.WriteLine(para);
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = fname;
                startInfo.Verb = "RunAs";
                startInfo.Arguments = para;

                //アプリケーション起動
                Process myProcess = Process.Start(startInfo);

                //戻り値の更新
                ret = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// ExtUacProcessStart と同じく管理者権限で起動し、終了まで待ちます。
        /// </summary>
        public bool ExtUacProcessStartWait(string fname)
        {
            return ExtUacProcessStartWait(fname, string.Empty);
        }

        /// <summary>
        /// The calling thread is blocked until the elevated process exits, so a UI thread stops
        /// responding in the meantime. The process's exit code is not read.
        /// </summary>
        public bool ExtUacProcessStartWait(string fname, string para)
        {
            bool ret = false;

            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = fname;
                startInfo.Verb = "RunAs";
                startInfo.Arguments = para;

                //アプリケーション起動、終了待ち
                using (Process myProcess = Process.Start(startInfo))
                {
                    myProcess.WaitForExit();
                }

                //戻り値の更新
                ret = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// fname is a process name without the .exe extension. Every matching process is killed,
        /// and each failure shows its own warning dialog.
        /// </summary>
        public void ExtProcessStop(string fname)
        {
            Process[] psp;
            
            psp = Process.GetProcessesByName(fname);
            foreach (var ps in psp)
            {
                try
                {
                    //アプリケーションの強制終了
                    ps.Kill();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(Resources.dmsg9202 + Environment.NewLine + ex.Message, Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            return;
        }
        /// <summary>
        /// Returns true when at least one process with that name is running; the loop stops at the
        /// first match.
        /// </summary>
        public bool ExtProcessCheck(string fname)
        {
            bool ret = false;
            Process[] psp;
            psp = Process.GetProcessesByName(fname);
            foreach (Process ps in psp)
            {
                //プロセスの存在
                ret = true;
                break;
            }
            return ret;
        }
    }
}
