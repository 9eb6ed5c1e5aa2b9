/*
 * Hosts a WPF server-configuration page that keeps broker, face-match, camera, terminal and
 * IO-unit settings in DataTables and in observable collections shown to the views through
 * read-only wrappers. Construction builds those wrappers, loads the XAML, shows the broker page,
 * creates the tables and binds the camera-assignment table to the face-match page's list. It then
 * looks up the broker IP address. Only when that lookup succeeds with a non-empty address does the
 * server selector gain the address and the system tree get loaded. Many fields hold values read
 * back from database records, whose field positions are given by the index constants declared
 * here.
 */
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.IO.Ports;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using CydeRio.MapView;
using CydeRio.SubWindows;
using CydeRio.UserControls;

namespace CydeRio.PageView
{
    /// <summary>
    /// Interaction logic for ServerConfigPageView.xaml
    /// </summary>
    public partial class ServerConfigPageView : System.Windows.Controls.UserControl
    {
        #region 定数
        /// <summary>
        /// This is a relative path, so the node files named below resolve against the process's
        /// current working directory, not the folder of the executable.
        /// </summary>
        public const string SERVER_NODE_FILE_PATH = @"./";  // Edited 2015-06-16
        public const string BROKER_NODE_FILE_NAME = "brokerServerNode.txt";
        public const string FM_NODE_FILE_NAME = "fmServerNode.txt";

        /// <summary>
        /// Unlike the node-file path this one is absolute, so the face data file is looked for at
        /// the same place whatever the working directory is.
        /// </summary>
        private const string FACE_DATA_FILE_PATH = @"C:/ASF900/tool/";
        private const string FACE_DATA_FILE_NAME = "facedata.txt";

        /// <summary>
        /// These are key=value connection string fragments: a Server= prefix, a loopback host, then
        /// two user/port/database pairs, one for OMM and one for BRK. Each user fragment ends at
        /// Password=, so a password value and a semicolon have to come between it and its Database=
        /// fragment for the joined string to parse.
        /// </summary>
        private const string OMM_CONNECT_SQL1  = "Server=";
        private const string OMM_LOCAL_SERVER  = "127.0.0.1";
        private const string OMM_CONNECT_SQL21 = "Port=5432;User Id=OMM_USER;Password=";
        private const string OMM_CONNECT_SQL22 = "Database=OMM;";
        private const string OMM_CONNECT_SQL31 = "Port=5432;User Id=BRK_USER;Password=";
        private const string OMM_CONNECT_SQL32 = "Database=BRK;";

        // Redis走査取得したデータベースNODEの項目配列定数 Added 2016-10-24
        private const int DB_NODE_ALIVEID = 0;
        /// <summary>
        /// Node records are read as arrays, and these constants give each field's position, from
        /// ALIVEID at 0 to REDUN at 6. The short codes below reuse 0 and 1 for two unrelated
        /// meanings, node kind and redundancy role, so a 0 can only be read correctly by knowing
        /// which field it came from.
        /// </summary>
        private const int DB_NODE_IPA     = 1;
        private const int DB_NODE_PORT    = 2;
        private const int DB_NODE_TYPE    = 3;
        private const int DB_NODE_TYPENO  = 4;
        private const int DB_NODE_TYPEBRNO= 5;
        private const int DB_NODE_REDUN   = 6;
        private const short DB_DEF_BROKER_NODE = 0;
        private const short DB_DEF_FM_NODE     = 1;
        private const short DB_DEF_REDCY_ACT   = 0;
        private const short DB_DEF_REDCY_STB   = 1;

        // Redis走査取得したデータベースLINKの項目配列定数 Added 2016-10-24
        private const int DB_LINK_SERVEID = 0;
        /// <summary>
        /// Link records use positions 0 to 2; two of these fields share their names with fields of
        /// the node and camera-info records.
        /// </summary>
        private const int DB_LINK_ALIVEID = 1;
        private const int DB_LINK_CAMINFID= 2;

