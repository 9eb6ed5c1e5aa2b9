/*
 * Builds the maintenance page. Tab visibility and selection are set from two application settings,
 * and an index/config-file entry is registered in the shared check-result table.
 * MaintenancePageLanguage relabels the page's titles, tabs, buttons and check boxes with text
 * fetched from LangManager by numeric message ID.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ASF900UtilityTool.Page
{
    /// <summary>
    /// UserControl MaintenancePage.xaml の相互作用ロジック
    /// </summary>
    public partial class MaintenancePage : UserControl
    {
        public MaintenancePage()
        {
            InitializeComponent();

            // Runs after InitializeComponent, because it sets properties on tab items that the
            // markup creates.
            InitializeTabPage();

            // Check Result Table
            mdbIndexTableMake();
        }

        /// <summary>
        /// Registers the check-result table on the DtCheckResult singleton and then adds one entry,
        /// passing the index setting first and the config-file name second.
        /// </summary>
        private void mdbIndexTableMake()
        {
            Utility.DtCheckResult.Instance.CheckResultTableRegist();

            string confName = Properties.Settings.Default.MDDB_CONFFILE_NAME;
            string confIndex = Properties.Settings.Default.MDDB_INDEX_NAME;

            Utility.DtCheckResult.Instance.CheckResultTableAdd(confIndex, confName);
        }

        public void MaintenancePageLanguage( int selLang )
        {
            // Several IDs are reused. 10010013 labels both the process start and data-init
            // buttons, 10010015 labels both reset buttons, and 70010208 to 70010211 label both the
            // face and broker sync sections.
            ucTitleMaintenance.lblTitle.Content = LangManager.Instance.GetMessage(70010002);
            ucTitleMaintenance.tbkDescription.Text = LangManager.Instance.GetMessage(70010003);

            ucProcessControl.LblProcessControl.Content = LangManager.Instance.GetMessage(70010004);
            ucProcessControl.rbtnAllProc.Content = LangManager.Instance.GetMessage(70010005);
            ucProcessControl.btnProcRefresh.Content = LangManager.Instance.GetMessage(10010012);
            ucProcessControl.btnProcStart.Content = LangManager.Instance.GetMessage(10010013);
            ucProcessControl.btnProcStop.Content = LangManager.Instance.GetMessage(10010014);

            TabSettingData.Header = LangManager.Instance.GetMessage(70010101);
            ucSettingData.LblMainTitile.Content = LangManager.Instance.GetMessage(70010102);
            ucSettingData.BtnLoad.Content = LangManager.Instance.GetMessage(70010103);
            ucSettingData.BtnSave.Content = LangManager.Instance.GetMessage(70010104);
            ucSettingData.CbOmmDb.Content = LangManager.Instance.GetMessage(70010105);
            ucSettingData.CbBrkDb.Content = LangManager.Instance.GetMessage(70010106);
            ucSettingData.lblLog.Content = LangManager.Instance.GetMessage(10010009);

            TabFaceDataDelete.Header = LangManager.Instance.GetMessage(70010201);
            ucDataInitialize.lblMainTitile.Content = LangManager.Instance.GetMessage(70010202);
            ucDataInitialize.btnInit.Content = LangManager.Instance.GetMessage(10010013);

            ucDataInitialize.lblFaceServer.Content = LangManager.Instance.GetMessage(10010108);
            ucDataInitialize.btnFaceReset.Content = LangManager.Instance.GetMessage(10010015);

            ucDataInitialize.lblFaceDataInit.Content = LangManager.Instance.GetMessage(70010203);
            ucDataInitialize.cbFaceSearchDataInit.Content = LangManager.Instance.GetMessage(70010212);
            ucDataInitialize.cbAlarmHistory.Content = LangManager.Instance.GetMessage(70010207);
            ucDataInitialize.lblSyncDataInit.Content = LangManager.Instance.GetMessage(70010208);
            ucDataInitialize.cbAlarmMatchData.Content = LangManager.Instance.GetMessage(70010209);
            ucDataInitialize.cbCameraData.Content = LangManager.Instance.GetMessage(70010210);
            ucDataInitialize.cbTerminalData.Content = LangManager.Instance.GetMessage(70010211);

            ucDataInitialize.lblBrokerServer.Content = LangManager.Instance.GetMessage(10010107);
            ucDataInitialize.btnBrokerReset.Content = LangManager.Instance.GetMessage(10010015);
            ucDataInitialize.lblBrokerDataInit.Content = LangManager.Instance.GetMessage(70010208);
            ucDataInitialize.cbBrkAlarmMatchData.Content = LangManager.Instance.GetMessage(70010209);
            ucDataInitialize.cbBrkCameraData.Content = LangManager.Instance.GetMessage(70010210);
            ucDataInitialize.cbBrkTerminalData.Content = LangManager.Instance.GetMessage(70010211);
        }

        /// <summary>
        /// Settings decide tab visibility. With the parameter tab off, only data initialization
        /// shows. With data init off, only settings shows. With both on, both tabs show.
        /// </summary>
        private void InitializeTabPage()
        {
            // Initialize Visibility
            if (!ASF900UtilityTool.Properties.Settings.Default.TAB_MAINTE_PARAMETER)
            {
                // Besides collapsing the tab, selection moves to the data-init tab so the control
                // is not left showing a hidden tab's content.
                TabSettingData.Visibility = Visibility.Collapsed;
                TabSettingData.IsSelected = false;
                TabFaceDataDelete.IsSelected = true;
            }
            
            else
            {
                // This setting is checked only when the parameter tab is on. With both settings
                // off, the data-init tab still shows.
                if (!ASF900UtilityTool.Properties.Settings.Default.TAB_MAINTE_DATAINIT)
                {
                    // The settings tab is selected here so the collapsed data-init tab is not left
                    // active.
                    TabFaceDataDelete.Visibility = Visibility.Collapsed;
                    TabFaceDataDelete.IsSelected = false;
                    TabSettingData.IsSelected = true;
                }
                else
                {
                    // With both settings on, both tabs are set visible explicitly and the
                    // selection from the markup is kept.
                    TabSettingData.Visibility = Visibility.Visible;
                    TabFaceDataDelete.Visibility = Visibility.Visible;
                }
            }
        }
    }
}
