//------------------------------------------------------------------------------
// アプリケーション設定
//------------------------------------------------------------------------------

namespace ASF900VersionUp.Properties {
    
    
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
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string BROKER_IPA {
            get {
                return ((string)(this["BROKER_IPA"]));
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
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\ASF900\\tool\\Contig\\Contig.exe")]
        public string DEFRAG_PROGRAM_PATH {
            get {
                return ((string)(this["DEFRAG_PROGRAM_PATH"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\ASF900\\FvCheck\\fvfiles")]
        public string FVILES_PATH {
            get {
                return ((string)(this["FVILES_PATH"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30000")]
        public string KILL_WAIT_TIME {
            get {
                return ((string)(this["KILL_WAIT_TIME"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MddbCheck.exe")]
        public string MDDB_CHECK_PROG {
            get {
                return ((string)(this["MDDB_CHECK_PROG"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public string TASK_SCH_CHECK_NUM {
            get {
                return ((string)(this["TASK_SCH_CHECK_NUM"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_MNT-Broker,ASF950_MNT-FMNode,ASF950 check regist_work,ASF950 check Shutdown")]
        public string TASK_SCH_DISABLE_NAME {
            get {
                return ((string)(this["TASK_SCH_DISABLE_NAME"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_MNT-Broker,ASF950_MNT-FMNode,ASF950 check regist_work,ASF950 check Shutdown")]
        public string TASK_SCH_ENABLE_NAME {
            get {
                return ((string)(this["TASK_SCH_ENABLE_NAME"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check BM start,ASF950 check BM,ASF950_BRK04,ASF950_MNT-Broker,ASF950 check EXT01 start,ASF950 check EXT01,ASF950 check MSM start,ASF950 check MSM,ASF950 check regist_work,ASF950 Fvcheck Initialize start,ASF950 Fvcheck start,ASF950 Fvcheck,ASF950_MNT-FMNode,ASF950_FileGC,ASF950 SynergisSync start,ASF950 SynergisSync,ASF950_ShutdownMonitor Start,ASF950 check Shutdown")]
        public string TASK_SCH_MASTER_REGIST_NAME {
            get {
                return ((string)(this["TASK_SCH_MASTER_REGIST_NAME"]));
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check EXT01 start,ASF950 check EXT01,ASF950 check MSM start,ASF950 check MSM,ASF950 check regist_work,ASF950 Fvcheck Initialize start,ASF950 Fvcheck start,ASF950 Fvcheck,ASF950_MNT-FMNode,ASF950_FileGC,ASF950_ShutdownMonitor Start,ASF950 check Shutdown")]
        public string TASK_SCH_SLAVE_REGIST_NAME {
            get {
                return ((string)(this["TASK_SCH_SLAVE_REGIST_NAME"]));
            }
        }
    }
}
