/*
 * Shows a given message in a window that closes itself when its OK button is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ASF900VersionUp.SubWindows
{
    /// <summary>
    /// CheckWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class CheckWindow : Window
    {
        public CheckWindow(string message)
        {
            InitializeComponent();
            // The text is set after InitializeComponent, because that call creates lblMessage.
            lblMessage.Text = message;
        }
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
