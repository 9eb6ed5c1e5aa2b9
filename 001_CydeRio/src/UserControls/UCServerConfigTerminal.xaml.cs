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
    /// UCServerConfigTerminal.xaml の相互作用ロジック
    /// </summary>
    public partial class UCServerConfigTerminal : UserControl
    {
        #region <<コンストラクタ>>

        public UCServerConfigTerminal()
        {
            // This must run before any code that touches named XAML elements, because those fields
            // stay null until it returns.
            InitializeComponent();
        }

        #endregion
    }
}
