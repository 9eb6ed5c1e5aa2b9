/*
 * Checks a user name and password against the local machine's accounts with the Win32 LogonUser
 * call, and on success records the account name and closes the dialog. The constructor fills the
 * labels and buttons with localized text. The OK handler performs the logon. _windowsLogonStatus
 * starts empty and is set only after a successful logon.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// WindowsLogon.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowsLogon : Window
    {
        private const int LOGON32_PROVIDER_DEFAULT = 0;
        private const int LOGON32_LOGON_INTERACTIVE = 2;

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(String lpszUserName, String lpszDomain, String lpszPassword,
            int dwLogonType, int dwLogonProvider, out SafeTokenHandle phToken);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);



        private SafeTokenHandle safeTokenHandle = null;
        public string _windowsLogonStatus = "";

        public WindowsLogon()
        {
            InitializeComponent();

            lblUserName.Content = LangManager.Instance.GetMessage(10013006);
            lblPassword.Content = LangManager.Instance.GetMessage(10013007);

            btnOK.Content = LangManager.Instance.GetMessage(10012013);
            btnClose.Content = LangManager.Instance.GetMessage(10012019);

            // Puts the caret in the user name box so the user can type straight away.
            txtUserName.Focus();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The domain "." makes LogonUser check the account against the local account
                // database rather than a domain.
                bool returnValue = LogonUser(txtUserName.Text, ".", txtPassword.Password,
                    LOGON32_LOGON_INTERACTIVE, LOGON32_PROVIDER_DEFAULT,
                    out safeTokenHandle);

                if (returnValue == false)
                {
                    // On failure, the warning is shown and the exception skips storing the name
                    // and closing; the empty catch below swallows it, so the dialog stays open for
                    // another attempt.
                    var result = System.Windows.MessageBox.Show(LangManager.Instance.GetMessage(30020203), LangManager.Instance.GetMessage(10011004), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                    int ret = Marshal.GetLastWin32Error();
                    throw new System.ComponentModel.Win32Exception(ret);
                }

                // Disposes the token once the identity name has been read from it.
                using (safeTokenHandle)
                {
                    using (System.Security.Principal.WindowsIdentity newId = new System.Security.Principal.WindowsIdentity(safeTokenHandle.DangerousGetHandle()))
                    {
                        _windowsLogonStatus = newId.Name;
                    }
                }

                this.Close();
            }
            catch (Exception)
            {
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing here leaves _windowsLogonStatus unchanged, so it stays empty unless an
            // earlier logon succeeded.
            this.Close();
        }
    }
}
