/*
 * Offers checks and in-memory table helpers for node and camera setup, each class reached through
 * a static Instance property that creates it on first use. ServerCheck compares intended
 * face-match server or camera settings with a node DataTable (columns IPA, AliveID, NodeType,
 * NodeTypeNo) and a camera table. It returns either a sum of flag codes or a bool, with a resource
 * message passed back through a ref string. DtNodeErrorTable and MacAddressTable add their columns
 * and then clear rows through DTableCommon.dTableInit, so a table must be registered before rows
 * are added. DtTerminalInfo keeps two lists whose matching indexes pair terminal-type strings with
 * message codes, so it can translate between a type and its localized text.
 */
namespace CydeRio.Utilities.KMSUnit {
    using System;
    using System.Data;
    using CydeRio.Utilities;

    class ServerCheck {
        public const int SVCHK_UNCHECK = -1;
        public const int SVCHK_OK = 0;
        public const int SVCHK_ERR = 1;
        /// <summary>
        /// SVCHK_BRKIPERR through SVCHK_FMMACERR are distinct powers of two, so
        /// faceMatchServerErrorCheck can add them into one value in which each failed check is its
        /// own bit.
        /// </summary>
        public const int SVCHK_BRKIPERR = 1;
        public const int SVCHK_BRKMACERR = 2;
        public const int SVCHK_FMIDERR = 4;
        public const int SVCHK_NODENOERR = 8;
        public const int SVCHK_FMIPERR = 16;
        public const int SVCHK_FMMACERR = 32;
        public const int MAX_FMSERVER_NUM = 10;
        public const int MAX_ALLCAMERA_NUM = 200;
        public const int MAX_FMCAMERA_NUM = 20;


        // シングルトンの唯一のインスタンス
        private static ServerCheck instance;

        //　外部から呼ばれるインスタンス
        public static ServerCheck Instance {
            // The instance is created on the first read and the same object is returned after
            // that.
            get {
                if(instance == null) {
                    instance = new ServerCheck();
                }
                return instance;
            }
        }

        /// <summary>
        /// 顔照合サーバの顔照合IP確認処理
        /// </summary>
        /// <param name="nodeTbl">ノードテーブルアドレス</param>
        /// <param name="setFaceIp">今回設定するIPアドレス</param>
        /// <param name="setBrokerIp">今回設定する顔照合ブローカIPアドレス</param>
        /// <param name="fmIp">今回設定する顔照合IPアドレス</param>
        /// <param name="setBrokerMac">今回設定する顔照合ブローカMACアドレス</param>
        /// <returns>0:OK各種エラー発生</returns>
        public int faceMatchServerErrorCheck(DataTable nodeTbl, string setFaceIp, string setBrokerIp, string setBrokerMac, string brkIp, string brkMac, string faceId, string nodeNo, string fmIp, string fmMac)
        {
            // Set when any node row's IPA matches setFaceIp, including rows of NodeType 0. When no
            // row matches, only the fallback string comparison after the loop decides the result.
            bool ipErr = false;
            int ret = 0;
            foreach(DataRow dr in nodeTbl.Rows) {
                // The casts expect IPA to be a string, AliveID a long and NodeType and NodeTypeNo
                // Int16 values. A DBNull or other type throws InvalidCastException out of this
                // method.
                string ipa = (string)dr["IPA"];
                if(Utility.Instance.ipV4AddressSameCheck(setFaceIp, ipa)) {
                    ipErr = true;
                    long aliveId = (long)dr["AliveID"];
                    Int16 nodeType = (Int16)dr["NodeType"];
                    // NodeType 0 rows have already set ipErr, so skipping them here gives a match
                    // with no flags.
                    if(nodeType == 0) {
                        continue;
                    }
                    Int16 nodeTypeNo = (Int16)dr["NodeTypeNo"];
                    // Each mismatch adds its flag. For example, a wrong broker MAC (2) plus a
                    // wrong node number (8) returns 10. The flags are added again for every row
                    // that matches setFaceIp.
                    if(!Utility.Instance.ipV4AddressSameCheck(setFaceIp, fmIp)) {
                        ret = ret + SVCHK_FMIPERR;
                    }
                    if(!Utility.Instance.ipV4AddressSameCheck(setBrokerIp, brkIp)) {
                        ret = ret + SVCHK_BRKIPERR;
                    }
                    if(setBrokerMac != brkMac) {
                        ret = ret + SVCHK_BRKMACERR;
                    }
                    // Convert.ToInt64 and Convert.ToInt16 throw FormatException for non-numeric
                    // faceId or nodeNo, and OverflowException when nodeNo is outside the Int16
                    // range. A null string converts to 0.
                    if(aliveId != Convert.ToInt64(faceId)) {
                        ret = ret + SVCHK_FMIDERR;
                    }
                    if(nodeTypeNo != Convert.ToInt16(nodeNo)) {
                        ret = ret + SVCHK_NODENOERR;
                    }
                }
            }
            // With no matching node, ret is still 0 and is replaced rather than added to: it
            // becomes SVCHK_FMIPERR (16) when the raw strings differ.
            if(!ipErr)
            {
                if(setFaceIp != fmIp) {
                    ret = SVCHK_FMIPERR;
                }
            }

            return ret;
        }

