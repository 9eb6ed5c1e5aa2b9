using System.Windows.Controls;

namespace ASF900VersionUp.UserControls
{
    /// <summary>
    /// MPRID表示（ライセンス画面）
    /// </summary>
    public partial class UCLicenseMprId : UserControl
    {
        public UCLicenseMprId()
        {
            // This part of the class only loads the XAML layout.
            InitializeComponent();
        }
    }
}
