/*
 * Packs up to two files into a zip archive and extracts the entries of an archive into a folder,
 * through one shared instance created on first use. Both methods catch any exception, copy its
 * message into errmsg and return false, so callers test the bool and read errmsg instead of
 * catching. Extraction also reports, through firstSqlPath, the path of the first entry that passes
 * its folder check, built from the extract folder and the entry name.
 */
using System;
using System.Text;
using Ionic.Zip;

namespace ASF900UtilityTool.Utility
{
    class CompressZip
    {
        private static CompressZip instance;
        public static CompressZip Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CompressZip();
                }
                return instance;
            }
        }
        /// <summary>
        /// An empty string for either name leaves that file out. Both files are stored at the
        /// archive root because the in-archive directory argument is empty.
        /// </summary>
        public bool CompressToZipFile(string fname1, string fname2, string zfname, ref string errmsg)
        {
            bool ret = false;
            errmsg = string.Empty;

            try
            {
                // Entry names are encoded as UTF-8.
                using (var zip = new ZipFile(Encoding.GetEncoding("UTF-8")))
                {
                    if (fname1 != string.Empty) zip.AddFile(fname1, "");
                    if (fname2 != string.Empty) zip.AddFile(fname2, "");
                    zip.Save(zfname);
                    zip.Dispose();
                    ret = true;
                }


            }
            catch (Exception e)
            {
                errmsg = e.Message;
            }
            return ret;
        }

        public bool UnCompressFromZipFile(string zfname, string extpath, ref string firstSqlPath, ref string errmsg)
        {
            bool ret = false;
            errmsg = string.Empty;
            firstSqlPath = string.Empty;

            try
            {
                // baseDir is the absolute extract folder with a trailing separator. For example,
                // "out" under C:\work becomes "C:\work\out\". Without the separator, the prefix
                // test below would also accept a sibling such as "C:\work\outside".
                string baseDir = System.IO.Path.GetFullPath(string.IsNullOrEmpty(extpath) ? "." : extpath);
                if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    baseDir += System.IO.Path.DirectorySeparatorChar;
                }
                using (var zip = ZipFile.Read(zfname))
                {
                    zip.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
                    foreach (var e in zip)
                    {
                        string targetPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, e.FileName));
                        // An entry whose resolved path falls outside baseDir, such as one named
                        // "..\x.sql", is skipped. It is neither extracted nor reported.
                        if (!targetPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        // The entry's path relative to the working folder. For example, extpath
                        // "data" and entry "a.sql" give "data/a.sql". With an empty extpath it is
                        // the bare entry name.
                        string cpath = string.IsNullOrEmpty(extpath) ? e.FileName : extpath + "/" + e.FileName;
                        // An entry whose target already exists is not extracted again, but it can
                        // still be the one reported in firstSqlPath.
                        if (!FileAccess.Instance.fileExist(cpath))
                        {
                            e.Extract(string.IsNullOrEmpty(extpath) ? "." : extpath);
                        }
                        // Only the first entry that passes the check is recorded, whatever its
                        // extension. If every entry is skipped, firstSqlPath stays empty while the
                        // result is still true.
                        if (firstSqlPath == string.Empty) firstSqlPath = cpath;
                    }
                    ret = true;
                }
            }
            catch (Exception e)
            {
                errmsg = e.Message;
                ret = false;
            }
            return ret;
        }
    }

}
