using System.Windows;

namespace ASF900VersionUp
{
    /// <summary>
    /// App.xaml の相互作用ロジック（起動時のチェックは MainWindow のコンストラクタで行う）
    /// </summary>
    public partial class App : Application
    {
    }
}
