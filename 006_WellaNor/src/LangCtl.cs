/*
 * Keeps a static table of UI and message texts keyed by identifier. The static constructor fills
 * it from built-in resources. ReadIniFile then overlays values from a language ini file chosen by
 * Langage. GetText looks texts up and returns an empty string for unknown keys. Langage must be
 * set before ReadIniFile is called. The table is never reset during a reload, so keys absent from
 * the newly read file keep whatever value they already had.
 */
using System;
using System.Collections.Generic;

namespace WellaNor
{
    /// <summary>
    /// 言語リモートクラス
    /// </summary>
    public static class LangCtl
    {

        /*********************************/
        /***         定義               **
        /*********************************/
        private const string INI_FILENAME_EN = "English.ini";
        /// <summary>
        /// Both file names are resolved against a conf folder one level above the assembly
        /// directory.
        /// </summary>
        private const string INI_FILENAME_JP = "Japanese.ini";
        /// <summary>
        /// Only keys in this one section are read; entries in any other section of the file are
        /// ignored.
        /// </summary>
        private const string INI_SECTION_KEYVAL = "KEYVALUES";

        /*********************************/
        /***   変数                     **
        /*********************************/
        public const string LANG_JP = "JP";
        public const string LANG_EN = "EN";
        /// <summary>
        /// Defaults to Japanese. ReadIniFile treats any value other than LANG_JP, not only LANG_EN,
        /// as English.
        /// </summary>
        public static string Langage = LANG_JP;

        // 文字列保持ディクショナリ
        private static System.Collections.Generic.Dictionary<string, string> _dicLangage;



        /// <summary>
        /// 静的初期化処理
        /// </summary>
        static LangCtl()
        {
            // The dictionary must exist before SetupDefaultValue runs, because that method adds
            // into it.
            _dicLangage = new System.Collections.Generic.Dictionary<string, string>();
            // The resource defaults are loaded here, so GetText works even if ReadIniFile is never
            // called or fails.
            SetupDefaultValue();
        }

