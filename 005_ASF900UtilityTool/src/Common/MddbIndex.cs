using System;
using System.IO;
using Npgsql;
using ASF900UtilityTool.Utility;
using FileAccess = ASF900UtilityTool.Utility.FileAccess;

namespace ASF900UtilityTool.Common
{
    /// <summary>
    /// 顔検索インデックス(MDDB)の初期化
    /// mddb_info（MM、種別 MDDB_KIND）のMDDBフォルダを初期状態のファイルで置き換え、
    /// 読込位置(to_data_id_mem)を 0 に戻す
    /// 手順は次の名前から推定したもの：SRC_FILE_PATH（UCDataInitialize、初期状態のファイル）、
    /// ConfigFilePathGetV3（DbMddbInfo、コンフィグファイルとMDDBパス）、UpdateTopmemID（DbMddbInfo、読込位置）
    /// </summary>
    class MddbIndex
    {
        private static MddbIndex instance;

        // 初期状態のMDDBファイル（UCDataInitialize の SRC_FILE_PATH）
        private const string SRC_FILE_PATH = "C:/ASF900/mddb/msm/00_face_init";
        private const string TOPMEM_INIT_ID = "0";

        public static MddbIndex Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MddbIndex();
                }
                return instance;
            }
        }

        /// <summary>
        /// MDDBインデックス初期化
        /// </summary>
        /// <returns>0:OK、-1:NG</returns>
        public int MddbIndexInitialize(ref string errMessage)
        {
            string configFile = string.Empty;
            string mddbPath = string.Empty;

            logWrite(" -MDDB Index Initialize start");
            if (!mddbPathGet(ref configFile, ref mddbPath, ref errMessage))
            {
                logWrite(" -MDDB Index Initialize failed: " + errMessage);
                return -1;
            }

            // This is checked before anything is deleted, so a missing source leaves the current
            // index in place.
            if (!Directory.Exists(SRC_FILE_PATH))
            {
                errMessage = "Failed: MDDB initial files nothing(" + SRC_FILE_PATH + ")";
                logWrite(" -MDDB Index Initialize failed: " + errMessage);
                return -1;
            }

            // 現在のインデックスファイルを削除し、初期状態のファイルをコピー
            if (FileAccess.Instance.dirCheck(mddbPath) && !FileAccess.Instance.dirDelete(mddbPath))
            {
                // Reached only when the folder exists and deleting it fails. A missing folder
                // skips deletion and goes straight to the copy.
                errMessage = "Failed: MDDB delete(" + mddbPath + ")";
                logWrite(" -MDDB Index Initialize failed: " + errMessage);
                return -1;
            }
            // A failed copy returns -1 after the old index is already gone, so the folder may be
            // missing or partly filled.
            if (!FileAccess.Instance.dirCopy(SRC_FILE_PATH, mddbPath))
            {
                errMessage = "Failed: MDDB copy(" + SRC_FILE_PATH + " -> " + mddbPath + ")";
                logWrite(" -MDDB Index Initialize failed: " + errMessage);
                return -1;
            }

            // This runs only after the files are in place, so the read position is reset to match
            // the freshly copied index.
            DbMddbInfo.Instance.UpdateTopmemID(configFile, TOPMEM_INIT_ID);

            errMessage = string.Empty;
            logWrite(" -MDDB Index Initialize success: " + mddbPath);
            return 0;
        }

        // mddb_info からコンフィグファイルとMDDBパスを取得
        private bool mddbPathGet(ref string configFile, ref string mddbPath, ref string errMessage)
        {
            bool ret = false;
            NpgsqlConnection conn = null;
            if (!DbConnect.Instance.ConnectPostgre("MM", ref conn))
            {
                errMessage = "Failed: Connect mddb_info";
                return ret;
            }
            NpgsqlDataReader dr = null;
            try
            {
                // Only the first row is used. A NULL in either column makes GetString throw, and
                // that is reported as an error.
                if (DbMddbInfo.Instance.ConfigFilePathGetV3(conn, ref dr) && dr.Read())
                {
                    configFile = dr.GetString(0);
                    mddbPath = dr.GetString(1);
                    ret = true;
                }
                else
                {
                    errMessage = "Failed: mddb_info nothing";
                }
            }
            catch (Exception e)
            {
                errMessage = "Failed: mddb_info " + e.Message;
            }
            finally
            {
                // The reader is closed before its connection, also on failure.
                if (dr != null) dr.Close();
                DbConnect.Instance.ClosePostgre(conn);
            }
            return ret;
        }

        private void logWrite(string msg)
        {
            LogWrite.Instance.LogWriteData(msg);
        }
    }
}
