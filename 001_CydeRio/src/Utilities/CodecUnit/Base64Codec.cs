/*
 * Converts text to and from Base64 by way of UTF-8 bytes, through one lazily created shared
 * instance. Both methods clear their ref output first and report success as a bool. On any
 * exception they print the message to the console and return false, with the output left empty.
 */
using System;
using System.Text;

namespace CydeRio.Utilities.CodecUnit
{
    /// <summary>
    /// Base64エンコーダー/デコーダークラス
    /// </summary>
    class Base64Codec
    {
        static Base64Codec instance;

        /// <summary>
        /// 共有インスタンス
        /// </summary>
        public static Base64Codec Instance
        {
            get
            {
                // Built on first access and reused by every later call.
                if (instance == null) instance = new Base64Codec();
                return instance;
            }
        }

        /// <summary>
        /// Base64文字列にエンコードする
        /// </summary>
        /// <param name="data">エンコードする文字列</param>
        /// <param name="encdata">エンコードされた文字列（csv文字列）</param>
        /// <returns>true:正常、false:エラー</returns>
        public bool EncodeBase64Text(string data, ref string encdata)
        {
            bool bResult = false;
            // Cleared before the work starts, so any failure hands back an empty string; that
            // includes a null data, which throws inside the try.
            encdata = string.Empty;
            try
            {
                byte[] encbuf = new byte[data.Length];
                // Example: "aé" gives the three bytes 61 C3 A9, which ToBase64String turns into
                // "YcOp".
                encbuf = Encoding.UTF8.GetBytes(data);
                encdata = System.Convert.ToBase64String(encbuf);
                bResult = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("EncodeBase64Text: " + ex.Message);
            }
            return bResult;
        }

        /// <summary>
        /// Base64文字列からデコードする
        /// </summary>
        /// <param name="encdata">デコードする文字列（csv文字列）</param>
        /// <param name="data">デコードされたcsv文字列</param>
        /// <returns>true:正常、false:エラー</returns>
        public bool DecodeBase64Text(string encdata, ref string data)
        {
            bool bResult = false;
            data = string.Empty;
            try
            {
                // Throws FormatException for text of a bad length or with non-Base64 characters,
                // and the catch turns that into false.
                byte[] buf = System.Convert.FromBase64String(encdata);
                data = Encoding.UTF8.GetString(buf);
                bResult = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("DecodeBase64Text: " + ex.Message);
            }
            return bResult;
        }
    }
}
