using Npgsql;
using System.Windows;
using System.ServiceProcess;
using ASF900UtilityTool.Utility;

namespace ASF900UtilityTool.Utility
{
    class DbConnect
    {
        /// <summary>
        /// Replaced on every call to the four-argument ConnectPostgre.
        /// </summary>
        private string strServerIpAddress = "127.0.0.1";

        private const string DB_CONNECT_SERVER = "Server=";     //データベース接続文字列
        private const string DB_LOCAL_SERVER = "127.0.0.1";     //データベース接続文字列
        private const string DB_CONNECT_PORT = "Port=";         //データベース接続文字列
        private const string DB_LOCAL_PORT = "5432";            //データベース接続文字列
        private const string BRK_CONNECT_SQL1 = "User Id=BRK_USER;Password="; //データベース接続文字列
        private const string BRK_CONNECT_SQL2 = ";Database=BRK;CommandTimeOut=";
        private const string MM_CONNECT_SQL1 = "User Id=MM_USER;Password="; //データベース接続文字列
        private const string MM_CONNECT_SQL2 = ";Database=MM;CommandTimeOut=";
        private const string OMM_CONNECT_SQL1 = "User Id=OMM_USER;Password="; //データベース接続文字列
        private const string OMM_CONNECT_SQL2 = ";Database=OMM;CommandTimeOut=";

        private static DbConnect instance;
        public static DbConnect Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbConnect();
                }
                return instance;
            }
        }
        /// <summary>
        /// データベースとの接続を開始する。
        /// </summary>
        /// <param name="conn">[out]《NpgsqlConnection》</param>
        /// <returns>true:成功／false:失敗</returns>
        public bool ConnectPostgre(string ipa, string dbname, ref NpgsqlConnection conn)
        {
            // The connect timeout comes from the DBCONTO setting.
            return ConnectPostgre(ipa, dbname, Properties.Settings.Default.DBCONTO, ref conn);
        }
        
        public bool ConnectPostgre(string ipa, string dbname, string tout, ref NpgsqlConnection conn)
        {
            bool result = false;
            string pswd = string.Empty;

            strServerIpAddress = ipa;

            // The port is fixed at 5432 for any host. The database-specific user, Database name
            // and timeouts are appended after this prefix.
            string sqlString = DB_CONNECT_SERVER + strServerIpAddress + ";" + DB_CONNECT_PORT + DB_LOCAL_PORT + ";";
            // The name must match exactly, including letter case. Each recognised name selects its
            // own user-id prefix, MainWindow field and Database suffix.
            if (dbname == "OMM")
            {
                pswd = MainWindow.p3;
                sqlString = sqlString + OMM_CONNECT_SQL1 + pswd + OMM_CONNECT_SQL2 + Properties.Settings.Default.DBCMDTO + 
                    ";TimeOut=" + tout + ";";
            }
            else if (dbname == "MM")
            {
                pswd = MainWindow.p2;
                sqlString = sqlString + MM_CONNECT_SQL1 + pswd + MM_CONNECT_SQL2 + Properties.Settings.Default.DBCMDTO + 
                    ";TimeOut=" + tout + ";";
            }
            else if (dbname == "BRK")
            {
                pswd = MainWindow.p1;
                sqlString = sqlString + BRK_CONNECT_SQL1 + pswd + BRK_CONNECT_SQL2 + Properties.Settings.Default.DBCMDTO + 
                    ";TimeOut=" + tout + ";";
            }
            else
            {
                // An unknown name returns false without opening anything and leaves conn as it
                // was.
                return result;
            }

            try
            {
                // conn is assigned before Open. If Open throws, the error is swallowed, false is
                // returned, and conn holds a connection that is not open.
                conn = new NpgsqlConnection(sqlString);
                conn.Open();
                result = true;

            }
            catch
            {
            }

            return result;
        }
        public bool ConnectPostgre(string dbname, ref NpgsqlConnection conn)
        {
            // The local host is used for the named database.
            return ConnectPostgre(DB_LOCAL_SERVER, dbname, ref conn);
        }

        public bool ClosePostgre(NpgsqlConnection conn)
        {
            bool result = false;
            try
            {
                // Exceptions from Close, including the one a null conn causes, are swallowed.
                conn.Close();
            }
            catch
            {
            }
            return result;
        }
    }
}
