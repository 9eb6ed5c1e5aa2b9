/*
 * Finds the top image directory for a deletion mode by querying a parameter table in the local
 * PostgreSQL database through Npgsql. Before connecting, GetImagePathFromDB reads a stored string
 * from the registry through selpq and sq. It extends that string with mkpq into the database
 * password and writes the result into OMM_INFO[2], the shared slot that both connection builders
 * read. Each failure is reported as false and leaves the out path at the thumbnail default.
 */
using System;
using System.Linq;
using System.Text;
using Npgsql;
using log4net;
using Microsoft.Win32;

namespace asf900ImgGC
{
    class GetImageDir
    {
        /// <summary>
        /// These keys are substituted as %1% and %2% into the IMGPATH_GET_SQL setting; the second
        /// key picks the camera or alarm_history entry.
        /// </summary>
        private const string KEY1_IMAGE_PATH = "img_save_path";
        private const string KEY2_THUMBNAIL = "camera";
        private const string KEY2_ALARM_HISTORY = "alarm_history";

        /// <summary>
        /// These have the same values as GetConfigData's mode constants; GetImagePath's switch uses
        /// the literals 1 and 2 instead.
        /// </summary>
        private const int DELETE_THUMBNAIL = 1;
        private const int DELETE_ALARMHISTORY = 2;

        public const int A9EK_RESULT_OK = 0;
        public const int A9EK_RESULT_NG = 1;
        public const int A9EK_OPTION_V1 = 1;
        public const int A9EK_OPTION_V2 = 2;

        /// <summary>
        /// Holds the database name, user and password, in that order, as GetThumbnailDir's
        /// connection string shows. Index 2 is overwritten through ref by mkpq before
        /// GetImagePathFromDB connects.
        /// </summary>
        private static string[] OMM_INFO = { "OMM", "OMM_USER", "dummy" };
        private static string m_ServerIp = "127.0.0.1";
        private static int m_ServerPort = 5432;

        /// <summary>
        /// Row indices into kk: each mode reads the pair of rows at the index and at index + 1.
        /// Half of A9EK_KK_LENGTH, which is 16, is the column bound in mkpq1.
        /// </summary>
        private static int A9EK_KK_LENGTH = 32;
        private static int A9EK_KKT = 0;
        private static int A9EK_KKP = 2;
        private static int A9EK_KKB = 4;
        private static int A9EK_KKM = 6;
        private static int A9EK_KKO = 8;
        private static int A9EK_KKK = 10;
        private static int A9EK_KKKK = 12;

        /* key table placeholder: 16 rows x 16 columns, supplied by the deployment */
        private static int[,] kk = new int[16, 16];

        /// <summary>
        /// Maps mode 1 to the camera key and mode 2 to the alarm_history key, then defers to
        /// GetImagePathFromDB. The returned bool is the only sign of whether imgPath came from the
        /// database.
        /// </summary>
        public static bool GetImagePath(int mode, out string imgPath, ILog logger)
        {
            bool ret = false;
            string msg = "";
            string key1 = KEY1_IMAGE_PATH;
            string key2 = KEY2_THUMBNAIL;

            switch (mode)
            {
                case 1:
                    key2 = KEY2_THUMBNAIL;
                    break;
                case 2:
                    key2 = KEY2_ALARM_HISTORY;
                    break;
                // Any other mode logs LOGMSG0004 with "--" in the first slot and the mode in the
                // second. It then returns false with the thumbnail default, so the out parameter
                // is still assigned.
                default:
                    imgPath = "C:\\ASF900\\img\\thumbnail";
                    msg = Properties.Resources.LOGMSG0004.Replace("%1%", "--");
                    msg = msg.Replace("%2%", mode.ToString());
                    logger.Error(msg);
                    return ret;
            }

            ret = GetImagePathFromDB(key1, key2, out imgPath, logger);

            return ret;
        }

