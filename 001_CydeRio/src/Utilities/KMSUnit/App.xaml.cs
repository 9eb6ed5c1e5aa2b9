namespace CydeRio.Utilities.KMSUnit {
    using System;
    using System.Data;
    using CydeRio.Utilities;

    class ServerCheck {
        public const int SVCHK_UNCHECK = -1;
        public const int SVCHK_OK = 0;
        public const int SVCHK_ERR = 1;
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
            get {
                // Created on first access; every later access returns the same instance.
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
            // The result is a sum of the SVCHK_* bit values, each a distinct power of two, so
            // mismatches combine: an IP mismatch plus a node-number mismatch gives 16 + 8 = 24.
            // SVCHK_BRKIPERR has the same value, 1, as SVCHK_ERR.
            bool ipErr = false;
            int ret = 0;
            foreach(DataRow dr in nodeTbl.Rows) {
                // IPA, AliveID, NodeType and NodeTypeNo are unboxed with direct casts, so they
                // must hold exactly string, long and Int16 values; DBNull or another type throws
                // InvalidCastException.
                string ipa = (string)dr["IPA"];
                if(Utility.Instance.ipV4AddressSameCheck(setFaceIp, ipa)) {
                    ipErr = true;
                    long aliveId = (long)dr["AliveID"];
                    Int16 nodeType = (Int16)dr["NodeType"];
                    // A NodeType 0 row still marks the address as registered, but none of its
                    // fields are compared.
                    if(nodeType == 0) {
                        continue;
                    }
                    Int16 nodeTypeNo = (Int16)dr["NodeTypeNo"];
                    if(!Utility.Instance.ipV4AddressSameCheck(setFaceIp, fmIp)) {
                        ret = ret + SVCHK_FMIPERR;
                    }
                    if(!Utility.Instance.ipV4AddressSameCheck(setBrokerIp, brkIp)) {
                        ret = ret + SVCHK_BRKIPERR;
                    }
                    if(setBrokerMac != brkMac) {
                        ret = ret + SVCHK_BRKMACERR;
                    }
                    // faceId and nodeNo are parsed only here, after a row of non-zero type
                    // matches; non-numeric text throws FormatException out of this method.
                    if(aliveId != Convert.ToInt64(faceId)) {
                        ret = ret + SVCHK_FMIDERR;
                    }
                    if(nodeTypeNo != Convert.ToInt16(nodeNo)) {
                        ret = ret + SVCHK_NODENOERR;
                    }
                }
            }
            // When no registered node has setFaceIp, setFaceIp is checked only against fmIp. The
            // comparison is exact text, not ipV4AddressSameCheck, and on mismatch the result is
            // SVCHK_FMIPERR alone.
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

            // The SVCHK_UNCHECK start value is always overwritten, so only SVCHK_OK or SVCHK_ERR
            // is returned.
            int ret = SVCHK_UNCHECK;

            // An empty fmIp passes whatever the camera's server addresses are. The comparison is
            // exact text, so two differently written forms of one address do not match.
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
            // Passes only when fewer than MAX_FMSERVER_NUM rows have NodeType 1 and
            // brokerMinimalSystem is "1": 9 registered servers pass, 10 fail. emsg is left
            // unchanged on success.
            bool ret = false;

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

        public bool RegistCameraNumberCheck(DataTable nodeTable,DataTable camTable, DataTable camLinkTable, 
                                            string ipa, ref string emsg) {

            // Checks run in order: first the total camera count against MAX_ALLCAMERA_NUM, then
            // the NodeType 1 node whose IPA matches ipa, then that node's own camera count.
            bool ret = false;

            //カメラ台数上限値
            int fmCamMax = MAX_FMCAMERA_NUM;
            // faceMinimalSystem "1" replaces the per-server limit with the configured
            // minimal-product count.
            if (MainWindow.faceMinimalSystem == "1") {
                fmCamMax = Properties.Settings.Default.MINIMAL_PRODUCT_CAMERA_NUM;
            }

            //カメラ情報を数える
            int allCamRowCount = 0;
            foreach(DataRow cdr in camTable.Rows) {
                allCamRowCount++;
            }
            // The check uses >=, so it refuses once the table already holds the limit: with 199
            // cameras one more may be added, with 200 none.
            if(allCamRowCount >= MAX_ALLCAMERA_NUM) {
                emsg = CydeRio.Properties.Resources.dmsg4228;
                return ret;
            }

            //顔照合サーバのAliveIDを探す
            long aid = -1;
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
                // An unknown server address reports the count message followed, on a new line, by
                // a second message.
                emsg = CydeRio.Properties.Resources.dmsg4228 + System.Environment.NewLine +  CydeRio.Properties.Resources.dmsg6021;
                return ret; 
            }

            //顔照合サーバカメラリンクテーブルからカメラ情報を数える
            int fmCamRowCount = 0;
            // aid is a long, so the filter needs no quoting; camTable must have an AliveID column
            // or Select throws.
            DataRow[] camdr = camTable.Select("AliveID=" + aid.ToString());
            fmCamRowCount = camdr.Length;
            // Same >= rule per server: with the default limit of 20, a server holding 19 cameras
            // may take one more.
            if (fmCamRowCount >= fmCamMax) {
                emsg = CydeRio.Properties.Resources.dmsg4228;
                return ret;
            }

            ret = true;

            return ret;
        }

    }
}
namespace CydeRio.Utilities.FileUnit {
    using System;
    using System.IO;
    