        /// <summary>
        /// 顔照合カメラ設定顔照合サーバIP確認処理
        /// </summary>
        /// <param name="fmIp">顔照合サーバIP</param>
        /// <param name="serverIp">顔照合カメラ設定サーバIP</param>
        /// <param name="serverIp2">顔照合カメラ設定サーバIP２</param>
        /// <returns>0:OK,1:顔照合サーバIPアドレスエラー,-1:カメラ設定無)</returns>
        public int cameraFaceServerErrorCheck(string fmIp, string serverIp, string serverIp2) {

            // Both branches overwrite this start value, so the method returns 0 or 1.
            int ret = SVCHK_UNCHECK;

            // The comparison is exact, case-sensitive string equality. A match with either camera
            // setting is enough, and an empty fmIp is accepted.
            if ((fmIp == serverIp) || (fmIp == serverIp2) || (fmIp == string.Empty)) {
                ret = SVCHK_OK ;
            } else {
                ret = SVCHK_ERR;
            }

            return ret;
        }


        /// <summary>
        /// 顔照合サーバ台数エラーチェック
        /// </summary>
        /// <param name="nodeTbl">ノードテーブルポインタ</param>
        /// <param name="emgs">エラーメッセージ</param>
        /// <returns>true OK,false 台数エラー</returns>
        public bool faceMatchServerNumberCheck(DataTable nodeTbl,ref string emsg) {
            bool ret = false;

            // Counts rows whose NodeType is 1. The check passes only when there are fewer than
            // MAX_FMSERVER_NUM (10) such rows and MainWindow.brokerMinimalSystem is "1". For
            // example, 9 servers pass and 10 fail. On failure emsg receives dmsg6103; on success
            // it is left unchanged.
            DataRow[] srvdr = nodeTbl.Select("NodeType=1");
            int srvrowCount = srvdr.Length;
            if(srvrowCount < MAX_FMSERVER_NUM && MainWindow.brokerMinimalSystem == "1") {
                ret = true;
            }
            else {
                emsg = CydeRio.Properties.Resources.dmsg6103;
            }

            return ret;
        }

        /// <summary>
        /// 顔照合カメラ台数エラーチェック
        /// </summary>
        /// <param name="cameraInfoTable">顔照合カメラ情報テーブル</param>
        /// <param name="emgs">エラーメッセージ</param>
        /// <returns>true OK,false 台数エラー</returns>
        public bool faceMatchCameraNumberCHeck(DataTable cameraInfoTable, ref string emsg) {
            bool ret = false;
            return ret;
        }

