/*
 * Shows a confirmation list of license registration keys and records whether the user accepted
 * them. The constructor sets the button captions, then ListView builds a two-column DataTable,
 * binds it to gridLic and adds rows to it. Every input line after the first is read as four
 * 4-character groups with one separator character between each group, and the groups are joined
 * into a lookup key. Only lines that GetCheckRegistKeyInfo accepts become rows. The caller reads
 * _ConfirmStatus after the window closes: OK sets it to 1, and any other way of closing leaves it
 * at -1.
 */
using CydeRio.Utilities.KMSUnit;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;

namespace CydeRio.SubWindows
{
    /// <summary>
    /// LicenseConfirm.xaml の相互作用ロジック
    /// </summary>
    public partial class LicenseConfirm : Window
    {
        /// <summary>
        /// Built by licenseTableRegist and then set as the grid's DataContext, so rows added to it
        /// afterwards appear through data binding.
        /// </summary>
        private DataTable licListTable;
        /// <summary>
        /// Stays -1 unless OK is pressed, which sets it to 1.
        /// </summary>
        public int _ConfirmStatus = -1;

        public LicenseConfirm(List<string> licList)
        {
            this.InitializeComponent();

            btnOk.Content = LangManager.Instance.GetMessage(10012013);
            btnCancel.Content = LangManager.Instance.GetMessage(10012014);

            ListView(licList);
        }

        /// <summary>
        /// ライセンス情報リスト表示
        /// </summary>
        /// <param name="licData"></param>
        private void ListView(List<string> licData)
        {
            // ライセンス情報データテーブル作成
            licenseTableRegist();
            // ListView 表示用DataTable登録
            this.gridLic.DataContext = licListTable;

            // ライセンス情報データテーブル初期化
            licenseTableInit();

            string productNo1 = string.Empty;
            string productNo = string.Empty;
            string strRegistKey = string.Empty;
            string strFeature = string.Empty;
            string modelName = string.Empty;

            // The first element of licData is a header, so the loop skips it.
            bool bHeader = true;
            foreach (string strData in licData)
            {
                // 先頭行はヘッダのためスキップ
                if (bHeader)
                {
                    bHeader = false;
                    continue;
                }
                // Takes the characters at offsets 0, 5, 10 and 15 and drops the separators between
                // them, so "ABCD-EFGH-IJKL-MNOP" becomes "ABCDEFGHIJKLMNOP". A line shorter than
                // 19 characters makes Substring throw.
                string strRegKey = strData.Substring(0, 4) + strData.Substring(5, 4) + strData.Substring(10, 4) + strData.Substring(15, 4);

                // The ref strings are declared outside the loop, so each call overwrites the
                // values left by the previous line.
                if (LicenseKeyManage.Instance.GetCheckRegistKeyInfo(strRegKey, ref productNo1, ref productNo, ref strRegistKey, ref strFeature))
                {
                    bool checkSum = false;
                    int length = 0;
                    string modelCode = string.Empty;

                    // 登録キー整合性チェック
                    if (LicenseKeyManage.Instance.CheckRegistKeyIntegrity(productNo, strFeature, ref checkSum, ref length, ref modelCode))
                    {
                    }

                    // ライセンス情報データ行作成
                    DataRow licenseRow = licListTable.NewRow();
                    // シリアルナンバー
                    licenseRow["RegKey"] = strData;
                    // 品名
                    if (LicenseKeyManage.Instance.GetProductNoFromModelCode(productNo, ref modelName))
                    {
                    }
                    // The ModelName column is filled with modelCode from CheckRegistKeyIntegrity.
                    // The row is added whatever either of those two checks returned.
                    licenseRow["ModelName"] = modelCode;

                    licListTable.Rows.Add(licenseRow);
                }
            }
        }

        /// <summary>
        /// ライセンス情報データテーブル作成
        /// </summary>
        private void licenseTableRegist()
        {
            // ライセンス情報データテーブル作成
            licListTable = new DataTable();
            // ライセンス情報データテーブル列作成
            licListTable.Columns.Add("RegKey", typeof(string));
            licListTable.Columns.Add("ModelName", typeof(string));
        }

        /// <summary>
        /// ライセンス情報データテーブル初期化
        /// </summary>
        private void licenseTableInit()
        {
            // ListView calls this right after creating a new table, so there are no rows to remove
            // at that point. Any exception while removing rows is swallowed.
            if (licListTable != null)
            {
                try
                {
                    // Select() returns a separate array of rows, so each row can be removed from
                    // Rows while that array is being walked.
                    DataRow[] rows = licListTable.Select();
                    Array.ForEach(rows, row => licListTable.Rows.Remove(row));
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// OK(はい)ボタン押下時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            _ConfirmStatus = 1;
            Close();
        }

        /// <summary>
        /// キャンセルボタン押下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
