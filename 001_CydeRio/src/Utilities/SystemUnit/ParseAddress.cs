/*
 * Converts addresses between text and byte forms: IP text to bytes and back, MAC text split into
 * parts, and MAC bytes to hex text. Each method reports success through its bool return and writes
 * its result into a ref argument, leaving that argument unchanged on failure. parse is the shared
 * IP parser and logs its outcome to the console.
 */
using System;
using System.Net;
using System.Windows;

namespace CydeRio.Utilities.SystemUnit
{
    class ParseAddress
    {
        //Private変数
        private static ParseAddress instance;

        //インスタンス取得
        public static ParseAddress Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ParseAddress();
                }
                return instance;
            }
        }
        #region アドレスの変換関数

        //IPアドレスの変換
        public bool ipAddressGet(string ipAddress, ref byte[] ipData)
        {
            bool ret = false;
            IPAddress address = null;

            if (parse(ipAddress, ref address))
            {
                // Replaces the caller's array rather than filling it, so the length is 4 for IPv4
                // and 16 for IPv6, whatever array was passed in.
                ipData = address.GetAddressBytes();
                ret = true;
            }
            return ret;
        }
        public bool ipAddressSet(byte[] ipData, ref string ipAddress)
        {
            bool ret = false;

            try
            {
                string strBuf = string.Empty;
                for (int i = 0; i < ipData.Length; i++)
                {
                    strBuf += String.Format("{0:d}", ipData[i]);
                    if ((i + 1) != ipData.Length) strBuf += ".";
                }
                ipAddress = strBuf;
                ret = true;
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Every exception, including those for null or badly formed input, is caught and logged,
        /// and the method then returns false.
        /// </summary>
        public bool parse(string ipAddress, ref IPAddress address)
        {
            bool ret = false;

            try
            {
                address = IPAddress.Parse(ipAddress);
                Console.WriteLine("Parsing your input string: \"" + ipAddress + "\" produces this address (shown in its standard notation): " + address.ToString());
                ret = true;
            }
            catch (ArgumentNullException e)
            {
                Console.WriteLine("ArgumentNullException caught!!!");
                Console.WriteLine("Source : " + e.Source);
                Console.WriteLine("Message : " + e.Message);
            }
            catch (FormatException e)
            {
                Console.WriteLine("FormatException caught!!!");
                Console.WriteLine("Source : " + e.Source);
                Console.WriteLine("Message : " + e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception caught!!!");
                Console.WriteLine("Source : " + e.Source);
                Console.WriteLine("Message : " + e.Message);
            }
            return ret;
        }
        //Macアドレスの変換
        public bool macAddressGet(string macAddress, ref string[] macData)
        {
            bool ret = false;

            //Macアドレスの文字列数
            if (macAddress.Length == 17)
            {
                try
                {
                    macData = macAddress.Split(':');
                    ret = true;
                }
                catch
                {
                    // 異常発生時は処理終了
                }
            }
            return ret;
        }

        public bool macAddressSet(byte[] macData, ref string macAddress)
        {
            bool ret = false;

            try
            {
                string strBuf = string.Empty;
                // Each byte becomes two upper-case hex digits with no separator, so 00 1A 2B 3C 4D
                // 5E gives "001A2B3C4D5E". An empty array gives an empty string and returns true.
                for (int i = 0; i < macData.Length; i++)
                {
                    strBuf += String.Format("{0:X2}", macData[i]);
                }
                macAddress = strBuf;
                ret = true;
            }
            catch
            {
            }
            return ret;
        }
        #endregion
    }
}
