// ログ設定は実行フォルダの log4net.config（出力先 ./logMonitor.txt）
[assembly: log4net.Config.XmlConfigurator(ConfigFile = "log4net.config", Watch = false)]
