/*
 * Runs the WPF application's startup and exit steps. At startup it looks for other processes with
 * the same process name, restores and brings forward each one's main window through User32 calls,
 * and requests shutdown. It then stores the startup arguments in a static property when any were
 * given. OnStartup writes a start banner through the shared log writer before calling the base
 * method, and OnExit writes the end banner.
 */
using System.Windows;

namespace ASF900UtilityTool
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Win32 show command passed to ShowWindow; the value 1 restores a minimized or maximized
        /// window to its normal size.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern int ShowWindow(System.IntPtr hWnd, int nCmdShow);
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool SetForegroundWindow(System.IntPtr hWnd);

        /// <summary>
        /// Set only by Application_Startup, so it stays null when the program is started without
        /// arguments.
        /// </summary>
        public static string[] CommandLineArgs { get; private set; }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // 二重起動チェック（主にASF-Administratorからの起動を想定）
            System.Diagnostics.Process current = System.Diagnostics.Process.GetCurrentProcess();
            foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcessesByName(current.ProcessName))
            {
                // GetProcessesByName also returns the current process, so its own Id is skipped.
                if (process.Id != current.Id)
                {
                    // Restores the other instance's window before it is brought to the foreground.
                    ShowWindow(process.MainWindowHandle, SW_SHOWNORMAL);
                    SetForegroundWindow(process.MainWindowHandle);
                    Shutdown();
                }
            }

            // 引数が指定されていない場合は起動モードを表示
            if (e.Args.Length == 0) { return; }

            // コマンドライン引数の保存（GetCommandLineArgs()が空で返されるため）
            CommandLineArgs = e.Args;
        }
        private void logWrite(string msg)
        {
            ASF900UtilityTool.Utility.LogWrite.Instance.LogWriteData(msg);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            logWrite("++++++++++++++++ START ++++++++++++++++");
            logWrite("UtilityTool Start");
            // The base call raises the Startup event, so the start banner is logged before any
            // Startup handler runs.
            base.OnStartup(e);
        }
        protected override void OnExit(ExitEventArgs e)
        {
            logWrite("UtilityTool End");
            logWrite("----------------  END  ----------------");
        }
    }
}
