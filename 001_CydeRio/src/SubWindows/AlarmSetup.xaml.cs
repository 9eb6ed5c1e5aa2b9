/*
 * Shows an alarm mail setup dialog in one of two modes and returns the chosen settings through
 * read-only properties. The constructor stores the incoming address, template path and image-send
 * flag and sets localized captions. It then shows either read-only text blocks (reference mode) or
 * editable text boxes (edit mode). While the dialog is open, change handlers copy each edit
 * straight into the backing fields, and the Loaded handler fills the template pane from the file
 * at the current path. Callers should check CloseStatus, which is 1 only after OK; the other
 * properties keep edited values even after Cancel.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using CydeRio.Utilities.FileUnit;
using System.IO;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// AlarmSetup.xaml の相互作用ロジック
    /// </summary>
    public partial class AlarmSetup : Window
    {
        /// <summary>
        /// Any mode value other than MODE_REF falls into the constructor's edit branch.
        /// </summary>
        public const int MODE_EDIT = 1;             // 編集モード
        public const int MODE_REF = 0;              // 参照モード

        /// <summary>
        /// 1 after OK and 0 after Cancel; closing the window any other way leaves the last value,
        /// which starts at 0.
        /// </summary>
        private int _closeState = 0;                // ウィンドウのクローズ状態
        private string _destMailAddr = "";          // 送付先メールアドレス
        private string _mailTemplatePath = "";      // メールテンプレートへのパス
        /// <summary>
        /// A value of 0 selects the disable radio button and any other value selects enable; the
        /// radio handlers only ever store 0 or 1.
        /// </summary>
        private int _mailImgSend = 0;               // メールの画像送付を行うか否か
        private int _mode = MODE_REF;               // モード

        public int CloseStatus
        {
            get { return _closeState; }
        }

        public string DestMailAddr
        {
            get { return _destMailAddr; }
        }

        public string MailTemplatePath
        {
            get { return _mailTemplatePath; }
        }

        public int MailImgSend
        {
            get { return _mailImgSend; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="destMailAddr">送付先メールアドレス</param>
        /// <param name="mailTmpPath">メールテンプレートへのパス</param>
        /// <param name="mailImgSend">画像送付 0：無効 1：有効</param>
        /// <param name="mode">モード 0：参照 1：編集</param>
        public AlarmSetup(string destMailAddr, string mailTmpPath, int mailImgSend, int mode = MODE_REF)
        {
            InitializeComponent();
            _destMailAddr = destMailAddr;
            _mailTemplatePath = mailTmpPath;
            _mailImgSend = mailImgSend;
            _mode = mode;
            // テキスト設定
            lblDestMail.Content = LangManager.Instance.GetMessage((long)LangId.id20013045);
            lblImgSend.Content = LangManager.Instance.GetMessage((long)LangId.id20013046);
            lblMainPath.Content = LangManager.Instance.GetMessage((long)LangId.id20013047);
            btnMailPathRef.Content = LangManager.Instance.GetMessage((long)LangId.id30010016);
            btnTemplateSave.Content = LangManager.Instance.GetMessage((long)LangId.id20013048);
            btnOK.Content = LangManager.Instance.GetMessage((long)LangId.id10012013);
            btnCancel.Content = LangManager.Instance.GetMessage((long)LangId.id10012014);
            // Reference mode hides every input control and shows the values in text blocks
            // instead. The Cancel caption set above is replaced here with a fixed "Close".
            if (_mode == MODE_REF)
            {
                // コントロール設定
                tbxDestMail.Visibility = Visibility.Hidden;
                tbxMailPath.Visibility = Visibility.Hidden;
                btnMailPathRef.Visibility = Visibility.Hidden;
                btnTemplateSave.Visibility = Visibility.Hidden;
                tbxTemplate.Visibility = Visibility.Hidden;
                btnOK.Visibility = Visibility.Hidden;
                btnCancel.Content = "Close";
                // 現状設定値を表示
                tbkDestMail.Text = _destMailAddr;
                tbkMailPath.Text = _mailTemplatePath;
                if (_mailImgSend == 0)
                {
                    RadioImgDisable.IsChecked = true;
                }
                else
                {
                    RadioImgEnable.IsChecked = true;
                }
            }
            else                // 編集
            {
                tbkDestMail.Visibility = Visibility.Hidden;
                // Only edit mode touches IsEnabled on the radio buttons.
                RadioImgEnable.IsEnabled = true;
                RadioImgDisable.IsEnabled = true;
                tbkMailPath.Visibility = Visibility.Hidden;
                tbkTemplate.Visibility = Visibility.Hidden;
                // 現状設定値を表示
                tbxDestMail.Text = _destMailAddr;
                tbxMailPath.Text = _mailTemplatePath;
                if (_mailImgSend == 0)
                {
                    RadioImgDisable.IsChecked = true;
                }
                else
                {
                    RadioImgEnable.IsChecked = true;
                }
            }

        }

        /// <summary>
        /// OKボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is copied here because the change handlers have already kept the fields
            // current.
            _closeState = 1;
            Close();
        }

        /// <summary>
        /// キャンセルボタン押下時処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            _closeState = 0;
            Close();
        }

        private void tbxDestMail_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Updates on every keystroke, so DestMailAddr follows the box even if the dialog is
            // later cancelled.
            _destMailAddr = tbxDestMail.Text;
        }

        private void tbxMailPath_TextChanged(object sender, TextChangedEventArgs e)
        {
            _mailTemplatePath = tbxMailPath.Text;
        }

        /// <summary>
        /// 画像送付：有効選択
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioImgEnable_Checked(object sender, RoutedEventArgs e)
        {
            _mailImgSend = 1;
        }

        /// <summary>
        /// 画像送付：無効選択
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadioImgDisable_Checked(object sender, RoutedEventArgs e)
        {
            _mailImgSend = 0;
        }

        /// <summary>
        /// テンプレートおよびファイルパスを参照するボタンを押したときの処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMailPathRef_Click(object sender, RoutedEventArgs e)
        {
            string _fil = "All files (*.*)|*.*";
            short _idx = 1;
            // A non-empty result replaces the path box text, which updates _mailTemplatePath
            // through its TextChanged handler, and then reloads the template pane. An empty result
            // changes nothing.
            string _path = FileUtility.Instance.openFileNameGet(tbxMailPath.Text, _fil, _idx);
            if (_path != String.Empty)
            {
                tbxMailPath.Text = _path;
                templateFileDisp();
            }
        }

        /// <summary>
        /// テンプレート内容を保存する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTemplateSave_Click(object sender, RoutedEventArgs e)
        {
            // With an empty path box nothing is written and the saved text keeps its current
            // visibility.
            if (tbxMailPath.Text != String.Empty)
            {
                templateFileSave();
            }
        }

        /// <summary>
        /// テンプレート内容を保存する
        /// </summary>
        private void templateFileSave()
        {
            // A failed write is swallowed. The "Saved." text is then hidden, which is the only
            // sign of failure.
            try
            {
                // Opening by path creates or overwrites the file and writes UTF-8, which matches
                // the UTF-8 reader in templateFileDisp.
                StreamWriter _sw = new StreamWriter(tbxMailPath.Text);
                _sw.Write(tbxTemplate.Text);
                _sw.Flush();
                _sw.Close();
                _sw.Dispose();
                // Once shown, the "Saved." text stays visible until a later save fails, even
                // after later edits.
                txtTemplateSaveReg.Visibility = Visibility.Visible;
            }
            catch(Exception)
            {
                txtTemplateSaveReg.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// テンプレートファイルを表示
        /// </summary>
        private void templateFileDisp()
        {
            string path = "";
            // Clears the mode's target control first, so a failed read leaves the pane empty
            // rather than showing an older template.
            if (_mode == AlarmSetup.MODE_REF)
            {
                tbkTemplate.Content = "";
                path = tbkMailPath.Text;
            }
            else
            {
                tbxTemplate.Text = "";
                path = tbxMailPath.Text;
            }
            // Any error opening or reading the file, such as a missing path, is swallowed, and
            // lines appended before the error stay shown.
            try
            {
                using (StreamReader _sr = new StreamReader(path, Encoding.UTF8))
                {
                    string _line = string.Empty;
                    // Each line is appended with "\n", so CRLF endings become LF and the text
                    // always ends in a newline. For example, a file holding "a\r\nb" shows as
                    // "a\nb\n".
                    while ((_line = _sr.ReadLine()) != null)
                    {
                        if (_mode == AlarmSetup.MODE_REF)
                        {
                            tbkTemplate.Content = tbkTemplate.Content+_line + "\n";
                        }
                        else
                        {
                            tbxTemplate.Text = tbxTemplate.Text + _line + "\n";
                        }
                    }
                    _sr.Close();
                    _sr.Dispose();
                }
            }
            catch(Exception)
            {
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The template is read only when the current mode's path control is non-empty.
            if (_mode == AlarmSetup.MODE_REF)
            {
                if (tbkMailPath.Text != String.Empty)
                {
                    templateFileDisp();
                }
            }
            else
            {
                if (tbxMailPath.Text != String.Empty)
                {
                    templateFileDisp();
                }
            }
        }
    }
}
