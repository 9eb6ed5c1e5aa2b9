/*
 * Defines the message identifiers as integer codes 0 through 13. They cover the disk-count restart
 * request, MDDB, DB and connection errors, their recovery and recovery-start notices, service
 * restart, system start and the page-file notice.
 */
namespace WellaNor
{
    public class ClsEnum
    {
        //エラー番号
        public enum E_MSG_ID
        {
            NONE = 0,

            PCRESTART = 1,      // ディスク数不足エラー(PC再起動要求)

            ERR_MDDB = 2,       // MDDBエラー
            ERR_DB = 3,         // DBエラー

            ERR_CONN = 4,       // 接続エラー

            RECOVER_MDDB_INIT = 5,  // MDDBエラー復旧(DB初期化)
            RECOVER_MDDB_BKUP = 6,  // MDDBエラー復旧(手動回復)
            RECOVER_MDDB_IDERR = 7, // MDDBエラー復旧(整合性エラー修復)

            RECOVER_DB_IDERR = 8, // DBエラー復旧(整合性エラー修復)

            RECOVER_MDDB_START = 9,       // MDDBエラー復旧通知
            RECOVER_DB_START = 10,       // DBエラー復旧通知

            RESTART_SERVICE = 11, // サービス再起動
            
            START_SYSTEM = 12,  // システム起動通知

            PAGEFILE_INFO   = 13,  // PAGEFILE再起動の通知

        };

    }
}
