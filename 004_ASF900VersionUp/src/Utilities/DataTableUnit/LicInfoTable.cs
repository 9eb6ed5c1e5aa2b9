using System;
using System.Data;
using System.Diagnostics;

namespace ASF900VersionUp.Utilities.DataTableUnit
{
    /// <summary>
    /// ライセンス一覧（画面表示用）とライセンス情報（license_info）のDataTable
    /// </summary>
    class LicInfoTable
    {
        /// <summary>クラス自体のインスタンス  </summary>
        private static LicInfoTable instance = null;

        /// <summary>
        /// インスタンスチェック
        /// </summary>
        public static LicInfoTable Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LicInfoTable();
                }

                return instance;
            }
        }

        /// <summary>
        /// ライセンス一覧-Regist
        /// </summary>
        public void licTableRegist(DataTable dt)
        {
            dt.Columns.Add("RegKey", typeof(string));       // 登録キー（XXXX-XXXX-XXXX-XXXX）
            dt.Columns.Add("ModelName", typeof(string));    // 型式
            dt.Columns.Add("ActSts", typeof(string));       // 状態表示
            dt.Columns.Add("RegNum", typeof(string));       // 登録番号
            dt.Columns.Add("ActFlag", typeof(bool));        // 登録済み
        }

        /// <summary>
        /// ライセンス情報-Regist
        /// </summary>
        public void licInfoTableRegist(DataTable dt)
        {
            dt.Columns.Add("Seq", typeof(int));                 // 登録順
            dt.Columns.Add("LicenseKey", typeof(string));       // ライセンスキー
            dt.Columns.Add("LicenseKeyState", typeof(Int16));   // ライセンスキー状態 1:登録 2:登録（更新）
            dt.Columns.Add("Product", typeof(string));          // 型式
            dt.Columns.Add("LicenseName", typeof(string));      // ライセンス名
            dt.Columns.Add("ChNumber", typeof(Int16));          // チャンネル数
            dt.Columns.Add("ExpirationDate", typeof(DateTime)); // 有効期限
            dt.Columns.Add("CreateUser", typeof(string));
            dt.Columns.Add("CreateDateTime", typeof(DateTime));
            dt.Columns.Add("UpdateUser", typeof(string));
            dt.Columns.Add("UpdateDateTime", typeof(DateTime));
        }

        /// <summary>
        /// ライセンス情報-Add（空の日時は未設定のまま）
        /// </summary>
        public void licenseInfoTableAdd(int seq, string licenseKey, short licenseKeyState, string product, string licenseName, short chNumber,
                                        string expirationDate, string createUser, string createDateTime, string updateUser, string updateDateTime)
        {
            try
            {
                // Rows go into MainWindow.licInfoTable, which must already have the columns from
                // licInfoTableRegist. Otherwise the assignment throws and the row is not added.
                DataRow dr = MainWindow.licInfoTable.NewRow();
                dr["Seq"] = seq;
                dr["LicenseKey"] = licenseKey;
                dr["LicenseKeyState"] = licenseKeyState;
                dr["Product"] = product;
                dr["LicenseName"] = licenseName;
                dr["ChNumber"] = chNumber;
                // Empty strings leave the date column DBNull. A non-empty string is converted to
                // DateTime on assignment; text that does not parse throws and the whole row is
                // dropped.
                if (expirationDate != string.Empty) dr["ExpirationDate"] = expirationDate;
                dr["CreateUser"] = createUser;
                if (createDateTime != string.Empty) dr["CreateDateTime"] = createDateTime;
                dr["UpdateUser"] = updateUser;
                if (updateDateTime != string.Empty) dr["UpdateDateTime"] = updateDateTime;
                // Rows.Add is the last step, so a failure on any field leaves the table unchanged.
                MainWindow.licInfoTable.Rows.Add(dr);
            }
            catch (Exception ex)
            {
                // Errors go only to the debug output, and callers get no signal that the row was
                // skipped.
                Debug.WriteLine("licenseInfoTableAdd Error.. " + ex.Message);
            }
        }
    }
}
