/*
 * Collects an IPv4 address typed into four separate text boxes, one per octet. Every box's change
 * handler funnels into txtIpa_Changed, which cleans the text through charCheckIp3. It moves focus
 * to the next box once three characters are reached or a dot is typed. The OK button joins the
 * four boxes with dots and validates the result. Only on success does it store the address in
 * inputData and close, so a caller reading inputData after a close by any other route gets the
 * empty string.
 */
using System;
using System.Windows;
using System.Windows.Controls;


namespace ASF900UtilityTool.SubWindow
{
    /// <summary>
    /// textinput.xaml の相互作用ロジック
    /// </summary>
    public partial class textinput : Window
    {
        #region preference
        // 入力データを戻すプロパティ
        public string inputData
        {
            set { _inputData = value; }
            get { return (_inputData); }
        }
        private string _inputData = string.Empty;
        #endregion

        public textinput()
        {
            InitializeComponent();
            this.ipAddressInitialize();
            txtIpAddress1.Focus();
        }

        /// <summary>
        /// OKボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            var ipAddress = this.ipAddressGet();
            var errorMsg = string.Empty;
            // On failure the window stays open with the typed octets intact so the user can
            // correct them. Empty boxes still contribute their dots, so a blank form is checked as
            // "...".
            if (!ASF900UtilityTool.Utility.Utility.Instance.ipV4AddressCheck(ipAddress))
            {
                System.Windows.MessageBox.Show("IP Address Illeagal", Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            _inputData = this.ipAddressGet();
            this.Close();
        }

        private void ipAddressInitialize()
        {
            txtIpAddress1.Text = string.Empty;
            txtIpAddress2.Text = string.Empty;
            txtIpAddress3.Text = string.Empty;
            txtIpAddress4.Text = string.Empty;
        }

        private string ipAddressGet()
        {
            var ipAddress = string.Empty;
            var separateString = ".";

            ipAddress = txtIpAddress1.Text + separateString + txtIpAddress2.Text + separateString
                        + txtIpAddress3.Text + separateString + txtIpAddress4.Text;

            return ipAddress;
        }

        private void txtIpa1_Changed(object sender, TextChangedEventArgs e)
        {
            this.txtIpa_Changed(sender, e);

        }
        private void txtIpa2_Changed(object sender, TextChangedEventArgs e)
        {
            this.txtIpa_Changed(sender, e);

        }
        private void txtIpa3_Changed(object sender, TextChangedEventArgs e)
        {
            this.txtIpa_Changed(sender, e);
        }


        private void txtIpa4_Changed(object sender, TextChangedEventArgs e)
        {
            this.txtIpa_Changed(sender, e);

        }

        /// <summary>
        /// Normalises one octet's text. Without a dot, a leading zero is dropped when more follows
        /// ("05" becomes "5"), otherwise text past three characters is cut ("1234" becomes "123").
        /// With a dot, the last character is removed ("12." becomes "12") and next is set to 0 so
        /// the caller jumps to the following box. The result is passed through charCheck10 before
        /// it is returned.
        /// </summary>
        private static string charCheckIp3(string input, ref Int16 next)
        {
            var strModifyText = string.Empty;

            if(input.IndexOf(@".") < 0)
            {
                if (input.IndexOf(@"0") == 0 && input.Length > 1)
                {
                    strModifyText = input.Substring(1, input.Length - 1);
                }
                else if(input.Length>3)
                {
                    strModifyText = input.Substring(0, 3);
                }
                else
                {
                    strModifyText = input;
                }
            }
            else
            {
                strModifyText = input.Substring(0, input.Length - 1);
                next = 0;
            }
            return (ASF900UtilityTool.Utility.Utility.Instance.charCheck10(strModifyText));
        }


        private void txtIpa_Changed(object sender, TextChangedEventArgs e)
        {
             TextBox txtbox = (TextBox)sender;
            string strModifyText;	// 修正後のテキスト

            if (!string.IsNullOrEmpty(txtbox.Text))
            {
                // -1 means stay in this box; charCheckIp3 sets it to 0 when the text contained a
                // dot.
                Int16 next = -1;
                
                strModifyText = charCheckIp3(txtbox.Text,ref next);

                if (!string.IsNullOrEmpty(strModifyText))
                {
                   if (txtbox.Text != strModifyText)
                    {
                        // Pulls the caret back by the number of removed characters, e.g. "1234"
                        // with the caret at 4 becomes "123" with the caret at 3.
                        int caretIndex = txtbox.CaretIndex;
                        caretIndex = caretIndex - (txtbox.Text.Length - strModifyText.Length);
                        // Assigning Text raises TextChanged again, so this handler reruns on the
                        // corrected text before the focus step below is reached.
                        txtbox.Text = strModifyText;
                        txtbox.CaretIndex = caretIndex;
                   }
                } 
                else
                {
                    txtbox.Text = strModifyText;
                }

                // Three characters fill an octet, so focus advances to the next box. The fourth
                // box has no successor and keeps focus.
                if ((strModifyText != null && strModifyText.Length == 3) || next == 0)
                {
                    if (txtbox == txtIpAddress1)
                    {
                        txtIpAddress2.Focus();
                    }
                    else if(txtbox == txtIpAddress2)
                    {
                        txtIpAddress3.Focus();
                    }
                    else if (txtbox == txtIpAddress3)
                    {
                        txtIpAddress4.Focus();
                    }
                }
           }
        }
    }
}
