// log4net の設定ファイル（実行ファイルと同じフォルダ）
[assembly: log4net.Config.XmlConfigurator(ConfigFile = "log4net.config")]
