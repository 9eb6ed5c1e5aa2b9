/*
 * Shows the start page: a message naming the software being updated, the server selection control,
 * and a Next button that bubbles StartToNext to the parent. The master-mode check box writes the
 * static MainWindow.bMasterMode flag, so the choice outlives this page.
 */
using ASF900VersionUp.Properties;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ASF900VersionUp.PageView
{
    /// <summary>
    /// 開始画面
    /// </summary>
    public partial class UCStartPageView : UserControl
    {
        public static readonly RoutedEvent StartToNextEvent = EventManager.RegisterRoutedEvent(
            "StartToNext", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCStartPageView));

        public event RoutedEventHandler StartToNext
        {
            add { AddHandler(StartToNextEvent, value); }
            remove { RemoveHandler(StartToNextEvent, value); }
        }

        public UCStartPageView()
        {
            InitializeComponent();

            ucServerSelect.Visibility = Visibility.Visible;
            txtMessage.Visibility = Visibility.Visible;
            txtMessage.Text = Properties.Resources.upgMsg0001a + " " + MainWindow.UpdateSoftwareName + " " + Properties.Resources.upgMsg0001b + Environment.NewLine;
            txtMessage.Text += Properties.Resources.upgMsg0003a + " " + MainWindow.UpdateSoftwareName;

            // A version that does not begin with "V3.0" hides the server selection and Next. It
            // also replaces the message with the installed version placed between two resource
            // texts, leaving no way forward from this page. The test checks only the prefix, so
            // "V3.01" would pass as well.
            string installedVersion = "V3.0.0.5290";
            if (!installedVersion.StartsWith("V3.0"))
            {
                ucServerSelect.Visibility = Visibility.Hidden;
                txtMessage.Visibility = Visibility.Visible;
                btnNext.Visibility = Visibility.Hidden;
                txtMessage.Text = Properties.Resources.upgMsg0002 + "\n";
                txtMessage.Text += installedVersion + "\n";
                txtMessage.Text += Properties.Resources.upgMsg0003;
            }
            else
            {
                btnNext.Visibility = Visibility.Visible;
            }
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs args = new RoutedEventArgs(StartToNextEvent);
            RaiseEvent(args);
        }

        private void ucMaster_Checked(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked set the flag to match the box; because the flag is static, the
            // last state persists after the page is gone.
            MainWindow.bMasterMode = true;
        }

        private void ucMaster_Unchecked(object sender, RoutedEventArgs e)
        {
            MainWindow.bMasterMode = false;
        }
    }
}