        private static bool GetImagePathFromDB(string key1, string key2, out string imgPath, ILog logger)
        {
            bool ret = false;
            string msg = "";
            string err = "";
            // The default is set first so that every return, including the early password
            // failures, hands back a path. Only a row from the query replaces it.
            imgPath = "C:\\ASF900\\img\\thumbnail";

            // select OMM_PASSWORD
            string en2_q = String.Empty;
            // "p" is none of b, m or o, so selpq reads the registry value named pq, with no number
            // suffix.
            if (selpq("p", A9EK_OPTION_V2, ref en2_q) != A9EK_RESULT_OK)
            {
                msg = Properties.Resources.LOGMSG1001;
                logger.Error(msg);
                return ret;
            }

            // make (de)crypted OMM_PASSWORD
            string d_q = String.Empty;
            // Option V2 with mode o sends the registry string to func1 with row 8 and length 3.
            // The password stored into OMM_INFO[2] is therefore that string followed by three
            // characters built from kk rows 8 and 9.
            if (mkpq(en2_q, "o", A9EK_OPTION_V2, ref OMM_INFO[2], ref d_q) != A9EK_RESULT_OK)
            {
                msg = Properties.Resources.LOGMSG1001;
                logger.Error(msg);
                return ret;
            }
            NpgsqlConnection connection = new NpgsqlConnection(Properties.Settings.Default.OMM_CONNECT_SQL
                                        .Replace("%1%", m_ServerIp)
                                        .Replace("%2%", m_ServerPort.ToString())
                                        .Replace("%3%", OMM_INFO[1])
                                        .Replace("%4%", OMM_INFO[2])
                                        .Replace("%5%", OMM_INFO[0])
                                        .Replace("%6%", Properties.Settings.Default.DBCONTO)
                                        .Replace("%7%", Properties.Settings.Default.DBCMDTO));

            try
            {
                msg = Properties.Resources.LOGMSG1002;
                msg = msg.Replace("%1%", Properties.Settings.Default.DBCONTO);
                msg = msg.Replace("%2%", Properties.Settings.Default.DBCMDTO);
                logger.Debug(msg);
                connection.Open();

                // The key texts are inserted into the SQL template as they are; they come only
                // from the constants above, via GetImagePath.
                string sql = @Properties.Settings.Default.IMGPATH_GET_SQL.Replace("%1%", key1);
                sql = sql.Replace("%2%", key2);
                msg = Properties.Resources.LOGMSG1003;
                msg = msg.Replace("%1%", sql);
                logger.Debug(msg);

                NpgsqlDataReader reader = new NpgsqlCommand(sql, connection).ExecuteReader();
                // Only the first column of the first row is used. An empty result leaves ret false
                // and imgPath at the default, with no error logged.
                if (reader.Read())
                {
                    imgPath = reader.GetString(0);
                    msg = Properties.Resources.LOGMSG1004;
                    msg = msg.Replace("%1%", imgPath);
                    logger.Debug(msg);
                    ret = true;
                }
            }
            catch (NpgsqlException nex)
            {
                // For Npgsql failures only the stack trace is logged, because err starts empty;
                // other exceptions log both message and trace. Both cases return false with the
                // default path.
                err = err + "\r\n" + nex.StackTrace;
                msg = Properties.Resources.LOGMSG1007;
                msg = msg.Replace("%1%", err);
                logger.Error(msg);
            }
            catch (Exception ex)
            {
                err = ex.Message + "\r\n";
                err = err + ex.StackTrace.ToString();
                msg = Properties.Resources.LOGMSG1008;
                msg = msg.Replace("%1%", err);
                logger.Error(msg);
            }
            finally
            {
                connection.Close();
            }

            return ret;
        }