        /// <summary>
        /// デフォルト値設定
        /// </summary>
        /// <returns></returns>
        private static void SetupDefaultValue()
        {
            // Clearing first lets the defaults be reloaded without Add throwing ArgumentException
            // on duplicate keys. For the same reason, each key literal below must appear only
            // once.
            _dicLangage.Clear();

            // These key strings are the names an ini file must use under its section to override a
            // text.
            _dicLangage.Add("mbx0001"       , Properties.Resources.mbx0001);
            _dicLangage.Add("mbx0002"       , Properties.Resources.mbx0002);
            _dicLangage.Add("mbx0003"       , Properties.Resources.mbx0003);
            _dicLangage.Add("mbx0004"       , Properties.Resources.mbx0004);
            _dicLangage.Add("mbx0005"       , Properties.Resources.mbx0005);
            _dicLangage.Add("mbx0006"       , Properties.Resources.mbx0006);
            _dicLangage.Add("mbx0007"       , Properties.Resources.mbx0007);
            _dicLangage.Add("mnu0001"       , Properties.Resources.mnu0001);
            _dicLangage.Add("mnu0002"       , Properties.Resources.mnu0002);
            _dicLangage.Add("mnu0003"       , Properties.Resources.mnu0003);
            _dicLangage.Add("mnu0004"       , Properties.Resources.mnu0004);
            _dicLangage.Add("msg0001"       , Properties.Resources.msg0001);
            _dicLangage.Add("msg0002"       , Properties.Resources.msg0002);
            _dicLangage.Add("msg0003"       , Properties.Resources.msg0003);
            _dicLangage.Add("msg0004"       , Properties.Resources.msg0004);
            _dicLangage.Add("msg0005"       , Properties.Resources.msg0005);
            _dicLangage.Add("msg0006"       , Properties.Resources.msg0006);
            _dicLangage.Add("msg0101"       , Properties.Resources.msg0101);
            _dicLangage.Add("msg0102"       , Properties.Resources.msg0102);
            _dicLangage.Add("msg0105"       , Properties.Resources.msg0105);
            _dicLangage.Add("msg0108"       , Properties.Resources.msg0108);
            _dicLangage.Add("msg0113"       , Properties.Resources.msg0113);
            _dicLangage.Add("msg0136"       , Properties.Resources.msg0136);
            _dicLangage.Add("msg0137"       , Properties.Resources.msg0137);
            _dicLangage.Add("msg0138"       , Properties.Resources.msg0138);
            _dicLangage.Add("msg1006"       , Properties.Resources.msg1006);
            _dicLangage.Add("msg2001"       , Properties.Resources.msg2001);
            _dicLangage.Add("msg2002"       , Properties.Resources.msg2002);
            _dicLangage.Add("msg2003"       , Properties.Resources.msg2003);
            _dicLangage.Add("msg2004"       , Properties.Resources.msg2004);
            _dicLangage.Add("msg2004D"      , Properties.Resources.msg2004D);
            _dicLangage.Add("msg2004D001"   , Properties.Resources.msg2004D001);
            _dicLangage.Add("msg2004D002"   , Properties.Resources.msg2004D002);
            _dicLangage.Add("msg2004D003"   , Properties.Resources.msg2004D003);
            _dicLangage.Add("msg2004D004"   , Properties.Resources.msg2004D004);
            _dicLangage.Add("msg2004D005"   , Properties.Resources.msg2004D005);
            _dicLangage.Add("msg2004D006"   , Properties.Resources.msg2004D006);
            _dicLangage.Add("msg2004D007"   , Properties.Resources.msg2004D007);
            _dicLangage.Add("msg2004D008"   , Properties.Resources.msg2004D008);
            _dicLangage.Add("msg2004D009"   , Properties.Resources.msg2004D009);
            _dicLangage.Add("msg2004DUNK"   , Properties.Resources.msg2004DUNK);
            _dicLangage.Add("msg2005"       , Properties.Resources.msg2005);
            _dicLangage.Add("msg2005D"      , Properties.Resources.msg2005D);
            _dicLangage.Add("msg2006"       , Properties.Resources.msg2006);
            _dicLangage.Add("msg2006D"      , Properties.Resources.msg2006D);
            _dicLangage.Add("msg2007"       , Properties.Resources.msg2007);
            _dicLangage.Add("msg2008"       , Properties.Resources.msg2008);
            _dicLangage.Add("msg2009"       , Properties.Resources.msg2009);
            _dicLangage.Add("msg2009D1"     , Properties.Resources.msg2009D1);
            _dicLangage.Add("msg2009D2"     , Properties.Resources.msg2009D2);
            _dicLangage.Add("msg2009D3"     , Properties.Resources.msg2009D3);
            _dicLangage.Add("msg2009F"      , Properties.Resources.msg2009F);
            _dicLangage.Add("msg2009UNK"    , Properties.Resources.msg2009UNK);
            _dicLangage.Add("msg2010"       , Properties.Resources.msg2010);
            _dicLangage.Add("msg2010D"      , Properties.Resources.msg2010D);
            _dicLangage.Add("msg2011"       , Properties.Resources.msg2011);
            _dicLangage.Add("msg2011D"      , Properties.Resources.msg2011D);
            _dicLangage.Add("msg2012"       , Properties.Resources.msg2012);
            _dicLangage.Add("msg2012D"      , Properties.Resources.msg2012D);
            _dicLangage.Add("msg2013"       , Properties.Resources.msg2013);
            _dicLangage.Add("msg2013D"      , Properties.Resources.msg2013D);
            _dicLangage.Add("msg2014"       , Properties.Resources.msg2014);
            _dicLangage.Add("msg2014D"      , Properties.Resources.msg2014D);
            _dicLangage.Add("msg2015"       , Properties.Resources.msg2015);
            _dicLangage.Add("msg2015D3"     , Properties.Resources.msg2015D3);
            _dicLangage.Add("msg2016"       , Properties.Resources.msg2016);
            _dicLangage.Add("msg2016D"      , Properties.Resources.msg2016D);
            _dicLangage.Add("msg3001"       , Properties.Resources.msg3001);
            _dicLangage.Add("msg3002"       , Properties.Resources.msg3002);
            _dicLangage.Add("msg3003"       , Properties.Resources.msg3003);
            _dicLangage.Add("msg3004"       , Properties.Resources.msg3004);
            _dicLangage.Add("msg3005"       , Properties.Resources.msg3005);
            _dicLangage.Add("msg3006"       , Properties.Resources.msg3006);
            _dicLangage.Add("NotifyIconTitle" , Properties.Resources.NotifyIconTitle);
            _dicLangage.Add("trv0001"       , Properties.Resources.trv0001);
            _dicLangage.Add("trv0002"       , Properties.Resources.trv0002);
            _dicLangage.Add("trv0003"       , Properties.Resources.trv0003);
            _dicLangage.Add("trv0004"       , Properties.Resources.trv0004);
            _dicLangage.Add("trv0005"       , Properties.Resources.trv0005);
            _dicLangage.Add("trv0006"       , Properties.Resources.trv0006);
            _dicLangage.Add("trv0007"       , Properties.Resources.trv0007);
            // Keys absent from this list can still enter the table later through ReadIniFile,
            // which adds unknown keys.
            _dicLangage.Add("trv0008"       , Properties.Resources.trv0008);
        }

