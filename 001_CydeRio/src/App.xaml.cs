/*
 * Keeps only one copy of the tool running. On startup it looks for another process with the same
 * name, restores that process's main window and brings it to the front, then shuts this instance
 * down. Any command-line arguments are stored for the main window to read.
 */
using System;
using System.Windows;
using Npgsql;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace CydeRio
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// ShowWindow command that restores a minimized window to its normal size and position.
        /// </summary>
        private const int SW_SHOWNORMAL = 1;

        [DllImport("User32.dll", EntryPoint = "ShowWindow")]
        static extern int ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        public static string[] CommandLineArgs { get; private set; }
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Process cur = Process.GetCurrentProcess();
            //(1)ローカルマシン上の同じ名前を持つすべてのプロセスを検索
            Process[] ps = System.Diagnostics.Process.GetProcessesByName(cur.ProcessName);

            //(2)検索結果を1つづつチェック
            foreach (System.Diagnostics.Process p in ps)
            {
                //(3)同じ名前を持つ現在のプロセスと既に起動しているプロセスIDが異なるかをチェック
                if (p.Id != cur.Id)
                {
                    //(4)既に起動している元プロセスのウィンドウハンドルを取得し、SetForegroundWindow関数で最前面へ移動
                    ShowWindow(p.MainWindowHandle, SW_SHOWNORMAL);
                    SetForegroundWindow(p.MainWindowHandle);

                    //(5)シャットダウンして 2回め起動したプロセスを終了
                    Shutdown();
                }
            }

            // With no arguments CommandLineArgs stays null, so MainWindow's read of element 0
            // throws and it falls back to its default language.
            if (e.Args.Length == 0)
            {
            }
            else
                CommandLineArgs = e.Args;
        }

    }
}
