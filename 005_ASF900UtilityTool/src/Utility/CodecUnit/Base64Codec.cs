/*
 * Converts text to and from Base64 through UTF-8 bytes, using one lazily created shared instance.
 * Both methods report success as a bool and return their result through a ref string. That string
 * is reset to empty first, so a caller sees an empty string whenever the conversion fails.
 */
using System;
using System.Text;

namespace ASF900UtilityTool.Utility.CodecUnit
{
    class Base64Codec
    {
        #region Singleton
        /// <summary>
        /// Holds the single instance handed out by Instance. It is created on the first read of
        /// that property.
        /// </summary>
        private static Base64Codec instance;
        public static Base64Codec Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Base64Codec();
                }
                return instance;
            }
        }
        #endregion
        /// <summary>
        /// Fuction Base64 Encorder
        /// </summary>
        /// <param name="data">raw data string</param>
        /// <param name="encdata">base64 encode string</param>
        /// <returns>true : success,false : fail</returns>
        public bool EncodeBase64Text(string data, ref string encdata)
        {
            bool bret = false;

            // Cleared before the try, so a failure such as a null data argument leaves encdata
            // empty rather than holding the caller's old value.
            encdata = string.Empty;

            try
            {
                //make byte array
                byte[] bb = new byte[data.Length];

                bb = Encoding.UTF8.GetBytes(data);

                // Example: "AB" becomes UTF-8 bytes 0x41 0x42, which encode to "QUI=".
                encdata = Convert.ToBase64String(bb);

                bret = true;
            }
            catch (Exception e)
            {
                System.Console.WriteLine("EncodeBase64Text: " + e.Message);
            }
            return bret;
        }

        /// <summary>
        /// Function Base64 Decorder
        /// </summary>
        /// <param name="encdata">base64 decode string</param>
        /// <param name="data">raw data string</param>
        /// <returns>true : success,false : fail</returns>
        public bool DecodeBase64Text(string encdata, ref string data)
        {
            bool bret = false;
            data = string.Empty;

            try
            {
                // Text that is not valid Base64, such as a length that is not a multiple of four,
                // throws here. The catch turns this into a false return with data left empty.
                byte[] bb = Convert.FromBase64String(encdata);

                // Bytes that are not valid UTF-8 do not throw here; they decode to replacement
                // characters, so a true result can still carry altered text.
                data = Encoding.UTF8.GetString(bb);

                bret = true;
            }
            catch(Exception e)
            {
                System.Console.WriteLine("DecodeBase64Text: " + e.Message);
            }
            return bret;
        }
    }
}
