/*
 * Keeps a shared table of check and recovery results, with one row per pair of config file name
 * and index name, plus a second table listing the index names for one chosen config.
 * CheckResultTableRegist must run before rows are added, and IndexNameTableRegist before
 * IndexNamaTableMake. Rows are found by comparing both the config and the index name. The update
 * methods change only the first matching row, while CheckIndexChecked and CheckIndexRecovered scan
 * every row. The ID and result fields start at neutral values (0 and DF_RESULT_NOT) and are filled
 * in later through the update methods.
 */
using System;
using System.Data;

namespace ASF900UtilityTool.Utility
{
    /// <summary>
    /// チェック結果テーブル
    /// </summary>
    class DtCheckResult
    {
        /// <summary>
        /// Created on first access through Instance and shared by all callers.
        /// </summary>
        private static DtCheckResult   instance;
        //
        private DataTable CheckResultTable;

        public const string DF_CONFIG_FILE = "ConfigFile";
        public const string DF_INDEX_NAME = "IndexName";
        public const string DF_CHECK_RESULT = "CheckResult";
        public const string DF_ATTRIBUTE = "Attribute";
        public const string DF_RELATION = "Relation";
        public const string DF_MULTI_INDEX = "MultiIndex";
        public const string DF_CURRENT_INDEX = "CurrentIndex";
        public const string DF_MDX = "Mdx";
        public const string DF_CACHE = "Cache";
        public const string DF_FV = "Fv";
        public const string DF_RECOVER_RESULT = "RecoverResult";
        public const string DF_TOPDATA_ID = "TopDataId";
        public const string DF_LASTDATA_ID = "LastDataId";
        public const string DF_TMEMDATA_ID = "topDataIDMem";
        /// <summary>
        /// Result columns hold DF_RESULT_NOT until a check or recovery writes DF_RESULT_OK or
        /// DF_RESULT_NG.
        /// </summary>
        public const int DF_RESULT_NOT = -1;
        public const int DF_RESULT_OK = 0;
        public const int DF_RESULT_NG = 1;
        public const int DF_AVAILABLE = 1;
        public const int DF_NON_AVAILABLE = 0;
        /// <summary>
        /// Marker for an unused ID. CheckResultTableIdGet refuses to return IDs when either the top
        /// or last ID equals it.
        /// </summary>
        public const ulong DF_NOTUSED_DATA = ulong.MaxValue;
        
        /// <summary>
        /// [指標名_取得テーブル]
        /// </summary>
        private DataTable IndexNameTable;

        /// <summary>
        /// インスタンス
        /// </summary>
        public static DtCheckResult Instance {
            get {
                if (instance == null) {
                    // まだインスタンスが無い場合だけ作る
                    instance = new DtCheckResult();
                }
                return instance;
            }
        }
        /// <summary>
        /// [チェック結果テーブル] テーブル定義
        /// </summary>
        public void CheckResultTableRegist()
        {
            // Builds 14 columns: two string keys, nine int status columns and three ulong ID
            // columns. Replacing the table here drops any earlier rows.
            CheckResultTable = new System.Data.DataTable();
            CheckResultTable.Columns.Add(DF_CONFIG_FILE, typeof(string));
            CheckResultTable.Columns.Add(DF_INDEX_NAME, typeof(string));
            CheckResultTable.Columns.Add(DF_CHECK_RESULT, typeof(int));
            CheckResultTable.Columns.Add(DF_ATTRIBUTE, typeof(int));
            CheckResultTable.Columns.Add(DF_RELATION, typeof(int));
            CheckResultTable.Columns.Add(DF_MULTI_INDEX, typeof(int));
            CheckResultTable.Columns.Add(DF_CURRENT_INDEX, typeof(int));
            CheckResultTable.Columns.Add(DF_MDX, typeof(int));
            CheckResultTable.Columns.Add(DF_CACHE, typeof(int));
            CheckResultTable.Columns.Add(DF_FV, typeof(int));
            CheckResultTable.Columns.Add(DF_RECOVER_RESULT, typeof(int));
            CheckResultTable.Columns.Add(DF_TOPDATA_ID, typeof(ulong));
            CheckResultTable.Columns.Add(DF_LASTDATA_ID, typeof(ulong));
            CheckResultTable.Columns.Add(DF_TMEMDATA_ID, typeof(ulong));

            CheckResultTableInit();
        }
        /// <summary>
        /// [チェック結果テーブル] 初期化
        /// </summary>
        public void CheckResultTableInit()
        {
            // Delegates row clearing to DtCommon, which ignores a null table.
            DtCommon.Instance.dTableInit(CheckResultTable);
        }

