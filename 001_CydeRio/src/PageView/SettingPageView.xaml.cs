/*
 * Hosts the common-settings parameter control and hands most work to it. The constructor runs the
 * page's initialization steps in order, SettingPageLanguage fills the button captions and label
 * texts from LangManager, and windowsLogonSet passes straight through to the control.
 */
using System.Windows;
using System.Windows.Controls;

using CydeRio.Utilities.CommonUnit;
using CydeRio.Utilities.FileUnit;

namespace CydeRio.PageView
{
    /// <summary>
    /// 共通設定画面表示UserControlページの処理ロジックを定義するクラスです。
    /// </summary>
    public partial class SettingPageView : System.Windows.Controls.UserControl
    {
        public SettingPageView()
        {
            // InitializeComponent must run first, so that ucParameterSet exists before the
            // initialization steps use it.
            InitializeComponent();
            SettingPageFaceData();
            SettingPageSavePath();
            SettingPageTimeDiff();
        }

        /// <summary>
        /// 共通設定画面の初期化を行います。
        /// </summary>
        public void SettingPageLanguage(int selLang)
        {
            // The title text is padded with one space on each side.
            txtServerInfo.Text = " " + LangManager.Instance.GetMessage(Def.MSG_20011017) + " ";
            ucParameterSet.btnFaceDataSet.Content = LangManager.Instance.GetMessage(Def.MSG_30010001);
            ucParameterSet.rbtnSaveOn.Content = LangManager.Instance.GetMessage(Def.MSG_30010002);
            ucParameterSet.rbtnSaveOff.Content = LangManager.Instance.GetMessage(Def.MSG_30010003);
            // The same retention-days message is reused for the face, alarm and statistical data
            // sections.
            ucParameterSet.lblRetentionDays.Text = LangManager.Instance.GetMessage(Def.MSG_30010005);
            ucParameterSet.lblRetentionCount.Text = LangManager.Instance.GetMessage(Def.MSG_30010006);
            ucParameterSet.btnFaceAlarmDataSet.Content = LangManager.Instance.GetMessage(Def.MSG_30010031);
            ucParameterSet.lblAlarmRetentionDays.Text = LangManager.Instance.GetMessage(Def.MSG_30010005);
            ucParameterSet.btnStatisticalDataSet.Content = LangManager.Instance.GetMessage(Def.MSG_30010041);
            ucParameterSet.lblStatisticalRetentionDays.Text = LangManager.Instance.GetMessage(Def.MSG_30010005);
            ucParameterSet.btnImagePathSet.Content = LangManager.Instance.GetMessage(Def.MSG_30010011);
            ucParameterSet.btnRef.Content = LangManager.Instance.GetMessage(Def.MSG_30010016);
            ucParameterSet.lblFaceDataPath.Text = LangManager.Instance.GetMessage(Def.MSG_30010012);
            ucParameterSet.lblAlarmMatchDataPath.Text = LangManager.Instance.GetMessage(Def.MSG_30010013);
            ucParameterSet.lblAlarmHistoryDataPath.Text = LangManager.Instance.GetMessage(Def.MSG_30010014);
        }

        private void SettingPageFaceData()
        {
            // The parameter control loads the face-data settings itself.
            ucParameterSet.SettingPageFaceData();
        }

        private void SettingPageSavePath()
        {
        }


        private void SettingPageTimeDiff()
        {
        }

        public void windowsLogonSet()
        {
            // The call is forwarded unchanged to the parameter control.
            ucParameterSet.windowsLogonSet();
        }
    }
}
