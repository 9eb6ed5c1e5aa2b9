/*
 * Loads a UTF-8, comma-separated message table for the selected language and hands out messages by
 * numeric code. On the first initialization the Language folder under the current directory is
 * scanned for *.LANG files. Only each file's header row is read, to keep those whose first field
 * is the identify string and to tag each one Japanese or English. The chosen file is then read in
 * full into a code-to-message dictionary, which GetMessage and ConvertMessage query. One shared
 * instance is reached through Instance, and failures are reported through the static LangErrorCode
 * as well as a false return.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Resources;
using Microsoft.VisualBasic.FileIO;


namespace CydeRio
{
    /// <summary>
    /// Keeps the scanned files in three parallel lists: entry i of LangFileName, LangFileType and
    /// LangFileErr describes the same file, so they must always be appended together.
    /// </summary>
    class LangManager
    {
        // Language File Path
        private const string LANG_FILE_PATH = "./Language/";
        // Language File Extention
        private const string LANG_FILE_EXTENTION = ".LANG";
        // File Path
        private const string LANG_FILEPATH = "Language";

        // Language Identify String
        private const string LANG_IDENTIFY = "ConfigTool Language File";
        // English Language
        private const string LANG_STR_ENG = "English";
        // Japanese Language
        private const string LANG_STR_JPN = "日本語";
        // Default Language
        private const string LANG_STR_DEFAULT = "ASF950ConfigTool_English";

        // Language
        // English
        public const int LANG_ENG = 0;
        // Japanese
        public const int LANG_JPN = 1;
        // Default
        public const int LANG_DEFAULT = (LANG_ENG);

        // Result
        public const int LANG_ERR_NONE = 0;
        public const int LANG_ERR_NOTFOUND = 1;
        public const int LANG_ERR_MISSMATCH = 2;
        public const int LANG_ERR_READERR = 3;
        /// <summary>
        /// Shared by every caller and written only on failure paths; nothing here sets it back to
        /// LANG_ERR_NONE, so it keeps the most recent failure even after a later call succeeds.
        /// </summary>
        public static int LangErrorCode = LANG_ERR_NONE;

        // Language Manager
        private static LangManager instance;

        // Language File Path
        private string LangFilePath;

        // Header Only Read
        private bool LangCheck;

        // Language File Name List
        private List<string> LangFileName;

        // Language File Type List
        private List<int> LangFileType;

        // Language File Error List
        private List<int> LangFileErr;

        // Identify
        private string Identify;

        // Language
        private string FileLang;

        // CODENO Message Dictionary
        private Dictionary<long, string> dicCodeNoToMessage;

        // Constructor
        public LangManager()
        {
            // The folder path is built from the process's current working directory, so the
            // Language folder is looked up wherever the process was started, not necessarily
            // beside the executable.
            try
            {
                // Language File Path
                LangFilePath = System.IO.Directory.GetCurrentDirectory() + LANG_FILE_PATH;


                // Language File Name List
                LangFileName = new List<string>();

                // Language File Type List
                LangFileType = new List<int>();

                // Language File Error List
                LangFileErr = new List<int>();

                // CODENO Message Dictionary
                dicCodeNoToMessage = new Dictionary<long, string>();
            }
            catch
            {
            }
        }

        // Language Manager
        public static LangManager Instance
        {
            get
            {
                // Created lazily on first access; every later access returns the same object, so
                // the scanned file list and the loaded messages are shared program-wide.
                if (instance == null)
                {
                    instance = new LangManager();
                }

                return instance;
            }
        }

        // Language Select Init
        public bool InitLangFileSelect(int lang)
        {
            int sel = -1;

            // Any value other than LANG_JPN, unknown ones included, selects English; because
            // LANG_DEFAULT equals LANG_ENG, English then resolves to the default file name in
            // Read(int).
            if (lang == LANG_JPN)
            {
                sel = LANG_JPN;
            }
            else
            {
                sel = LANG_ENG;
            }
            return (InitLangFile(sel));
        }
        
        // Language Init
        public bool InitLangFile(int no)
        {
            // The folder is scanned only while no file has been accepted yet, so a failed scan is
            // retried on the next call, but once files are listed, files added to the folder later
            // are not seen.
            if (LangFileName.Count == 0)
            {
                if (!GetLangFileName())
                {
                    //───────────────────────────────────────
                    // Notfound エラー
                    //───────────────────────────────────────
                    LangErrorCode = LANG_ERR_NOTFOUND;
                    return false;
                }
            }
            else
            {
                // 言語データー初期化
                DeleteLangData();
            }
            // After a fresh scan the dictionary is still empty because header-only reads add no
            // messages, and otherwise it was just cleared, so it ends up holding only the selected
            // file's codes.
            if (!Read(no))
            {
                return false;
            }
            return true;
        }

        // Language Data Delete
        private void DeleteLangData()
        {
            // Identify
            Identify = "";

            // Language
            FileLang = "";

            // CODENO Message Dictionary
            dicCodeNoToMessage.Clear();
        }

        // Language File Name Get
        private bool GetLangFileName()
        {
            // FilePath
            String[] file;
            try
            {
                // The returned names start with LangFilePath, which lets Read(int) find the
                // default file by comparing full paths; a missing folder throws and gives plain
                // false here without setting LangErrorCode.
                file = System.IO.Directory.GetFiles(LangFilePath, "*" + LANG_FILE_EXTENTION);
            }
            catch (Exception)
            {
                return false;
            }
            // Makes Read(string) stop after the header row, so the scan reads one row per file and
            // adds no messages; it must be cleared again before the full read.
            LangCheck = true;
            foreach (String s in file)
            {
                int langErr = LANG_ERR_NONE;
                // A file that can't be opened or parsed is left out of the lists and only marks
                // LangErrorCode as a read error; a wrong identify string skips the file without
                // any error code.
                if (Read(s))
                {
                    // Check Identify String
                    if (LANG_IDENTIFY.CompareTo(Identify) != 0)
                    {
                        continue;
                    }
                    // Check Language
                    if (LANG_STR_JPN.CompareTo(FileLang) == 0)
                    {
                        LangFileType.Add(LANG_JPN);
                    }
                    else if (LANG_STR_ENG.CompareTo(FileLang) == 0)
                    {
                        LangFileType.Add(LANG_ENG);
                    }
                    else
                    {
                        // Any language string other than the Japanese one, including an empty or
                        // unknown one, is tagged English.
                        LangFileType.Add(LANG_ENG);
                    }
                    // Language File Error
                    LangFileErr.Add(langErr);

                    // Language File Name
                    LangFileName.Add(s);
                }
                else
                {
                    LangErrorCode = LANG_ERR_READERR;
                }
            }
            LangCheck = false;
            // Files may exist but none passed the header checks; not-found then replaces any read
            // error set in the loop.
            if (LangFileName.Count == 0)
            {
                //───────────────────────────────────────
                // Notfound エラー
                //───────────────────────────────────────
                LangErrorCode = LANG_ERR_NOTFOUND;
                return false;
            }
            return true;
        }

        // Language File Read
        private bool Read(int pos)
        {
            // Language File
            int langPos = -1;
            // Full path of the one file that counts as the default; asking for English picks only
            // this file, never another file tagged English.
            string defaultFilePath = LangFilePath + LANG_STR_DEFAULT + LANG_FILE_EXTENTION;

            // Check
            for (int pos2 = 0; pos2 < LangFileName.Count; pos2++)
            {
                // On this path each non-matching entry before the match sets LangErrorCode to
                // not-found, and it is not cleared when a later entry matches.
                if (pos == LANG_DEFAULT)
                {
                    // Language Default File
                    if (string.Compare(defaultFilePath, LangFileName[pos2], true) == 0)
                    {
                        langPos = pos2;
                        break;
                    }
                    // Language File Notfound
                    LangErrorCode = LANG_ERR_NOTFOUND;
                }
                else
                {
                    // Other languages take the first listed file of that type, in the order
                    // GetFiles returned them.
                    if (pos == LangFileType[pos2])
                    {
                        langPos = pos2;
                        break;
                    }
                }
            }
            if (langPos == -1)
            {
                // Language File Notfound
                LangErrorCode = LANG_ERR_NOTFOUND;
                return false;
            }
            // A nonzero recorded error for the chosen entry is passed on to LangErrorCode instead
            // of reading the file.
            if (LangFileErr[langPos] != 0)
            {
                LangErrorCode = LangFileErr[langPos];
                return false;
            }
            // Full read of the chosen file, since LangCheck was cleared after the scan.
            return (Read(LangFileName[langPos]));
        }

        // Language File Read
        private bool ReadSplit(string name)
        {
            // Line-based reader: quotes are removed and each line is cut at every comma, so a
            // message containing a comma keeps only the text before it.
            try
            {
                using (StreamReader r = new StreamReader(name, Encoding.GetEncoding("UTF-8")))
                {
                    string inputData;
                    long pos = 1;

                    while ((inputData = r.ReadLine()) != null)
                    {
                        //改行シーケンスを置換
                        inputData = inputData.Replace("\r\n", "");
                        inputData = inputData.Replace("\\r\\n", "\r\n");
                        // ダブルクォーテーションを消す
                        inputData = inputData.Replace("\"", "");

                        // カンマ区切りで分割
                        string[] str = inputData.Split(new char[] { ',' });

                        // Row one is the header, row two is ignored, and later rows are code,
                        // message; a non-numeric or repeated code throws, so false is returned
                        // with earlier rows already in the dictionary.
                        if (pos == 1)
                        {
                            // Identify String
                            Identify = str[0];
                            // Language
                            FileLang = str[1];
                            if (LangCheck == true)
                            {
                                break;
                            }
                        }
                        else if (pos == 2)
                        {
                            ;
                        }
                        else
                        {
                            // CODENO, Message Dictionary
                            dicCodeNoToMessage.Add(Int64.Parse(str[0]), str[1]);
                        }
                        pos++;
                    }
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        // Language File Read
        private bool Read(string name)
        {
            try
            {
                // TextFieldParser keeps a comma inside quotes within one field; unquoted commas
                // split fields, which are joined again below.
                TextFieldParser parser = new TextFieldParser(name, Encoding.GetEncoding("UTF-8"));
                using (parser)
                {
                    parser.TextFieldType = FieldType.Delimited;
                    parser.SetDelimiters(",");  //デフォルトによる読込みのため、sep=の行は読み込んでもスルーする。

                    long pos = 1;
                    string strmsg = "";

                    while (!parser.EndOfData)
                    {
                        string[] str = parser.ReadFields();

                        // Row one holds the identify string and language name; a header with fewer
                        // than two fields throws and the whole read returns false.
                        if (pos == 1)
                        {
                            // Identify String
                            Identify = str[0];
                            // Language
                            FileLang = str[1];
                            if (LangCheck == true)
                            {
                                break;
                            }
                        }
                        else if (pos == 2)
                        {
                            ;
                        }
                        else
                        {
                            // Rejoins every field after the code with a comma and space. Example:
                            // the row 100,File,not found gives three fields, the loop appends once
                            // at i = 1, and the message becomes "File, not found".
                            strmsg = str[1];

                            int retry = str.Length;
                            for (int i = 1; i + 1 < retry; i++)
                            {
                                strmsg = strmsg + ", " + str[i + 1];
                            }

                            // Text written in the file as a literal backslash-r-backslash-n
                            // becomes a real line break.
                            strmsg = strmsg.Replace("\\r\\n", "\r\n");

                            long no = 0;
                            // A code that isn't a number leaves no at 0: if code 0 already exists
                            // the row is skipped, otherwise Int64.Parse below throws and the read
                            // returns false.
                            Int64.TryParse(str[0], out no);

                            // The first row for a code wins; later rows with the same code are
                            // ignored rather than replacing it.
                            if (!dicCodeNoToMessage.ContainsKey(no))
                            {
                                // CODENO, Message Dictionary
                                dicCodeNoToMessage.Add(Int64.Parse(str[0]), strmsg);
                            }
                        }
                        pos++;

                    }
                }
            }
            catch (System.Exception)
            {
                // Any failure, a missing file included, returns false without setting
                // LangErrorCode, and rows added before it stay in the dictionary.
                return false;
            }
            return true;
        }

        //メッセージを取得する
        /// <summary>
        /// メッセージを取得する
        /// </summary>
        /// <param name="codeno">エラーコード</param>
        /// <returns></returns>
        public string GetMessage(long codeno)
        {
            string message;
            // An unknown code yields an empty string, not null.
            return ( GetMessage( codeno, out message ) );
        }

        //メッセージを取得する
        /// <summary>
        /// メッセージを取得する
        /// </summary>
        /// <param name="codeno">エラーコード</param>
        /// <param name="message">メッセージ格納先領域</param>
        /// <returns></returns>
        private string GetMessage(long codeno, out string message)
        {
            // message is set on every path: the stored text when the code exists, otherwise empty.
            message = "";
            if (dicCodeNoToMessage.ContainsKey(codeno))
            {
                message = dicCodeNoToMessage[codeno];
                return message;
            }
            return "";
        }

        //メッセージを取得する
        /// <summary>
        /// メッセージを取得し、%dd%を置換する
        /// </summary>
        /// <param name="codeno">エラーコード</param>
        /// <param name="cvtmsg">置換文字列</param>
        /// <returns></returns>
        public string ConvertMessage(long codeno, string cvtmsg)
        {
            string message = "";
            string cnvmsg = GetMessage(codeno, out message);

            // Replaces every %dd% in the stored text. Example: stored "Port %dd% busy" with cvtmsg
            // "3" gives "Port 3 busy"; an unknown code gives an empty string whatever cvtmsg is,
            // and a null cvtmsg removes the marker.
            message = cnvmsg.Replace("%dd%", cvtmsg);


            return message;
        }

    }
}
