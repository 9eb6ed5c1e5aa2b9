/*
 * Builds the main page and appends a description under each of the two step labels.
 */
using ASF900VersionUp.Properties;
using System;
using System.Windows.Controls;

namespace ASF900VersionUp.PageView
{
    /// <summary>
    /// メイン画面
    /// </summary>
    public partial class UCMainPageView : UserControl
    {
        public UCMainPageView()
        {
            InitializeComponent();
            stepLabelDisp();
        }

        /// <summary>
        /// ステップ表示に説明を追加する
        /// </summary>
        private void stepLabelDisp()
        {
            // This runs after InitializeComponent because the text blocks exist only then; each
            // block gets a newline and one space before its resource text.
            txtStep1.Text += Environment.NewLine + " " + Properties.Resources.stpMsg00011;
            txtStep2.Text += Environment.NewLine + " " + Properties.Resources.stpMsg00021;
        }
    }
}
