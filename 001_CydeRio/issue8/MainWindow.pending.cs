// Build placeholder, only while issue 8 keeps src\MainWindow.* out of CydeRio.csproj: the members of
// src\MainWindow.cs that Utilities, UserControls and SubWindows use, declared as that file declares them.
// Issue 8 deletes this file and its Compile line when it brings in src\MainWindow.*.
using System.Data;
using System.Windows;

namespace CydeRio
{
    public partial class MainWindow : Window
    {
        public static string strMacSearchStartIpAddres = string.Empty;
        public static string strMacSearchEndIpAddres = string.Empty;
        public static string p1 = string.Empty;
        public static string p2 = string.Empty;
        public static string p3 = string.Empty;
        public static DataTable macTable;
        public static string brokerMinimalSystem = "0";
        public static string faceMinimalSystem = "0";

        public void windowsLogonSet()
        {
        }
    }
}
