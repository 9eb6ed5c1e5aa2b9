//------------------------------------------------------------------------------
// アプリケーション設定
//------------------------------------------------------------------------------

namespace asf900ImgGC.Properties {
    
    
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
        [global::System.Configuration.DefaultSettingValueAttribute("Server=%1%;Port=%2%;User Id=%3%;Password=%4%;Database=%5%;Timeout=%6%;CommandTimeout=%7%;")]
        public string OMM_CONNECT_SQL {
            get {
                return ((string)(this["OMM_CONNECT_SQL"]));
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
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public string DBCMDTO {
            get {
                return ((string)(this["DBCMDTO"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("SELECT value FROM parameter_info WHERE key1='%1%' and key2='%2%'")]
        public string IMGPATH_GET_SQL {
            get {
                return ((string)(this["IMGPATH_GET_SQL"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MIN_RETENTION_DAYS {
            get {
                return ((int)(this["MIN_RETENTION_DAYS"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("366")]
        public int MAX_RETENTION_DAYS {
            get {
                return ((int)(this["MAX_RETENTION_DAYS"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int MARGIN_RETENTINO_DAYS {
            get {
                return ((int)(this["MARGIN_RETENTINO_DAYS"]));
            }
        }
    }
}