    class FileUtility {
        // シングルトンの唯一のインスタンス
        private static FileUtility instance;

        //　外部から呼ばれるインスタンス
        public static FileUtility Instance {
            get {
                if (instance == null) {
                    instance = new FileUtility();
                }
                return instance;
            }
        }

        //ディレクトリ存在確認
        // true:あり　false:なし
        public bool DirectoryCheck(string dirPath) {
            bool ret = false;
            DirectoryInfo info = new DirectoryInfo(dirPath);
            if (info.Exists) {
                ret = true; // 存在する
            }
            return ret;
        }

        /// <summary>
        /// ディレクトリのコピー
        /// </summary>
        /// <param name="sourcePath">元のディレクトリ</param>
        /// <param name="destinationPath">先のディレクトリ</param>
        public void DirectoryCopy(string sourcePath, string destinationPath) {
            DirectoryInfo sourceDirectory = new DirectoryInfo(sourcePath);
            DirectoryInfo destinationDirectory = new DirectoryInfo(destinationPath);

            // Attributes are copied only onto a directory created here, and an existing
            // destination keeps its own. Each subdirectory passes through this step in its
            // recursive call.
            if (destinationDirectory.Exists == false) {
                //コピー先のディレクトリがなければ作成
                destinationDirectory.Create();
                //作成先のディレクトリ属性に変更
                destinationDirectory.Attributes = sourceDirectory.Attributes;
            }

            //元ディレクトリ内のファイルコピー
            foreach (FileInfo srcFile in sourceDirectory.GetFiles()) {
                // Existing files in the destination are overwritten; files that exist only in the
                // destination are kept.
                srcFile.CopyTo(destinationDirectory.FullName + @"\" + srcFile.Name, true);
            }

            //元ディレクトリ内にディレクトリがあれば再帰的にコピー
            foreach (DirectoryInfo srcDirectory in sourceDirectory.GetDirectories()) {
                DirectoryCopy(srcDirectory.FullName, destinationDirectory.FullName + @"\" + srcDirectory.Name);
            }
        }

        /// <summary>
        /// ディレクトリの削除
        /// </summary>
        /// <param name="deletePath">削除するディレクトリ</param>
        /// <returns></returns>
        public bool DirectoryDelete(string deletePath) {
            // Returns true when the directory is absent; false only when the recursive delete
            // throws.
            bool ret = true;
            DirectoryInfo info = new DirectoryInfo(deletePath);
            if(info.Exists) {
                try {
                    info.Delete(true);
                }
                catch (Exception ex) {
                    Console.WriteLine(ex.Message);
                    ret = false;
                }

            }
            return ret;

        }

        //ディレクトリ作成　フルパス
        // プロセスにフルパスへのアクセス権限がない場合はErr
        public bool DirectoryMake(string makePath) {
            bool ret = true;
            // DirectoryInfo.Create does nothing for an existing directory, so an existing path
            // still returns true.
            DirectoryInfo info = new DirectoryInfo(makePath);
            try {
                info.Create();
                return ret;
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
                ret = false;
                return ret;
            }

        }

        //カレントディレクトリの絶対パスを取得
        public string CurrentDirectoryGet() {
            //カレントディレクトリを取得
            string cd = Directory.GetCurrentDirectory();
            return cd;
        }

        public string parentDirectoryGet(string path) {
            string pd = Directory.GetParent(path).ToString();
            return pd;
        }

        //passNameから、ファイルのフォルダ名(フルパス)を取得
        public string dirNameGet(string passName) {
            return Path.GetDirectoryName(passName);
        }

        //フォルダ選択をして、選択したパスを返す。
        public string openDirectoryNameGet(string defaultPath) {
            // An empty string means the dialog was cancelled.
            string retFolderName = string.Empty;

            System.Windows.Forms.FolderBrowserDialog folderDlg = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result;

            folderDlg.Description = "Please select folder ...";
            folderDlg.RootFolder = System.Environment.SpecialFolder.Desktop;
            folderDlg.SelectedPath = defaultPath;
            folderDlg.ShowNewFolderButton = true;

            result = folderDlg.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK) {
                // 選択されたパスをコンソール出力
                Console.WriteLine(folderDlg.SelectedPath);

                retFolderName = folderDlg.SelectedPath;
            }
            return retFolderName;
        }

        //フルパスからファイル名のみを返す
        public string fileNameGet(string passName) {
            return Path.GetFileName(passName);
        }

        public string fileNameGetWithoutExtension(string passName) {
            return Path.GetFileNameWithoutExtension(passName);
        }


        /// <summary>
        /// カメラ番号-ファイル名に変換する
        /// </summary>
        /// <param name="camNo">カメラ番号</param>
        /// <param name="passName">変換前ファイル名（フルパス）</param>
        /// <returns>変換後ファイル名（フルパス）</returns>
        public string fileNameConvert(long camNo, string passName) {

            string fileName = Path.GetFileName(passName);

            // The number is zero-padded to at least three digits: camNo 7 with "C:\img\face.jpg"
            // gives "007_face.jpg", and camNo 1234 gives "1234_face.jpg". The result is a bare
            // file name with no directory.
            string prefix = string.Format("{0:D3}", camNo);
            fileName = prefix + "_" + Path.GetFileName(passName);


            return fileName;
        }

        /// <summary>
        /// ファイルコピー
        /// </summary>
        /// <param name="camNo">カメラ番号</param>
        /// <param name="passName">変換元ファイル名（フルパス）</param>
        /// <param name="dstDirName">コピー先ディレクトリ</param>
        /// <returns></returns>
        public bool fileCopy(long camNo, string passName, string dstDirName) {
            bool ret = false;

            if (!File.Exists(passName)) {
                return ret;
            }

            FileInfo cpyinfo = new FileInfo(passName);
            string rename = fileNameConvert(camNo, passName);

            // CopyTo without an overwrite flag throws when the target already exists; the
            // exception is only written to the console.
            string dstFileName = dstDirName + "/" + rename;



            try {
                FileInfo movedFileInfo = cpyinfo.CopyTo(dstFileName);
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
            }




            return ret;
        }

        public string openFileNameGet(string ininame, string filter, short filterSelect) {
            string ret = string.Empty;

            //"OpenFileDialog"の生成
            System.Windows.Forms.OpenFileDialog cmnDlg = new System.Windows.Forms.OpenFileDialog();

            // はじめのファイル名を指定する
            cmnDlg.FileName = ininame;
            // はじめに表示されるフォルダを指定する
            cmnDlg.InitialDirectory = "./";
            // [ファイルの種類] に表示される選択肢を指定する
            cmnDlg.Filter = filter;
            // [ファイルの種類] ボックスの初期値を指定する
            cmnDlg.FilterIndex = (int)filterSelect;
            // タイトル
            cmnDlg.Title = "Select Open File";
            // ダイアログボックスを閉じる前に現在のディレクトリを復元しない
            cmnDlg.RestoreDirectory = false;
            // 存在しないファイルの名前が指定されたとき警告を表示する
            cmnDlg.CheckFileExists = true;
            // 存在しないパスが指定されたとき警告を表示する
            cmnDlg.CheckPathExists = true;

            if (cmnDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                ret = cmnDlg.FileName;
            }
            return ret;
        }

        public string openFileNameGet(string inidir, string ininame, string filter, short filterSelect, string title) {
            string ret = string.Empty;

            System.Windows.Forms.OpenFileDialog cmnDlg = new System.Windows.Forms.OpenFileDialog();

            // ファイル名
            cmnDlg.FileName = ininame;
            // フォルダ指定
            if (inidir != string.Empty) {
                cmnDlg.InitialDirectory = inidir;
            }
            // フィルタ設定
            cmnDlg.Filter = filter;
            cmnDlg.FilterIndex = (int)filterSelect;
            // タイトル
            cmnDlg.Title = title;
            cmnDlg.RestoreDirectory = false;
            // 存在しないファイルを指定したとき警告表示
            cmnDlg.CheckFileExists = true;
            // 存在しないフォルダを指定したとき警告表示
            cmnDlg.CheckPathExists = true;

            if (cmnDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                ret = cmnDlg.FileName;
            }
            return ret;
        }

        //ファイル存在確認
        // true:あり　false:なし
        public bool FileExist(string filepath) {
            bool ret = false;
            if (File.Exists(filepath)) {
                ret = true; // 存在する
            }
            return ret;
        }

        //ファイル読み込み
        // true:Ok false:Err
        public bool FileRead(string filepath, ref string buf) {
            bool ret = false;
            // buf is left unchanged when the file is missing or reading fails; only the return
            // value tells these apart from success.
            if (File.Exists(filepath)) {
                StreamReader sr = null;
                try {
                    // A byte order mark in the file is recognised and kept out of buf.
                    sr = new StreamReader(filepath, System.Text.Encoding.UTF8);
                    buf = sr.ReadToEnd();
                    ret = true;
                }
                catch (Exception ex) {
                    Console.WriteLine(ex.Message);
                }
                finally {
                    // リソースを解放する
                    if (sr != null) {
                        sr.Close();
                    }
                }
            }
            return ret;
        }

        //ファイル書き込み
        //ファイルを新規作成又は上書きして、バイナリコードを書き込み
        //ごみデータは除去して書き込む
        // true:Ok false:Err
        public bool FileWrite(string filepath, string buf) {
            bool ret = false;
            //ファイルがある時は一度削除する
            if (File.Exists(filepath)) {
                FileDelete(filepath);
            }

            StreamWriter sw = null;
            try {
                // With Encoding.UTF8, StreamWriter writes a byte order mark at the start of the
                // file.
                sw = new StreamWriter(filepath, false, System.Text.Encoding.UTF8);
                sw.Write(buf);
                ret = true;
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
            }
            finally {
                // リソースを解放する
                if (sw != null) {
                    sw.Close();
                }
            }

            return ret;
        }

        //ファイル削除
        public void FileDelete(string filepath) {
            if (File.Exists(filepath)) {
                try {
                    File.Delete(filepath);
                }
                catch (Exception ex) {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        //ファイルコピー
        public bool FileCopy(string srcname, string dstname, bool dirMake) {
            bool ret = false;
            try {
                // The old destination is removed before copying, so if the copy then fails no
                // destination file remains.
                if (File.Exists(dstname)) {
                    File.Delete(dstname);
                }
                // If the folder cannot be made, File.Copy throws and the method returns false.
                if (dirMake) {
                    string dstdir = dirNameGet(dstname);
                    if (!DirectoryCheck(dstdir)) {
                        DirectoryMake(dstdir);
                    }
                }
                File.Copy(srcname, dstname);
                ret = true;
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
            }

            return ret;
        }

        //ファイルコピー
        public bool FileCopy(string srcname, string dstname) {
            bool ret = false;
            try {
                if (File.Exists(dstname)) {
                    File.Delete(dstname);
                }
                File.Copy(srcname, dstname);
                ret = true;
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
            }
            return ret;

        }


        //ファイルリネーム
        public bool FileRename(string srcname, string dstname) {
            bool ret = false;
            try {
                // File.Move throws when the target exists, hence the delete first; if the move
                // then fails, the old target is already gone.
                if (File.Exists(dstname)) {
                    //リネーム先が存在する場合は削除する
                    File.Delete(dstname);
                }
                File.Move(srcname, dstname);
                ret = true;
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
            if(dTable != null) {
                try {
                    // Select() copies the rows into an array first, so removing them from Rows
                    // does not alter the collection being enumerated. Rows.Remove drops rows
                    // outright rather than marking them Deleted, and the columns stay. Exceptions
                    // are ignored, and a null table is left alone.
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
        // ツールにて直接使用する場合は変数宣言をdTable = new
        // DataTable()に変更が必要
        public void nodeErrorTableRegist(DataTable dTable) {
            dTable = new DataTable();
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
                DataRow[] drs = dTable.Select("AliveID=" + aid.ToString());

                // No matching row also counts as success.
                if ( drs.Length != 0 ) {
                    foreach (DataRow dr in drs) {
                        if (dr.RowState == DataRowState.Deleted) {
                            //削除済み
                        } else {
                            //ここはワーニングが出るがそのままとする
                            dr.Delete();
                        }
                    }
                    // AcceptChanges commits every pending change in the table, not only these
                    // deletions, and drops the deleted rows.
                    dTable.AcceptChanges();
                    ret = true;
                } else {
                    //対象データがない
                    ret = true;
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
                // RejectChanges likewise reverts every pending change in the table.
                dTable.RejectChanges();
            }

            return ret;
        }

        // エラーノードテーブル検索
        public bool nodeErrorCheck(DataTable dTable, long aid, ref long errType) {
            bool ret = false;

            try {
                DataRow[] drs = dTable.Select("AliveID=" + aid.ToString());

                if (drs.Length != 0) {
                    ret = true;
                    // Only the first matching row is read; errType is unchanged when nothing
                    // matches.
                    DataRow dr = drs[0];
                    errType = (long)dr["ErrorType"];
                }
            }
            catch (Exception ex) {
                Console.WriteLine(ex.Message);
            }

            return ret;
        }

        public bool nodeErrorCheck(DataTable dTable) {
            bool ret = false;
            try {
                // Rows.Count still includes rows marked Deleted until AcceptChanges runs.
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
        /// typeRegisttbl and msgCodetbl are parallel: entry n of one belongs to entry n of the
        /// other, so any addition must go into both at the same position. Empty strings pair with
        /// -1 as group separators.
        /// </summary>
        List<string> typeRegisttbl = new List<string>();
        List<long> msgCodetbl = new List<long>();

        public DtTerminalInfo() {
            // Codes join type, version and placement: "200" + "320" + "002" = "200320002".
            typeRegisttbl.Add(ASM200 + ASM200V3 + P2P);
            typeRegisttbl.Add("");
            // VIRuleManage is read only here, when the singleton is built. It adds one entry to
            // each list, giving 13 entries instead of 12, and a later change of the setting does
            // not alter the lists.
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

        public int TerminalTypeRegTblSize() {
            return typeRegisttbl.Count;
        }

        public int TerminalMessageCodeTblSize() {
            return msgCodetbl.Count;
        }

        // 端末種別登録テーブル転送
        public bool TerminalTypeRegTbl(ref string[] data) {

            // data must hold at least TerminalTypeRegTblSize() elements or the copy throws
            // IndexOutOfRangeException; the return is always true.
            int n = 0;

            foreach (string type in typeRegisttbl) {
                data[n] = type;
                n++;
            }
            return true;
        }

        // メッセージコードテーブル転送
        public bool TerminalMessageCodeTbl(ref long[] code) {

            // code must hold at least TerminalMessageCodeTblSize() elements.
            int n = 0;
            foreach (long mcode in msgCodetbl) {
                code[n] = mcode;
                n++;
            }
            return true;
        }

        // 端末種別をアイテムへ変換
        public string terminalTypeToItem(string type) {
            string item = string.Empty;
            int n = 0;
            foreach (string data in typeRegisttbl) {
                if (data == type) {
                    long code = msgCodetbl[n];
                    // Separator entries match an empty type but carry no code, so the search goes
                    // on and an empty type yields an empty string.
                    if (code != -1) {
                        item = LangManager.Instance.GetMessage(code);
                        break;
                    }
                }
                n++;
            }
            if (string.IsNullOrEmpty(item)) {
                // TERM_IOMANAGER is not in the lists and gets its name only through this fallback.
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
            foreach (long mcode in msgCodetbl) {
                // Every code, -1 included, is looked up; the first whose text equals item wins,
                // and an unknown item yields an empty string.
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
            // Calling this twice on one table throws DuplicateNameException, since the columns
            // already exist.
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
                DataRow dr = dt.NewRow();
                dr[MACTBL_MACADR] = mac;
                dr[MACTBL_IPADR] = ipa;
                dt.Rows.Add(dr);
                ret = true;
            }
            catch (Exception ex) {
                // Failures reach the caller only through the false return.
                DTableCommon.Instance.dTableError(ex.Message);
            }
            return ret;
        }
    }
}
