using System;
using System.Windows;

namespace ASF900UtilityTool
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        // DBパスワード（p1:BRK、p2:MM、p3:OMM）
        public static string p1 = string.Empty;
        public static string p2 = string.Empty;
        public static string p3 = string.Empty;

        private int selLang = LangManager.LANG_DEFAULT;

        public MainWindow()
        {
            // 言語（第1引数、なければ英語）
            try
            {
                // A missing or non-numeric first argument is caught and keeps LANG_DEFAULT.
                selLang = int.Parse(App.CommandLineArgs[0]);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            LangManager.Instance.InitLangFileSelect(selLang);

            // DBパスワードの取得（画面の生成前）
            string mkpq = string.Empty;
            string prm02 = string.Empty;
            A9EKM_SME_XT01.A9EK AP = new A9EKM_SME_XT01.A9EK();
            AP.init();
            AP.selpq("p", 1, ref mkpq);
            AP.mkpq(mkpq, "b", 2, ref p1, ref prm02);
            AP.mkpq(mkpq, "m", 2, ref p2, ref prm02);
            AP.mkpq(mkpq, "o", 2, ref p3, ref prm02);

            // p1 to p3 are filled before this call, so anything created while loading the XAML
            // already sees them.
            InitializeComponent();

            // 画面の言語設定
            TabBestShot.Header = LangManager.Instance.GetMessage(40010002);
            TabMaintenance.Header = LangManager.Instance.GetMessage(70010002);
            bestShotMonitorPage.BestShotPageLanguage(selLang);
            // The pages exist only after InitializeComponent, so the language setup must follow
            // it.
            maintenancePage.MaintenancePageLanguage(selLang);
        }
    }
}