        /// <summary>
        /// [チェック結果テーブル] データテーブル初期化
        /// </summary>
        public void CheckResultTableDataInit()
        {
            // Resets every status and ID in place but keeps the config and index names, so the
            // same set of indexes can be checked again.
            foreach (System.Data.DataRow row in CheckResultTable.Rows) {
                row[DF_CHECK_RESULT] = DF_RESULT_NOT;
                row[DF_ATTRIBUTE] = DF_AVAILABLE;
                row[DF_RELATION] = DF_AVAILABLE;
                row[DF_MULTI_INDEX] = DF_AVAILABLE;
                row[DF_CURRENT_INDEX] = DF_AVAILABLE;
                row[DF_MDX] = DF_AVAILABLE;
                row[DF_CACHE] = DF_AVAILABLE;
                row[DF_FV] = DF_AVAILABLE;
                row[DF_RECOVER_RESULT] = DF_RESULT_NOT;
                row[DF_TOPDATA_ID] = 0;
                row[DF_LASTDATA_ID] = 0;
                row[DF_TMEMDATA_ID] = 0;
            }
        }

        /// <summary>
        /// [チェック結果テーブル] レコード追加
        /// </summary>
        public void CheckResultTableAdd(string idxname, string configname)
        {
            // Throws if CheckResultTableRegist has not run. No duplicate check is made, so the
            // same config and index pair can be added twice; lookups then see only the first of
            // them.
            System.Data.DataRow row = CheckResultTable.NewRow();
            row[DF_CONFIG_FILE] = configname;
            row[DF_INDEX_NAME] = idxname;
            row[DF_CHECK_RESULT] = DF_RESULT_NOT;
            row[DF_ATTRIBUTE] = DF_AVAILABLE;
            row[DF_RELATION] = DF_AVAILABLE;
            row[DF_MULTI_INDEX] = DF_AVAILABLE;
            row[DF_CURRENT_INDEX] = DF_AVAILABLE;
            row[DF_MDX] = DF_AVAILABLE;
            row[DF_CACHE] = DF_AVAILABLE;
            row[DF_FV] = DF_AVAILABLE;
            row[DF_RECOVER_RESULT] = DF_RESULT_NOT;
            row[DF_TOPDATA_ID] = 0;
            row[DF_LASTDATA_ID] = 0;
            row[DF_TMEMDATA_ID] = 0;
            string strMsg = "-- CheckResultTable-- idx[" + idxname + "] config[" + configname + "]";
            // The log line is written before the row is added, so it appears even if Rows.Add
            // throws.
            LogWrite.Instance.LogWriteData(strMsg);

            CheckResultTable.Rows.Add(row);
        }

        /// <summary>
        /// MDDBパスの取得
        /// </summary>
        public bool ReadMddbPath(ref string[] dt)
        {
            bool ret = false;
            try {
                short row_idx = 0;
                // Copies index names into the caller's array in table order. The array must have
                // at least Rows.Count slots. If it is too short, the overflow is caught, printed
                // to the console and false is returned, but the earlier slots are already written.
                foreach (System.Data.DataRow row in CheckResultTable.Rows) {
                    dt[row_idx] = (string)row[DF_INDEX_NAME];
                    row_idx++;
                }
                ret = true;
            } catch (System.Exception e) {
                System.Console.WriteLine("ReadMddbPath: " + e.Message);
            }
            return ret;
        }

        /// <summary>
        /// 更新処理（共通部）
        /// </summary>
        public void CheckResultTableUpdateCommon
            (string idxname, string cfgname, string item, int value)
        {
            foreach (System.Data.DataRow row in CheckResultTable.Rows) {
                //コンフィグファイル名が同じでインデックス名が同じ行を探す
                if ((cfgname == (string)row[DF_CONFIG_FILE])
                        && (idxname == (string)row[DF_INDEX_NAME])) {
                    // item must be the name of an int column; an unknown name or wrong type throws
                    // to the caller.
                    row[item] = value;
                    return;
                }
            }
        }

