using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using ASF900VersionUp.Properties;

namespace ASF900VersionUp.Utilities.SystemUnit
{
    /// <summary>
    /// アップデートモード（アップデートシーケンスの各ステップの処理種別）
    /// </summary>
    public enum InstallMode
    {
        /// <summary>
        /// Numbering starts at 1. The value is stored in the Mode column as short and read back as
        /// short, not as InstallMode.
        /// </summary>
        UPADTE_SUBWIN = 1,      // サービス停止の確認
        UPADTE_SUBWIN2,         // タスク無効化・ツールの停止
        UPADTE_PROGRAM,         // プログラムのコピー（Option:パッチフォルダ）
        UPDATE_SCHEDULER,       // スケジューラ登録プログラムの実行（Path:プログラム Option:引数）
        UPDATE_SQL,             // SQLスクリプトの実行（Pathに"Broker"を含む場合はBRK/BRK_EXT）
        REBUILD_MDDB,           // MDDBチェックプログラムの実行
        REBUILD_RDB,            // テーブルのTRUNCATE（Path:テーブル Option:データベース）
        REG_AGENT,              // レジストリの設定
        UPDATE_ACTION           // インストーラの実行（Path:プログラム Option:引数）
    }

    /// <summary>
    /// アップデートシーケンステーブルの作成・取得とインストーラの実行
    /// </summary>
    class InstallStart
    {
        //Private変数
        private static InstallStart instance;

        // シーケンステーブルの列名
        public const string IT_MODE = "Mode";
        public const string IT_PATH = "Path";
        public const string IT_OPTION = "Option";
        public const string IT_TITLE = "Title";
        public const string IT_SUBTITLE = "SubTitle";
        public const string IT_STTMSG = "StartMsg";
        public const string IT_ENDMSG = "EndMsg";
        public const string IT_ERRMSG = "ErrMsg";

        // パッチフォルダ（カレントディレクトリからの相対）
        // マスターは program + "BL"、顔認証サーバは program。SSL時は末尾に"Ssl"を付けたフォルダも重ねてコピーされる
        private const string PATCH_PROGRAM_PATH = @"\patch\program";
        private const string PATCH_PROGRAM_BL = "BL";
        private const string PATCH_MIDDLEWARE_PROG = @"\patch\middleware\setup.bat";
        // SQLスクリプトフォルダ（実行ファイルのフォルダからの相対）
        private const string SQL_FMNODE_PATH = @"script\FMNode";
        private const string SQL_BROKER_PATH = @"script\Broker";
        // アップデート時に空にするテーブル（マスターのOMM）
        private const string RDB_TRUNCATE_TABLE = "tmp_receive_info";
        private const string RDB_TRUNCATE_DB = "OMM";

