using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace CydeRio.Utilities.ProtocolUnit
{
    /// <summary>
    /// S2カメラのJSON応答解析
    /// </summary>
    class JsonForS2Camera
    {
        // アプリケーションリストの項目名
        private const string KEY_APPLICATION_ID = "applicationId";
        private const string KEY_INSTALL_ID = "installId";

        //Private変数
        private static JsonForS2Camera instance;

        //インスタンス取得
        public static JsonForS2Camera Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new JsonForS2Camera();
                }
                return instance;
            }
        }

        /// <summary>
        /// 拡張アプリケーションリスト（getApplicationList）からInstallIdを取得
        /// </summary>
        /// <param name="res">WebResponseオブジェクト</param>
        /// <param name="appId">アプリケーションID</param>
        /// <returns>InstallId（該当なし・解析エラー時は空文字）</returns>
        public string jsonAnalyzeExtAplication(HttpWebResponse res, string appId)
        {
            string installId = string.Empty;
            try
            {
                byte[] body;
                using (MemoryStream ms = new MemoryStream())
                {
                    // This reads the whole body into memory, which consumes the response stream,
                    // so res cannot be read again afterwards.
                    res.GetResponseStream().CopyTo(ms);
                    body = ms.ToArray();
                }
                // Max quotas lift the reader's size and depth limits, so a long application list
                // is not rejected.
                using (XmlDictionaryReader reader = JsonReaderWriterFactory.CreateJsonReader(body, XmlDictionaryReaderQuotas.Max))
                {
                    XElement root = XElement.Load(reader);
                    // アプリケーションIDが一致する要素のInstallIdを返す
                    foreach (XElement app in root.DescendantsAndSelf())
                    {
                        XElement id = app.Element(KEY_APPLICATION_ID);
                        XElement install = app.Element(KEY_INSTALL_ID);
                        if (id != null && install != null && id.Value == appId)
                        {
                            installId = install.Value;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return installId;
        }
    }
}
