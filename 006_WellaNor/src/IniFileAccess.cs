using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace WellaNor
{
    /// <summary>
    /// INIファイル読み書きクラス
    /// [セクション] と キー=値 の行を読み書きする。セクション名とキーは大文字小文字を区別しない。
    /// ';' で始まる行はコメント。
    /// </summary>
    public class IniFileAccess
    {
        // INIファイルのフルパス
        private string _filePath;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="filePath">INIファイルのパス</param>
        public IniFileAccess(string filePath)
        {
            _filePath = filePath;
        }

        /// <summary>
        /// セクション内のキー一覧を取得する
        /// </summary>
        /// <returns>キー一覧（ファイル・セクションが無いか、キーが一つも無い場合は null）</returns>
        public string[] ReadKeysBySection(string section)
        {
            List<string> keys = new List<string>();
            try
            {
                string[] lines = ReadLines();
                int idx = FindSection(lines, section);
                if (idx < 0)
                {
                    return null;
                }
                for (int i = idx + 1; i < lines.Length && !IsSectionLine(lines[i]); i++)
                {
                    string key;
                    string val;
                    if (SplitKeyValue(lines[i], out key, out val) && !keys.Contains(key))
                    {
                        keys.Add(key);
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.DBGTrace("Exception:" + ex.ToString());
                return null;
            }
            return (keys.Count == 0) ? null : keys.ToArray();
        }

        /// <summary>
        /// 値を取得する
        /// </summary>
        /// <returns>値（キーが無い場合は defaultValue）</returns>
        public string ReadIni(string section, string key, string defaultValue = "")
        {
            try
            {
                string[] lines = ReadLines();
                int idx = FindSection(lines, section);
                if (idx >= 0)
                {
                    for (int i = idx + 1; i < lines.Length && !IsSectionLine(lines[i]); i++)
                    {
                        string k;
                        string v;
                        if (SplitKeyValue(lines[i], out k, out v)
                            && string.Equals(k, key, StringComparison.OrdinalIgnoreCase))
                        {
                            return v;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utils.DBGTrace("Exception:" + ex.ToString());
            }
            return defaultValue;
        }

        /// <summary>
        /// 値を書き込む（ファイル・セクション・キーが無い場合は追加する）
        /// </summary>
        /// <returns>true=成功、false=失敗</returns>
        public bool WriteIni(string section, string key, string value)
        {
            try
            {
                List<string> lines = new List<string>(ReadLines());
                string newLine = key + "=" + value;
                int idx = FindSection(lines.ToArray(), section);
                if (idx < 0)
                {
                    lines.Add("[" + section + "]");
                    lines.Add(newLine);
                }
                else
                {
                    // セクション内の既存キーを置き換え、無ければセクションの最後のキーの後に追加
                    int insertAt = idx + 1;
                    bool replaced = false;
                    for (int i = idx + 1; i < lines.Count && !IsSectionLine(lines[i]); i++)
                    {
                        string k;
                        string v;
                        if (SplitKeyValue(lines[i], out k, out v))
                        {
                            if (string.Equals(k, key, StringComparison.OrdinalIgnoreCase))
                            {
                                lines[i] = newLine;
                                replaced = true;
                                break;
                            }
                            insertAt = i + 1;
                        }
                    }
                    if (!replaced)
                    {
                        lines.Insert(insertAt, newLine);
                    }
                }

                string dir = Path.GetDirectoryName(_filePath);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                File.WriteAllLines(_filePath, lines.ToArray(), Encoding.Default);
            }
            catch (Exception ex)
            {
                Utils.DBGTrace("Exception:" + ex.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// ファイルの全行を読む（ファイルが無い場合は空）
        /// </summary>
        private string[] ReadLines()
        {
            if (!File.Exists(_filePath))
            {
                return new string[0];
            }
            return File.ReadAllLines(_filePath, Encoding.Default);
        }

        /// <summary>
        /// セクション行の位置を探す（無い場合は -1）
        /// </summary>
        private int FindSection(string[] lines, string section)
        {
            for (int i = 0; i < lines.Length; i++)
            {
                if (IsSectionLine(lines[i])
                    && string.Equals(lines[i].Trim().Trim('[', ']').Trim(), section, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        private bool IsSectionLine(string line)
        {
            string s = line.Trim();
            return s.StartsWith("[") && s.EndsWith("]");
        }

        /// <summary>
        /// キー=値 の行を分ける（コメント・空行・'=' の無い行は false）
        /// </summary>
        private bool SplitKeyValue(string line, out string key, out string value)
        {
            key = string.Empty;
            value = string.Empty;
            string s = line.Trim();
            int pos = s.IndexOf('=');
            if (s.StartsWith(";") || pos <= 0)
            {
                return false;
            }
            key = s.Substring(0, pos).Trim();
            value = s.Substring(pos + 1).Trim();
            return true;
        }
    }
}
