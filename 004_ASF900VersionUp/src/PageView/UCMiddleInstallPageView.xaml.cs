/*
 * Shows the in-progress install page with a title naming the software being updated, and reports
 * the Next click to its parent as a bubbling routed event.
 */
using ASF900VersionUp.Properties;
using System;
using System.Windows;
using System.Windows.Controls;

namespace ASF900VersionUp.PageView
{
    /// <summary>
    /// インストール中画面
    /// </summary>
    public partial class UCMiddleInstallPageView : UserControl
    {
        /// <summary>
        /// Bubble routing lets any ancestor element handle InstallToNext without holding a direct
        /// reference to this control.
        /// </summary>
        public static readonly RoutedEvent InstallToNextEvent = EventManager.RegisterRoutedEvent(
            "InstallToNext", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCMiddleInstallPageView));

        public event RoutedEventHandler InstallToNext
        {
            add { AddHandler(InstallToNextEvent, value); }
            remove { RemoveHandler(InstallToNextEvent, value); }
        }

        public UCMiddleInstallPageView()
        {
            InitializeComponent();
            lblMainTitle.Content = Properties.Resources.upgMsg0001a + " " + MainWindow.UpdateSoftwareName + " " + Properties.Resources.upgMsg0001b + Environment.NewLine;
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            // The event args carry only the event identity; the control that raises it becomes the
            // source.
            RoutedEventArgs args = new RoutedEventArgs(InstallToNextEvent);
            RaiseEvent(args);
        }
    }
}
