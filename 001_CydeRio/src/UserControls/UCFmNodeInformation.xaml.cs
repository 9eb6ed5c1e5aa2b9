/*
 * Code-behind for a WPF user control that filters text typed into its text boxes through
 * Utility.Instance.charCheck10, writing the checked text back while keeping the caret where the
 * user was typing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using CydeRio.Properties;
using CydeRio.Utilities;

namespace CydeRio.UserControls
{
    /// <summary>
    /// Interaction logic for UCFmNodeInformation.xaml
    /// </summary>
    public partial class UCFmNodeInformation : UserControl
    {
        public UCFmNodeInformation()
        {
            this.InitializeComponent();
        }

        private void cbxNode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

            }
            catch (Exception ex)
            {
                // Any exception is only written to the console, so the control keeps running.
                Console.WriteLine("cbxNode_SelectonChanged:" + ex.Message);
            }
        }

        private void txtCheckNumeric(object sender, TextChangedEventArgs e)
        {
            TextBox txt = (TextBox)sender;
            if (!String.IsNullOrEmpty(txt.Text))
            {
                string ss = Utility.Instance.charCheck10(txt.Text);
                if (!String.IsNullOrEmpty(ss))
                {
                    if (txt.Text != ss)
                    {
                        int idx = txt.CaretIndex;
                        // Move the caret left by the length difference, e.g. text length 4 with
                        // caret 4 and result length 3 gives caret 3.
                        idx -= (txt.Text.Length - ss.Length);
                        txt.Text = ss;
                        txt.CaretIndex = idx;
                    }
                }
                else
                {
                    // A null or empty check result clears the box, and the re-raised event then
                    // stops at the emptiness guard.
                    txt.Text = ss;
                }
            }
        }
    }
}
