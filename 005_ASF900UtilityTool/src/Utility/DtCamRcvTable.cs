/*
 * Keeps one shared in-memory table of per-camera receive status. Each row holds a server address,
 * camera ID, camera address, receive date and 24 hourly status cells. CamRcvTableRegist must run
 * first to build the columns; until then the add, update and address methods fail, log the error
 * and return false. Callers read the data only through copies: CamRcvTableGet returns a full copy,
 * and CamRcvTableSort returns a sorted copy, so edits to a returned table never reach the shared
 * one.
 */
using System.Data;

namespace ASF900UtilityTool.Utility
{
    /// <summary>
    /// カメラ受信データ状態テーブル管理クラス
    /// </summary>
    internal class DtCamRcvTable
    {
        /// <summary>
        /// Created on first access through Instance and shared by every caller afterwards.
        /// </summary>
        private static DtCamRcvTable instance;

        // テーブルフィールド
        private DataTable camRcvTable;

        // カメラ受信テーブル フィールド名
        public const string DT_SERVER_IP = "ServerIpa";
        public const string DT_CAMERA_ID = "CameraId";
        public const string DT_CAMERA_IP = "CameraIpa";
        public const string DT_RCV_DATE = "RcvDate";
        public const string DT_TERM = "Time";

        public const short DEF_TERM_MIN = 0;
        public const short DEF_TERM_MAX = 23;

        /// <summary>
        /// Only SORT_DIR_DESC is tested in CamRcvTableSort, so any other value, such as 1 or 7,
        /// sorts ascending.
        /// </summary>
        public const int SORT_DIR_ASC = 1;		// ソート方向：昇順
        public const int SORT_DIR_DESC = 0;		// ソート方向：降順
        public const string SORT_STR_ASC = "ASC";
        public const string SORT_STR_DESC = "DESC";

        public static DtCamRcvTable Instance {
            get {
                if (instance == null) {
                    instance = new DtCamRcvTable();
                }
                return instance;
            }
        }

        /// <summary>
        /// カメラ受信テーブル：定義
        /// </summary>
        public void CamRcvTableRegist()
        {
            camRcvTable = new System.Data.DataTable();

            // サーバＩＰアドレス・カメラＩＤ・カメラＩＰアドレス・受信日
            camRcvTable.Columns.Add(DT_SERVER_IP, typeof(string));
            camRcvTable.Columns.Add(DT_CAMERA_ID, typeof(string));
            camRcvTable.Columns.Add(DT_CAMERA_IP, typeof(string));
            camRcvTable.Columns.Add(DT_RCV_DATE, typeof(string));

            // 受信状態(0:00 - 23:00)
            for (int i = DEF_TERM_MIN; i <= DEF_TERM_MAX; i++) {
                // D2 pads the hour to two digits, so i = 5 gives the column "Time05". The loop
                // yields Time00 through Time23, 24 columns in all.
                string strColName = DT_TERM + string.Format("{0:D2}", i);
                camRcvTable.Columns.Add(strColName, typeof(string));
            }

            // Clears any rows; on the table just created this removes nothing.
            CamRcvTableInit();
        }

        /// <summary>
        /// カメラ受信テーブル：初期化
        /// </summary>
        public void CamRcvTableInit()
        {
            if (camRcvTable != null) {
                try {
                    // Select() returns an array of the rows, so rows can be removed from Rows
                    // without changing the collection being iterated. Any exception is swallowed,
                    // and a null table is skipped.
                    System.Array.ForEach(camRcvTable.Select(), row => camRcvTable.Rows.Remove(row));
                } catch (System.Exception) {
                }
            }
        }

