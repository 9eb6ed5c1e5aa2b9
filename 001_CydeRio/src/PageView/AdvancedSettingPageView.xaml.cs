/*
 * WPF user control for the advanced settings page that puts localized text on its own server-info
 * line and on controls inside the embedded ucAdParameterSet control, and passes the Windows-logon
 * setup call through to that control.
 */
using System.Windows.Controls;


namespace CydeRio.PageView
{
    /// <summary>
    /// AdvancedSettingPageView.xaml の相互作用ロジック
    /// </summary>
    public partial class AdvancedSettingPageView : UserControl
    {
        public AdvancedSettingPageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each caption is looked up in LangManager.Instance by numeric message id, so the call
        /// must come after InitializeComponent has created the named controls.
        /// </summary>
        public void AdvancedSettingPageLanguage(int selLang)
        {
            // The result is the two messages joined by "/" with one space on each side.
            this.txtServerInfo.Text = " " + LangManager.Instance.GetMessage(20011015)
                + "/" + LangManager.Instance.GetMessage(20011017)
                + " ";

            this.ucAdParameterSet.btnEcnryptKeyReg.Content = LangManager.Instance.GetMessage(40010001);
            this.ucAdParameterSet.lblEcnryptKeyRegWarning.Content = LangManager.Instance.GetMessage(40010002);
            this.ucAdParameterSet.lblDataEncryption.Content = LangManager.Instance.GetMessage(40010003);
            this.ucAdParameterSet.cbxEnckeyDIsplay.Content = LangManager.Instance.GetMessage(40010004);

            this.ucAdParameterSet.lblSecureCommunication.Content = LangManager.Instance.GetMessage(40010101);
            this.ucAdParameterSet.btnSslReg.Content = LangManager.Instance.GetMessage(40010102);
            this.ucAdParameterSet.rBtnSslOn.Content = LangManager.Instance.GetMessage(40010103);
            this.ucAdParameterSet.rBtnSslOff.Content = LangManager.Instance.GetMessage(40010104);

            this.ucAdParameterSet.lblComPort.Content = LangManager.Instance.GetMessage(10013002);
        }

        public void windowsLogonSet()
        {
            // The embedded control's method of the same name does all the work.
            this.ucAdParameterSet.windowsLogonSet();
        }

    }


}