        /// <summary>
        /// Returns the camera image path through a connection string with a fixed host, port and
        /// database and whatever password OMM_INFO[2] currently holds. The result therefore depends
        /// on whether GetImagePathFromDB has already replaced that slot. Failures and empty results
        /// both return the thumbnail default, and the error text is kept only locally.
        /// </summary>
        public static string GetThumbnailDir()
        {
            string errMsg = "";
            string imgPath = "C:\\ASF900\\img\\thumbnail";

            NpgsqlConnection connection = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=" + OMM_INFO[1] + ";" +
                                                               "Password=" + OMM_INFO[2] + ";" + "Database=" + OMM_INFO[0] + ";");
            try
            {
                connection.Open();

                string sql = @"SELECT value FROM parameter_info WHERE key1='img_save_path' and key2='camera'";

                NpgsqlDataReader reader = new NpgsqlCommand(sql, connection).ExecuteReader();
                if (reader.Read())
                {
                    imgPath = reader.GetString(0);
                }

            }
            catch (NpgsqlException nex)
            {
                errMsg = errMsg + "\r\n" + nex.StackTrace;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message + "\r\n";
                errMsg = errMsg + ex.StackTrace.ToString();
            }
            finally
            {
                connection.Close();
            }

            return imgPath;
        }
        /// <summary>
        /// V2 goes to mkpq2; V1 and every other value go to mkpq1.
        /// </summary>
        private static int mkpq(String code, String mode, int opt, ref string q, ref string p)
        {
            int rc = -1;

            if (opt == A9EK_OPTION_V1)
            {
                rc = mkpq1(code, mode, opt, ref q, ref p);
            }
            else if (opt == A9EK_OPTION_V2)
            {
                rc = mkpq2(code, mode, opt, ref q, ref p);
            }
            else
            {
                rc = mkpq1(code, mode, opt, ref q, ref p);
            }

            return rc;
        }
        /*
        * option: 1
        */
        private static int mkpq1(string code, string mode, int opt, ref string q, ref string p)
        {
            // Builds q from kk alone, ignoring code: mode o uses rows 8 and 9, m rows 6 and 7, b
            // rows 4 and 5, and anything else rows 2 and 3. Each column yields one character whose
            // high nibble is the first row's low nibble and whose low nibble is the second row's,
            // so entries 4 and 1 give 0x41. A zero in either row ends the string early; the
            // maximum is 16 characters.
            int rc = -1;
            int idx = 0;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            try
            {
                switch (mode)
                {
                    case "o":
                        idx = A9EK_KKO;
                        for (int i = 0; i < (A9EK_KK_LENGTH / 2); i++)
                        {
                            Int32 c = kk[idx, i];            /* command kk number */
                            Int32 c1 = kk[idx + 1, i];        /* command kk number */
                            if ((c == 0) || (c1 == 0))
                                break;
                            c = (c & 0x0f) << 4;
                            c1 &= 0x0f;
                            Int32 c2 = c + c1;
                            sb.Append(Convert.ToChar(c2));
                        }
                        q = sb.ToString();
                        break;
                    case "m":
                        idx = A9EK_KKM;
                        for (int i = 0; i < (A9EK_KK_LENGTH / 2); i++)
                        {
                            Int32 d = kk[idx, i];            /* mac kk number */
                            Int32 d1 = kk[idx + 1, i];        /* mac kk number */
                            if ((d == 0) || (d1 == 0))
                                break;
                            d = (d & 0x0f) << 4;
                            d1 &= 0x0f;
                            Int32 d2 = d + d1;
                            sb.Append(Convert.ToChar(d2));
                        }
                        q = sb.ToString();
                        break; ;
                    case "b":
                        idx = A9EK_KKB;
                        for (int i = 0; i < (A9EK_KK_LENGTH / 2); i++)
                        {
                            Int32 b = kk[idx, i];            /* BDK kk number */
                            Int32 b1 = kk[idx + 1, i];        /* BDK kk number */
                            if ((b == 0) || (b1 == 0))
                                break;
                            b = (b & 0x0f) << 4;
                            b1 &= 0x0f;
                            Int32 b2 = b + b1;
                            sb.Append(Convert.ToChar(b2));
                        }
                        q = sb.ToString();
                        break;
                    default:
                        idx = A9EK_KKP;
                        for (int i = 0; i < (A9EK_KK_LENGTH / 2); i++)
                        {
                            Int32 p1 = kk[idx, i];            /* PW kk number */
                            Int32 p2 = kk[idx + 1, i];        /* PW kk number */
                            if ((p1 == 0) || (p2 == 0))
                                break;
                            p1 = (p1 & 0x0f) << 4;
                            p2 &= 0x0f;
                            Int32 p3 = p1 + p2;
                            sb.Append(Convert.ToChar(p3));
                        }
                        q = sb.ToString();
                        break;
                }
                rc = A9EK_RESULT_OK;
            }
            catch (Exception)
            {
            }

            return rc;
        }