        /// <summary>
        /// カメラ受信テーブル：取得
        /// </summary>
        public bool CamRcvTableGet(ref DataTable tmpTable)
        {
            bool ret = false;

            if (camRcvTable != null) {
                // Copy() duplicates schema and rows. If the table was never defined, tmpTable is
                // left unchanged and false is returned.
                tmpTable = camRcvTable.Copy();
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// カメラ受信テーブル：登録
        /// </summary>
        public bool CamRcvTableAdd(string svIpa, string camId, string rcvDate)
        {
            bool ret = false;

            try {
                // Throws if CamRcvTableRegist has not run; the catch logs it and returns false.
                // Nothing checks for an existing row with the same server and camera, so
                // duplicates are allowed.
                System.Data.DataRow dRow = camRcvTable.NewRow();
                dRow[DT_SERVER_IP] = svIpa;
                dRow[DT_CAMERA_ID] = camId;
                dRow[DT_CAMERA_IP] = string.Empty;
                dRow[DT_RCV_DATE] = rcvDate;

                // 受信状態(0:00 - 23:00)
                for (short i = DEF_TERM_MIN; i <= DEF_TERM_MAX; i++) {
                    string strFldName = DT_TERM + string.Format("{0:D2}", i);
                    // Every hour starts as "0" and the camera address starts empty until
                    // CamRcvTableIpaSet fills it.
                    dRow[strFldName] = "0";
                }

                camRcvTable.Rows.Add(dRow);
                ret = true;
            } catch (System.Exception e) {
                LogWrite.Instance.LogWriteData(" -- " + e.Message);
            }

            return ret;
        }

        /// <summary>
        /// カメラ受信テーブル：更新
        /// </summary>
        public bool CamRcvTableUpdate(string svIpa, string camId, string term, string data)
        {
            bool ret = false;

            try {
                foreach (System.Data.DataRow row in camRcvTable.Rows) {
                    if ((string)row[DT_SERVER_IP] == svIpa && (string)row[DT_CAMERA_ID] == camId) {
                        // term is a string, so the {0:D2} format does not pad it and it is
                        // inserted as is. The caller must pass two-digit text, for example "07"
                        // for Time07. An unknown column name throws, which is logged and returns
                        // false.
                        string strFldName = DT_TERM + string.Format("{0:D2}", term);
                        row[strFldName] = data;
                        // Every row matching the server and camera pair is updated, and the result
                        // is true if at least one row matched.
                        ret = true;
                    }
                }
            } catch (System.Exception e) {
                LogWrite.Instance.LogWriteData(" -- " + e.Message);
            }

            return ret;
        }

        /// <summary>
        /// カメラ受信テーブル：カメラＩＰアドレス更新
        /// </summary>
        public bool CamRcvTableIpaSet(string svIpa, string camId, string camIpa)
        {
            bool ret = false;

            try {
                foreach (System.Data.DataRow row in camRcvTable.Rows) {
                    if ((string)row[DT_SERVER_IP] == svIpa && (string)row[DT_CAMERA_ID] == camId) {
                        row[DT_CAMERA_IP] = camIpa;
                        ret = true;
                    }
                }
            } catch (System.Exception e) {
                LogWrite.Instance.LogWriteData(" -- " + e.Message);
            }

            return ret;
        }

        /// <summary>
        /// カメラ受信テーブル：ソート
        /// </summary>
        public bool CamRcvTableSort(string _sortStr, int _sortDir, ref DataTable tmpTable)
        {
            bool ret = false;

            if (camRcvTable != null) {
                // Clone() copies only the schema, so tmpTable is replaced with an empty table even
                // if sorting later fails.
                tmpTable = camRcvTable.Clone();

                DataView dView = new System.Data.DataView(camRcvTable);

                // ソート形式・方向
                string strSort = SORT_STR_ASC;
                if (_sortDir == SORT_DIR_DESC) {
                    strSort = SORT_STR_DESC;
                }
                // _sortStr must be a column name. An empty or unknown one (such as an hour
                // column header) is logged and returns false.
                try {
                    // Every column is typed string, so sorting is by text. For example, "10"
                    // orders before "9".
                    dView.Sort = _sortStr + " " + strSort;

                    foreach (DataRowView dRowView in dView) {
                        tmpTable.ImportRow(dRowView.Row);
                    }

                    ret = true;
                } catch (System.Exception e) {
                    LogWrite.Instance.LogWriteData(" -- " + e.Message);
                }
            }

            return ret;
        }
    }
}