        // Redis走査取得したデータベースCAMINFの項目配列定数 Added 2016-10-24
        private const int DB_CAMINF_CAMINFID  =  0;
        /// <summary>
        /// Camera-info records use sixteen positions, 0 to 15, with no gaps, so an array read for
        /// one record needs at least 16 elements before DB_CAMINF_STREAM_RESOL can be indexed.
        /// </summary>
        private const int DB_CAMINF_CAMID     =  1;
        private const int DB_CAMINF_GUID      =  2;
        private const int DB_CAMINF_MAC       =  3;
        private const int DB_CAMINF_IPA       =  4;
        private const int DB_CAMINF_PORT      =  5;
        private const int DB_CAMINF_USER      =  6;
        private const int DB_CAMINF_PASS      =  7;
        private const int DB_CAMINF_TERMS     =  8;
        private const int DB_CAMINF_MAIL_ENABLE= 9;
        private const int DB_CAMINF_MAIL_ADDR = 10;
        private const int DB_CAMINF_MAIL_TMP_PATH = 11;
        private const int DB_CAMINF_MAIL_IMAGE_SND = 12;
        private const int DB_CAMINF_STREAM_ASPECT = 13;
        private const int DB_CAMINF_SSL       = 14;
        private const int DB_CAMINF_STREAM_RESOL = 15; //Added 2017-04-28

        private const int SORT_DIR_ASC  = 1;
        private const int SORT_DIR_DESC = 0;

        // Redis走査取得した管理端末の項目配列定数値 Added 2016-12-16
        private const int _DB_TERM_SEQ       = 6;
        /// <summary>
        /// Terminal positions are listed out of numeric order: SEQ is 6, between TYPE at 5 and USER
        /// at 7. Every value from 0 to 14 is used exactly once, so a terminal record needs at least
        /// 15 fields.
        /// </summary>
        private const int _DB_TERM_MAC       = 0;
        private const int _DB_TERM_REMARKS   = 1;
        private const int _DB_TERM_HOST      = 2;
        private const int _DB_TERM_PORT      = 3;
        private const int _DB_TERM_DIVI      = 4;
        private const int _DB_TERM_TYPE      = 5;
        private const int _DB_TERM_USER      = 7;
        private const int _DB_TERM_PASS      = 8;
        private const int _DB_TERM_KEYNO     = 9;
        private const int _DB_TERM_USERC     = 10;
        private const int _DB_TERM_PASSC     = 11;
        private const int _DB_TERM_ALARME    = 12;
        private const int _DB_TERM_APORT     = 13;
        private const int _DB_TERM_ASSL      = 14;
        

        // Redis走査取得したIO装置情報の項目配列定数値 Added 2016-12-22
        private const int _DB_IOUNIT_ID      = 5;
        /// <summary>
        /// IO unit positions run 0 to 5, with the id last at 5, after the five descriptive fields.
        /// </summary>
        private const int _DB_IOUNIT_REMARKS = 0;
        private const int _DB_IOUNIT_HOST    = 1;
        private const int _DB_IOUNIT_PORT    = 2;
        private const int _DB_IOUNIT_MODEL   = 3;
        private const int _DB_IOUNIT_POLLTM  = 4;

        // IO装置アクション情報 Added 2017-03-02
        private const int _DB_IOACT_IOACTID    = 0;
        /// <summary>
        /// IO action records use positions 0 to 4; the CAMINFOID and IOUNITID fields share their
        /// names with the camera-info and IO unit ids above.
        /// </summary>
        private const int _DB_IOACT_CAMINFOID  = 1;
        private const int _DB_IOACT_IOUNITID   = 2;
        private const int _DB_IOACT_BITPOS     = 3;
        private const int _DB_IOACT_DWELLTIME  = 4;

        //  Added 2018-04-16
        private const int DEF_MODE_NODESET = 0; 
        private const int DEF_MODE_CAMASSIGN = 1; 

        private const short DEF_MAX_FMNODE_NUM = 10;
        #endregion

        private string strBrkIpAddress;
        private string strFmIpAddress;
        private string strBrkMacAddress;
        private string strFmMacAddress;
        /// <summary>
        /// Unlike the neighbouring fields this one is static, so all instances of the page share
        /// one value, and setting it in one page changes it for every other.
        /// </summary>
        private static string strCameraIpAddress;
        
