/*
 * Opens and closes PostgreSQL connections through Npgsql, using one shared instance for the whole
 * process. A caller passes a host and one of four database keys. ConnectPostgre maps the key to a
 * user name, a password read from MainWindow and a database name. It builds a connection string on
 * port 5432 with a command timeout and a connect timeout, and returns the opened connection
 * through the ref parameter. Failure shows only as a false result, and the caller closes the
 * connection with ClosePostgre.
 */
using ASF900VersionUp.Properties;
using Npgsql;
using System;
using System.Windows;

namespace ASF900VersionUp.Utilities.DataBaseUnit
{
    class DbConnect
    {
        /// <summary>PostgreDBインスタンス </summary>
        private static DbConnect instance = null;

        // PostgreDB

        /// <summary>IPアドレス定数 </summary>
        private const string DB_CONNECT_SERVER = "Server=";
        /// <summary>ローカルアクセス アドレス定数 </summary>
        private const string DB_LOCAL_SERVER = "127.0.0.1";
        /// <summary>ポート番号定数 </summary>
        private const string DB_CONNECT_PORT = "Port=";
        /// <summary>ローカルアクセス ポート番号定数 </summary>
        private const string DB_LOCAL_PORT = "5432";
        /// <summary>ユーザーID・パスワード文字列定数 </summary>
        private const string EXT_CONNECT_SQL1 = "User Id=postgres;Password=";
        /// <summary>ユーザーID・パスワード文字列定数 </summary>
        private const string BRK_CONNECT_SQL1 = "User Id=BRK_USER;Password=";
        /// <summary>ユーザーID・パスワード文字列定数 </summary>
        private const string BRK_CONNECT_SQL2 = ";Database=BRK;CommandTimeOut=";
        /// <summary>ユーザーID・パスワード文字列定数 </summary>
        private const string MM_CONNECT_SQL1 = "User Id=MM_USER;Password=";
        /// <summary>ユーザーID・パスワード文字列定数 </summary>
        private const string MM_CONNECT_SQL2 = ";Database=MM;CommandTimeOut=";
        /// <summary>ユーザーID・パスワード文字列定数 </summary>
        private const string OMM_CONNECT_SQL1 = "User Id=OMM_USER;Password=";
        /// <summary>ユーザーID・パスワード文字列定数 </summary>
        private const string OMM_CONNECT_SQL2 = ";Database=OMM;CommandTimeOut=";

        /// <summary>
        /// Every ConnectPostgre call overwrites this field with its host, even when the database
        /// key is later rejected, so it holds the last host tried.
        /// </summary>
        private string strServerIpAddress = "127.0.0.1";

        /// <summary>
        /// PostgreDBインスタンス
        /// </summary>
        /// <returns></returns>
        public static DbConnect Instance
        {
            get
            {
                // The instance is created on first access and reused afterwards, so every caller
                // shares the host field above.
                if (instance == null)
                {
                    instance = new DbConnect();
                }

                return instance;
            }
        }


        /// <summary>
        /// PostgreSQL接続処理
        /// </summary>
        /// <param name="ipa">IPアドレス</param>
        /// <param name="conn">DB接続</param>
        /// <returns>接続結果</returns>
        public bool ConnectPostgre(string ipa, string dbname, ref NpgsqlConnection conn)
        {
            // Takes the connect timeout from the DBCONTO application setting and passes it on as
            // the TimeOut value.
            return ConnectPostgre(ipa, dbname, Settings.Default.DBCONTO, ref conn);
        }


        /// <summary>
        /// PostgreSQL接続処理
        /// </summary>
        /// <param name="ipa">IPアドレス</param>
        /// <param name="conn">DB接続</param>
        /// <returns>接続結果</returns>
        public bool ConnectPostgre(string ipa, string dbname, string tout, ref NpgsqlConnection conn)
        {
            bool connectPostgreFlag = false;
            string dbpass = string.Empty;

            strServerIpAddress = ipa;
            // For example, host "h" and key "MM" end up as Server=h;Port=5432;User
            // Id=MM_USER;Password=…;Database=MM;CommandTimeOut=<DBCMDTO>;TimeOut=<tout>; and the
            // port is the fixed constant whatever host is given.
            string aStrConn = DB_CONNECT_SERVER + strServerIpAddress + ";" + DB_CONNECT_PORT + DB_LOCAL_PORT + ";";

            if (dbname == "OMM")
            {
                dbpass = MainWindow.p3;
                aStrConn = aStrConn + OMM_CONNECT_SQL1 + dbpass + OMM_CONNECT_SQL2 + Settings.Default.DBCMDTO + ";TimeOut=" + tout + ";";

            }
            else if (dbname == "MM")
            {
                dbpass = MainWindow.p2;
                aStrConn = aStrConn + MM_CONNECT_SQL1 + dbpass + MM_CONNECT_SQL2 + Settings.Default.DBCMDTO + ";TimeOut=" + tout + ";";
            }
            else if (dbname == "BRK")
            {
                dbpass = MainWindow.p1;
                aStrConn = aStrConn + BRK_CONNECT_SQL1 + dbpass + BRK_CONNECT_SQL2 + Settings.Default.DBCMDTO + ";TimeOut=" + tout + ";";
            }
            else if (dbname == "BRK_EXT")
            {
                dbpass = MainWindow.p;
                // BRK_EXT logs into the same BRK database as BRK, but as the postgres user and
                // with a different password field.
                aStrConn = aStrConn + EXT_CONNECT_SQL1 + dbpass + BRK_CONNECT_SQL2 + Settings.Default.DBCMDTO + ";TimeOut=" + tout + ";";
            }
            else
            {
                // Any other key, including null or a different letter case (the comparison is
                // exact), returns false before a connection object exists, so conn keeps the value
                // it came in with.
                return connectPostgreFlag;
            }

            try
            {
                // If Open throws, conn already refers to the new but unopened connection and the
                // exception is swallowed, so callers must go by the return value, not by whether
                // conn is null.
                conn = new NpgsqlConnection(aStrConn);
                conn.Open();
                connectPostgreFlag = true;

            }
            catch (Exception)
            {
            }

            return connectPostgreFlag;
        }


        /// <summary>
        /// PostgreSQL接続処理
        /// </summary>
        /// <param name="dbIpa">IPアドレス</param>
        /// <param name="conn">DB接続</param>
        /// <returns>接続結果</returns>
        public bool ConnectPostgre(string dbIpa, string dbname, ref NpgsqlConnection conn, bool shortTime)
        {
            // The shortTime argument is not read; this overload takes the default-timeout path.
            return ConnectPostgre(dbIpa, dbname, ref conn);
        }


        /// <summary>
        /// PostgreSQL接続クローズ処理
        /// </summary>
        /// <param name="conn">DB接続</param>
        /// <returns>常にfalse</returns>
        public bool ClosePostgre(NpgsqlConnection conn)
        {
            bool closePostgreFlag = false;

            try
            {
                // Any exception from Close is swallowed, including the NullReferenceException for
                // a null conn, so callers cannot tell whether the close worked.
                conn.Close();

            }
            catch (Exception)
            {
            }

            return closePostgreFlag;
        }
    }
}
