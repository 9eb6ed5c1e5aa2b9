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
            return Directory.GetCurrentDirectory();
        }

        public string parentDirectoryGet(string path) {
            return Directory.GetParent(path).ToString();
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