        #region camera face param
        /// <summary>
        /// Each face parameter key ends with a comma, so a value appended directly after a key is
        /// already separated from it.
        /// </summary>
        private const string FACEPARAM_FACEDETECT = "FACEDETECT,";
        private const string FACEPARAM_FACEDETECTSENSE = "FACEDETECTSENSE,";
        private const string FACEPARAM_THUMB = "THUMB,";
        private const string FACEPARAM_THUMB_ADDR = "THUMB_ADDR,";
        private const string FACEPARAM_THUMB_PORT = "THUMB_PORT,";
        private const string FACEPARAM_THUMB_SERVICE = "THUMB_SERVICE,";
        private const string FACEPARAM_THUMB_ADDR2 = "THUMB_ADDR2,";
        private const string FACEPARAM_THUMB_PORT2 = "THUMB_PORT2,";
        private const string FACEPARAM_THUMB_SERVICE2 = "THUMB_SERVICE2,";
        private const string FACEPARAM_THUMB_ALGO = "THUMB_ALGO,";
        private const string FACEPARAM_THUMB_SUPER_DYNAMIC = "MEGASD,";
        private const string FACEPARAM_THUMB_CYCLE = "THUMB_CYCLE,";
        private const string FACEPARAM_MASK_DETECT = "THUMB_MASK,";
        private const string FACEPARAM_MASK_DETLVL = "THUMB_MASK_LEVEL,";
        
        /// <summary>
        /// Mask detection levels run from 0 (off) to 5 in steps of one; the default of 3 has the
        /// same value as MASK_DETLVL_MIDDLE.
        /// </summary>
        private const int MASK_DETLVL_OFF = 0;
        private const int MASK_DETLVL_LOW = 1;
        private const int MASK_DETLVL_MIDDLE_L = 2;
        private const int MASK_DETLVL_MIDDLE = 3;
        private const int MASK_DETLVL_MIDDLE_H = 4;
        private const int MASK_DETLVL_HIGH = 5;
        private const int MASK_DETLVL_DEFAULT = 3;

        private string strFaceDetectionSv    = "";
        private string strFaceServIPSv       = "";
        private string strFaceServPortSv     = "";
        private string strFaceThumbServiceSv = "";
        private string strFaceServ2IPSv      = "";
        private string strFaceServ2PortSv    = "";
        private string strFaceThumbService2Sv= "";
        private string strFaceAlgoIdSv       = "";
        private string strFaceBaseDetSv      = "";
        private string strFaceSenseSv        = "";
        private string strFaceSuperDynamic   = "";
        private string strFaceTransCycle     = "";
        #endregion

        private string strClientIpAddress;
        private string strClientMacAddress;
        private string strClientType;

        private string strIoUnitIpAddress;
        private string strIoUnitPort;

        private string strS2Installid = string.Empty;

        private bool   bS2Camera      = false;
        private bool   bX265Camera    = false;

        /// <summary>
        /// アラームメール送信有無の取得及び設定を行います。
        /// </summary>
        public bool AlarmMailEnabel
        {
            get { return _alarmMailEnable; }
            set{ this._alarmMailEnable = value ;}
        }
        /// <summary>
        /// Backing field for AlarmMailEnabel; the property reads and writes it with no checks and
        /// raises no change notification.
        /// </summary>
        private bool _alarmMailEnable = false;
        private string strMailEnable   = "";
        private string strMailAddr     = "";
        private string strMailTmpPath  = "";
        private string strMailImgSend  = "";

        #region acc terminals
        // 2018-10-11 ACC対応 管理端末コード
        private const string ASM970 = "970";
        /// <summary>
        /// ASM970 and ASC970 have the same code, 970, so the two are told apart only by the viewer
        /// type appended in the TERM_ values.
        /// </summary>
        private const string ASC970 = "970";
        private const string ASM200 = "200";
        private const string ASM300 = "300";
        private const string GSC = "000";
        private const string VIS = "010";
        private const string VIC = "020";
        private const string MISTONES = "030";
        private const string MISTONEC = "040";
        private const string FACEAS = "980";
        private const string OTHER = "990";
        // ↓2019-11-12 IO管理装置情報をサーバ設定タブに表示する対応
        private const string IOMGR = "999";

