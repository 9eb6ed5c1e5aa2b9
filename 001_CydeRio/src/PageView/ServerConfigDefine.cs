namespace CydeRio.PageView
{
    /// <summary>
    /// サーバ設定ツリーの要素種別（値は ServerConfigPageView の *_VIEW / NODE_* と同じ）
    /// </summary>
    public enum ItemKind
    {
        Broker = 0,
        FaceMatch = 1,
        Camera = 2,
        Terminal = 3,
        Client = 4,
        NoCamera = 5,
        IOUnitMgr = 6,
        IOUnit = 7,
    }

    /// <summary>
    /// サーバ設定ビューの表示状態（ServerConfigView に ItemKind の値で設定される）
    /// </summary>
    public enum ServerConfigViewStatus
    {
        /// <summary>
        /// Numbers line up with ItemKind: FaceMatch 1 and TabTypeCamera 1, Camera 2 and
        /// TabTypeCameraInfo 2, IOUnit 7 and TabTypeIoUnitInfo 7.
        /// </summary>
        TabTypeBroker = 0,          // ブローカー
        TabTypeCamera = 1,          // 顔照合サーバー（カメラ登録先）
        TabTypeCameraInfo = 2,      // カメラ
        TabTypeClient = 3,          // 端末一覧
        TabTypeClientInfo = 4,      // 端末
        /// <summary>
        /// No member has the value 5, so ItemKind.NoCamera cast to this enum gives an unnamed
        /// value.
        /// </summary>
        TabTypeIoUnit = 6,          // IO管理装置
        TabTypeIoUnitInfo = 7,      // IOユニット
    }

    /// <summary>
    /// サーバ設定画面の言語ファイルメッセージ番号
    /// </summary>
    public enum LANG_MSG_NO : long
    {
        // ツリー要素の見出し
        BROKER = 20010106,
        FACEMATCH = 20010107,
        CAMERA = 20010108,
        NO_CAMERA = 20010109,
        TERMINAL = 20010110,
        CLIENT = 20010111,
        IOUNIT_MANAGER = 20010112,
        IO_UNIT = 20010113,

        // サーバ選択、ツリーのボタン
        SERVER_SELECT_LABEL = 20011001,
        SERVER_SELECT_LIST = 10012025,
        ADD_BUTTON = 10012001,
        DELETE_BUTTON = 10012004,
        REFRESH_BUTTON = 20011002,
        EDIT_BUTTON = 10012002,
        NO_CAMERA_ADD_BUTTON = 20011013,
        STANDBY_FACEMATCH_ADD_BUTTON = 20011019,
        TERMINAL_UNIT_ADD_BUTTON = 20014004,

        // ノード情報、一覧
        NODE_INFOMATION_LABEL = 20011003,
        NODE_LABEL = 20011004,
        IP_ADDRESS = 10013001,
        PORT_NO = 10013002,
        MAC_ADDRESS = 10013004,
        NODE_LIST_BUTTON = 20011005,
        CAMERA_LIST_BUTTON = 20011008,
        NO_HEADDER = 10013009,
        KIND_HEADER = 20011006,
        TYPE_HEADER = 20011007,
        CAMERA_NAME = 20011010,
        GUID = 10013005,
        ENTRY_NAME_LABEL = 20011011,
        ENTRY_NAME_HEADER = 20011012,

        // カメラ情報
        CAMERA_INFORMATION_LABEL = 20013002,
        CAMERA_IP = 20013033,
        /// <summary>
        /// Shares 10013002 with PORT_NO. Because the enum has duplicate values, turning the number
        /// back into a name may give either member.
        /// </summary>
        CAMERA_PORT = 10013002,
        CAMERA_USER = 10013006,
        CAMERA_PW = 10013007,
        CAMERA_SETTING_LABEL = 20013001,
        FACE_DETECT_FUNC_LABEL = 20013009,
        ENABLE_BUTTON = 10012007,
        DISABLE_BUTTON = 10012008,
        FACE_SENSITIVE_LABEL = 20013010,
        FACEMATCH_SERVER_IP_LABEL = 20013038,
        URL_REGIST_BUTTON = 20013014,
        SUPER_DYNAMIC_LABEL = 20013039,
        ONCE_NUM_IMAGE_LABEL = 20013040,
        MASK_DETECT_LABEL = 20013052,
        TERMINAL_LIST_LABEL = 20013041,
        ALERT_MAIL = 20013042,
        ALERT_MAIL_BUTTON = 20013043,

        // 端末情報
        TERMINAL_SETTING_LABEL = 20014001,
        TERMINAL_TYPE_HEADER = 20014008,
        REMAKS_HEADER = 20014006,

        // IO管理装置、IOユニット
        EDIT_IOMANAGER_LABEL = 20014027,
        /// <summary>
        /// Same id as IO_UNIT, so the edit label and the tree heading show the same text.
        /// </summary>
        EDIT_IOUNIT_LABEL = 20010113,
        IOUNIT_LIST_BUTTON = 20017014,
        IOUNIT_MODEL_HEADER = 20017002,
        IOUNIT_TERMINAL_HEADER = 20017003,
        EDIT_IOUNIT_INFOMATION_LABEL = 20017001,
        /// <summary>
        /// Same id as IOUNIT_MODEL_HEADER.
        /// </summary>
        IOUNIT_MODEL_LABEL = 20017002,
        IOUNIT_ACTION_LABEL = 20017011,
        /// <summary>
        /// Same id as LangMID.C20017_CameraIPA, so both show the same text.
        /// </summary>
        IOUNIT_ACTION_KIND_HEADER = 20017005,
        IOUNIT_ACTION_LINE_HEADER = 20017006,
        IOUNIT_ACTION_TIME_HEADER = 20017007,
        IOUNIT_ACTION_LINK_HEADER = 20017012,
    }

    /// <summary>
    /// データベース取得列の位置（DbTerminalInfo / DbIOUnitInfo / DbIOUnitAction の SELECT 順）
    /// </summary>
    public static class DefineDB
    {
        /// <summary>
        /// Each value is a zero-based column index in the SELECT of the matching query, so
        /// reordering the selected columns means renumbering here.
        /// </summary>
        public enum TerminalInfoColumns
        {
            TerminalMac = 0,
            TerminalComment = 1,
            TerminalIpAddr = 2,
            TerminalPort = 3,
            TerminalDevision = 4,
            TerminalType = 5,
            TerminalSeq = 6,
            TerminalUser = 7,
            TerminalPasswd = 8,
            KeyNo = 9,
            TerminalUserCrypt = 10,
            TerminalPasswdCrypt = 11,
            EnhancementAlerm = 12,
            AlarmPortNo = 13,
            AlarmSslNo = 14,
        }

        public enum IOUnitInfoColumns
        {
            IoUnitComment = 0,
            IoUnitIpAddr = 1,
            IoUnitPort = 2,
            IoModel = 3,
            PollTM = 4,
            IoUnitId = 5,
        }

        public enum IOUnitActionColumns
        {
            IoActId = 0,
            CamInfoId = 1,
            IoUnitId = 2,
            BitPos = 3,
            DwellTM = 4,
        }
    }

    /// <summary>
    /// メッセージ番号定数
    /// </summary>
    public static class Constants
    {
        public static class MsgConstants
        {
            /// <summary>
            /// Same id as Def.MSG_10011003 and LangMID.E10011003.
            /// </summary>
            public const long MSG_ID_10011003 = 10011003;
        }
    }
}
