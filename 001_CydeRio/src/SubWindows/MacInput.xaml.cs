/*
 * Asks for a MAC address typed without separators. As the user types, TextChanged replaces the
 * text with the result of charCheck16 and keeps the caret in place. OK stores the text in
 * _inputData and closes only when macAddressCheck accepts it; success sets _inputStatus to 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CydeRio.Utilities;


namespace CydeRio.SubWindows
{
    /// <summary>
    /// MacInput.xaml の相互作用ロジック
    /// </summary>
    public partial class MacInput : Window
    {
        public string _inputData = string.Empty;
        /// <summary>
        /// -1 until OK succeeds, then 0.
        /// </summary>
        public short _inputStatus = -1;

        public MacInput()
        {
            this.InitializeComponent();
        
            btnOK.Content = LangManager.Instance.GetMessage(10012013);

            txtMacAddress.Text = string.Empty;
            this._inputStatus = -1;
            txtMacAddress.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // MAC入力値取得
            _inputData = txtMacAddress.Text;

            // An empty separator string is passed, so the check applies to the unseparated form.
            // On failure the window stays open with focus back on the box.
            if (!Utility.Instance.macAddressCheck(_inputData, string.Empty))
            {
                // エラー後にただちに設定値修正の場合
                txtMacAddress.Focus();
            }
            else
            {
                // 処理ステータス設定
                _inputStatus = 0;
                // 画面クローズ
                Close();
            }
        }

        private void txtMacAddress_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox target = (TextBox)sender;

            if (!string.IsNullOrEmpty(target.Text))
            {
                // When charCheck16 returns text that differs from the box contents, the box is
                // rewritten and the caret moves back by the length difference. For example, 5
                // characters with the caret at 5 and a 4-character result leave the caret at 4.
                string buffer = Utility.Instance.charCheck16(target.Text);

                if (!string.IsNullOrEmpty(buffer))
                {
                    if (target.Text != buffer)
                    {
                        try
                        {
                            int caret = target.CaretIndex;
                            caret -= (target.Text.Length - buffer.Length);
                            target.Text = buffer;
                            target.CaretIndex = caret;
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message, CydeRio.Properties.Resources.dmsg0030, MessageBoxButton.OK, MessageBoxImage.Warning);
                        }
                    }
                    else
                    {
                        /*無操作*/
                    }
                }
                else
                {
                    // If charCheck16 returns an empty result, the box is cleared. The TextChanged
                    // event that follows sees empty text and does nothing.
                    target.Text = buffer;
                }
            }
        }
    }
}
