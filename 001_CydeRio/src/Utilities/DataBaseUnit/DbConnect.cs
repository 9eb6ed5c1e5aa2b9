/*
 * Opens PostgreSQL connections through Npgsql to one of three databases, OMM, MM or BRK, on a
 * server address given by the caller. Each ConnectPostgre call stores that address in the shared
 * strServerIpAddress field and builds a connection string from fixed fragments. The string also
 * takes a password value read from MainWindow and timeout values from the application settings. It
 * then creates and opens the connection and hands it back through the ref parameter. The overload
 * with shortTime false falls back to the plain one, and with true it also adds a connection
 * timeout. ClosePostgre closes a connection obtained this way.
 */
using System;
using Npgsql;

namespace CydeRio.Utilities.DataBaseUnit
{
    class DbConnect
    {
        private static DbConnect instance;
        /// <summary>
        /// Instance state shared by every caller of Instance; each connect call overwrites it, so
        /// it only reflects the most recent dbIpa.
        /// </summary>
        private String strServerIpAddress = "127.0.0.1";

        //  接続開始時文字列
        private const String DB_CONNECT_SERVER = "Server=";

        //  ローカル時識別子
        private const String DB_LOCAL_SERVER = "127.0.0.1";

        //  接続開始時文字列
        private const String DB_CONNECT_PORT = "Port=";

        //  ローカル時識別子
        private const String DB_LOCAL_PORT = "5432";

        //  接続開始時文字列
        private const String BRK_CONNECT_SQL1 = "User Id=BRK_USER;Password=";
        /// <summary>
        /// Each SQL1 fragment ends in Password= and each SQL2 in CommandTimeOut=, so the password
        /// value and the command timeout setting are appended straight after them. getConnectSql3
        /// joins this BRK pair with a semicolon.
        /// </summary>
        private const String BRK_CONNECT_SQL2 = "Database=BRK;CommandTimeOut=";

        //  Database Connect
        private const String MM_CONNECT_SQL1 = "User Id=MM_USER;Password=";
        /// <summary>
        /// MM pair, joined by getConnectSql1.
        /// </summary>
        private const String MM_CONNECT_SQL2 = "Database=MM;CommandTimeOut=";

        private const String OMM_CONNECT_SQL1 = "User Id=OMM_USER;Password=";
        /// <summary>
        /// OMM pair, joined by getConnectSql2.
        /// </summary>
        private const String OMM_CONNECT_SQL2 = "Database=OMM;CommandTimeOut=";

        /// <summary>
        /// Appended only by the shortTime overload, followed by the DBCONTO setting, to limit how
        /// long opening the connection may take.
        /// </summary>
        private const String CONNECT_TIMEOUT_SQL = "TimeOut=";

        public static DbConnect Instance
        {
            get
            {
                // Created on first access and reused for every later call.
                if (instance == null)
                {
                    instance = new DbConnect();
                }
                return instance;
            }
        }

        /*------------------------------------------------------------------------------------*/
        /*
        * 機能概要       :   postgreSQLへの接続を行う。
        * 
        * モジュール名機能概要:
        * ConnectPostgre 　引数無し
        * ConnectPostgre 　引数付き（接続タイムアウト）
        * ClosePostgre   　引数無し
        * getConnectSql1 　引数無し
        * getConnectSql2 　引数無し
        * getConnectSql3 　引数無し
        * 
        */
        /*------------------------------------------------------------------------------------*/
        /*======================================================================================*/
        //'
        //' 機　能　：　postgreSQLへの接続
        //' 引　数　：　dbIpa：ＤＢサーバのＩＰ
        //'            dbname：ＤＢ名
        //'            conn:PostgreSQLへの接続インスタンス
        //' 戻り値　：　接続成功ならtrue
        //'
        //'============================================================
        public Boolean ConnectPostgre(String dbIpa, String dbname, ref NpgsqlConnection conn)
        {
            // Stays false for an unrecognised dbname or when opening throws. The port is written
            // as a fixed 5432 in the string built below.
            Boolean status = false;
            //
            strServerIpAddress = dbIpa;
            //
            string connect_string = DB_CONNECT_SERVER + strServerIpAddress + ";Port=" + "5432" + ";";
            //
            if (dbname == "OMM")
            {
                // OMM uses getConnectSql2. The helper numbers do not follow the order of these
                // branches.
                connect_string = connect_string + getConnectSql2()
                    + CydeRio.Properties.Settings.Default.DBCMDTO + ";";
            }
            else if (dbname == "MM")
            {
                // For MM the finished string reads Server= plus dbIpa, then ;Port=5432;User
                // Id=MM_USER;Password= plus MainWindow.p2, then ;Database=MM;CommandTimeOut= plus
                // the DBCMDTO setting and a closing semicolon.
                connect_string = connect_string + getConnectSql1()
                    + CydeRio.Properties.Settings.Default.DBCMDTO + ";";
            }
            else if (dbname == "BRK")
            {
                // BRK uses getConnectSql3, which takes its Password= value from MainWindow.p1.
                connect_string = connect_string + getConnectSql3()
                    + CydeRio.Properties.Settings.Default.DBCMDTO + ";";
            }
            else
            {
                // Names are compared exactly, so a different letter case or null ends up here. In
                // that case false is returned before conn is assigned, and the caller's conn is
                // left as it was.
                return status;
            }
            //
            try
            {
                // If Open throws after this, conn already refers to this new, unopened connection
                // while the method returns false.
                conn = new NpgsqlConnection(connect_string);
                conn.Open();
                status = true;
            }
            catch (Exception ex)
            {          
                // The exception stops here and is not rethrown, so callers learn of a failure only
                // from the false result.
                var dbg = "-- ConnectPostgre: " + connect_string + ex.Message;
            }
            //
            return status;
            //
        } //  End of Function ConnectPostgre

