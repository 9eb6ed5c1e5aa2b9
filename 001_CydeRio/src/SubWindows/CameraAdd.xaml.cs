/*
 * A WPF dialog that adds a network camera or edits a stored one. It reads the camera's settings
 * over the network and lets the user choose face-detection, thumbnail-server, mask and
 * alert-terminal options. It can push those options to the camera and save the camera record and
 * its links to a PostgreSQL database through Npgsql and the DbConnect and DbCamera helpers. The
 * constructor copies the caller's node, camera and terminal tables, fills the controls and sets
 * InitWindow on its last line, so guarded handlers ignore events raised while the form is being
 * filled. Each camera request runs on a worker thread that receives an object[] of inputs, writes
 * its results back into that array, sets threadStatus and closes the modal wait dialog; the caller
 * resumes when ShowDialog returns and reads the array. Text read back from the camera is written
 * to facedata.txt and parsed again by faceParmSaveAreaSet, so the face fields follow the last read
 * of that file.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Data;

using CydeRio.MapView;
using System.Collections.Generic;
using System.IO;

using System.Collections.ObjectModel;
using CydeRio.Utilities.CommonUnit;
using System.Text;



using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Threading;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Npgsql;
using System.Security;
using CydeRio.Utilities;
using CydeRio.Utilities.DataBaseUnit;
using CydeRio.Utilities.DataTableUnit;
using CydeRio.Utilities.SystemUnit;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// CameraAdd.xaml の相互作用ロジック
    /// </summary>
    public partial class CameraAdd : Window
    {
        #region ソート定義

        private const string SORT_KEY_GUID = "guid";
        private const string SORT_KEY_MAC = "mac_address";
        private const string SORT_KEY_IPA = "ip_address";

        private const int SORT_DIR_ASC = 1;
        private const int SORT_DIR_DESC = 0;

        #endregion

        #region OMM定義

        /// <summary>
        /// Pieces of the PostgreSQL connection string used by cameraCamCountFromDB:
        /// OMM_CONNECT_SQL1, then strBrIpAddress and a semicolon, then getOmmConnectSql3, which
        /// joins OMM_CONNECT_SQL31, the value of MainWindow.p1 and OMM_CONNECT_SQL32.
        /// </summary>
        private const string OMM_CONNECT_SQL1 = "Server=";

        private const string OMM_LOCAL_SERVER = "127.0.0.1";

        private const string OMM_CONNECT_SQL21 = "Port=5432;User Id=OMM_USER;Password=";
        private const string OMM_CONNECT_SQL22 = "Database=OMM;";

        private const string OMM_CONNECT_SQL31 = "Port=5432;User Id=BRK_USER;Password=";
        private const string OMM_CONNECT_SQL32 = "Database=BRK;";

        #endregion

        #region DB定義

        private const int NO_LIMIT_CAMLIC = 100000;     // 無限のライセンス数
        /// <summary>
        /// licenseCamCountFromDB returns LIMIT_CAMLIC as the licence size. cameraLicenseCheck fails
        /// once the number of undeleted camera_info rows reaches it: with 199 rows stored a new
        /// camera passes, and with 200 rows it is refused.
        /// </summary>
        private const int LIMIT_CAMLIC = 200;           // ライセンス数

        private const int DB2_DEF_CAMID = 1;
        private const int DB2_DEF_GUID = 2;
        private const int DB2_DEF_MACADR = 3;
        private const int DB2_DEF_IPADR = 4;
        private const int DB2_DEF_PORT = 5;
        private const int DB2_DEF_CAMUSER = 6;
        private const int DB2_DEF_CAMPASS = 7;
        private const int DB2_DEF_DELFLG = 8;
        private const int DB2_DEF_CUSER = 9;
        private const int DB2_DEF_CDATE = 10;
        private const int DB2_DEF_UUSER = 11;
        private const int DB2_DEF_UDATE = 12;

        #endregion

        #region カメラ設定CGI

        /// <summary>
        /// Folder and file names for the settings exchange with the camera. facepara.txt supplies
        /// the sense, algorithm and thumbnail-quality values. getInfoByCamera overwrites
        /// facedata.txt with the text read from the camera, and faceParmSaveAreaSet parses that
        /// file. The folder is written with forward slashes, which Windows file APIs accept.
        /// </summary>
        private const string FACE_DATA_FILE_PATH = "C:/ASF900/tool/";
        private const string FACE_PARA_FILE_NAME = "facepara.txt";
        private const string FACE_DATA_FILE_NAME = "facedata.txt";
        private const string FACE_TEMP_FILE_NAME = "facetemp.txt";
        private const string HTTP_URL = "http://";
        /// <summary>
        /// Admin pages opened by btnCameraURL_Click. The first is used for cameras with neither the
        /// S2 flag nor the X265 flag; the second is used when either flag is set.
        /// </summary>
        private const string PSS_FACETHUMB_URL = "/admin/setup_kao_thumbnail.html";
        private const string PSS_S2_FACETHUMB_URL = "/admin/setup_ext_software.html";

        /// <summary>
        /// Line prefixes in facedata.txt, which faceParmSaveAreaSet tests with StartsWith in this
        /// order. The trailing comma stops a short key from matching a longer one: a
        /// FACEDETECTSENSE line does not start with FACEDETECT plus a comma, because an S follows
        /// FACEDETECT. THUMB and THUMB_ADDR stay apart in the same way.
        /// </summary>
        private const string FACEPARAM_FACEDETECT = "FACEDETECT,";
        private const string FACEPARAM_FACEDETECTSENSE = "FACEDETECTSENSE,";
        private const string FACEPARAM_THUMB = "THUMB,";
        private const string FACEPARAM_THUMB_ADDR = "THUMB_ADDR,";
        private const string FACEPARAM_THUMB_PORT = "THUMB_PORT,";
        private const string FACEPARAM_THUMB_SERVICE = "THUMB_SERVICE,";
        private const string FACEPARAM_THUMB_ALGO = "THUMB_ALGO,";
        private const string FACEPARAM_THUMB_CYCLE = "THUMB_CYCLE,";
        private const string FACEPARAM_MASK_DETECT = "THUMB_MASK,";
        private const string FACEPARAM_MASK_DETLVL = "THUMB_MASK_LEVEL,";

        /// <summary>
        /// Mask levels run from 0 to 5. The combo lists them from highest to lowest, so
        /// MASK_INDEX_INFO maps combo index i to level 5 - i. MASK_DETLVL_DEFAULT names the middle
        /// level.
        /// </summary>
        private const int MASK_DETLVL_OFF = 0;
        private const int MASK_DETLVL_LOW = 1;
        private const int MASK_DETLVL_MIDDLE_L = 2;
        private const int MASK_DETLVL_MIDDLE = 3;
        private const int MASK_DETLVL_MIDDLE_H = 4;
        private const int MASK_DETLVL_HIGH = 5;

        private const int MASK_DETLVL_DEFAULT = MASK_DETLVL_MIDDLE;

        /// <summary>
        /// Key prefixes in facepara.txt. getFaceParaFromFile keeps the text that follows each
        /// prefix, so a line made of facedetect_sense= followed by 1 sets faceDetSense to 1. Each
        /// spelling must match the file exactly, since StartsWith compares character by character.
        /// </summary>
        private const string strFaceDetSense = "facedetect_sense=";
        private const string strFaceAlgoId = "algorythm_id=";
        private const string strFaceThumbQuality = "thumbnai_quality=";

        /// <summary>
        /// Indices of the CbxSense items. CbxSense_SelectionChanged and CbxSense_SelectionSet map
        /// them to the sense values sent to the camera: index 0 gives 15, index 1 gives 8 and index
        /// 2 gives 1.
        /// </summary>
        private const int SENSE_HIGH = 0;
        private const int SENSE_MIDDLE = 1;
        private const int SENSE_LOW = 2;

        /// <summary>
        /// Indices of the CbxSuperDynamic items. CbxSuperDynamic_SelectionGet turns index 0 into
        /// the text 0 and index 1 into the text 1. Any other index, including SD_HIGH and -1, gives
        /// an empty string.
        /// </summary>
        private const int SD_OFF = 0;
        private const int SD_NORMAL = 1;
        private const int SD_HIGH = 2;

        /// <summary>
        /// Indices of the CbxTransCycle items. CbxTransCycle_SelectionGet maps them to the cycle
        /// values 1, 2 and 3, and CbxTransCycle_SelectionSet maps those values back to the indices.
        /// </summary>
        private const int TRANS_1_1 = 0;
        private const int TRANS_3_2 = 1;
        private const int TRANS_3_3 = 2;

        /// <summary>
        /// Indices of CbxTransCycleXarina, the cycle combo used for X265 cameras: index 0 stands
        /// for the value 2 and index 1 for the value 4.
        /// </summary>
        private const int TRANS_X_3_2 = 0;
        private const int TRANS_X_2_2 = 1;

        #endregion

        #region メール通知設定

        /// <summary>
        /// Limits checked before saving. termSelCntCheck allows at most 16 ticked alert terminals.
        /// sndMailAddressCheck allows an address list of at most 512 raw characters, holding at
        /// most 100 entries of at most 128 characters each after trimming.
        /// </summary>
        private const int ALARM_TERM_MAX = 16;

        private const int ALARM_MAIL_ADDR_SIZE = 512;
        private const int ALARM_MAIL_ADDR_MAX = 100;
        private const int ALARM_MAIL_ADDR_LENGTH_MAX = 128;

        #endregion

        #region カメラ情報 CGI

        /// <summary>
        /// Keys and values that cameraSizeGet looks for in the camera text. IMAGESELECT 2m gives
        /// 1920, 1.3m gives 1280 and any other value gives 640. IMAGERATIO 16_9 gives 1 and any
        /// other value gives 0.
        /// </summary>
        private const string PARAM_IMAGESELECT = "IMAGESELECT,";
        private const string PARAM_IMAGERATIO = "IMAGERATIO,";

        private const string VALUE_IMAGESELECT_2M = "2m";
        private const string VALUE_IMAGESELECT_1_3M = "1.3m";

        private const string VALUE_IMAGERATIO_16_9 = "16_9";
        private const string VALUE_IMAGERATIO_4_3 = "4_3";

        private const int VAL_IMAGERES_FHD = 1920;
        private const int VAL_IMAGERES_HD = 1280;
        private const int VAL_IMAGERES_VGA = 640;
        private const int VAL_IMAGERATIO_16_9 = 1;
        private const int VAL_IMAGERATIO_4_3 = 0;

        #endregion

        #region 内部定義

        /// <summary>
        /// Values of intCameraMode. btnAdd_Click_Sub treats only 0 as a new camera. The constructor
        /// and btnConnect_Click treat both 1 and 2 as editing, so the value 2 takes the edit path
        /// everywhere in this class.
        /// </summary>
        private const int CAMERA_MODE_ADD = 0;
        private const int CAMERA_MODE_EDIT = 1;

        #endregion

        #region パネルデータ

        /// <summary>
        /// Camera description filled in stages. The connect button sets the address and
        /// credentials, and cameraSizeGet adds resolution and aspect ratio. cameraRegistToDB or
        /// cameraRegistUpdateToDB then adds the id, GUID and MAC before passing camInfo to the
        /// database insert or update.
        /// </summary>
        CydeRio.Utilities.CameraInfo camInfo = new CydeRio.Utilities.CameraInfo();

        /// <summary>
        /// 端末情報
        /// </summary>
        DataTable nodetbl;
        /// <summary>
        /// カメラ情報
        /// </summary>
        DataTable cameratbl;
        /// <summary>
        /// 全カメラ情報
        /// </summary>
        DataTable cameraAllTable;

        /// <summary>
        /// 端末マッピングデータリスト
        /// </summary>
        private ReadOnlyObservableCollection<MappingItemTerminalInfo2> TerminalMapping { get; set; }
        /// <summary>
        /// データベース
        /// </summary>
        readonly ObservableCollection<MappingItemTerminalInfo2> terminal_mapping = new ObservableCollection<MappingItemTerminalInfo2>();

        #endregion

        #region クラス内定数

        /// <summary>
        /// Three-character parts of the nine-character terminal type codes below. For example,
        /// TERM_DEFAULT_TYPE_GSC is GSC + GSCV052 + DESK, that is 000 + 052 + 000.
        /// TERM_DEFAULT_TYPE_MELBETEC is ASM200 + ASM200V3 + P2P, that is 200 + 320 + 002.
        /// </summary>
        private const string ASM970 = "970";
        private const string ASC970 = "970";
        private const string ASM200 = "200";
        private const string ASM300 = "300";
        private const string GSC    = "000";
        private const string VIS    = "010";
        private const string NOVERSION = "000";
            
        private const string ASM970V10 = "100";
        private const string ASM970V11 = "110";

        private const string ASC970V10 = "100";
        private const string ASC970V11 = "110";

        private const string ASM200V2 = "220";
        private const string ASM200V3 = "320";
        private const string ASM300V1 = "100";

        private const string GSCV052 = "052";
        private const string VISV072 = "072";

        private const string DESK = "000";
        private const string CENTER = "001";
        private const string P2P = "002";

        /// <summary>
        /// Full type codes whose middle three characters are NOVERSION. The VI rule methods build
        /// the same shape from a terminal's type by replacing characters 3 to 5 with 000, so
        /// 010072001 becomes 010000001 and equals TERM_VISERVER.
        /// </summary>
        private const string TERM_ASM970 = "970000000";
        private const string TERM_ASC970 = "970000001";
        private const string TERM_ASM200 = "200000002";
        private const string TERM_ASM300 = "300000002";

        private const string TERM_GSCDESK = "000000000";
        private const string TERM_GSCCENTER = "000000001";

        private const string TERM_VISERVER = "010000001";

        private const string TERM_DEFAULT_TYPE_MELBETEC = "200320002";
        private const string TERM_DEFAULT_TYPE_GSC = "000052000";

        #endregion

        #region クラス内変数

        /// <summary>
        /// Set true only on the last line of the constructor. SslEnable_Checked,
        /// SslDisable_Checked, rBtnStream_Checked, rBtnBestShot_Checked and the mail radio handlers
        /// test it. While it is false, setting the initial checks does not overwrite ports or
        /// visibility.
        /// </summary>
        private Boolean InitWindow = false;

        /// <summary>
        /// Database host for every query and insert in this window. An empty value stops
        /// registration with a message, both in the add and update paths and inside the DB methods.
        /// </summary>
        private string strBrIpAddress = string.Empty;
        private string strFaceMatchingIp = string.Empty;
        private string strBeforeFaceMatchingIp = string.Empty;
        private string strCameraIpAddress = string.Empty;
        private string strCameraMacAddress = string.Empty;

        private int intCameraMode = -1;

        /// <summary>
        /// True when mail alerts are available. It controls the mail controls in Window_Loaded and
        /// turns on sndMailAddressCheck. It also decides whether MailEnable is saved from the mail
        /// radio buttons or is left to the VI rule branch.
        /// </summary>
        private bool blAlarmMail = false;

        /// <summary>
        /// Database id of the camera, or -1 when there is none. cameraRegistToDB resets it to -1
        /// and lets the insert fill it. cameraAssignToDB and cameraDeassignToDB do nothing while it
        /// is -1.
        /// </summary>
        private long cameraInfoId = -1;
        private int cameraNum = 0;
        private int cameraChNum = 0;
        private string cameraName = string.Empty;

        /// <summary>
        /// Camera family flags set by the connect step. btnConnect_Click tests bX265Camera first,
        /// while cameraFaceSetByCGI and getInfoByCamera test bS2Camera first. So a camera with both
        /// flags gets the X265 defaults on screen but is sent the S2 requests.
        /// </summary>
        private bool bS2Camera = false;
        /// <summary>
        /// Whether camera settings are pushed before saving. cameraFaceSetByCGI clears it when the
        /// camera returns no response, and faceParmGet clears it when facedata.txt has no THUMB
        /// line. A successful add or update sets it back to true.
        /// </summary>
        private bool bActivate = true;      //常設
        private string strS2Installid = string.Empty;
        private bool bX265Camera = false;

        //GUID
        private bool bGuidGen = false;      //GUID採番
        //BestShot SSL
        private int bsSsl = -1;
        //BestShot顔部分マスク検知
        private int iMaskDetect = -1;

        //顔検知判定感度レベル
        private string strFaceSense = "";
#region Thumb関連
        /// <summary>
        /// The face detection flag: 1 when detection is on and 0 when it is off. The radio
        /// handlers, the constructor and faceParmGet set it, and cameraFaceSetByCGI sends it to the
        /// camera. When it is 1, cameraFaceSetByCGI requires a server address and a port.
        /// </summary>
        private string strFaceDetection = "";

        /// <summary>
        /// Values read from facedata.txt by faceParmSaveAreaSet; faceParmSaveAreaInit empties the
        /// first seven before each read. An empty strFaceDetectionSv after a read means the file
        /// had no THUMB line. faceParmGet then clears bActivate and disables btnCameraSetOnly.
        /// </summary>
        private String strFaceDetectionSv = "";
        private String strFaceServIPSv = "";
        private String strFaceServPortSv = "";
        private String strFaceServIP2Sv = "";
        private String strFaceServPort2Sv = "";
        private String strFaceThumbServiceSv = "";
        private String strFaceAlgoIdSv = "";
        private String strFaceBaseDetSv = "";
        private String strFaceSenseSv = "";
        /// <summary>
        /// strCamSuperDynamic holds On, Off or an empty string, the three forms that
        /// CbxSuperDynamic_SelectionSet accepts. strFaceTransCycle holds the cycle value as text,
        /// such as 2 or 4.
        /// </summary>
        private String strCamSuperDynamic = "";
        private String strFaceTransCycle = "";
        /// <summary>
        /// Mail alert settings, carried between the constructor, the AlarmSetup dialog and the
        /// database writes. When MailEnable is 99, the address field instead holds a VI rule as
        /// id,user,password,name. In that case the image-send field holds the terminal number and
        /// the template path holds a token.
        /// </summary>
        private String strMailEnable = "";
        private String strMailAddr = "";
        private String strMailTmpPath = "";
        private String strMailImgSend = "";

        /// <summary>
        /// Thumbnail service path sent with every face-settings request. faceDetSense, faceAlgoId
        /// and faceThumbQuality come from facepara.txt, or from defaults when that file cannot be
        /// read. cameraFaceSetByCGI replaces faceDetSense with the sense chosen on screen.
        /// </summary>
        private String faceThumbService = "/ffss/ext/ctl_if0101/receive";
        private String faceDetSense = String.Empty;
        private String faceAlgoId = String.Empty;
        private String faceThumbQuality = String.Empty;
#endregion
        /// <summary>
        /// Terminal number that GetAlarmNotificationTerminalString appends to the alert list. It is
        /// appended only when it is greater than 0 and not already ticked.
        /// </summary>
        private int iounitMgrTermSeq = -1;

        /// <summary>
        /// Worker thread of the current camera request, and the result flag that the worker sets.
        /// Each *Sub method starts one worker and then waits inside the modal dialog until the
        /// worker closes it.
        /// </summary>
        private System.Threading.Thread thread = null;
        private bool threadStatus = false;
        /// <summary>
        /// Wait dialog opened by waitDispOn and closed by the worker through waitDispOffByThread.
        /// </summary>
        private ProcessMessageWindow MessageProc = null;
        /// <summary>
        /// View model set as DataContext. It holds the VI rule list, the chosen rule and the VI
        /// user name.
        /// </summary>
        private CameraAddViewModel vm = new CameraAddViewModel();
        /// <summary>
        /// Text of the placeholder entry, with id 0, that heads every VI rule list. Choosing it
        /// means no rule is selected.
        /// </summary>
        private string _VIRuleNoSelect = string.Empty;

        #endregion


        #region ウィンドウ起動および設定部

        /// <summary>
        /// <para>カメラ追加編集ウィンドウコンストラクタ</para>
        /// </summary>
        public CameraAdd(DataTable nodeTable, DataTable cameraTable, DataTable cameraInfoTable, DataTable terminalTable,
            string brkIpa, string fmIpa, string camIpa, string camMac, Int64 cid, Boolean s2Flag, String s2id, Boolean x265Flag, Boolean bGenetec, int mode, Boolean alarmMail, Boolean faceEnable, int iomgrTermSeq)
        {
            // Controls raise Checked and TextChanged events while they are filled below. Handlers
            // that test InitWindow ignore those events until the last line of the constructor sets
            // it.
            InitWindow = false;

            string alarm = "";

            camInfo.initializeBS();

            // TerminalMapping is a read-only view over terminal_mapping. Later Clear and Add calls
            // on terminal_mapping therefore show up in the list view bound to it.
            TerminalMapping = new ReadOnlyObservableCollection<MappingItemTerminalInfo2>(terminal_mapping);

            InitializeComponent();

            // Stays -1 until an add or update button is pressed; see btnAdd_Click.
            _cameraAddStatus = -1;

            //
            // カメラ情報データ設定
            //
            cameraInfoId = cid;

            strBrIpAddress = brkIpa;

            strFaceMatchingIp = fmIpa;
            // Both start as the caller's matching-server address. strFaceMatchingIp follows the
            // server selection, while strBeforeFaceMatchingIp keeps the opening value, so
            // cameraAssignUpdateToDB can tell whether the node link must move on update.
            strBeforeFaceMatchingIp = fmIpa;

            strCameraIpAddress = camIpa;

            bS2Camera = s2Flag;
            strS2Installid = s2id;

            // The install id is also stored on the shared Protocol instance. btnConnect_Click
            // later overwrites it with the id read from the camera.
            CydeRio.Utilities.ProtocolUnit.Protocol.Instance.strInstallId = s2id;

            bX265Camera = x265Flag;

            cameraNameSet(String.Empty);

            strCameraMacAddress = camMac;

            intCameraMode = mode;

            blAlarmMail = alarmMail;

            //
            // データ
            //
            nodetbl = new DataTable();
            // Clone copies only the columns. The loop then copies the rows whose NodeTypeBrNo is
            // 0, taking six columns of each. The server lists and the assign methods see only
            // those nodes, and the casts need AliveID as Int64, IPA and Port as String, and the
            // node type columns as Int16.
            nodetbl = nodeTable.Clone();

            DataRow[] rows = nodeTable.Select(@"NodeTypeBrNo=0");
            foreach (DataRow row in rows)
            {
                DataRow tbl = nodetbl.NewRow();
                tbl["AliveID"] = (Int64)row["AliveID"];
                tbl["IPA"] = (String)row["IPA"];
                tbl["Port"] = (String)row["Port"];
                tbl["NodeType"] = (Int16)row["NodeType"];
                tbl["NodeTypeNo"] = (Int16)row["NodeTypeNo"];
                tbl["NodeTypeBrNo"] = (Int16)row["NodeTypeBrNo"];

                nodetbl.Rows.Add(tbl);
            }
            // Fills the matching-server combo from nodetbl and preselects the node whose address
            // matches fmIpa.
            cbxServerSelItemSet(nodetbl, fmIpa);
            //
            cameratbl = new DataTable();
            // Copy takes both schema and rows, so changes here do not reach the caller's tables.
            // The first row of cameratbl is read in edit mode, and cameraAllTable is scanned for
            // duplicate IP and MAC addresses.
            cameratbl = cameraTable.Copy();
            cameraAllTable = cameraInfoTable.Copy();

            iounitMgrTermSeq = iomgrTermSeq;

            //
            // facepara.txt情報取得
            //
            if (getFaceParaFromFile(FACE_DATA_FILE_PATH + FACE_PARA_FILE_NAME))
            {
            }

            lblCameraInformation.Content = LangManager.Instance.GetMessage(20013002);
            lblServerSel.Content = LangManager.Instance.GetMessage(20011017);
            lblCameraIPA.Content = LangManager.Instance.GetMessage(20013033);
            lblPortNo.Content = LangManager.Instance.GetMessage(10013002);
            lblUser.Content = LangManager.Instance.GetMessage(10013006);
            lblPassword.Content = LangManager.Instance.GetMessage(10013007);
            btnConnect.Content = LangManager.Instance.GetMessage(10020008);
            lblMacAddr.Content = LangManager.Instance.GetMessage(10013004);
            btnMacInput.Content = LangManager.Instance.GetMessage(10012024);

            lblGuid.Content = LangManager.Instance.GetMessage(10013005);                            //X/5/6/6/12/4形式
            rBtnASM200.Content = LangManager.Instance.GetMessage(20013006);
            rBtnASC970.Content = LangManager.Instance.GetMessage(20013007);
            rBtnGenetec.Content = LangManager.Instance.GetMessage(20013008);

            lblCameraSetting.Content = LangManager.Instance.GetMessage(20011021);
            lblFaceDetFunc.Content = LangManager.Instance.GetMessage(20013009);
            RadioEnable.Content = LangManager.Instance.GetMessage(10012007);
            RadioDisable.Content = LangManager.Instance.GetMessage(10012008);
            btnCameraSetOnly.Content = LangManager.Instance.GetMessage(10012009);
            btnCameraURL.Content = LangManager.Instance.GetMessage(20013014);
            lblSuperDynamic.Content = LangManager.Instance.GetMessage(20013039);
            lblNumOfImage.Content = LangManager.Instance.GetMessage(20013040);
            rbtnBsSslOn.Content = LangManager.Instance.GetMessage(40010103);
            rbtnBsSslOff.Content = LangManager.Instance.GetMessage(40010104);
            btnFaceSslOn.Content = LangManager.Instance.GetMessage(20013050);
            btnFaceSslOff.Content = LangManager.Instance.GetMessage(20013051);
            lblTermList.Content = LangManager.Instance.GetMessage(20013041);
            chkAllSel.Content = LangManager.Instance.GetMessage(20013044);
            lblMailSend.Content = LangManager.Instance.GetMessage(20013042);
            btnAlarmMail.Content = LangManager.Instance.GetMessage(20013043);
            ((GridView)LViewTerminalList.View).Columns[1].Header = LangManager.Instance.GetMessage(10013008);
            ((GridView)LViewTerminalList.View).Columns[2].Header = LangManager.Instance.GetMessage(20014008);
            ((GridView)LViewTerminalList.View).Columns[3].Header = LangManager.Instance.GetMessage(20014006);
            ((GridView)LViewTerminalList.View).Columns[4].Header = LangManager.Instance.GetMessage(10013003);
            ((GridView)LViewTerminalList.View).Columns[5].Header = LangManager.Instance.GetMessage(20014002);
            lblFaceSensitivity.Content = LangManager.Instance.GetMessage(20013010);
            {
                // Sense items receive consecutive message ids counting up from 20013011 in list
                // order: the first item gets 20013011, the second 20013012, and so on.
                int i = 20013011;
                foreach (ComboBoxItem item in CbxSense.Items)
                {
                    item.Content = LangManager.Instance.GetMessage(i++);
                }
            }
            lblFaceServerIPA.Content = LangManager.Instance.GetMessage(20013038);
            lblFaceServerPort.Content = LangManager.Instance.GetMessage(10013002);
            lblFaceServerSslSel.Content = LangManager.Instance.GetMessage(20013049);

            btnAdd.Content = LangManager.Instance.GetMessage(10012001);
            btnClose.Content = LangManager.Instance.GetMessage(10012019);
            btnAddClose.Content = LangManager.Instance.GetMessage(10012020);

            lblVIRule.Content = LangManager.Instance.GetMessage(20016001);
            btnGetVIRuleInfo.Content = LangManager.Instance.GetMessage(20016002);
            _VIRuleNoSelect = LangManager.Instance.GetMessage(20016003);
            lblVIUser.Content = LangManager.Instance.GetMessage(20016004);
            lblVIPassword.Content = LangManager.Instance.GetMessage(20016005);

            lblMaskDetect.Content = LangManager.Instance.GetMessage(20013052);         // マスク評価
            {
                // Mask items receive ids counting down from 20013058: the first item gets
                // 20013058, the second 20013057, and so on. This order matches MASK_INDEX_INFO,
                // where the first index stands for the highest level.
                int i = 20013058;
                foreach (ComboBoxItem item in CbxMaskDetect.Items)
                {
                    item.Content = LangManager.Instance.GetMessage(i--);
                }
            }

            //
            //
            //
            btnMacInput.Visibility = Visibility.Hidden; // START コードではボタン操作による対象機器の特定を行わない仕様とする

            //
            //
            //
            CameraSetOnlyButtonCheck();

            //
            // GUID表示制御
            //
            Boolean bAsmOn = Properties.Settings.Default.CAMERA_TYPE_ASM;
            // Two application settings decide which GUID-type radio buttons are shown and enabled,
            // and bGenetec picks the checked one. Checking a radio button here raises its Checked
            // handler, which fills GUID segments 2, 4 and 6. When both settings are off, no branch
            // runs and no type button is checked.
            Boolean bGenOn = Properties.Settings.Default.CAMERA_TYPE_GENETEC;

            bGuidGen = bGenetec;

            if ((bAsmOn == true) && (bGenOn == true))
            {
                rBtnASM200.Visibility = Visibility.Visible;
                rBtnASM200.IsEnabled = true;
                rBtnASC970.IsEnabled = true;
                rBtnGenetec.Visibility = Visibility.Visible;
                rBtnGenetec.IsEnabled = true;

                // 
                // 利用状態
                // 
                if (bGuidGen == false)
                {
                    rBtnASM200.IsChecked = true;
                }
                else
                {
                    rBtnGenetec.IsChecked = true;
                }
            }
            else if ((bAsmOn == false) && (bGenOn == true))
            {
                // 
                // 利用状態
                // 
                if (bGuidGen == false)
                {
                    rBtnASM200.Visibility = Visibility.Visible;
                    rBtnASM200.IsEnabled = false;
                    rBtnASC970.IsEnabled = false;
                    rBtnGenetec.Visibility = Visibility.Visible;
                    rBtnGenetec.IsEnabled = true;

                    rBtnASM200.IsChecked = true;
                }
                else
                {
                    rBtnASM200.Visibility = Visibility.Hidden;
                    rBtnASM200.IsEnabled = false;
                    rBtnASC970.IsEnabled = false;
                    rBtnGenetec.Visibility = Visibility.Hidden;
                    rBtnGenetec.IsEnabled = false;

                    rBtnGenetec.IsChecked = true;
                }
            }
            else if ((bAsmOn == true) && (bGenOn == false))
            {
                // 
                // 利用状態
                // 
                rBtnASM200.Visibility = Visibility.Visible;
                rBtnASM200.IsEnabled = true;
                rBtnASC970.IsEnabled = true;

                if (bGuidGen == false)
                {
                    rBtnGenetec.Visibility = Visibility.Hidden;
                    rBtnGenetec.IsEnabled = false;

                    rBtnASM200.IsChecked = true;
                }
                else
                {
                    rBtnGenetec.Visibility = Visibility.Visible;
                    rBtnGenetec.IsEnabled = false;

                    rBtnGenetec.IsChecked = true;
                }
            }

            // Modes 1 and 2 load the stored camera. Any other mode opens an empty form with no
            // server preselected.
            if ((intCameraMode == CAMERA_MODE_EDIT) || (intCameraMode == 2))
            {
                btnAdd.Content = LangManager.Instance.GetMessage(10012002);
                btnAddClose.Content = LangManager.Instance.GetMessage(10012021);

                //
                // 初期表示
                //
                txtCameraIPA.Text = camIpa;
                // camMac must hold at least 12 characters; it is shown as six colon-separated
                // pairs, so 0123456789AB appears as 01:23:45:67:89:AB. A shorter value makes
                // Substring throw here, outside the try below, and the window is not built.
                tbkGetMacAddr.Text = camMac.Substring(0, 2) + ":" + camMac.Substring(2, 2) + ":" + camMac.Substring(4, 2) + ":" +
                                         camMac.Substring(6, 2) + ":" + camMac.Substring(8, 2) + ":" + camMac.Substring(10, 2);

                // A missing column or a wrong type in the row ends the rest of this block. The
                // error is only written to the console, and the controls not yet set keep their
                // defaults.
                try
                {
                    // Only the first row is read. An empty cameratbl throws here, and the catch
                    // ends the block.
                    DataRow row = cameratbl.Rows[0];

                    txtCameraPort.Text = (String)row["CamPort"];
                    txtUser.Text = (String)row["CamUser"];
                    txtPassword.Password = (String)row["CamPass"];
                    String cameraGuid = (String)row["Guid"];

                    alarm = (String)row["AlarmTerms"];

                    //  SSLフラグセット
                    String strSsl = (String)row["Ssl"];
                    // Only the text 1 turns SSL on. The end of the constructor later hides both
                    // SSL radio buttons and checks SslDisable, whatever is set here.
                    if (strSsl == "1")
                    {
                        SslEnable.IsChecked = true;
                        SslDisable.IsChecked = false;
                    }
                    else
                    {
                        SslEnable.IsChecked = false;
                        SslDisable.IsChecked = true;
                    }
                    // guidSetText splits the stored 36-character GUID across the six boxes.
                    guidSetText(cameraGuid);

                    Boolean faceDetect = (Boolean)row["FaceDet"];
                    if (faceDetect == true)
                    {
                        strFaceDetection = "1";
                        RadioEnable.IsChecked = true;
                        RadioDisable.IsChecked = false;
                    }
                    else
                    {
                        strFaceDetection = "0";
                        RadioEnable.IsChecked = false;
                        RadioDisable.IsChecked = true;
                    }
                    String faceSense = (String)row["FaceSense"];
                    // 15, 8 and 1 select the three items. Any other stored value selects the
                    // lowest item and is stored as 1.
                    CbxSense_SelectionSet(faceSense);

                    String faceServer = (String)row["FaceServer"];
                    // Rebuilds the server IP combo, preselects the stored server and copies that
                    // node's Port into txtServerPort.
                    cbxServerIPAItemPortSet(nodetbl, faceServer);

                    String superDyna = (String)row["SuperDynamic"];
                    CbxSuperDynamic_SelectionSet(superDyna);

                    String transCycle = (String)row["TransCycle"];
                    // Both branches hide the cycle combos and the thumbnail SSL controls. They
                    // differ only in which value mapping is applied to the stored TransCycle: 2 or
                    // 4 for X265 cameras, and 1, 2 or 3 for other cameras.
                    if (bX265Camera)
                    {
                        CbxTransCycle.Visibility = Visibility.Hidden;
                        CbxTransCycleXarina.Visibility = Visibility.Hidden;
                        CbxTransCycleXarina_SelectionSet(transCycle);

                        lblFaceServerSslSel.Visibility = Visibility.Hidden;
                        btnFaceSslOn.Visibility = Visibility.Hidden;
                        btnFaceSslOff.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        CbxTransCycle.Visibility = Visibility.Hidden;
                        CbxTransCycleXarina.Visibility = Visibility.Hidden;
                        CbxTransCycle_SelectionSet(transCycle);

                        lblFaceServerSslSel.Visibility = Visibility.Hidden;
                        btnFaceSslOn.Visibility = Visibility.Hidden;
                        btnFaceSslOff.Visibility = Visibility.Hidden;
                    }

                    // A negative Mask value hides the mask controls. A value from 0 to 5 selects
                    // combo index 5 minus the value, so a stored 3 selects index 2.
                    iMaskDetect = (Int32)row["Mask"];
                    if (iMaskDetect >= 0)
                    {
                        lblMaskDetect.Visibility = Visibility.Visible;
                        CbxMaskDetect.Visibility = Visibility.Visible;

                        CbxMaskDetect.SelectedIndex = CbxMaskDetectIndexConvert(iMaskDetect);
                    }
                    else
                    {
                        lblMaskDetect.Visibility = Visibility.Hidden;
                        CbxMaskDetect.Visibility = Visibility.Hidden;
                    }

                    strMailEnable = (String)row["MailEnable"];
                    strMailAddr = (String)row["MailAddr"];
                    strMailTmpPath = (String)row["MailTmpPath"];
                    strMailImgSend = (String)row["MailImgSnd"];
                    // The mail settings are kept only when the row enables them and mail alerts
                    // are available. Otherwise the fields are emptied below, so a later save does
                    // not write back the old address list.
                    if (strMailEnable == "1" && blAlarmMail == true)
                    {
                        RadioMailEnable.IsChecked = true;
                        RadioMailDisable.IsChecked = false;
                        btnAlarmMail.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RadioMailEnable.IsChecked = false;
                        RadioMailDisable.IsChecked = true;
                        btnAlarmMail.Visibility = Visibility.Hidden;

                        // A row with MailEnable 99 holds a VI rule instead of mail settings.
                        // MailAddr is split on commas into rule id, user, password and rule name,
                        // and MailImgSnd holds the terminal number. For example,
                        // 12,user,pass,Entry gives RuleID 12. A non-numeric id or terminal becomes
                        // 0.
                        if (strMailEnable == "99" && HiddenSettingsManager.VIRuleManage)
                        {
                            string[] addr = strMailAddr.Split(new char[] { ',' });
                            string ruleid = (addr.Length > 0) ? (addr[0]) : (string.Empty);
                            _VIRuleSetting.VIUser = (addr.Length > 1) ? (addr[1]) : (string.Empty);
                            _VIRuleSetting.VIPass = (addr.Length > 2) ? (addr[2]) : (string.Empty);
                            _VIRuleSetting.RuleName = (addr.Length > 3) ? (addr[3]) : (string.Empty);
                            if (!UInt32.TryParse(ruleid, out _VIRuleSetting.RuleID))
                            {
                                _VIRuleSetting.RuleID = 0;
                            }

                            if (!Int64.TryParse(strMailImgSend, out _VIRuleSetting.Terminal))
                            {
                                _VIRuleSetting.Terminal = 0;
                            }
                        }

                        // 無効時は削除
                        strMailAddr = String.Empty;
                        strMailTmpPath = String.Empty;
                        strMailImgSend = "0";
                    }

                    try
                    {
                        // StreamResolution and StreamAspect are optional. A missing column or
                        // non-numeric text leaves the stream values in camInfo unchanged.
                        string strImageSelect = (String)row["StreamResolution"];
                        string strImageRatio = (String)row["StreamAspect"];
                        camInfo.stream_resolution = Convert.ToInt16(strImageSelect);
                        camInfo.stream_aspect_ratio = Convert.ToInt16(strImageRatio);
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception ex) { Console.WriteLine("CameraAddWindow: " + ex.Message); }

            }
            else
            {
                btnAdd.Content = LangManager.Instance.GetMessage(10012001);
                btnAddClose.Content = LangManager.Instance.GetMessage(10012020);

                String allServer = String.Empty;
                cbxServerIPAItemPortSet(nodetbl, allServer);

                // The alert string 0 makes terminalMappingAll tick every terminal for a new
                // camera.
                alarm = "0";

                // メール送信設定初期化
                RadioMailEnable.IsChecked = false;
                RadioMailDisable.IsChecked = true;
                strMailAddr = "";
                strMailTmpPath = "";
                strMailImgSend = "0";
            }
            //
            // Window Data Context
            //
            this.DataContext = vm;

            //
            // list表示
            //
            terminalMappingAll(terminalTable, alarm);

            txtCameraIPA.Focus();

            //
            if (!faceEnable)
            {
                // Without face detection, the sense drops to its lowest item, the server selection
                // is cleared, the port becomes 80 and the face panel is tinted as disabled.
                faceParmDisableDisp();
            }
            // マスク評価用
            lblSsl.Visibility = Visibility.Hidden;
            // The SSL radio buttons always end hidden with SslDisable checked. InitWindow is still
            // false here, so SslDisable_Checked leaves the camera port as it is.
            SslEnable.Visibility = Visibility.Hidden;
            SslDisable.Visibility = Visibility.Hidden;
            SslEnable.IsChecked = false;
            SslDisable.IsChecked = true;
            // サムネイル配信用
            lblFaceServerSslSel.Visibility = Visibility.Hidden;
            btnFaceSslOn.Visibility = Visibility.Hidden;
            btnFaceSslOff.Visibility = Visibility.Hidden;

            // From here on, the guarded handlers react to user changes.
            InitWindow = true;

        }

        /// <summary>
        /// Called before the final message box of the add and update paths. It passes control to
        /// ViewControl.Instance.DoEvents.
        /// </summary>
        private void ServerPageReDraw()
        {
            ViewControl.Instance.DoEvents();
        }

        /// <summary>
        /// 設定情報読み出し(facepara.txt)
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool getFaceParaFromFile(string filePath)
        {

            // Reads facepara.txt as key=value lines, and a later line overrides an earlier one
            // with the same key. Any exception, including a missing file, closes the reader and
            // sets the three values to 1, 2 and 1. The result is true only when all three values
            // are non-empty after the read.
            bool retval = false;

            System.IO.StreamReader objReader = null;

            try
            {
                //StreamReader の生成
                objReader = new System.IO.StreamReader(filePath, Encoding.UTF8);

                string resData = string.Empty;

                // Peek returns -1 at the end of the stream, so the loop stops after the last line.
                // A key that never appears keeps its earlier value, which is empty on a first
                // read.
                while (objReader.Peek() >= 0)
                {
                    string readBuf = objReader.ReadLine();

                    if (readBuf != null)
                    {
                        if (readBuf.StartsWith(strFaceDetSense))
                        {
                            faceDetSense = readBuf.Substring(strFaceDetSense.Length);
                        }
                        else if (readBuf.StartsWith(strFaceAlgoId))
                        {
                            faceAlgoId = readBuf.Substring(strFaceAlgoId.Length);
                        }
                        else if (readBuf.StartsWith(strFaceThumbQuality))
                        {
                            faceThumbQuality = readBuf.Substring(strFaceThumbQuality.Length);
                        }
                    }
                }

                objReader.Close();
            }
            catch
            {
                if (objReader != null)
                {
                    objReader.Close();
                }

                //値にデフォルトをセットする。
                faceDetSense = "1";
                faceAlgoId = "2";
                faceThumbQuality = "1";
            }

            // A file that exists but lacks any of the three keys gives false, because no default
            // is applied on that path.
            if ((faceDetSense == string.Empty) || (faceAlgoId == string.Empty) || (faceThumbQuality == string.Empty))
            {

            }
            else
            {
                retval = true;
            }

            return retval;
        }

        #endregion

        #region ボタン制御

        /// <summary>
        /// <para>MACアドレス手入力ボタン押下処理</para>
        /// </summary>
        private void btnMacInput_Click(object sender, RoutedEventArgs e)
        {
            // MacInput returns the typed text in txtMacAddress, and an _inputStatus of -1 means
            // the dialog was cancelled.
            MacInput dlg = new MacInput();
            dlg.ShowDialog();

            // The text is then shown as six colon-separated pairs, which needs at least 12
            // characters.
            if (dlg._inputStatus != -1)
            {
                string inString = dlg.txtMacAddress.Text;
                tbkGetMacAddr.Text = inString.Substring(0, 2) + ":" + inString.Substring(2, 2) + ":" + inString.Substring(4, 2) + ":" +
                                        inString.Substring(6, 2) + ":" + inString.Substring(8, 2) + ":" + inString.Substring(10, 2);
            }
        }

        /// <summary>
        /// <para>接続ボタン押下処理</para>
        /// </summary>
        private void btnConnect_Click(object sender, RoutedEventArgs e)
        {
            string camIp = txtCameraIPA.Text;
            string camPort = txtCameraPort.Text;
            // An empty port becomes 80, both on screen and in the request.
            if (camPort == string.Empty)
            {
                txtCameraPort.Text = "80";
                camPort = "80";
            }
            string camUser = txtUser.Text;
            string camPassword = txtPassword.Password;

            string emsg = string.Empty;

            camInfo.ip_address = camIp;
            camInfo.port = camPort;
            camInfo.user = camUser;
            camInfo.password = camPassword;

            // The address, port and credentials are copied into camInfo and checked by
            // camInterface. On failure its message is shown and nothing is sent to the camera.
            if (cameraConnectParameterCheck( ref camInfo, ref emsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                return;
            }

            // Clears the previous connect status and camera name before the new query.
            cameraConnectStatusClear();

            string mac = string.Empty;
            string buffer = string.Empty;
            bool getS2Flag = false;
            string getS2Id = string.Empty;
            bool getX265Flag = false;

            string getCamSuperDynamic = String.Empty;
            string getHttps = String.Empty;

            // SslEnable selects https for this query. The constructor leaves SslDisable checked
            // and the SSL controls hidden.
            bool cameraQueryType__https = false;         // false=http, true=https

            System.Nullable<bool> Ssl = SslEnable.IsChecked;
            if (Ssl == true)
            {
                cameraQueryType__https = true;
            }

            // Runs on a worker thread behind the wait dialog. On failure the face area returns to
            // its disabled look and the worker's message is shown. On success mac, buffer, the S2
            // and X265 flags, the install id and the super-dynamic value are filled.
            if (cameraMacAddressGet(camIp, camPort, camUser, camPassword, ref mac, ref buffer, ref getS2Flag, ref getS2Id, ref getX265Flag, ref getCamSuperDynamic, ref getHttps, ref emsg, cameraQueryType__https) == false)
            {
                faceParmDisableDisp();

                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                return;
            }

            // Reads IMAGESELECT and IMAGERATIO from the returned text into camInfo.
            cameraSizeGet(ref camInfo, buffer);

            bS2Camera = getS2Flag;
            strS2Installid = getS2Id;
            bX265Camera = getX265Flag;
            // For a new camera, the type sets the defaults. X265 gets super dynamic On, cycle 4
            // and visible mask controls. S2 gets Off and cycle 1, and any other camera gets Off
            // and cycle 2.
            if ((intCameraMode != CAMERA_MODE_EDIT) && (intCameraMode != 2))
            {
                if (bX265Camera)
                {
                    CbxSuperDynamic.SelectedIndex = SD_NORMAL;
                    strCamSuperDynamic = "On";

                    CbxTransCycle.Visibility = Visibility.Hidden;
                    CbxTransCycleXarina.Visibility = Visibility.Hidden;
                    CbxTransCycleXarina.SelectedIndex = TRANS_X_2_2;
                    strFaceTransCycle = "4";

                    btnFaceSslOn.Visibility = Visibility.Hidden;
                    btnFaceSslOff.Visibility = Visibility.Hidden;
                    lblFaceServerSslSel.Visibility = Visibility.Hidden;

                    lblMaskDetect.Visibility = Visibility.Visible;
                    CbxMaskDetect.Visibility = Visibility.Visible;
                }
                else if (bS2Camera)
                {
                    CbxSuperDynamic.SelectedIndex = SD_OFF;
                    strCamSuperDynamic = "Off";

                    CbxTransCycle.Visibility = Visibility.Hidden;
                    CbxTransCycle.SelectedIndex = TRANS_3_2;
                    strFaceTransCycle = "1";
                    CbxTransCycleXarina.Visibility = Visibility.Hidden;

                    btnFaceSslOn.Visibility = Visibility.Hidden;
                    btnFaceSslOff.Visibility = Visibility.Hidden;
                    lblFaceServerSslSel.Visibility = Visibility.Hidden;

                    lblMaskDetect.Visibility = Visibility.Hidden;
                    CbxMaskDetect.Visibility = Visibility.Hidden;
                }
                else
                {
                    CbxSuperDynamic.SelectedIndex = SD_OFF;
                    strCamSuperDynamic = "Off";

                    CbxTransCycle.Visibility = Visibility.Hidden;
                    CbxTransCycle.SelectedIndex = TRANS_3_2;
                    strFaceTransCycle = "2";
                    CbxTransCycleXarina.Visibility = Visibility.Hidden;

                    btnFaceSslOn.Visibility = Visibility.Hidden;
                    btnFaceSslOff.Visibility = Visibility.Hidden;
                    lblFaceServerSslSel.Visibility = Visibility.Hidden;

                    lblMaskDetect.Visibility = Visibility.Hidden;
                    CbxMaskDetect.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                // When editing, only the camera's own super-dynamic value is translated: 0 becomes
                // Off, 1 becomes On and anything else becomes empty. faceParmGet applies it to the
                // combo.
                switch (getCamSuperDynamic)
                {
                    case "0":
                        strCamSuperDynamic = "Off";
                        break;

                    case "1":
                        strCamSuperDynamic = "On";
                        break;

                    default:
                        strCamSuperDynamic = "";
                        break;
                }
            }

            // The install id read from the camera replaces the constructor's id on the shared
            // Protocol instance before the face settings are shown.
            CydeRio.Utilities.ProtocolUnit.Protocol.Instance.strInstallId = getS2Id;
            // faceParmGet takes its values from facedata.txt through faceParmSaveAreaSet. It turns
            // the face area active or inactive from what that file holds.
            faceParmGet(buffer);

            // The first 12 characters of mac are shown as six colon-separated pairs, the form that
            // cameraAddressCheck and the DB methods expect.
            tbkGetMacAddr.Text = mac.Substring(0, 2) + ":" + mac.Substring(2, 2) + ":" + mac.Substring(4, 2) + ":" +
                                        mac.Substring(6, 2) + ":" + mac.Substring(8, 2) + ":" + mac.Substring(10, 2);

            string done = LangManager.Instance.GetMessage(10020007);
            cameraConnectStatusSet(done);
        }

        /// <summary>
        /// <para>両顔検知機能ＮＧ</para>
        /// </summary>
        private void faceParmDisableDisp()
        {
            // Resets the face settings to their defaults: lowest sense, no server and port 80. The
            // panel is then tinted as disabled.
            CbxSense.SelectedIndex = SENSE_LOW;
            CbxServerIPA.SelectedIndex = -1;
            txtServerPort.Text = "80";

            faceParmDisable();

        }
        /// <summary>
        /// <para>ＵＲＬ参照ボタン押下処理</para>
        /// </summary>
        private void btnCameraURL_Click(object sender, RoutedEventArgs e)
        {
            string dlgUrl;
            if (txtCameraIPA.Text == string.Empty)
            {
                string err = LangManager.Instance.GetMessage(20023001);
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(err, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }
            dlgUrl = HTTP_URL + txtCameraIPA.Text;
            if (txtCameraPort.Text != string.Empty)
            {
                // ポート番号にコロンを付与
                dlgUrl = dlgUrl + ":" + txtCameraPort.Text;
            }

            // S2 and X265 cameras open the second admin page; every other camera opens the first.
            if (bS2Camera == true || bX265Camera == true)
            {
                dlgUrl = dlgUrl + PSS_S2_FACETHUMB_URL;
            }
            else
            {
                dlgUrl = dlgUrl + PSS_FACETHUMB_URL;
            }

            //ブラウザ起動ブラウザの設定はコントロールパネルの
            //インターネットオプションの設定が反映される
            ProcessControl.Instance.WebProcessStart(dlgUrl);
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + string.Format(" URL: ") + dlgUrl);
        }

        /// <summary>
        /// <para>カメラ設定のみボタン押下処理</para>
        /// </summary>
        private void btnCameraSetOnly_Click(object sender, RoutedEventArgs e)
        {
            // Pushes the face and super-dynamic settings to the camera without touching the
            // database. cameraParmCheckWithoutRegist skips the GUID and licence checks.
            cameraConnectStatusClear();

            if (cameraParmCheckWithoutRegist() == false)
            {
                return;
            }

            string camIp = txtCameraIPA.Text;
            string camPort = txtCameraPort.Text;
            string camUser = txtUser.Text;
            string camPassword = txtPassword.Password;

            // The result is 0, 1 or an empty string, depending on the selected index.
            string camSuperDynamic = CbxSuperDynamic_SelectionGet();
            //
            bool reqHttps = false;
            System.Nullable<bool> Ssl = SslEnable.IsChecked;
            if (Ssl == true)
            {
                reqHttps = true;
            }
            //
            if (cameraFaceSetByCGI(camIp, camPort, camUser, camPassword, camSuperDynamic, reqHttps) == false)
            {
                return;
            }

            string done = LangManager.Instance.GetMessage(10020012);
            cameraConnectStatusSet(done);

            string msg;
            string title;

            msg = LangManager.Instance.GetMessage(10020001);
            title = LangManager.Instance.GetMessage(10011001);
            MessageBox.Show(msg, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        /// <summary>
        /// <para>登録して閉じるボタン押下処理</para>
        /// </summary>
        private void btnAddClose_Click(object sender, RoutedEventArgs e)
        {
            // The window closes only when the save succeeded. _cameraAddStatus becomes 0 whether
            // or not it did.
            Boolean ret = btnAdd_Click_Sub(sender, e);

            _cameraAddStatus = CAMERA_MODE_ADD;

            if (ret)
            {
                this.Close();
            }
        }

        /// <summary>
        /// <para>登　録ボタン押下処理</para>
        /// </summary>
        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            // Uses the same save path as btnAddClose_Click but keeps the window open. After a
            // successful add, the form is cleared for the next camera.
            Boolean ret = btnAdd_Click_Sub(sender, e);

            _cameraAddStatus = CAMERA_MODE_ADD;
        }
        private Boolean btnAdd_Click_Sub(object sender, RoutedEventArgs e)
        {
            Boolean result;

            // Only mode 0 inserts. Every other mode, including 1 and 2, updates the record
            // identified by cameraInfoId.
            if (intCameraMode == CAMERA_MODE_ADD)
            {
                result = cameraAddSub(sender, e);
            }
            else
            {
                result = cameraUpdateSub(sender, e);
            }

            return result;
        }
        #region カメラ追加／変更

        /// <summary>
        /// パラメータチェック
        /// </summary>
        /// <param name="passCid">除外カメラ</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>OK/NG</returns>
        private bool cameraAddressCheck(Int64 passCid, ref string emsg)
        {
            bool retval = false;

            string camIp = txtCameraIPA.Text;
            string mac = tbkGetMacAddr.Text;

            // The MAC must pass the colon-format check first. The pairs taken at positions 0, 3,
            // 6, 9, 12 and 15 assume the shape 01:23:45:67:89:AB, which becomes 0123456789AB.
            if (Utility.Instance.macAddressCheck(mac, ":", false) == false)
            {
                // MACアドレスチェックNG
                emsg = LangManager.Instance.GetMessage(10022004);        // Ｍａｃアドレス
                return retval;
            }

            // MACアドレスチェック
            string camMac = mac.Substring(0, 2) + mac.Substring(3, 2) + mac.Substring(6, 2) + mac.Substring(9, 2) +
                           mac.Substring(12, 2) + mac.Substring(15, 2);

            // Every stored camera is compared. An IP match, tested with ipV4AddressSameCheck, or a
            // MAC match fails unless the row's CamInfoId equals passCid. Adding passes -1, so any
            // match fails; updating passes the edited camera's id, so its own row is skipped.
            foreach (DataRow row in cameraAllTable.Rows)
            {
                Int64 cid = (Int64)row["CamInfoId"];
                string cameraIPA = (String)row["CamIpa"];
                string cameraMac = (String)row["Mac"];

                if (Utility.Instance.ipV4AddressSameCheck(cameraIPA, camIp))
                {
                    // カメラＩＰＡ重複
                    if (passCid != cid)
                    {
                        emsg = LangManager.Instance.GetMessage(20023023);
                        return retval;
                    }
                }

                // The MAC is compared as plain text after the colons are removed. The IP test runs
                // first, so a row that matches on both reports the IP message.
                if (cameraMac == camMac)
                {
                    // カメラＭＡＣ重複
                    if (passCid != cid)
                    {
                        emsg = LangManager.Instance.GetMessage(20023006);
                        return retval;
                    }
                }
            }

            retval = true;
            return retval;

        }

        /// <summary>
        /// パラメータチェック
        /// </summary>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>OK/NG</returns>
        private bool cameraPortCheck(ref string emsg)
        {
            bool retval = false;

            string camPort = txtCameraPort.Text;

            // portNoCheck with false as its second argument decides whether the camera port is
            // valid. The result is reported through emsg.
            if (Utility.Instance.portNoCheck(camPort, false) == false)
            {
                // ポートナンバーチェックエラー
                emsg = LangManager.Instance.GetMessage(20023023);
                return retval;
            }

            retval = true;
            return retval;

        }

        /// <summary>
        /// パラメータチェック
        /// </summary>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>OK/NG</returns>
        private bool serverPortCheck(ref string emsg)
        {
            bool retval = false;

            string serverPort = txtServerPort.Text;

            // Checks the thumbnail server port in txtServerPort. The check runs even when face
            // detection is off.
            if (Utility.Instance.portNoCheck(serverPort, false) == false)
            {
                // ポートナンバーチェックエラー
                emsg = LangManager.Instance.GetMessage(20023023);
                return retval;
            }

            retval = true;
            return retval;

        }

        /// <summary>
        /// パラメータチェック
        /// </summary>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>OK/NG</returns>
        private bool guidCheck(ref string emsg)
        {
            bool retval = false;

            // Each segment is passed through a character filter and must come back unchanged.
            // Segments 1, 4 and 6 use charCheck16Low, and segments 2, 3 and 5 use charCheck16.
            // Lengths are checked elsewhere, for segments 1, 2 and 6 only.
            String str1 = Utility.Instance.charCheck16Low(txtGuid1.Text);
            if (txtGuid1.Text != str1)
            {
                // Guidチェックエラー
                emsg = LangManager.Instance.GetMessage(20023023);
                return retval;
            }

            str1 = Utility.Instance.charCheck16(txtGuid2.Text);
            if (txtGuid2.Text != str1)
            {
                // Guidチェックエラー
                emsg = LangManager.Instance.GetMessage(20023023);
                return retval;
            }

            str1 = Utility.Instance.charCheck16(txtGuid3.Text);
            if (txtGuid3.Text != str1)
            {
                // Guidチェックエラー
                emsg = LangManager.Instance.GetMessage(20023023);
                return retval;
            }

            str1 = Utility.Instance.charCheck16Low(txtGuid4.Text);
            if (txtGuid4.Text != str1)
            {
                // Guidチェックエラー
                emsg = LangManager.Instance.GetMessage(20023023);
                return retval;
            }

            str1 = Utility.Instance.charCheck16(txtGuid5.Text);
            if (txtGuid5.Text != str1)
            {
                // Guidチェックエラー
                emsg = LangManager.Instance.GetMessage(20023023);
                return retval;
            }

            str1 = Utility.Instance.charCheck16Low(txtGuid6.Text);
            if (txtGuid6.Text != str1)
            {
                // Guidチェックエラー
                emsg = LangManager.Instance.GetMessage(20023023);
                return retval;
            }
            retval = true;
            return retval;
        }

        /// <summary>
        /// 通知メールアドレスチェック
        /// </summary>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>OK/NG</returns>
        private bool sndMailAddressCheck(ref string emsg)
        {
            bool retval = false;

            // Without mail alerts the address list is not checked.
            if (blAlarmMail == false)
            {
                retval = true;
                return retval;
            }

            // The raw length is tested before trimming, so a list of 513 characters fails even if
            // most of them are spaces.
            if (strMailAddr.Length > ALARM_MAIL_ADDR_SIZE)
            {
                emsg = LangManager.Instance.GetMessage(10022013);
                return retval;
            }

            // 前後の空白と;
            string strAddress = strMailAddr.Trim(new char[] {' '});
            // Spaces are trimmed first and semicolons second, so a list that starts with a space
            // and ends with a semicolon and a space loses all three. A list made only of spaces
            // and semicolons counts as valid.
            strAddress = strAddress.Trim(new char[] {';'});
            if (strAddress.Length == 0)
            {
                return true;
            }

            // 分解
            string[] sary = strAddress.Split(new Char[] {';'});
            // Split keeps empty entries. A list with two semicolons in a row therefore has an
            // empty entry, which fails the @ test with its own 1-based position.
            if (sary.Length > ALARM_MAIL_ADDR_MAX)
            {
                emsg = LangManager.Instance.GetMessage(10022010);
                return retval;
            }
            //
            for (int iCnt = 0; iCnt < sary.Length; iCnt++)
            {
                // 空白除く
                strAddress = sary[iCnt].Trim(new Char[] {' '});
                // 長さチェック
                if (strAddress.Length > ALARM_MAIL_ADDR_LENGTH_MAX)
                {
                    emsg = LangManager.Instance.GetMessage(10022011) + " (" + (iCnt + 1).ToString() + ")";
                    return retval;
                }
                // 書式判定
                int idx = strAddress.IndexOf("@");
                // The first @ must exist and have at least one character on each side. An entry
                // starting with @ gives index 0, and one ending with @ gives length - 1; both
                // fail. The message carries the 1-based number of the entry.
                if (idx == -1 || idx == 0 || idx >= (strAddress.Length - 1))
                {
                    emsg = LangManager.Instance.GetMessage(10022012) + " (" + (iCnt + 1).ToString() + ")";
                    return retval;
                }
            }
            retval = true;
            return retval;

        }

        /// <summary>
        /// Terminalの登録数チェック
        /// </summary>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>OK/NG</returns>
        private bool termSelCntCheck(ref string emsg)
        {
            bool retval = true;

            int sel_cnt = 0;

            // Counts ticked rows and stops at the 17th, so 16 ticked terminals pass. The callers
            // skip this check when chkAllSel is ticked.
            for (int i = 0 ; i < TerminalMapping.Count ; i++)
            {
                if(TerminalMapping[i].selState)
                {
                    sel_cnt++;

                    if (sel_cnt > ALARM_TERM_MAX)
                    {
                        retval = false;
                        emsg = LangManager.Instance.GetMessage(10022014);
                        break;
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// <para>登録処理</para>
        /// </summary>
        private Boolean cameraAddSub(object sender, RoutedEventArgs e)
        {
            Boolean retval = false;

            string emsg = string.Empty;

            // The validations run in a fixed order: addresses, camera port, server port, GUID
            // characters, mail list and ticked-terminal count. The first failing check shows its
            // message and returns false. Nothing is sent to the camera or saved before all of them
            // pass.
            Boolean Ssl = false;
            System.Nullable<bool> reqSsl = SslEnable.IsChecked;
            if (reqSsl == true)
            {
                Ssl = true;
            }

            if (cameraAddressCheck(-1, ref emsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            if (cameraPortCheck(ref emsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            if (serverPortCheck(ref emsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            if (guidCheck(ref emsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            if (sndMailAddressCheck(ref emsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            if ((chkAllSel.IsChecked == false) && (termSelCntCheck(ref emsg) == false))
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            // With camera setting ticked and face detection on, the selected matching server must
            // be a valid IPv4 address. Otherwise this method returns false without a message of
            // its own.
            if (cameraSetCheck())
            {
                if (RadioEnable.IsChecked == true)
                {
                    if (Utility.Instance.ipV4AddressCheck(cbxServerIPAItemGet()) == false)
                    {
                        return retval;
                    }
                }
                cameraConnectStatusClear();

                string camIp = txtCameraIPA.Text;
                string camPort = txtCameraPort.Text;
                string camUser = txtUser.Text;
                string camPassword = txtPassword.Password;
                string camSuperDynamic = CbxSuperDynamic_SelectionGet();

                // With bActivate true, the settings are pushed to the camera first. The record is
                // then saved whether or not the camera accepted them, since a rejection has
                // already shown its own message.
                if (bActivate)
                {
                    if (cameraParmCheck() == false)
                    {
                        return retval;
                    }

                    if (cameraFaceSetByCGI(camIp, camPort, camUser, camPassword, camSuperDynamic, Ssl) == false)
                    {
                        // cameraFaceSetByCGI clears bActivate when the camera returns nothing. In
                        // that case the not-applicable notice appears, btnCameraSetOnly is
                        // disabled and the server selection is cleared.
                        if (bActivate == false)
                        {
                            faceActivate(false);
                        }
                    }
                    else
                    {
                        String done = LangManager.Instance.GetMessage(10020012);
                        cameraConnectStatusSet(done);
                    }
                    emsg = string.Empty;
                    // The insert must come first, because the node link needs the id it produces
                    // and the area link uses the GUID it stores. A failed insert shows its message
                    // and skips both links.
                    if (cameraRegistToDB(ref emsg) == true)
                    {
                        cameraAssignToDB();
                        cameraAreaAssignToDB();
                    }
                    else
                    {
                        ServerPageReDraw();
                        string err = LangManager.Instance.GetMessage(10011003);
                        MessageBox.Show(emsg, err, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return retval;
                    }

                }
                else
                {
                    if (cameraParmCheck() == false)
                    {
                        return retval;
                    }

                    emsg = string.Empty;
                    if (cameraRegistToDB(ref emsg) == true)
                    {
                        cameraAssignToDB();
                        cameraAreaAssignToDB();
                    }
                    else
                    {
                        ServerPageReDraw();
                        string err = LangManager.Instance.GetMessage(10011003);
                        MessageBox.Show(emsg, err, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return retval;
                    }
                }
            }
            else
            {
                // With camera setting unticked, nothing is sent to the camera. The database host
                // must be known, and this path shows a combined message when it is empty.
                if (cameraParmCheck() == false)
                {
                    return retval;
                }

                if (strBrIpAddress == string.Empty)
                {
                    string err1 = LangManager.Instance.GetMessage(20023011);
                    string err2 = LangManager.Instance.GetMessage(20023018);
                    string title = LangManager.Instance.GetMessage(10011003);
                    MessageBox.Show(err1 + System.Environment.NewLine + err2, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return retval;
                }
                emsg = string.Empty;
                if (cameraRegistToDB(ref emsg) == true)
                {
                    cameraAssignToDB();
                    cameraAreaAssignToDB();
                }
                else
                {
                    ServerPageReDraw();
                    string err = LangManager.Instance.GetMessage(10011003);
                    MessageBox.Show(emsg, err, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return retval;
                }
            }

            // On success the message is shown and the inputs are cleared for the next camera.
            // bActivate is restored before the second faceParmInit call, so the register state and
            // the default sense come back.
            retval = true;

            ServerPageReDraw();

            string msg = LangManager.Instance.GetMessage(10020002);
            string title2 = LangManager.Instance.GetMessage(10011001);
            MessageBox.Show(msg, title2, MessageBoxButton.OK, MessageBoxImage.Asterisk);

            cameraInformationInit();

            bActivate = true;
            faceParmInit();

            return retval;
        }

        /// <summary>
        /// <para>更新処理</para>
        /// </summary>
        private Boolean cameraUpdateSub(object sender, RoutedEventArgs e)
        {
            Boolean retval = false;

            string emsg = string.Empty;

            Boolean Ssl = false;
            System.Nullable<bool> reqSsl = SslEnable.IsChecked;
            if (reqSsl == true)
            {
                Ssl = true;
            }

            // Follows the same sequence as cameraAddSub, with four differences. The duplicate
            // check skips this camera's own row, and the record is updated rather than inserted.
            // Only the node link is refreshed, and the form is kept after success.
            if (cameraAddressCheck(cameraInfoId, ref emsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            if (cameraPortCheck(ref emsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            if (serverPortCheck(ref emsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }
            
            if (guidCheck(ref emsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            if (sndMailAddressCheck(ref emsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            if ((chkAllSel.IsChecked == false) && (termSelCntCheck(ref emsg) == false))
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            if (cameraSetCheck())
            {
                if (RadioEnable.IsChecked == true)
                {
                    if (Utility.Instance.ipV4AddressCheck(cbxServerIPAItemGet()) == false)
                    {
                        return retval;
                    }
                }

                cameraConnectStatusClear();

                string camIp = txtCameraIPA.Text;
                string camPort = txtCameraPort.Text;
                string camUser = txtUser.Text;
                string camPassword = txtPassword.Password;
                string camSuperDynamic = CbxSuperDynamic_SelectionGet();

                if (bActivate)
                {
                    if (cameraParmCheck() == false)
                    {
                        return retval;
                    }

                    if (cameraFaceSetByCGI(camIp, camPort, camUser, camPassword, camSuperDynamic, Ssl) == false)
                    {
                        if (bActivate == false)
                        {
                            faceActivate(false);
                        }
                    }
                    else
                    {
                        cameraConnectStatusSet(Properties.Resources.msg4016);
                    }
                    emsg = string.Empty;
                    if (cameraRegistUpdateToDB(ref emsg) == true)
                    {
                        // cameraAssignUpdateToDB moves the node link only when the matching server
                        // differs from the one the window opened with.
                        cameraAssignUpdateToDB();
                    }
                    else
                    {
                        ServerPageReDraw();
                        string err = LangManager.Instance.GetMessage(10011003);
                        MessageBox.Show(emsg, err, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return retval;
                    }
                }
                else
                {
                    if (cameraParmCheck() == false)
                    {
                        return retval;
                    }

                    emsg = string.Empty;
                    if (cameraRegistUpdateToDB(ref emsg) == true)
                    {
                        cameraAssignUpdateToDB();
                    }
                    else
                    {
                        ServerPageReDraw();
                        string err = LangManager.Instance.GetMessage(10011003);
                        MessageBox.Show(emsg, err, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return retval;
                    }
                }
            }
            else
            {
                if (cameraParmCheck() == false)
                {
                    return retval;
                }

                if (strBrIpAddress == string.Empty)
                {
                    string err1 = LangManager.Instance.GetMessage(20023011);
                    string err2 = LangManager.Instance.GetMessage(20023018);
                    string title = LangManager.Instance.GetMessage(10011003);
                    MessageBox.Show(err1 + System.Environment.NewLine + err2, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return retval;
                }
                emsg = string.Empty;
                if (cameraRegistUpdateToDB(ref emsg) == true)
                {
                    cameraAssignUpdateToDB();
                }
                else
                {
                    ServerPageReDraw();
                    string err = LangManager.Instance.GetMessage(10011003);
                    MessageBox.Show(emsg, err, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return retval;
                }
            }

            retval = true;
            // Restores bActivate so the next save pushes settings to the camera again.
            bActivate = true;

            ServerPageReDraw();

            string msg = LangManager.Instance.GetMessage(10020004);
            string title2 = LangManager.Instance.GetMessage(10011001);
            MessageBox.Show(msg, title2, MessageBoxButton.OK, MessageBoxImage.Asterisk);

            return retval;

        }

        /// <summary>
        /// <para>閉じるボタン押下処理</para>
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// <para>調整ルール情報取得ボタン押下処理</para>
        /// </summary>
        private void btnGetVIRuleInfo_Click(object sender, RoutedEventArgs e)
        {
            GetVIRuleInfo();
        }

        #endregion

        #region メソッド定義
        private string quoteDelBuf(String buf)
        {
            return Utility.Instance.quoteDelBuf(buf);
        }
        /// <summary>
        /// <para>登録ボタンＯＦＦ</para>
        /// </summary>
        private void faceActivate(Boolean actv)
        {

            // true clears the notice label and false shows message 20013016. btnCameraSetOnly is
            // enabled or disabled to match.
            if (actv == true)
            {
                LblFaceActivate.Content = string.Empty;
            }
            else
            {
                LblFaceActivate.Content = LangManager.Instance.GetMessage(20013016);
            }
            btnCameraSetOnly.IsEnabled = actv;

            // The server selection is cleared in both cases whenever the combo has items, so the
            // user must pick a server again.
            if (CbxServerIPA.Items.Count > 0)
            {
                CbxServerIPA.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// <para>格納領域初期化</para>
        /// </summary>
        private void faceParmSaveAreaInit()
        {
            // Empties the values that faceParmSaveAreaSet fills, so a key missing from the next
            // read shows as empty.
            strFaceDetectionSv = "";
            strFaceServIPSv = "";
            strFaceServPortSv = "";
            strFaceThumbServiceSv = "";
            strFaceAlgoIdSv = "";
            strFaceBaseDetSv = "";
            strFaceSenseSv = "";
        }

        /// <summary>
        /// <para>情報格納情報設定</para>
        /// </summary>
        /// <returns></returns>
        private void faceParmSaveAreaSet()
        {
            faceParmSaveAreaInit();

            System.IO.StreamReader objReader = null;

            try
            {
                //StreamReader の生成
                int mask_detect = -1;
                // These defaults give an iMaskDetect of -1 when the file has no THUMB_MASK line.
                int mask_detlvl = 0;
                // Reads facedata.txt as UTF-8, and a later line with the same prefix overwrites an
                // earlier one.
                objReader = new System.IO.StreamReader(FACE_DATA_FILE_PATH + FACE_DATA_FILE_NAME, Encoding.UTF8);

                while (objReader.Peek() >= 0)
                {
                    string readBuf = objReader.ReadLine();

                    if (readBuf != null)
                    {
                        if (readBuf.StartsWith(FACEPARAM_FACEDETECT))
                        {
                            strFaceBaseDetSv = quoteDelBuf(readBuf.Substring(FACEPARAM_FACEDETECT.Length));
                        }
                        else if (readBuf.StartsWith(FACEPARAM_FACEDETECTSENSE))
                        {
                            strFaceSenseSv = quoteDelBuf(readBuf.Substring(FACEPARAM_FACEDETECTSENSE.Length));
                        }
                        else if (readBuf.StartsWith(FACEPARAM_THUMB))
                        {
                            strFaceDetectionSv = quoteDelBuf(readBuf.Substring(FACEPARAM_THUMB.Length));
                        }
                        else if (readBuf.StartsWith(FACEPARAM_THUMB_ADDR))
                        {
                            strFaceServIPSv = quoteDelBuf(readBuf.Substring(FACEPARAM_THUMB_ADDR.Length));
                        }
                        else if (readBuf.StartsWith(FACEPARAM_THUMB_PORT))
                        {
                            strFaceServPortSv = quoteDelBuf(readBuf.Substring(FACEPARAM_THUMB_PORT.Length));
                        }
                        else if (readBuf.StartsWith(FACEPARAM_THUMB_SERVICE))
                        {
                            strFaceThumbServiceSv = quoteDelBuf(readBuf.Substring(FACEPARAM_THUMB_SERVICE.Length));
                        }
                        else if (readBuf.StartsWith(FACEPARAM_THUMB_ALGO))
                        {
                            strFaceAlgoIdSv = quoteDelBuf(readBuf.Substring(FACEPARAM_THUMB_ALGO.Length));
                        }
                        else if (readBuf.StartsWith(FACEPARAM_THUMB_CYCLE))
                        {
                            strFaceTransCycle = quoteDelBuf(readBuf.Substring(FACEPARAM_THUMB_CYCLE.Length));
                        }
                        else if (readBuf.StartsWith(FACEPARAM_MASK_DETECT))
                        {
                            mask_detect = MASK_DETLVL_OFF;
                            string buf = quoteDelBuf(readBuf.Substring(FACEPARAM_MASK_DETECT.Length));
                            if (buf == "1")
                            {
                                mask_detect = MASK_DETLVL_LOW;
                            }
                        }
                        else if (readBuf.StartsWith(FACEPARAM_MASK_DETLVL))
                        {
                            string buf = quoteDelBuf(readBuf.Substring(FACEPARAM_MASK_DETLVL.Length));
                            // int.Parse throws on a non-numeric level. The catch below then logs
                            // the error, and iMaskDetect keeps its earlier value because the
                            // switch is never reached.
                            mask_detlvl = int.Parse(buf);
                        }
                    }
                }

                // THUMB_MASK 1 with level n gives n + 1, so levels 0 to 4 become 1 to 5.
                // THUMB_MASK with any other value gives 0. No THUMB_MASK line gives -1, which
                // hides the mask controls.
                switch (mask_detect)
                {
                    case MASK_DETLVL_LOW:
                        iMaskDetect = mask_detlvl + 1;
                        break;

                    case MASK_DETLVL_OFF:
                        iMaskDetect = MASK_DETLVL_OFF;
                        break;

                    default:
                        iMaskDetect = -1;
                        break;
                }


                // Logs the values read, for console diagnostics.
                Console.WriteLine("FaceDet[" + strFaceBaseDetSv +
                              "]FaceSense[" + strFaceSenseSv +
                              "] Thumb[" + strFaceDetectionSv +
                              "] ThumbIP[" + strFaceServIPSv +
                              "] ThumbPort[" + strFaceServPortSv +
                              "] ThumbService[" + strFaceThumbServiceSv +
                              "] ThumbAlgo[" + strFaceAlgoIdSv +
                              "] ThumbCycle[" + strFaceTransCycle +
                              "] ThumbMask[" + iMaskDetect.ToString() +
                              "] ");
            }
            catch (Exception ex)
            {
                Console.WriteLine("faceParmGet:" + ex.Message);
            }
            finally
            {
                // The reader is closed whether the read succeeded or failed.
                if(objReader != null)
                    objReader.Close();
            }
        }

        /// <summary>
        /// <para>画面初期化</para>
        /// </summary>
        /// 
        private void faceParmInit()
        {
            // 登録ボタンON
            if (bActivate)
            {
                // With bActivate true, the notice is cleared and the sense returns to its lowest
                // item, value 1. Otherwise the not-applicable notice is shown.
                faceActivate(true);

                CbxSense_SelectionSet("1");
            }
            else
            {
                // 登録ボタンOFF
                faceActivate(false);
            }
            // Both paths clear the connect status and tint the face panel as disabled.
            cameraConnectStatusClear();
            faceParmDisable();
        }

        /// <summary>
        /// <para>利用する／しないラジオボタンの制御</para>
        /// </summary>
        private void faceParmAreaEnable(Boolean status)
        {
        }

        /// <summary>
        /// <para>両顔無効化</para>
        /// </summary>
        private void faceParmDisable()
        {
            faceParmAreaEnable(false);
            // A dark red background marks the face area as inactive; faceParmEnable restores the
            // dark grey one.
            brdFaceParm.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 85, 00, 00));
        }

        /// <summary>
        /// <para>両顔有効化</para>
        /// </summary>
        private void faceParmEnable()
        {
            faceParmAreaEnable(true);
            // A dark grey background marks the face area as active, matching CameraSettingEnable.
            brdFaceParm.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 56, 55, 55));
        }

        /// <summary>
        /// <para>顔検知パラメータ取得・表示</para>
        /// </summary>
        private void faceParmGet(string resData)
        {
            // Tints the panel as active, then reloads the saved values from facedata.txt.
            faceParmEnable();

            faceParmSaveAreaSet();

            // With no THUMB line, bActivate is cleared, faceParmInit shows the not-applicable
            // state and only the super-dynamic choice is applied.
            if (strFaceDetectionSv == string.Empty)
            {
                bActivate = false;
                faceParmInit();

                CbxSuperDynamic_SelectionSet(strCamSuperDynamic);
            }
            else
            {

                // Both branches hide the same cycle and SSL controls.
                if (bX265Camera == true)
                {
                    CbxTransCycle.Visibility = Visibility.Hidden;
                    CbxTransCycleXarina.Visibility = Visibility.Hidden;

                    rbtnBsSslOn.Visibility = Visibility.Hidden;
                    rbtnBsSslOff.Visibility = Visibility.Hidden;
                    lblFaceServerSslSel.Visibility = Visibility.Hidden;

                    btnFaceSslOn.Visibility = Visibility.Hidden;
                    btnFaceSslOff.Visibility = Visibility.Hidden;
                }
                else
                {
                    CbxTransCycle.Visibility = Visibility.Hidden;
                    CbxTransCycleXarina.Visibility = Visibility.Hidden;
                    rbtnBsSslOn.Visibility = Visibility.Hidden;
                    rbtnBsSslOff.Visibility = Visibility.Hidden;
                    lblFaceServerSslSel.Visibility = Visibility.Hidden;

                    btnFaceSslOn.Visibility = Visibility.Hidden;
                    btnFaceSslOff.Visibility = Visibility.Hidden;
                }

                // Detection shows as on only when FACEDETECT is 1 or 2 and THUMB is 1. Every other
                // combination checks RadioDisable and sets strFaceDetection to 0.
                if (strFaceBaseDetSv == "1" || strFaceBaseDetSv == "2")
                {
                    if (strFaceDetectionSv == "1")
                    {
                        strFaceDetection = "1";
                        RadioEnable.IsChecked = true;

                        // A camera sense of 15, 8 or 1 selects the high, middle or low item. Any
                        // other value is rewritten to 1 and selects low.
                        switch (strFaceSenseSv)
                        {
                            case "15":
                                CbxSense.SelectedIndex = SENSE_HIGH;
                                break;

                            case "8":
                                CbxSense.SelectedIndex = SENSE_MIDDLE;
                                break;

                            case "1":
                                CbxSense.SelectedIndex = SENSE_LOW;
                                break;

                            default:
                                strFaceSenseSv = "1";
                                CbxSense.SelectedIndex = SENSE_LOW;
                                break;

                        }
                        strFaceSense = strFaceSenseSv;

                        // Selects the stored thumbnail server by exact text match against the
                        // combo items. An unknown address clears the selection.
                        cbxServerIPAItemSelect(strFaceServIPSv);
                        string strPortSel = "80";

                        // txtServerPort becomes 443 only when the stored port is 0 or empty and
                        // bsSsl is 1. Every other case, including a stored 8080, shows 80.
                        if (strFaceServPortSv == "0" || strFaceServPortSv == "")
                        {
                            if (bsSsl == 1)
                            {
                                strPortSel = "443";
                            }
                        }
                        txtServerPort.Text = strPortSel;

                        CbxSuperDynamic_SelectionSet(strCamSuperDynamic);
                        if (bX265Camera == true)
                        {
                            CbxTransCycleXarina_SelectionSet(strFaceTransCycle);
                        }
                        else
                        {
                            CbxTransCycle_SelectionSet(strFaceTransCycle);
                        }

                        // An iMaskDetect from 0 to 5 selects combo index 5 minus the value, and a
                        // negative value hides the mask controls.
                        if (iMaskDetect >= 0)
                        {
                            lblMaskDetect.Visibility = Visibility.Visible;
                            CbxMaskDetect.Visibility = Visibility.Visible;

                            CbxMaskDetect_Set(iMaskDetect);
                        }
                        else
                        {
                            lblMaskDetect.Visibility = Visibility.Hidden;
                            CbxMaskDetect.Visibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        strFaceDetection = "0";
                        RadioDisable.IsChecked = true;
                    }
                }
                else
                {
                    strFaceDetection = "0";
                    RadioDisable.IsChecked = true;
                }
            }
        }

        #endregion
        /// <summary>
        /// <para>画面表示初期化</para>
        /// </summary>
        private void cameraInformationInit()
        {
            // Clears the inputs after a successful add. Clearing the IP and MAC raises their
            // handlers, which empty box 6. guidSetText then sets the first five boxes to 000,
            // 00000, 0000, 0000 and 0000, and box 6 to twelve spaces.
            cameraIpaSetText(string.Empty);
            cameraPortSetText("80");
            cameraUserSetText("");
            cameraPasswordSetText("");
            cameraMacAddressSetText(string.Empty);     // MAC Address
            guidSetText("00000000-0000-0000-0000-            ");
            faceParmInit();
        }

        private void cameraIpaSetText(String value)
        {
            txtCameraIPA.Text = value;      //CameraIP address
        }

        private void cameraPortSetText(String value)
        {
            txtCameraPort.Text = value;     //Camera port number
        }

        private void cameraUserSetText(String value)
        {
            txtUser.Text = value;           //Camera user
        }

        private void cameraPasswordSetText(String value)
        {
            txtPassword.Password = value;   //Camera password
        }

        private void cameraMacAddressSetText(String value)
        {
            tbkGetMacAddr.Text = value;     // MAC Address
        }

        /// <summary>
        /// <para>Guid情報表示指定</para>
        /// </summary>
        private void guidSetText(String guid)
        {
            // An empty GUID empties all six boxes. Otherwise the text needs at least 36 characters
            // in the 8-4-4-4-12 layout, with the first group split 3 and 5.
            // 00012345-0000-0000-0000-192168001010 gives 000, 12345, 0000, 0000, 0000 and
            // 192168001010; the dashes at positions 8, 13, 18 and 23 are skipped.
            if (guid == string.Empty)
            {
                txtGuid1.Text = guid;       //GUID Guid1
                txtGuid2.Text = guid;       //GUID Guid2
                txtGuid3.Text = guid;       //GUID Guid3
                txtGuid4.Text = guid;       //GUID Guid4
                txtGuid5.Text = guid;       //GUID Guid5
                txtGuid6.Text = guid;       //GUID Guid6
            }
            else
            {
                txtGuid1.Text = guid.Substring(0, 3);//GUID Guid1
                txtGuid2.Text = guid.Substring(3, 5);//GUID Guid2
                txtGuid3.Text = guid.Substring(9, 4);//GUID Guid3
                txtGuid4.Text = guid.Substring(14, 4);//GUID Guid4
                txtGuid5.Text = guid.Substring(19, 4);//GUID Guid5
                txtGuid6.Text = guid.Substring(24, 12);//GUID Guid6
            }

        }
        private String guidGetText()
        {
            String def_guid;

            // Rejoins the boxes with dashes everywhere except between the first two, the reverse
            // of guidSetText. Full boxes give the 36-character form that cameraRegistToDB stores.
            def_guid = txtGuid1.Text + txtGuid2.Text + "-" + txtGuid3.Text + "-" + txtGuid4.Text + "-" + txtGuid5.Text + "-" + txtGuid6.Text;

            return def_guid;
        }

        /// <summary>
        /// <para>CGI制御してカメラ情報を取得する。</para>
        /// <param name="camUser"></param>
        /// <param name="camPassword"></param>
        /// <param name="cameraIPA"></param>
        /// <param name="portNo"></param>
        /// <param name="errCode"></param>
        /// <returns string></returns>
        /// </summary>
        private String getInfoByCamera(string camUser, string camPassword, string cameraIPA, string portNo, ref string errCode, Boolean ssl = false)
        {
            string buffer = string.Empty;

            // Reads the common settings first. S2 and X265 cameras then read a second block using
            // the install id, which is placed before the first block. When the second read returns
            // nothing, the first block is kept alone.
            buffer = GetFaceDataSub(camUser, camPassword, cameraIPA, portNo, ref  errCode, ssl);

            if (buffer != "")
            {
                if (bS2Camera)
                {
                    string strP1Buf = buffer;

                    buffer = GetFaceDataS2Sub(camUser, camPassword, cameraIPA, portNo, strS2Installid, ref errCode, ssl);

                    if (buffer == "")
                    {
                        buffer = strP1Buf;
                    }
                    else
                    {
                        buffer = buffer + strP1Buf;
                    }
                }
                else if (bX265Camera)
                {
                    string strP1Buf = buffer;

                    buffer = GetFaceDataX265Sub(camUser, camPassword, cameraIPA, portNo, strS2Installid, ref errCode, ssl);

                    if (buffer == "")
                    {
                        buffer = strP1Buf;
                    }
                    else
                    {
                        buffer = buffer + strP1Buf;
                    }
                }

                // Makes sure the folder exists and overwrites facedata.txt with the combined text.
                // faceParmGet then rereads that file, so the form shows what the camera reported.
                CydeRio.Utilities.ProtocolUnit.camInterface.Instance.cameraInfoSavePathCheck(FACE_DATA_FILE_PATH);

                System.IO.StreamWriter objWriter;
                objWriter = new System.IO.StreamWriter(FACE_DATA_FILE_PATH + FACE_DATA_FILE_NAME, false);
                objWriter.WriteLine(buffer.Substring(0));
                objWriter.Close();

                faceParmGet(buffer);
            }
            else
            {
                //ファイル再取得に失敗しました。
            }

            return buffer;
        }

        Boolean uniS2CameraCheck(String buf)
        {
            return CydeRio.Utilities.ProtocolUnit.camInterface.Instance.CameraTypeCheck(buf);
        }

        String uniS2GetInstallId(String strUser, String strPassword, String strIpAddr, String strPortno, ref string strErrCode)
        {
            string retStr = string.Empty;

            retStr = GetInstallIdS2Sub(strUser, strPassword, strIpAddr, strPortno, ref strErrCode);
            //
            return retStr;
        }

        /// <summary>
        /// カメラ（顔検知設定）をセットする。
        /// </summary>
        /// <param name="cameraIPA"></param>
        /// <param name="portNo"></param>
        /// <param name="camUser"></param>
        /// <param name="camPassword"></param>
        /// <returns></returns>
        private Boolean cameraFaceSetByCGI(string cameraIPA, string portNo, string camUser, string camPassword, string megasd, bool ssl = false)
        {
            bool retval = false;
            string strFDET = "";
            string strFDETIP = "";
            string strFDETPORT = "";
            string strFDETMP = "";

            //顔検知機能
            strFDET = strFaceDetection;

            //送信ＩＰアドレス
            strFDETIP = cbxServerIPAItemGet();
            strFDETPORT = txtServerPort.Text;

            // The sense sent is the one chosen on screen. It also replaces the value loaded from
            // facepara.txt for later requests.
            String strSense = strFaceSense;

            faceDetSense = strSense;

            // With detection on, both a server address and a port are required. This check runs
            // before anything is sent to the camera.
            if (strFDET == "1")
            {
                if ((strFDETIP == "") || (strFDETPORT == ""))
                {
                    string emsg1 = LangManager.Instance.GetMessage(20023013);
                    string title = LangManager.Instance.GetMessage(10011003);

                    MessageBox.Show(emsg1, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    return retval;
                }
            }

            //
            {
                // Super dynamic is sent first and its outcome is only logged. The face request
                // below runs whatever it returned.
                SetSuperDynamicSub(camUser, camPassword, cameraIPA, portNo, megasd, ssl);
            }

            string emsg = String.Empty;
            string resp = String.Empty;

            if (bS2Camera)
            {
                // The combo value is read and then replaced: S2 cameras always receive cycle 2,
                // X265 cameras cycle 4, and other cameras cycle 2.
                strFDETMP = CbxTransCycle_SelectionGet();
                strFDETMP = "2";           //1fps固定に変更(20190125)
                resp = SetFaceDataS2Sub(camUser, camPassword, cameraIPA, portNo, strFDET, strFDETIP, strFDETPORT, faceThumbService, faceDetSense, faceAlgoId, faceThumbQuality, strFDETMP, ref emsg, ssl);
            }
            else if (bX265Camera)
            {
                strFDETMP = CbxTransCycleXarina_SelectionGet();
                strFDETMP = "4";

                // X265 requests also carry bsSsl, which is -1 until a thumbnail SSL button is
                // pressed, and the mask level from CbxMaskDetect_Get.
                int iSsl = bsSsl;
                int maskDetlvl = CbxMaskDetect_Get();

                resp = SetFaceDataSub(camUser, camPassword, cameraIPA, portNo, strFDET, strFDETIP, strFDETPORT, faceThumbService, faceDetSense, faceAlgoId, faceThumbQuality, strFDETMP, ref emsg, ssl, iSsl, maskDetlvl);
            }
            else
            {
                strFDETMP = CbxTransCycle_SelectionGet();
                strFDETMP = "2";

                resp = SetFaceDataSub(camUser, camPassword, cameraIPA, portNo, strFDET, strFDETIP, strFDETPORT, faceThumbService, faceDetSense, faceAlgoId, faceThumbQuality, strFDETMP, ref emsg, ssl);
            }
            // A non-empty response counts as success, and the settings are read back into
            // facedata.txt. An empty response shows the worker's message, or the dmsg4216 resource
            // text when there is none, and clears bActivate.
            if (resp != "")
            {
                // ファイル作りなおし
                // 設定完了後ログファイル取得
                string dummyErrorCode = string.Empty;
                resp = getInfoByCamera(camUser, camPassword, cameraIPA, portNo, ref dummyErrorCode, ssl);
            }
            else
            {
                if (emsg == string.Empty)
                {
                    emsg = Properties.Resources.dmsg4216;
                }
                string title = LangManager.Instance.GetMessage(10011003);

                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                bActivate = false;
                return retval;
            }

            retval = true;
            return retval;

        }

        /// <summary>
        /// <para>ＤＢ、カメラ入力チェック</para>
        /// </summary>
        private bool cameraParmCheck()
        {
            // The full check used before saving: required fields, GUID lengths and licence count.
            return cameraParmCheckCommon(true, true);
        }
        private bool cameraParmCheckWithoutRegist()
        {
            return cameraParmCheckCommon(true, false);
        }

        private bool cameraParmCheckCommon(Boolean bCamera, Boolean bDB)
        {
            bool retval = false;

            // An empty user, password, address or port fails with one combined message.
            string camIp = txtCameraIPA.Text;
            string camPort = txtCameraPort.Text;
            string camUser = txtUser.Text;
            string camPassword = txtPassword.Password;
            string camGuid = guidGetText();

            //DBパラメータチェック
            if ((camUser == "") ||
            (camPassword == "") ||
            (camIp == "") ||
            (camPort == ""))
            {
                string emsg1 = LangManager.Instance.GetMessage(20023011);
                string emsg2 = LangManager.Instance.GetMessage(20023012);
                string title = LangManager.Instance.GetMessage(10011003);

                MessageBox.Show(emsg1 + System.Environment.NewLine + emsg2, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);


                return retval;
            }

            // Database mode also needs GUID boxes 1, 2 and 6 at full length (3, 5 and 12
            // characters) and a free licence slot. Boxes 3 to 5 are not length-checked.
            if (bDB)
            {
                // GUID長チェック
                if ((txtGuid1.Text.Length < 3) || (txtGuid2.Text.Length < 5) || (txtGuid6.Text.Length < 12))
                {
                    // Guid入力エラー
                    string emsg1 = LangManager.Instance.GetMessage(20023010);
                    string emsg2 = LangManager.Instance.GetMessage(20023012);
                    string title = LangManager.Instance.GetMessage(10011003);

                    MessageBox.Show(emsg1 + System.Environment.NewLine + emsg2, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                    return retval;
                }
                else
                {
                    //ライセンスチェック
                    if (cameraLicenseCheck() == false)
                    {
                        //エラー表示は関数で実施
                        return retval;
                    }
                }
            }
            retval = true;
            return retval;

        }

        private void rBtnASM200_Checked(object sender, RoutedEventArgs e)
        {
            // ASM200 type: boxes 1 and 2 become read-only, segments 2 and 4 are zero-filled, and
            // box 6 is rebuilt from the camera IP.
            bGuidGen = false;

            txtGuid1.IsReadOnly = true;
            txtGuid2.IsReadOnly = true;
            txtGuid2.Text = "00000";
            txtGuid4.Text = "0000";

            cameraIpToGuid6(txtCameraIPA.Text);
        }

        private void rBtnASC970_Checked(object sender, RoutedEventArgs e)
        {
            bGuidGen = false;

            // Same as the ASM200 type, except that boxes 1 and 2 stay editable.
            txtGuid1.IsReadOnly = false;
            txtGuid2.IsReadOnly = false;
            txtGuid2.Text = "00000";
            txtGuid4.Text = "0000";

            cameraIpToGuid6(txtCameraIPA.Text);
        }

        private void rBtnGenetec_Checked(object sender, RoutedEventArgs e)
        {
            // MAC-based type: segments 2 and 4 come from the application settings, and box 6 comes
            // from the MAC shown on screen.
            bGuidGen = true;

            txtGuid1.IsReadOnly = false;
            txtGuid2.IsReadOnly = false;
            txtGuid2.Text = Properties.Settings.Default.GENETEC_GUID2;
            txtGuid4.Text = Properties.Settings.Default.GENETEC_GUID4;

            string mac = tbkGetMacAddr.Text;
            cameraMacToGuid6(mac);
        }

        private void rBtnStream_Checked(object sender, RoutedEventArgs e)
        {
            // Ignored until the constructor has finished.
            if (InitWindow == false) return;


            FaceParmHidden();
            GuidInfoVisible();
        }

        private void rBtnBestShot_Checked(object sender, RoutedEventArgs e)
        {
            if (InitWindow == false) return;

            FaceParmVisible();
            GuidInfoVisible();
        }

        #region ラジオボタン ON OFF

        private void rBtnFaceOn_Checked(object sender, RoutedEventArgs e)
        {
            strFaceDetection = "1";
        }

        private void rBtnFaceOff_Checked(object sender, RoutedEventArgs e)
        {
            strFaceDetection = "0";
        }

        #endregion


        private void cbxServerSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (cbxServerSel.SelectedIndex == -1)
            {
                return;
            }
            
            // Items have the form FM, a number, a colon and an address. The second part of the
            // split becomes strFaceMatchingIp and selects the same address in the thumbnail server
            // combo.
            String buf = cbxServerSel.SelectedItem.ToString();

            String[] dat = buf.Split(new char[] { ':' });
            //
            strFaceMatchingIp = dat[1];

            cbxServerIPAItemSelect(strFaceMatchingIp);
        }

        private void CbxSense_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 0 gives 15 and index 1 gives 8. Index 2 and any other index, including -1,
            // give 1.
            switch (CbxSense.SelectedIndex)
            {
                case SENSE_HIGH:
                    strFaceSense = "15";
                    break;
                case SENSE_MIDDLE:
                    strFaceSense = "8";
                    break;
                case SENSE_LOW:
                    strFaceSense = "1";
                    break;
                default:
                    strFaceSense = "1";
                    break;
            }
        }
        private void CbxSense_SelectionSet(string value)
        {
            // The inverse of the change handler. Setting SelectedIndex also raises that handler,
            // which writes the same value again.
            switch (value)
            {
                case "15":
                    CbxSense.SelectedIndex = SENSE_HIGH;
                    strFaceSense =value;
                    break;
                case "8":
                    CbxSense.SelectedIndex = SENSE_MIDDLE;
                    strFaceSense =value;
                    break;
                case "1":
                    CbxSense.SelectedIndex = SENSE_LOW;
                    strFaceSense =value;
                    break;
                default:
                    CbxSense.SelectedIndex = SENSE_LOW;
                    strFaceSense = "1";
                    break;
            }
        }

        private void cbxServerSelItemSet(DataTable nodeTable, string selIp)
        {
            // Each listed node gets the label FM, its 1-based position among nodes whose NodeType
            // is not 0, a colon and its address.
            string nodeTypNo = "FM";

            //リストボックスアイテムクリア
            cbxServerSel.Items.Clear();

            int selIndex = -1;
            int cnt = 0;

            foreach (DataRow row in nodeTable.Rows)
            {

                //端末タイプ取得
                Int16 termType = (Int16)row["NodeType"];
                string termIp = (String)row["IPA"];

                // Nodes of type 0 are neither listed nor counted.
                if (termType == 0)
                {
                    //端末タイプがFMならスキップ
                    continue;
                }

                //端末IPA存在チェック IPアドレスの比較時に４オクテット目が０始まりで下X桁の数字の時も考慮する。
                if (Utility.Instance.ipV4AddressSameCheck(selIp, termIp))
                {
                    // selIndex is taken before cnt is incremented, so it is the 0-based item
                    // index. With rows of types 0, 1 and 1 and selIp matching the third row, the
                    // items are FM1 and FM2 and index 1 is selected. A later matching row replaces
                    // an earlier one.
                    selIndex = cnt;
                }
                cnt++;
                string termData = nodeTypNo + cnt.ToString() + ":" + termIp;
                cbxServerSel.Items.Add(termData);

            }

            //IP アドレスチェック
            if (selIndex != -1)
            {
                cbxServerSel.SelectedIndex = selIndex;
            }

        }

        private void cbxServerIPAItemPortSet(DataTable nodeTable, string selIp)
        {
            //リストボックスアイテムクリア
            CbxServerIPA.Items.Clear();
            // Uses the same filtering as cbxServerSelItemSet, but the items are bare addresses.
            // The port box is emptied first and then takes the matching node's Port. With no match
            // the selection stays -1 and the port stays empty.
            txtServerPort.Text = "";

            int selIndex = -1;
            int cnt = 0;
            string reqSslPort = "";

            foreach (DataRow row in nodeTable.Rows)
            {

                //端末タイプ取得
                Int16 termType = (Int16)row["NodeType"];
                string termIp = (String)row["IPA"];

                if (termType == 0)
                {
                    //端末タイプがFMならスキップ
                    continue;
                }
                //利用設定端末IP完全一致
                if (Utility.Instance.ipV4AddressSameCheck(selIp, termIp))
                {
                    selIndex = cnt;
                    reqSslPort = (String)row["Port"];
                }
                cnt++;

                string termData = termIp;
                CbxServerIPA.Items.Add(termData);
            }

            //利用設定端末が見つかった場合の処理
            if (selIndex != -1)
            {
                CbxServerIPA.SelectedIndex = selIndex;
                txtServerPort.Text = reqSslPort;
            }
        }
        private void cbxServerIPAItemSelect(string selIp)
        {
            bool exist = false;

            // Uses plain string equality, while the list builders use ipV4AddressSameCheck.
            for (int i = 0; i < CbxServerIPA.Items.Count; i++)
            {
                string termData = (String)CbxServerIPA.Items[i];
                //送信先ＩＰアドレス完全一致
                if (termData == selIp)
                {
                    CbxServerIPA.SelectedIndex = i;

                    exist = true;
                    break;
                }

            }

            //送信先ＩＰアドレスが見つからない場合の処理
            if (!exist)
            {
                CbxServerIPA.SelectedIndex = -1;
            }
        }

        private String cbxServerIPAItemGet()
        {
            //IPアドレス

            int selectIndex = CbxServerIPA.SelectedIndex;

            // Returns the selected address, or an empty string when nothing is selected.
            String strRetIp = "";

            if (selectIndex != -1)
            {
                strRetIp = (String)CbxServerIPA.Items[selectIndex];
            }
            return strRetIp;
        }

        private string CbxSuperDynamic_SelectionGet()
        {
            string resolt;
            // Index 0 gives 0 and index 1 gives 1; any other index gives an empty string.
            switch (CbxSuperDynamic.SelectedIndex)
            {
                case SD_OFF:
                    resolt = "0";
                    break;
                case SD_NORMAL:
                    resolt = "1";
                    break;
                default:
                    resolt = "";
                    break;
            }

            return resolt;
        }
        private void CbxSuperDynamic_SelectionSet(string value)
        {
            // Accepts On and Off. Any other value clears the selection and stores an empty value.
            switch (value)
            {
                case "Off":
                    CbxSuperDynamic.SelectedIndex = SD_OFF;
                    strCamSuperDynamic = value;
                    break;
                case "On":
                    CbxSuperDynamic.SelectedIndex = SD_NORMAL;
                    strCamSuperDynamic = value;
                    break;
                default:
                    CbxSuperDynamic.SelectedIndex = -1;
                    strCamSuperDynamic = "";
                    break;
            }
        }
        private string CbxTransCycle_SelectionGet()
        {
            string resolt;
            // Index 0 gives 1, index 1 gives 2 and index 2 gives 3; any other index gives an empty
            // string.
            switch (CbxTransCycle.SelectedIndex)
            {
                case TRANS_1_1:
                    resolt = "1";
                    break;
                case TRANS_3_2:
                    resolt = "2";
                    break;
                case TRANS_3_3:
                    resolt = "3";
                    break;
                default:
                    resolt = "";
                    break;
            }
            return resolt;
        }
        private void CbxTransCycle_SelectionSet(string value)
        {
            // The inverse of CbxTransCycle_SelectionGet. An unknown value clears the selection and
            // empties strFaceTransCycle.
            switch (value)
            {
                case "1":
                    CbxTransCycle.SelectedIndex = TRANS_1_1;
                    strFaceTransCycle = value;
                    break;
                case "2":
                    CbxTransCycle.SelectedIndex = TRANS_3_2;
                    strFaceTransCycle = value;
                    break;
                case "3":
                    CbxTransCycle.SelectedIndex = TRANS_3_3;
                    strFaceTransCycle = value;
                    break;
                default:
                    CbxTransCycle.SelectedIndex = -1;
                    strFaceTransCycle = "";
                    break;
            }
        }

        private string CbxTransCycleXarina_SelectionGet()
        {
            string resolt;
            // Index 0 gives 2 and index 1 gives 4; any other index gives an empty string.
            switch (CbxTransCycleXarina.SelectedIndex)
            {
                case TRANS_X_3_2:
                    resolt = "2";
                    break;
                case TRANS_X_2_2:
                    resolt = "4";
                    break;
                default:
                    resolt = "";
                    break;
            }
            return resolt;
        }
        private void CbxTransCycleXarina_SelectionSet(string value)
        {
            // The inverse of CbxTransCycleXarina_SelectionGet. An unknown value clears the
            // selection and empties strFaceTransCycle.
            switch (value)
            {
                case "2":
                    CbxTransCycleXarina.SelectedIndex = TRANS_X_3_2;
                    strFaceTransCycle = value;
                    break;
                case "4":
                    CbxTransCycleXarina.SelectedIndex = TRANS_X_2_2;
                    strFaceTransCycle = value;
                    break;
                default:
                    CbxTransCycleXarina.SelectedIndex = -1;
                    strFaceTransCycle = "";
                    break;
            }
        }

        private void CbxMaskDetect_Set(int value)
        {
            // A value from 0 to 5 selects index 5 minus the value, so 5 selects the first item.
            // Any other value selects index 3, which MASK_INDEX_INFO maps back to level 2.
            if (0 <= value && value <= 5)
            {
                CbxMaskDetect.SelectedIndex = CbxMaskDetectIndexConvert(value);
            }
            else
            {
                CbxMaskDetect.SelectedIndex = MASK_DETLVL_MIDDLE;
            }
        }

        /// <summary>
        /// Entry i is 5 - i, so the table maps indices to levels and levels to indices alike: index
        /// 0 goes with level 5 and index 5 with level 0.
        /// </summary>
        private static readonly int[] MASK_INDEX_INFO = new int[]
        {
            MASK_DETLVL_HIGH,
            MASK_DETLVL_MIDDLE_H,
            MASK_DETLVL_MIDDLE,
            MASK_DETLVL_MIDDLE_L,
            MASK_DETLVL_LOW,
            MASK_DETLVL_OFF
        };

        private int CbxMaskDetect_Get()
        {
            // The combo is read when the camera reported a mask level or rBtnMaskForceSet is
            // ticked; otherwise iMaskDetect itself is passed on. Either value then goes through
            // the table: index 2 gives 3, and -1 falls outside it and gives -1.
            int maskDetlvl = iMaskDetect;
            if (iMaskDetect >= 0 || rBtnMaskForceSet.IsChecked == true)
            {
                maskDetlvl = CbxMaskDetect.SelectedIndex;
            }

            return CbxMaskDetectValueConvert(maskDetlvl);
        }

        private int CbxMaskDetectIndexConvert(int value)
        {
            int retInt = -1;

            // An index outside 0 to 5 raises IndexOutOfRangeException. The catch swallows it, so
            // the result stays -1.
            try
            {
                retInt = MASK_INDEX_INFO[value];
            }
            catch
            {
            }

            return retInt;
        }
        private int CbxMaskDetectValueConvert(int idx)
        {
            int retInt = -1;
            
            // Uses the same table as CbxMaskDetectIndexConvert. Because entry i is 5 - i, the
            // table is its own inverse.
            try
            {
                retInt = MASK_INDEX_INFO[idx];
            }
            catch
            {
            }

            return retInt;
        }

        #endregion

        #region 新規追加部

        /// <summary>
        /// <para>一覧選択アイテム選択時イベント処理</para>
        /// </summary>
        private void LViewTerminalList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int itemIndex = LViewTerminalList.SelectedIndex;

            // Selecting a terminal rebuilds the VI rule panel for it. Clearing the selection
            // leaves the panel as it was.
            if (itemIndex == -1)
            {
                return;
            }

            InitVIRule();
        }


        /// <summary>
        /// <para>コンボボックス選択変更処理</para>
        /// </summary>
        private void cmbVIRule_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Stores the chosen rule against the selected terminal.
            GetVIRuleSetting();
        }

        private void cbxCameraSet_Checked(object sender, RoutedEventArgs e)
        {
            // The visible areas and the camera-only button both follow the pair of camera and
            // database checkboxes.
            cameraSettingStatusControl();
            CameraSetOnlyButtonCheck();
        }
        private void cbxCameraSet_Unchecked(object sender, RoutedEventArgs e)
        {
            cameraSettingStatusControl();
            CameraSetOnlyButtonCheck();
        }

        private void cbxDatabaseSet_Checked(object sender, RoutedEventArgs e)
        {
            cameraSettingStatusControl();
            CameraSetOnlyButtonCheck();
        }

        private void cbxDatabaseSet_Unchecked(object sender, RoutedEventArgs e)
        {
            cameraSettingStatusControl();
            CameraSetOnlyButtonCheck();
        }

        private void CameraSetOnlyButtonCheck()
        {
            try
            {
                // The camera-only button appears only when camera setting is ticked and database
                // setting is unticked. A null checkbox state fails both tests, so it hides the
                // button.
                if ((cbxCameraSet.IsChecked == true) && (cbxDatabaseSet.IsChecked == false))
                {
                    //カメラ設定のみボタン 表示
                    btnCameraSetOnly.Visibility = Visibility.Visible;
                }
                else
                {
                    //カメラ設定のみボタン 非表示
                    btnCameraSetOnly.Visibility = Visibility.Hidden;

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private bool cameraSetCheck()
        {
            bool retval = false;
            try
            {
                // A null IsChecked counts as unticked.
                if (cbxCameraSet.IsChecked == true)
                {
                    retval = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return retval;
        }
        private bool dataBaseSetCheck()
        {
            bool retval = false;
            try
            {
                if (cbxDatabaseSet.IsChecked == true)
                {
                    retval = true;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return retval;
        }

        private void cameraSettingStatusControl()
        {
            bool cameraSetMode = false;
            bool dataBaseSetMode = false;

            try
            {
                if (cameraSetCheck())
                {
                    cameraSetMode = true;
                }

                if (dataBaseSetCheck())
                {
                    dataBaseSetMode = true;
                }

                // Both ticked: everything is shown. Camera only: connect is shown, while the GUID
                // area and the save buttons are hidden. Database only: the face area and connect
                // are hidden, and the MAC entry and save buttons are shown. Neither: the area is
                // tinted as disabled and connect and save are hidden.
                if (cameraSetMode == true && dataBaseSetMode == true)
                {
                    CameraSettingEnable();
                    CameraSelectVisibleAll();
                    FaceParmVisible();
                    GuidInfoVisible();
                }
                else if (cameraSetMode == true && dataBaseSetMode == false)
                {
                    CameraSettingEnable();
                    CameraSelectVisibleConnect();
                    FaceParmVisible();
                    GuidInfoHidden();
                }
                else if (cameraSetMode == false && dataBaseSetMode == true)
                {
                    CameraSettingEnable();
                    CameraSelectVisibleDataSet();
                    FaceParmHidden();
                    GuidInfoVisible();
                }
                else
                {
                    CameraSettingDisable();
                    CameraSelectVisibleNothing();
                    FaceParmHidden();
                    GuidInfoHidden();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void CameraSettingEnable()
        {
            brdCameraSelect.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 56, 55, 55));
        }
        private void CameraSettingDisable()
        {
            brdCameraSelect.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 85, 00, 00));
        }

        private void CameraSelectVisibleNothing()
        {
            brdCameraSelect.Visibility = Visibility.Visible;
            lblCameraConnectStatus.Visibility = Visibility.Hidden;
            btnConnect.Visibility = Visibility.Hidden;
            btnMacInput.Visibility = Visibility.Hidden;
            btnAdd.Visibility = Visibility.Hidden;
            btnAddClose.Visibility = Visibility.Hidden;
        }
        private void CameraSelectVisibleAll()
        {
            brdCameraSelect.Visibility = Visibility.Visible;
            lblCameraConnectStatus.Visibility = Visibility.Visible;
            btnConnect.Visibility = Visibility.Visible;
            btnMacInput.Visibility = Visibility.Hidden;
            btnAdd.Visibility = Visibility.Visible;
            btnAddClose.Visibility = Visibility.Visible;

        }
        private void CameraSelectVisibleConnect()
        {
            brdCameraSelect.Visibility = Visibility.Visible;
            lblCameraConnectStatus.Visibility = Visibility.Visible;
            btnConnect.Visibility = Visibility.Visible;
            btnMacInput.Visibility = Visibility.Hidden;
            btnAdd.Visibility = Visibility.Hidden;
            btnAddClose.Visibility = Visibility.Hidden;
        }

        private void CameraSelectVisibleDataSet()
        {
            brdCameraSelect.Visibility = Visibility.Visible;
            lblCameraConnectStatus.Visibility = Visibility.Hidden;
            btnConnect.Visibility = Visibility.Hidden;
            btnMacInput.Visibility = Visibility.Visible;
            btnAdd.Visibility = Visibility.Visible;
            btnAddClose.Visibility = Visibility.Visible;
        }

        private void CameraSelectHidden()
        {
            brdCameraSelect.Visibility = Visibility.Hidden;
            btnAdd.Visibility = Visibility.Hidden;
            btnAddClose.Visibility = Visibility.Hidden;
        }

        private void FaceParmVisible()
        {
            lblCameraSetting.Visibility = Visibility.Visible;
            brdFaceParm.Visibility = Visibility.Visible;
        }

        private void FaceParmHidden()
        {
            lblCameraSetting.Visibility = Visibility.Hidden;
            brdFaceParm.Visibility = Visibility.Hidden;
        }

        private void GuidInfoVisible()
        {
            lblGuid.Visibility = Visibility.Visible;
            lblGuid2.Visibility = Visibility.Visible;
            lblGuid3.Visibility = Visibility.Visible;
            lblGuid4.Visibility = Visibility.Visible;
            lblGuid5.Visibility = Visibility.Visible;

            txtGuid1.Visibility = Visibility.Visible;
            txtGuid2.Visibility = Visibility.Visible;
            txtGuid3.Visibility = Visibility.Visible;
            txtGuid4.Visibility = Visibility.Visible;
            txtGuid5.Visibility = Visibility.Visible;
            txtGuid6.Visibility = Visibility.Visible;

            Boolean bAsmOn = Properties.Settings.Default.CAMERA_TYPE_ASM;
            Boolean bGenOn = Properties.Settings.Default.CAMERA_TYPE_GENETEC;

            // The same two settings as in the constructor choose the type buttons. Both on shows
            // both buttons and ASM only shows the ASM button. MAC-based type only hides both
            // buttons, and neither setting also hides the type label.
            if ((bAsmOn == true) && (bGenOn == true))
            {
                // 
                // 表示状態
                // 
                rBtnASM200.Visibility = Visibility.Visible;
                rBtnGenetec.Visibility = Visibility.Visible;
            }
            else if ((bAsmOn == true) && (bGenOn == false))
            {
                // 
                // 表示状態
                // 
                rBtnASM200.Visibility = Visibility.Visible;
                rBtnGenetec.Visibility = Visibility.Hidden;
            }
            else if ((bAsmOn == false) && (bGenOn == true))
            {
                // 
                // 表示状態
                // 
                rBtnASM200.Visibility = Visibility.Hidden;
                rBtnGenetec.Visibility = Visibility.Hidden;
            }
            else if ((bAsmOn == false) && (bGenOn == false))
            {
                // 
                // 表示状態
                // 
                lblSelectType.Visibility = Visibility.Hidden;
                rBtnASM200.Visibility = Visibility.Hidden;
                rBtnGenetec.Visibility = Visibility.Hidden;
            }
        }

        private void GuidInfoHidden()
        {
            lblGuid.Visibility = Visibility.Hidden;
            lblGuid2.Visibility = Visibility.Hidden;
            lblGuid3.Visibility = Visibility.Hidden;
            lblGuid4.Visibility = Visibility.Hidden;
            lblGuid5.Visibility = Visibility.Hidden;

            txtGuid1.Visibility = Visibility.Hidden;
            txtGuid2.Visibility = Visibility.Hidden;
            txtGuid3.Visibility = Visibility.Hidden;
            txtGuid4.Visibility = Visibility.Hidden;
            txtGuid5.Visibility = Visibility.Hidden;
            txtGuid6.Visibility = Visibility.Hidden;

            lblSelectType.Visibility = Visibility.Hidden;
            rBtnASM200.Visibility = Visibility.Hidden;
            rBtnGenetec.Visibility = Visibility.Hidden;
        }

        private void txtCameraIpa_Changed(object sender, TextChangedEventArgs e)
        {
            // Any edit voids the connect result and clears the MAC. A save then needs a new
            // connect, because cameraAddressCheck requires a MAC.
            cameraConnectStatusClear();
            tbkGetMacAddr.Text = String.Empty;

            // For IP-based GUIDs the typed character is checked and box 6 follows the address. For
            // MAC-based GUIDs box 6 is emptied until a MAC is shown.
            if (bGuidGen == false)
            {
                ipV4AddressInputCheck(sender, e);

                TextBox txtbx = (TextBox)sender;
                String camIp = txtbx.Text;

                cameraIpToGuid6(camIp);
            }
            else
            {
                txtGuid6.Text = String.Empty;
            }
        }

        private void cameraIpToGuid6(String ipa)
        {
            byte[] ipByte = new byte[4];

            // Only a complete, valid IPv4 address fills box 6. Each octet is written as three
            // digits, so the octets 192, 168, 1 and 10 give 192168001010. Anything else empties
            // the box.
            if ((Utility.Instance.ipV4AddressCheck(ipa, false) == false) ||
                (ParseAddress.Instance.ipAddressGet(ipa, ref ipByte) == false))
            {
                txtGuid6.Text = String.Empty;
                return;
            }

            String buffer = String.Empty;
            for (int i = 0; i < 4; i++)
            {
                buffer += String.Format("{0:d3}", ipByte[i]);
            }

            txtGuid6.Text = buffer;
        }
        private void txtServerIpa_Changed(object sender, TextChangedEventArgs e)
        {
            // Removes a typed character that makes the text an invalid partial IPv4 address.
            ipV4AddressInputCheck(sender, e);

            TextBox txtbx = (TextBox)sender;
            String camIp = txtbx.Text;
            byte[] ipByte = new byte[4];

            if (Utility.Instance.ipV4AddressCheck(camIp, false) == false)
            {
                return;
            }
        }

        private void ipV4AddressInputCheck(object sender, TextChangedEventArgs e)
        {
            TextBox txtbx = (TextBox)sender;
            if (String.IsNullOrEmpty(txtbx.Text) == false)
            {
                // When the text is not a valid partial address, its last character is removed and
                // the caret moves back one. This undoes a keystroke typed at the end of the text.
                // Setting Text raises TextChanged again, and the shorter text is checked once
                // more.
                if (Utility.Instance.ipV4AddressInputCheck(txtbx.Text, false) == false)
                {
                    try
                    {
                        Int32 idx = txtbx.CaretIndex;
                        idx--;
                        txtbx.Text = txtbx.Text.Substring(0, (txtbx.Text.Length - 1));
                        txtbx.CaretIndex = idx;
                    }
                    catch (Exception ex)
                    {
                        string title = LangManager.Instance.GetMessage(10011003);
                        MessageBox.Show(ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                    }
                }
            }
        }

        private void tbkGetMacAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With the MAC-based type, box 6 is rebuilt on every change to the MAC.
            if (rBtnGenetec.IsChecked == true)
            {
                TextBox txtbx = (TextBox)sender;
                String mac = txtbx.Text;

                cameraMacToGuid6(mac);
            }
        }

        private void txtGuid6_TextChanged(object sender, TextChangedEventArgs e)
        {
            // With the MAC-based type, box 6 is filtered through charCheck16Low. Assigning Text
            // raises this handler again with the filtered text.
            if (rBtnGenetec.IsChecked == true)
            {
                TextBox txtbx = (TextBox)sender;
                String buf = Utility.Instance.charCheck16Low(txtbx.Text);

                txtGuid6.Text = buf;
            }
        }

        private void cameraMacToGuid6(String mac)
        {
            string[] macByte = new string[6];

            try
            {
                // macAddressGet splits the text into six parts, which are joined without
                // separators. A failed or throwing parse empties box 6.
                if (ParseAddress.Instance.macAddressGet(mac, ref macByte) == true)
                {
                    txtGuid6.Text = macByte[0] + macByte[1] + macByte[2] + macByte[3] + macByte[4] + macByte[5];
                }
                else
                {
                    txtGuid6.Text = String.Empty;
                }
            }
            catch
            {
                txtGuid6.Text = String.Empty;
            }
        }

        private void connectAuthErrorInit()
        {
            txtUser.Focus();
        }

        private void connectErrorInit()
        {
            txtCameraIPA.Focus();
        }
        /// <summary>
        /// <para>InterfaceID = 9 : 変更箇所無し</para>
        /// </summary>
        /// <returns></returns>
        private bool cameraConnectParameterCheck(ref CydeRio.Utilities.CameraInfo camInfo, ref string emsg)
        {
            return CydeRio.Utilities.ProtocolUnit.camInterface.Instance.cameraConnectParameterCheck(ref camInfo, ref emsg);
        }
        private void cameraConnectStatusClear()
        {
            // Clears the status label and the camera name box. cameraConnectStatusSet also
            // rewrites the name box from cameraName, so the two stay in step.
            cameraConnectStatusSet(String.Empty);
            cameraName = String.Empty;
            cameraNameSet(cameraName);
        }

        private void cameraConnectStatusSet(String msg)
        {
            lblCameraConnectStatus.Content = msg;

            cameraNameSet(cameraName);
        }

        private void cameraNameSet(String camname)
        {
            txtCameraName.Text = camname;
        }

        private void cameraSizeGet(ref CydeRio.Utilities.CameraInfo camInfo, String buffer)
        {
            // Reads the camera text line by line and uses only IMAGESELECT and IMAGERATIO lines; a
            // later line overrides an earlier one. Without such lines, camInfo keeps its values.
            StringReader objReader = new System.IO.StringReader(buffer);
            while (objReader.Peek() >= 0)
            {
                String readBuf = objReader.ReadLine();

                if (readBuf != null) {
                    if (readBuf.StartsWith(PARAM_IMAGESELECT)) {
                        String strParamImageSelect = quoteDelBuf(readBuf.Substring(PARAM_IMAGESELECT.Length));
                        switch (strParamImageSelect) {
                            case VALUE_IMAGESELECT_2M:
                                camInfo.stream_resolution = VAL_IMAGERES_FHD;
                                break;
                            case VALUE_IMAGESELECT_1_3M:
                                camInfo.stream_resolution = VAL_IMAGERES_HD;
                                break;
                            default:
                                camInfo.stream_resolution = VAL_IMAGERES_VGA;
                                break;
                        }
                    } else if (readBuf.StartsWith(PARAM_IMAGERATIO)) {
                        String strParamImageRatio = quoteDelBuf(readBuf.Substring(PARAM_IMAGERATIO.Length));
                        if (strParamImageRatio == VALUE_IMAGERATIO_16_9) {
                            camInfo.stream_aspect_ratio = VAL_IMAGERATIO_16_9;
                        } else {
                            camInfo.stream_aspect_ratio = VAL_IMAGERATIO_4_3;
                        }
                    }
                }
            }
            objReader.Close();
        }

        /// <summary>
        /// <para>InterfaceID = 7 : 変更箇所無し</para>
        /// </summary>
        /// <returns></returns>
        private bool cameraMacAddressGet(string camIp, String camPort, String camUser, String camPswd, ref string camMac, ref string buffer, ref Boolean s2flag, ref String s2id, ref Boolean x265flag, ref String megasd, ref String https, ref string emsg, bool ssl = false)
        {
            bool retval = false;

            // Inputs and outputs share one 13-slot array. Slots 0 to 3 hold the address and
            // credentials, 4 the MAC, 5 the error message, 6 the camera text, 7 the S2 flag and 8
            // the install id. Slots 9 to 12 hold the X265 flag, super dynamic, https and the SSL
            // choice.
            object[] args = new object[13];

            args[0] = camIp;
            args[1] = camPort;
            args[2] = camUser;
            args[3] = camPswd;
            args[4] = camMac;
            args[5] = emsg;
            args[6] = buffer;
            args[7] = s2flag;
            args[8] = s2id;
            args[9] = x265flag;
            args[10] = megasd;
            args[11] = https;
            args[12] = ssl;

            //アイドル処理スレッド作成
            thread = new System.Threading.Thread(new ParameterizedThreadStart(cameraMacAddressGetExecute));
            // The worker starts before the wait dialog opens. waitDispOn blocks in ShowDialog
            // until the worker closes the dialog, and only then are the slots read.
            thread.Start(args);

            string _msg = LangManager.Instance.GetMessage(10020010);

            waitDispOn(_msg);

            thread = null;
            // threadStatus carries the worker's verdict. True copies the results out of the slots;
            // false returns the worker's error message.
            if (threadStatus)
            {
                camMac = (String)args[4];
                buffer = (String)args[6];
                s2flag = (Boolean)args[7];
                s2id = (String)args[8];
                x265flag = (Boolean)args[9];
                megasd = (String)args[10];
                retval = true;
            }
            else
            {
                emsg = (String)args[5];
            }

            return retval;
        }

        /// <summary>
        /// <para>MACアドレス取得</para>
        /// </summary>
        private void cameraMacAddressGetExecute(Object args)
        {
            Object[] argC = (Object[])args;

            string camIp = (String)argC[0];
            string camPort = (String)argC[1];
            string camUser = (String)argC[2];
            string camPswd = (String)argC[3];

            string camMac = (String)argC[4];
            string emsg = (String)argC[5];
            string buffer = (String)argC[6];
            Boolean s2flag = (Boolean)argC[7];
            String s2id = (String)argC[8];
            Boolean x265flag = (Boolean)argC[9];
            String megasd = (String)argC[10];
            String https = (String)argC[11];
            Boolean ssl = (Boolean)argC[12];

            // Runs on the worker thread. threadStatus is cleared first so that a failed call
            // reports false. Only the slots for the actual outcome are updated, and the dialog is
            // closed in both cases.
            threadStatus = false;
            if (CydeRio.Utilities.ProtocolUnit.camInterface.Instance.cameraMacAddressGet(camIp, camPort, camUser, camPswd, ref camMac, ref buffer, ref s2flag, ref s2id, ref x265flag, ref megasd, ref https, ref emsg, ssl))
            {
                argC[4] = camMac;
                argC[6] = buffer;
                argC[7] = s2flag;
                argC[8] = s2id;
                argC[9] = x265flag;
                argC[10] = megasd;
                threadStatus = true;
            }
            else
            {
                argC[5] = emsg;
            }

            waitDispOffByThread();
        }

        private string GetFaceDataSub(string strUser, string strPassword, string strIpAddr, string strPortno, ref string strErrCode, bool ssl = false)
        {
            string strFaceData = string.Empty;
            //

            object[] args = new object[7];

            // Slot 4 carries the error code in and out, slot 5 receives the camera text and slot 6
            // holds the SSL choice.
            args[0] = strUser;
            args[1] = strPassword;
            args[2] = strIpAddr;
            args[3] = strPortno;
            args[4] = strErrCode;
            args[5] = string.Empty;

            args[6] = ssl;

            //アイドル処理スレッド作成
            thread = new System.Threading.Thread(new ParameterizedThreadStart(GetFaceDataExecute));
            thread.Start(args);

            string _msg = LangManager.Instance.GetMessage(10020010);

            waitDispOn(_msg);

            thread = null;
            // The error code is always copied back. GetFaceDataExecute always sets threadStatus,
            // so an empty result comes from the camera call itself.
            strErrCode = (String)args[4];

            if (threadStatus)
            {
                strFaceData = (String)args[5];
            }
            //
            return strFaceData;
        }

        private void SetSuperDynamicSub(string strUser, string strPassword, string strIpAddr, string strPortno, string strSd, bool ssl = false)
        {
            string strFaceData = string.Empty;

            object[] args = new object[7];

            // Slot 4 holds the super-dynamic value and slot 5 returns the error text. That text is
            // logged even when empty, and nothing is returned to the caller.
            args[0] = strUser;
            args[1] = strPassword;
            args[2] = strIpAddr;
            args[3] = strPortno;
            args[4] = strSd;
            args[5] = "";

            args[6] = ssl;

            //アイドル処理スレッド作成
            thread = new System.Threading.Thread(new ParameterizedThreadStart(SetSuperDynamicExecute));
            thread.Start(args);

            string _msg = LangManager.Instance.GetMessage(10020010);

            waitDispOn(_msg);

            thread = null;

            string err = (String)args[5];
            Console.WriteLine("SuperDynamic Set error: " + err);
        }

        private string SetFaceDataSub(string strUser, string strPassword, string strIpAddr, string strPortno, string strFaceDet, string strFaceServIP, string strFaceServPort, string strFaceThumbService, string strFaceDetSense, string strFaceAlgoId, string strFaceThumbQuality, string strTransCycle, ref string emsg, bool ssl = false, int bssl = -1, int imask = -1)
        {
            string strFaceData = string.Empty;

            // Seventeen slots. Slots 0 to 3 hold the connection and 4 to 10 the face settings.
            // Slot 11 holds the cycle going in and the response coming out, and slot 12 the error
            // message coming out. Slot 13 is the incoming message, 14 SSL, 15 thumbnail SSL and 16
            // the mask level.
            object[] args = new object[17];

            args[0] = strUser;
            args[1] = strPassword;
            args[2] = strIpAddr;
            args[3] = strPortno;
            args[4] = strFaceDet;
            args[5] = strFaceServIP;
            args[6] = strFaceServPort;
            args[7] = strFaceThumbService;
            args[8] = strFaceDetSense;
            args[9] = strFaceAlgoId;
            args[10] = strFaceThumbQuality;
            args[11] = strTransCycle;
            args[12] = string.Empty;
            args[13] = emsg;

            args[14] = ssl;
            args[15] = bssl;
            args[16] = imask;

            //アイドル処理スレッド作成
            thread = new System.Threading.Thread(new ParameterizedThreadStart(SetFaceDataExecute));
            thread.Start(args);

            string _msg = LangManager.Instance.GetMessage(10020010);

            waitDispOn(_msg);

            thread = null;

            // Slot 12 holds the worker's error text. The response in slot 11 is returned only when
            // threadStatus is set; SetFaceDataExecute always sets it, so an empty string means the
            // camera call returned nothing.
            emsg = (String)args[12];

            if (threadStatus)
            {
                strFaceData = (String)args[11];
            }
            //
            return strFaceData;
        }

        private string GetInstallIdS2Sub(string strUser, string strPassword, string strIpAddr, string strPortno, ref string strErrCode)
        {
            string strInstallId = string.Empty;

            // Six slots: the connection in 0 to 3, the error code in and out at 4, and the install
            // id out at 5.
            object[] args = new object[6];

            args[0] = strUser;
            args[1] = strPassword;
            args[2] = strIpAddr;
            args[3] = strPortno;
            args[4] = strErrCode;
            args[5] = string.Empty;

            //アイドル処理スレッド作成
            thread = new System.Threading.Thread(new ParameterizedThreadStart(GetInstallIdS2Execute));
            thread.Start(args);

            string _msg = LangManager.Instance.GetMessage(10020010);

            waitDispOn(_msg);

            thread = null;
            strErrCode = (String)args[4];

            if (threadStatus)
            {
                strInstallId = (String)args[5];
            }
            //
            return strInstallId;
        }

        private string GetFaceDataS2Sub(string strUser, string strPassword, string strIpAddr, string strPortno, string strS2InstallId, ref string strErrCode, bool ssl = false)
        {
            string strFaceData = string.Empty;

            // Eight slots: the connection in 0 to 3, the install id at 4, the error code in and
            // out at 5, the text out at 6 and the SSL choice at 7.
            object[] args = new object[8];

            args[0] = strUser;
            args[1] = strPassword;
            args[2] = strIpAddr;
            args[3] = strPortno;
            args[4] = strS2InstallId;
            args[5] = strErrCode;
            args[6] = string.Empty;

            args[7] = ssl;

            //アイドル処理スレッド作成
            thread = new System.Threading.Thread(new ParameterizedThreadStart(GetFaceDataS2Execute));
            thread.Start(args);

            string _msg = LangManager.Instance.GetMessage(10020010);

            waitDispOn(_msg);

            thread = null;
            strErrCode = (String)args[5];

            if (threadStatus)
            {
                strFaceData = (String)args[6];
            }
            //
            return strFaceData;
        }

        private string SetFaceDataS2Sub(string strUser, string strPassword, string strIpAddr, string strPortno, string strFaceDet, string strFaceServIP, string strFaceServPort, string strFaceThumbService, string strFaceDetSense, string strFaceAlgoId, string strFaceThumbQuality, string strTransCycle, ref string emsg, bool ssl = false)
        {
            string strFaceData = string.Empty;

            // Fifteen slots. The face settings are in 4 to 10, the response comes out at 11, the
            // error message goes in and out at 12, the SSL choice is at 13 and the cycle at 14.
            object[] args = new object[15];

            args[0] = strUser;
            args[1] = strPassword;
            args[2] = strIpAddr;
            args[3] = strPortno;
            args[4] = strFaceDet;
            args[5] = strFaceServIP;
            args[6] = strFaceServPort;
            args[7] = strFaceThumbService;
            args[8] = strFaceDetSense;
            args[9] = strFaceAlgoId;
            args[10] = strFaceThumbQuality;
            args[11] = string.Empty;
            args[12] = emsg;

            args[13] = ssl;
            args[14] = strTransCycle;

            //アイドル処理スレッド作成
            thread = new System.Threading.Thread(new ParameterizedThreadStart(SetFaceDataS2Execute));
            thread.Start(args);

            string _msg = LangManager.Instance.GetMessage(10020010);

            waitDispOn(_msg);

            thread = null;
            emsg = (String)args[12];

            if (threadStatus)
            {
                strFaceData = (String)args[11];
            }
            //
            return strFaceData;
        }

        private string GetFaceDataX265Sub(string strUser, string strPassword, string strIpAddr, string strPortno, string strS2InstallId, ref string strErrCode, bool ssl = false)
        {
            string strFaceData = string.Empty;
            //
            object[] args = new object[8];

            // Uses the same slot layout as GetFaceDataS2Sub; only the worker's Protocol call
            // differs.
            args[0] = strUser;
            args[1] = strPassword;
            args[2] = strIpAddr;
            args[3] = strPortno;
            args[4] = strS2InstallId;
            args[5] = strErrCode;
            args[6] = string.Empty;

            args[7] = ssl;

            //アイドル処理スレッド作成
            thread = new System.Threading.Thread(new ParameterizedThreadStart(GetFaceDataX265Execute));
            thread.Start(args);

            string _msg = LangManager.Instance.GetMessage(10020010);

            waitDispOn(_msg);

            thread = null;
            strErrCode = (String)args[5];

            if (threadStatus)
            {
                strFaceData = (String)args[6];
            }
            //
            return strFaceData;
        }

        private string SetFaceDataX265Sub(string strUser, string strPassword, string strIpAddr, string strPortno, string strFaceDet, string strFaceServIP, string strFaceServPort, string strFaceThumbService, string strFaceDetSense, string strFaceAlgoId, string strFaceThumbQuality, ref string emsg)
        {
            string strFaceData = string.Empty;

            // Thirteen slots. The face settings are in 4 to 10, the response comes out at 11 and
            // the error message goes in and out at 12. No SSL, cycle or mask value is passed.
            object[] args = new object[13];

            args[0] = strUser;
            args[1] = strPassword;
            args[2] = strIpAddr;
            args[3] = strPortno;
            args[4] = strFaceDet;
            args[5] = strFaceServIP;
            args[6] = strFaceServPort;
            args[7] = strFaceThumbService;
            args[8] = strFaceDetSense;
            args[9] = strFaceAlgoId;
            args[10] = strFaceThumbQuality;
            args[11] = string.Empty;
            args[12] = emsg;

            //アイドル処理スレッド作成
            thread = new System.Threading.Thread(new ParameterizedThreadStart(SetFaceDataX265Execute));
            thread.Start(args);

            string _msg = LangManager.Instance.GetMessage(10020010);

            waitDispOn(_msg);

            thread = null;
            emsg = (String)args[12];

            if (threadStatus)
            {
                strFaceData = (String)args[11];
            }
            //
            return strFaceData;
        }

        /// <summary>
        /// <para>顔検知情報取得</para>
        /// </summary>
        private void GetFaceDataExecute(Object args)
        {
            Object[] argC = (Object[])args;

            string strUser = (String)argC[0];
            string strPassword = (String)argC[1];
            string strIpAddr = (String)argC[2];
            string strPortNo = (String)argC[3];

            string strErrCode = (String)argC[4];
            string strErrMsg = (String)argC[5];

            Boolean ssl = (Boolean)argC[6];

            // The text returned by GetFaceData goes into slot 5, which the caller reads as the
            // camera text. threadStatus is set true whatever the call returned.
            strErrMsg = CydeRio.Utilities.ProtocolUnit.Protocol.Instance.GetFaceData(strUser, strPassword, strIpAddr, strPortNo, ref strErrCode, ssl);

            argC[4] = strErrCode;
            argC[5] = strErrMsg;

            threadStatus = true;

            waitDispOffByThread();
            //
        }

        private void SetSuperDynamicExecute(Object args)
        {
            Object[] argC = (Object[])args;

            string strUser = (String)argC[0];
            string strPassword = (String)argC[1];
            string strIpAddr = (String)argC[2];
            string strPortNo = (String)argC[3];

            string strSd = (String)argC[4];

            Boolean ssl = (Boolean)argC[6];

            string strErrMsg = "";

            // The error text is left in slot 5, and threadStatus is set true whatever the call
            // reported.
            CydeRio.Utilities.ProtocolUnit.Protocol.Instance.SetSuperDynamic(strUser, strPassword, strIpAddr, strPortNo, strSd, ref strErrMsg, ssl);

            argC[5] = strErrMsg;

            threadStatus = true;

            waitDispOffByThread();
        }

        private void SetFaceDataExecute(Object args)
        {
            Object[] argC = (Object[])args;

            string strUser = (String)argC[0];
            string strPassword = (String)argC[1];
            string strIpAddr = (String)argC[2];
            string strPortNo = (String)argC[3];
            string strFaceDet = (String)argC[4];
            string strFaceServIP = (String)argC[5];
            string strFaceServPort = (String)argC[6];
            string strFaceThumbService = (String)argC[7];
            string strFaceDetsense = (String)argC[8];
            string strFaceAlgoId = (String)argC[9];
            string strFaceThumbQuality = (String)argC[10];
            string strTransCycle = (String)argC[11];
            string strFaceResp = (String)argC[12];
            string strErrMsg = (String)argC[13];

            Boolean ssl = (Boolean)argC[14];

            int iSsl = (int)argC[15];

            int iMask = (int)argC[16];

            // Slot 12 is read but replaced, and the call receives slot 13 as its incoming message.
            // Afterwards slot 11 holds the response and slot 12 the message.
            strFaceResp = CydeRio.Utilities.ProtocolUnit.Protocol.Instance.SetFaceData(strUser, strPassword, strIpAddr, strPortNo, strFaceDet,
                                            strFaceServIP, strFaceServPort,
                                            strFaceThumbService, strFaceDetsense,
                                            strFaceAlgoId, strFaceThumbQuality, strTransCycle, ref strErrMsg, ssl, iSsl, iMask);

            argC[11] = strFaceResp;
            argC[12] = strErrMsg;

            threadStatus = true;

            waitDispOffByThread();
            //
        }

        private void GetInstallIdS2Execute(Object args)
        {
            object[] argC = (Object[])args;

            string strUser = (String)argC[0];
            string strPassword = (String)argC[1];
            string strIpAddr = (String)argC[2];
            string strPortNo = (String)argC[3];
            string strErrCode = (String)argC[4];
            string strErrMsg = (String)argC[5];

            // The install id is always queried without SSL. The returned text goes into slot 5.
            strErrMsg = CydeRio.Utilities.ProtocolUnit.Protocol.Instance.GetInstallIdS2(strUser, strPassword, strIpAddr, strPortNo, ref strErrCode, false);

            argC[4] = strErrCode;
            argC[5] = strErrMsg;

            threadStatus = true;

            waitDispOffByThread();
            //
        }



        private void GetFaceDataS2Execute(Object args)
        {
            Object[] argC = (Object[])args;

            string strUser = (String)argC[0];
            string strPassword = (String)argC[1];
            string strIpAddr = (String)argC[2];
            string strPortNo = (String)argC[3];
            string strInstallId = (String)argC[4];

            string strErrCode = (String)argC[5];
            string strErrMsg = (String)argC[6];

            bool ssl = (Boolean)argC[7];

            // Same pattern as GetFaceDataExecute, with the install id from slot 4 and the returned
            // text placed in slot 6.
            strErrMsg = CydeRio.Utilities.ProtocolUnit.Protocol.Instance.GetFaceDataS2(strUser, strPassword, strIpAddr, strPortNo, strInstallId, ref strErrCode, ssl);

            argC[5] = strErrCode;
            argC[6] = strErrMsg;

            threadStatus = true;

            waitDispOffByThread();
            //
        }

        private void GetFaceDataX265Execute(Object args)
        {
            Object[] argC = (Object[])args;

            string strUser = (String)argC[0];
            string strPassword = (String)argC[1];
            string strIpAddr = (String)argC[2];
            string strPortNo = (String)argC[3];
            string strInstallId = (String)argC[4];

            string strErrCode = (String)argC[5];
            string strErrMsg = (String)argC[6];

            bool ssl = (Boolean)argC[7];

            // Same slots as GetFaceDataS2Execute; only the X265 Protocol call differs.
            strErrMsg = CydeRio.Utilities.ProtocolUnit.Protocol.Instance.GetFaceDataX265(strUser, strPassword, strIpAddr, strPortNo, strInstallId, ref strErrCode, ssl);

            argC[5] = strErrCode;
            argC[6] = strErrMsg;

            threadStatus = true;

            waitDispOffByThread();
            //
        }

        private void SetFaceDataS2Execute(Object args)
        {
            Object[] argC = (Object[])args;

            string strUser = (String)argC[0];
            string strPassword = (String)argC[1];
            string strIpAddr = (String)argC[2];
            string strPortNo = (String)argC[3];
            string strFaceDet = (String)argC[4];
            string strFaceServIP = (String)argC[5];
            string strFaceServPort = (String)argC[6];
            string strFaceThumbService = (String)argC[7];
            string strFaceDetsense = (String)argC[8];
            string strFaceAlgoId = (String)argC[9];
            string strFaceThumbQuality = (String)argC[10];
            string strFaceResp = (String)argC[11];
            string strErrMsg = (String)argC[12];

            bool ssl = (Boolean)argC[13];
            string strTransCycle = (String)argC[14];

            // The cycle comes from slot 14. The response goes into slot 11 and the message into
            // slot 12.
            strFaceResp = CydeRio.Utilities.ProtocolUnit.Protocol.Instance.SetFaceDataS2(strUser, strPassword, strIpAddr, strPortNo, strFaceDet, strFaceServIP, strFaceServPort, strFaceThumbService, strFaceDetsense, strFaceAlgoId, strFaceThumbQuality, strTransCycle, ref strErrMsg, ssl);

            argC[11] = strFaceResp;
            argC[12] = strErrMsg;

            threadStatus = true;

            waitDispOffByThread();
            //
        }

        private void SetFaceDataX265Execute(Object args)
        {
            Object[] argC = (Object[])args;

            string strUser = (String)argC[0];
            string strPassword = (String)argC[1];
            string strIpAddr = (String)argC[2];
            string strPortNo = (String)argC[3];
            string strFaceDet = (String)argC[4];
            string strFaceServIP = (String)argC[5];
            string strFaceServPort = (String)argC[6];
            string strFaceThumbService = (String)argC[7];
            string strFaceDetsense = (String)argC[8];
            string strFaceAlgoId = (String)argC[9];
            string strFaceThumbQuality = (String)argC[10];
            string strFaceResp = (String)argC[11];
            string strErrMsg = (String)argC[12];

            // The response goes into slot 11 and the message into slot 12, as in
            // SetFaceDataS2Execute.
            strFaceResp = CydeRio.Utilities.ProtocolUnit.Protocol.Instance.SetFaceDataX265(strUser, strPassword, strIpAddr, strPortNo, strFaceDet, strFaceServIP, strFaceServPort, strFaceThumbService, strFaceDetsense, strFaceAlgoId, strFaceThumbQuality, ref strErrMsg);

            argC[11] = strFaceResp;
            argC[12] = strErrMsg;

            threadStatus = true;

            waitDispOffByThread();
            //
        }


        /// <summary>
        /// <para>DB上のカメラ情報取得</para>自局
        /// </summary>
        private bool cameraLicenseCheck()
        {
            bool retval = false;

            // カメラ数上限取得
            cameraNum = licenseCamCountFromDB();
            // The limit is LIMIT_CAMLIC and the count is the number of undeleted camera_info rows.
            // When the count query fails it returns 0 after showing its own message, so this check
            // then passes.
            cameraChNum = cameraCamCountFromDB();
            if (cameraChNum >= cameraNum)
            {
                string err = LangManager.Instance.GetMessage(20023021);
                string err2 = LangManager.Instance.GetMessage(20023022);
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(err + System.Environment.NewLine + err2, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return retval;
            }

            retval = true;
            return retval;
        }

        /// <summary>
        /// <para>カメラライセンス数を取得する。</para>
        /// </summary>
        private Int32 licenseCamCountFromDB()
        {
            // Returns the fixed LIMIT_CAMLIC; no database is read.
            Int32 resNum = LIMIT_CAMLIC;

            return resNum;
        }

        /// <summary>
        /// <para>DB上のカメラ情報取得する。</para>自局
        /// </summary>
        private Int32 cameraCamCountFromDB()
        {
            Int32 camCount = 0;

            // An empty host shows a message and gives a count of 0.
            if (strBrIpAddress == string.Empty)
            {
                string emsg = LangManager.Instance.GetMessage(20023018);
                string title = LangManager.Instance.GetMessage(10011003);

                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);

                return camCount;
            }

            // The connection text is Server=, then the host and a semicolon, then the port, user,
            // password and database parts from getOmmConnectSql3.
            string connectString = OMM_CONNECT_SQL1 + strBrIpAddress + ";" +
                                        getOmmConnectSql3();
            NpgsqlConnection dbconn = new NpgsqlConnection(connectString);
            try
            {
                // 接続
                dbconn.Open();
            }
            catch (Exception ex)
            {
                string emsg = LangManager.Instance.GetMessage(10021006);
                string title = LangManager.Instance.GetMessage(10011004);
                MessageBox.Show(emsg + System.Environment.NewLine + ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
                return camCount;
            }
            try
            {
                // Counts by reading every undeleted row. The connection is closed in finally. A
                // query error shows a message and returns the rows counted so far.
                const string commandText = "select * from camera_info where delete_flg = 0";
                NpgsqlCommand dbcom = new NpgsqlCommand(commandText, dbconn);
                NpgsqlDataReader dbreader = dbcom.ExecuteReader();
                while (dbreader.Read())
                {
                    camCount++;
                }
            }
            catch (Exception ex)
            {
                string emsg = LangManager.Instance.GetMessage(10021006);
                string title = LangManager.Instance.GetMessage(10011004);
                MessageBox.Show(emsg + System.Environment.NewLine + ex.Message, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                dbconn.Close();
            }

            return camCount;
        }

        /// <summary>
        /// <para>DB上にカメラ情報登録する。</para>
        /// </summary>
        private bool cameraRegistToDB(ref string emsg)
        {
            bool retval = false;

            // Reset first so the assign methods skip their work if the insert fails; the insert
            // fills in the new id.
            cameraInfoId = -1;

            string camIp = txtCameraIPA.Text;
            string camPort = txtCameraPort.Text;
            string camUser = txtUser.Text;
            string camPassword = txtPassword.Password;

            String Ssl = "";
            System.Nullable<bool> reqSsl = SslEnable.IsChecked;
            if (reqSsl == true)
            {
                Ssl = "1";
            }
            else
            {
                Ssl = "0";
            }



            // The GUID lengths, credentials, host and MAC are checked again here and reported
            // through emsg, which the caller shows.
            if ((txtGuid1.Text.Length < 3) || (txtGuid2.Text.Length < 5) || (txtGuid6.Text.Length < 12))
            {
                string emsg1 = LangManager.Instance.GetMessage(20023010);
                string emsg2 = LangManager.Instance.GetMessage(20023012);
                emsg = emsg1 + System.Environment.NewLine + emsg2;

                return retval;
            }

            if ((camUser == "") ||
                (camPassword == "") ||
                (camIp == "") ||
                (camPort == ""))
            {
                string emsg1 = LangManager.Instance.GetMessage(20023011);
                string emsg2 = LangManager.Instance.GetMessage(20023012);
                emsg = emsg1 + System.Environment.NewLine + emsg2;

                return retval;
            }

            if (strBrIpAddress == string.Empty)
            {
                emsg = LangManager.Instance.GetMessage(20023018);
                return retval;
            }

            string mac = tbkGetMacAddr.Text;
            if (Utility.Instance.macAddressCheck(mac, ":", false) == false)
            {
                emsg = LangManager.Instance.GetMessage(10022004);        // Ｍａｃアドレス
                return retval;
            }

            // アラーム通知設定分解
            string alarmTerms = GetAlarmNotificationTerminalString();

            // ConnectPostgre opens the BRK database on strBrIpAddress. The connection is closed
            // after the insert whatever its outcome.
            NpgsqlConnection dbconn = null;

            if (DbConnect.Instance.ConnectPostgre(strBrIpAddress, "BRK", ref dbconn, true) != true)
            {
                emsg = LangManager.Instance.GetMessage(10021002);

                return retval;
            }

            #region データベース設定内容

            String camGuid = guidGetText();

            String tempStr = camGuid.Substring(24, 12);



            // "delete_flg"の値
            long delFlg = 0;

            // Mac
            string camMac = mac.Substring(0, 2) + mac.Substring(3, 2) + mac.Substring(6, 2) + mac.Substring(9, 2) +
                            mac.Substring(12, 2) + mac.Substring(15, 2);

            // When mail alerts exist, MailEnable is 1 or 0 from the mail radio buttons. Otherwise
            // it is 99 when VI rules are managed and a terminal holds a rule, and 0 in every other
            // case. For 99 a UserToken built from the VI user and password with a fixed lifetime
            // argument becomes the template path; an exception there leaves the remaining fields
            // as they were.
            strMailEnable = "";
            #region  メール
            // メール通知有効／無効
            if (blAlarmMail)
            {
                if (RadioMailEnable.IsChecked == true)
                {
                    strMailEnable = "1";
                }
                else
                {
                    strMailEnable = "0";
                }
            }
            else if (HiddenSettingsManager.VIRuleManage)
            {
                if (_VIRuleSetting.Terminal > 0)
                {
                    GetVIRuleSettingUserPass();

                    strMailEnable = "99";
                    try
                    {
                        strMailAddr = _VIRuleSetting.RuleID.ToString() + "," + _VIRuleSetting.VIUser + "," + _VIRuleSetting.VIPass + "," + _VIRuleSetting.RuleName;
                        strMailTmpPath = new TokenAuth.UserToken(_VIRuleSetting.VIUser, _VIRuleSetting.VIPass, (Int64)630720000).Encrypt();
                        strMailImgSend = _VIRuleSetting.Terminal.ToString();
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    strMailEnable = "0";
                }
            }
            else
            {
                strMailEnable = "0";
            }
            #endregion

            #region  サムネイル画像
            // Backslashes become forward slashes before the path is saved, so a\b\c is stored as
            // a/b/c.
            String tempPath = strMailTmpPath.Replace(@"\","/");

            //カメラ情報登録(camera_info)
            camInfo.camera_id = delFlg;
            // camera_id takes delFlg, which is 0 for a new row. The GUID, the MAC without colons
            // and the connection values complete camInfo for cameraInfoInsert.
            camInfo.guid = camGuid;
            camInfo.mac_Address = camMac;
            camInfo.ip_address = camIp;
            camInfo.port = camPort;
            camInfo.user = camUser;
            camInfo.password = camPassword;
            #endregion
#endregion
            //
            if (DbCameraInfo.Instance.cameraInfoInsert(dbconn, camInfo,
                                                        alarmTerms,
                                                        strMailEnable, strMailAddr, strMailImgSend, tempPath, Ssl,
                                                        ref cameraInfoId, ref emsg) == false)
            {
            }
            else
            {
                retval = true;
            }

            DbConnect.Instance.ClosePostgre(dbconn);

            return retval;



        }
        /// <summary>
        /// <para>アラーム通知設定分解</para>
        /// </summary>
        private String GetAlarmNotificationTerminalString() {
            // When all terminals are selected, the string 0 is saved. Otherwise the ticked
            // terminal numbers are joined with commas in list order, and iounitMgrTermSeq is
            // appended when positive and not already present. Ticked 3 and 5 with seq 7 give
            // 3,5,7; nothing ticked with seq 7 gives 7; nothing ticked with seq 0 gives an empty
            // string.
            string alarmTerms_rtn = "";

            if (chkAllSel.IsChecked == true)
            {
                alarmTerms_rtn = "0";
            }
            else
            {
                bool contains_page = false;

                for (int i = 0; i < TerminalMapping.Count; i++)
                {
                    if (TerminalMapping[i].selState == true)
                    {
                        if (alarmTerms_rtn.Length != 0)
                        {
                            alarmTerms_rtn += ",";
                        }
                        alarmTerms_rtn += TerminalMapping[i].termNo;

                        if (iounitMgrTermSeq > 0 && TerminalMapping[i].termNo == iounitMgrTermSeq)
                        {
                            contains_page = true;
                        }
                    }
                }

                if (iounitMgrTermSeq > 0 && !contains_page)
                {
                    if (alarmTerms_rtn.Length != 0)
                    {
                        alarmTerms_rtn += ",";
                    }
                    alarmTerms_rtn += iounitMgrTermSeq;
                }
            }

            return alarmTerms_rtn;
        }

        /// <summary>
        /// <para>DB上のカメラ情報更新する。</para>
        /// </summary>
        private bool cameraRegistUpdateToDB(ref string emsg)
        {
            // Uses the same checks and mail encoding as cameraRegistToDB, with two differences.
            // The VI rule is saved only when a rule id other than 0 is chosen as well as a
            // terminal. camera_id is the id of the camera being edited.
            bool retval = false;

            string camIp = txtCameraIPA.Text;
            string camPort = txtCameraPort.Text;
            string camUser = txtUser.Text;
            string camPassword = txtPassword.Password;

            String Ssl = "";
            System.Nullable<bool> reqSsl = SslEnable.IsChecked;
            if (reqSsl == true)
            {
                Ssl = "1";
            }
            else
            {
                Ssl = "0";
            }

            if ((txtGuid1.Text.Length < 3) || (txtGuid2.Text.Length < 5) || (txtGuid6.Text.Length < 12))
            {
                string emsg1 = LangManager.Instance.GetMessage(20023010);
                string emsg2 = LangManager.Instance.GetMessage(20023012);
                emsg = emsg1 + System.Environment.NewLine + emsg2;
                return retval;
            }

            if ((camUser == "") ||
                (camPassword == "") ||
                (camIp == "") ||
                (camPort == ""))
            {
                string emsg1 = LangManager.Instance.GetMessage(20023011);
                string emsg2 = LangManager.Instance.GetMessage(20023012);
                emsg = emsg1 + System.Environment.NewLine + emsg2;
                return retval;
            }

            if (strBrIpAddress == string.Empty)
            {
                emsg = LangManager.Instance.GetMessage(20023018);
                return retval;
            }

            string mac = tbkGetMacAddr.Text;
            if (Utility.Instance.macAddressCheck(mac, ":", false) == false)
            {
                emsg = LangManager.Instance.GetMessage(10022004);        // Ｍａｃアドレス
                return retval;
            }

            // アラーム通知設定分解
            String alarmTerms = GetAlarmNotificationTerminalString();

            NpgsqlConnection dbconn = null;

            if (DbConnect.Instance.ConnectPostgre(strBrIpAddress, "BRK", ref dbconn, true) != true)
            {
                emsg = LangManager.Instance.GetMessage(10021002);
                return retval;
            }

            #region データベース設定内容
            //
            String camGuid = guidGetText();

            Int64 camInfoId = this.cameraInfoId;

            //Mac
            string camMac = mac.Substring(0, 2) + mac.Substring(3, 2) + mac.Substring(6, 2) + mac.Substring(9, 2) +
                            mac.Substring(12, 2) + mac.Substring(15, 2);

            #region パラメータ保存
            String mailEnable = "";
            #region  メール
            // メール通知有効／無効
            if (blAlarmMail)
            {
                if (RadioMailEnable.IsChecked == true)
                {
                    mailEnable = "1";
                }
                else
                {
                    mailEnable = "0";
                }
            }
            else if (HiddenSettingsManager.VIRuleManage)
            {
                // Both a terminal and a real rule id are required before the 99 encoding is
                // written.
                if (_VIRuleSetting.Terminal > 0 && _VIRuleSetting.RuleID != 0)
                {
                    GetVIRuleSettingUserPass();

                    mailEnable = "99";
                    try
                    {
                        strMailAddr = _VIRuleSetting.RuleID.ToString() + "," + _VIRuleSetting.VIUser + "," + _VIRuleSetting.VIPass + "," + _VIRuleSetting.RuleName;
                        strMailTmpPath = new TokenAuth.UserToken(_VIRuleSetting.VIUser, _VIRuleSetting.VIPass, (Int64)630720000).Encrypt();
                        strMailImgSend = _VIRuleSetting.Terminal.ToString();
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    mailEnable = "0";
                }
            }
            else
            {
                mailEnable = "0";
            }
            #endregion

            #region  サムネイル画像
            String tempPath = strMailTmpPath.Replace(@"\", "/");
            //カメラ情報登録(camera_info)
            camInfo.camera_id = camInfoId;
            camInfo.guid = camGuid;
            camInfo.mac_Address = camMac;
            camInfo.ip_address = camIp;
            camInfo.port = camPort;
            camInfo.user = camUser;
            camInfo.password = camPassword;
            #endregion

            #endregion

            //
            if (DbCameraInfo.Instance.cameraInfoUpdate(dbconn, camInfo,
                                                        alarmTerms,
                                                        mailEnable, strMailAddr, strMailImgSend, strMailTmpPath, Ssl,
                                                        ref emsg) == false)
            {
            }
            else
            {
                retval = true;
            }
            DbConnect.Instance.ClosePostgre(dbconn);
            //
            return retval;
            #endregion
        }
        /// <summary>
        /// <para>顔検知端末からカメラを登録解除する。</para>
        /// </summary>
        private bool cameraDeassignToDB()
        {
            bool retval = false;

            // An id of -1 means the camera has no record yet, so there is no link to remove.
            if (cameraInfoId == -1)
            {
                return retval;
            }

            long nodeInfoId = -1;

            // The matching node is the first NodeType 1 row in nodetbl whose address matches the
            // server the window opened with, and its AliveID keys the link row. With no match,
            // false is returned without touching the database.
            DataRow[] rows = nodetbl.Select("NodeTypeBrNo=0");
            //
            foreach (DataRow row in rows)
            {
                Int64 key = (Int64)row["AliveID"];
                string termIp = (String)row["IPA"];
                Int16 termType = (Int16)row["NodeType"];

                if ((termType == 1) && (Utility.Instance.ipV4AddressSameCheck(termIp, strBeforeFaceMatchingIp)))
                {
                    nodeInfoId = key;
                    break;
                }
            }

            if (nodeInfoId == -1)
            {
                return retval;
            }

            NpgsqlConnection dbconn = null;

            if (DbConnect.Instance.ConnectPostgre(strBrIpAddress, "BRK", ref dbconn, true) != true)
            {
                string emsg = LangManager.Instance.GetMessage(10021002);
                string title = LangManager.Instance.GetMessage(10011004);

                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Error);

                return retval;
            }
            string errMsg = string.Empty;
            // The link row is keyed by node id and camera id; a failure shows the helper's
            // message.
            if (DbCameraInfoLink.Instance.cameraInfoLinkDelete(dbconn, nodeInfoId, cameraInfoId, ref errMsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011004);

                MessageBox.Show(errMsg, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                retval = true;
            }
            DbConnect.Instance.ClosePostgre(dbconn);

            return retval;


        }
        /// <summary>
        /// <para>顔検知端末にカメラを登録する。</para>
        /// </summary>
        private bool cameraAssignToDB()
        {

            bool retval = false;
            if (cameraInfoId == -1)
            {
                return retval;
            }

            long nodeInfoId = -1;

            // Same lookup as cameraDeassignToDB, but against the current strFaceMatchingIp. With
            // no matching node, or no camera id, nothing is linked and false is returned.
            DataRow[] rows = nodetbl.Select("NodeTypeBrNo=0");
            //
            foreach (DataRow row in rows)
            {
                Int64 key = (Int64)row["AliveID"];
                string termIp = (String)row["IPA"];
                Int16 termType = (Int16)row["NodeType"];

                if ((termType == 1) && (Utility.Instance.ipV4AddressSameCheck(termIp, strFaceMatchingIp)))
                {
                    nodeInfoId = key;
                    break;
                }
            }

            if (nodeInfoId == -1)
            {
                return retval;
            }

            NpgsqlConnection dbconn = null;

            if (DbConnect.Instance.ConnectPostgre(strBrIpAddress, "BRK", ref dbconn, true) != true)
            {
                string emsg = LangManager.Instance.GetMessage(10021002);
                string title = LangManager.Instance.GetMessage(10011004);

                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Error);

                return retval;
            }
            string errMsg = string.Empty;
            if (DbCameraInfoLink.Instance.cameraInfoLinkInsert(dbconn, nodeInfoId, cameraInfoId, ref errMsg) == false)
            {
                string title = LangManager.Instance.GetMessage(10011004);

                MessageBox.Show(errMsg, title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            else
            {
                retval = true;
            }
            DbConnect.Instance.ClosePostgre(dbconn);

            return retval;



        }
        /// <summary>
        /// <para>顔検知端末にカメラを登録する。</para>
        /// </summary>
        private void cameraAssignUpdateToDB()
        {
#region Face_MachingIP変更
            // With no server when the window opened, a link is added. With a different server now,
            // the old link is removed and then the new one is added. With the same text, nothing
            // changes. The comparison is plain string equality.
            if (strBeforeFaceMatchingIp == string.Empty)
            {
                //
                // 現在設定なし
                //
                cameraAssignToDB();

            }
            else if (strBeforeFaceMatchingIp != strFaceMatchingIp)
            {
                //
                // 現在設定ありかつ前と異なっている。
                //
                cameraDeassignToDB();

                cameraAssignToDB();
            }
#endregion
        }
        private bool cameraAreaAssignToDB()
        {
            bool retval = false;
            // Keyed by the GUID text. An existing area row for that GUID is updated; otherwise one
            // is inserted. A failure of either shows the helper's message.
            String guid = guidGetText();
            NpgsqlConnection dbconn = null;

            if (DbConnect.Instance.ConnectPostgre(strBrIpAddress, "BRK", ref dbconn, true) != true)
            {
                string emsg = LangManager.Instance.GetMessage(10021002);
                string title = LangManager.Instance.GetMessage(10011004);

                MessageBox.Show(emsg, title, MessageBoxButton.OK, MessageBoxImage.Error);

                return retval;
            }

            string errMsg = string.Empty;

            if (DbAreaLinkedCameraInfo.Instance.areaLinkedcameraInfoCheck (dbconn, guid, ref errMsg) == false)
            {
                if (DbAreaLinkedCameraInfo.Instance.areaLinkedcameraInfoInsert(dbconn, guid, ref errMsg) == false)
                {
                    string title = LangManager.Instance.GetMessage(10011004);

                    MessageBox.Show(errMsg, title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    retval = true;
                }
            }
            else
            {
                if (DbAreaLinkedCameraInfo.Instance.areaLinkedcameraInfoUpdate(dbconn, guid, ref errMsg) == false)
                {
                    string title = LangManager.Instance.GetMessage(10011004);

                    MessageBox.Show(errMsg, title, MessageBoxButton.OK, MessageBoxImage.Error);
                }
                else
                {
                    retval = true;
                }
            }

            DbConnect.Instance.ClosePostgre(dbconn);

            return retval;
        }
        #region スレッド処理
        /// <summary>
        /// <para>処理待ちメッセージ表示</para>
        /// </summary>
        private void waitDispOn(string msg)
        {
            // ShowDialog does not return until the dialog is closed, which the worker triggers
            // through waitDispOffByThread. The UI thread keeps processing messages while it waits.
            MessageProc = new ProcessMessageWindow(msg, false);
            //アイドル処理ダイアログオープン
            MessageProc.ShowDialog();
        }

        /// <summary>
        /// <para>スレッドから、処理待ちメッセージ消去</para>
        /// </summary>
        delegate void messageDelegate();
        private void waitDispOffByThread()
        {
            try
            {
                // Dispatcher.Invoke runs waitDispOff on the UI thread, which owns the dialog, and
                // waits for it to finish. Errors are only logged.
                this.Dispatcher.Invoke(new messageDelegate(waitDispOff), null);
            }
            catch (Exception ex)
            {
                Console.WriteLine("waitDispOffByThread: " + ex.Message);
            }
        }

        /// <summary>
        /// <para>処理待ちメッセージ消去</para>
        /// </summary>
        private void waitDispOff()
        {
            try
            {
                MessageProc.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("waitDispOff: " + ex.Message);
            }
        }
        #endregion

        #region 登録端末一覧（シールド対応)
        private void terminalMappingAll(DataTable dt, string terminals)
        {
            bool selState = false;
            bool allSel = false;
            Int16 seq = 0;
            string strSeq = "";
            string type = "";
            string host = "";
            string port = "";
            string termType = "";
            string remarks = "";
            char[] delimiterChars = { ',' };
            // terminals is a comma list of terminal numbers, and an entry of 0 anywhere ticks
            // every row. An empty string splits into one empty entry, which ticks nothing.
            string[] termArray = terminals.Split(delimiterChars);

            for (int i = 0; i < termArray.Length; i++)
            {
                if (termArray[i] == "0")
                {
                    allSel = true;
                    break;
                }
            }

            terminalMappingClear();

            foreach (DataRow row in dt.Rows)
            {
                #region 機能毎情報編集

                selState = false;
                host = (string)row["Host"];

                // Rows with an empty Host, or with a null or empty Port, are left out of the list.
                if (host == "")
                {
                    continue;
                }

                port = row.Field<string>("Port");

                if (String.IsNullOrEmpty(port))
                {
                    continue;
                }

                // Seq is compared as text, so the list 2,4 ticks the rows whose Seq is 2 or 4,
                // while an entry 02 would not match Seq 2.
                seq = Convert.ToInt16(row["Seq"]);
                strSeq = seq.ToString();
                if (allSel)
                {
                   selState = true;

                }
                else
                {
                    for (int j = 0; j < termArray.Length; j++)
                    {
                        if (strSeq == termArray[j])
                        {
                            selState = true;
                            break;
                        }
                    }
                }

                type = (string)row["Type"];
                termType = DtTerminalInfo.Instance.terminalTypeToItem(type);
                remarks = (string)row["Remarks"];

                MappingItemTerminalInfo2 item = new MappingItemTerminalInfo2(selState, seq, termType, host, port, remarks);
                terminal_mapping.Add(item);
                #endregion
            }

            // Setting chkAllSel raises chkAllSel_Checked or chkAllSel_Unchecked when the value
            // changes. Those handlers tick every row or show the list.
            chkAllSel.IsChecked = allSel;
            terminalMappingView();
        }
        private void terminalMappingClear()
        {
            try
            {
                // Clearing the backing collection also empties the bound read-only view.
                terminal_mapping.Clear();
                GC.Collect();
                terminalMappingView();
            }
            catch (Exception e)
            {
                string title = LangManager.Instance.GetMessage(10011003);
                MessageBox.Show(e.Message, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void terminalMappingView()
        {
            LViewTerminalList.ItemsSource = TerminalMapping;
        }



        private void chkAllSel_Checked(object sender, RoutedEventArgs e)
        {
            // Ticks every row and hides the list. Unticking the box later only shows the list
            // again, so all rows stay ticked.
            for (int i = 0; i < TerminalMapping.Count; i++)
            {
                TerminalMapping[i].selState = true;
            }
            LViewTerminalList.Visibility = Visibility.Hidden;

            //
            InitVIRule();
        }

        private void chkAllSel_Unchecked(object sender, RoutedEventArgs e)
        {

            LViewTerminalList.Visibility = Visibility.Visible;

            //
            InitVIRule();
        }

        private void lstItem_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unticking any row also unticks the all-terminals box.
            chkAllSel.IsChecked = false;

            int itemIndex = LViewTerminalList.SelectedIndex;

            if (itemIndex == -1)
            {
                return;
            }

            //
            InitVIRule();
        }

        private void lstItem_Checked(object sender, RoutedEventArgs e)
        {
            int itemIndex = LViewTerminalList.SelectedIndex;

            if (itemIndex == -1)
            {
                return;
            }

            //
            InitVIRule();
        }
        #endregion
        #region アラームメール送信
        private void btnAlarmMail_Click(object sender, RoutedEventArgs e)
        {
            // A non-numeric image-send value is passed as 0. The dialog's values are kept only
            // when its CloseStatus is 1.
            int imgSend = 0;
            if (!int.TryParse(strMailImgSend, out imgSend))
            {
                imgSend = 0;
            }

            AlarmSetup dlg = new AlarmSetup(strMailAddr, strMailTmpPath, imgSend, 1);
            dlg.ShowDialog();

            if (dlg.CloseStatus == 1)
            {
                strMailAddr = dlg.DestMailAddr;
                strMailTmpPath = dlg.MailTemplatePath;
                strMailImgSend = dlg.MailImgSend.ToString();
            }
        }

        private void RadioMailEnable_Checked(object sender, RoutedEventArgs e)
        {
            // After setup, enabling mail shows the settings button and disabling mail hides it.
            if (RadioMailEnable.IsChecked == true && InitWindow)
            {
                btnAlarmMail.Visibility = Visibility.Visible;
            }
        }

        private void RadioMailDisable_Checked(object sender, RoutedEventArgs e)
        {
            if (RadioMailDisable.IsChecked == true && InitWindow)
            {
                btnAlarmMail.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        /// <summary>
        /// <para>ウィンドウロード処理</para>
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs after the constructor. The mail controls appear only when mail alerts are
            // available, and the mail button only when mail is enabled.
            if (blAlarmMail == false)
            {
                //
                // メール設定ＯＦＦ: 表示制御
                //
                lblMailSend.Visibility = Visibility.Hidden;
                RadioMailEnable.Visibility = Visibility.Hidden;
                RadioMailDisable.Visibility = Visibility.Hidden;
                btnAlarmMail.Visibility = Visibility.Hidden;
            }
            else
            {
                lblMailSend.Visibility = Visibility.Visible;
                RadioMailEnable.Visibility = Visibility.Visible;
                RadioMailDisable.Visibility = Visibility.Visible;

                if (RadioMailEnable.IsChecked == true)
                {
                    btnAlarmMail.Visibility = Visibility.Visible;
                }
                else
                {
                    btnAlarmMail.Visibility = Visibility.Hidden;
                }
            }

            bool ssl = false;

            System.Nullable<bool> reqSsl = SslEnable.IsChecked;
            if (reqSsl == true)
            {
                ssl = true;
            }

            // Both SSL states set the server port to 80, replacing the port copied from the node
            // row in the constructor.
            if (ssl == true)
            {
                txtServerPort.Text = "80";
            }
            else
            {
                txtServerPort.Text = "80";
            }
        }

        private void CbxSuperDynamic_SelectionSet(object sender, RoutedEventArgs e)
        {

        }

        private void CbxNumOfImage_SelectionSet(object sender, RoutedEventArgs e)
        {

        }

        private void CbxServerIPA_SelectionChanged(object sender, RoutedEventArgs e)
        {

        }

        private void SslEnable_Checked(object sender, RoutedEventArgs e)
        {
            //
            // SSL通信：80->443
            //
            if (InitWindow == false) return;

            // After setup, choosing SSL switches the camera port to 443, and choosing plain HTTP
            // switches it back to 80; either way any custom port is overwritten.
            txtCameraPort.Text = "443";
        }

        private void SslDisable_Checked(object sender, RoutedEventArgs e)
        {
            //
            // HTTP通信：443->80
            //
            if (InitWindow == false) return;

            txtCameraPort.Text = "80";
        }

        private void txtCameraPort_TextChanged(object sender, TextChangedEventArgs e)
        { portNoCheck(sender, e); }

        private void txtServerPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            portNoCheck(sender, e);
        }

        private void portNoCheck(object sender, TextChangedEventArgs e)
        {
            TextBox txtbx = (TextBox)sender;

            // When the text is not a valid port, its last character is dropped and the caret moves
            // back one. The assignment raises TextChanged again, and the shorter text is checked
            // in turn until it passes or is empty.
            if (String.IsNullOrEmpty(txtbx.Text) == false)
            {
                bool rt;
                rt = Utility.Instance.portNoCheck(txtbx.Text, false);

                if (rt == false)
                {
                    String strBuf;
                    strBuf = txtbx.Text.Substring(0, txtbx.Text.Length - 1);
                    Int32 idx = txtbx.CaretIndex;
                    idx--;
                    txtbx.Text = strBuf;
                    txtbx.CaretIndex = idx;
                }
            }
        }

        private void rbtnSslOn_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void rbtnSslOff_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void btnFaceSslOn_Click(object sender, RoutedEventArgs e)
        {
            // bsSsl 1 is sent with X265 face requests and makes faceParmGet show 443 when the
            // camera reports no port. The chosen button turns orange and the other turns grey.
            bsSsl = 1;
            rbtnBsSslOn.IsChecked = true;

            btnFaceSslOff.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 170, 170, 170));
            btnFaceSslOn.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 128, 0));
        }

        private void btnFaceSslOff_Click(object sender, RoutedEventArgs e)
        {
            bsSsl = 0;
            rbtnBsSslOff.IsChecked = true;

            btnFaceSslOff.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 128, 0));
            btnFaceSslOn.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 170, 170, 170));
        }

        /// <summary>
        /// The VI rule kept for one terminal. It is filled from a stored 99 row, from the rule
        /// combo and from the VI user and password boxes. It is written back as
        /// id,user,password,name when saving.
        /// </summary>
        public class VIRuleMapping
        {
            public Int64 Terminal;
            public uint RuleID;
            public string RuleName;
            public string VIUser;
            public string VIPass;
        }
        private VIRuleMapping _VIRuleSetting = new VIRuleMapping();

        /// <summary>
        /// <para>調整ルール情報取得</para>
        /// </summary>
        private void GetVIRuleInfo()
        {
            // The list always starts with the placeholder id 0, so choosing it means no rule.
            vm.VIRules.Clear();
            vm.VIRules.Add(new IDName(0, _VIRuleNoSelect));

            if (LViewTerminalList.IsVisible && LViewTerminalList.SelectedItem != null)
            {
                MappingItemTerminalInfo2 selTerm = LViewTerminalList.SelectedItem as MappingItemTerminalInfo2;
                if (selTerm != null)
                {
                    string termTypeItem__ = DtTerminalInfo.Instance.itemToTerminalType(selTerm.termType);
                    // Characters 3 to 5 of the type code are replaced with 000 before comparing,
                    // so every version of the VI server type matches: 010072001 becomes 010000001.
                    string termType__ = termTypeItem__.Substring(0, 3) + NOVERSION + termTypeItem__.Substring(6, 3);
                    if (termType__ == TERM_VISERVER)
                    {
                        int termPort = 9000;
                        // The terminal's port must parse as a number, or only the placeholder
                        // remains. Rule keys that are not unsigned numbers are skipped.
                        if (int.TryParse(selTerm.termPort, out termPort))
                        {
                            System.Collections.Generic.Dictionary<string, string> ruleList = VIUtility.getRuleList(selTerm.termIpa, termPort);
                            if (ruleList != null)
                            {
                                foreach (System.Collections.Generic.KeyValuePair<string, string> rule in ruleList)
                                {
                                    uint id = 0;
                                    if (UInt32.TryParse(rule.Key, out id))
                                    {
                                        vm.VIRules.Add(new IDName(id, rule.Value));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            SelectVIRule();
        }

        /// <summary>
        /// <para>コンボボックス初期化処理</para>
        /// </summary>
        private void InitVIRule()
        {
            // Saves the user and password now in the panel before the panel is rebuilt for the
            // newly selected terminal.
            GetVIRuleSettingUserPass();

            if (HiddenSettingsManager.VIRuleManage)
            {
                if (LViewTerminalList.IsVisible && LViewTerminalList.SelectedItem != null)
                {
                    MappingItemTerminalInfo2 selTerm = LViewTerminalList.SelectedItem as MappingItemTerminalInfo2;
                    // The panel appears only for a ticked VI server terminal. The saved rule, user
                    // and password are restored only when that terminal owns the rule.
                    if (selTerm != null && selTerm.selState)
                    {
                        string termTypeItem__ = DtTerminalInfo.Instance.itemToTerminalType(selTerm.termType);
                        string termType__ = termTypeItem__.Substring(0, 3) + NOVERSION + termTypeItem__.Substring(6, 3);
                        if (termType__ == TERM_VISERVER)
                        {
                            panelVIRule.Visibility = Visibility.Visible;

                            vm.VIRules.Clear();
                            vm.VIRules.Add(new IDName(0, _VIRuleNoSelect));

                            if (selTerm.termNo == _VIRuleSetting.Terminal)
                            {
                                vm.VIRules.Add(new IDName(_VIRuleSetting.RuleID, _VIRuleSetting.RuleName));
                                vm.VIUser = _VIRuleSetting.VIUser;

                                // PasswordBox must be accessed on the UI thread. A call from
                                // another thread is marshalled through Dispatcher.Invoke.
                                if (this.Dispatcher.CheckAccess())
                                {
                                    pssVIPassword.Password = _VIRuleSetting.VIPass;
                                }
                                else
                                {
                                    this.Dispatcher.Invoke(new System.Action(() => {
                                        pssVIPassword.Password = _VIRuleSetting.VIPass;
                                    }));
                                }
                            }
                            SelectVIRule();
                            return;
                        }
                    }
                }
            }
            // For any other selection the panel is hidden and the list keeps only the placeholder.
            panelVIRule.Visibility = Visibility.Hidden;

            vm.VIRules.Clear();
            vm.VIRules.Add(new IDName(0, _VIRuleNoSelect));
        }

        /// <summary>
        /// <para>コンボボックス選択処理</para>
        /// </summary>
        private void SelectVIRule()
        {
            if (HiddenSettingsManager.VIRuleManage)
            {
                if (LViewTerminalList.IsVisible && LViewTerminalList.SelectedItem != null)
                {
                    MappingItemTerminalInfo2 selTerm = LViewTerminalList.SelectedItem as MappingItemTerminalInfo2;
                    if (selTerm != null)
                    {
                        string termTypeItem__ = DtTerminalInfo.Instance.itemToTerminalType(selTerm.termType);
                        string termType__ = termTypeItem__.Substring(0, 3) + NOVERSION + termTypeItem__.Substring(6, 3);
                        if (termType__ == TERM_VISERVER)
                        {
                            // Selects the saved rule when the selected terminal owns it and the
                            // list holds its id. Otherwise the first entry, the placeholder, is
                            // selected.
                            if (_VIRuleSetting.Terminal == selTerm.termNo)
                            {
                                foreach (IDName item in vm.VIRules)
                                {
                                    if (_VIRuleSetting.RuleID == item.ID)
                                    {
                                        vm.VIRuleSelected = item;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (vm.VIRules.Count > 0)
            {
                vm.VIRuleSelected = vm.VIRules[0];
            }
        }

        /// <summary>
        /// <para>調整ルール情報格納</para>
        /// </summary>
        private void GetVIRuleSetting()
        {
            if (HiddenSettingsManager.VIRuleManage)
            {
                if (LViewTerminalList.IsVisible && LViewTerminalList.SelectedItem != null)
                {
                    MappingItemTerminalInfo2 selTerm = LViewTerminalList.SelectedItem as MappingItemTerminalInfo2;
                    if (selTerm != null)
                    {
                        string termTypeItem__ = DtTerminalInfo.Instance.itemToTerminalType(selTerm.termType);
                        string termType__ = termTypeItem__.Substring(0, 3) + NOVERSION + termTypeItem__.Substring(6, 3);
                        if (termType__ == TERM_VISERVER)
                        {
                            // Choosing a rule moves the saved rule to the selected terminal. Only
                            // one rule is held, so a rule kept for another terminal is replaced.
                            if (vm.VIRuleSelected != null)
                            {
                                _VIRuleSetting.Terminal = selTerm.termNo;
                                _VIRuleSetting.RuleID = vm.VIRuleSelected.ID;
                                _VIRuleSetting.RuleName = vm.VIRuleSelected.Name;
                                _VIRuleSetting.VIUser = vm.VIUser;

                                if (this.Dispatcher.CheckAccess())
                                {
                                    _VIRuleSetting.VIPass = pssVIPassword.Password;
                                }
                                else
                                {
                                    this.Dispatcher.Invoke(new System.Action(() => {
                                        _VIRuleSetting.VIPass = pssVIPassword.Password;
                                    }));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// <para>調整ルール情報格納（ユーザー情報）</para>
        /// </summary>
        private void GetVIRuleSettingUserPass()
        {
            if (HiddenSettingsManager.VIRuleManage)
            {
                // The saved user and password are updated only when the rule combo is visible and
                // holds a real rule, with an id other than 0.
                if (cmbVIRule.IsVisible)
                {
                    if (vm.VIRuleSelected != null && vm.VIRuleSelected.ID != 0)
                    {
                        _VIRuleSetting.VIUser = vm.VIUser;

                        if (this.Dispatcher.CheckAccess())
                        {
                            _VIRuleSetting.VIPass = pssVIPassword.Password;
                        }
                        else
                        {
                            this.Dispatcher.Invoke(new System.Action(() => {
                                _VIRuleSetting.VIPass = pssVIPassword.Password;
                            }));
                        }
                    }
                }
            }
        }

        private void rBtnMaskForceSet_Checked(object sender, RoutedEventArgs e)
        {
            // Forcing shows the mask controls. CbxMaskDetect_Get then reads the combo even if the
            // camera reported no mask level.
            lblMaskDetect.Visibility = Visibility.Visible;
            CbxMaskDetect.Visibility = Visibility.Visible;
        }

        private void rBtnMaskForceSet_Unchecked(object sender, RoutedEventArgs e)
        {
            lblMaskDetect.Visibility = Visibility.Hidden;
            CbxMaskDetect.Visibility = Visibility.Hidden;
        }

        #endregion

        /// <summary>
        /// -1 from construction until an add or update button is pressed, then 0 whatever the save
        /// result. Because the field is static, all CameraAdd windows share one value.
        /// </summary>
        public static int _cameraAddStatus = -1;

        private string getOmmConnectSql2()
        {
            return
                OMM_CONNECT_SQL21 + MainWindow.p3 + ";" +
                OMM_CONNECT_SQL22;
        }

        /// <summary>
        /// Port, user, password and database part of the connection string, with the password taken
        /// from MainWindow.p1.
        /// </summary>
        private string getOmmConnectSql3()
        {
            return
                OMM_CONNECT_SQL31 + MainWindow.p1 + ";" +
                OMM_CONNECT_SQL32;
        }

        #region VIルール情報クラス
        /// <summary>
        /// Bindable state of the VI rule panel. Each setter raises RaisePropertyChanged with the
        /// property name so bound controls refresh. Items added to VIRules notify through the
        /// collection itself, without calling the setter.
        /// </summary>
        public class CameraAddViewModel : ViewModel
        {
            private ObservableCollection<IDName> _VIRules = new ObservableCollection<IDName>();
            public ObservableCollection<IDName> VIRules
            {
                get { return _VIRules; }
                set { _VIRules = value; RaisePropertyChanged("VIRules"); }
            }

            private IDName _VIRuleSelected = null;
            public IDName VIRuleSelected
            {
                get { return _VIRuleSelected; }
                set { _VIRuleSelected = value; RaisePropertyChanged("VIRuleSelected"); }
            }

            private string _VIUser = null;
            public string VIUser
            {
                get { return _VIUser; }
                set { _VIUser = value; RaisePropertyChanged("VIUser"); }
            }
        }
        /// <summary>
        /// Rule entry shown in the combo. ID 0 is the placeholder, and other IDs come from the VI
        /// server's rule list or from the saved rule.
        /// </summary>
        public class IDName
        {
            public uint ID { get; set; }
            public string Name { get; set; }

            public IDName(uint id, string name)
            {
                ID = id;
                Name = name;
            }
        }
        #endregion
    }
}