        // 管理端末バージョン(例：Ver.1.00は100)
        private const string NOVERSION = "000";
        /// <summary>
        /// Versions are three-digit strings, and the same string recurs across products: ASM970V10,
        /// ASC970V10 and ASM300V1 are all 100. A version therefore means something only together
        /// with its product code.
        /// </summary>
        private const string ASM970V10 = "100";
        private const string ASM970V11 = "110";
        private const string ASC970V10 = "100";
        private const string ASC970V11 = "110";
        private const string ASM200V2 = "220";
        private const string ASM200V3 = "320";
        private const string ASM300V1 = "100";
        private const string GSCV052 = "052";
        private const string VISV072 = "072";
        private const string VI_V2 = "200";

        // ビューワタイプ
        private const string DESK = "000";
        /// <summary>
        /// Viewer types are the three-digit suffixes 000, 001 and 002.
        /// </summary>
        private const string CENTER = "001";
        private const string P2P = "002";

        //  2018-10-11 ACC対応 管理端末データベース設定値
        private const string TERM_ASM970 = ASM970 + NOVERSION + DESK;                       // Y匚.1.00    管理端末
        /// <summary>
        /// Each TERM_ value is nine characters long: product code, then version, then viewer type.
        /// For example, TERM_ASC970 is 970 + 000 + 001 = 970000001, and TERM_ASM970 differs only in
        /// its last three digits, 970000000. TERM_IOMANAGER spells its version as a literal 000,
        /// the same value as NOVERSION, giving 999000001. TERM_DEFAULT_TYPE_GSC carries a real
        /// version: 000 + 052 + 000 = 000052000.
        /// </summary>
        private const string TERM_ASC970 = ASC970 + NOVERSION + CENTER;                     // Y匚.1.00    センタ
        private const string TERM_ASM200 = ASM200 + NOVERSION + P2P;                        // A・SM200    管理端末
        private const string TERM_ASM300 = ASM300 + NOVERSION + P2P;                        // ASM-300     管理端末
        private const string TERM_GSCDESK = GSC + NOVERSION + DESK;                         // GSC         管理端末
        private const string TERM_GSCCENTER = GSC + NOVERSION + CENTER;                     // GSC         センタ
        private const string TERM_VISERVER = VIS + NOVERSION + CENTER;                      // VIサーバ
        private const string TERM_IOMANAGER = IOMGR +"000"+ CENTER;                         // IO管理装置 Added 2019-11-25
        private const string TERM_VICLIENT = VIC + NOVERSION + P2P;                         // VIクライアント 
        private const string TERM_FACEALERT = FACEAS + NOVERSION + P2P;                     // 顔認証Alert
        private const string TERM_OTHERS = OTHER + NOVERSION + P2P;                         // その他の端末
        private const string TERM_MISTONES = MISTONES + NOVERSION + CENTER;                 // Mistone（Server）
        private const string TERM_MISTONEC = MISTONEC + NOVERSION + P2P;                    // Mistone（Client）
        private const string TERM_DEFAULT_TYPE_MELBETEC = ASM200 + ASM200V3 + P2P;              // 本装置がPana端末
        private const string TERM_DEFAULT_TYPE_GSC = GSC + GSCV052 + "000";                 // 本装置がGSC端末
        /// <summary>
        /// In the integer terminal indexes, each V2 entry is its base entry plus 4 (0→4, 1→5, 2→6),
        /// and the value 3 is not used by any of them.
        /// </summary>
        private const int ITERM_ASM200 = 2;
        private const int ITERM_ASC970 = 1;
        private const int ITERM_ASM970 = 0;
        private const int ITERM_ASM200_V2 = 6;
        private const int ITERM_ASC970_V2 = 5;
        private const int ITERM_ASM970_V2 = 4;
        #endregion

