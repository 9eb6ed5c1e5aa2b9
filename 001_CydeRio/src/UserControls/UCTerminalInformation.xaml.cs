/*
 * Supplies the constructor for a WPF user control, and that constructor only loads the layout
 * declared in the control's XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Npgsql;
using A9EKM_SME_XT01;

namespace CydeRio.UserControls
{
    /// <summary>
    /// UCTerminalInformation.xaml の相互作用ロジック
    /// </summary>
    public partial class UCTerminalInformation : UserControl
    {
        #region <<コンストラクタ>>

        public UCTerminalInformation()
        {
            // Anything added to this constructor goes after this call, since named elements from
            // the XAML are not set until it runs.
            InitializeComponent();
        }

        #endregion
    }
}