        //インスタンス取得
        public static InstallStart Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InstallStart();
                }
                return instance;
            }
        }

        /// <summary>
        /// シーケンステーブルの列登録
        /// </summary>
        public void installTableRegist(DataTable dt)
        {
            dt.Columns.Add(IT_MODE, typeof(short));
            dt.Columns.Add(IT_PATH, typeof(string));
            dt.Columns.Add(IT_OPTION, typeof(string));
            dt.Columns.Add(IT_TITLE, typeof(string));
            dt.Columns.Add(IT_SUBTITLE, typeof(string));
            dt.Columns.Add(IT_STTMSG, typeof(string));
            dt.Columns.Add(IT_ENDMSG, typeof(string));
            dt.Columns.Add(IT_ERRMSG, typeof(string));
        }

        /// <summary>
        /// シーケンステーブルの作成（マスター／顔認証サーバ）。progpath はパッチフォルダの前に付ける
        /// </summary>
        public bool installTableSet(DataTable dt, bool bMaster, string progpath, ref string emsg)
        {
            bool ret = false;
            try
            {
                // Clearing first makes repeated calls rebuild the sequence instead of appending to
                // it.
                dt.Rows.Clear();
                // Rows are read back by index, so the order added here is the order of the steps.
                installTableAdd(dt, InstallMode.UPADTE_SUBWIN, "", "", Resources.insMsg0001, "", Resources.insMsg0013);
                installTableAdd(dt, InstallMode.UPADTE_SUBWIN2, "", "", Resources.insMsg0002, "", Resources.insMsg0012);
                installTableAdd(dt, InstallMode.UPADTE_PROGRAM, "", progpath + PATCH_PROGRAM_PATH + (bMaster ? PATCH_PROGRAM_BL : ""), Resources.insMsg0003, "", Resources.insMsg0012);
                installTableAdd(dt, InstallMode.UPDATE_ACTION, progpath + PATCH_MIDDLEWARE_PROG, "", Resources.insMsg0004, "", Resources.insMsg0012);
                installTableAdd(dt, InstallMode.UPDATE_SQL, SQL_FMNODE_PATH, "", Resources.insMsg0005, "OMM/MM", Resources.insMsg0012);
                // Only a master adds the Broker SQL step and the tmp_receive_info truncate, both
                // placed before the MDDB rebuild.
                if (bMaster)
                {
                    installTableAdd(dt, InstallMode.UPDATE_SQL, SQL_BROKER_PATH, "", Resources.insMsg0005, "BRK", Resources.insMsg0012);
                    installTableAdd(dt, InstallMode.REBUILD_RDB, RDB_TRUNCATE_TABLE, RDB_TRUNCATE_DB, Resources.insMsg0006, "", Resources.insMsg0012);
                }
                installTableAdd(dt, InstallMode.REBUILD_MDDB, "", "", Resources.insMsg0007, "", Resources.insMsg0012);
                installTableAdd(dt, InstallMode.REG_AGENT, "", "", Resources.insMsg0008, "", Resources.insMsg0012);
                ret = true;
            }
            catch (Exception ex)
            {
                // After an exception the table may hold only the steps added so far, so the return
                // value must be checked before using it.
                emsg = ex.Message;
            }
            return ret;
        }

        // 1ステップ分の行を追加
        private void installTableAdd(DataTable dt, InstallMode mode, string path, string opt, string title, string subtitle, string errmsg)
        {
            DataRow dr = dt.NewRow();
            dr[IT_MODE] = (short)mode;
            dr[IT_PATH] = path;
            dr[IT_OPTION] = opt;
            dr[IT_TITLE] = title;
            dr[IT_SUBTITLE] = subtitle;
            dr[IT_STTMSG] = Resources.insMsg0010;
            dr[IT_ENDMSG] = Resources.insMsg0011;
            dr[IT_ERRMSG] = errmsg;
            dt.Rows.Add(dr);
        }

        /// <summary>
        /// シーケンステーブルの idx 行目を取得（行がなければ false）
        /// </summary>
        public bool installTableGet(DataTable dt, short idx, ref short mode, ref string path, ref string opt, ref string title,
                                    ref string subtitle, ref string sttmsg, ref string endmsg, ref string errmsg)
        {
            // An out-of-range idx returns false and leaves every ref argument unchanged, so
            // callers can step through idx until false.
            if (idx < 0 || idx >= dt.Rows.Count)
            {
                return false;
            }

            DataRow dr = dt.Rows[idx];
            mode = (short)dr[IT_MODE];
            path = (string)dr[IT_PATH];
            opt = (string)dr[IT_OPTION];
            title = (string)dr[IT_TITLE];
            subtitle = (string)dr[IT_SUBTITLE];
            sttmsg = (string)dr[IT_STTMSG];
            endmsg = (string)dr[IT_ENDMSG];
            errmsg = (string)dr[IT_ERRMSG];
            return true;
        }

        /// <summary>
        /// インストーラ（実行ファイル・バッチ）を実行して終了を待つ。終了コード0以外は失敗
        /// </summary>
        public bool ProgramInstall(string filepath, string opt, ref string emsg)
        {
            bool ret = false;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(filepath, opt);
                startInfo.UseShellExecute = false;
                // The working directory is the installer's own folder, so relative paths used
                // inside it resolve there rather than in this program's folder.
                startInfo.WorkingDirectory = Path.GetDirectoryName(filepath);

                using (Process process = Process.Start(startInfo))
                {
                    // There is no timeout; the calling thread blocks until the installer exits.
                    process.WaitForExit();
                    if (process.ExitCode == 0)
                    {
                        ret = true;
                    }
                    else
                    {
                        emsg = "[" + filepath + "] exit code " + process.ExitCode;
                    }
                }
            }
            catch (Exception ex)
            {
                emsg = "[" + filepath + "] " + ex.Message;
            }
            return ret;
        }
    }
}
