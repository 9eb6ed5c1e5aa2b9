/*
 * Sends HTTP CGI requests to a device to read its information and face-thumbnail settings, and to
 * write those settings, a detection sensitivity, an image adjustment value and the thumbnail
 * server address. Each public method builds a host from address and port with MakeHostString and
 * picks a relative path from a GetUri helper. It then passes both through the chain of SendCgi
 * overloads, which ends in one method that creates the HttpWebRequest and returns the response.
 * Bodies are read back as whole text, or handed to JsonForS2Camera for the application list.
 * Failures become LangManager messages returned through ref strings, and some paths also show a
 * modal dialog. S2 calls share the _strInstallId field, which GetFaceDataS2, GetFaceDataX265 or
 * the strInstallId property must set before S2 writes build their URLs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Net.Security;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using CydeRio.Utilities;
using CydeRio.Utilities.CodecUnit;

namespace CydeRio.Utilities.ProtocolUnit
{
    /// <summary>
    /// Keeps two pieces of per-instance state, the install id and the user agent. Each public
    /// method is a self-contained request wrapper that opens and disposes its own responses.
    /// </summary>
    class Protocol
    {
        #region 定数

        #region CGIコマンド引数定義、正規表現
        private const int _DEBUG_CGI_GET = 0;    //テストモード（０：通常動作、1：擬似応答）
        private const int _DEBUG_CGI_SET = 0;    //テストモード（０：通常動作、1：擬似応答）

        // PCC CGIより受信したパラメータで取得したい文字列定義
        const string PCC_CGI_RETVAL = "Return";
        const string PCC_CGI_BOOTFIRM = "BootFirm";
        const string PCC_CGI_APLFIRM = "AplFirm";
        const string PCC_CGI_MODEL = "ModelName";
        const string PCC_CGI_MAC = "Mac";

        // PSS CGIより受信したパラメータで取得したい文字列定義
        const string PSS_CGI_VERSION = "VERSION";
        const string PSS_CGI_MODEL = "NAME";
        const string PSS_CGI_MAC = "MAC";

        // CGI動作コマンド
        const string PSS_CGI_GETINFO = "cgi-bin/getinfo";             //バージョン情報取得
        /// <summary>
        /// Command paths are relative with no leading slash, because MakeURLString inserts the
        /// slash between host and path.
        /// </summary>
        const string PSS_CGI_GETDATA = "cgi-bin/getdata";			 //パラメータ取得
        const string PSS_CGI_SETDATA = "cgi-bin/face_thumbnail";		 //パラメータ設定
        const string PSS_CGI_SETSENSE = "cgi-bin/set_face";		 //顔検知感度設定
        const string PSS_CGI_SETDYNAMIC = "cgi-bin/image_adjust";       //自動輝度調整設定

        // 1.03S2対応 2019/1/31 ADD START
        const string PSS_CGI_GETINSTALLID = "cgi-bin/adam.cgi?methodName=getApplicationList";             //AplicationList取得

        //S2で顔情報を取得するためのコマンドと引数、固定値
        const string PSS_CGI_GETDATA_S2_1 = "cgi-bin/adam.cgi?methodName=sendDataToAdamApplication&installId=";
        /// <summary>
        /// The S2 read and write URL is PSS_CGI_GETDATA_S2_1, then the install id, then this
        /// suffix, then the Base64 form of a brace-formatted payload such as PSS_CGI_GETPARA_S2;
        /// GetUriGetDataCgiForS2 does the joining.
        /// </summary>
        const string PSS_CGI_GETDATA_S2_2 = "&s_appDataType=257&s_appData=";
        /// <summary>
        /// Read payload used by GetFaceDataS2 after Base64 encoding; the write payloads built by
        /// s2FaceParameterSet start with the same appMethod entry and end with the same reply
        /// entry.
        /// </summary>
        const string PSS_CGI_GETPARA_S2 = "{{appMethod:face_thumbnail},{reply:info}}";
        // 1.03S2対応 2019/1/31 ADD END

        // 動作引数
        const string PSS_CGI_THUMB_128 = "3";       //１２８＊１２８
        const string PSS_CGI_THUMB_320 = "9";       //３２０＊３２０
        const string PSS_CGI_AREA_ULX = "0";
        const string PSS_CGI_AREA_ULY = "0";
        const string PSS_CGI_AREA_BRX = "639";
        const string PSS_CGI_AREA_BRY = "479";
        const string PSS_CGI_AREA_SET = "enable";

        //Response Error Code
        const int CGI_RESPONSE_ERR401 = 401; // 認証エラー
        /// <summary>
        /// Compared against the integer status taken from WebException.Response in the catch
        /// blocks, while the non-exception paths switch on HttpStatusCode values instead.
        /// </summary>
        const int CGI_RESPONSE_ERR404 = 404; // コマンド失敗
        #endregion

        #region 定数
        /// 処理結果コード

        public const int CGI_OK = 0;         //成功
        /// <summary>
        /// Result codes exposed to callers: success is 0 and every failure code is negative.
        /// </summary>
        public const int CGI_RETRYOUT = -997;//リトライアウト
        public const int CGI_TIMEOUT = -998;//タイムアウト
        public const int CGI_DATA_ERROR = -999;//XMLエラー
        #endregion

        #region 処理フラグ
        //----------------
        //CGIの取得先の指定
        const ushort PCC_READ = 1; //PCにRead、別アプリが処理中は注意
        const ushort PCC_WRITE = 2; //PCにWrite、別アプリが処理中は注意
        /// <summary>
        /// The flags are bit values. PCC uses 1 + 2 = 3 and PSS uses 16 + 32 = 48, so the two ALL
        /// values never coincide.
        /// </summary>
        public const ushort PCC_ALL = PCC_READ + PCC_WRITE; //Default、PCのみ全て
        //----------
        const ushort PSS_READ = 16; //CameraにRead、別アプリが処理中は注意
        const ushort PSS_WRITE = 32; //CameraにWrite、別アプリが処理中は注意
        /// <summary>
        /// PSS_ALL is a byte because the GetUri helpers take a byte kind. Every public method here
        /// passes PSS_ALL, so the camera branches of those helpers are the ones taken.
        /// </summary>
        public const byte PSS_ALL = PSS_READ + PSS_WRITE; //Default、PSSのみ全て
        #endregion

        #endregion


        /// <summary>
        /// The first read creates the object and later reads return the same one, so its install id
        /// and user agent are shared by every caller that goes through Instance. The constructor is
        /// public, so separately constructed objects keep their own state.
        /// </summary>
        public static Protocol Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Protocol();
                }
                return instance;
            }
        }

        /// <summary>
        /// Backs _strInstallId, which the S2 URL builders splice into the request. GetFaceDataS2
        /// and GetFaceDataX265 also overwrite it with their argument, so the last of these calls
        /// decides the id that later S2 writes use.
        /// </summary>
        public string strInstallId
        {
            set { _strInstallId = value; }
            get { return _strInstallId; }
        }

        /// <summary>
        /// Sent as the User-Agent header only when non-empty; with the default empty string the
        /// request keeps the HttpWebRequest default.
        /// </summary>
        public string UserAgent = "";

        private static Protocol instance;
        private string _strInstallId;

        /// <summary>
        /// Does nothing: the install id starts as null and UserAgent as empty.
        /// </summary>
        public Protocol()
        {
        }

        /// <summary>
        /// CGIコマンド先Host名作成
        /// </summary>
        /// <param name="ipAddr">IPアドレス</param>
        /// <param name="portNo">ポート番号</param>
        /// <returns>Host名</returns>
        private string MakeHostString(string ipAddr, string portNo)
        {
            // Only an exact empty port is left off. For example, ("A", "8080") gives "A:8080" and
            // ("A", "") gives "A", while a null port is not equal to "" and gives "A:".
            string hostname = ipAddr;
            if (portNo != "")
            {
                hostname = hostname + ":" + portNo;
            }
            return hostname;
        }

        /// <summary>
        /// 装置情報参照用URL作成
        /// </summary>
        /// <param name="kind">カメラ・PC区別(48=Camera、3=PC)</param>
        /// <returns>URL</returns>
        private string GetUriGetInfoCgi(byte kind)
        {
            // kind is compared numerically. PSS_ALL (48) selects the camera getinfo path, PCC_ALL
            // (3) the PC query, and any other value returns an empty path, which SendCgi would
            // turn into the host root URL.
            if (kind == PSS_ALL)
            {
                // The page value is the local time as yyyyMMddHHmmss, so the URL changes every
                // second and calls in different seconds are never identical requests.
                return PSS_CGI_GETINFO + "?FILE=1&page=" + DateTime.Now.ToString("yyyyMMddHHmmss");           //PSS
            }
            // PCCの場合
            else if(kind == PCC_ALL)
            {
                return "Get?Func=Model&Kind=1";
            }
            return "";
        }

        /// <summary>
        /// 指定CGIをリクエスト＆レスポンス
        /// </summary>
        /// <param name="user">ログインユーザ名</param>
        /// <param name="pass">ログインパスワード</param>
        /// <param name="ip">ＢＡＳＥ　ＵＲＬ</param>
        /// <param name="cgi">ＣＧＩ</param>
        /// <returns>WebResponseオブジェクト</returns>
        private HttpWebResponse SendCgi(string user, string pass, string ip, string cgi, bool isSSL = false)
        {
            //Post指定が無い場合はGET動作
            return SendCgi(user, pass, ip, cgi, "", isSSL);
        }

        /// <summary>
        /// 指定CGIをリクエスト＆レスポンス
        /// </summary>
        /// <param name="user">ログインユーザ名</param>
        /// <param name="pass">ログインパスワード</param>
        /// <param name="ip">ＢＡＳＥ　ＵＲＬ</param>
        /// <param name="cgi">ＣＧＩ</param>
        /// <param name="isKeepAlive">Keep-Aliveフラグ</param>
        /// <returns>WebResponseオブジェクト</returns>
        private HttpWebResponse SendCgi(string user, string pass, string ip, string cgi, bool isKeepAlive, bool isSSL = false)
        {
            // Uses a fixed 200000 ms (200 s) timeout instead of the HTTPRSPTO setting, and ends in
            // the overload that switches to HTTP/1.0 with KeepAlive. A call with a single bool
            // after cgi binds to the isSSL-only overload instead, because C# prefers the candidate
            // that needs no default argument.
            return SendCgi(isSSL, user, pass, ip, cgi, 200000, false, null, null, isKeepAlive);
        }

        /// <summary>
        /// 指定CGIをリクエスト＆レスポンス
        /// </summary>
        /// <param name="user">ログインユーザ名</param>
        /// <param name="pass">ログインパスワード</param>
        /// <param name="ip">ＢＡＳＥ　ＵＲＬ</param>
        /// <param name="cgi">ＣＧＩ</param>
        /// <param name="post">ＰＯＳＴ文字列、ＰＯＳＴしない場合はＧＥＴ動作</param>
        /// <returns>WebResponseオブジェクト</returns>
        private HttpWebResponse SendCgi(string user, string pass, string ip, string cgi, string post, bool isSSL = false)
        {
            // isPost is derived from the body: null or "" gives a GET and anything else a POST.
            // The four-string overload passes "" here, so every call made with only user, pass,
            // host and cgi (and isSSL), as from GetInfo, is a GET.
            return SendCgi(isSSL, user, pass, ip, cgi, post != null && post.Length > 0, post, null);
        }

        /// <summary>
        /// 指定CGIをリクエスト＆レスポンス
        /// </summary>
        /// <param name="isSSL">SSLフラグ</param>
        /// <param name="user">ログインユーザ名</param>
        /// <param name="pass">ログインパスワード</param>
        /// <param name="ip">ＢＡＳＥ　ＵＲＬ</param>
        /// <param name="cgi">ＣＧＩ</param>
        /// <param name="isPost">POST動作するか</param>
        /// <param name="post">ＰＯＳＴ文字列、</param>
        /// <returns>WebResponseオブジェクト</returns>
        private HttpWebResponse SendCgi(bool isSSL, string user, string pass, string ip, string cgi, bool isPost, string post, Dictionary<string, string> cookieDic)
        {
            // GetPostBytes turns null or "" into an empty array, and any other string into its
            // UTF-8 bytes.
            var postbyte = GetPostBytes(post);
            // The HTTPRSPTO application setting is parsed as milliseconds. A non-numeric value
            // throws FormatException here, before any request exists, and that exception is not a
            // WebException.
            int timeout = int.Parse(Properties.Settings.Default.HTTPRSPTO);   // 通過動作
            return SendCgi(isSSL, user, pass, ip, cgi, timeout, isPost, postbyte, cookieDic);
        }

        private static byte[] GetPostBytes(string post)
        {
            byte[] bytePost = new byte[0];
            if (post != null && post.Length > 0)
            {
                bytePost = Encoding.UTF8.GetBytes(post);
            }
            return bytePost;
        }

        /// <summary>
        /// 指定CGIをリクエスト＆レスポンス
        /// </summary>
        /// <param name="isSSL">SSLフラグ</param>
        /// <param name="user">ログインユーザ名</param>
        /// <param name="pass">ログインパスワード</param>
        /// <param name="ip">ＢＡＳＥ　ＵＲＬ</param>
        /// <param name="cgi">ＣＧＩ</param>
        /// <param name="isPost">POST動作するか</param>
        /// <param name="post">ＰＯＳＴ文字列、</param>
        /// <returns>WebResponseオブジェクト</returns>
        private HttpWebResponse SendCgi(bool isSSL, string user, string pass, string ip, string cgi, bool isPost, byte[] post, Dictionary<string, string> cookieDic)
        {
            // Same as the string overload but takes an already encoded body, so no UTF-8
            // conversion happens.
            int timeout = int.Parse(Properties.Settings.Default.HTTPRSPTO);   // 通過動作
            return SendCgi(isSSL, user, pass, ip, cgi, timeout, isPost, post, cookieDic);
        }

        private string MakeURLString(bool isSSL, string ip, string cgi)
        {
            return (isSSL ? "https://" : "http://") + ip + "/" + cgi;
        }

        /// <summary>
        /// 指定CGIをリクエスト＆レスポンス
        /// </summary>
        /// <param name="isSSL">SSLフラグ</param>
        /// <param name="user">ログインユーザ名</param>
        /// <param name="pass">ログインパスワード</param>
        /// <param name="ip">ＢＡＳＥ　ＵＲＬ</param>
        /// <param name="cgi">ＣＧＩ</param>
        /// <param name="isPost">POST動作するか</param>
        /// <param name="post">ＰＯＳＴ文字列、</param>
        /// <param name="timeout">タイムアウト時間(ms)</param>
        /// <returns>WebResponseオブジェクト</returns>
        private HttpWebResponse SendCgi(bool isSSL, string user, string pass, string ip, string cgi, int timeout, bool isPost, byte[] post, Dictionary<string, string> cookieDic)
        {
            // Sets isKeepAlive to false, so the request keeps the HttpWebRequest default protocol
            // version.
            return SendCgi(isSSL, user, pass, ip, cgi, timeout, isPost, post, cookieDic, false);
        }

        /// <summary>
        /// 指定CGIをリクエスト＆レスポンス
        /// </summary>
        /// <param name="isSSL">SSLフラグ</param>
        /// <param name="user">ログインユーザ名</param>
        /// <param name="pass">ログインパスワード</param>
        /// <param name="ip">ＢＡＳＥ　ＵＲＬ</param>
        /// <param name="cgi">ＣＧＩ</param>
        /// <param name="isPost">POST動作するか</param>
        /// <param name="post">ＰＯＳＴ文字列、</param>
        /// <param name="timeout">タイムアウト時間(ms)</param>
        /// <returns>WebResponseオブジェクト</returns>
        private HttpWebResponse SendCgi(bool isSSL, string user, string pass, string ip, string cgi, int timeout, bool isPost, byte[] post, Dictionary<string, string> cookieDic, bool isKeepAlive)
        {
            // Declared outside the try so that GetResponse, after the catch, can use it.
            HttpWebRequest request = null;
            try
            {
                // Everything up to the end of the try only configures the request. Any exception
                // it throws, including a failed body write, is rethrown below as a WebException
                // with an empty message and no Response, and callers treat that as their
                // no-response case.
                var URL = MakeURLString(isSSL, ip, cgi);
                request = (HttpWebRequest)WebRequest.Create(URL);
                request.Method = "GET";
                request.Timeout = timeout;
                // Timeout limits GetResponse and GetRequestStream, and ReadWriteTimeout limits
                // reads and writes on the streams; both get the same value.
                request.ReadWriteTimeout = timeout;

                if (isKeepAlive)
                {
                    // Keep-alive mode pins the request to HTTP/1.0 with KeepAlive set to true.
                    request.ProtocolVersion = HttpVersion.Version10;
                    request.KeepAlive = true;
                }

                // Credentials are attached only when both user and pass are non-empty; one empty
                // value sends the request without them. A null user or pass throws here and
                // reaches the caller as the wrapped WebException.
                if (user.Length != 0 && pass.Length != 0)
                {
                    request.Credentials = new NetworkCredential(user, pass);
                    // With credentials set, redirects are returned to the caller instead of being
                    // followed, so a 3xx status reaches the callers' non-200 branches.
                    request.AllowAutoRedirect = false;      // リダイレクトはなし
                }

                if (UserAgent.Length > 0)
                {
                    request.UserAgent = UserAgent;
                }

                if (cookieDic != null && cookieDic.Count != 0)
                {
                    // Each request gets a fresh container filled for its full URL, so no cookies
                    // carry over between calls.
                    request.CookieContainer = new CookieContainer();
                    foreach (KeyValuePair<string, string> item in cookieDic)
                    {
                        try
                        {
                            request.CookieContainer.Add(new System.Uri(URL), new Cookie(item.Key, item.Value));
                        }
                        catch (Exception ex)
                        {
                            // A failed cookie is logged to the console and rethrown, which aborts
                            // the request through the outer catch.
                            Console.WriteLine("Cookie Add Error {0}", ex.ToString());
                            throw;
                        }
                    }
                }

                if (isPost)
                {
                    // webController設定じゃ動かないからここで上書き
                    request.ServicePoint.Expect100Continue = false;

                    // Expect100Continue is switched off on the ServicePoint, which is shared per
                    // host, so the change also applies to later requests to the same host.
                    request.Method = "POST";

                    // Body headers and the body are written only when there are bytes to send; an
                    // isPost call with an empty array goes out as a POST with no body.
                    if (post != null && post.Length != 0)
                    {
                        request.Headers["Accept-Language"] = "ja";
                        // Clearing Expect removes any Expect header, so the body is sent right
                        // away.
                        request.Expect = null;
                        request.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.NoCacheNoStore);
                        request.ContentType = "application/x-www-form-urlencoded";
                        // ContentLength must be set before GetRequestStream and equals the byte
                        // count, not the character count. For example, "名=1" is 5 UTF-8 bytes.
                        request.ContentLength = post.Length;

                        using (Stream stream = request.GetRequestStream())
                        {
                            // Disposing the stream completes the body before GetResponse is
                            // called.
                            stream.Write(post, 0, post.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new System.Net.WebException("", ex);
            }

            // GetResponse runs outside the try, so its WebException passes to the caller
            // unchanged, including the one HttpWebRequest throws for 4xx and 5xx statuses with
            // Response set. The caller owns the returned response and disposes it.
            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// WebResponseの内容を取得
        /// </summary>
        /// <param name="response">WebResponseオブジェクト</param>
        /// <param name="separator">区切り文字</param>
        /// <returns>内容格納したDictionaryオブジェクト</returns>
        private static Dictionary<string, string> GetResponseBody(HttpWebResponse response, char separator)
        {
            Dictionary<string, string> ret = new Dictionary<string, string>();
            string body = "";
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                // CRLF is reduced to LF so the split below also handles bodies that already use
                // bare LF.
                body = reader.ReadToEnd().Replace("\r\n", "\n");
            }
            string[] contents = body.Split('\n');
            foreach (string content in contents)
            {
                // Each line must split into exactly two parts; keys and values are trimmed and the
                // first occurrence of a key wins. With '=', "Mac = 00" maps Mac to "00", while
                // "a=b=c" and blank lines are skipped.
                string[] keyValue = content.Split(separator);
                if (keyValue.Length == 2 && !ret.ContainsKey(keyValue[0].Trim()))
                    ret.Add(keyValue[0].Trim(), keyValue[1].Trim());
            }
            return ret;
        }

        /// <summary>
        /// WebResponseオブジェクトから内容を取り出して返す
        /// </summary>
        /// <param name="response">WebResponseオブジェクト</param>
        /// <returns>応答本文</returns>
        public string GetResponseGetInfo(HttpWebResponse response)
        {
            // Reads the whole body as text with only CRLF normalised to LF. Disposing the reader
            // closes the response stream, so the body can be read only once.
            string body = "";

            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                body = reader.ReadToEnd().Replace("\r\n", "\n");
            }
            return body;
        }

        /// <summary>
        /// 装置情報を取得
        /// </summary>
        /// <param name="strUser">ログインﾕｰｻﾞｰ名</param>
        /// <param name="strPassword">ログインﾊﾟｽﾜｰﾄﾞ</param>
        /// <param name="strIpAddr">IPアドレス</param>
        /// <param name="strPortno">ポート番号</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>応答本文</returns>
        public string GetInfo(string strUser, string strPassword, string strIpAddr, string strPortno, ref string emsg, bool isSSL = false)
        {
            // Returns "" on every failure and the body on success. emsg is written only on
            // failure, so a caller must clear it first to tell the two cases apart.
            string strAnswer = "";
            string strHostname = MakeHostString(strIpAddr, strPortno);
            string strCgi = GetUriGetInfoCgi(PSS_ALL);

            try
            {
                // Binds to the isSSL overload, so this is a GET with the HTTPRSPTO timeout.
                using (HttpWebResponse res = SendCgi(strUser, strPassword, strHostname, strCgi, isSSL))
                {
                    // A completed status other than 200 is mapped to a message, stored in emsg and
                    // shown in a modal warning dialog, and the method then returns "".
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        string message = "";
                        // Message 10011003 becomes the dialog caption; the status-specific text is
                        // the dialog body.
                        string errmsg = LangManager.Instance.GetMessage(10011003L);
                        switch (res.StatusCode)
                        {
                            // 該当CGIが存在しない
                            case HttpStatusCode.NotFound:
                                message = LangManager.Instance.GetMessage(20023005L);
                                break;
                            // ID、パスワード不正
                            case HttpStatusCode.Unauthorized:
                                message = LangManager.Instance.GetMessage(20023017L);
                                break;
                            // 想定外
                            default:
                                // Unknown statuses append the enum name in brackets, while the
                                // catch branch below appends the numeric code.
                                message = LangManager.Instance.GetMessage(20023014L) + "(" + res.StatusCode + ")";
                                break;
                        }

                        // エラー文言表示
                        emsg = message;

                        // MessageBox.Show blocks the calling thread until the user closes the
                        // dialog.
                        MessageBox.Show(message, errmsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return strAnswer;
                    }

                    strAnswer = GetResponseGetInfo(res);
                    return strAnswer;
                }
            }
            catch (WebException wex)
            {
                string message = "";
                string errmsg = LangManager.Instance.GetMessage(10011003L);
                // A Response here means the server answered with an error status. 404 and 401 get
                // their own messages, other codes get the generic text plus the number, and no
                // dialog is shown on this path.
                if (wex.Response != null)
                {

                    int code = (int)((HttpWebResponse)wex.Response).StatusCode;
                    switch (code)
                    {
                        // 該当CGIが存在しない
                        case CGI_RESPONSE_ERR404:
                            message = LangManager.Instance.GetMessage(20023005L);
                            break;
                        // ID、パスワード不正
                        case CGI_RESPONSE_ERR401:
                            message = LangManager.Instance.GetMessage(20023017L);
                            break;
                        // 想定外
                        default:
                            message = LangManager.Instance.GetMessage(20023014L) + "(" + code.ToString() + ")";
                            break;
                    }

                    // エラー文言
                    emsg = message;
                }
                else
                {
                    //接続もしくは受信タイムアウト発生
                    message = wex.Message;
                    // No response covers a timeout, a connection failure or a setup error wrapped
                    // by SendCgi. The exception text goes to emsg unchanged, and for wrapped setup
                    // errors that text is empty.
                    emsg = message;
                }

                return strAnswer;
            }
        }

        /// <summary>
        /// 装置入出力情報参照用URL作成
        /// </summary>
        /// <param name="kind">カメラ区別(48=Camera)</param>
        /// <returns>URL</returns>
        private string GetUriGetDataCgi(byte kind)
        {
            if (kind == PSS_ALL)
            {
                // Only PSS_ALL maps to a path; any other kind yields "".
                return PSS_CGI_GETDATA;                 //PSS
            }
            return "";
        }

        /// <summary>
        /// S2用Applicationリスト取得
        /// </summary>
        /// <param name="kind">カメラ区別(48=Camera)</param>
        /// <returns>Applicationリスト取得</returns>
        private string GetUriGetAplicationListCgiForS2(byte kind)
        {
            string strUri = string.Empty;
            if (kind == PSS_ALL)
            {
                // A fixed query that asks for the application list.
                strUri = PSS_CGI_GETINSTALLID;                                 //PSS
            }
            return strUri;
        }

        /// <summary>
        /// S2用装置入力顔情報取得
        /// </summary>
        /// <param name="kind">カメラ区別(48=Camera)</param>
        /// <returns>URL</returns>
        private string GetUriGetDataCgiForS2(byte kind)
        {
            string strUri = string.Empty;
            if (kind == PSS_ALL)
            {
                // Splices _strInstallId between the two fixed parts and leaves s_appData= open for
                // the caller to append the payload. For example, id "7" gives
                // "cgi-bin/adam.cgi?methodName=sendDataToAdamApplication&installId=7&s_appDataType=257&s_appData=".
                // A null id concatenates as "" and leaves installId= empty.
                strUri = PSS_CGI_GETDATA_S2_1 + _strInstallId + PSS_CGI_GETDATA_S2_2;                                 //PSS
            }
            return strUri;
        }
        /// <summary>
        /// X265用装置入力顔情報取得
        /// </summary>
        /// <param name="kind">カメラ区別(48=Camera)</param>
        /// <returns>URL</returns>
        private string GetUriGetDataCgiForX265(byte kind)
        {
            string strUri = string.Empty;
            if (kind == PSS_ALL)
            {
                // X265 reads use a plain query on face_thumbnail, with no install id or Base64
                // payload.
                strUri = "cgi-bin/face_thumbnail?reply=info";                                 //PSS
            }
            return strUri;
        }
        /// <summary>
        /// WebResponseオブジェクトから内容を取り出して返す
        /// </summary>
        /// <param name="response">WebResponseオブジェクト</param>
        /// <returns>応答本文</returns>
        public string GetResponseGetData(HttpWebResponse response)
        {
            // Reads the same way as GetResponseGetInfo. The GetFaceData and SetFaceData methods
            // return this text as their answer.
            string body = "";

            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                body = reader.ReadToEnd().Replace("\r\n", "\n");
            }
            return body;
        }

        /// <summary>
        /// 1.03S2対応対応
        /// Applicationリストを取得
        /// </summary>
        /// <param name="strUser">ログインﾕｰｻﾞｰ名</param>
        /// <param name="strPassword">ログインﾊﾟｽﾜｰﾄﾞ</param>
        /// <param name="strIpAddr">IPアドレス</param>
        /// <param name="strPortno">ポート番号</param>
        /// <param name="strErrCode">エラーコード</param>
        /// <returns>解析結果</returns>
        public string GetInstallIdS2(string strUser, string strPassword, string strIpAddr, string strPortno, ref string strErrCode, bool isSSL = false)
        {
            string strAnswer = string.Empty;
            // strErrCode is cleared first, so an empty code after the call means nothing was
            // recorded. A completed non-200 status shows a dialog but leaves the code empty.
            strErrCode = string.Empty;
            string strRetXml = "";
            string strHostname = MakeHostString(strIpAddr, strPortno);
            string strCgi = GetUriGetAplicationListCgiForS2(PSS_ALL);

            try
            {
                using (HttpWebResponse res = SendCgi(strUser, strPassword, strHostname, strCgi, isSSL))
                {
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        string message = "";
                        string errmsg = LangManager.Instance.GetMessage(10011003L);
                        switch (res.StatusCode)
                        {
                            // 該当CGIが存在しない
                            case HttpStatusCode.NotFound:
                                message = LangManager.Instance.GetMessage(20023005L);
                                break;
                            // ID、パスワード不正
                            case HttpStatusCode.Unauthorized:
                                message = LangManager.Instance.GetMessage(20023017L);
                                break;
                            // 想定外
                            default:
                                message = LangManager.Instance.GetMessage(20023014L) + "(" + res.StatusCode + ")";
                                break;
                        }
                        MessageBox.Show(message, errmsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return strRetXml;
                    }
                    // The open response is handed to JsonForS2Camera together with "259". Whatever
                    // that call returns becomes the result, and the response is disposed after it
                    // returns.
                    strRetXml = JsonForS2Camera.Instance.jsonAnalyzeExtAplication(res, "259");
                }
            }
            catch (WebException wex)
            {
                string errmsg = LangManager.Instance.GetMessage(10011003L);
                if (wex.Response != null)
                {
                    int code = (int)((HttpWebResponse)wex.Response).StatusCode;
                    
                    // The numeric status goes into strErrCode as text, for example "401", and the
                    // switch below keeps that value for every code.
                    strErrCode = Convert.ToString(code);
                    switch (code)
                    {
                        case CGI_RESPONSE_ERR401:
                            //認証エラー
                            break;
                        //想定外
                        default:
                            break;
                    }
                }
                else
                {
                    // Without a response the generic message text is stored instead of a code, so
                    // strErrCode holds either digits or message text.
                    strErrCode = LangManager.Instance.GetMessage(20023014L);
                }
                return strRetXml;
            }
            return strRetXml;
        }

        /// <summary>
        /// 1.03S2対応対応
        /// 現在設定されているパラメータを取得
        /// </summary>
        /// <param name="strUser">ログインﾕｰｻﾞｰ名</param>
        /// <param name="strPassword">ログインﾊﾟｽﾜｰﾄﾞ</param>
        /// <param name="strIpAddr">IPアドレス</param>
        /// <param name="strPortno">ポート番号</param>
        /// <param name="strInstallId">InstallId</param>
        /// <param name="strErrCode">エラーコード</param>
        /// <returns>応答本文</returns>
        public string GetFaceDataS2(string strUser, string strPassword, string strIpAddr, string strPortno, string strInstallId, ref string strErrCode, bool isSSL = false)
        {
            string strAnswer = "";
            strErrCode = string.Empty;
            // The id is stored in the shared field before the URL is built, because
            // GetUriGetDataCgiForS2 reads the field, not the argument. It stays set for later S2
            // write calls.
            _strInstallId = strInstallId;

            string strHostname = MakeHostString(strIpAddr, strPortno);
            string strCgi = GetUriGetDataCgiForS2(PSS_ALL);
            string strPara = PSS_CGI_GETPARA_S2;
            string strParaBase = string.Empty;
            
            // The payload is appended only if EncodeBase64Text reports success; otherwise the
            // request goes out with an empty s_appData.
            if (Base64Codec.Instance.EncodeBase64Text(strPara, ref strParaBase))
            {
                strCgi += strParaBase;
            }

            try
            {
                using (HttpWebResponse res = SendCgi(strUser, strPassword, strHostname, strCgi, isSSL))
                {
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        string message = "";
                        string errmsg = LangManager.Instance.GetMessage(10011003L);
                        switch (res.StatusCode)
                        {
                            // 該当CGIが存在しない
                            case HttpStatusCode.NotFound:
                                message = LangManager.Instance.GetMessage(20023005L);
                                break;
                            // ID、パスワード不正
                            case HttpStatusCode.Unauthorized:
                                message = LangManager.Instance.GetMessage(20023017L);
                                break;
                            // 想定外
                            default:
                                message = LangManager.Instance.GetMessage(20023014L) + "(" + res.StatusCode + ")";
                                break;
                        }
                        MessageBox.Show(message, errmsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return strAnswer;
                    }
                    strAnswer = GetResponseGetData(res);
                    return strAnswer;
                }
            }
            catch (WebException wex)
            {
                if (wex.Response != null)
                {
                    int code = (int)((HttpWebResponse)wex.Response).StatusCode;
                    // Status codes become text in strErrCode, except 401, whose code is replaced
                    // by the authentication message text.
                    strErrCode = Convert.ToString(code);
                    switch (code)
                    {
                        case CGI_RESPONSE_ERR401:
                            //認証エラー
                            strErrCode = LangManager.Instance.GetMessage(20023017L);
                            break;
                        //想定外
                        default:
                            break;
                    }
                }
                else
                {
                    // No response stores the generic message. Neither catch path shows a dialog
                    // here, unlike the non-200 path above.
                    strErrCode = LangManager.Instance.GetMessage(20023014L);
                }
                return strAnswer;
            }
        }

        /// <summary>
        /// 現在設定されているパラメータを取得
        /// </summary>
        /// <param name="strUser">ログインﾕｰｻﾞｰ名</param>
        /// <param name="strPassword">ログインﾊﾟｽﾜｰﾄﾞ</param>
        /// <param name="strIpAddr">IPアドレス</param>
        /// <param name="strPortno">ポート番号</param>
        /// <param name="strInstallId">InstallId</param>
        /// <param name="strErrCode">エラーコード</param>
        /// <returns>応答本文</returns>
        public string GetFaceDataX265(string strUser, string strPassword, string strIpAddr, string strPortno, string strInstallId, ref string strErrCode, bool isSSL = false)
        {
            string strAnswer = "";
            strErrCode = string.Empty;
            // Records the install id for later S2-style writes, even though this read's own URL
            // does not use it.
            _strInstallId = strInstallId;

            string strHostname = MakeHostString(strIpAddr, strPortno);
            string strCgi = GetUriGetDataCgiForX265(PSS_ALL);
            try
            {
                using (HttpWebResponse res = SendCgi(strUser, strPassword, strHostname, strCgi, isSSL))
                {
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        string message = "";
                        string errmsg = LangManager.Instance.GetMessage(10011003L);
                        switch (res.StatusCode)
                        {
                            // 該当CGIが存在しない
                            case HttpStatusCode.NotFound:
                                message = LangManager.Instance.GetMessage(20023005L);
                                break;
                            // ID、パスワード不正
                            case HttpStatusCode.Unauthorized:
                                message = LangManager.Instance.GetMessage(20023017L);
                                break;
                            // 想定外
                            default:
                                message = LangManager.Instance.GetMessage(20023014L) + "(" + res.StatusCode + ")";
                                break;
                        }
                        MessageBox.Show(message, errmsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return strAnswer;
                    }
                    strAnswer = GetResponseGetData(res);
                    return strAnswer;
                }
            }
            catch (WebException wex)
            {
                string message = "";
                string errmsg = LangManager.Instance.GetMessage(10011003L);

                if (wex.Response != null)
                {
                    int code = (int)((HttpWebResponse)wex.Response).StatusCode;

                    // Only 401 is reported: it sets strErrCode to "401" and shows the
                    // authentication dialog. Other error codes leave strErrCode empty and show
                    // nothing, so the caller sees only an empty answer.
                    switch (code)
                    {
                        case CGI_RESPONSE_ERR401:
                            //認証エラー
                            message = LangManager.Instance.GetMessage(20023017L);
                            strErrCode = Convert.ToString(code);
                            MessageBox.Show(message, errmsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        //想定外
                        default:
                            break;
                    }
                }
                else
                {
                    // A failure with no response shows the generic message in a dialog but leaves
                    // strErrCode empty.
                    message = LangManager.Instance.GetMessage(20023014L);
                    MessageBox.Show(message, errmsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                return strAnswer;
            }
        }

        /// <summary>
        /// 現在設定されているパラメータを取得
        /// </summary>
        /// <param name="strUser">ログインﾕｰｻﾞｰ名</param>
        /// <param name="strPassword">ログインﾊﾟｽﾜｰﾄﾞ</param>
        /// <param name="strIpAddr">IPアドレス</param>
        /// <param name="strPortno">ポート番号</param>
        /// <param name="strErrCode">エラーコード</param>
        /// <returns>応答本文</returns>
        public string GetFaceData(string strUser, string strPassword, string strIpAddr, string strPortno, ref string strErrCode, bool isSSL = false)
        {
            string strAnswer = "";
            strErrCode = string.Empty;

            string strHostname = MakeHostString(strIpAddr, strPortno);
            // Reads with the plain getdata path; no install id is used.
            string strCgi = GetUriGetDataCgi(PSS_ALL);
            try
            {
                using (HttpWebResponse res = SendCgi(strUser, strPassword, strHostname, strCgi, isSSL))
                {
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        string message = "";
                        string errmsg = LangManager.Instance.GetMessage(10011003L);
                        switch (res.StatusCode)
                        {
                            // 該当CGIが存在しない
                            case HttpStatusCode.NotFound:
                                message = LangManager.Instance.GetMessage(20023005L);
                                break;
                            // ID、パスワード不正
                            case HttpStatusCode.Unauthorized:
                                message = LangManager.Instance.GetMessage(20023017L);
                                break;
                            // 想定外
                            default:
                                message = LangManager.Instance.GetMessage(20023014L) + "(" + res.StatusCode + ")";
                                break;
                        }
                        MessageBox.Show(message, errmsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        return strAnswer;
                    }
                    strAnswer = GetResponseGetData(res);
                    return strAnswer;
                }
            }
            catch (WebException wex)
            {
                string message = "";
                string errmsg = LangManager.Instance.GetMessage(10011003L);

                if (wex.Response != null)
                {
                    int code = (int)((HttpWebResponse)wex.Response).StatusCode;
                    // Reports errors the same way as GetFaceDataX265: only 401 fills strErrCode
                    // and shows a dialog, and a missing response shows the generic dialog.
                    switch (code)
                    {
                        case CGI_RESPONSE_ERR401:
                            //認証エラー
                            strErrCode = Convert.ToString(code);
                            message = LangManager.Instance.GetMessage(20023017L);
                            MessageBox.Show(message, errmsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                            break;
                        //想定外
                        default:
                            break;
                    }
                }
                else
                {
                    message = LangManager.Instance.GetMessage(20023014L);
                    MessageBox.Show(message, errmsg, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                return strAnswer;
            }
        }

        /// <summary>
        /// 装置入力情報設定用URL作成
        /// </summary>
        /// <param name="kind">カメラ区別(48=Camera)</param>
        /// <returns>URL</returns>
        private string GetUriSetDataCgiForS2(byte kind)
        {
            // S2 writes use the same sendDataToAdamApplication URL as S2 reads; only the Base64
            // payload the caller appends differs, so this URL also depends on _strInstallId.
            return GetUriGetDataCgiForS2(kind);
        }

        /// <summary>
        /// 装置設定情報変更用URL作成
        /// </summary>
        /// <param name="kind">カメラ区別(48=Camera)</param>
        /// <returns>URL</returns>
        private string GetUriSetDataCgi(byte kind)
        {
            if (kind == PSS_ALL)
            {
                // The face_thumbnail path. SetFaceData and UpdateFaceDataServerIp add their
                // settings to it as query parameters.
                return PSS_CGI_SETDATA;                 //PSS
            }
            return "";
        }

        /// <summary>
        /// 装置顔検知感度設定情報変更用URL作成
        /// </summary>
        /// <param name="kind">カメラ区別(48=Camera)</param>
        /// <returns>URL</returns>
        private string GetUriSetSenseCgi(byte kind)
        {
            if (kind == PSS_ALL)
            {
                // The set_face path, to which callers append ?detect=2&level=<sensitivity>.
                return PSS_CGI_SETSENSE;                 //PSS
            }
            return "";
        }

        /// <summary>
        /// 装置スーパーダイナミック情報変更用URL作成
        /// </summary>
        /// <param name="kind">カメラ区別(48=Camera)</param>
        /// <returns>URL</returns>
        private string GetUriSetSuperDynamicCgi(byte kind)
        {
            if (kind == PSS_ALL)
            {
                // The image_adjust path, to which SetSuperDynamic appends ?sd=<value>.
                return PSS_CGI_SETDYNAMIC;                 //PSS
            }
            return "";
        }

        /// <summary>
        /// 1.03S2対応
        /// 顔情報パラメータを設定
        /// </summary>
        /// <param name="strUser">ログインﾕｰｻﾞｰ名</param>
        /// <param name="strPassword">ログインﾊﾟｽﾜｰﾄﾞ</param>
        /// <param name="strIpAddr">IPアドレス</param>
        /// <param name="strPortno">ポート番号</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>応答本文</returns>
        public string SetFaceDataS2(string strUser, string strPassword, string strIpAddr, string strPortno,
                                    string strFaceDet, string strFaceServIP, string strFaceServPort,
                                    string strFaceThumbService, string strFaceDetSense, string strFaceAlgoId,
                                    string strFaceThumbQuality, string strTransCycle, ref string emsg, bool isSSL = false)
        {
            // Sends two requests in order: first the Base64 face_thumbnail payload on the S2
            // endpoint, then, only if that returned 200, the sensitivity on set_face.
            // strFaceDetSense does not enter the payload and travels only in the second request.
            string strAnswer = "";
            string strHostname = MakeHostString(strIpAddr, strPortno);
            string strCgi = GetUriSetDataCgiForS2(PSS_ALL);
            string strPara = s2FaceParameterSet(strFaceDet, strFaceServIP, strFaceServPort,
                                     strFaceThumbService, strFaceAlgoId,
                                     strFaceThumbQuality);
            string strParaBase = string.Empty;

            if (Base64Codec.Instance.EncodeBase64Text(strPara, ref strParaBase))
            {
                strCgi += strParaBase;
            }

            try
            {
                using (HttpWebResponse res = SendCgi(strUser, strPassword, strHostname, strCgi, isSSL))
                {
                    // A completed non-200 status returns "" without setting emsg.
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        return strAnswer;
                    }
                    strHostname = MakeHostString(strIpAddr, strPortno);
                    strCgi = GetUriSetSenseCgi(PSS_ALL);
                    // The sensitivity is appended raw; for example, "5" gives
                    // "cgi-bin/set_face?detect=2&level=5".
                    strCgi += "?detect=2&level=" + strFaceDetSense;

                    try
                    {
                        // Only an exception from this request changes the result; a completed
                        // response of any status falls through.
                        using (HttpWebResponse re = SendCgi(strUser, strPassword,
                                                            strHostname, strCgi, isSSL))
                        {
                            if (re.StatusCode != HttpStatusCode.OK)
                            {
                            }
                        }
                    }
                    catch (WebException wex)
                    {
                        // A throw from the sensitivity request returns "" with message 20023005 in
                        // emsg, even though the settings request has already been accepted.
                        Console.WriteLine(wex.Message);
                        //これを入れると強制表示
                        emsg = LangManager.Instance.GetMessage(20023005L);
                        return strAnswer;
                    }
                    // The returned text is the body of the first (settings) response, read only
                    // now. res is still open because its using block encloses the second request.
                    strAnswer = GetResponseGetData(res);
                    return strAnswer;
                }
            }
            catch (WebException wex)
            {
                // A failed settings request stores the resource string dmsg4216, plus the
                // exception text when the server answered.
                emsg = CydeRio.Properties.Resources.dmsg4216;
                if (wex.Response != null)
                {
                    emsg = emsg + System.Environment.NewLine + wex.Message;
                }
                return strAnswer;
            }
        }

        /// <summary>
        /// S2用装置設定顔情報変更用パラメータ文字列
        /// </summary>
        /// <param name="strFaceDet"></param>
        /// <param name="strFaceServIP"></param>
        /// <param name="strFaceServPort"></param>
        /// <param name="strFaceThumbService"></param>
        /// <param name="strFaceAlgoId"></param>
        /// <param name="strFaceThumbQuality"></param>
        /// <returns>url</returns>
        private string s2FaceParameterSet(string strFaceDet, string strFaceServIP, string strFaceServPort,
                                    string strFaceThumbService, string strFaceAlgoId,
                                    string strFaceThumbQuality)
        {
            string ret = string.Empty;
            
            // Values are inserted raw without escaping. For example, det "1", IP "A", port "80",
            // service "0", algorithm "2" and quality "5" give
            // "{{appMethod:face_thumbnail},{thumbnail_func:1},{thumbnail_addr:A},{thumbnail_port:80},{thumbnail_service:0},{algorithm_id:2},{thumbnail_quality:5},{reply:info}}".
            ret = "{{appMethod:face_thumbnail},{thumbnail_func:" + strFaceDet + "},{thumbnail_addr:" + strFaceServIP + "},{thumbnail_port:" + strFaceServPort + "},{thumbnail_service:" + strFaceThumbService + "},{algorithm_id:" + strFaceAlgoId + "},{thumbnail_quality:" + strFaceThumbQuality + "},{reply:info}}";

            return ret;
        }

        /// <summary>
        /// X265用装置顔情報変更
        /// </summary>
        /// <param name="strUser">ログインﾕｰｻﾞｰ名</param>
        /// <param name="strPassword">ログインﾊﾟｽﾜｰﾄﾞ</param>
        /// <param name="strIpAddr">IPアドレス</param>
        /// <param name="strPortno">ポート番号</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <returns>応答本文</returns>
        public string SetFaceDataX265(string strUser, string strPassword, string strIpAddr, string strPortno,
                                    string strFaceDet, string strFaceServIP, string strFaceServPort,
                                    string strFaceThumbService, string strFaceDetSense, string strFaceAlgoId,
                                    string strFaceThumbQuality, ref string emsg)
        {
            string strAnswer = "";
            string strHostname = MakeHostString(strIpAddr, strPortno);
            // Uses the S2 endpoint, so it depends on the install id stored by an earlier S2 or
            // X265 read or by the property.
            string strCgi = GetUriSetDataCgiForS2(PSS_ALL);
            string strPara = x265FaceParameterSet(strFaceDet, strFaceServIP, strFaceServPort,
                                     strFaceThumbService, strFaceAlgoId,
                                     strFaceThumbQuality);
            // Unlike SetFaceDataS2, the payload is appended as plain text rather than Base64.
            strCgi += strPara;

            try
            {
                // This method has no isSSL parameter, so both of its requests use plain HTTP.
                using (HttpWebResponse res = SendCgi(strUser, strPassword, strHostname, strCgi))
                {
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        return strAnswer;
                    }
                    strHostname = MakeHostString(strIpAddr, strPortno);
                    strCgi = GetUriSetSenseCgi(PSS_ALL);
                    strCgi += "?detect=2&level=" + strFaceDetSense;


                    try
                    {
                        using (HttpWebResponse re = SendCgi(strUser, strPassword,
                                                            strHostname, strCgi))
                        {
                            if (re.StatusCode != HttpStatusCode.OK)
                            {
                            }
                        }
                    }
                    catch (WebException wex)
                    {
                        Console.WriteLine(wex.Message);
                        //これを入れると強制表示
                        emsg = LangManager.Instance.GetMessage(20023005L);
                        return strAnswer;
                    }
                    strAnswer = GetResponseGetData(res);
                    return strAnswer;
                }
            }
            catch (WebException wex)
            {
                // A failed settings request stores message 20023014, plus the exception text when
                // the server answered.
                emsg = LangManager.Instance.GetMessage(20023014L);
                if (wex.Response != null)
                {
                    emsg = emsg + System.Environment.NewLine + wex.Message;
                }
                return strAnswer;
            }
        }

        /// <summary>
        /// X265用装置設定顔情報変更用パラメータ文字列
        /// </summary>
        /// <param name="strFaceDet"></param>
        /// <param name="strFaceServIP"></param>
        /// <param name="strFaceServPort"></param>
        /// <param name="strFaceThumbService"></param>
        /// <param name="strFaceAlgoId"></param>
        /// <param name="strFaceThumbQuality"></param>
        /// <returns>url</returns>
        private string x265FaceParameterSet(string strFaceDet, string strFaceServIP, string strFaceServPort,
                                    string strFaceThumbService, string strFaceAlgoId,
                                    string strFaceThumbQuality)
        {
            string ret = string.Empty;

            // Produces exactly the same text as s2FaceParameterSet for the same arguments.
            ret = "{{appMethod:face_thumbnail},{thumbnail_func:" + strFaceDet + "},{thumbnail_addr:" + strFaceServIP + "},{thumbnail_port:" + strFaceServPort + "},{thumbnail_service:" + strFaceThumbService + "},{algorithm_id:" + strFaceAlgoId + "},{thumbnail_quality:" + strFaceThumbQuality + "},{reply:info}}";

            return ret;
        }

        /// <summary>
        /// 装置顔情報変更
        /// </summary>
        /// <param name="strUser">ログインﾕｰｻﾞｰ名</param>
        /// <param name="strPassword">ログインﾊﾟｽﾜｰﾄﾞ</param>
        /// <param name="strIpAddr">IPアドレス</param>
        /// <param name="strPortno">ポート番号</param>
        /// <param name="emsg">エラーメッセージ</param>
        /// <param name="isBSSL">サムネイルSSL設定(1=有効、0=無効、-1=変更なし)</param>
        /// <param name="iMask">マスク検知設定(0=無効、1以上=有効・レベル+1、-1=変更なし)</param>
        /// <returns>応答本文</returns>
        public string SetFaceData(string strUser, string strPassword, string strIpAddr, string strPortno,
                                    string strFaceDet, string strFaceServIP, string strFaceServPort,
                                    string strFaceThumbService, string strFaceDetSense, string strFaceAlgoId,
                                    string strFaceThumbQuality, string strTransCycle, ref string emsg,
                                    bool isSSL = false, int isBSSL = -1, int iMask = -1)
        {
            string strAnswer = "";
            string strHostname = MakeHostString(strIpAddr, strPortno);
            string strCgi = GetUriSetDataCgi(PSS_ALL);
            // thumbnail_func is always sent. The other settings are added only when strFaceDet is
            // "1", and each one only when it is non-empty.
            strCgi = strCgi + "?thumbnail_func=" + strFaceDet;
            // For example, det "1", IP "A", algorithm "2", all other strings "" and iMask -1 give
            // "cgi-bin/face_thumbnail?thumbnail_func=1&thumbnail_addr=A&algorithm_id=2".
            if (strFaceDet == "1")
            {
                if (strFaceServIP != "")
                {
                    strCgi = strCgi + "&thumbnail_addr=" + strFaceServIP;
                }
                if (strFaceServPort != "")
                {
                    strCgi = strCgi + "&thumbnail_port=" + strFaceServPort;
                }
                if (strFaceThumbService != "")
                {
                    strCgi = strCgi + "&thumbnail_service=" + strFaceThumbService;
                }
                if (strFaceAlgoId != "")
                {
                    strCgi = strCgi + "&algorithm_id=" + strFaceAlgoId;
                }
                if (strFaceThumbQuality != "")
                {
                    strCgi = strCgi + "&thumbnail_quality=" + strFaceThumbQuality;
                }
                if (strTransCycle != "")
                {
                    strCgi = strCgi + "&bs_transmission_cycle=" + strTransCycle;
                }
                // iMask above 0 turns mask detection on with level iMask − 1, so 3 gives
                // maskdetect=1&maskdetect_level=2. A value of 0 sends maskdetect=0, and negative
                // values leave both parameters out.
                if (iMask > 0)
                {
                    strCgi = strCgi + "&maskdetect=" + "1";
                    strCgi = strCgi + "&maskdetect_level=" + (iMask - 1);
                }
                else if (iMask == 0)
                {
                    strCgi = strCgi + "&maskdetect=" + iMask;
                }
            }

            try
            {
                using (HttpWebResponse res = SendCgi(strUser, strPassword, strHostname, strCgi, isSSL))
                {
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        return strAnswer;
                    }
                    // When strFaceDet is anything but "1", no follow-up requests run and the first
                    // body is returned.
                    if (strFaceDet == "1")
                    {
                        try
                        {
                            // isBSSL 1 or 0 sends a separate face_thumbnail request that sets
                            // thumbnail SSL with the fixed HTTPS port 443 or 80; -1 or any other
                            // value skips it.
                            if (isBSSL == 1)
                            {
                                strHostname = MakeHostString(strIpAddr, strPortno);
                                strCgi = GetUriSetDataCgi(PSS_ALL);
                                strCgi += "?thumbnail_ssl=1&https_port=443";

                                using (HttpWebResponse resSSL = SendCgi(strUser, strPassword, strHostname, strCgi, isSSL))
                                {
                                    if (resSSL.StatusCode != HttpStatusCode.OK)
                                    {
                                        // A non-200 status on any follow-up request returns ""
                                        // without setting emsg.
                                        return strAnswer;
                                    }
                                    // The body is read and discarded; only the status matters for
                                    // this request.
                                    GetResponseGetData(resSSL);
                                }
                            }
                            else if (isBSSL == 0)
                            {
                                strHostname = MakeHostString(strIpAddr, strPortno);
                                strCgi = GetUriSetDataCgi(PSS_ALL);
                                strCgi += "?thumbnail_ssl=0&https_port=80";

                                using (HttpWebResponse resSSL = SendCgi(strUser, strPassword, strHostname, strCgi, isSSL))
                                {
                                    if (resSSL.StatusCode != HttpStatusCode.OK)
                                    {
                                        return strAnswer;
                                    }
                                    GetResponseGetData(resSSL);
                                }
                            }
                            strHostname = MakeHostString(strIpAddr, strPortno);
                            strCgi = GetUriSetSenseCgi(PSS_ALL);
                            // The sensitivity request always follows while detection is on,
                            // whether or not the SSL request ran.
                            strCgi += "?detect=2&level=" + strFaceDetSense;

                            using (HttpWebResponse re = SendCgi(strUser, strPassword,
                                                                strHostname, strCgi, isSSL))
                            {
                                if (re.StatusCode != HttpStatusCode.OK)
                                {
                                    return strAnswer;
                                }
                            }
                        }
                        catch (WebException wex)
                        {
                            // A throw from any follow-up request returns "" with message 20023005
                            // in emsg. Requests already accepted earlier in the chain are not
                            // undone.
                            Console.WriteLine(wex.Message);
                            //これを入れると強制表示
                            emsg = LangManager.Instance.GetMessage(20023005L);
                            return strAnswer;
                        }
                    }
                    // The answer is the body of the first face_thumbnail response.
                    strAnswer = GetResponseGetData(res);
                    return strAnswer;
                }
            }
            catch (WebException wex)
            {
                // A failed first request stores message 20023014, plus the exception text when the
                // server answered.
                emsg = LangManager.Instance.GetMessage(20023014L);
                if (wex.Response != null)
                {
                    emsg = emsg + System.Environment.NewLine + wex.Message;
                }
                return strAnswer;
            }
        }
        /// <summary>
        /// スーパーダイナミック情報変更
        /// </summary>
        /// <param name="strMegaSd">ON OFF</param>
        /// <param name="strErrCode">エラーコード</param>
        public void SetSuperDynamic(string strUser, string strPassword, string strIpAddr, string strPortno, string strMegaSd, ref string strErrCode, bool isSSL = false)
        {
            string strHostname = MakeHostString(strIpAddr, strPortno);
            string strCgi = GetUriSetSuperDynamicCgi(PSS_ALL);
            // strMegaSd is appended as the sd value unchanged.
            strCgi += "?sd=" + strMegaSd;

            try
            {
                using (HttpWebResponse res = SendCgi(strUser, strPassword, strHostname, strCgi, isSSL))
                {
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        // A completed non-200 status stores the enum name rather than its number.
                        // strErrCode is never cleared, so on success the caller's value stays as
                        // it was.
                        strErrCode = res.StatusCode.ToString();
                    }
                    return;
                }
            }
            catch (WebException wex)
            {
                // An HTTP error puts the numeric code into strErrCode as text, and a missing
                // response puts the generic message.
                if (wex.Response != null)
                {
                    Console.Write((int)((HttpWebResponse)wex.Response).StatusCode);
                    strErrCode = Convert.ToString((int)((HttpWebResponse)wex.Response).StatusCode);
                }
                else
                {
                    strErrCode = LangManager.Instance.GetMessage(20023014L);
                }
            }
        }
        /// <summary>
        /// S2用装置ＩＰアドレス変更
        /// </summary>
        /// <param name="strUser"></param>
        /// <param name="strPassword"></param>
        /// <param name="strIpAddr"></param>
        /// <param name="strPortno"></param>
        /// <param name="strFaceServIP"></param>
        /// <param name="strFaceServPort"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool UpdateFaceDataS2ServerIp(string strUser, string strPassword, string strIpAddr, string strPortno,
                                    string strFaceServIP, string strFaceServPort, ref string emsg)
        {
            bool bAnswer = false;
            string strFaceDet = "1";
            string strHostname = MakeHostString(strIpAddr, strPortno);
            // Depends on _strInstallId being set by an earlier S2 or X265 read or by the
            // strInstallId property.
            string strCgi = GetUriSetDataCgiForS2(PSS_ALL);
            // This payload carries only thumbnail_func (always 1), the address and the port, and
            // empty arguments still appear as empty entries.
            string strPara = "{{appMethod:face_thumbnail},{thumbnail_func:" + strFaceDet + "},{thumbnail_addr:" + strFaceServIP + "},{thumbnail_port:" + strFaceServPort + "},{reply:info}}";

            string strParaBase = string.Empty;

            if (Base64Codec.Instance.EncodeBase64Text(strPara, ref strParaBase))
            {
                strCgi += strParaBase;
            }

            try
            {
                // This method has no isSSL parameter, so the request uses plain HTTP.
                using (HttpWebResponse res = SendCgi(strUser, strPassword, strHostname, strCgi))
                {
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        emsg = LangManager.Instance.GetMessage(20023005L);
                        return bAnswer;
                    }
                    // Returns true only for a 200 reply; a completed non-200 status sets message
                    // 20023005 in emsg.
                    bAnswer = true;
                    return bAnswer;
                }
            }
            catch (WebException wex)
            {
                // A failure with no response leaves emsg untouched and returns false.
                if (wex.Response != null)
                {
                    emsg = LangManager.Instance.GetMessage(20023014L) + System.Environment.NewLine + wex.Message;
                }
                return bAnswer;
            }
        }
        /// <summary>
        /// 装置ＩＰアドレス変更
        /// </summary>
        /// <param name="strUser"></param>
        /// <param name="strPassword"></param>
        /// <param name="strIpAddr"></param>
        /// <param name="strPortno"></param>
        /// <param name="strFaceServIP"></param>
        /// <param name="strFaceServPort"></param>
        /// <param name="emsg"></param>
        /// <returns></returns>
        public bool UpdateFaceDataServerIp(string strUser, string strPassword, string strIpAddr, string strPortno,
                                    string strFaceServIP, string strFaceServPort, ref string emsg)
        {
            bool bAnswer = false;
            string strFaceDet = "1";
            string strHostname = MakeHostString(strIpAddr, strPortno);
            string strCgi = GetUriSetDataCgi(PSS_ALL);
            // Query-string form of the same update against face_thumbnail, with an empty address
            // or port left out. For example, IP "A" and port "" give
            // "cgi-bin/face_thumbnail?thumbnail_func=1&thumbnail_addr=A".
            strCgi = strCgi + "?thumbnail_func=" + strFaceDet;
            if (strFaceServIP != "")
            {
                strCgi = strCgi + "&thumbnail_addr=" + strFaceServIP;
            }
            if (strFaceServPort != "")
            {
                strCgi = strCgi + "&thumbnail_port=" + strFaceServPort;
            }
            try
            {
                // Plain HTTP with the HTTPRSPTO timeout; the result and emsg follow the same rules
                // as UpdateFaceDataS2ServerIp.
                using (HttpWebResponse res = SendCgi(strUser, strPassword, strHostname, strCgi))
                {
                    if (res.StatusCode != HttpStatusCode.OK)
                    {
                        emsg = LangManager.Instance.GetMessage(20023005L);
                        return bAnswer;
                    }
                    bAnswer = true;
                    return bAnswer;
                }
            }
            catch (WebException wex)
            {
                if (wex.Response != null)
                {
                    emsg = LangManager.Instance.GetMessage(20023014L) + System.Environment.NewLine + wex.Message;
                }
                return bAnswer;
            }
        }
    }
}