        /// <summary>
        /// 更新処理（共通部）
        /// </summary>
        public void CheckResultTableUpdateCommon64
            (string idxname, string cfgname, string item, ulong value)
        {
            foreach (System.Data.DataRow row in CheckResultTable.Rows) {
                //コンフィグファイル名が同じでインデックス名が同じ行を探す
                if ((cfgname == (string)row[DF_CONFIG_FILE])
                        && (idxname == (string)row[DF_INDEX_NAME])) {
                    // Same search as CheckResultTableUpdateCommon, but for the ulong ID columns
                    // such as DF_TOPDATA_ID.
                    row[item] = value;
                    return;
                }
            }
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public void CheckResultTableUpdate
                (string idxname, string cfgname, string item, int value)
        {
            CheckResultTableUpdateCommon(idxname, cfgname, item, value);
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        public void CheckResultTableUpdate64
                (string idxname, string cfgname, string item, ulong value)
        {
            CheckResultTableUpdateCommon64(idxname, cfgname, item, value);
        }

        /// <summary>
        /// チェック済,更新処理
        /// </summary>
        public void CheckResultTableChecked
                (string idxname, string cfgname, int value)
        {
            // Sets the check result column; value is expected to be one of the DF_RESULT_
            // constants.
            string item = DF_CHECK_RESULT;
            CheckResultTableUpdateCommon(idxname, cfgname, item, value);
        }

        /// <summary>
        /// 復旧済,更新処理
        /// </summary>
        public void CheckResultTableRecovered
                (string idxname, string cfgname, int value)
        {
            string item = DF_RECOVER_RESULT;
            CheckResultTableUpdateCommon(idxname, cfgname, item, value);
        }

        /// <summary>
        /// 復旧済,更新処理
        /// </summary>
        public void CheckResultTableRecoveredAll(int value)
        {
            string item = DF_RECOVER_RESULT;

            // Each row is looked up again by its own names. With duplicate pairs, only the first
            // row of each pair receives the value, even though the loop visits every row.
            foreach (System.Data.DataRow row in CheckResultTable.Rows) {
                string strIndexName = (string)row[DF_INDEX_NAME];
                string strConfigName = (string)row[DF_CONFIG_FILE];
                CheckResultTableUpdateCommon(strIndexName, strConfigName, item, value);
            }
        }

        /// <summary>
        /// 最古データID、最新データIDの取得処理
        /// </summary>
        public bool CheckResultTableIdGet
                (string idxname, string cfgname, ref string topid, ref string lastid)
        {
            bool ret = false;

            foreach (System.Data.DataRow row in CheckResultTable.Rows) {

                string strConfigFile = (string)row[DF_CONFIG_FILE];
                string strIndexName = (string)row[DF_INDEX_NAME];

                //コンフィグファイル名が同じでインデックス名が同じ行を探す
                if ((cfgname == strConfigFile) && (idxname == strIndexName)) {
                    // The row must hold ulong values here. Rows from CheckResultTableAdd start at
                    // 0, so both IDs come back as "0" until CheckResultTableUpdate64 sets them.
                    ulong ulTopId = (ulong)row[DF_TOPDATA_ID];
                    ulong ulLastId = (ulong)row[DF_LASTDATA_ID];

                    // Only the first matching row is examined. If top is 100 and last is 250, the
                    // outputs are "100" and "250" and the result is true. If either ID is
                    // DF_NOTUSED_DATA, the outputs are untouched, a log line is written and false
                    // is returned.
                    if ((ulTopId != DF_NOTUSED_DATA) && (ulLastId != DF_NOTUSED_DATA)) {
                        //　戻り値をセット
                        topid = ulTopId.ToString();
                        lastid = ulLastId.ToString();
                        ret = true;
                        break;
                    } else {
                        logFileWrite("ID is Notused data...");
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 一時バッファ(top_reftbl_open()で取得した)の
        /// 直近の最新データ取得ID取得処理
        /// </summary>
        public bool CheckResultTableTopMemIdGet
                (string idxname, string cfgname, ref string topmemId)
        {
            bool ret = false;

            foreach (System.Data.DataRow row in CheckResultTable.Rows) {

                string strConfigFile = (string)row[DF_CONFIG_FILE];
                string strIndexName = (string)row[DF_INDEX_NAME];

                //コンフィグファイル名が同じでインデックス名が同じ行を探す
                if ((cfgname == strConfigFile) && (idxname == strIndexName)) {
                    // Unlike CheckResultTableIdGet, no unused-ID test is made, so DF_NOTUSED_DATA
                    // would be returned as its decimal text.
                    ulong ulTopMemId = (ulong)row[DF_TMEMDATA_ID];

                    //　戻り値をセット
                    topmemId = ulTopMemId.ToString();
                    ret = true;
                    break;
                }
            }
            return ret;
        }

        #region 指標チェック結果の集計結果が
        /// <summary>
        /// 指標チェック結果の集計結果がOKかどうか・・・True:チェック完了 False:OKでない
        /// </summary>
        public bool CheckIndexChecked
                (string idxname, string cfgname)
        {
            // Starts true, so a pair with no row at all counts as checked.
            bool ret = true;

            foreach (System.Data.DataRow row in CheckResultTable.Rows) {
                string strConfigFile = (string)row[DF_CONFIG_FILE];
                string strIndexName = (string)row[DF_INDEX_NAME];

                //コンフィグファイル名が同じでインデックス名が同じ行を探す
                if ((cfgname == strConfigFile) && (idxname == strIndexName)
                            && (DF_RESULT_NOT == (int)row[DF_CHECK_RESULT])) {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// 指標チェック結果の復旧済み結果のチェック
        /// </summary>
        public bool CheckIndexRecovered
                (string idxname, string cfgname)
        {
            // Returns true unless a matching row already has a recovery result of DF_RESULT_OK. It
            // is also true when no row matches.
            bool ret = true;

            foreach (System.Data.DataRow row in CheckResultTable.Rows) {
                string strConfigFile = (string)row[DF_CONFIG_FILE];
                string strIndexName = (string)row[DF_INDEX_NAME];

                //コンフィグファイル名が同じでインデックス名が同じ行を探す
                if ((cfgname == strConfigFile) && (idxname == strIndexName)
                            && (DF_RESULT_OK == (int)row[DF_RECOVER_RESULT])) {
                    ret = false;
                }
            }
            return ret;
        }
        #endregion


        /// <summary>
        /// [指標名_取得テーブル] テーブル定義
        /// </summary>
        public void IndexNameTableRegist()
        {
            // A single string column holding the index names chosen by IndexNamaTableMake.
            IndexNameTable = new System.Data.DataTable();
            IndexNameTable.Columns.Add(DF_INDEX_NAME, typeof(string));

            IndexNameTableInit();
        }

        /// <summary>
        /// [指標名_取得テーブル] 初期化
        /// </summary>
        public void IndexNameTableInit()
        {
            DtCommon.Instance.dTableInit(IndexNameTable);
        }

        /// <summary>
        /// [指標名_取得テーブル] レコード追加
        /// </summary>
        public void IndexNamaTableMake(string cfgname)
        {
            //初期化
            IndexNameTableInit();

            // Adds, in table order, every index name whose row has the given config file; repeated
            // names are kept. If IndexNameTable was never defined, each NewRow throws, and the
            // catch prints the error and moves to the next row.
            foreach (System.Data.DataRow row in CheckResultTable.Rows) {
                string strConfigFile = (string)row[DF_CONFIG_FILE];

                //コンフィグファイル名が同じ行を探す
                if (cfgname == strConfigFile) {
                    try {
                        string strIndexName = (string)row[DF_INDEX_NAME];

                        System.Data.DataRow newrow = IndexNameTable.NewRow();
                        newrow[DF_INDEX_NAME] = strIndexName;
                        IndexNameTable.Rows.Add(newrow);
                        System.Console.WriteLine("IndexNamaTableMake[index_name]: " + strIndexName);

                    } catch (System.Exception e) {
                        System.Console.WriteLine("IndexNamaTableMake: " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// indexNameTable(指標名)取得
        /// </summary>
        public bool GetIndexNameFromCheckResultTable(ref DataTable idxtbl)
        {
            try {
                // Returns a copy, so callers cannot change the shared list. Any failure, such as
                // an undefined table, is swallowed, idxtbl is left unchanged, and the method still
                // returns true.
                idxtbl = IndexNameTable.Copy();
            } catch {
            }
            return true;
        }

        private void logFileWrite(string msg)
        {
            LogWrite.Instance.LogWriteData(msg);
        }

    }
}