        /// <summary>
        /// The port defaults are kept as strings, like the other address and port fields; 80 and
        /// 443 are the well-known HTTP and HTTPS ports.
        /// </summary>
        private const string PORT_DEFAULT = "80";
        private const string PORT_SSL_DEFAULT = "443";

        // Redi走査でのIO MGR固定IPアドレス文字列 Added 2019-12-12
        private const string FIXED_IPA_IOUNIT_MANAGER = "127.0.0.1";

        /// <summary>
        /// NODELIST_VIEW and CAMERALIST_VIEW share the values 0 and 1 with BROKER_VIEW and
        /// FACEMATCH_VIEW, so values from these two sets cannot be compared with each other.
        /// </summary>
        private const short   NODELIST_VIEW   = 0;
        private const short   CAMERALIST_VIEW = 1;

        /// <summary>
        /// The starting value -1 matches no view constant, so no view counts as current until one
        /// is assigned; the selected item likewise starts empty.
        /// </summary>
        private short   ServerConfigView= -1;
        private string  ServerSelectItem= string.Empty;

        private bool camFaceEnableState = false;
        // ブローカー装置IPアドレス
        private string strBrIpAddress = string.Empty;

        // ブローカー装置データベース登録情報(再起動等考慮)
        private string _strBrkIpAddress = string.Empty;
        private string _strBrkPortNo    = string.Empty;
        private string _strBrkMacAddress= string.Empty;

        // 顔認証装置データベース登録情報(再起動等考慮)
        private string _strFaceIpAddress = string.Empty;
        private string _strFacePortNo    = string.Empty;
        private string _strFaceMacAddress= string.Empty;
        private string _strFaceId        = string.Empty;
        private string _strNodeNo        = string.Empty;
        private string _strBrkVersion    = string.Empty;
        private string _strFaceVersion   = string.Empty;
        /// <summary>
        /// -1 is distinct from 0, so a starting id can be told apart from an id of 0 read from a
        /// record.
        /// </summary>
        private long   aliveId           = -1;

        // Thread Object
        private Thread thread = null;
        /// <summary>
        /// The worker reference starts null and its flag starts false; they are separate fields, so
        /// code that changes one has to keep the other in step.
        /// </summary>
        private bool threadStatus = false;

        // Error Message Window object
        private ProcessMessageWindow MessageProc = null;

        /// <summary>
        /// These two counters are public, so code outside the page can read or set them; as shorts
        /// they are limited to 32767.
        /// </summary>
        public short nodeCount = 0;
        public short cameraCount = 0;
        private short camAssignCount = 0;
        private short terminalCount = 0;

        // Added 2016-12-22　IO装置情報処理
        private int     iounitCount = 0;
        private string  iounitMgrIpa = string.Empty;
        private string  iounitMgrPort= string.Empty;
        private int     iounitMgrTermSeq = -1;
        private int     ioactionCount = 0;
        private long    selIoUnitId = 0;

        #region [DataTable]

        /// <summary>
        /// These fields are null until dataTableInit runs; the constructor calls it before it uses
        /// camAssignTable.
        /// </summary>
        private DataTable brokerTable;
        private DataTable nodeTable;
        private DataTable serverLinkTable;
        private DataTable cameraInfoTable;
        private DataTable camAssignTable;
        private DataTable terminalTable;
        // Added 2016-12-22　IO装置情報処理
        private DataTable ioUnitTable;
        private DataTable ioActionTable;
        

        private DataTable nodeErrorTable;
        private DataTable cameraErrorTable;
        private DataTable terminalErrorTable;


        /// <summary>
        /// Each private ObservableCollection is the writable store, and the property next to it is
        /// a read-only wrapper over that same collection, built in the constructor. The wrapper
        /// copies nothing: adds and removes on the inner collection show through it and raise its
        /// change events, while code that holds only the wrapper cannot modify the list.
        /// </summary>
        private readonly ObservableCollection<MappingItemNode> node_mapping = 
                new ObservableCollection<MappingItemNode>();
        private ReadOnlyObservableCollection<MappingItemNode> NodeMapping
                {
                    get;
                    set;
                }

