/*
 * Asks for an IPv4 address; OK closes the window only when ipV4AddressCheck accepts the text,
 * otherwise focus returns to the box.
 */
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// ManualInput.xaml の相互作用ロジック
    /// </summary>
    public partial class ManualInput : Window
    {
        /// <summary>
        /// Holds the last text submitted with OK, even if that text was rejected.
        /// </summary>
        public string _inputData = string.Empty;

        public ManualInput()
        {
            this.InitializeComponent();
            
            btnOK.Content = LangManager.Instance.GetMessage(10012013);
            txtIpAddress.Text = string.Empty;
            txtIpAddress.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // IPv4アドレス入力値取得
            _inputData = txtIpAddress.Text;

            // IPv4アドレス妥当性チェック
            if (!Utilities.Utility.Instance.ipV4AddressCheck(_inputData))
            {
                // エラー後にただちに設定値修正の場合
                txtIpAddress.Focus();
            }
            else
                Close();
        }
    }
}
