// Stand-in for the maker's key library A9EKM_SME_XT01.A9EK, which can't be had.
// It derives and decodes nothing: it reads back the values that the deployment stored under
// HKLM\Software\WOW6432Node\Lorvolin\ASF950 (pq = base, pq1 = BRK_USER, pq2 = MM_USER,
// pq3 = OMM_USER), and the reg* members store values there.
using System;
using Microsoft.Win32;

namespace A9EKM_SME_XT01
{
    /// <summary>
    /// 鍵オプション
    /// </summary>
    public enum HASP_OPTION
    {
        OPT_V1 = 1,
        OPT_V2 = 2
    }

    /// <summary>
    /// 鍵ライブラリ（代替）
    /// </summary>
    public class A9EK
    {
        private const int A9EK_RESULT_OK = 0;
        private const int A9EK_RESULT_NG = 1;

        private const string REG_KEY = @"Software\WOW6432Node\Lorvolin\ASF950";

        /// <summary>
        /// 鍵デバイス名（代替では鍵デバイスなし）
        /// </summary>
        public string nm = string.Empty;

        public int init()
        {
            nm = string.Empty;
            return A9EK_RESULT_OK;
        }

        /// <summary>
        /// 保存値の取得（モード別）
        /// </summary>
        public int selpq(string m, int opt, ref string q)
        {
            return get(valueName(m), ref q);
        }

        /// <summary>
        /// パスワードの取得（モード別の保存値を返す）
        /// </summary>
        public int mkpq(string code, string mode, int opt, ref string q, ref string p)
        {
            return get(valueName(mode), ref q);
        }

        /// <summary>
        /// クッキーの取得（regckで保存された値）
        /// </summary>
        public int mkck(int opt, ref string ck)
        {
            return get("ck", ref ck);
        }

        public int regck(string ck, string mode, int opt)
        {
            return set("ck", ck);
        }

        public int regpq(string q, string mode, int opt)
        {
            return set(valueName(mode), q);
        }

        /// <summary>
        /// 暗号キーの取得（regpkで保存された値）
        /// </summary>
        public int selpk(int opt, ref string key)
        {
            return get("pk", ref key);
        }

        public int regpk(string key, string mode, int opt)
        {
            return set("pk", key);
        }

        private static string valueName(string mode)
        {
            switch (mode)
            {
                case "b":
                    return "pq1";
                case "m":
                    return "pq2";
                case "o":
                    return "pq3";
                default:
                    return "pq";
            }
        }

        private static int get(string name, ref string value)
        {
            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(REG_KEY))
                {
                    string stored = regKey == null ? null : regKey.GetValue(name) as string;
                    if (stored == null)
                    {
                        return A9EK_RESULT_NG;
                    }
                    value = stored;
                    return A9EK_RESULT_OK;
                }
            }
            catch (Exception)
            {
                return A9EK_RESULT_NG;
            }
        }

        private static int set(string name, string value)
        {
            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey(REG_KEY))
                {
                    regKey.SetValue(name, value ?? string.Empty);
                    return A9EK_RESULT_OK;
                }
            }
            catch (Exception)
            {
                return A9EK_RESULT_NG;
            }
        }
    }
}