        private readonly ObservableCollection<MappingNodeTreeItem> node_tvmapping = 
                new ObservableCollection<MappingNodeTreeItem>();
        private ReadOnlyObservableCollection<MappingNodeTreeItem> NodeTvMapping
                {
                    get;
                    set;
                }

        private readonly ObservableCollection<MappingItemCamSetting> camera_mapping =
                new ObservableCollection<MappingItemCamSetting>();
        private ReadOnlyObservableCollection<MappingItemCamSetting> CameraMapping
                {
                    get;
                    set;
                }

        private readonly ObservableCollection<MappingItemCamAssign> camAssignView_mapping =
                new ObservableCollection<MappingItemCamAssign>();
        private ReadOnlyObservableCollection<MappingItemCamAssign> CamAssignViewMapping
                {
                    get;
                    set;
                }

        private readonly ObservableCollection<MappingItemTerminalInfo> terminal_mapping =
                new ObservableCollection<MappingItemTerminalInfo>();
        private ReadOnlyObservableCollection<MappingItemTerminalInfo> TerminalMapping
                {
                    get;
                    set;
                }
        private readonly ObservableCollection<MappingItemTerminalInfo3> terminal_cam_mapping =
                new ObservableCollection<MappingItemTerminalInfo3>();
        private ReadOnlyObservableCollection<MappingItemTerminalInfo3> TerminalCamMapping
                {
                    get;
                    set;
                }

        // Added 2016-12-22　IO装置情報処理
        private readonly ObservableCollection<MappingItemIOUnitInfo> iounit_mapping =
                new ObservableCollection<MappingItemIOUnitInfo>();
        private ReadOnlyObservableCollection<MappingItemIOUnitInfo> IOUnitMapping
                {
                    get;
                    set;
                }

        // Added 2017-03-02 IOアクション装置情報処理
        private readonly ObservableCollection<MappingItemIOAction> iounit_action_mapping =
                new ObservableCollection<MappingItemIOAction>();
        private ReadOnlyObservableCollection<MappingItemIOAction> IOUnitActionMapping
                {
                    get;
                    set;
                }
        #endregion

        // 2018-02-02 サーバ設定ビュー名称定数
        #region サーバ設定ビュー名称
        string brokerHeader = LangManager.Instance.GetMessage(20010106);
        /// <summary>
        /// These header strings are instance field initializers, so they run before the constructor
        /// body and take their text from LangManager at the moment the page is created; a later
        /// language change does not update them.
        /// </summary>
        string facematchHeader = LangManager.Instance.GetMessage(20010107);
        string cameraHeader = LangManager.Instance.GetMessage(20010108);
        string noCameraHeader = LangManager.Instance.GetMessage(20010109); 
        string terminalHeader = LangManager.Instance.GetMessage(20010110);
        string clientHeader = LangManager.Instance.GetMessage(20010111);

        // 2019-11-12 IO管理装置情報をサーバ設定タブに表示する対応
        private const short IOMGR_VIEW = 6;

        // 2020-01-07　IO装置情報内部保存対応
        string ioManagerHeader = LangManager.Instance.GetMessage(20010112);
        /// <summary>
        /// IOMGR_VIEW (6) and IOUNIT_VIEW (7) extend the view codes 0 to 5 declared below, so all
        /// eight view codes are distinct.
        /// </summary>
        string ioUnitHeader = LangManager.Instance.GetMessage(20010113);
        private const short IOUNIT_VIEW = 7;
        #endregion


        /// <summary>
        /// -1 lies outside the mask level range 0 to 5, so it can be told apart from every valid
        /// level.
        /// </summary>
        private int iMaskDetect = -1;

        // 2018-02-07 装置種情報保存
        #region 装置種類情報
        private int intClientType = 0;
        /// <summary>
        /// intClientType starts at 0, the same value as BROKER_VIEW.
        /// </summary>
        private const short BROKER_VIEW = 0;
        private const short FACEMATCH_VIEW = 1;
        private const short CAMERA_VIEW = 2;
        private const short TERMINAL_VIEW = 3;
        private const short CLIENT_VIEW = 4;
        private const short NOCAMERA_VIEW = 5;
        #endregion