        /// <summary>
        /// 顔照合カメラ台数エラーチェック
        /// </summary>
        /// <param name="cameraInfoTable">顔照合カメラ情報テーブル</param>
        /// <param name="emgs">エラーメッセージ</param>
        /// <returns>true OK,false 台数エラー</returns>
        public bool BrokerCameraNumberCHeck(DataTable cameraInfoTable, ref string emsg) {
            bool ret = false;
            return ret;
        }

        /// <summary>
        /// Decides whether one more camera may be registered for the face-match server at ipa. It
        /// returns false with a message in emsg when the overall camera count is full, when no
        /// server has that IP, or when that server's own count is full.
        /// </summary>
        public bool RegistCameraNumberCheck(DataTable nodeTable,DataTable camTable, DataTable camLinkTable, 
                                            string ipa, ref string emsg) {

            bool ret = false;

            //カメラ台数上限値
            int fmCamMax = MAX_FMCAMERA_NUM;
            // The per-server limit is 20 unless the minimal face system flag is "1". In that case
            // the MINIMAL_PRODUCT_CAMERA_NUM setting replaces it.
            if (MainWindow.faceMinimalSystem == "1") {
                fmCamMax = Properties.Settings.Default.MINIMAL_PRODUCT_CAMERA_NUM;
            }

            //カメラ情報を数える
            int allCamRowCount = 0;
            // Counts every row in camTable, whichever server it belongs to. At 200 or more rows,
            // no camera may be added.
            foreach(DataRow cdr in camTable.Rows) {
                allCamRowCount++;
            }
            if(allCamRowCount >= MAX_ALLCAMERA_NUM) {
                emsg = CydeRio.Properties.Resources.dmsg4228;
                return ret;
            }

            //顔照合サーバのAliveIDを探す
            long aid = -1;
            // Takes the AliveID of the first NodeType 1 node whose IPA matches ipa. The value -1
            // remains as the marker that no server was found.
            foreach(DataRow ndr in nodeTable.Rows) {
                //顔照合端末かチェック
                Int16 ntyp = (Int16)ndr["NodeType"];
                if(ntyp == 1) {
                    string ndrIpa = (string)ndr["IPA"];
                    if(Utility.Instance.ipV4AddressSameCheck(ndrIpa,ipa)) {
                        aid = (long)ndr["AliveID"];
                        break;
                    }
                }
            }
            
            if (aid == -1) {
                // When the server is unknown, emsg joins dmsg4228 and dmsg6021 on separate lines.
                emsg = CydeRio.Properties.Resources.dmsg4228 + System.Environment.NewLine +  CydeRio.Properties.Resources.dmsg6021;
                return ret; 
            }

            //顔照合サーバカメラリンクテーブルからカメラ情報を数える
            int fmCamRowCount = 0;
            // Counts camTable rows owned by that server. For example, with fmCamMax at 20, 19
            // existing rows pass and 20 fail.
            DataRow[] camdr = camTable.Select("AliveID=" + aid.ToString());
            fmCamRowCount = camdr.Length;
            if (fmCamRowCount >= fmCamMax) {
                emsg = CydeRio.Properties.Resources.dmsg4228;
                return ret;
            }

            ret = true;

            return ret;
        }

    }
}
namespace CydeRio.Utilities.DataTableUnit {
    using System;
    using System.Data;

    class DTableCommon {
        // シングルトンの唯一のインスタンス
        private static DTableCommon instance;

        //　外部から呼ばれるインスタンス
        public static DTableCommon Instance {
            get {
                if (instance == null) {
                    instance = new DTableCommon();
                }
                return instance;
            }
        }

        // データテーブルを初期化する
        public void dTableInit(DataTable dTable) {
            // Takes a snapshot of the current rows with Select() and removes them one by one,
            // because removing from Rows while enumerating it would break the enumeration. A null
            // table is ignored. Any exception is swallowed, and rows not yet removed stay in the
            // table.
            if(dTable != null) {
                try {
                    DataRow[] dt = dTable.Select();
                    Array.ForEach(dt, row => dTable.Rows.Remove(row));
                }
                catch(Exception ) {
                }

            }

        }