        /// <summary>
        /// 言語リソース取得
        /// </summary>
        /// <param name="key"></param>
        /// <returns>取得文字列</returns>
        public static string GetText(string key)
        {
            // Unknown keys yield string.Empty rather than throwing. For example, GetText("xyz")
            // returns "". A null key would make ContainsKey throw ArgumentNullException.
            string strText = string.Empty;

            if (_dicLangage.ContainsKey(key))
            {
                // Returns the ini value if one overrode the default, otherwise the resource text.
                return _dicLangage[key];
            }

            return strText;
        }

        /// <summary>
        /// ＩＮＩファイル再読み込み
        /// </summary>
        /// <returns>
        /// true  : 取得成功
        /// false : 取得失敗
        /// </returns>
        public static bool ReadIniFile()
        {
            // Any exception during path building or reading is caught below and turned into a
            // false result.
            try
            {
                // The directory of the running assembly is the anchor for the conf path.
                string p = System.IO.Path.GetDirectoryName(
                    System.Reflection.Assembly.GetExecutingAssembly().Location);

                // Combine followed by GetFullPath resolves the "..". An assembly in app\bin
                // therefore reads app\conf\Japanese.ini.
                string fullName = string.Empty;

                // 日本語
                if (Langage == LANG_JP)
                {
                    // パスを取得
                    fullName = System.IO.Path.GetFullPath(
                        System.IO.Path.Combine(p, @"..\conf", INI_FILENAME_JP));
                }
                // 英語
                else
                {
                    // パスを取得
                    fullName = System.IO.Path.GetFullPath(
                        System.IO.Path.Combine(p, @"..\conf", INI_FILENAME_EN));
                }

                IniFileAccess iniFileAccess = new IniFileAccess(fullName);
                // Every key of the section is fetched first, and then each value is read one at a
                // time.
                String[] keys = iniFileAccess.ReadKeysBySection(INI_SECTION_KEYVAL);

                if (keys == null)
                {
                    // A missing key list returns false before any text has been changed.
                    return false;
                }

                foreach (String key in keys)
                {
                    // Null is passed as the default, so a missing value comes back null and is
                    // skipped by the check below.
                    string val = iniFileAccess.ReadIni(INI_SECTION_KEYVAL, key, null);

                    // Empty values are ignored, so an ini entry cannot blank out a text; the
                    // previous value stays in place.
                    if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(val))
                    {
                        // The two-character sequence backslash-n written in the file becomes a
                        // real line break. For example, the text "A\nB" as stored in the file
                        // displays as two lines.
                        val = val.Replace("\\n", "\n");

                        // Existing keys are overwritten, and new keys are added beyond the
                        // resource set.
                        if (_dicLangage.ContainsKey(key))
                        {
                            _dicLangage[key] = val;
                        }
                        else
                        {
                            _dicLangage.Add(key, val);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // If an exception occurs partway through the loop, the keys already applied stay
                // changed, so the table can end up partly updated while false is returned.
                Utils.DBGTrace("Exception:" + ex.ToString());
                return false;
            }

            // True means the section was read, even if it held no usable entries.
            return true;
        }

    }
}
