/*
 * Wraps file-system and Windows Forms dialog operations behind one shared, lazily created
 * instance. Most methods catch their own exceptions and report failure through a bool or int
 * result instead of throwing. Error reporting differs by method: the directory copy and rename go
 * to LogWrite, the delete and camera-file copy show a message box, and the rest print to the
 * console. Helpers such as fileNameConvert, fileDelete and parentDirectoryGet are reused by the
 * other members here.
 */
namespace ASF900UtilityTool.Utility
{
    using System;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;

    internal class FileAccess
    {
        /// <summary>
        /// Created on the first read of Instance and kept for the life of the process.
        /// </summary>
        private static FileAccess instance;

        public static FileAccess Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FileAccess();
                }
                return instance;
            }
        }

        /// <returns>true:OK</returns>
        public bool dirCopy(string sourcePath, string destinationPath)
        {
            bool iRet = true;
            DirectoryInfo sour = new DirectoryInfo(sourcePath);
            DirectoryInfo dest = new DirectoryInfo(destinationPath);

            try
            {
                // Source attributes are applied only to a folder created here. An existing
                // destination keeps its own attributes.
                if (dest.Exists == false)
                {
                    dest.Create();
                    dest.Attributes = sour.Attributes;
                }

                // Files overwrite same-named files in the destination. If one copy throws, the
                // catch below skips the rest of this folder's files and subfolders.
                foreach (FileInfo fileInfo in sour.GetFiles())
                {
                    fileInfo.CopyTo(dest.FullName + @"\" + fileInfo.Name, true);
                }

                foreach (DirectoryInfo dirInfo in sour.GetDirectories())
                {
                    // Each subfolder copy catches its own exceptions. A failure deep in the tree
                    // is logged there, and copying carries on with the remaining items at this
                    // level; the whole copy then reports false.
                    if (!dirCopy(dirInfo.FullName, dest.FullName + @"\" + dirInfo.Name))
                    {
                        iRet = false;
                    }
                }
            }
            catch (Exception excp)
            {
                iRet = false;
                string msg = " -- Copy failed(" + sourcePath + " -> " + destinationPath + "): ";
                logWrite(msg + excp.Message);
            }

            return iRet;
        }

        /// <returns>0:OK</returns>
        public int dirRename(string filePath, string addname, ref string msg)
        {

            msg = string.Empty;
            int iRet = -1;
            DirectoryInfo dir = new DirectoryInfo(filePath);

            if (dir.Exists)
            {
                try
                {
                    // The suffix is appended to the full path, so "C:\x\data" with "_old" becomes
                    // "C:\x\data_old" in the same parent.
                    System.IO.Directory.Move(filePath, filePath + addname);
                    iRet = 0;
                }
                catch (Exception excp)
                {
                    msg = " -- Rename failed(" + filePath + "): ";
                    logWrite(msg + excp.Message);
                    iRet = 1;
                }
            }
            else
            {
                msg = " -- Rename failed(" + filePath + "): No file.";
                logWrite(msg);
            }
            return iRet;
        }

        /// <summary>
        /// Returns true when the folder is absent, because there is nothing to delete. Only an
        /// exception from the recursive delete gives false.
        /// </summary>
        public bool dirDelete(string deletePath)
        {
            bool iRet = true;

            DirectoryInfo dir = new DirectoryInfo(deletePath);


            if (dir.Exists)
            {
                try
                {
                    dir.Delete(true);
                }
                catch (Exception excp)
                {   
                    iRet = false;

                    System.Windows.Forms.MessageBox.Show(
                        excp.Message, "Ddetete failed[" + deletePath + "]", MessageBoxButtons.OK, MessageBoxIcon.Error);

                }
            }

            return iRet; 
        }



        /// <summary>
        /// DirectoryInfo.Create succeeds without error when the folder already exists, so an
        /// existing path gives true.
        /// </summary>
        public bool dirMake(string makePath)
        {
            bool iRet = true;

            DirectoryInfo dir = new DirectoryInfo(makePath);
            try
            {
                dir.Create();
            }
            catch (Exception excp)
            {   
                iRet = false;
                Console.WriteLine("dirMake: " + excp.Message);
            }

            return iRet;
        }

        public bool dirCheck(string dirPath)
        {
            bool iRet = false;

            DirectoryInfo dir = new DirectoryInfo(dirPath);

            if (dir.Exists)
            {
                iRet = true;
            }
            
            return iRet;
        }

        /// <summary>
        /// For "C:\a\b.txt" this returns "C:\a". It is the text left of the last separator, and the
        /// path is not checked on disk.
        /// </summary>
        public string dirNameGet(string passName)
        {
            return Path.GetDirectoryName(passName);

        }

        /// <summary>
        /// Returns an empty string when the dialog is cancelled. Callers can test for that instead
        /// of null.
        /// </summary>
        public string openDirectoryNameGet(string defaultPath)
        {


            string retpath = string.Empty;

            FolderBrowserDialog openDirDialog = new FolderBrowserDialog();
            openDirDialog.Description = "Please select folder ...";
            openDirDialog.RootFolder = Environment.SpecialFolder.Desktop;

            openDirDialog.SelectedPath = defaultPath;
            openDirDialog.ShowNewFolderButton = true;

            if (openDirDialog.ShowDialog() == DialogResult.OK)
            {
                Console.WriteLine(openDirDialog.SelectedPath);
                retpath = openDirDialog.SelectedPath;
            }

            return retpath;
        }

        public string currentDirectoryGet()
        {
            return Directory.GetCurrentDirectory();
        }

        /// <summary>
        /// Path.GetDirectoryName-style parent lookup, e.g. "C:\a\b" gives "C:\a".
        /// </summary>
        public string parentDirectoryGet(string path)
        {          
            return Directory.GetParent(path).ToString();
        }

        public string parentDirectoryGet()
        {
            string curdir = Directory.GetCurrentDirectory();
            return this.parentDirectoryGet(curdir);
        }

        /// <summary>
        /// Returns the tail of path that starts two characters before the last "_face". When
        /// "_face" is missing or begins before index 2, it returns "01_face".
        /// </summary>
        public string childDirectoryGet(string path)
        {

            string devide_str = "_face";
            string child_dir = @"01_face";
            int len = path.Length;
            int cut_num = path.LastIndexOf(devide_str);
            // Trace: for "D:\data\12_face", "_face" is at index 10. cut_num becomes 8, and
            // Substring(8, 7) yields "12_face". Anything after "_face" is kept too.
            if (2 <= cut_num)
            {
                cut_num = cut_num - 2;


                child_dir = path.Substring(cut_num, len - cut_num);
            }
            
            return child_dir;
        }




        /// <summary>
        /// Changes the current directory for the whole process. Relative paths elsewhere, such as
        /// the "./" default in openFileNameGet, resolve against it afterwards.
        /// </summary>
        public bool currentDirectorySet(string dirName)
        {
            bool iRet = false;
            try
            {

                Directory.SetCurrentDirectory(dirName);
                iRet = true;
            }
            catch (Exception excp)
            {
                Console.WriteLine(excp.Message);
            }
            return iRet;
        }





        public string fileNameGet(string passName)
        {
           

            return Path.GetFileName(passName);
        }

        public string fileNameGetWithoutExtension(string passName)
        {
            return Path.GetFileNameWithoutExtension(passName);
        }

        public string extensionNameGet(string passName)
        {
            return Path.GetExtension(passName);
        }






        /// <returns>bool</returns>
        public bool fileExist(string filepath)
        {
            bool iRet = false;

            if (File.Exists(filepath))
            {
                iRet = true;
            }

            return iRet;
        }

        public bool fileOpen(string filename)
        {
            bool iRet = false;
            File.Exists(filename);

            return iRet;
        }

        /// <returns>bool</returns>
        public bool fileRead(string filepath, ref string buf)
        {
            bool iRet = false;

            if (File.Exists(filepath))
            {
                StreamReader sr = null;
                
                try
                {
                    sr = new StreamReader(filepath, Encoding.UTF8);
                    buf = sr.ReadToEnd();
                    iRet = true;
                }
                catch (Exception excp)
                {
                    Console.WriteLine(excp.Message);
                }
                finally
                {
                    if (sr != null)
                    {
                        sr.Close();
                    }
                }
            }

            return iRet;
        }


        /// <returns>bool</returns>
        public bool fileWrite(string filepath, string buf)
        {

            bool iRet = false;

            // The old file is removed before the new text is written. If the writer then fails, no
            // file is left at filepath.
            if (File.Exists(filepath))
            {
                this.fileDelete(filepath);
            }

            StreamWriter sr = null;
            try
            {
                // Encoding.UTF8 writes a byte order mark at the start of the file.
                sr = new StreamWriter(filepath, false, Encoding.UTF8);
                sr.Write(buf);
                iRet = true;
            }
            catch (Exception excp)
            {
                Console.WriteLine(excp.Message);
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }


            return iRet;

        }


        /// <returns>bool</returns>
        public bool fileDelete(string filePath)
        {
            bool iRet = false;

            try
            {
                File.Delete(filePath);
                iRet = true;
            }
            catch (Exception excp)
            {
                Console.WriteLine(excp.Message);
            }
            return iRet;
        }

        /// <summary>
        /// fileSize is assigned only on success. FileInfo.Length throws for a missing file, and the
        /// method then returns false.
        /// </summary>
        public bool fileSizeGet(string filePath, ref long fileSize)
        {
            bool iRet = false;
            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(filePath);
                fileSize = fi.Length;
                iRet = true;
            }
            catch (Exception excp)
            {
                Console.WriteLine(excp.Message);
            }
            return iRet;
        }


        public bool fileRename(string srcPath, string destPath)
        {
            bool iRet = false;
            try
            {
                // File.Move throws when destPath already exists, so an existing target makes this
                // return false.
                File.Move(srcPath, destPath);
                iRet = true;
            }
            catch (Exception excp)
            {
                Console.WriteLine(excp.Message);
            }
            return iRet;
        }

        public string openFileNameGet(string ininame, string filter, short filterSelect, string title)
        {
            // The relative folder is resolved against the process current directory at the moment
            // the dialog opens.
            string inidir = @"./";
            return this.openFileNameGet(inidir, ininame, filter, filterSelect, title);
        }

        /// <summary>
        /// Returns the chosen full path, or an empty string on cancel. An empty inidir leaves the
        /// dialog's default start folder.
        /// </summary>
        public string openFileNameGet(string inidir, string ininame, string filter, short filterSelect, string title)
        {
            string retpath = string.Empty;

            OpenFileDialog openDialog = new OpenFileDialog();

            openDialog.FileName = ininame;
            if (inidir != string.Empty)
            {
                openDialog.InitialDirectory = inidir;
            }
            openDialog.Filter = filter;
            // FilterIndex counts from 1, matching the order of pairs in the filter string.
            openDialog.FilterIndex = filterSelect;
            openDialog.Title = title;
            // With false, a folder change made by the dialog is not undone when it closes. Later
            // relative paths may then resolve against the folder the user browsed to.
            openDialog.RestoreDirectory = false;
            openDialog.CheckFileExists = true;
            openDialog.CheckPathExists = true;

            if (openDialog.ShowDialog() == DialogResult.OK)
            {
                retpath = openDialog.FileName;
            }

            return retpath;
        }



        public string openFileNameGet(string ininame, string filter, short filterSelect)
        {
            return this.openFileNameGet(ininame, filter, filterSelect, "Please select file ...");
        }

        public string fileNameConvert(long camNo, string passName)
        {

            // D3 pads to at least three digits, e.g. camNo 7 with "C:\img\a.bmp" gives
            // "007_a.bmp", and 1234 stays "1234".
            return string.Format("{0:D3}", camNo) + "_" + Path.GetFileName(passName);
        }

        /// <summary>
        /// Copies the file into dstDirName under its camera-prefixed name. A missing source returns
        /// silently.
        /// </summary>
        public void fileCopy(long camNo, string passName, string dstDirName)
        {

            if (!File.Exists(passName))
            {
                return;
            }

            FileInfo fileInfo = new FileInfo(passName);

            string src_name  = fileNameConvert(camNo, passName);
            string dst_name = dstDirName + "/" + src_name;

            try
            {
                // CopyTo without the overwrite flag throws when the target exists, so repeated
                // copies end in the warning box rather than replacing the earlier file.
                fileInfo.CopyTo(dst_name);
            }
            catch (Exception excp)
            {
                MessageBox.Show(excp.Message, "file copy failed[" + dst_name + "]", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Logfile writing
        /// </summary>
        /// <param name="msg"></param>
        private void logWrite(string msg)
        {

            // Used only by dirCopy and dirRename. The other methods report errors on the console
            // or in a message box.
            LogWrite.Instance.LogWriteData(msg);
        }
    }
}
