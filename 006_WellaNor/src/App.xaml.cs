using System.Windows;

// log4net の設定ファイル（実行ファイルと同じフォルダ）
[assembly: log4net.Config.XmlConfigurator(ConfigFile = "log4net.config")]

namespace WellaNor
{
    /// <summary>
    /// App.xaml の相互作用ロジック
    /// タスクトレーに常駐し、ウィンドウが無くても終了しない（終了はトレーの Exit から）
    /// </summary>
    public partial class App : Application
    {
        // 通知アイコン（設定・言語の読込、メインウィンドウ作成、監視開始を行う）
        private NotifyIconWrap _notifyIcon = null;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            _notifyIcon = new NotifyIconWrap();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // トレーのアイコンを消す
            if (_notifyIcon != null)
            {
                _notifyIcon.Dispose();
                _notifyIcon = null;
            }
        }
    }
}
