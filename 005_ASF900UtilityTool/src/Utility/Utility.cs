using System;
using System.Collections.Generic;
using System.Net;

namespace ASF900UtilityTool.Utility
{
    /// <summary>
    /// ユーティリティ（入力チェック）
    /// 001 の Utility と同じ判定。画面側が自分でメッセージを出すので、ここでは表示しない。
    /// </summary>
    class Utility
    {
        private static Utility instance;
        public static Utility Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Utility();
                }
                return instance;
            }
        }

        /// <summary>
        /// IPアドレス入力チェック（4つの数値、先頭3つは0～255、最後は1～254）
        /// </summary>
        /// <returns>TRUE:正常、FALSE:異常</returns>
        public bool ipV4AddressCheck(string ipa)
        {
            if (string.IsNullOrEmpty(ipa))
            {
                return false;
            }

            string[] arry = ipa.Split('.');
            if (arry.Length != 4)
            {
                return false;
            }

            for (int i = 0; i < arry.Length; i++)
            {
                short ina;
                try
                {
                    ina = Convert.ToInt16(arry[i]);
                }
                catch
                {
                    return false;
                }
                if (i < 3)
                {
                    if (ina < 0 || ina > 255) return false;
                }
                else
                {
                    if (ina <= 0 || ina >= 255) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// IPアドレス比較
        /// </summary>
        /// <returns>TRUE:一致、FALSE:不一致</returns>
        public bool ipV4AddressSameCheck(string ip1, string ip2)
        {
            byte[] ipadrs_1 = new byte[4];
            byte[] ipadrs_2 = new byte[4];

            if (!this.ipAddressGet(ip1, ref ipadrs_1)) return false;
            if (!this.ipAddressGet(ip2, ref ipadrs_2)) return false;
            if (ipadrs_1.Length != ipadrs_2.Length) return false;
            for (int count = 0; count < ipadrs_1.Length; count++)
            {
                if (ipadrs_1[count] != ipadrs_2[count])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 数字のみを格納した文字列を返す（数字がなければ null）
        /// </summary>
        public string charCheck10(string input)
        {
            string result = null;
            List<char> list = new List<char>();
            list.AddRange(input.ToCharArray());
            foreach (char _ch in list)
            {
                if (_ch >= '0' && _ch <= '9')
                {
                    result += _ch.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// IPアドレス分割
        /// </summary>
        private bool ipAddressGet(string ipAddress, ref byte[] ipData)
        {
            IPAddress address;
            if (ipAddress != null && IPAddress.TryParse(ipAddress, out address))
            {
                ipData = address.GetAddressBytes();
                return true;
            }
            return false;
        }
    }
}
