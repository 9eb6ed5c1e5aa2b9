/*
 * Singleton that loads UI messages from .LANG files in a Language folder under the current
 * directory. The first initialization scans the folder and reads only the first line of each file
 * (LangCheck mode). It keeps files whose identifier matches and records each kept file's language
 * type, while later calls only clear the loaded messages. A file is then chosen by type, or by the
 * English default file name for LANG_DEFAULT, and parsed into parallel code and message lists,
 * which GetMessage searches. Failures are reported through boolean returns and the static
 * LangErrorCode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Microsoft.VisualBasic.FileIO;

using Ionic.Zip;

namespace ASF900UtilityTool
{
    class LangManager
    {
        // 言語ファイルパス
        private const string LANG_FILE_PATH = "./Language/";

        // 言語ファイル拡張子
        private const string LANG_FILE_EXTENTION = ".LANG";

        private const string LANG_FILEPATH = "Language";

        // 言語ファイルの識別文字列
        private const string LANG_IDENTIFY = "UtilityTool Language File";

        // 言語設定
        private const string LANG_STR_ENG = "English";

        private const string LANG_STR_JPN = "日本語";

        // デフォルトファイル名（英語）
        private const string LANG_STR_DEFAULT = "ASF950UtilityTool_English";

        // 言語設定
        public const int LANG_ENG = 0;
        public const int LANG_JPN = 1;

        // 言語ファイル
        public const int LANG_DEFAULT = 0;

        // エラーコード
        public const int LANG_ERR_NONE = 0; // 正常終了
        public const int LANG_ERR_NOTFOUND = 1; // 言語ファイルが存在しない
        public const int LANG_ERR_MISSMATCH = 2; // 言語ファイルがシステムで使えない言語
        public const int LANG_ERR_READERR = 3; // 言語ファイル読込みエラー

        private static LangManager instance = null;
        private string LangFilePath = "";

        /// <summary>
        /// When true, Read(string) stops after the identifier line; it is true only while
        /// GetLangFileName scans the folder.
        /// </summary>
        private bool LangCheck = false;
        /// <summary>
        /// LangFileName, LangFileType and LangFileErr are parallel lists, and each accepted file
        /// adds one entry to each at the same index.
        /// </summary>
        private List<string> LangFileName = null;
        private List<int> LangFileType = null;
        private List<int> LangFileErr = null;

        private string Identify = "";

        private string FileLang = "";

        // コード文言を保持するリスト
        private List<long> CodeNo = null;
        private List<string> Message = null;

        /// <summary>
        /// Holds the last error recorded; successful calls do not reset it.
        /// </summary>
        public static int LangErrorCode = LANG_ERR_NONE;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LangManager()
        {
            try
            {
                LangFilePath = Directory.GetCurrentDirectory() + LANG_FILE_PATH;

                LangFileName = new List<string>();
                LangFileType = new List<int>();
                LangFileErr = new List<int>();

                CodeNo = new List<long>();
                Message = new List<string>();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 唯一のインスタンスを取得
        /// </summary>
        public static LangManager Instance
        {
            get
            {
                // Created lazily on first access and reused afterwards.
                if (instance == null)
                {
                    instance = new LangManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// 言語ファイル名を取得し言語容器の初期化
        /// 引数で選択された言語ファイルを見つけるていく
        /// </summary>
        public bool InitLangFileSelect(int lang)
        {
            // Any value other than LANG_JPN maps to LANG_ENG. Because LANG_ENG and LANG_DEFAULT
            // are both 0, English takes the file-name branch of Read(int): InitLangFileSelect(5)
            // gives langType 0, and Read(0) looks for ASF950UtilityTool_English.LANG by name.
            int langType = LANG_DEFAULT;

            // 語学ファイル読込み
            if (lang == LANG_JPN) langType = LANG_JPN;
            else langType = LANG_ENG;

            return InitLangFile(langType);
        }

        /// <summary>
        /// 言語ファイル名を取得し言語容器の初期化
        /// 引数で選択された言語ファイルを見つけるていく
        /// </summary>
        /// <param name="no"></param>
        /// <returns></returns>
        public bool InitLangFile(int no)
        {
            // An empty name list means no scan has succeeded yet, so the folder is scanned again.
            // Otherwise the previous messages are cleared so the new file's entries are not
            // appended to them.
            if (LangFileName.Count == 0)
            {
                if (!GetLangFileName())
                {
                    LangErrorCode = LANG_ERR_NOTFOUND;
                    return false;
                }
            }
            else
            {
                DeleteLangData();
            }

            if (!Read(no))
            {
                return false;
            }

            return true;
        }

        private void DeleteLangData()
        {
            Identify = "";
            FileLang = "";

            CodeNo.Clear();
            Message.Clear();
        }

        /// <summary>
        /// 言語ファイル名を取得
        /// </summary>
        /// <returns></returns>
        private bool GetLangFileName()
        {
            string[] names;

            try
            {
                // Lists every file with the .LANG extension. If the folder cannot be read, this
                // returns false and the caller records LANG_ERR_NOTFOUND.
                names = Directory.GetFiles(LangFilePath, "*" + LANG_FILE_EXTENTION);
            }
            catch (Exception)
            {
                return false;
            }

            LangCheck = true;

            int ret;
            foreach (string name in names )
            {
                ret = LANG_ERR_NONE;
                // In LangCheck mode this fills only Identify and FileLang from the first line. A
                // file that fails to read records LANG_ERR_READERR, but the scan goes on with the
                // remaining files.
                if (Read(name))
                {
                    // Files whose first field is not the expected identifier are skipped without
                    // an error.
                    if (String.Compare(Identify, LANG_IDENTIFY) == 0)
                    {
                        if (String.Compare(FileLang, LANG_STR_JPN) == 0)
                        {
                            LangFileType.Add(LANG_JPN);
                        }
                        else if (String.Compare(FileLang, LANG_STR_ENG) == 0)
                        {
                            LangFileType.Add(LANG_ENG);
                        }
                        else
                        {
                            // Any language name other than the two known strings is treated as
                            // English.
                            LangFileType.Add(LANG_ENG);
                        }
                        LangFileErr.Add(ret);
                        LangFileName.Add(name);
                    }
                }
                else
                {
                    LangErrorCode = LANG_ERR_READERR;
                }
            }

            LangCheck = false;

            // Scanning succeeds only if at least one file carried the identifier.
            if (LangFileName.Count == 0)
            {
                LangErrorCode = LANG_ERR_NOTFOUND;
                return false;
            }

            return true;
        }

        private bool Read(int pos)
        {
            int no = -1;

            // Built from the same LangFilePath prefix that the scanned paths come from, and
            // compared case-insensitively below.
            string name = LangFilePath + "ASF950UtilityTool_English.LANG";

            for (int ii = 0; ii < LangFileName.Count; ii++)
            {
                // For LANG_DEFAULT the file is found by its name. For other values, the first file
                // whose recorded type matches is taken.
                if (pos == LANG_DEFAULT)
                {
                    if (String.Compare(name, LangFileName[ii], true) == 0)
                    {
                        no = ii;
                        break;
                    }
                    else
                    {
                        LangErrorCode = LANG_ERR_NOTFOUND;
                    }
                }
                else if (pos == LangFileType[ii])
                {
                    no = ii;
                    break;
                }
            }

            if (no == -1)
            {
                LangErrorCode = LANG_ERR_NOTFOUND;
                return false;
            }

            // A file is only read if its recorded scan status is LANG_ERR_NONE.
            if (LangFileErr[no] != LANG_ERR_NONE)
            {
                LangErrorCode = LangFileErr[no];
                return false;
            }

            return Read(LangFileName[no]);
        }

        /// <summary>
        /// 言語ファイルを読み込み　一行づつ
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private bool ReadSplit(string name)
        {
            try
            {
                using (StreamReader sr = new StreamReader(name, Encoding.GetEncoding("UTF-8")))
                {
                    string wkstr = "";
                    long count = 1;

                    while ((wkstr = sr.ReadLine()) != null)
                    {
                        // The lines have their quotes stripped and are split on every comma. As a
                        // result only the second field becomes the message, and any text after a
                        // further comma is dropped.
                        wkstr = wkstr.Replace("\r\n", "");
                        // Turns the literal backslash sequence \r\n in the file into a real line
                        // break.
                        wkstr = wkstr.Replace("\\r\\n", "\r\n");
                        wkstr = wkstr.Replace("\"", "");
                        string[] ss = wkstr.Split(',');

                        //1行目：識別文字列読込み
                        if (count == 1)
                        {
                            Identify = ss[0];
                            FileLang = ss[1];
                            if(LangCheck)
                            {
                                break;
                            }
                        }
                        //2行目：ヘッダはスキップ
                        else if (count == 2)
                        {
                        }
                        //3行目以降:全角読込み
                        else
                        {
                            // long.Parse throws on a non-numeric code, and the catch then returns
                            // false.
                            CodeNo.Add(long.Parse(ss[0]));
                            Message.Add(ss[1]);
                        }
                        count++;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 言語ファイルを読み込む (カンマ付言語にも対応)
        /// </summary>
        private bool Read(string name)
        {
            try
            {
                // TextFieldParser splits on commas but keeps quoted fields whole, so a quoted
                // message may contain commas.
                TextFieldParser parser = new TextFieldParser(name, Encoding.GetEncoding("UTF-8"));

                using (parser)
                {
                    parser.TextFieldType = FieldType.Delimited;
                    parser.SetDelimiters(",");

                    long count = 1; //行カウント
                    string wkstr = ""; //メッセージ文字列

                    while (!parser.EndOfData)
                    {
                        string[] ss = parser.ReadFields();

                        //1行目：識別文字列読込み
                        if (count == 1)
                        {
                            Identify = ss[0];
                            FileLang = ss[1];

                            //言語ファイルチェック時で1行目で言語が判別できればそれ以上読み込まない
                            if (LangCheck)
                            {
                                // Stops after the identifier line so that scanning does not load
                                // messages.
                                break;
                            }
                        }
                        //2行目：ヘッダはスキップ
                        else if (count == 2)
                        {
                        }
                        //3行目以降:全角読込み
                        else
                        {
                            int max = ss.Length;
                            wkstr = ss[1];
                            for (int index = 1; (index + 1) < max; index++)
                            {
                                wkstr = wkstr + ", " + ss[index + 1];
                            }
                            wkstr = wkstr.Replace("\\r\\n", "\r\n");
                            // If the code is not a number, the exception ends the read with false.
                            // Entries added from earlier lines stay in the lists.
                            CodeNo.Add(long.Parse(ss[0]));
                            Message.Add(wkstr);
                        }
                        count++;
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// コード文言を返す
        /// </summary>
        /// <param name="codeno"></param>
        /// <returns></returns>
        public string GetMessage(long codeno)
        {
            string retstr;

            // The out value is discarded; callers get an empty string for an unknown code.
            return GetMessage(codeno, out retstr);
        }

        private string GetMessage(long codeno, out string message)
        {
            message = "";

            // Linear search, so when codes repeat, the first entry loaded wins.
            for (int ii = 0; ii < CodeNo.Count; ii++)
            {
                if (codeno == CodeNo[ii])
                {
                    message = Message[ii];
                    return Message[ii];
                }
            }

            return "";
        }
    }
}