        /*
         * option: 2
         */
        private static int mkpq2(string code, string mode, int opt, ref string q, ref string p)
        {
            // Only b, m and o reach func1, taking 3, 2 and 3 characters from row pairs 4, 6 and 8,
            // and only they can return success. p and any other mode copy code into q unchanged
            // and return -1.
            int rc = -1;
            int ll = 0;
            int j = 0;

            switch (mode)
            {
                case "b":       // BDADM passeord
                    ll = 3;
                    j = A9EK_KKB;
                    rc = func1(code, j, ll, ref q);
                    break;
                case "m":       // (MAC Address)
                    ll = 2;
                    j = A9EK_KKM;
                    rc = func1(code, j, ll, ref q);
                    break;
                case "o":       // OMM password
                    ll = 3;
                    j = A9EK_KKO;
                    rc = func1(code, j, ll, ref q);
                    break;
                case "p":
                default:        // PSR PassWord
                    q = code;
                    break;
            }

            return rc;
        }
        /*
       * mkpq2 calls func1
       */
        private static int func1(string code, int j, int ll, ref string jq)
        {
            // Unlike mkpq1 there is no stop on zero: exactly ll characters are built with the same
            // nibble rule and appended to code. For example, code "abc" with ll 3 gives a
            // six-character jq.
            int rc = -1;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            try
            {
                for (int i = 0; i < ll; i++)
                {
                    Int32 n = kk[j, i];            /* bdadm-pw kk number */
                    Int32 n1 = kk[j + 1, i];        /* bdadm-pw kk number */
                    Int32 nn = (n & 0x0f) << 4;
                    n1 &= 0x0f;
                    Int32 nn1 = nn + n1;
                    sb.Append(Convert.ToChar(nn1));
                }
                jq = code + sb.ToString();
                rc = A9EK_RESULT_OK;
            }

            catch (Exception)
            {
            }

            return rc;
        }
        private static int selpq(string m, int o, ref String q)
        {
            // Turns the mode into a registry value name: b gives pq1, m gives pq2, o gives pq3,
            // and any other mode gives plain pq.
            String dt = "pq";
            int n = 0;

            if (m == "b")
            {     // BDADM
                n = 1;
            }
            else if (m == "m")
            {     // MAC Address
                n = 2;
            }
            else if (m == "o")
            {     // OMM Password
                n = 3;
            }

            if (n != 0)
            {
                dt = dt + Convert.ToString(n);
            }

            return sq(dt, ref q);
        }

        private static int sq(string dt, ref string q)
        {
            int rc = -1;
            string strFromWindows = "";/* 返却値の受け取り */
            try
            {
                // Opens the subkey under HKEY_LOCAL_MACHINE's 32-bit view path, read-only. Success
                // needs only the key to exist: if the value is missing, GetValue returns null,
                // which is stored in q along with a success code.
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"Software\WOW6432Node\Lorvolin\ASF950");
                if (regKey != null)
                {
                    strFromWindows = (string)regKey.GetValue(dt);
                    q = strFromWindows;
                    rc = A9EK_RESULT_OK;
                }

            }
            catch (Exception e)
            {
                // Registry errors are printed to the console only, and rc stays at -1.
                Console.WriteLine(e.Message);
            }

            return rc;

        }
    }
}
