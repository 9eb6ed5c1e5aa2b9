/*
 * Reads a whole file from disk and returns its bytes as a Base64 string; the class also keeps two
 * private key strings that init assigns.
 */
using System;

namespace CydeRio.Utilities.CodecUnit
{
    /// <summary>
    /// 暗号化、復号化処理を担うクラス
    /// </summary>
    public class Codec
    {
        //　暗号復号化処理に使用するパスワード
        private string encencKey = "";

        //　トークンシード復号化処理に使用するパスワード
        private string encKey = "";

        /// <summary>
        /// ビットマップファイルをBase64方式にエンコードするメソッド
        /// </summary>
        /// <param name="imgPath">ビットマップイメージのパス</param>
        /// <returns>エンコード後の文字列</returns>
        public string ConvertBase64EncryptedFile(string imgPath)
        {
            string outString = "";

            // FileMode.Open throws if the path does not exist, so the exception reaches the caller
            // rather than an empty string being returned.
            using (System.IO.FileStream fss = new System.IO.FileStream(imgPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                byte[] buf = new byte[fss.Length];
                fss.Read(buf, 0, buf.Length);

                // Base64 turns each 3 bytes into 4 characters, padding the last group, so a
                // 10-byte file gives 16 characters and an empty file gives an empty string.
                outString = Convert.ToBase64String(buf);
            }

            return outString;
        }

        /// <summary>
        /// 外出し情報用の復号化メソッド(投影データ・表面データ)
        /// </summary>
        /// <param name="inData"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        public string DecryptData(string inData, string kind)
        {
            string outStr = "";

            outStr = inData;

            return outStr;
        }

        public void init()
        {
            string strEncKey = "";
            string strTmpEncencKey = "";
            encencKey = strTmpEncencKey;
            encKey = strEncKey;
        }
    }

}
