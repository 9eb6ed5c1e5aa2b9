/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout when constructed,
 * with no further logic.
 */
using System.Windows;
using System.Windows.Controls;

using CydeRio.Properties;

namespace CydeRio.UserControls
{
    /// <summary>
    /// Interaction logic for UCIOUnitMgrInformation.xaml
    /// </summary>
    public partial class UCIOUnitMgrInformation : UserControl
    {
        public UCIOUnitMgrInformation()
        {
            this.InitializeComponent();
        }
    }
}
