using System.Windows.Controls;

namespace ASF900UtilityTool.UserControls
{
    /// <summary>
    /// 画面タイトルと説明
    /// </summary>
    public partial class UCTitleMaintenance : UserControl
    {
        /// <summary>
        /// Only loads the XAML; there is no code-side state or events.
        /// </summary>
        public UCTitleMaintenance()
        {
            this.InitializeComponent();
        }
    }
}
