namespace ASF900UtilityTool.Properties
{
    /// <summary>
    /// アプリケーション設定
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        // ブローカサーバのIPアドレス
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string BROKER_IP
        {
            get { return ((string)(this["BROKER_IP"])); }
        }

        // 顔照合サーバ（このサーバ）のIPアドレス
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("127.0.0.1")]
        public string FACE_IP
        {
            get { return ((string)(this["FACE_IP"])); }
        }

        // DB接続タイムアウト（秒）
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("15")]
        public string DBCONTO
        {
            get { return ((string)(this["DBCONTO"])); }
        }

        // DBコマンドタイムアウト（秒）
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("30")]
        public string DBCMDTO
        {
            get { return ((string)(this["DBCMDTO"])); }
        }

        // Redisの時刻（UTC またはローカル）
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("UTC")]
        public string REDIS_TZONE
        {
            get { return ((string)(this["REDIS_TZONE"])); }
        }

        // V1のrt_alarm_matching_info（area, unregist_threshold なし）
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool V1_MODE
        {
            get { return ((bool)(this["V1_MODE"])); }
        }

        // メンテナンス：設定データタブ
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool TAB_MAINTE_PARAMETER
        {
            get { return ((bool)(this["TAB_MAINTE_PARAMETER"])); }
        }

        // メンテナンス：データ初期化タブ
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool TAB_MAINTE_DATAINIT
        {
            get { return ((bool)(this["TAB_MAINTE_DATAINIT"])); }
        }

        // MDDBコンフィグファイル名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("msm.conf")]
        public string MDDB_CONFFILE_NAME
        {
            get { return ((string)(this["MDDB_CONFFILE_NAME"])); }
        }

        // MDDBインデックス名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("face_index")]
        public string MDDB_INDEX_NAME
        {
            get { return ((string)(this["MDDB_INDEX_NAME"])); }
        }

        // mddb_info の mddb_kind
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("msm")]
        public string MDDB_KIND
        {
            get { return ((string)(this["MDDB_KIND"])); }
        }

        // 警報照合依頼の取込フォルダ
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\ASF900\\FvCheck\\fvfiles")]
        public string FVILES_PATH
        {
            get { return ((string)(this["FVILES_PATH"])); }
        }

        // pg_dump / psql のフォルダ
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\Program Files\\PostgreSQL\\15\\bin\\")]
        public string POSTGRE_EXE_PATH
        {
            get { return ((string)(this["POSTGRE_EXE_PATH"])); }
        }

        // pg_dump をカスタム形式(-Fc)で出力
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool BACKUP_CUSTOM
        {
            get { return ((bool)(this["BACKUP_CUSTOM"])); }
        }

        // 復元後にダンプファイルを残す
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool RESTORESQL_SAVE
        {
            get { return ((bool)(this["RESTORESQL_SAVE"])); }
        }

        // Redisサービス名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_Redis")]
        public string REDIS_TASK
        {
            get { return ((string)(this["REDIS_TASK"])); }
        }

        // EXT01サービス名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_EXT01")]
        public string EXT01_TASK
        {
            get { return ((string)(this["EXT01_TASK"])); }
        }

        // MSMサービス名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_MSM")]
        public string MSM_TASK
        {
            get { return ((string)(this["MSM_TASK"])); }
        }

        // BMサービス名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_BM")]
        public string BM_TASK
        {
            get { return ((string)(this["BM_TASK"])); }
        }

        // BRK01サービス名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_BRK01")]
        public string BRK01_TASK
        {
            get { return ((string)(this["BRK01_TASK"])); }
        }

        // BRK03サービス名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_BRK03")]
        public string BRK03_TASK
        {
            get { return ((string)(this["BRK03_TASK"])); }
        }

        // EXT06サービス名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_EXT06")]
        public string EXT06_TASK
        {
            get { return ((string)(this["EXT06_TASK"])); }
        }

        // PPSサービス名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_PPS")]
        public string PPS_TASK
        {
            get { return ((string)(this["PPS_TASK"])); }
        }

        // IOMサービス名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_IOM")]
        public string IOM_TASK
        {
            get { return ((string)(this["IOM_TASK"])); }
        }

        // HTTPDサービス名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950_HTTPD")]
        public string HTTPD_TASK
        {
            get { return ((string)(this["HTTPD_TASK"])); }
        }

        // EXT01監視タスク名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check EXT01")]
        public string EXT01_MONITOR_TASK
        {
            get { return ((string)(this["EXT01_MONITOR_TASK"])); }
        }

        // EXT01監視タスク有効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EXT01_MONITOR_ENB.bat")]
        public string EXT01_MONITOR_ENB
        {
            get { return ((string)(this["EXT01_MONITOR_ENB"])); }
        }

        // EXT01監視タスク無効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EXT01_MONITOR_DIS.bat")]
        public string EXT01_MONITOR_DIS
        {
            get { return ((string)(this["EXT01_MONITOR_DIS"])); }
        }

        // MSM監視タスク名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check MSM")]
        public string MSM_MONITOR_TASK
        {
            get { return ((string)(this["MSM_MONITOR_TASK"])); }
        }

        // MSM監視タスク有効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MSM_MONITOR_ENB.bat")]
        public string MSM_MONITOR_ENB
        {
            get { return ((string)(this["MSM_MONITOR_ENB"])); }
        }

        // MSM監視タスク無効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("MSM_MONITOR_DIS.bat")]
        public string MSM_MONITOR_DIS
        {
            get { return ((string)(this["MSM_MONITOR_DIS"])); }
        }

        // BM監視タスク名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check BM")]
        public string BM_MONITOR_TASK
        {
            get { return ((string)(this["BM_MONITOR_TASK"])); }
        }

        // BM監視タスク有効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BM_MONITOR_ENB.bat")]
        public string BM_MONITOR_ENB
        {
            get { return ((string)(this["BM_MONITOR_ENB"])); }
        }

        // BM監視タスク無効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BM_MONITOR_DIS.bat")]
        public string BM_MONITOR_DIS
        {
            get { return ((string)(this["BM_MONITOR_DIS"])); }
        }

        // FVC監視タスク名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 Fvcheck")]
        public string FVC_MONITOR_TASK
        {
            get { return ((string)(this["FVC_MONITOR_TASK"])); }
        }

        // FVC監視タスク有効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FVC_MONITOR_ENB.bat")]
        public string FVC_MONITOR_ENB
        {
            get { return ((string)(this["FVC_MONITOR_ENB"])); }
        }

        // FVC監視タスク無効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("FVC_MONITOR_DIS.bat")]
        public string FVC_MONITOR_DIS
        {
            get { return ((string)(this["FVC_MONITOR_DIS"])); }
        }

        // BRK01監視タスク名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check BRK01")]
        public string BRK01_MONITOR_TASK
        {
            get { return ((string)(this["BRK01_MONITOR_TASK"])); }
        }

        // BRK01監視タスク有効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BRK01_MONITOR_ENB.bat")]
        public string BRK01_MONITOR_ENB
        {
            get { return ((string)(this["BRK01_MONITOR_ENB"])); }
        }

        // BRK01監視タスク無効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BRK01_MONITOR_DIS.bat")]
        public string BRK01_MONITOR_DIS
        {
            get { return ((string)(this["BRK01_MONITOR_DIS"])); }
        }

        // BRK03監視タスク名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check BRK03")]
        public string BRK03_MONITOR_TASK
        {
            get { return ((string)(this["BRK03_MONITOR_TASK"])); }
        }

        // BRK03監視タスク有効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BRK03_MONITOR_ENB.bat")]
        public string BRK03_MONITOR_ENB
        {
            get { return ((string)(this["BRK03_MONITOR_ENB"])); }
        }

        // BRK03監視タスク無効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("BRK03_MONITOR_DIS.bat")]
        public string BRK03_MONITOR_DIS
        {
            get { return ((string)(this["BRK03_MONITOR_DIS"])); }
        }

        // EXT06監視タスク名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check EXT06")]
        public string EXT06_MONITOR_TASK
        {
            get { return ((string)(this["EXT06_MONITOR_TASK"])); }
        }

        // EXT06監視タスク有効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EXT06_MONITOR_ENB.bat")]
        public string EXT06_MONITOR_ENB
        {
            get { return ((string)(this["EXT06_MONITOR_ENB"])); }
        }

        // EXT06監視タスク無効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("EXT06_MONITOR_DIS.bat")]
        public string EXT06_MONITOR_DIS
        {
            get { return ((string)(this["EXT06_MONITOR_DIS"])); }
        }

        // PPS監視タスク名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check PPS")]
        public string PPS_MONITOR_TASK
        {
            get { return ((string)(this["PPS_MONITOR_TASK"])); }
        }

        // PPS監視タスク有効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PPS_MONITOR_ENB.bat")]
        public string PPS_MONITOR_ENB
        {
            get { return ((string)(this["PPS_MONITOR_ENB"])); }
        }

        // PPS監視タスク無効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("PPS_MONITOR_DIS.bat")]
        public string PPS_MONITOR_DIS
        {
            get { return ((string)(this["PPS_MONITOR_DIS"])); }
        }

        // IOM監視タスク名
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASF950 check IOM")]
        public string IOM_MONITOR_TASK
        {
            get { return ((string)(this["IOM_MONITOR_TASK"])); }
        }

        // IOM監視タスク有効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("IOM_MONITOR_ENB.bat")]
        public string IOM_MONITOR_ENB
        {
            get { return ((string)(this["IOM_MONITOR_ENB"])); }
        }

        // IOM監視タスク無効化ファイル
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("IOM_MONITOR_DIS.bat")]
        public string IOM_MONITOR_DIS
        {
            get { return ((string)(this["IOM_MONITOR_DIS"])); }
        }

        // バックアップ保存先フォルダ（前回値）
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("C:\\ASF900")]
        public string SAVE_DIALOG_PATH
        {
            get { return ((string)(this["SAVE_DIALOG_PATH"])); }
            set { this["SAVE_DIALOG_PATH"] = value; }
        }
    }
}
