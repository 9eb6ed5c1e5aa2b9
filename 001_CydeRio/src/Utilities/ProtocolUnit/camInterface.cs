using System;
using System.IO;

namespace CydeRio.Utilities.ProtocolUnit
{
    /// <summary>
    /// カメラインタフェース（Protocolを使ったカメラ接続・情報取得・設定変更）
    /// </summary>
    class camInterface
    {
        // getinfoの応答項目
        private const string INFO_MAC = "MAC";
        // getdataの応答項目
        private const string DATA_THUMB = "THUMB";
        private const string DATA_MASK = "THUMB_MASK";
        private const string DATA_SUPER_DYNAMIC = "SD";
        private const string DATA_HTTPS = "HTTPS";
        // S2カメラの顔サムネイルアプリケーションID
        private const string S2_APPLICATION_ID = "259";

        //Private変数
        private static camInterface instance;

        //インスタンス取得
        public static camInterface Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new camInterface();
                }
                return instance;
            }
        }

        /// <summary>
        /// カメラ接続パラメータチェック
        /// </summary>
        /// <param name="ci">カメラ情報</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>TRUE:正常、FALSE:異常</returns>
        public bool cameraConnectParameterCheck(ref CameraInfo ci, ref string emsg)
        {
            // IPアドレス
            if (!Utility.Instance.ipV4AddressCheck(ci.ip_address, false))
            {
                // An empty address and a malformed one get different messages. The port check
                // below follows the same pattern.
                emsg = LangManager.Instance.GetMessage(ci.ip_address == string.Empty ? 10022001 : 10022002);
                return false;
            }
            // ポート番号
            if (!Utility.Instance.portNoCheck(ci.port, false))
            {
                emsg = LangManager.Instance.GetMessage(ci.port == string.Empty ? 10022006 : 10022007);
                return false;
            }
            return true;
        }

        /// <summary>
        /// カメラからMACアドレス・カメラ種別・顔情報を取得
        /// </summary>
        /// <param name="ip">IPアドレス</param>
        /// <param name="port">ポート番号</param>
        /// <param name="user">ユーザ名</param>
        /// <param name="pass">パスワード</param>
        /// <param name="mac">MACアドレス（区切りなし12桁）</param>
        /// <param name="buffer">getdataの応答</param>
        /// <param name="s2flag">S2カメラ</param>
        /// <param name="s2id">S2 InstallId</param>
        /// <param name="x265flag">X265カメラ</param>
        /// <param name="megasd">スーパーダイナミック設定値</param>
        /// <param name="https">HTTPS設定値</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <param name="ssl">TRUE:https</param>
        /// <returns>TRUE:成功、FALSE:失敗</returns>
        public bool cameraMacAddressGet(string ip, string port, string user, string pass, ref string mac, ref string buffer,
            ref bool s2flag, ref string s2id, ref bool x265flag, ref string megasd, ref string https, ref string emsg, bool ssl)
        {
            string errCode = string.Empty;

            // 装置情報（MACアドレス）
            string info = Protocol.Instance.GetInfo(user, pass, ip, port, ref emsg, ssl);
            string getMac = Utility.Instance.charCheck16(lineValueGet(info, INFO_MAC));
            // The MAC check also runs when GetInfo failed. Any emsg set by GetInfo is kept, and
            // the generic message is used only when emsg is still empty.
            if (!Utility.Instance.macAddressCheck(getMac, "", false))
            {
                if (emsg == string.Empty)
                {
                    emsg = LangManager.Instance.GetMessage(20023014L);
                }
                return false;
            }

            // 顔情報
            string data = Protocol.Instance.GetFaceData(user, pass, ip, port, ref errCode, ssl);
            if (data == string.Empty)
            {
                // errCode "401" (HTTP unauthorized) gets its own message. Every other failure gets
                // the generic one.
                emsg = LangManager.Instance.GetMessage(errCode == "401" ? 20023017L : 20023014L);
                return false;
            }

            // カメラ種別
            bool getS2 = CameraTypeCheck(data);
            string getS2Id = string.Empty;
            if (getS2)
            {
                getS2Id = Protocol.Instance.GetInstallIdS2(user, pass, ip, port, ref errCode, ssl);
                if (getS2Id == string.Empty)
                {
                    emsg = LangManager.Instance.GetMessage(20023005L);
                    return false;
                }
            }

            // The ref outputs are written only after every step has succeeded. On false the
            // caller's values stay unchanged, except emsg.
            mac = getMac;
            buffer = data;
            s2flag = getS2;
            s2id = getS2Id;
            // X265 is checked only on non-S2 cameras, and only the "THUMB_MASK," form counts, not
            // "THUMB_MASK=".
            x265flag = !getS2 && data.Contains(DATA_MASK + ",");
            megasd = lineValueGet(data, DATA_SUPER_DYNAMIC);
            https = lineValueGet(data, DATA_HTTPS);
            return true;
        }

        /// <summary>
        /// カメラの顔画像送信先サーバIPアドレスを変更
        /// </summary>
        /// <returns>TRUE:成功、FALSE:失敗</returns>
        public bool updateFaceDataServerIp(string user, string pass, string ip, string port, bool s2flag, string s2id,
            string newIp, string newPort, ref string emsg)
        {
            if (s2flag)
            {
                // The InstallId is stored on the shared Protocol instance just before the S2 call,
                // and it stays there afterwards.
                Protocol.Instance.strInstallId = s2id;
                return Protocol.Instance.UpdateFaceDataS2ServerIp(user, pass, ip, port, newIp, newPort, ref emsg);
            }
            return Protocol.Instance.UpdateFaceDataServerIp(user, pass, ip, port, newIp, newPort, ref emsg);
        }

        /// <summary>
        /// カメラ情報保存フォルダの確認（無ければ作成）
        /// </summary>
        /// <param name="dir">フォルダ</param>
        public void cameraInfoSavePathCheck(string dir)
        {
            try
            {
                // CreateDirectory also creates missing parents. Any failure, such as an invalid
                // path or a missing permission, is only logged, and the caller is not told.
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// S2カメラ判定（顔サムネイルをカメラ本体で持たず、拡張アプリケーションで動かすカメラ）
        /// </summary>
        /// <param name="buf">getdataの応答</param>
        /// <returns>TRUE:S2カメラ</returns>
        public bool CameraTypeCheck(string buf)
        {
            // An empty response is never S2. Otherwise, S2 means no THUMB line. A "THUMB_MASK"
            // line does not count, because the key must be followed directly by ',' or '='.
            return (buf != string.Empty) && (lineGet(buf, DATA_THUMB) == null);
        }

        /// <summary>
        /// 応答から項目の行を取得（「項目,値」または「項目=値」）
        /// </summary>
        private string lineGet(string buf, string key)
        {
            StringReader reader = new StringReader(buf);
            string line;
            // Lines are matched from their first character, so leading spaces prevent a match. The
            // first matching line wins.
            while ((line = reader.ReadLine()) != null)
            {
                if (line.StartsWith(key + ",") || line.StartsWith(key + "="))
                {
                    return line;
                }
            }
            return null;
        }

        /// <summary>
        /// 応答から項目の値を取得（クォート除去）
        /// </summary>
        private string lineValueGet(string buf, string key)
        {
            string line = lineGet(buf, key);
            if (line == null)
            {
                return string.Empty;
            }
            // This skips the key and its one-character separator, then trims: "SD=1 " gives "1".
            string value = line.Substring(key.Length + 1).Trim();
            if (value.StartsWith("\""))
            {
                value = Utility.Instance.quoteDelBuf(value);
            }
            return value;
        }
    }
}