        // データテーブルコントロールエラー
        public void dTableError(string errmsg) { 
        }
    }


}
namespace CydeRio.Utilities.DataTableUnit {
    using System;
    using System.Data;
    class DtNodeErrorTable {
        // シングルトンの唯一のインスタンス
        private static DtNodeErrorTable instance;

        //　外部から呼ばれるインスタンス
        public static DtNodeErrorTable Instance {
            get {
                if (instance == null) {
                    instance = new DtNodeErrorTable();
                }
                return instance;
            }
        }

        // エラーノードテーブル登録
        // The caller's table is reset and given the two columns.
        public void nodeErrorTableRegist(DataTable dTable) {
            // Reset also drops existing columns and constraints, so calling this again on a used
            // table does not fail on duplicate column names. The init that follows then finds no
            // rows.
            dTable.Reset();
            dTable.Columns.Add("AliveID", typeof(long));
            dTable.Columns.Add("ErrorType", typeof(long));
            nodeErrorTableInit(dTable);
        }

        // エラーノードテーブル初期化
        public void nodeErrorTableInit(DataTable dTable) {
            DTableCommon.Instance.dTableInit(dTable);
        }


        // エラーノードテーブル追加
        public bool nodeErrorTableAdd(DataTable dTable, long aid, long errType) {

            bool ret = false;
            try {
                // Duplicates are not rejected, so the same AliveID can be added more than once;
                // nodeErrorCheck reads only the first match. If the table lacks these columns, the
                // error is written to the console and false is returned.
                DataRow dRow = dTable.NewRow();
                dRow["AliveID"] = aid;
                dRow["ErrorType"] = errType;

                dTable.Rows.Add(dRow);
                ret = true;
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
            }

            return ret;
        }

