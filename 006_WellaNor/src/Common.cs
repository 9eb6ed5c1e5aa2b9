namespace WellaNor
{
    /// <summary>
    /// 汎用クラス
    /// </summary>
    public static class Common
    {
        // 通知アイコン操作クラスインスタンス
        public static NotifyIconWrap notifyIconWrapInstance = null;

        // メインウィンドウクラスインスタンス
        public static MainWindow mainWindowInstance = null;

        // 監視処理クラスインスタンス
        public static MonitoringProc monitoringProcInstance = null;

        //warningウィンドウ
        public static WarningWindow warnWinInstance = null;

        //受信状態ウィンドウ
        public static RecvStatusWindow recvStsWindowInstance = null;

    }
}
