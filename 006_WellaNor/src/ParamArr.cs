/*
 * Holds the tool's settings as string pairs in one shared dictionary, _dicParams, and fills it
 * from three sources in a fixed order. ReadIniFile first calls SetupDefaultValues to load the
 * built-in defaults from paramArr, then overwrites them with non-blank entries from the KEYVALUES
 * section of ..\conf\WellaNor.ini, then calls ReadConfigXMLFile so that entries in
 * ..\conf\Config.xml win over both. Every path is resolved from the executable's folder, not the
 * working directory. Callers read values through GetParamStr and GetParamInt. WriteIniFile and
 * WriteConfigXMLFile write to disk only; they do not change the dictionary, so a new ReadIniFile
 * is needed to see what they wrote.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace WellaNor
{
    /// <summary>
    /// Static class with no locking; it assumes _dicParams is filled once, by ReadIniFile, before
    /// any code reads it.
    /// </summary>
    public static class ParamArr
    {
        // INIファイル名は"WellaNor.ini"で
        public const string INI_FILENAME = "WellaNor.ini";
        /// <summary>
        /// Section name used by every read and write of the INI file, so a key placed under any
        /// other section is ignored.
        /// </summary>
        public const string INI_SECTION_KEYVAL = "KEYVALUES";


        //2020/04/28 スペック検討方法変更
        //[TYPE="時間", VALUE="15秒"] ※FMからのリクエスト待ち受け間隔
        public const int STSCHECK_INTERVAL = 15000;

        //[TYPE="時間", VALUE="5000ms（5秒）"] ※リクエスト要求後HTTP接続可否を10[msec]間隔で確認リトライし、HTTP接続できない場合に再度リクエスト要求するHTTP接続確認時間
        private const int HTTP_CONN_TIMER = 5000;
        //[TYPE="時間", VALUE="5000ms（5秒）"] ※リクエスト要求後HTTP読込/書込可否を判別する時間( 周期ごとに、FM から以下ファイルを受信 )
        private const int HTTP_READWRITE_TIMER = 5000;
        //[TYPE="回数", VALUE="4"] ※連続してHTTP未接続した場合に通信異常と判定するカウント数
        private const int HTTP_CONN_ERROR_COUNT = 4;

        //[TYPE="日数", VALUE="30"] ※本ツールの過去ログ保存期間(日)
        public const int LOG_KEEP_DAYS = 30;

        //[TYPE="時間", VALUE="毎日0時00"] ※本ツールの過去ログ削除時刻
        public const string LOG_DEL_TIME = "0000";

        //2020/09/17 多言語対応
        public const string DEFAULT_LANGAGE = "EN";

        //2020/06/11 [TYPE="実行チェック", VALUE="オフ'0','オン受‘1’"] ※運用側によるウィンドウ起動モードの選択(異常検知時にウィンドウをポップアップするか)
        public const int ERROR_WIN_POPUP = 1;

        //2020/06/11 [TYPE="時間", VALUE="3時間"] ※発生した異常を異常ウィンドウに表示する時間（分）
        public const int DISPLAY_WITHIN_MINUTES = 180;

        //2020/06/11 [TYPE="フォルダ", VALUE="'C:XEXXX.wav'2"] ※アラーム（警告音）を出すサウンドファイルのファルダ場所
        public const string ERROR_SOUND_PATH = "";

        //2020/06/11 [TYPE="回数", VALUE="5"] ※アラーム（警告音）を鳴動する回数。5回とした場合、5回鳴らした後に鳴動しない
        public const int ERROR_SOUND_COUNT = 5;

        //2020/07/11 アラーム（警告音）を仕様する／ひだう設定設定をxmlファイルで保持 ON=1、OFF=2。保持するファイル名はConfig.xml。
        public const int ERROR_SOUND_ONOFF = 1;

        //2020/06/18 [TYPE="回数", VALUE="5"] ※一時PC停止状態の発生カウント。commRcvDataWork の　ErrorCntの通信失敗する（連続した回数）の連続回数
        public const int SERVICE_RESTART_DETECT_COUNT = 5;

        //2020/06/17 [TYPE="Config.xml（以下呼び出し）に設定された項目を呼び出し(xmlファイルからコピー)して設定／初期値を設定(デフォルト値)の順で設定する。
        public const string XML_CONFIG_FILENAME = "Config.xml";

        //2020/08/17 [TYPE="RecvRestStatusxx.txtのファイル一つ当たり保存する最大行数"] 
        public const int RECV_REST_STS_LINE_COUNT = 100;

        //2020/08/17 [TYPE="RecvRestStatusxx.txtのファイルの個数"] 
        public const int MAX_RECV_REST_STS_FILE_COUNT = 10;


        //--------------------------------
        //INIファイル読込用パラメータ列挙定義
        //※順不同で良い
        //--------------------------------
        public static string[,] paramArr =
        {
            {"STSCHECK_INTERVAL", STSCHECK_INTERVAL.ToString()},    //[TYPE="時間", VALUE="15秒"] ※FMからのリクエスト待ち受け間隔
            {"HTTP_CONN_TIMER", HTTP_CONN_TIMER.ToString()},        //[TYPE="時間", VALUE="5000ms（5秒）"] ※リクエスト要求後HTTP接続可否を10[msec]間隔で確認リトライし、HTTP接続できない場合に再度リクエスト要求するHTTP接続確認時間
            {"HTTP_READWRITE_TIMER", HTTP_READWRITE_TIMER.ToString()},    //[TYPE="時間", VALUE="5000ms（5秒）"] ※リクエスト要求後HTTP読込/書込可否を判別する時間( 周期ごとに、FM から以下ファイルを受信 )
            {"HTTP_CONN_ERROR_COUNT", HTTP_CONN_ERROR_COUNT.ToString()},    //[TYPE="回数", VALUE="4"] ※連続してHTTP未接続した場合に通信異常と判定するカウント数
            {"LOG_KEEP_DAYS", LOG_KEEP_DAYS.ToString()},                    //[TYPE="日数", VALUE="30"] ※本ツールの過去ログ保存期間
            {"LOG_DEL_TIME", LOG_DEL_TIME},                                 //[TYPE="時間", VALUE="毎日0時00"] ※本ツールの過去ログ削除時刻
            {"LANGAGE", DEFAULT_LANGAGE},                                     //2020/06/11 [TYPE="言語", VALUE="俺'2,'英'3,'ドイ‘4’,'西1,'独1'"] ※本ツールの表示言語。現在はEN。プログラムでは、ダミー文字と識別して「EN」に置換
            {"ERROR_WIN_POPUP", ERROR_WIN_POPUP.ToString()},                                 //2020/06/11 [TYPE="実行チェック", VALUE="オフ'0','オン受‘1’"] ※運用側によるウィンドウ起動モードの選択(異常検知時にウィンドウをポップアップするか)
            {"DISPLAY_WITHIN_MINUTES", DISPLAY_WITHIN_MINUTES.ToString()}, //2020/06/11 [TYPE="時間", VALUE="3時間"] ※発生した異常を異常ウィンドウに表示する時間（分）
            {"ERROR_SOUND_PATH", ERROR_SOUND_PATH},                        //2020/06/11 [TYPE="フォルダ", VALUE="C:XEXXX.wav2"] ※アラーム（警告音）を出すサウンドファイルのファルダ場所
            {"ERROR_SOUND_COUNT", ERROR_SOUND_COUNT.ToString()},           //2020/06/11 [TYPE="回数", VALUE="5"] ※アラーム（警告音）を鳴動する回数。5回とした場合、5回鳴らした後に鳴動しない
            {"ERROR_SOUND_ONOFF", ERROR_SOUND_ONOFF.ToString()},           //2020/06/18 [TYPE="実行チェック", VALUE="オフ'0','オン受‘1’"] ※アラーム（警告音）を出すか否か
            {"SERVICE_RESTART_DETECT_COUNT", SERVICE_RESTART_DETECT_COUNT.ToString()},//2020/06/18 [TYPE="回数", VALUE="5"] ※一時PC停止状態の発生カウント。commRcvDataWork の　ErrorCntの通信失敗する（連続した回数）の連続回数
            {"RECV_REST_STS_LINE_COUNT", RECV_REST_STS_LINE_COUNT.ToString()},//2020/08/17 [TYPE="RecvRestStatusxx.txtのファイル一つ当たり保存する最大行数"] 
            {"MAX_RECV_REST_STS_FILE_COUNT", MAX_RECV_REST_STS_FILE_COUNT.ToString()}, //2020/08/17 [TYPE="RecvRestStatusxx.txtのファイルの個数"] 
        };

        //--------------------------------
        //本処理用パラメータ保持Dictionary
        //--------------------------------
        public static Dictionary<string, string> _dicParams = new Dictionary<string, string>();


        //--------------------------------
        //パラメータファイル(exeと同じディレクトリ配置)から設定値を取得
        //戻り値： true=正常 / false=エラー
        //--------------------------------
        public static bool ReadIniFile()
        {
            // Any exception from the INI or XML access is logged and turns into a false return.
            // The defaults loaded in the first step stay in place.
            try
            {
                //デフォルト値をロードして、取得できない項目のみデフォルト値を適用する
                SetupDefaultValues();

                //INIファイルオブジェクト
                //INIファイルは、..\confにあるとする
                IniFileAccess iniFile = new IniFileAccess(System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                                                                                                                                        @"..\conf", INI_FILENAME)));

                // The path is built from the executable's folder, not the working directory. For
                // example, C:\App\bin\tool.exe resolves to C:\App\conf\WellaNor.ini.
                string[] keyArr = iniFile.ReadKeysBySection(INI_SECTION_KEYVAL);

                //指定セクションが存在しないか、指定セクションが存在しいセクション内に設定が一つもない場合
                if (keyArr == null)
                {
                    // On this path _dicParams still holds the defaults from SetupDefaultValues,
                    // but Config.xml is not read, so its overrides are not applied.
                    return false;
                }

                // Keys are handled in the order ReadKeysBySection returns them. A key that is not
                // in paramArr is still stored, so the dictionary can hold entries that have no
                // default.
                string val;
                foreach (string key in keyArr)
                {
                    // ReadIni is called once per key; its result decides below whether the default
                    // for that key is kept.
                    val = iniFile.ReadIni(INI_SECTION_KEYVAL, key);
                    //LANGAGEがブランクの場合は、実行環境のカルチャから決める

                    if (key == ParamArr.paramArr[6, 0] && string.IsNullOrEmpty(val))
                    {
                        // This check depends on row 6 of paramArr being the LANGAGE row, despite
                        // the note that the order does not matter. When that row is blank in the
                        // INI, the language comes from the current culture and is also written
                        // back to the file, so later starts find a non-blank value.
                        val = SetDefaultLang();  // 2020/09/17 多言語対応
                    }

                    // A blank INI value is skipped instead of stored, so the default from
                    // SetupDefaultValues stays. For example, "LOG_KEEP_DAYS=" leaves the value
                    // "30".
                    if ((!string.IsNullOrEmpty(key)) && (!string.IsNullOrEmpty(val)))
                    {
                        // The indexer overwrites the default when the key exists; Add is used for
                        // keys that had no default.
                        if (_dicParams.ContainsKey(key))
                        {
                            _dicParams[key] = val;
                        }
                        else
                        {
                            _dicParams.Add(key, val);
                        }
                    }
                }

                //Configファイルリード
                ReadConfigXMLFile();

            }
            catch (Exception err)
            {
                // The full exception text goes to both the console and the log through DBGTrace.
                Utils.DBGTrace("Exception:" + err.ToString());
                return false;
            }
            // True means the INI section was found and read. It does not show whether Config.xml
            // existed or loaded, because the result of ReadConfigXMLFile is not checked.
            return true;
        }

        /// <summary>
        /// 初期値をセットする
        /// </summary>
        public static void SetupDefaultValues()
        {
            // Clearing first makes each call start from the defaults only. Values set earlier by
            // ReadIniFile, SetParamStr or Config.xml are dropped.
            _dicParams.Clear();

            // GetLength(0) is the number of rows in the two-column table, 15 here; column 0 holds
            // the key and column 1 the default value.
            for (int i = 0; i < ParamArr.paramArr.GetLength(0); ++i)
            {
                string key = ParamArr.paramArr[i, 0];
                string val = ParamArr.paramArr[i, 1];
                // A row with an empty default is not added, so GetParamStr returns string.Empty
                // for that key either way.
                if ((!string.IsNullOrEmpty(key)) && (!string.IsNullOrEmpty(val)))
                {
                    // If the table ever lists a key twice, the later row wins.
                    if (_dicParams.ContainsKey(key))
                    {
                        _dicParams[key] = val;
                    }
                    else
                    {
                        _dicParams.Add(key, val);
                    }
                }
            }
        }

        /// <summary>
        /// Dictionarry内容をデバグトレース出力
        /// </summary>
        public static void DumpParamDic()
        {
            // Entries are printed in the dictionary's enumeration order, one "[key,value]" line
            // each. A logging failure is caught so that it never reaches the caller.
            try
            {
                Utils.DBGTrace("----- DUMP PARAMS ----------------------------");
                foreach (KeyValuePair<string, string> pair in _dicParams)
                {
                    Utils.DBGTrace("[" + pair.Key + "," + pair.Value + "]");
                }
                Utils.DBGTrace("----------------------------------------------");
            }
            catch (Exception err)
            {
                Utils.DBGTrace("Exception:" + err.ToString());
            }
        }

        /// <summary>
        /// 文字列形式のパラメータを取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetParamStr(string key)
        {
            // An unknown key returns string.Empty instead of throwing. A null key makes
            // ContainsKey throw, which the empty catch turns into the same empty result.
            string res = string.Empty;
            try
            {
                if (_dicParams.ContainsKey(key))
                {
                    res = _dicParams[key];
                }
            }
            catch { }
            return res;
        }

        /// <summary>
        /// 整数形式のパラメータを取得する
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static int GetParamInt(string key)
        {
            // Missing or non-numeric values become 0. For example, "15000" gives 15000, while
            // "15s" or a missing key give 0, so callers cannot tell 0 from a bad value.
            return Utils.GetInt(GetParamStr(key), 0);

        }

        /// <summary>
        /// 表示言語をセット
        /// </summary>
        /// <returns></returns>
        private static string SetDefaultLang()
        {
            // Empty is returned only if something throws before langCode is assigned. In that case
            // ReadIniFile skips the empty value and the default "EN" stays.
            string langCode = string.Empty;

            try
            {
                //JP以外は英語にする
                if (System.Globalization.CultureInfo.CurrentCulture.Name == "ja-JP")
                {
                    langCode = "JP";
                }
                else
                {
                    langCode = DEFAULT_LANGAGE;
                }

                //iniファイルに記載。
                SetLangToIni(langCode);
            }
            catch { }

            // The result becomes the LANGAGE value in _dicParams through ReadIniFile.
            return langCode;
        }

        /// <summary>
        /// iniファイルにデフォルト（自動設定）で言語を記載
        /// </summary>
        private static void SetLangToIni(string langCode)
        {
            // Writes the chosen code into the INI so the culture check runs only while the file's
            // LANGAGE entry is blank.
            try
            {
                //iniファイルに記載。
                IniFileAccess iniFile = new IniFileAccess(System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                                                                                                                                        @"..\conf", INI_FILENAME)));
                //存在しない場合。
                iniFile.WriteIni(INI_SECTION_KEYVAL, "LANGAGE", langCode);
            }
            catch (Exception err)
            {
                // A failed write is only logged. The language still applies for this run but is
                // chosen again at the next start.
                Utils.DBGTrace("Exception:" + err.ToString());
            }
        }

        /// <summary>
        /// 整数形式のパラメータを追加上書きする👉これは使わないかも（変数としての値というコンセプトなので、外部から直接値を操作することはしない）
        /// </summary>
        public static bool SetParamInt(string key, int val)
        {
            // The int is stored as its decimal string, so GetParamInt reads it back unchanged.
            return SetParamStr(key, val.ToString());
        }

        /// <summary>
        /// 文字列形式のパラメータを追加上書きする👉これは使わないかも（変数としての値というコンセプトなので、外部から直接値を操作することはしない）
        /// </summary>
        public static bool SetParamStr(string key, string val)
        {
            // Only keys that already exist are updated; an unknown key returns false and is not
            // added. The change is in memory only and is lost at the next SetupDefaultValues.
            try
            {
                if (_dicParams.ContainsKey(key))
                {
                    _dicParams[key] = val;
                    return true;
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// INIファイルの上書きを行う
        /// </summary>
        /// <returns></returns>
        public static bool WriteIniFile(string key, string val)
        {
            // The path is built the same way as in ReadIniFile, so both methods address the same
            // file.
            try
            {
                //INIファイルオブジェクト
                //INIファイルは、..\confにあるとする
                IniFileAccess iniFile = new IniFileAccess(System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                                                                                                                                        @"..\conf", INI_FILENAME)));

                // The return value is whatever WriteIni reports. _dicParams is not updated here.
                return iniFile.WriteIni(INI_SECTION_KEYVAL, key, val);
            }
            catch (Exception err)
            {
                Utils.DBGTrace("Exception:" + err.ToString());
                return false;
            }
        }

        /// <summary>
        /// Config.xmlファイルにパラメータを書き込む
        /// </summary>
        /// <returns>true=成功、false=失敗</returns>
        public static bool WriteConfigXMLFile()
        {
            // Only ERROR_SOUND_ONOFF is written, taken from its current value in _dicParams. Any
            // other item already in Config.xml is lost when the file is rewritten.
            bool result = false;
            try
            {
                ConfigXML xmlObj = new ConfigXML();
                xmlObj.ConfList = new List<ConfigItem>();
                ConfigItem objConItemObj = new ConfigItem
                {
                    sKey = "ERROR_SOUND_ONOFF",
                    sVal = ParamArr.GetParamStr("ERROR_SOUND_ONOFF"),
                };

                xmlObj.ConfList.Add(objConItemObj);

                //xmlファイルパス
                string xmlPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                                                                                                                                        @"..\conf", XML_CONFIG_FILENAME));

                //フォルダがなければ作成する
                CheckMakeDataFolder(xmlPath);

                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ConfigXML));
                System.IO.StreamWriter streamWriter = null;
                try
                {
                    // The append flag is false, so the file is replaced each time.
                    // UTF8Encoding(false) writes UTF-8 without a byte-order mark, which matches
                    // how ReadConfigXMLFile opens it.
                    streamWriter = new System.IO.StreamWriter(xmlPath, false, new System.Text.UTF8Encoding(false));
                    // result turns true only after Serialize returns. A serializer or IO error
                    // falls into the empty catch and the method returns false without logging.
                    serializer.Serialize(streamWriter, xmlObj);
                    result = true;
                }
                catch
                {
                }
                finally
                {
                    // Close runs in finally so the file handle is released even when Serialize
                    // throws.
                    try
                    {
                        if (streamWriter != null)
                        {
                            streamWriter.Close();
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception err)
            {
                Utils.DBGTrace("Exception:" + err.ToString());
                return result;
            }
            return result;
        }

        /// <summary>
        /// Config.xmlファイル配置フォルダがない場合はファルダを作成する
        /// </summary>
        private static void CheckMakeDataFolder(string fullPath)
        {
            // GetDirectoryName gives the folder part, for example C:\App\conf for
            // C:\App\conf\Config.xml. CreateDirectory also creates any missing parent folders.
            string dataFolderPath = System.IO.Path.GetDirectoryName(fullPath);
            if (!System.IO.Directory.Exists(dataFolderPath))
            {
                System.IO.Directory.CreateDirectory(dataFolderPath);
            }
        }

        /// <summary>
        /// Config.xmlファイルリード
        /// </summary>
        /// <returns></returns>
        public static bool ReadConfigXMLFile()
        {
            // False covers both a missing file and a file that fails to deserialize; in both cases
            // _dicParams is left as it was.
            bool result = false;
            try
            {
                //xmlファイルパス
                string xmlPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
                                                                                                                                        @"..\conf", XML_CONFIG_FILENAME));
                //フォルダがなければ作成する
                CheckMakeDataFolder(xmlPath);

                // The folder is created above even on this read path, so a first run ends with an
                // empty conf folder and no XML file.
                if (System.IO.File.Exists(xmlPath))
                {
                    ConfigXML configXMLObj = new ConfigXML();
                    configXMLObj.ConfList = new List<ConfigItem>();

                    // A document that does not match the ConfigXML/ConfigItem layout makes
                    // Deserialize throw. The empty catch leaves result false, so nothing is
                    // merged.
                    System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(ConfigXML));
                    System.IO.StreamReader streamReader = null;
                    try
                    {
                        streamReader = new System.IO.StreamReader(xmlPath, new System.Text.UTF8Encoding(false));
                        configXMLObj = (ConfigXML)serializer.Deserialize(streamReader);
                        result = true;
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // The reader is closed before the merge below, so the file is not held
                        // open while the dictionary changes.
                        try
                        {
                            if (streamReader != null)
                            {
                                streamReader.Close();
                            }
                        }
                        catch
                        {
                        }
                    }

                    // Each item overwrites the value from the defaults or the INI, or adds a new
                    // key. Unlike the INI step, an empty sVal is stored too, so a blank item in
                    // the XML replaces the default.
                    if (result)
                    {
                        //2020/09/17 Configファイルの設定でやる。
                        foreach (ConfigItem item in configXMLObj.ConfList)
                        {
                            if (_dicParams.ContainsKey(item.sKey))
                            {
                                _dicParams[item.sKey] = item.sVal;
                            }
                            else
                            {
                                _dicParams.Add(item.sKey, item.sVal);
                            }
                        }
                    }
                }

            }
            catch (Exception err)
            {
                Utils.DBGTrace("Exception:" + err.ToString());
                return result;
            }
            return result;
        }


    }


    /// <summary>
    /// xmlファイルで保持する項目
    /// </summary>
    public class ConfigXML
    {
        /// <summary>
        /// XmlSerializer writes one element for each ConfigItem in this list, using sKey and sVal
        /// as child element names.
        /// </summary>
        public List<ConfigItem> ConfList { get; set; }
    }

    /// <summary>
    /// xmlファイルで保持する項目
    /// </summary>
    public class ConfigItem
    {
        /// <summary>
        /// コンフィグキー文字列
        /// </summary>
        public string sKey { get; set; }


        /// <summary>
        /// コンフィグ値文字列
        /// </summary>
        public string sVal { get; set; }
    }



}
