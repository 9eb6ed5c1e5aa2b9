namespace CydeRio.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.IO;
    
    /// <summary>
    /// ユーティリティ
    /// </summary>
    /// <remarks></remarks>
    class Utility
    {
        #region "Singleton"
        /// <summary>
        /// The single shared object; it stays null until Instance is first read.
        /// </summary>
        private static Utility instance;
        public static Utility Instance
        {
            get
            {
                // Created on first access and reused by every later read, including the
                // Utility.Instance calls inside serverInfoCheck.
                if (instance == null)
                {
                    instance = new Utility();
                }

                return instance;
            }
        }
        #endregion

        #region
        #region "入力チェック"
        /// <summary>
        /// 入力文字列の_クォートをトリミング
        /// </summary>
        /// <param name="buf">入力文字列</param>
        /// <returns>クォートを除いた文字列</returns>
        /// <remarks></remarks>
        public string quoteDelBuf(string buf)
        {
            // Drops the first and last character whatever they are, e.g. "\"abc\"" becomes "abc".
            // Inputs of length 0, 1 or 2 yield the empty string, so "\"\"" also gives "".
            string outStr = string.Empty;

            // buf must not be null, since Length is read without a check.
            int len = buf.Length;
            if (len > 2) {
                //出力変数に_クォートを除いた文字列を格納
                outStr = buf.Substring(1, len - 2);
            }

            return outStr;
        }

        /// <summary>
        /// IPアドレス入力チェック
        /// </summary>
        /// <param name="ipa">チェック対象アドレス</param>
        /// <returns>TRUE:正常、FALSE:異常</returns>
        /// <remarks></remarks>
        public bool ipV4AddressCheck(string ipa)
        {
            // Shows warning dialogs on failure; call the two-argument overload with false for a
            // silent check.
            return this.ipV4AddressCheck(ipa, true);
        }

        /// <summary>
        /// IPアドレス入力チェック
        /// </summary>
        /// <param name="ipa">チェック対象アドレス</param>
        /// <param name="bmsg">TRUE：メッセージ表示、FALSE：メッセージ非表示</param>
        /// <returns>TRUE:正常、FALSE:異常</returns>
        /// <remarks></remarks>
        public bool ipV4AddressCheck(string ipa, bool bmsg)
        {
            bool blnRet = false;

            //未入力
            if (ipa == string.Empty)
            {
                //メッセージ表示
                if (bmsg) MessageBox.Show(LangManager.Instance.GetMessage(10022001), LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return blnRet;
                
            }

            // Split keeps empty parts, so "1..2.3" yields an empty part that Convert.ToInt16
            // rejects with an exception, caught below.
            string[] arry = ipa.Split('.');

            // oki counts the parts seen so far. It tells which position the current part holds
            // and, after the loop, whether exactly four were present.
            short oki = 0;
            bool inRange = true;

            foreach (string _f in arry)
            {
                    try
                    {
                        oki++;

                        if (oki <= 4)
                        {
                            // Convert.ToInt16 throws on non-numeric text and on values beyond the
                            // short range (e.g. "40000"). Both land in the catch and fail the
                            // check.
                            short ina = Convert.ToInt16(_f);
                            
                            if (oki < 4)
                            {
                                if (ina < 0 || ina > 255)
                                {
                                    inRange = false;
                                    break;
                                }
                            }
                            else
                            {
                                if (ina <= 0 || ina >= 255)
                                {
                                    inRange = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A fifth part ends the loop at once and fails the check.
                            inRange = false;
                            break;
                        }
                    }
                    catch
                    {
                        inRange = false;
                        break;
                    }
                
            }

            // Both conditions must hold; & on bools gives the same result as && here but evaluates
            // both sides.
            if (oki == 4 & inRange)
            {
                blnRet = true;
            }

            if (!blnRet)
            {
                if (bmsg) MessageBox.Show(LangManager.Instance.GetMessage(10022002), LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            return blnRet;
        }

        /// <summary>
        /// IPアドレス比較
        /// </summary>
        /// <param name="ip1">比較対象アドレス１</param>
        /// <param name="ip2">比較対象アドレス２</param>
        /// <returns>TRUE:一致、FALSE:不一致</returns>
        /// <remarks></remarks>
        public bool ipV4AddressSameCheck(string ip1, string ip2)
        {
            // Compares parsed byte values rather than text, so two spellings that IPAddress.Parse
            // maps to the same address count as equal. No dialog is shown when either string fails
            // to parse.
            bool bret = true;
            byte[] ipadrs_1 = new byte[4];
            byte[] ipadrs_2 = new byte[4];

            // The initial arrays are placeholders: ipAddressGet replaces them on success, and on
            // failure the method returns before reading them.
            if (!this.ipAddressGet(ip1, ref ipadrs_1)) return false;
            if (!this.ipAddressGet(ip2, ref ipadrs_2)) return false;
            // Only indexes 0..3 are compared, the length of an IPv4 address.
            for (int count = 0; count < 4; count++)
            {
                // The loop keeps going after a mismatch; the result is unchanged because bret
                // never returns to true.
                if (ipadrs_1[count] != ipadrs_2[count])
                {
                    bret = false;
                }
            }

            return bret;
        }

        /// <summary>
        /// IPアドレス入力チェック
        /// </summary>
        /// <param name="ipa">チェック対象アドレス</param>
        /// <returns>TRUE:正常、FALSE:異常</returns>
        /// <remarks></remarks>
        public bool ipV4AddressInputCheck(string ipa)
        {
            // Dialog-showing form of the lenient check.
            return this.ipV4AddressInputCheck(ipa, true);
        }

        /// <summary>
        /// IPアドレス入力チェック
        /// </summary>
        /// <param name="ipa">チェック対象アドレス</param>
        /// <param name="bmsg">TRUE：メッセージ表示、FALSE：メッセージ非表示</param>
        /// <returns>TRUE:正常、FALSE:異常</returns>
        /// <remarks></remarks>
        public bool ipV4AddressInputCheck(string ipa, bool bmsg)
        {
            bool blnRet = false;

            //未入力
            if (ipa == string.Empty)
            {
                //メッセージ表示
                if (bmsg) MessageBox.Show(LangManager.Instance.GetMessage(10022001), LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return blnRet;
            }

            string[] arry = ipa.Split('.');

            short oki = 0;
            bool inRange = true;

            foreach (string _f in arry)
            {
                    try
                    {
                        oki++;

                        if (oki <= 4)
                        {
                            // An empty part is accepted only when it is the last element of the
                            // split, i.e. the text ends with a dot. An empty part at the start or
                            // in the middle fails.
                            if (_f == "") 
                            {
                                if (oki == arry.Length) //最終の"."以降が"空白"だったらOK
                                {
                                    break;
                                }
                                else
                                {
                                    inRange = false;
                                    break;
                                }
                            }

                            // Reached only for non-empty parts; text that does not parse goes to
                            // the catch.
                            short ina = Convert.ToInt16(_f);

                            if (oki < 4)
                            {
                                if (ina < 0 || ina > 255)
                                {
                                    inRange = false;
                                    break;
                                }
                            }
                            else
                            {
                                if (ina <= 0 || ina >= 255)
                                {
                                    inRange = false;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Any fifth part fails, even an empty one, so "1.2.3.4." is refused.
                            inRange = false;
                            break;
                        }
                    }
                    catch
                    {
                        inRange = false;
                        break;
                    }

            }

            // oki can exceed 4 only through the else branch above, which already cleared inRange,
            // so inRange alone decides the result.
            if (oki <= 4 & inRange)
            {
                blnRet = true;
            }

            //チェックNG
            if (!blnRet)
            {
                //メッセージ表示
                if (bmsg) MessageBox.Show(LangManager.Instance.GetMessage(10022002), LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            return blnRet;
        }

        /// <summary>
        /// IpAddress型最終確認
        /// </summary>
        /// <param name="ipAddress">string型IPアドレス</param>
        /// <param name="address">IpAddress型IPアドレス</param>
        /// <returns>正常parse:true/異常parse:false</returns>
        /// <remarks></remarks>
        public bool parse(string ipAddress, ref System.Net.IPAddress address)
        {
            // Turns IPAddress.Parse exceptions into a false result. address is written only on
            // success and keeps its prior value otherwise.
            bool result = false;
            try
            {
                address = IPAddress.Parse(ipAddress);
                // On success the input and its parsed form are written to the console. Each
                // failure branch logs the exception type, source and message and leaves result
                // false.
                Console.WriteLine("Parsing your input string: \"" + ipAddress + "\" produces this address (shown in its standard notation): " + address.ToString());
                result = true;
            }
            catch (ArgumentNullException ex)
            {
                // A null ipAddress arrives here.
                Console.WriteLine("ArgumentNullException caught!!!");
                Console.WriteLine("Source : " + ex.Source);
                Console.WriteLine("Message : " + ex.Message);
            }
            catch (FormatException ex)
            {
                Console.WriteLine("FormatException caught!!!");
                Console.WriteLine("Source : " + ex.Source);
                Console.WriteLine("Message : " + ex.Message);
            }
            catch (Exception ex)
            {
                // Catch-all, so any other parse failure also yields false.
                Console.WriteLine("Exception caught!!!");
                Console.WriteLine("Source : " + ex.Source);
                Console.WriteLine("Message : " + ex.Message);
            }

            return result;
        }

        /// <summary>
        /// IPアドレス分割
        /// </summary>
        /// <param name="ipAddress">IPアドレス</param>
        /// <param name="ipData">IPアドレス分割配列</param>
        /// <returns>正常変換:true/異常変換:false</returns>
        /// <remarks></remarks>
        public bool ipAddressGet(string ipAddress, ref byte[] ipData)
        {
            // On success ipData is replaced by a new array from GetAddressBytes (four bytes for
            // IPv4, sixteen for IPv6) rather than filled in place. On failure the caller's array
            // is left as it was.
            bool result = false;
            IPAddress address = null; //IpAddress型IPアドレス

            //引数のIP文字列をIpAddressに変換可能かどうか
            if (this.parse(ipAddress, ref address)) //IpAddress型分割時parse
            {
                //IPアドレス分割配列読み込み
                ipData = address.GetAddressBytes();
                result = true;
            }

            return result;
        }

        /// <summary>
        /// IPアドレス作成
        /// </summary>
        /// <param name="ipData">IPアドレス分割配列</param>
        /// <param name="ipAddress">IPアドレス</param>
        /// <returns>正常変換:true/異常変換:false</returns>
        /// <remarks></remarks>
        public bool ipAddressSet(byte[] ipData, ref string ipAddress)
        {
            bool result = false;
            try
            {
                //IPアドレス作成
                string buf = string.Empty;
                for (int i = 0; i < ipData.Length; i++)
                {
                    //IPアドレス作成配列()を1つの文字列に連結する
                    buf += string.Format("{0:d}", ipData[i]);
                    // The dot goes only between elements, so there is no trailing dot.
                    if (i + 1 != ipData.Length) buf += ".";
                }
                // ipAddress is assigned only after the whole string is built. A null ipData throws
                // inside the try, returning false with ipAddress unchanged.
                ipAddress = buf;
                result = true;
            }
            catch
            {
            }

            return result;
        }

        /// <summary>
        /// ポート番号入力チェック
        /// </summary>
        /// <param name="port">チェック対象</param>
        /// <param name="bmsg">TRUE：メッセージ表示、FALSE：メッセージ非表示</param>
        /// <returns>TRUE:正常、FALSE:異常</returns>
        /// <remarks></remarks>
        public bool portNoCheck(string port, bool bmsg = true)
        {
            // Accepts decimal text from "0" to "65535".
            bool blnRet = false;

            //未入力
            if (port == string.Empty)
            {   
                
                //メッセージ表示
                if (bmsg) MessageBox.Show(LangManager.Instance.GetMessage(10022006), LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return blnRet;

            }

            // Text with any non-digit character, such as "80a", "-1" or " 80", returns false here
            // without a dialog, unlike the other failures.
            blnRet = port.All(char.IsDigit);

            if (!blnRet)
            {
                return false;
            }

            bool inRange = true;
            long po;
            // TryParse also fails on digit strings too long for a long, and such input gets the
            // range message below.
            bool parsed = long.TryParse(port, out po);
            // Example: "70000" parses but exceeds 65535, so message 10022007 is shown and false
            // returned.
            if (!parsed || 0 > po || 65535 < po)
            {
                inRange = false;
            }

            if (!inRange)
            {
                if (bmsg) MessageBox.Show(LangManager.Instance.GetMessage(10022007), LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            return inRange;
        }

        /// <summary>
        /// MACアドレス入力チェック
        /// </summary>
        /// <param name="mac">チェック対象アドレス</param>
        /// <param name="split">デリミタ文字（なしの場合は空文字をセットする）</param>
        /// <returns>TRUE:正常、FALSE:異常</returns>
        public bool macAddressCheck(string mac, string split)
        {
            // Shows dialogs on failure.
            return this.macAddressCheck(mac, split, true);
        }

        /// <summary>
        /// MACアドレス入力チェック
        /// </summary>
        /// <param name="mac">チェック対象アドレス</param>
        /// <param name="split">デリミタ文字（なしの場合は空文字をセットする）</param>
        /// <param name="bmsg">TRUE:メッセージ表示, FALSE:メッセージ非表示</param>
        /// <returns>TRUE:正常、FALSE:異常</returns>
        public bool macAddressCheck(string mac, string split, bool bmsg)
        {
            // split selects the format. An empty split means 12 hex digits without separators; any
            // other value means six ':'-separated parts.
            bool blnRet = false;

            //未入力
            if (mac == string.Empty || mac == null)
            {
                //メッセージ表示
                if (bmsg) System.Windows.MessageBox.Show(LangManager.Instance.GetMessage(10022003), LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return blnRet;

            }

            //デリミタ文字無し
            if (split == string.Empty)
            {
                // charCheck16 keeps only hex characters, uppercased, and returns null when none
                // are found, hence the ?? fallback. Other characters are dropped before counting,
                // so "00-1a-2B-33-44-55" becomes "001A2B334455" and passes.
                string buf = charCheck16(mac) ?? string.Empty;
                // Exactly 12 hex digits are needed, and the all-zero value is refused.
                if (12 == buf.Length && buf != "000000000000")
                {
                    blnRet = true;
                }
            }
            else
            {
                // The text is divided at ':' whatever non-empty value split holds; split only
                // selects this branch.
                string[] arry = mac.Split(':');
                //FF生成
                string buf;
                short fff = 255;
                // "X2" formats 255 as "FF", the text each part is compared with.
                buf = fff.ToString("X2");

                // Only the part count and the all-FF pattern decide this branch. Parts are
                // compared as text, so a lower-case "ff" part does not equal buf.
                if (arry.Length != 6)
                {
                    //6つではない
                    blnRet = false;
                }
                else if (arry[0] == buf & arry[1] == buf & arry[2] == buf & arry[3] == buf & arry[4] == buf & arry[5] == buf)
                {
                    //FF:FF:FF:FF:FF:FF
                    blnRet = false;
                }
                else
                {
                    blnRet = true;
                }
            }

            //チェックNG
            if (!blnRet)
            {
                if (bmsg) MessageBox.Show(LangManager.Instance.GetMessage(10022004), LangManager.Instance.GetMessage(10011003), MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }

            return blnRet;
        }

        /// <summary>
        /// サーバ情報正常性チェック
        /// </summary>
        /// <param name="brkIp">BRKサーバＩＰアドレス</param>
        /// <param name="brkMac">BRKサーバ装置MACアドレス</param>
        /// <param name="fmIp">FMサーバＩＰアドレス</param>
        /// <param name="fmMac">FMサーバ装置MACアドレス</param>
        /// <returns>InputError時：False、正常時：True</returns>
        /// <remarks></remarks>
        public bool serverInfoCheck(string brkIp, string brkMac, string fmIp, string fmMac)
        {
            // All four checks always run, so every bad field is reported in one pass. Each failing
            // check first shows its own dialog (default message flag) and then the field-specific
            // message below, so a bad field gives two dialogs. MAC values are checked in the
            // 12-hex-digit form.
            bool inputFlag = true;
            //入力チェック
            if (!Utility.Instance.ipV4AddressCheck(brkIp))
            {
                inputFlag = false;
                MessageBox.Show(LangManager.Instance.GetMessage(20011024));
            }
            //入力チェック
            if (!Utility.Instance.macAddressCheck(brkMac, string.Empty))
            {
                inputFlag = false;
                MessageBox.Show(LangManager.Instance.GetMessage(20011025));
            }
            //入力チェック
            if (!Utility.Instance.ipV4AddressCheck(fmIp))
            {
                inputFlag = false;
                MessageBox.Show(LangManager.Instance.GetMessage(20011026));
            }
            //入力チェック
            if (!Utility.Instance.macAddressCheck(fmMac, string.Empty))
            {
                inputFlag = false;
                MessageBox.Show(LangManager.Instance.GetMessage(20011027));
            }
            return inputFlag;
        }


        /// <summary>
        /// charデータをチェックし、数字のみを格納した文字列を返す
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <returns>出力文字列</returns>
        /// <remarks></remarks>
        public string charCheck10(string input)
        {
            // Keeps only the digits 0-9 in their original order, e.g. "a1-2b3" gives "123".
            // Returns null, not "", when the input is empty or has no digit; a null input throws
            // at ToCharArray.
            List<char> list = new List<char>();
            list.AddRange(input.ToCharArray());

            string result = null;
            string buf = null;
            char[] iFrame = new char[]{'0', '1', '2', '3', '4', '5', '6', '7', '8', '9'};

            //数値と比較
            foreach (char _ch in list)
            {
                // The inner loop scans the allowed set backwards and stops at the first hit; the
                // order of the set does not change the result.
                for (int i = iFrame.Length - 1; i >= 0; i--) {
                    //比較
                    if (_ch == iFrame[i]) {
                        buf = _ch.ToString();
                        // ToUpper has no effect on digits.
                        result += buf.ToUpper();
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// charデータをチェックし、英数UPPERのみを格納した文字列を返す
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <returns>出力文字列</returns>
        /// <remarks></remarks>
        public string charCheck16(string input)
        {
            // Keeps hex characters with letters uppercased, e.g. "0a:1B" gives "0A1B". Returns
            // null when no hex character is found, which is why macAddressCheck applies ??
            // string.Empty.
            List<char> list = new List<char>();
            list.AddRange(input.ToCharArray());

            string result = null;
            string buf = null;
            char[] iFrame = new char[]{ '0','1', '2', '3', '4', '5', '6', '7', '8', '9','a', 'b', 'c', 'd', 'e', 'f', 'A', 'B', 'C', 'D', 'E', 'F'};

            //数値・英大文字と比較
            foreach (char _ch in list) {
                for (int i = iFrame.Length - 1; i >= 0; i--) {
                    //比較
                    if (_ch == iFrame[i]) {
                        buf = _ch.ToString();
                        result += buf.ToUpper();
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// charデータをチェックし、英数LOWERのみを格納した文字列を返す
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <returns>出力文字列</returns>
        /// <remarks></remarks>
        public string charCheck16Low(string input)
        {
            // Same filter as charCheck16 but lowercases letters, e.g. "0A:1b" gives "0a1b"; null
            // when nothing matches.
            List<char> list = new List<char>();
            list.AddRange(input.ToCharArray());

            string result = null;
            string buf = null;
            char[] iFrame = new char[]{ '0','1', '2', '3', '4', '5', '6', '7', '8', '9','a', 'b', 'c', 'd', 'e', 'f', 'A', 'B', 'C', 'D', 'E', 'F'};

            //数値・英大文字と比較
            foreach (char _ch in list) {
                for (int i = iFrame.Length - 1; i >= 0; i--) {
                    //比較
                    if (_ch == iFrame[i]) {
                        buf = _ch.ToString();
                        result += buf.ToLower();
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// charデータをチェックし、数値・.のみを格納した文字列を返す
        /// </summary>
        /// <param name="input">入力文字列</param>
        /// <returns>出力文字列</returns>
        /// <remarks></remarks>
        public string charCheckIp(string input)
        {
            List<char> list = new List<char>();
            list.AddRange(input.ToCharArray());

            string result = null;
            string buf = null;
            char[] iFrame = new char[]{ '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.'};

            //数値・.と比較
            foreach (char _ch in list) {
                for (int i = iFrame.Length - 1; i >= 0; i--) {
                    //比較
                    if (_ch == iFrame[i]) {
                        buf = _ch.ToString();
                        result += buf.ToUpper();
                        break;
                    }
                }
            }
            return result;
        }
        #endregion

        #region  "ポートチェック"
        /// <summary>
        /// 使用ポートの重複チェック[同一サーバ用]
        /// </summary>
        /// <param name="pnos">ポート番号リスト</param>
        /// <returns>True : 重複有り / False : 重複無し</returns>
        /// <remarks>リスナー未使用時使用</remarks>
        public bool PortUseCheck(List<string> pnos)
        {
            //初期値 重複無しを戻す
            bool ret = false;

            foreach (string _s in pnos)
            {
                if (_s != "") 
                {
                    //指定したアドレスでリッスン
                    System.Net.IPAddress ipaddr = System.Net.IPAddress.Parse("127.0.0.1");
                    // tcp stays null if the constructor throws, which tells the code below whether
                    // there is a listener to stop.
                    TcpListener tcp = null;

                    try
                    {
                        // Int32.Parse throws on non-numeric or overflowing text; that is not
                        // caught here and reaches the caller. A number outside 0..65535 makes the
                        // constructor throw ArgumentOutOfRangeException, which is only logged, so
                        // the port counts as free. Port 0 lets the system pick a free port and
                        // never reports a conflict.
                        tcp = new TcpListener(ipaddr, Int32.Parse(_s));
                        // Start binds the port; a SocketException here means it cannot be bound on
                        // loopback.
                        tcp.Start();
                    }
                    catch (SocketException se)
                    {
                        Console.WriteLine(se.Message);
                        ret = true;
                    }
                    catch (ArgumentOutOfRangeException oe)
                    {
                        Console.WriteLine(oe.Message);
                    }

                    // After a SocketException from Start the listener object exists, so it is
                    // stopped before the loop exits. Each listener is stopped before the next port
                    // is tried, so repeated numbers in the list do not collide with each other.
                    if (tcp != null)
                    {
                        //リスナーを閉じる
                        tcp.Stop();

                        //NGならすぐ抜ける
                        if (ret) break;
                    }
                }
                
            }
            return ret;
        }
        #endregion

        #region　"特定文字列検索"
        /// <summary>
        /// Returns the first line of a UTF-8 text file containing srhString, or "" when the file is
        /// missing or no line matches. idx only switches mode: 0 requires the line to start with
        /// srhString, and any other value accepts it anywhere. E.g. with "Listen", idx 0 takes
        /// "Listen 80" but skips "#Listen 80", while idx 1 takes "#Listen 80" if it comes first.
        /// </summary>
        public string HttpdLineCheck(string filePath, string srhString, int idx)
        {
            string szStr = string.Empty;

            if (File.Exists(filePath))
            {
                StreamReader objReader = null;
                try
                {
                    objReader = new StreamReader(filePath, Encoding.UTF8);

                    // Peek returns -1 at end of file, ending the loop.
                    while (objReader.Peek() > 0)
                    {
                        string szBuf = objReader.ReadLine();

                        // IndexOf(string) compares culture-sensitively; an empty srhString gives
                        // 0, so the first line read matches.
                        int idex = szBuf.IndexOf(srhString);

                        if (idex != -1)
                        {
                            //idx = 0で完全一致
                            if (idx == 0)
                            {
                                // IndexOf reports the first occurrence, so in this mode a line
                                // matches only when srhString sits at its start.
                                if (idex == idx)
                                {
                                    szStr = szBuf;
                                    break;
                                }
                            }
                            else
                            {
                                szStr = szBuf;
                                break;                                
                            }
                        }
                    }
                }
                finally
                {
                    // The reader is closed even when reading throws; the exception still
                    // propagates to the caller.
                    if (objReader != null) objReader.Close();
                }
            }

            return szStr;
        }
        #endregion
        #endregion

        #region "待機中ディスプレイ表示"
        /// <summary>
        /// 待機中ディスプレイ表示ON、ボタンフォーカス制御 on
        /// </summary>
        public void waitingDispOn()
        {
        }

        /// <summary>
        /// 待機中ディスプレイ表示OFF
        /// </summary>
        public void waitingDispOff()
        {
        }
        #endregion
    }
}
