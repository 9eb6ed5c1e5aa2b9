/*
 * Shared helpers: DBGTrace writes each message to the console with a timestamp and the calling
 * member, and passes it on to LogUtil with the caller's file name and line. The file and directory
 * helpers catch every exception, log it through DBGTrace and return false, so callers only check a
 * bool. The conversion helpers turn strings into ints with a fallback and check and normalise IPv4
 * text.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.IO;

namespace WellaNor
{
    public static class Utils
    {
        /// <summary>
        /// ログを記録する
        /// </summary>
        /// <param name="mes"></param>
        /// <param name="logLevel"></param>
        public static void DBGTrace(string               mes,
                                    LibLog.LogW.LVL      logLevel  = LibLog.LogW.LVL.DBG,
                                    [CallerFilePath]     string filePath   = "",
                                    [CallerLineNumber]   int    lineNum    = 0,
                                    [CallerMemberName]   string memberName = ""
                                    )
        {
            // CallerFilePath gives the full source path at compile time; only the file name part
            // goes to the log.
            string fileName = Path.GetFileName(filePath);
            string trcMes = string.Format("[{0}] {1}", memberName, mes);
            // The console line gets the date and time to the millisecond plus "[member]". LogUtil
            // gets the plain message and the caller details as separate arguments.
            Console.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff") + " " + trcMes);

            LogUtil.LogWrite(logLevel, mes, fileName, lineNum, memberName);
        }

        /// <summary>
        /// ファイルを強制削除する
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool ForceDeleteFile(string filePath)
        {
            try
            {
                FileInfo fi = new FileInfo(filePath);
                // The read-only flag is cleared first because FileInfo.Delete refuses read-only
                // files. Other attributes on such a file are reset as well.
                if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    fi.Attributes = FileAttributes.Normal;
                }
                fi.Delete();
                DBGTrace("Success File Delete:" + filePath);
                return true;
            }
            catch (Exception err)
            {
                DBGTrace("Exception:" + err.ToString());
            }
            return false;
        }

        /// <summary>
        /// ディレクトリを作成する
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public static bool CreateDirectory(string dirPath)
        {
            try
            {
                // A folder that already exists counts as success, so callers can call this every
                // time before they use the folder.
                if (Directory.Exists(dirPath))
                {
                    DBGTrace("OK. Directory already exists." + dirPath);
                    return true;
                }
                else
                {
                    Directory.CreateDirectory(dirPath);
                    DBGTrace("Success Create Directory:" + dirPath);
                    return true;
                }
            }
            catch (Exception err)
            {
                DBGTrace("Exception:" + err.ToString());
            }
            return false;
        }

        /// <summary>
        /// ファイルをコピーする（同名ファイルが既にある場合は失敗する）
        /// </summary>
        /// <param name="srcFile"></param>
        /// <param name="dstFile"></param>
        /// <returns></returns>
        public static bool FileCopy(string srcFile, string dstFile)
        {
            try
            {
                // File.Copy is called without overwrite, so an existing target makes it throw
                // IOException, and the method logs this and returns false.
                File.Copy(srcFile, dstFile);
                DBGTrace("Success File Copy:" + srcFile + " --> " + dstFile);
                return true;
            }
            catch (Exception err)
            {
                DBGTrace("Exception:" + err.ToString());
            }
            return false;
        }

        #region "型変換"

        /// <summary>
        /// 文字列を整数に変換する
        /// </summary>
        /// <param name="intStr"></param>
        /// <returns></returns>
        public static int GetInt(string intStr, int defaultVal = 0)
        {
            int i = defaultVal;
            // TryParse sets i to 0 when it fails, so the default has to be assigned again. For
            // example, GetInt("abc", 5) returns 5 and GetInt(null) returns 0.
            if (!int.TryParse(intStr, out i))
            {
                i = defaultVal;
            }
            return i;
        }
        #endregion


        #region "IPチェック"

        /// <summary>
        /// IPv4のチェックを行って、0詰めを除いた標準形に変換する
        /// </summary>
        /// <param name="ipa"></param>
        /// <returns></returns>
        public static bool ipV4AddressCheck(ref string ipa)
        {
            try
            {
                // There must be exactly four parts. "1.2.3" and "1.2.3.4.5" fail here, before the
                // regex check.
                string[] ar = ipa.Split(new char[] { '.' });
                if (ar.Length != 4) return false;

                //数値，ドット以外のとき
                Regex re = new Regex("^[0-9.]+$");
                // Only digits and dots are allowed, so minus signs, spaces and hex letters are
                // rejected.
                if (!re.IsMatch(ipa))
                {
                    return false;
                }

                int[] iar = new int[4];

                for (int i = 0; i < 4; i++)
                {
                    // Empty parts from doubled or edge dots, as in "1..2.3" or ".1.2.3", are
                    // rejected.
                    if (string.IsNullOrWhiteSpace(ar[i])) return false;

                    //各オクテットの数値の０詰めを消去
                    iar[i] = Utils.GetInt(ar[i]);
                    ar[i] = iar[i].ToString();

                    //数値チェック
                    if (iar[i] < 0 || iar[i] > 255) return false;
                }

                ipa = string.Join(".", ar);
            }
            catch
            {
                return false;
            }
            return true;
        }

        #endregion

        #region バージョン取得

        public static string GetAppVersionString()
        {
            Version ver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

            return "Ver." + ver.Major + "." + ver.Minor + ver.Build;
        }

        #endregion



    }
}