        private const int MARGIN = 0; // Added 2012-09-1

        const string FACE_CAMERA_TITLE = "NAME=";

        /// <summary>
        /// Order matters here. The read-only wrappers are created first, and InitializeComponent
        /// then creates the named controls that every later step touches.
        /// </summary>
        public ServerConfigPageView()
        {
            this.NodeMapping = new ReadOnlyObservableCollection<MappingItemNode>(this.node_mapping);
            this.NodeTvMapping = new ReadOnlyObservableCollection<MappingNodeTreeItem>(this.node_tvmapping);
            this.CameraMapping = new ReadOnlyObservableCollection<MappingItemCamSetting>(this.camera_mapping);
            this.CamAssignViewMapping = new ReadOnlyObservableCollection<MappingItemCamAssign>(this.camAssignView_mapping);
            this.TerminalMapping = new ReadOnlyObservableCollection<MappingItemTerminalInfo>(this.terminal_mapping);
            this.TerminalCamMapping = new ReadOnlyObservableCollection<MappingItemTerminalInfo3>(this.terminal_cam_mapping);
            this.IOUnitMapping = new ReadOnlyObservableCollection<MappingItemIOUnitInfo>(this.iounit_mapping);
            this.IOUnitActionMapping = new ReadOnlyObservableCollection<MappingItemIOAction>(this.iounit_action_mapping);

            // Named controls such as ucFaceMatchPage and ucBrkServerSelect exist only after this
            // call, so the steps below must stay after it.
            this.InitializeComponent();
            // The broker page is shown using the same message id as brokerHeader, before any table
            // has been created.
            this.BrokerPageView(LangManager.Instance.GetMessage(20010106));
            
            this.dataTableInit();
            // This binding comes right after dataTableInit; placed before it, the list would
            // receive a null DataContext.
            this.ucFaceMatchPage.LViewAssignCameraList.DataContext = this.camAssignTable;
            // The selector is rebuilt so that index 0 holds a message-catalogue text, and a broker
            // address that is found is added after it.
            this.ucBrkServerSelect.cbxServerSel.Items.Clear();
            this.ucBrkServerSelect.cbxServerSel.Items.Add(LangManager.Instance.GetMessage(10012025));

            string strServerIp = string.Empty;
            string strServerHostName = string.Empty;
            // brokerIpAddressGet fills strServerIp by ref and returns a success flag, and both a
            // true result and a non-empty address are required. Otherwise strBrIpAddress stays
            // empty, the selector keeps only its first entry with no selection set here, and
            // TreeLoad is not called.
            if ( this.brokerIpAddressGet( ref strServerIp ) )
            {
                if (strServerIp != string.Empty)
                {
                    // Index 1 is the address just added, because index 0 already holds the
                    // catalogue text.
                    this.strBrIpAddress = strServerIp;
                    this.ucBrkServerSelect.cbxServerSel.Items.Add(strServerIp); // Added [2012-09-17]
                    this.ucBrkServerSelect.cbxServerSel.SelectedIndex = 1; // Added [2012-09-17]

                    // Visibility is set to Visible and then to Hidden, so the add button ends up
                    // hidden but enabled, while the delete button is disabled.
                    this.ucSystemTreeView.btnAdd.Visibility = Visibility.Visible;
                    this.ucSystemTreeView.btnAdd.IsEnabled = true;
                    this.ucSystemTreeView.btnAdd.Visibility = Visibility.Hidden;
                    this.ucSystemTreeView.btnDelete.IsEnabled = false;

                    // The add button's caption is set from the message catalogue even though the
                    // button is hidden at this point.
                    this.ucSystemTreeView.btnAdd.Content = LangManager.Instance.GetMessage(20011013);

                    // The tree is loaded only on this path, after the selector already shows and
                    // selects the broker address.
                    this.TreeLoad(); // Added
                }
            }
        }

    }
}
