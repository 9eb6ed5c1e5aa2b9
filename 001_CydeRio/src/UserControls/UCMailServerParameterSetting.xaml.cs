/*
 * This user control turns three button clicks into bubbling routed events for a parent element to
 * handle, and filters typing in the port, sender address and SMTP server address text boxes. Each
 * button handler builds a new RoutedEventArgs for its registered event and raises it from the
 * control, so listeners attach through the CLR event wrappers or through AddHandler on an
 * ancestor. The text handlers run on every TextChanged and rewrite Text when a check fails.
 * Rewriting Text raises TextChanged again, so each handler runs once more on the rewritten text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CydeRio.Utilities;

namespace CydeRio.UserControls
{
    /// <summary>
    /// UCMailServerParameterSetting.xaml の相互作用ロジック
    /// </summary>
    public partial class UCMailServerParameterSetting : UserControl
    {
        /// <summary>
        /// ルーティングイベント宣言
        /// </summary>
        public static readonly RoutedEvent TemplateFilePathGetEvent = EventManager.RegisterRoutedEvent("TemplateFilePathGet", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCMailServerParameterSetting));
        /// <summary>
        /// テンプレート保存ボタンイベント
        /// </summary>
        public static readonly RoutedEvent TemplateSaveEvent = EventManager.RegisterRoutedEvent("TemplateSave", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCMailServerParameterSetting));
        /// <summary>
        /// メールサーバ設定ボタン押下イベント
        /// </summary>
        public static readonly RoutedEvent MailServerInfoSetEvent = EventManager.RegisterRoutedEvent("MailServerInfoSet", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UCMailServerParameterSetting));

        /// <summary>
        /// テンプレートファイルパス取得イベント
        /// </summary>
        public event RoutedEventHandler TemplateFilePathGet
        {
            // Handlers are kept in the element's routed-event handler store, not in a delegate
            // field, so handlers added here and handlers added with AddHandler on ancestors for
            // the same event are all invoked as it bubbles.
            add { AddHandler(TemplateFilePathGetEvent, value); }
            remove { RemoveHandler(TemplateFilePathGetEvent, value); }
        }
        /// <summary>
        /// テンプレートファイル保存イベント
        /// </summary>
        public event RoutedEventHandler TemplateSave
        {
            add { AddHandler(TemplateSaveEvent, value); }
            remove { RemoveHandler(TemplateSaveEvent, value); }
        }
        /// <summary>
        /// メールサーバパラメータ設定イベント
        /// </summary>
        public event RoutedEventHandler MailServerInfoSet
        {
            add { AddHandler(MailServerInfoSetEvent, value); }
            remove { RemoveHandler(MailServerInfoSetEvent, value); }
        }

        /// <summary> 
        /// コンストラクタ
        /// </summary> 
        public UCMailServerParameterSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// テンプレートファイルパス取得ボタン押下イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTemplateFilePath_Click(object sender, RoutedEventArgs e)
        {
            //RoutedEventArgsも無く当然ルーティングもないので自分で作る
            RoutedEventArgs newEventArgs = new RoutedEventArgs(TemplateFilePathGetEvent);
            // RaiseEvent starts the route at this control, so listeners see the control as the
            // source rather than the inner button, and the event then bubbles up through its
            // ancestors.
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// テンプレートファイル保存ボタン押下イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTemplateSave_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(TemplateSaveEvent);
            // This follows the same pattern as the file-path button, with the save event.
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// メールサーバ設定ボタン押下時イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMailServerSettingReg_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(MailServerInfoSetEvent);
            // This follows the same pattern again, with the mail server setting event.
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// ポート番号テキスト入力イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPortNo_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox scrTextBox = (TextBox)sender;
            if (!string.IsNullOrEmpty(scrTextBox.Text))
            {
                // When portNoCheck rejects the current text, the handler trims the text; how the
                // text is judged is decided by Utility.
                bool isTrue = Utility.Instance.portNoCheck(scrTextBox.Text, false);
                if (!isTrue)
                {
                    //入力された桁を消す
                    string strTmp = scrTextBox.Text.Substring(0, scrTextBox.Text.Length - 1);
                    // The caret index is read before Text is replaced and restored afterwards, one
                    // position back to account for the removed character.
                    var selectIndex = scrTextBox.CaretIndex;
                    selectIndex--;
                    // Assigning Text raises TextChanged again, so the handler re-checks the
                    // shorter text and keeps trimming while the check fails, until the text passes
                    // or becomes empty.
                    scrTextBox.Text = strTmp;
                    scrTextBox.CaretIndex = selectIndex;
                }
            }
        }

        /// <summary>
        /// 送信元メールアドレス テキスト入力イベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSenderMainAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox scrTextBox = (TextBox)sender;
            if (!string.IsNullOrEmpty(scrTextBox.Text))
            {
                // mailAddrCheck returns either the input unchanged or an empty string.
                String checkedText = mailAddrCheck(scrTextBox.Text);
                //先頭が「@」で始まっていないかどうか
                if (!string.IsNullOrEmpty(checkedText))
                {
                    if (scrTextBox.Text != checkedText)
                    {
                        var selectIndex = scrTextBox.CaretIndex;
                        selectIndex -= scrTextBox.Text.Length - checkedText.Length;
                        scrTextBox.Text = checkedText;
                        scrTextBox.CaretIndex = selectIndex;
                    }
                }
                else
                {
                    // An empty result means the text began with "@", so the box is cleared; for
                    // example, "@abc" becomes "". The TextChanged that this raises stops at the
                    // IsNullOrEmpty guard.
                    scrTextBox.Text = checkedText;
                }
            }
        }
        /// <summary>
        /// メールアドレスのチェック
        /// </summary>
        /// <param name="input">入力値/String</param>
        /// <returns>チェック後の値/String</returns>
        private String mailAddrCheck(String input)
        {
            String retString = input;

            //先頭が「@」で始まっていないかどうか
            int index = retString.IndexOf("@");
            // IndexOf gives 0 only when the first character is "@". Text such as "a@b" gives 1 and
            // "abc" gives -1, and both are returned unchanged.
            if (index == 0)
            {
                retString = "";
            }

            return retString;
        }
        /// <summary>
        /// SMTPサーバIPアドレス
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtSmtpSvrIPA_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox scrTextBox = (TextBox)sender;
            if (!string.IsNullOrEmpty(scrTextBox.Text))
            {
                // ipV4AddressInputCheck runs on the whole text after each change, and a rejection
                // trims the last character as in the port handler.
                bool isTrue = Utility.Instance.ipV4AddressInputCheck(scrTextBox.Text, false);
                //IPアドレス正規表現チェック
                if (!isTrue)
                {
                    // Any exception from trimming the text or setting the caret is caught here,
                    // and its message is shown to the user instead of propagating.
                    try
                    {
                        var selectIndex = scrTextBox.CaretIndex;
                        selectIndex--;
                        scrTextBox.Text = scrTextBox.Text.Substring(0, scrTextBox.Text.Length - 1);
                        scrTextBox.CaretIndex = selectIndex;
                    }
                    catch (Exception ex)
                    {
                        // The dialog title is fetched from LangManager by message ID, and the
                        // exception's own message is used as the body.
                        string msg = LangManager.Instance.GetMessage(10011003L);
                        MessageBox.Show(ex.Message, msg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
            }
        }
     
    }
}
