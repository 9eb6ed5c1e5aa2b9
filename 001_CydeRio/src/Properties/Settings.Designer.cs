//------------------------------------------------------------------------------
// アプリケーション設定
//------------------------------------------------------------------------------

namespace CydeRio.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public string DBCMDTO {
            get {
                return ((string)(this["DBCMDTO"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        public string DBCONTO {
            get {
                return ((string)(this["DBCONTO"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10000")]
        public string HTTPRSPTO {
            get {
                return ((string)(this["HTTPRSPTO"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool A9EK_OPT_V1_MODE {
            get {
                return ((bool)(this["A9EK_OPT_V1_MODE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool REG_DUMMY_ENTRY {
            get {
                return ((bool)(this["REG_DUMMY_ENTRY"]));
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MACSEARCH_STARTIP {
            get {
                return ((string)(this["MACSEARCH_STARTIP"]));
            }
            set {
                this["MACSEARCH_STARTIP"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MACSEARCH_ENDIP {
            get {
                return ((string)(this["MACSEARCH_ENDIP"]));
            }
            set {
                this["MACSEARCH_ENDIP"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BROKER_IP {
            get {
                return ((string)(this["BROKER_IP"]));
            }
            set {
                this["BROKER_IP"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SAVE_DIALOG_PATH {
            get {
                return ((string)(this["SAVE_DIALOG_PATH"]));
            }
            set {
                this["SAVE_DIALOG_PATH"] = value;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool bMASTERNODE {
            get {
                return ((bool)(this["bMASTERNODE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool IPA_CHANGE_ABILITY {
            get {
                return ((bool)(this["IPA_CHANGE_ABILITY"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public int NIC_MAX_NUM {
            get {
                return ((int)(this["NIC_MAX_NUM"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool STREAM_DATA_RCV {
            get {
                return ((bool)(this["STREAM_DATA_RCV"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UNASSIGNCAM {
            get {
                return ((bool)(this["UNASSIGNCAM"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CAMERA_TYPE_ASM {
            get {
                return ((bool)(this["CAMERA_TYPE_ASM"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CAMERA_TYPE_GENETEC {
            get {
                return ((bool)(this["CAMERA_TYPE_GENETEC"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool TERM_TYPE_ASM {
            get {
                return ((bool)(this["TERM_TYPE_ASM"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TERM_TYPE_GENETEC {
            get {
                return ((bool)(this["TERM_TYPE_GENETEC"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0000")]
        public string GENETEC_GUID2 {
            get {
                return ((string)(this["GENETEC_GUID2"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0000")]
        public string GENETEC_GUID4 {
            get {
                return ((string)(this["GENETEC_GUID4"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("/alarm")]
        public string GENETEC_TERMINAL_PATH {
            get {
                return ((string)(this["GENETEC_TERMINAL_PATH"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string GENETEC_TERMINAL_QUERY {
            get {
                return ((string)(this["GENETEC_TERMINAL_QUERY"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BRK_FM_HTTPS {
            get {
                return ((bool)(this["BRK_FM_HTTPS"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool MINIMAL_PRODUCT_CHECK {
            get {
                return ((bool)(this["MINIMAL_PRODUCT_CHECK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4")]
        public int MINIMAL_PRODUCT_CAMERA_NUM {
            get {
                return ((int)(this["MINIMAL_PRODUCT_CAMERA_NUM"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100000")]
        public string MINIMAL_PRODUCT_FACEDATA {
            get {
                return ((string)(this["MINIMAL_PRODUCT_FACEDATA"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public string SAVE_IMGPAH_MAXLEN {
            get {
                return ((string)(this["SAVE_IMGPAH_MAXLEN"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:/ASF900/Apache24/conf/httpd.conf")]
        public string HTTP_CONF_FILE {
            get {
                return ((string)(this["HTTP_CONF_FILE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:/ASF900/Apache24/conf/extra/httpd-ssl.conf")]
        public string HTTPS_CONF_FILE {
            get {
                return ((string)(this["HTTPS_CONF_FILE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:/ASF900/Apache24/conf/httpd.conf.bak")]
        public string HTTP_CONF_BKUP_FILE {
            get {
                return ((string)(this["HTTP_CONF_BKUP_FILE"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("OMM")]
        public string PSTG_CONNECT_NAME_OMM {
            get {
                return ((string)(this["PSTG_CONNECT_NAME_OMM"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool NOT_INSTALL_CHECK {
            get {
                return ((bool)(this["NOT_INSTALL_CHECK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0,0,1,0,0")]
        public string PROCESS_WAIT_TIME {
            get {
                return ((string)(this["PROCESS_WAIT_TIME"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:/ASF900/tool/ServiceStart.txt")]
        public string SERVICE_START_FILE_NAME {
            get {
                return ((string)(this["SERVICE_START_FILE_NAME"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_HTTPD")]
        public string HTTPD_TASK {
            get {
                return ((string)(this["HTTPD_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_Redis")]
        public string REDIS_TASK {
            get {
                return ((string)(this["REDIS_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool REDIS_STATUS_CHECK {
            get {
                return ((bool)(this["REDIS_STATUS_CHECK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int REDIS_AFTER_WAIT {
            get {
                return ((int)(this["REDIS_AFTER_WAIT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_EXT01")]
        public string EXT01_TASK {
            get {
                return ((string)(this["EXT01_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int EXT01_BEFORE_WAIT {
            get {
                return ((int)(this["EXT01_BEFORE_WAIT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check EXT01")]
        public string EXT01_MONITOR_TASK {
            get {
                return ((string)(this["EXT01_MONITOR_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_MSM")]
        public string MSM_TASK {
            get {
                return ((string)(this["MSM_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check MSM")]
        public string MSM_MONITOR_TASK {
            get {
                return ((string)(this["MSM_MONITOR_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_PPS")]
        public string PPS_TASK {
            get {
                return ((string)(this["PPS_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check PPS")]
        public string PPS_MONITOR_TASK {
            get {
                return ((string)(this["PPS_MONITOR_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_BM")]
        public string BM_TASK {
            get {
                return ((string)(this["BM_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check BM")]
        public string BM_MONITOR_TASK {
            get {
                return ((string)(this["BM_MONITOR_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 Fvcheck")]
        public string FVC_MONITOR_TASK {
            get {
                return ((string)(this["FVC_MONITOR_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_BRK01")]
        public string BRK01_TASK {
            get {
                return ((string)(this["BRK01_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("5")]
        public int BRK01_AFTER_WAIT {
            get {
                return ((int)(this["BRK01_AFTER_WAIT"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check BRK01")]
        public string BRK01_MONITOR_TASK {
            get {
                return ((string)(this["BRK01_MONITOR_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_BRK03")]
        public string BRK03_TASK {
            get {
                return ((string)(this["BRK03_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check BRK03")]
        public string BRK03_MONITOR_TASK {
            get {
                return ((string)(this["BRK03_MONITOR_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_EXT06")]
        public string EXT06_TASK {
            get {
                return ((string)(this["EXT06_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check EXT06")]
        public string EXT06_MONITOR_TASK {
            get {
                return ((string)(this["EXT06_MONITOR_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_IOM")]
        public string IOM_TASK {
            get {
                return ((string)(this["IOM_TASK"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check IOM")]
        public string IOM_MONITOR_TASK {
            get {
                return ((string)(this["IOM_MONITOR_TASK"]));
            }
        }
    }
}