        // エラーノードテーブル削除
        public bool nodeErrorTableDel(DataTable dTable, long aid) {
            bool ret = false;

            try {
                // Marks every row for aid as deleted, not only the first. AcceptChanges then
                // removes those rows and also commits any other pending changes in dTable. An
                // absent aid still returns true. Only an exception returns false, after
                // RejectChanges rolls back pending changes.
                DataRow[] drs = dTable.Select("AliveID=" + aid.ToString());

                if ( drs.Length != 0 ) {
                    foreach (DataRow dr in drs) {
                        if (dr.RowState == DataRowState.Deleted) {
                            //削除済み
                        } else {
                            //ここはワーニングが出るがそのままとする
                            dr.Delete();
                        }
                    }
                    dTable.AcceptChanges();
                    ret = true;
                } else {
                    //対象データがない
                    ret = true;
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
                dTable.RejectChanges();
            }

            return ret;
        }

        // エラーノードテーブル検索
        public bool nodeErrorCheck(DataTable dTable, long aid, ref long errType) {
            bool ret = false;

            try {
                // Reads ErrorType from the first row found for aid. errType is left unchanged when
                // no row exists or when an exception occurs.
                DataRow[] drs = dTable.Select("AliveID=" + aid.ToString());

                if (drs.Length != 0) {
                    ret = true;
                    DataRow dr = drs[0];
                    errType = (long)dr["ErrorType"];
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// This overload takes no key and reports whether the table holds any row. Rows.Count also
        /// counts rows marked Deleted that have not yet been accepted.
        /// </summary>
        public bool nodeErrorCheck(DataTable dTable) {
            bool ret = false;
            try {
                if (dTable.Rows.Count > 0) {
                    ret = true;
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
            }
            return ret;
        }
    }
}
namespace CydeRio.Utilities.DataTableUnit {
    using System;
    using System.Collections.Generic;

    internal class DtTerminalInfo {
        /// <summary>
        /// Terminal-type strings join three three-character codes. For example, ASM200 + ASM200V3 +
        /// P2P gives "200320002". The TERM_ constants hold values that are already joined.
        /// </summary>
        const string ASM970 = "970";
        const string ASC970 = "970";
        const string ASM200 = "200";
        const string ASM300 = "300";
        const string GSC = "000";
        const string VIS = "010";
        const string VIC = "020";
        const string MISTONES = "030";
        const string MISTONEC = "040";
        const string FACEAS = "980";
        const string OTHER = "990";
        const string IOMGR = "999";
        const string NOVERSION = "000";


        const string ASM970V10 = "100";
        const string ASM970V11 = "110";
        const string ASC970V10 = "100";
        const string ASC970V11 = "110";
        const string ASM200V2 = "220";
        const string ASM200V3 = "320";
        const string ASM300V1 = "100";
        const string VI_V2 = "200";
        const string GSCV052 = "052";
        const string VISV072 = "072";

        const string DESK = "000";
        const string CENTER = "001";
        const string P2P = "002";
        const string TERM_ASM970 = "970000000";
        const string TERM_ASC970 = "970000001";
        const string TERM_ASM200 = "200000002";
        const string TERM_GSCDESK = "000000000";
        const string TERM_GSCCENTER = "000000001";
        const string TERM_VISERVER = "010000001";
        const string TERM_FACEAS = "980000002";
        const string TERM_OTHERS = "990000002";
        const string TERM_IOMANAGER = "999000001";
        const string TERM_MISTONES = "030000001";
        const string TERM_MISTONEC = "040000002";
        // シングルトンの唯一のインスタンス
        private static DtTerminalInfo instance;

        //　外部から呼ばれるインスタンス
        public static DtTerminalInfo Instance {
            get {
                if (instance == null) {
                    instance = new DtTerminalInfo();
                }
                return instance;
            }
        }


        /// <summary>
        /// The two lists run in parallel: the entry at index n of typeRegisttbl belongs to the code
        /// at index n of msgCodetbl. An empty string paired with -1 is a separator entry with no
        /// text.
        /// </summary>
        List<string> typeRegisttbl = new List<string>();
        List<long> msgCodetbl = new List<long>();

        public DtTerminalInfo() {
            typeRegisttbl.Add(ASM200 + ASM200V3 + P2P);
            typeRegisttbl.Add("");
            // Both lists test HiddenSettingsManager.VIRuleManage, so they add or skip this entry
            // together. They end with 13 entries each when it is set and 12 when it is not.
            if (HiddenSettingsManager.VIRuleManage) {
                typeRegisttbl.Add(VIS + VISV072 + CENTER);
            }

            typeRegisttbl.Add(VIC + VI_V2 + P2P);
            typeRegisttbl.Add("");


            typeRegisttbl.Add(TERM_MISTONES);
            typeRegisttbl.Add(TERM_MISTONEC);

            typeRegisttbl.Add("");
            typeRegisttbl.Add(GSC + GSCV052 + CENTER);
            typeRegisttbl.Add(GSC + GSCV052 + DESK);

            typeRegisttbl.Add("");
            typeRegisttbl.Add(TERM_FACEAS);
            typeRegisttbl.Add(TERM_OTHERS);

            //----------------------------------------
            msgCodetbl.Add(20014012);
            msgCodetbl.Add(-1);
            if (HiddenSettingsManager.VIRuleManage) {
                msgCodetbl.Add(20014026);
            }
            msgCodetbl.Add(20014028);
            msgCodetbl.Add(-1);
            msgCodetbl.Add(20014031);
            msgCodetbl.Add(20014032);
            msgCodetbl.Add( -1 );
            msgCodetbl.Add(20014018);
            msgCodetbl.Add(20014019);
            msgCodetbl.Add( -1 );
            msgCodetbl.Add(20018001);
            msgCodetbl.Add(20018002);

        }

        /// <summary>
        /// Callers use these counts to size the arrays they pass to the transfer methods below.
        /// </summary>
        public int TerminalTypeRegTblSize() {
            return typeRegisttbl.Count;
        }

        public int TerminalMessageCodeTblSize() {
            return msgCodetbl.Count;
        }

        // 端末種別登録テーブル転送
        public bool TerminalTypeRegTbl(ref string[] data) {

            // Copies entries in list order into the caller's array. That array needs at least
            // TerminalTypeRegTblSize() elements, or IndexOutOfRangeException is thrown.
            int n = 0;

            foreach (string type in typeRegisttbl) {
                data[n] = type;
                n++;
            }
            return true;
        }

        // メッセージコードテーブル転送
        public bool TerminalMessageCodeTbl(ref long[] code) {

            // The code array needs at least TerminalMessageCodeTblSize() elements for the same
            // reason.
            int n = 0;
            foreach (long mcode in msgCodetbl) {
                code[n] = mcode;
                n++;
            }
            return true;
        }

        // 端末種別をアイテムへ変換
        public string terminalTypeToItem(string type) {
            // Returns the message for the code paired with type. Separator entries (code -1) are
            // passed over, so "" finds nothing. TERM_IOMANAGER is not in the list and gets its own
            // message only through the fallback below. Any other unknown type returns
            // string.Empty.
            string item = string.Empty;
            int n = 0;
            foreach (string data in typeRegisttbl) {
                if (data == type) {
                    long code = msgCodetbl[n];
                    if (code != -1) {
                        item = LangManager.Instance.GetMessage(code);
                        break;
                    }
                }
                n++;
            }
            if (string.IsNullOrEmpty(item)) {
                if (type == TERM_IOMANAGER) {
                    item = LangManager.Instance.GetMessage(20014027);
                }
            }
            return item;
        }

        // アイテムを端末種別へ変換
        public string itemToTerminalType(string item) {
            string term = string.Empty;
            int n = 0;
            // The reverse lookup asks for the text of every code in order and returns the type at
            // the first index whose text equals item. The I/O manager text is not in the list, so
            // it maps to string.Empty, as does any unknown item.
            foreach (long mcode in msgCodetbl) {
                string data = LangManager.Instance.GetMessage(mcode);
                if (data == item) {
                    term = typeRegisttbl[n];
                    break;
                }
                n++;
            }
            return term;
        }
    }
}
namespace CydeRio.Utilities.DataTableUnit {
    using System;
    using System.Data;
    class MacAddressTable {
        // シングルトンの唯一のインスタンス
        private static MacAddressTable instance;

        //　外部から呼ばれるインスタンス
        public static MacAddressTable Instance {
            get {
                if (instance == null) {
                    instance = new MacAddressTable();
                }
                return instance;
            }
        }

        // Macアドレステーブル項目定義
        public const string MACTBL_MACADR = "MacAddress";
        public const string MACTBL_IPADR = "Ipa";


        public void macTableRegist(DataTable dt) {
            // Unlike nodeErrorTableRegist, this does not Reset first, so calling it twice on one
            // table throws DuplicateNameException from Columns.Add.
            dt.Columns.Add(MACTBL_MACADR, typeof(string));
            dt.Columns.Add(MACTBL_IPADR, typeof(string));
            macTableInit(dt);
        }

        public void macTableInit(DataTable dt) {
            DTableCommon.Instance.dTableInit(dt);
        }

        public bool macTableAdd(DataTable dt, string mac, string ipa) {
            bool ret = false;

            try {
                // MAC and IP values are stored without format checks, and duplicates are allowed.
                // On failure the message goes to dTableError and false is returned.
                DataRow dr = dt.NewRow();
                dr[MACTBL_MACADR] = mac;
                dr[MACTBL_IPADR] = ipa;
                dt.Rows.Add(dr);
                ret = true;
            }
            catch (Exception ex) {
                DTableCommon.Instance.dTableError(ex.Message);
            }
            return ret;
        }
    }
}