        /*======================================================================================*/
        //'
        //' 機　能　：　postgreSQLへの接続
        //' 引　数　：　dbIpa：ＤＢサーバのＩＰ
        //'   　      dbname：ＤＢ名
        //'            conn:PostgreSQLへの接続インスタンス
        //'       　  shortTime：短時間用 true のときコネクションタイムアウトを使う
        //' 戻り値　：　接続成功ならtrue
        //'
        //'============================================================
        public Boolean ConnectPostgre(String dbIpa, String dbname, ref NpgsqlConnection conn, Boolean shortTime)
        {
            Boolean status = false;
            //
            if (shortTime == false)
            {
                // Without shortTime the string has no TimeOut= part, so Npgsql's default connect
                // timeout applies.
                return ConnectPostgre(dbIpa, dbname, ref conn);
            }

            strServerIpAddress = dbIpa;
            // 接続文字列作成
            string connect_string = DB_CONNECT_SERVER + strServerIpAddress + ";Port=" + "5432" + ";";
            if (dbname == "OMM")
            {
                // Same as the plain overload plus the connection timeout, so the string ends with
                // CommandTimeOut= and DBCMDTO, a semicolon, TimeOut= and DBCONTO, and a final
                // semicolon.
                connect_string = connect_string + getConnectSql2()
                    + CydeRio.Properties.Settings.Default.DBCMDTO + ";"
                    + CONNECT_TIMEOUT_SQL + CydeRio.Properties.Settings.Default.DBCONTO + ";";
            }
            else if (dbname == "MM")
            {
                connect_string = connect_string + getConnectSql1()
                    + CydeRio.Properties.Settings.Default.DBCMDTO + ";"
                    + CONNECT_TIMEOUT_SQL + CydeRio.Properties.Settings.Default.DBCONTO + ";";
            }
            else if (dbname == "BRK")
            {
                connect_string = connect_string + getConnectSql3()
                    + CydeRio.Properties.Settings.Default.DBCMDTO + ";"
                    + CONNECT_TIMEOUT_SQL + CydeRio.Properties.Settings.Default.DBCONTO + ";";
            }
            else
            {
                return status;
            }
            //
            try
            {
                conn = new NpgsqlConnection(connect_string);
                conn.Open();
                status = true;
            }
            catch (Exception ex)
            {          
                var dbg = "-- ConnectPostgre: " + connect_string + ex.Message;
            }
            //
            return status;
            //
        } //  End of Function ConnectPostgreShortTime
     
        
        /*======================================================================================*/

        //'
        //' 機　能　：　postgreSQLの切断
        //' 引　数　：　conn：postgreSQLへの接続インスタンス
        //' 戻り値　；　常にfalse
        //'

        public Boolean ClosePostgre(NpgsqlConnection conn)
        {
            // Always false, so the result never tells whether Close worked.
            Boolean status = false;
            try
            {
                // A null conn throws here, and that exception is absorbed by the catch like any
                // other.
                conn.Close();
            }
            catch (Exception ex)
            {
                var dbg = "-- ClosePostgre: " + ex.Message;
            }
            return status;

        }

        /*--------------------------------------------------------------------------*/

       
        /*
         * 機　能　：　MMのユーザネームとパスワードの取得
         * 引　数　：　ユーザ名は"MM_USER",パスワードは設定値とする
         */

        private String getConnectSql1()
        {
            // The value of MainWindow.p2 sits between Password= and the Database=MM fragment.
            return MM_CONNECT_SQL1 + MainWindow.p2 + ";" + MM_CONNECT_SQL2;
        }

        /*
        * 機　能　：　OMMのユーザ名とパスワードの取得
        * 引　数　：　ユーザ名は、"OMM_USER",パスワードは設定値とする
        */

        private String getConnectSql2()
        {
            return OMM_CONNECT_SQL1 + MainWindow.p3 + ";" + OMM_CONNECT_SQL2;
        }

        /// <summary>
        /// Builds the BRK user and database part in the same shape as the MM and OMM helpers.
        /// </summary>
        private String getConnectSql3()
        {
            return BRK_CONNECT_SQL1 + MainWindow.p1 + ";" + BRK_CONNECT_SQL2;
        }


    }
}
