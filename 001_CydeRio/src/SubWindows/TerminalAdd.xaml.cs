/*
 * Provides a WPF dialog that adds a terminal record to the PostgreSQL "BRK" database on the host
 * given by the caller, or edits one there, and fits the form to the selected terminal type.
 * Terminal types are nine-character codes loaded from DtTerminalInfo into a table that runs
 * parallel to the combo box items. Choosing a type decides which fields are visible, the default
 * port and whether the enhanced alarm option is offered; in edit mode the matching row of a copied
 * terminal table fills the form. Saving goes through btnAddSub, then terminalSetToDB or
 * terminalUpdateToDB, which recheck the fields, derive a division code, open a connection and
 * insert or update the row. A MAC lookup by IP runs on a worker thread while a modal wait window
 * keeps the UI thread pumping, and the worker closes that window through the dispatcher; the
 * static _status is left set for code outside the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Data;
using CydeRio.Utilities;
using CydeRio.Utilities.SystemUnit;
using CydeRio.Utilities.DataBaseUnit;
using CydeRio.Utilities.DataTableUnit;
using CydeRio.Utilities.VI;
using CydeRio.Properties;
using A9EKM_SME_XT01;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// TerminalAdd.xaml の相互作用ロジック
    /// </summary>
    public partial class TerminalAdd : Window
    {
        #region クラス変数
        /// <summary>
        /// Shared by the class rather than by an instance. Every constructor call resets it to -1,
        /// and btnAddSub sets it to 0 only after a successful insert or update, so it reflects the
        /// dialog opened most recently.
        /// </summary>
        public static int _status = -1;
        #endregion

        #region 変数定義
        private const Int32 DIVISION_BASE = 2;
        private const Int32 TERM_MODE_ADD = 0;
        private const Int32 TERM_MODE_EDIT = 1;

        #region TERMINAL_TYPE definition
        /// <summary>
        /// Type codes are nine characters: a three-character kind from this group, a
        /// three-character version and a three-character connection code, joined in that order.
        /// ASM970 and ASC970 share one kind, so their normalized codes differ only in the
        /// connection code (DESK versus CENTER).
        /// </summary>
        private const String ASM970 = "970";                           //970CL
        private const String ASC970 = "970";                           //970CL
        private const String ASM200 = "200";                           //200CL/P200
        private const String ASM300 = "300";                           //300VA/300VC
        private const String GSC = "000";                              //GSC
        private const String VIS = "010";                              //VI_SERVER
        private const String VIC = "020";                              //VI_CLIENT
        private const String MISTONES = "030";                         //MIS SERVER
        private const String MISTONEC = "040";                         //MIS CLINET
        private const String FACEAS = "980";                           //FACE AUTH. SERVER
        private const String OTHER = "990";                            //OTHER
        //--------------------
        private const String NOVERSION = "000";                        //UNDEFINED VERSION
        //--------------------
        private const String ASM970V10 = "100";                        //970CL-V1.0
        private const String ASM970V11 = "110";                        //970CL-V1.1
        private const String ASC970V10 = "100";                        //970CL-V1.0
        private const String ASC970V11 = "110";                        //970CL-V1.1
        private const String ASM200V2 = "220";                         //200CL/P200-V2.x
        private const String ASM200V3 = "320";                         //200CL/P200-V3.x
        private const String ASM300V1 = "100";                         //300VA/300VC
        private const String GSCV052 = "052";                          //GSC VersionInfo1.02, Revision 0.52
        private const String VISV072 = "072";                          //VI Server VersionInfo1.02, Revision 0.72
        //--------------------
        private const String VI_V2 = "200";                            //Vi 2.x.x
        /// <summary>
        /// Connection codes for the last three characters of a type code. GSC and NOVERSION are
        /// also "000", so the comparisons build a normalized code as kind + GSC + connection, which
        /// drops whatever version the real code carries.
        /// </summary>
        private const String DESK = "000";                             //DESK_TOP
        private const String CENTER = "001";                           //CENTER
        private const String P2P = "002";                              //P2P
        //--------------------
        private const String TERM_ASM970 = ASM970 + NOVERSION + DESK;   //ASM970CL + Desktop
        private const String TERM_ASC970 = ASC970 + NOVERSION + CENTER;  //ASC970CL + Center
        private const String TERM_ASM200 = ASM200 + NOVERSION + P2P;    //ASM200CL/P200 + P2P
        private const String TERM_ASM300 = ASM300 + NOVERSION + P2P;    //ASM300VA/300VC + P2P
        private const String TERM_GSCDESK = GSC + NOVERSION + DESK;      //GSC + Desktop
        private const String TERM_GSCCENTER = GSC + NOVERSION + CENTER;    //GSC + Center
        private const String TERM_VISERVER = VIS + NOVERSION + CENTER;    //VI SERVER  + Center
        private const String TERM_VICLIENT = VIC + NOVERSION + P2P;     //VI Client + P2P
        /// <summary>
        /// Full codes with the version included, used by TerminalDispInit to preselect a type after
        /// a successful add. They go through cmbTerminalTypeChange, so they select an entry only
        /// when that exact nine-character code is in cmbTypeTbl.
        /// </summary>
        private const String TERM_DEFAULT_TYPE_MELBETEC = ASM200 + ASM200V3 + P2P;   //ASM200CL/P200-V3.x.x + P2P
        private const String TERM_DEFAULT_TYPE_GSC = GSC + GSCV052 + DESK;   //GSC + Desktop
        private const String TERM_FACEAS = FACEAS + NOVERSION + P2P; //顔認証サーバー
        private const String TERM_OTHERS = OTHER + NOVERSION + P2P; //OTHERS

        //MIS
        private const String TERM_MISTONES = MISTONES + NOVERSION + CENTER;//MIS SERVER
        private const String TERM_MISTONEC = MISTONEC + NOVERSION + P2P;//MIS Client
        #endregion

        #region DIVISION_TYPE definition
        /// <summary>
        /// Division codes that divisionGet returns and the save methods store as text with each
        /// terminal row. divisionGet falls back to 1 for a GSC code whose connection is neither
        /// DESK nor CENTER.
        /// </summary>
        private const Int32 DIV_HTTP_CGI_SEND = 0;
        private const Int32 DIV_TCPIP_SEND = 3;
        private const Int32 DIV_HTTP_VI_RULE_SEND = 4;
        private const Int32 DIV_HTTP_XML_SEND = 5;
        private const Int32 DIV_HTTP_VI_XML_SEND = 6;   // 6: VI[100%Xml]
        #endregion

        #region PORT_TYPE definition
        /// <summary>
        /// Default ports, kept as text because they are written straight into txtPort. GSC and MIS
        /// share 9090, and 1818 is the fallback for every kind that is not listed, both in the
        /// selection handler and in the parameter checks.
        /// </summary>
        private const String TERM_PORT_MELBETEC = "1818";
        private const String TERM_PORT_GSC = "9090";
        private const String TERM_PORT_VIS = "9000";
        private const String TERM_PORT_MIS = "9090";
        #endregion
        #endregion

        #region 変数定義
        /// <summary>
        /// Private copy of the caller's terminal table. terminalInfoSet scans it in edit mode to
        /// find the row whose values go into the form.
        /// </summary>
        private DataTable termtbl = null;
        /// <summary>
        /// Filled by cmbtblRegist. Combo item i is built from cmbMsgCodeTbl[i], but every lookup
        /// reads cmbTypeTbl at the combo index, so both tables must have the same order and length.
        /// </summary>
        private string[] cmbTypeTbl = null;             //Terminal type Table
        private long[] cmbMsgCodeTbl = null;            //Terminal name message code Table

        /// <summary>
        /// Database host passed in by the caller. Every insert, update and camera update connects
        /// to the "BRK" database on it.
        /// </summary>
        private string strBrIpAddress = string.Empty;
        /// <summary>
        /// TERM_MODE_EDIT selects updating and prefilling, and any other value behaves as add. The
        /// field stays -1 until the constructor assigns it after InitializeComponent, so selection
        /// events raised while the XAML loads are ignored.
        /// </summary>
        private int intTerminalMode = -1;
        /// <summary>
        /// Combo index of the type being shown. It is -1 when the type code was not found in
        /// cmbTypeTbl or when an entry with an empty code was picked.
        /// </summary>
        private int intTerminalSelect = -1;
        /// <summary>
        /// Seq value of the row that terminalInfoSet matched. terminalUpdateToDB passes it as the
        /// key of the row to update, and it stays -1 if no row matched.
        /// </summary>
        private int seqTerminal = -1;
        private int sslMode = 0;
        private string portno = "80";
        /// <summary>
        /// Worker thread used by macSearchSub. The worker writes threadStatus, and the UI thread
        /// reads it only after the modal wait window has closed.
        /// </summary>
        private System.Threading.Thread thread = null;
        private bool threadStatus = false;
        /// <summary>
        /// Wait window that waitDispOn shows modally and waitDispOff closes from the worker's
        /// dispatcher call.
        /// </summary>
        private ProcessMessageWindow MessageProc = null;
        #endregion

        #region TerminalAdd
        /// <summary>
        /// Parameters are the terminal table to copy, the database host, the type code to preselect
        /// and, in edit mode, the IP and MAC that identify the row to load.
        /// </summary>
        public TerminalAdd(
            DataTable terminalTable,
            string brkIpa,
            string termType,
            string clientIp,
            string clientMac,
            int mode)
        {
            // InitializeComponent runs before intTerminalMode is assigned. Any SelectionChanged
            // raised during XAML loading therefore returns early in
            // cmbTerminalType_SelectionChanged.
            InitializeComponent();
            _status = -1;

            this.strBrIpAddress = brkIpa;
            this.intTerminalMode = mode;

            this.termtbl = new DataTable();
            // DataTable.Copy duplicates both the structure and the rows, so filling the form never
            // reads from or changes the caller's table afterwards.
            this.termtbl = terminalTable.Copy();

            // The type tables must be loaded before the combo box is built and before any
            // selection is made, because both steps read them by index.
            cmbtblRegist();

            //-----
            // メッセージ表示
            //-----
            lblTerminalInfo.Content = LangManager.Instance.GetMessage(20014005);
            lblTerminalType.Content = LangManager.Instance.GetMessage(20014008);
            lblRemarks.Content = LangManager.Instance.GetMessage(20014002);
            lblIpAddress.Content = LangManager.Instance.GetMessage(20014006);
            lblPort.Content = LangManager.Instance.GetMessage(10013002);
            lblMacAddress.Content = LangManager.Instance.GetMessage(10013004);
            btnMacSearch.Content = LangManager.Instance.GetMessage(10012006);
            btnAdd.Content = LangManager.Instance.GetMessage(10012001);
            btnClose.Content = LangManager.Instance.GetMessage(10012019);
            btnAddClose.Content = LangManager.Instance.GetMessage(10012020);

            //拡張アラーム
            checkEnhancedAlarm.Content = LangManager.Instance.GetMessage(20014101);
            lblEnhancedAlarm.Content = LangManager.Instance.GetMessage(20014102);
            lblUser.Content = LangManager.Instance.GetMessage(10013006);
            lblPassword.Content = LangManager.Instance.GetMessage(10013007);
            lblAlarmPort.Content = LangManager.Instance.GetMessage(20014103);
            btnCheck.Content = LangManager.Instance.GetMessage(20014104);
            btnClear.Content = LangManager.Instance.GetMessage(20014105);

            // Edit mode changes the captions of both save buttons. btnAddSub uses the same mode to
            // choose update instead of insert.
            if (intTerminalMode == TERM_MODE_EDIT)
            {
                btnAdd.Content = LangManager.Instance.GetMessage(10012002);
                btnAddClose.Content = LangManager.Instance.GetMessage(10012021);
            }


            //-----
            // Combo box initialize
            //-----
            cmbTerminalTypeInitialize();
            // Setting SelectedIndex here raises cmbTerminalType_SelectionChanged, which writes the
            // default port and sets the enhanced alarm visibility. terminalWindowSet runs
            // afterwards, so in edit mode the stored port of the matched row replaces that
            // default.
            intTerminalSelect = cmbTerminalTypeChange(termType);
            if (intTerminalSelect != -1)
            {
                terminalWindowSet(intTerminalSelect, clientIp, clientMac);
            }else{
                // A type code missing from cmbTypeTbl still lays out the form from the code and,
                // in edit mode, loads the row by code, with no combo entry selected.
                terminalWindowSet(termType, clientIp, clientMac);
            }
        }
        #endregion

        #region cmbtblRegist
        //------------------------------------------------------------------------------
        /// <summary>
        /// Terminal type combobox table set
        /// Terminal name message code table set
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="">
        /// </param>
        /// <return>nothing(void)</return>
        //------------------------------------------------------------------------------
        private void cmbtblRegist()
        {
            // Each array is sized from DtTerminalInfo and then filled through a ref call. The
            // reported sizes must therefore match what the fill methods write.
            cmbTypeTbl = new string[DtTerminalInfo.Instance.TerminalTypeRegTblSize()];
            cmbMsgCodeTbl = new long[DtTerminalInfo.Instance.TerminalMessageCodeTblSize()];

            DtTerminalInfo.Instance.TerminalTypeRegTbl(ref cmbTypeTbl);
            DtTerminalInfo.Instance.TerminalMessageCodeTbl(ref cmbMsgCodeTbl);
        }
        #endregion

        #region cmbTerminalTypeInitialize

        //------------------------------------------------------------------------------
        /// <summary>
        /// combo box of terminal type initialize
        /// </summary>
        /// <remarks>
        /// 
        /// </remarks>
        /// <pram name="">nothing
        /// </param>
        /// <return>nothing</return>
        //------------------------------------------------------------------------------
        private void cmbTerminalTypeInitialize()
        {

            // Items are rebuilt in table order, so item i always corresponds to cmbMsgCodeTbl[i]
            // and, by position, to cmbTypeTbl[i].
            cmbTerminalType.Items.Clear();

            foreach (long msgCode in cmbMsgCodeTbl)
            {
                string items = "---------------------------";
                // A message code of -1 shows a row of dashes instead of a localized name.
                if (msgCode != -1)
                {
                    items = LangManager.Instance.GetMessage(msgCode);
                }

                cmbTerminalType.Items.Add(items);
            }
        }
        #endregion

        #region cmbTerminalTypeChange
        //------------------------------------------------------------------------------
        /// <summary>
        /// combo box of terminal type change
        /// </summary>
        /// <remarks>
        /// 
        /// </remarks>
        /// <pram name="string type">terminal type
        /// </param>
        /// <return>selected index (-1: not found)</return>
        //------------------------------------------------------------------------------
        private int cmbTerminalTypeChange(string type)
        {
            // Linear search for the first exact match. For example, if "200320002" is the fourth
            // code, idx becomes 3. A miss leaves idx at -1, which also clears the combo selection
            // when it is assigned below.
            int idx = -1;
            int cnt = 0;
            foreach (string tp in cmbTypeTbl)
            {
                if (tp == type)
                {
                    idx = cnt;
                    break;
                }
                cnt++;
            }
            // Assigning SelectedIndex raises SelectionChanged whenever the value differs from the
            // current one, so callers get the port and visibility side effects of that handler.
            cmbTerminalType.SelectedIndex = idx;
            return (idx);
        }

        #endregion

        #region ServerPageReDraw
        //------------------------------------------------------------------------------
        /// <summary>
        /// window redraw
        /// </summary>
        /// <remarks>
        /// 
        /// </remarks>
        /// <pram name="">nothing
        /// </param>
        /// <return>nothing</return>
        //------------------------------------------------------------------------------
        private void ServerPageReDraw()
        {
            ViewControl.Instance.DoEvents();
        }
        #endregion

        #region menu ->Click
        //------------------------------------------------------------------------------
        /// <summary>
        /// Mac search
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="nothing">
        /// </param>
        /// <return>
        /// </return>
        //------------------------------------------------------------------------------
        private void btnMacSearch_Click(object sender, RoutedEventArgs e)
        {
            // All six MAC boxes are cleared first, so a cancelled dialog or a failed lookup leaves
            // the MAC empty rather than stale.
            string ComputerMac = string.Empty;
            string ipAddress = string.Empty;

            //search mac address clear
            txtMac1.Text = ComputerMac;
            txtMac2.Text = ComputerMac;
            txtMac3.Text = ComputerMac;
            txtMac4.Text = ComputerMac;
            txtMac5.Text = ComputerMac;
            txtMac6.Text = ComputerMac;

            // Returns with nothing selected, or with a code shorter than nine characters, because
            // the normalization below reads characters 6 to 8.
            if (cmbTerminalType.SelectedIndex == -1)
            {
                return;
            }
            String selType = cmbTypeTbl[cmbTerminalType.SelectedIndex];
            if (selType.Length < 9)
            {
                return;
            }
            // Only the ASM970 normalized code opens the MacGet dialog. Every other type either
            // asks the user for a device or looks up the host that was typed.
            String comType = selType.Substring(0,3)+GSC+selType.Substring(6,3);
            if (comType == TERM_ASM970)
            {
                //-----
                //IP address & subnet mask disp
                //-----
                MacGet mWin = new MacGet();
                mWin.ShowDialog();
                // Status 1 means the dialog returned an address. It is split into six
                // two-character boxes, so _macAddress must hold at least twelve characters or
                // Substring throws.
                if (mWin._macGetStatus == 1)
                {
                    ComputerMac = mWin._macAddress;
                    txtMac1.Text = ComputerMac.Substring(0, 2);
                    txtMac2.Text = ComputerMac.Substring(2, 2);
                    txtMac3.Text = ComputerMac.Substring(4, 2);
                    txtMac4.Text = ComputerMac.Substring(6, 2);
                    txtMac5.Text = ComputerMac.Substring(8, 2);
                    txtMac6.Text = ComputerMac.Substring(10, 2);
                }
            }
            else
            {
                // When the host field is not a valid IPv4 address, MacSellect supplies both a MAC
                // and an IP, and the IP is written back to txtHost. Otherwise macSearchSub
                // resolves the MAC of the entered host.
                if(! Utility.Instance.ipV4AddressCheck(txtHost.Text, false))
                {
                    MacSellect mWin = new MacSellect(string.Empty,string.Empty);
                    mWin.ShowDialog();
                    if (mWin._macGetStatus == 1)
                    {
                        ComputerMac = mWin._macAddress;
                        ipAddress = mWin._ipAddress;
                        txtMac1.Text = ComputerMac.Substring(0, 2);
                        txtMac2.Text = ComputerMac.Substring(2, 2);
                        txtMac3.Text = ComputerMac.Substring(4, 2);
                        txtMac4.Text = ComputerMac.Substring(6, 2);
                        txtMac5.Text = ComputerMac.Substring(8, 2);
                        txtMac6.Text = ComputerMac.Substring(10, 2);
                        txtHost.Text = ipAddress;
                    }
                }else
                {
                    ComputerMac = macSearchSub(txtHost.Text);
                    // An empty result means the lookup found nothing, so the boxes stay cleared.
                    if (ComputerMac != string.Empty)
                    {
                        txtMac1.Text = ComputerMac.Substring(0, 2);
                        txtMac2.Text = ComputerMac.Substring(2, 2);
                        txtMac3.Text = ComputerMac.Substring(4, 2);
                        txtMac4.Text = ComputerMac.Substring(6, 2);
                        txtMac5.Text = ComputerMac.Substring(8, 2);
                        txtMac6.Text = ComputerMac.Substring(10, 2);
                    }
                }
            }
        }
        #endregion
        //------------------------------------------------------------------------------
        /// <summary>
        /// terminal information add
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="nothing">
        /// </param>
        /// <return>
        /// </return>
        //------------------------------------------------------------------------------
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // The result is ignored here, so the window stays open either way. After a successful
            // add, btnAddSub has already reset the form for another entry.
            btnAddSub();
        }
        /// <summary>
        /// Validates the form and saves it. Returns false when validation here or the save
        /// fails.
        /// </summary>
        private Boolean btnAddSub()
        {
            // A missing type selection is rejected first, because every later check indexes
            // cmbTypeTbl with this value.
            int selIdx = cmbTerminalType.SelectedIndex;
            if (selIdx == -1)
            {
                MessageBox.Show(LangManager.Instance.GetMessage(20024006), 
                                LangManager.Instance.GetMessage(10011003),
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                return false;
            }

            string type = cmbTypeTbl[selIdx];
            // comType drops the version field, so any version of a kind and connection compares
            // equal to the TERM_ constants.
            string comType  = type.Substring(0,3)+GSC+type.Substring(6,3);
            // Except for ASM970 and GSC desktop, a host and port are required and validated, along
            // with the enhanced alarm fields when that option is checked. Each check stops the
            // save at its first failure.
            if (comType != TERM_ASM970 && comType != TERM_GSCDESK)
            {
                //IP & Port address combinations format" checks

                //-----
                //IP Address check
                //-----
                if(! addressCheck()){return false;}

                //-----
                //Port No check
                //-----
                if(! portCheck()){return false;}

                //-----
                //パラメータの妥当性チェック
                //-----
                if (!ViAlarmParameterCheck())
                {
                    return false;
                }

            }
            else
            {
                // For ASM970 and GSC desktop the host is optional and is checked only when
                // something was typed. The port is blanked because those layouts hide it, so no
                // leftover value is saved.
                if(! string.IsNullOrWhiteSpace(txtHost.Text))
                {
                    //-----
                    //「ASM870, ASM970, ASC970」IP address combinations format" is not checked
                    //-----
                    //IP Address check
                    //-----
                    if(! addressCheck()){return false;}
                }
                txtPort.Text = "";
            }

            //-----
            //Terminal & terminal connecting format" checks
            //-----
            //MAC Address check
            //-----
            if(! macAddressCheck())
            {
                // Reached when the six MAC boxes are not all exactly two characters long. ASC970,
                // GSC center and VI server accept an incomplete MAC, and their boxes are cleared
                // so no partial value is saved; every other type shows a warning and stops.
                if (comType != TERM_ASC970 && comType != TERM_GSCCENTER && comType != TERM_VISERVER)
                {
                    MessageBox.Show(LangManager.Instance.GetMessage(20024004), 
                                    LangManager.Instance.GetMessage(10011003),
                                    MessageBoxButton.OK,
                                    MessageBoxImage.Warning);
                    return false;
                }
                this.txtMac1.Text = string.Empty;
                this.txtMac2.Text = string.Empty;
                this.txtMac3.Text = string.Empty;
                this.txtMac4.Text = string.Empty;
                this.txtMac5.Text = string.Empty;
                this.txtMac6.Text = string.Empty;
            }

            // Add mode inserts the row and then resets the form to a default type for the next
            // entry. Edit mode updates the row whose Seq terminalInfoSet found when the window
            // opened.
            if (intTerminalMode != TERM_MODE_EDIT)
            {
                if (!terminalSetToDB())
                {
                    return false;
                }
                TerminalDispInit();
            }else
            {
                if (!terminalUpdateToDB())
                {
                    return false;
                }
            }
            // Set only after a save, so the caller treats the configuration as changed.
            _status = 0;//強制的にサーバー再起動にさせるため
            return true;
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// Window Close
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="nothing">
        /// </param>
        /// <return>
        /// </return>
        //------------------------------------------------------------------------------
        private void btnAddClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes only when validation and the save passed. The database result is shown in
            // its own message box.
            if(btnAddSub())
            {
                Close();
            }
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// Window Close
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="nothing">
        /// </param>
        /// <return>
        /// </return>
        //------------------------------------------------------------------------------
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #region ユーザ定義関数
        //------------------------------------------------------------------------------
        /// <summary>
        /// terminal display initialize
        /// </summary>
        /// <remarks>
        /// 
        /// </remarks>
        /// <pram name="">nothing
        /// </param>
        /// <return>nothing</return>
        //------------------------------------------------------------------------------
        private void TerminalDispInit()
        {
            // Clears the text fields, then preselects a default type through the same path the
            // constructor uses. That type is the ASM200 V3 P2P code, or the GSC desktop code under
            // the setting combination checked below.
            txtRemarks.Text = string.Empty;
            txtHost.Text = string.Empty;
            txtPort.Text = string.Empty;
            txtMac1.Text = string.Empty;
            txtMac2.Text = string.Empty;
            txtMac3.Text = string.Empty;
            txtMac4.Text = string.Empty;
            txtMac5.Text = string.Empty;
            txtMac6.Text = string.Empty;

            String type = TERM_DEFAULT_TYPE_MELBETEC;
            bool asm = Settings.Default.TERM_TYPE_ASM;
            bool ge = Settings.Default.TERM_TYPE_GENETEC;

            // Example: TERM_TYPE_ASM false with the other type flag true gives "000" + "052" +
            // "000" = "000052000". Every other combination keeps "200320002".
            if ((asm == false) && (ge == true))
            {
                type = TERM_DEFAULT_TYPE_GSC;
            }
            this.intTerminalSelect = cmbTerminalTypeChange(type);
            if (intTerminalSelect != -1)
            {
                terminalWindowSet(intTerminalSelect, "", "");
            }else{
                terminalWindowSet(type, "", "");
            }

        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// terminal division get(add terminal button event)
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="type">terminal type
        /// </param>
        /// <return>division</return>
        //------------------------------------------------------------------------------
        private Int32 divisionGet(string type){
            // Splits the code into three-character fields, so type must hold at least nine
            // characters or Substring throws. Only the kind and, for GSC, the connection field
            // decide the result.
            Int32 division = 1;
            String asckind = type.Substring(0, 3);
            String kind = type.Substring(3, 3);
            String ver = type.Substring(6, 3);
            // Worked examples: "000052000" (GSC, DESK) gives 3, "000000001" (GSC, CENTER) gives 0
            // and a GSC code ending in "002" keeps the initial 1. "030000001" gives 5, "010000001"
            // gives 6, and "200320002" falls to the final else and gives 3.
            if(asckind == GSC)
            {
                if (ver == DESK)
                {
                    division = DIV_TCPIP_SEND;
                }else if (ver == CENTER)
                {
                    division = DIV_HTTP_CGI_SEND;
                }
            }else if (asckind == MISTONES)
            {
                division = DIV_HTTP_XML_SEND;
            }else if (asckind == VIS)
            {
                division = DIV_HTTP_VI_XML_SEND;
            }else{
                division = DIV_TCPIP_SEND;
            }
            return division;
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// terminal information parameter check 
        /// </summary>
        /// <remarks>
        /// 
        /// </remarks>
        /// <pram name="3 strings">host,port,mac
        /// </param>
        /// <return>bool</return>
        //------------------------------------------------------------------------------
        private bool terminalParameterCheck(String host,String port,String mac){
            // Checks the values by normalized type. For the IP-based layouts it writes a default
            // port into txtPort when the port is empty; that change is not returned, so callers
            // must reread txtPort afterwards.
            bool stat = false;
            int idx = cmbTerminalType.SelectedIndex;
            string type = cmbTypeTbl[idx];
            String comType = type.Substring(0, 3) + GSC + type.Substring(6, 3);
            // ASM970 and GSC desktop are identified by MAC alone, so only the MAC is validated and
            // the host and port are not looked at.
            if(comType == TERM_ASM970 || comType == TERM_GSCDESK)
            {
                stat = Utility.Instance.macAddressCheck(mac, string.Empty, false);
                if(stat != true){
                    return stat;
                }
            }else if(comType == TERM_ASC970 || comType == TERM_GSCCENTER || comType == TERM_VISERVER)
            {
                // Center layouts need a valid IPv4 host, and the MAC is not checked. An empty port
                // becomes 9090 for GSC center, 9000 for VI server and 1818 otherwise.
                stat = Utility.Instance.ipV4AddressCheck(host, false);
                if(stat != true){
                    return stat;
                }
                if(port == string.Empty){
                    port = TERM_PORT_MELBETEC;
                    if(comType == TERM_GSCCENTER){
                        port = TERM_PORT_GSC;
                    }
                    else if (comType == TERM_VISERVER)
                    {
                        port = TERM_PORT_VIS;
                    }
                    txtPort.Text = port;
                }
            }else{
                // Every other type needs both a valid IPv4 host and a valid MAC, and an empty port
                // becomes 1818.
                stat = Utility.Instance.ipV4AddressCheck(host, false);
                if(stat != true){
                    return stat;
                }
                stat = Utility.Instance.macAddressCheck(mac, string.Empty, false);
                if(stat != true){
                    return stat;
                }
                if(port == string.Empty){
                    port = TERM_PORT_MELBETEC;
                    txtPort.Text = port;
                }
            }
            return true;
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// add terminal information send to database
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="">nothing
        /// </param>
        /// <return>true:OK false:NG</return>
        //------------------------------------------------------------------------------
        private Boolean terminalSetToDB()
        {
            bool stat = false;
            string ret = string.Empty;

            // The six MAC boxes are joined without separators, so a complete MAC is twelve
            // characters.
            string mac = macAddressCombine();
            String host = txtHost.Text;
            string port = txtPort.Text;

            // Any failed check shows the same generic error and returns false without opening a
            // connection.
            if (!terminalParameterCheck(host, port, mac)) {
                String strb = LangManager.Instance.GetMessage(20024005);
                String strt = LangManager.Instance.GetMessage(10011004);
                MessageBox.Show(strb, strt, MessageBoxButton.OK, MessageBoxImage.Error);
                return stat;
            }else{
                //-----
                //DB access open
                //-----
                port = txtPort.Text;
                Npgsql.NpgsqlConnection conn = null;
                // Opens the "BRK" database on the host passed to the constructor. Once opened, the
                // connection is closed on both the failure path and the success path below.
                if (!DbConnect.Instance.ConnectPostgre(strBrIpAddress, "BRK", ref conn, true))
                {
                    String strb = LangManager.Instance.GetMessage(10021002);
                    String strt = LangManager.Instance.GetMessage(10011004);
                    MessageBox.Show(strb, strt, MessageBoxButton.OK, MessageBoxImage.Error);
                    return(stat);
                }
                string remarks = txtRemarks.Text;
                // supported is always sent as "0". The division is derived from the full type code
                // of the combo entry that is selected.
                String supported = "0";
                int idx = cmbTerminalType.SelectedIndex;
                string type = cmbTypeTbl[idx];
                String division = divisionGet(type).ToString();
                bool dbret = false;

                // 拡張アラーム
                if (checkEnhancedAlarm.IsChecked == true){
                    // With the enhanced alarm checked, the user, password, alarm port and SSL
                    // choice travel in a VIEnhancedParameter with EnhancedEnable 1 and KeyNo "2",
                    // and the VI-specific insert is called. Otherwise the plain insert is called.
                    VIEnhancedParameter para = new VIEnhancedParameter();
                    para.EnhancedEnable = 1;
                    string keyNo = "2";
                    string user = txtUser.Text;
                    string passwd = txtPassword.Password;

                    para.KeyNo = keyNo;
                    para.LoginUser = user;
                    para.LoginPassword = passwd;
                    para.AlarmPort = txtAlarmPort.Text;

                    if(rbtnSslOn.IsChecked == true)
                        para.SslCom = 1;
                    else
                        para.SslCom = 0;

                    dbret = DbTerminalInfo.Instance.terminalInfoInsertForVI(conn,type, mac, remarks, host, port, division, supported, para, ref ret);
                }else{
                    dbret = DbTerminalInfo.Instance.terminalInfoInsert(conn, type, mac, remarks, host, port, division, supported, ref ret);
                }

                // On failure, ret holds the text reported by the insert or update call, and it is
                // shown as the error message after the connection is closed.
                if(!dbret)
                {
                    DbConnect.Instance.ClosePostgre(conn);
                    String strt = LangManager.Instance.GetMessage(10011004);
                    MessageBox.Show(ret, strt, MessageBoxButton.OK, MessageBoxImage.Error);
                    return (stat);
                }
                //-----
                //DB close
                //-----
                DbConnect.Instance.ClosePostgre(conn);
                String strb2 = LangManager.Instance.GetMessage(10020002);
                String strt2 = LangManager.Instance.GetMessage(10011001);
                // The success message is modal, so btnAddClose_Click closes the window only after
                // the user dismisses it.
                MessageBox.Show(strb2,strt2, MessageBoxButton.OK, MessageBoxImage.Information);
                stat = true;
            }
            return (stat);
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// edit terminal information send to database
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="">nothing
        /// </param>
        /// <return>true:OK false:NG</return>
        //------------------------------------------------------------------------------
        private Boolean terminalUpdateToDB()
        {
            bool stat = false;
            string ret = string.Empty;

            string mac = macAddressCombine();
            String host = txtHost.Text;
            string port = txtPort.Text;

            // The same checks as for an insert run first. port still holds the value read before
            // that call, so the type-specific block below defaults an empty port again using its
            // own rules.
            if (!terminalParameterCheck(host, port, mac)) {
                String strb = LangManager.Instance.GetMessage(20024005);
                String strt = LangManager.Instance.GetMessage(10011004);
                MessageBox.Show(strb, strt, MessageBoxButton.OK, MessageBoxImage.Error);
                return stat;
            }else{
                //-----
                //Mac check
                //-----
                Int32 idx = cmbTerminalType.SelectedIndex;
                String type = cmbTypeTbl[idx];
                String comType = type.Substring(0, 3) + GSC + type.Substring(6, 3);
                // For ASM970 and GSC desktop an invalid host is saved as empty instead of failing,
                // while an invalid MAC still stops the update.
                if(comType == TERM_ASM970 || comType == TERM_GSCDESK)
                {
                    if(!Utility.Instance.macAddressCheck(mac, string.Empty, false)){
                        return stat;
                    }
                    if(!Utility.Instance.ipV4AddressCheck(host, false)){
                        host = string.Empty;
                    }
                }else if(comType == TERM_ASC970 || comType == TERM_GSCCENTER || comType == TERM_VISERVER)
                {
                    // Center layouts fail on an invalid host. An empty port becomes 9090 for GSC
                    // center and 1818 for the other center types, and txtPort is overwritten to
                    // match.
                    if(!Utility.Instance.ipV4AddressCheck(host, false)){
                        return stat;
                    }
                    if(port == string.Empty){
                        port = TERM_PORT_MELBETEC;
                        if(comType == TERM_GSCCENTER){
                            port = TERM_PORT_GSC;
                        }
                        txtPort.Text = port;
                    }
                }else{
                    // Other types fail unless both the host and the MAC are valid, and an empty
                    // port becomes 1818.
                    if(Utility.Instance.ipV4AddressCheck(host, false)){
                        if(Utility.Instance.macAddressCheck(mac, string.Empty, false)){
                            if(port == string.Empty){
                                port = TERM_PORT_MELBETEC;
                                if(comType == TERM_GSCCENTER){
                                    port = TERM_PORT_GSC;
                                }
                                txtPort.Text = port;
                            }
                        }else{
                            return stat;
                        }
                    }else{
                        return stat;
                    }
                }
                //-----
                //DB access open
                //-----
                Npgsql.NpgsqlConnection conn = null;
                if (!DbConnect.Instance.ConnectPostgre(strBrIpAddress, "BRK", ref conn, true))
                {
                    String strb = LangManager.Instance.GetMessage(10021002);
                    String strt = LangManager.Instance.GetMessage(10011004);
                    MessageBox.Show(strb, strt, MessageBoxButton.OK, MessageBoxImage.Error);
                    return (stat);
                }
                string remarks = txtRemarks.Text;
                String supported = "0";
                // The division is derived again from the full type code, so changing the type in
                // edit mode also changes the stored division.
                Int32 division = divisionGet(type);
                String div = division.ToString();

                bool dbret = false;

                // 拡張アラーム
                if (checkEnhancedAlarm.IsChecked == true){
                    VIEnhancedParameter para = new VIEnhancedParameter();
                    para.EnhancedEnable = 1;
                    string keyNo = "2";
                    string user = txtUser.Text;
                    string passwd = txtPassword.Password;

                    para.KeyNo = keyNo;
                    para.LoginUser = user;
                    para.LoginPassword = passwd;
                    para.AlarmPort = txtAlarmPort.Text;

                    if(rbtnSslOn.IsChecked == true)
                        para.SslCom = 1;
                    else
                        para.SslCom = 0;

                    // seqTerminal selects the row to update. It holds the Seq of the row
                    // terminalInfoSet matched, or -1 when none matched.
                    dbret = DbTerminalInfo.Instance.terminalInfoUpdateForVI(conn, type, mac, remarks, host, port, div, supported, seqTerminal, para, ref ret);
                }else{
                    dbret = DbTerminalInfo.Instance.terminalInfoUpdate(conn, type, mac, remarks, host, port, div, supported, seqTerminal, ref ret);
                }

                if(!dbret)
                {
                    DbConnect.Instance.ClosePostgre(conn);
                    String strb = LangManager.Instance.GetMessage(10011004);
                    MessageBox.Show(ret, strb, MessageBoxButton.OK, MessageBoxImage.Error);
                    return (stat);
                }
                //-----
                //DB close
                //-----
                DbConnect.Instance.ClosePostgre(conn);
                String strb2 = LangManager.Instance.GetMessage(10020004);
                String strt2 = LangManager.Instance.GetMessage(10011001);
                MessageBox.Show(strb2, strt2, MessageBoxButton.OK, MessageBoxImage.Information);
                stat = true;
            }
            return (stat);
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// Defcomp key get function
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="asm970">970kun instance
        ///       defKeyOption(forceOpt)
        ///       0 : AUTO
        ///       1 : use [V1 OPT]
        ///       2 : use [V2 OPT]
        /// </param>
        /// <return>Defcomp key string(16 char)</return>
        //------------------------------------------------------------------------------
        private string defK(A9EKM_SME_XT01.A9EK asm,Int32 forceOpt)
        {
            // Returns the string that selpk writes into opt1 when selpk returns 0, and an empty
            // string otherwise. A nonzero forceOpt is passed straight to selpk; with forceOpt 0
            // the option starts at 1 and is chosen from local state.
            bool unRegistFlg = false;
            string defK = string.Empty;
            string key = string.Empty;
            string opt = string.Empty;
            string opt1 = string.Empty;
            Int32 executeOpt = 1;
            if(forceOpt != 0)
            {
                //forced set
                if(asm.selpk(forceOpt,ref opt1) == 0)
                {
                    defK = opt1;
                }
            }else{
                //auto set
                Npgsql.NpgsqlConnection conn = null;
                // Auto mode reads from the "OMM" database on the local host. If that connection
                // fails, selpk is not called and the result stays empty.
                if(DbConnect.Instance.ConnectPostgre("127.0.0.1", "OMM", ref conn))
                {
                    // The steps below run in order, and each later one overrides the earlier ones:
                    // flag true from unregistFuncGet gives OPT_V2, an empty nm gives OPT_V1, and
                    // the A9EK_OPT_V1_MODE setting forces 1. Example: flag true, a nonempty nm and
                    // the setting off leave OPT_V2.
                    if(DbParameterInfo.Instance.unregistFuncGet(conn, ref unRegistFlg, ref key, ref opt))
                    {
                        if(unRegistFlg == true)
                        {
                            executeOpt = (Int32)HASP_OPTION.OPT_V2;//OPT1 -> OPT2 for V2 hard choice (300 kun)
                        }
                    }
                
                    if(asm.nm == string.Empty)
                    {
                        executeOpt = (Int32)HASP_OPTION.OPT_V1;//If you do not have a key the OPT to default to the OPTION1
                    }
                    if (Settings.Default.A9EK_OPT_V1_MODE)
                    {
                        executeOpt = 1;
                    }

                    if(asm.selpk(executeOpt,ref opt1) == 0)
                    {
                        defK = opt1;
                    }
                }
            }
            return defK;
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// terminal type selectinon changed function
        /// check terminal type.
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="">nothing
        /// </param>
        /// <return>nothing</return>
        //------------------------------------------------------------------------------
        private void cmbTerminalType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores events raised before the mode is assigned and events that clear the
            // selection. That includes the event raised when this handler sets SelectedIndex to -1
            // itself.
            Int32 idx = cmbTerminalType.SelectedIndex;
            if (intTerminalMode == -1 || idx == -1)
            {
                return;
            }else{
                String type = cmbTypeTbl[idx];
                //新規追加でアイテムを選択した
                if (type == "")
                {
                    // An entry with an empty type code cannot stay selected. The selection is
                    // cleared, and the enhanced alarm option is hidden and unchecked.
                    idx = -1;
                    cmbTerminalType.SelectedIndex = idx;
                    checkEnhancedAlarm.Visibility = System.Windows.Visibility.Collapsed;
                    checkEnhancedAlarm.IsChecked = false;
                }else{
                    String asckind = type.Substring(0, 3);
                    // Each kind writes its default port, replacing whatever was typed. Only VI
                    // server shows the enhanced alarm check box and keeps its checked state; the
                    // others hide and uncheck it, which also hides the alarm panel through
                    // checkEnhancedAlarm_Unchecked.
                    if (asckind == GSC)
                    {
                        txtPort.Text = TERM_PORT_GSC;
                        checkEnhancedAlarm.Visibility = System.Windows.Visibility.Collapsed;
                        checkEnhancedAlarm.IsChecked = false;
                    }else if(asckind == VIS){
                        txtPort.Text = TERM_PORT_VIS;
                        checkEnhancedAlarm.Visibility = System.Windows.Visibility.Visible;
                    }else if(asckind == MISTONES)
                    {
                        txtPort.Text = TERM_PORT_MIS;
                        checkEnhancedAlarm.Visibility = System.Windows.Visibility.Collapsed;
                        checkEnhancedAlarm.IsChecked = false;
                    }else
                    {
                        txtPort.Text = TERM_PORT_MELBETEC;
                        checkEnhancedAlarm.Visibility = System.Windows.Visibility.Collapsed;
                        checkEnhancedAlarm.IsChecked = false;
                    }
                    // terminalWindowDisp then shows or hides the IP, port and MAC fields for the
                    // selected entry.
                    terminalWindowDisp(idx);
                }
            }
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// setup terminal from terminal type and terminal info
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="2 Strings">type,clientIp</param>
        /// <return>None</return>
        //------------------------------------------------------------------------------
        private void terminalWindowSet(Int32 selIdx, string clientIp, string clientMac)
        {
            // Lays out the fields for the combo entry and, in edit mode only, fills them from the
            // matching row of termtbl.
            terminalWindowDisp(selIdx);

            if (this.intTerminalMode == TERM_MODE_EDIT)
            {
                terminalInfoSet(selIdx, clientIp, clientMac);
            }
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// setup terminal info
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="selIdx">combobox index, clientIp">client IP transfer path host</param>
        /// <return>None</return>
        //------------------------------------------------------------------------------
        private void terminalInfoSet(Int32 selIdx, string clientIp, string clientMac)
        {
            // Resolves the combo index to its type code, so selIdx must be a valid index into
            // cmbTypeTbl.
            string type = cmbTypeTbl[selIdx];
            terminalInfoSet(type, clientIp, clientMac);
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// setup terminal from terminal type and terminal info
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="2 Strings">type,clientIp</param>
        /// <return>None</return>
        //------------------------------------------------------------------------------
        private void terminalWindowDisp(int idx /* TERM_MODE_ADD or combox Selecte index. if add, add data copy combox */)
        {
            // An empty type code clears both the selection and intTerminalSelect. Otherwise the
            // layout is chosen from the code.
            string type = cmbTypeTbl[idx];
            if(type == "")
            {
                //新規追加でアイテムを選択した
                idx = -1;
                cmbTerminalType.SelectedIndex = idx;
                this.intTerminalSelect = idx;
            }else{
                terminalWindowDisp(idx,type);
            }
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// setup terminal from terminal type and terminal info
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="2 Strings">type,clientIp</param>
        /// <return>None</return>
        //------------------------------------------------------------------------------
        private void terminalWindowSet(string type, string clientIp, string clientMac)
        {

            // Used when the type code is not in cmbTypeTbl. The layout is chosen from the code
            // with index -1, so intTerminalSelect becomes -1 whenever the code matches a known
            // layout.
            terminalWindowDisp(-1, type);

            if (this.intTerminalMode == TERM_MODE_EDIT)
            {
                terminalInfoSet(type, clientIp, clientMac);
            }
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// setup terminal info
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="type">type, clientIp">client IP transfer path host</param>
        /// <return>None</return>
        //------------------------------------------------------------------------------
        private void terminalInfoSet(string type, string clientIp, string clientMac)
        {
            // Scans the copied table for the first row that has exactly this type code and a
            // matching identity, fills the form from it, records its Seq and stops. If no row
            // matches, the form and seqTerminal are left unchanged. The direct casts throw on
            // DBNull, so the columns read that way must be filled.
            foreach (DataRow row in termtbl.Rows)
            {
                //---
                //TERMINAL TYPE
                //---
                string rowType = (string)row["Type"];
                if (type == rowType)
                {
                    string comType = rowType.Substring(0, 3) + GSC + rowType.Substring(6, 3);
                    // Client-style types match by IP through ipV4AddressSameCheck or by an exact
                    // MAC string, whichever holds first.
                    if (comType == TERM_ASM200 || comType == TERM_ASM300 || comType == TERM_VICLIENT || comType == TERM_FACEAS || comType == TERM_OTHERS || comType == TERM_MISTONEC)
                    {
                        //IP ADDRESS
                        string host = (string)row["Host"];
                        //PORT ADDRESS
                        string port = TERM_PORT_MELBETEC;
                        //Mac address set
                        string ta_mac = (string)row["Mac"];
                        if (Utility.Instance.ipV4AddressSameCheck(clientIp, host) || ta_mac == clientMac)
                        {

                            seqTerminal = (int)row["Seq"];
                            //Remarks
                            String remarks = (string)row["Remarks"];
                            port = (string)row["Port"];
                            txtRemarks.Text = remarks;
                            txtHost.Text = host;
                            txtPort.Text = port;
                            //macAddress set
                            macAddressSet(ta_mac);
                            break;
                        }
                    }
                    else if (comType == TERM_ASC970 || comType == TERM_GSCCENTER || comType == TERM_VISERVER || comType == TERM_MISTONES)
                    {
                        //IP ADDRESS
                        String host = (string)row["Host"];
                        //PORT ADDRESS
                        String port = TERM_PORT_MELBETEC;
                        // Center types match by IP only. The port chosen here is replaced by the
                        // row's Port before it is shown.
                        if (comType == TERM_GSCCENTER)
                        {
                            port = TERM_PORT_GSC;
                        }
                        else if (comType == TERM_VISERVER)
                        {
                            port = TERM_PORT_VIS;
                        }
                        else if (comType == TERM_MISTONES)
                        {
                            port = TERM_PORT_MIS;
                        }
                        if (Utility.Instance.ipV4AddressSameCheck(clientIp, host))
                        {

                            seqTerminal = (int)row["Seq"];
                            //Remarks
                            String remarks = (string)row["Remarks"];
                            port = (string)row["Port"];
                            // Field<string> returns null for DBNull, so a center row may have no
                            // MAC, and the MAC boxes are then left as they were.
                            String macdb = row.Field<string>("Mac");

                            txtRemarks.Text = remarks;
                            txtHost.Text = host;
                            txtPort.Text = port;

                            if (!String.IsNullOrEmpty(macdb))
                            {
                                macAddressSet(macdb);
                            }

                            //拡張アラームの有無で表示・非表示を切分け
                            if (comType == TERM_VISERVER)
                            {
                                // For VI server rows the alarm columns are cast to Int16. A value
                                // of 1 loads the user, password, alarm port and SSL choice; any
                                // other value unchecks the option.
                                checkEnhancedAlarm.Visibility = System.Windows.Visibility.Visible;
                                Int16 alarm = (Int16)row["EnhancedAlarm"];
                                if (alarm == 1)
                                {
                                    checkEnhancedAlarm.IsChecked = true;
                                    txtUser.Text = (string)row["User"];
                                    txtPassword.Password = (string)row["Password"];
                                    txtAlarmPort.Text = (string)row["AlarmPort"];
                                    Int16 ssl = (Int16)row["AlarmSsl"];
                                    if (ssl == 1)
                                    {
                                        rbtnSslOn.IsChecked = true;
                                    }
                                    else
                                    {
                                        rbtnSslOff.IsChecked = true;
                                    }
                                }
                                else
                                {
                                    checkEnhancedAlarm.IsChecked = false;
                                }
                            }
                            break;
                        }
                    }
                    else if (comType == TERM_ASM970 || comType == TERM_GSCDESK)
                    {
                        //MAC Address set
                        string ta_mac = (string)row["Mac"];
                        // ASM970 and GSC desktop rows match by exact MAC only. A null host is
                        // shown as empty, and the port is blanked because that layout hides it.
                        if (ta_mac == clientMac)
                        {

                            seqTerminal = (int)row["Seq"];
                            //Remarks
                            String remarks = (string)row["Remarks"];
                            txtRemarks.Text = remarks;
                            txtHost.Text = row.Field<string>("Host") ?? string.Empty;
                            txtPort.Text = "";
                            //macAddress set
                            macAddressSet(ta_mac);
                            break;
                        }
                    }
                }
            }
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// terminal window view function
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="idx">cobobox index</param>
        /// <return>None</return>
        //------------------------------------------------------------------------------
        private void terminalWindowDisp(Int32 idx, String type)
        {
            // Switches on the normalized code. Every listed layout shows the IP field and the MAC
            // fields, and only ASM970 and GSC desktop hide the port. A code that matches no case
            // leaves both the layout and intTerminalSelect unchanged.
            switch (type.Substring(0, 3) + GSC + type.Substring(6, 3))
            {
                case TERM_ASM200:       //ASM200CL/P200 + P2P
                case TERM_ASM300:       //ASM300VA/300VC + P2P

                case TERM_FACEAS:     //顔認証サーバー

                case TERM_OTHERS:     //その他（クライアントライセンスが必要な端末）

                case TERM_MISTONEC:     //MIS Client
                    this.intTerminalSelect = idx;
                    terminalIpDisp(true);
                    terminalPortDisp(true);
                    terminalMacDisp(true);
                    break;
                case TERM_ASC970:
                    this.intTerminalSelect = idx;
                    terminalIpDisp(true);
                    terminalPortDisp(true);
                    terminalMacDisp(true);
                    break;
                case TERM_ASM970:
                    this.intTerminalSelect = idx;
                    terminalIpDisp(true);
                    terminalPortDisp(false);
                    terminalMacDisp(true);
                    break;
                case TERM_GSCDESK:
                    this.intTerminalSelect = idx;
                    terminalIpDisp(true);
                    terminalPortDisp(false);
                    terminalMacDisp(true);
                    break;
                case TERM_GSCCENTER:
                    this.intTerminalSelect = idx;
                    terminalIpDisp(true);
                    terminalPortDisp(true);
                    terminalMacDisp(true);
                    break;
                // The VI server layout also hides the result of any earlier connection check, so
                // btnCheck_Click starts from a hidden status.
                case TERM_VISERVER:
                    this.intTerminalSelect = idx;
                    terminalIpDisp(true);
                    terminalPortDisp(true);
                    terminalMacDisp(true);
                    // 疎通確認結果を非表示
                    tbkCheckStatus.Visibility = System.Windows.Visibility.Collapsed;
                    break;
                case TERM_MISTONES:
                    this.intTerminalSelect = idx;
                    terminalIpDisp(true);
                    terminalPortDisp(true);
                    terminalMacDisp(true);
                    break;
            }
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// terminal ip address disp
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="disp">disp false/true</param>
        /// <return>None</return>
        //------------------------------------------------------------------------------
        private void terminalIpDisp(bool disp)
        {
            // Hiding also empties txtHost, so a hidden host value does not reach the save path.
            if (disp)
            {
                lblIpAddress.Visibility = System.Windows.Visibility.Visible;
                txtHost.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                lblIpAddress.Visibility = System.Windows.Visibility.Collapsed;
                txtHost.Visibility = System.Windows.Visibility.Collapsed;
                txtHost.Text = string.Empty;
            }
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// terminal port address disp
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="disp">disp false/true</param>
        /// <return>None</return>
        //------------------------------------------------------------------------------
        private void terminalPortDisp(bool disp)
        {
            if (disp)
            {
                lblPort.Visibility = System.Windows.Visibility.Visible;
                txtPort.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hiding keeps the port text. btnAddSub blanks txtPort itself for the layouts that
                // hide it.
                lblPort.Visibility = System.Windows.Visibility.Collapsed;
                txtPort.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        //------------------------------------------------------------------------------
        /// <summary>
        /// terminal mac address disp
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="disp">disp false/true</param>
        /// <return>None</return>
        //------------------------------------------------------------------------------
        private void terminalMacDisp(bool disp)
        {
            if (disp)
            {
                lblMacAddress.Visibility = System.Windows.Visibility.Visible;
                lblMac1.Visibility = System.Windows.Visibility.Visible;
                lblMac2.Visibility = System.Windows.Visibility.Visible;
                lblMac3.Visibility = System.Windows.Visibility.Visible;
                lblMac4.Visibility = System.Windows.Visibility.Visible;
                lblMac5.Visibility = System.Windows.Visibility.Visible;
                txtMac1.Visibility = System.Windows.Visibility.Visible;
                txtMac2.Visibility = System.Windows.Visibility.Visible;
                txtMac3.Visibility = System.Windows.Visibility.Visible;
                txtMac4.Visibility = System.Windows.Visibility.Visible;
                txtMac5.Visibility = System.Windows.Visibility.Visible;
                txtMac6.Visibility = System.Windows.Visibility.Visible;
                btnMacSearch.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // Hiding also clears all six MAC boxes, in addition to collapsing them and the
                // search button.
                lblMacAddress.Visibility = System.Windows.Visibility.Collapsed;
                lblMac1.Visibility = System.Windows.Visibility.Collapsed;
                lblMac2.Visibility = System.Windows.Visibility.Collapsed;
                lblMac3.Visibility = System.Windows.Visibility.Collapsed;
                lblMac4.Visibility = System.Windows.Visibility.Collapsed;
                lblMac5.Visibility = System.Windows.Visibility.Collapsed;
                txtMac1.Visibility = System.Windows.Visibility.Collapsed;
                txtMac2.Visibility = System.Windows.Visibility.Collapsed;
                txtMac3.Visibility = System.Windows.Visibility.Collapsed;
                txtMac4.Visibility = System.Windows.Visibility.Collapsed;
                txtMac5.Visibility = System.Windows.Visibility.Collapsed;
                txtMac6.Visibility = System.Windows.Visibility.Collapsed;
                txtMac1.Text = string.Empty;
                txtMac2.Text = string.Empty;
                txtMac3.Text = string.Empty;
                txtMac4.Text = string.Empty;
                txtMac5.Text = string.Empty;
                txtMac6.Text = string.Empty;
                btnMacSearch.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        #endregion
        #region txt -Changed
        //------------------------------------------------------------------------------
        /// <summary>
        /// MAC address text changed function
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="sender,e"></param>
        /// <return>None</return>
        //------------------------------------------------------------------------------
        private void txt_Changed(object sender, TextChangedEventArgs e)
        {
            // Shared by the six MAC boxes. The text is cut to at most two characters and filtered
            // by charCheck2; if that changes it, the caret moves back by the number of characters
            // removed. Example: "AB1" with the caret at 3 becomes "AB" with the caret at 2.
            TextBox objName = ((TextBox)sender);
            if(! string.IsNullOrEmpty(objName.Text))
            {
                string stripText = charCheck2(objName.Text);
                if (! string.IsNullOrEmpty(stripText))
                {
                    if(objName.Text != stripText)
                    {
                        int nextCaret = objName.CaretIndex;
                        nextCaret -= (objName.Text.Length - stripText.Length);
                        // Assigning Text raises this handler again. On that pass the text already
                        // equals the filtered value, so nothing is rewritten.
                        objName.Text = stripText;
                        objName.CaretIndex = nextCaret;
                    }
                    else
                    {
                        //none change
                    }
                }else{
                    // An empty filter result replaces the text. That raises the handler again with
                    // empty text, which falls to the outer else.
                    objName.Text = stripText;
                }
                if(stripText != null)
                {
                    // A box holding two characters moves focus to the next box, so a MAC can be
                    // typed straight through. txtMac6 has no next box.
                    if(stripText.Length == 2)
                    {
                        if (objName.Equals(txtMac1))
                        {
                            txtMac2.Focus();
                        }
                        else if (objName.Equals(txtMac2))
                        {
                            txtMac3.Focus();
                        }
                        else if (objName.Equals(txtMac3))
                        {
                            txtMac4.Focus();
                        }
                        else if (objName.Equals(txtMac4))
                        {
                            txtMac5.Focus();
                        }
                        else if (objName.Equals(txtMac5))
                        {
                            txtMac6.Focus();
                        }
                    }
                }
            }else{
                // do nothing
            }
        }
        #endregion
        #region private function
        //=============================================================================
        /// <summary>
        /// input data check
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="input string"></param>
        /// <return>outputStr</return>
        //=============================================================================
        private string charCheck2(string input)
        {
            // Truncates to the first two characters before filtering, so "ABC" becomes "AB". The
            // result is whatever charCheck16 returns for that string.
            string str;
            if(input.Length > 2)
            {
                str = input.Substring(0,2);
            }else{
                str = input;
            }
            return Utility.Instance.charCheck16(str);
        }
        /// <summary>
        /// ip address check
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="None"></param>
        /// <return>true:OK false:NG</return>
        //=============================================================================
        private bool addressCheck()
        {
            bool status = false;
            string inData = txtHost.Text;

            // Uses the one-argument ipV4AddressCheck overload on txtHost, unlike the two-argument
            // calls with false used elsewhere in this class.
            if(!Utility.Instance.ipV4AddressCheck(inData))
            {
                return (status);
            }
            status = true;
            return (status);
        }
        //=============================================================================
        /// <summary>
        /// port no check
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="None"></param>
        /// <return>true:OK false:NG</return>
        //=============================================================================
        private bool portCheck()
        {
            bool status = false;
            // Passes txtPort with true as the second argument and returns that result. btnAddSub
            // and btnCheck_Click both stop when it fails.
            if(!Utility.Instance.portNoCheck(txtPort.Text, true))
            {
                return (status);
            }
            status = true;
            return (status);
        }
        //=============================================================================
        /// <summary>
        /// hand input mac address check
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="None"></param>
        /// <return>true:OK false:NG</return>
        //=============================================================================
        private bool macAddressCheck()
        {
            bool status = false;
            // Only length is checked here: six boxes of exactly two characters pass. Character
            // filtering happens while the user types, in txt_Changed.
            if(   !string.IsNullOrEmpty(txtMac1.Text) && txtMac1.Text.Length == 2
               && !string.IsNullOrEmpty(txtMac2.Text) && txtMac2.Text.Length == 2
               && !string.IsNullOrEmpty(txtMac3.Text) && txtMac3.Text.Length == 2
               && !string.IsNullOrEmpty(txtMac4.Text) && txtMac4.Text.Length == 2
               && !string.IsNullOrEmpty(txtMac5.Text) && txtMac5.Text.Length == 2
               && !string.IsNullOrEmpty(txtMac6.Text) && txtMac6.Text.Length == 2)
            {
                status = true;
            }
            return (status);
        }
        //=============================================================================
        /// <summary>
        /// Mac address combine
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="None"></param>
        /// <return>MacAddress string</return>
        //=============================================================================
        private string macAddressCombine()
        {
            // Example: boxes "00", "1A", "2B", "3C", "4D" and "5E" give "001A2B3C4D5E". Empty
            // boxes just shorten the result, which the later checks reject.
            return txtMac1.Text + txtMac2.Text + txtMac3.Text + txtMac4.Text + txtMac5.Text + txtMac6.Text;
        }
        //=============================================================================
        /// <summary>
        /// Mac address separate
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="mac">MacAddress string</param>
        /// <return>nothing(void)</return>
        //=============================================================================
        private void macAddressSet(string mac)
        {
            // Inverse of macAddressCombine. mac must hold at least twelve characters or Substring
            // throws, and characters after the twelfth are ignored.
            txtMac1.Text = mac.Substring(0, 2);
            txtMac2.Text = mac.Substring(2, 2);
            txtMac3.Text = mac.Substring(4, 2);
            txtMac4.Text = mac.Substring(6, 2);
            txtMac5.Text = mac.Substring(8, 2);
            txtMac6.Text = mac.Substring(10, 2);
        }

        //=============================================================================
        /// <summary>
        /// VI Alarm parameter check
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="None"></param>
        /// <return>true:OK false:NG</return>
        //=============================================================================
        private bool ViAlarmParameterCheck()
        {
            // Passes unless the enhanced alarm option is checked. Then an empty user and an empty
            // password are reported together in one warning; for example, both empty give the user
            // message, a line break and the password message.
            bool res = true;

            //エラーメッセージ
            string msg = string.Empty;

            if (checkEnhancedAlarm.IsChecked == true)
            {
                if (txtUser.Text == string.Empty)
                {
                    //ユーザー
                    msg = LangManager.Instance.GetMessage(10022008);
                    res = false;
                }
                if (txtPassword.Password == string.Empty)
                {
                    //パスワード
                    if (msg != string.Empty)
                    {
                        msg += Environment.NewLine;
                    }
                    msg += LangManager.Instance.GetMessage(10022009);
                    res = false;
                }
                if (!res)
                {
                    MessageBox.Show(msg, LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Warning);
                }

                //アラームポートの妥当性チェック
                if (!Utility.Instance.portNoCheck(txtAlarmPort.Text, true))
                {
                    // A bad alarm port fails the check without a message from this method, even
                    // when the user and password are filled.
                    res = false;
                }
            }

            return (res);
        }

        //=============================================================================
        /// <summary>
        /// Mac address search sub
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="ipa">ip address</param>
        /// <return>MacAddress string (empty: not found)</return>
        //=============================================================================
        private string macSearchSub(string ipa)
        {
            // Looks up the MAC for ipa on a worker thread. It returns the text produced by
            // ParseAddress.macAddressSet, or an empty string when the address is invalid, cannot
            // be parsed, or the worker found nothing.
            byte[] ipAddress = new byte[4];
            byte[] Mac = new byte[6];
            string errstr = string.Empty;
            string retStr = string.Empty;
            if (Utility.Instance.ipV4AddressCheck(ipa))
            {
                if (!ParseAddress.Instance.ipAddressGet(ipa, ref ipAddress))
                {
                    return retStr;
                }
                // args is shared with the worker. Slot 0 holds the IP, slot 1 receives the MAC
                // bytes and slot 2 the exception message, and this method reads the same array
                // after the wait.
                object[] args = new object[3];
                args[0] = ipa;
                args[1] = Mac;
                args[2] = errstr;
                this.thread = new System.Threading.Thread(macSearchExecute);
                this.thread.Start(args);

                //ユーティリティーでメッセージ表示
                String msg = LangManager.Instance.GetMessage(10020013);
                // ShowDialog blocks here but keeps the UI thread pumping messages until the worker
                // closes the wait window. The worker writes its results before closing it, so the
                // reads below see them.
                waitDispOn(msg);
                Mac = (byte[])args[1];
                errstr = (string)args[2];
                // threadStatus true means slot 1 holds a MAC the worker accepted. Otherwise the
                // six-byte array created above is still in slot 1 and is not used.
                if (this.threadStatus)
                {
                    if (ParseAddress.Instance.macAddressSet(Mac, ref retStr))
                    {
                    }
                }
                else
                {
                    Console.WriteLine("MAC address Cannot get!!");
                }
                this.thread = null;
            }
            return (retStr);
        }

        //=============================================================================
        /// <summary>
        /// Mac address search execute
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="None"></param>
        /// <return>nothing(void)</return>
        //=============================================================================
        private void macSearchExecute(object args)
        {
            // Runs on the worker thread. threadStatus is reset first and set to true only when the
            // MAC formats successfully and is not the literal twelve-zero string; only then is
            // slot 1 replaced.
            object[] objArgs = (object[])args;
            string ip = (string)objArgs[0];
            byte[] Mac = (byte[])objArgs[1];
            String eMsg = string.Empty;
            this.threadStatus = false;
            try
            {
                Mac = CydeRio.Utilities.SystemUnit.MacGet.Instance.getMacAddress(ip); //Gets Mac address
                string macStr = string.Empty;
                if (ParseAddress.Instance.macAddressSet(Mac, ref macStr))
                {
                    if (macStr != "000000000000")
                    {
                        objArgs[1] = Mac;
                        this.threadStatus = true;
                    }
                }

            }
            catch (Exception err)
            {
                // An exception leaves threadStatus false and stores its message in slot 2 for
                // macSearchSub.
                eMsg = err.Message;
                objArgs[2] = eMsg;
            }
            // Reached after both success and failure, so the modal wait window in macSearchSub is
            // always released.
            waitDispOffByThread();
        }
        //=============================================================================
        /// <summary>
        /// Wait disp on
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="None"></param>
        /// <return>nothing(void)</return>
        //=============================================================================
        private void waitDispOn(String msg)
        {
            // ShowDialog returns only after waitDispOff closes this window, which makes the caller
            // wait for the worker.
            MessageProc = new ProcessMessageWindow(msg, false, null);
            MessageProc.ShowDialog();
        }

        //=============================================================================
        /// <summary>
        /// Wait disp off by Thread
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="None"></param>
        /// <return>nothing(void)</return>
        //=============================================================================
        private delegate void messageDelegate();
        private void waitDispOffByThread()
        {
            try
            {
              // The worker thread cannot touch the WPF window directly, so the close is marshalled
              // to this window's dispatcher, and Invoke waits until it has run. Exceptions are
              // written to the console and swallowed.
              Dispatcher.Invoke(new messageDelegate(waitDispOff), null);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("waitDispOffByThread: " + ex.Message);
            }
        }

        //=============================================================================
        /// <summary>
        /// Wait disp off
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name="None"></param>
        /// <return>nothing(void)</return>
        //=============================================================================
        private void waitDispOff()
        {
            try
            {
                // Runs on the UI thread through the dispatcher. Any exception from Close is
                // written to the console and swallowed.
                MessageProc.Close();
            }
            catch (Exception ex)
            {
                System.Console.WriteLine("waitDispOff: " + ex.Message);
            }
        }
        #endregion private メソッド
        #region EventHandler
        //=============================================================================
        /// <summary>
        /// Event handler of checkEnhancedAlarm CheckBox
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name=""></param>
        /// <return>nothing(void)</return>
        //=============================================================================
        private void checkEnhancedAlarm_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the alarm settings panel, and the Unchecked handler hides it. The values in
            // the alarm boxes stay either way.
            brdEnhancedAlarm.Visibility = System.Windows.Visibility.Visible;
        }
        //=============================================================================
        /// <summary>
        /// Event handler of checkEnhancedAlarm CheckBox
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name=""></param>
        /// <return>nothing(void)</return>
        //=============================================================================
        private void checkEnhancedAlarm_Unchecked(object sender, RoutedEventArgs e)
        {
            brdEnhancedAlarm.Visibility = System.Windows.Visibility.Collapsed;
        }
        //=============================================================================
        /// <summary>
        /// Event handler of btnClear Button
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name=""></param>
        /// <return>nothing(void)</return>
        //=============================================================================
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            // Clears the alarm fields and selects SSL off, without changing the check box.
            txtUser.Text = "";
            txtPassword.Password = "";
            txtAlarmPort.Text = "";
            rbtnSslOff.IsChecked = true;
        }
        #endregion EventHandler

        #region btnCheck -Click
        //------------------------------------------------------------------------------
        /// <summary>
        /// Check button is clicked.
        /// </summary>
        /// <remarks>
        /// </remarks>
        /// <pram name=""></pram>
        /// <return></return>
        //------------------------------------------------------------------------------
        private void btnCheck_Click(object sender, RoutedEventArgs e)
        {
            // テキストボックス情報取得
            tbkCheckStatus.Visibility = System.Windows.Visibility.Collapsed;
            // Hides the previous result, then validates only the port before querying the camera
            // list from the typed host.
            string ip = txtHost.Text;
            string port = txtPort.Text;
            // 疎通
            if (!portCheck()) return;
            int iPort;
            // TryParse leaves 0 on failure, but portCheck has already passed by this point.
            int.TryParse(port, out iPort);
            Dictionary<string, long> cameraInfoDic = VIUtility.getCameraList(ip, iPort);
            // A null or empty camera list ends the check with the status still hidden.
            if (cameraInfoDic == null) return;
            if (cameraInfoDic.Count == 0) return;
            // VI_CAMERAテーブル更新
            Npgsql.NpgsqlConnection conn = null;
            string dbdb = "BRK";
            string msgStr = "";
            try
            {
                // Uses the same "BRK" database host as the terminal save. Exceptions are written
                // to the console, and the connection is closed in finally whenever one was
                // created.
                if (DbConnect.Instance.ConnectPostgre(strBrIpAddress, dbdb, ref conn))
                {
                    DbCameraInfo.Instance.cameraInfoUpdateVICameraId(conn, cameraInfoDic, ref msgStr);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                if (conn != null)
                {
                    conn.Close();
                }
            }
            // The status line is shown when msgStr is still empty after the update attempt.
            if (msgStr == "")
            {
                // 疎通完了表示
                tbkCheckStatus.Visibility = System.Windows.Visibility.Visible;
            }
        }
        #endregion btnCheck -Click
    }
}
