/*
 * Checks the face index tables in the MM PostgreSQL database and, depending on the result, updates
 * one row of parameter_info in the OMM database. Main first fills the static strings p2 and p3
 * through pppGet, and ConnectPostgre reads them, so no connection may be made before that. Main
 * then opens MM, lets dataTableInfoGet compare the high and low index tables, and closes the
 * connection. Only when that check returns false does it open OMM and run mddbSearchDisable. Each
 * step logs a resource message, and errors are logged rather than thrown.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Npgsql;
using A9EKM_SME_XT01;

namespace ASF950Monitoring
{
    class Program
    {
        // データベースにアクセスするための固定文字等の定義
        private const string DB_CONNECT_SERVER = "Server=";       // データベースがあるサーバーを指定
        private const string DB_LOCAL_SERVER = "127.0.0.1";       // データベースがあるサーバーを指定
        private const string DB_CONNECT_PORT = "Port=";           // データベースに接続するためのポートを指定
        private const string DB_LOCAL_PORT = "5432";              // データベースに接続するためのポート番号
        /// <summary>
        /// ConnectPostgre appends p2 for MM, or p3 for OMM, right after "Password=", then a ";" and
        /// the matching second part.
        /// </summary>
        private const string MM_CONNECT_SQL1 = "User Id=MM_USER;Password=";
        private const string MM_CONNECT_SQL2 = "Database=MM;CommandTimeOut=";
        private const string OMM_CONNECT_SQL1 = "User Id=OMM_USER;Password=";
        private const string OMM_CONNECT_SQL2 = "Database=OMM;CommandTimeOut=";
        private const string CONNECT_TIMEOUT_SQL = "TimeOut=";

        // インデックステーブル情報を取得するための読込み文の定義
        private const string DB_FACE_INDEX_SQL = "select relname as tablename, n_live_tup as cnt from pg_stat_user_tables where relname like 'face_md_data_related_info_%' and relname not like 'face_md_data_related_info_low%' order by relname;";
        /// <summary>
        /// The high query above excludes these low names, so each table lands in only one of the
        /// two lists. Both queries sort by relname, which sets the order in which entries are added
        /// to the dictionaries.
        /// </summary>
        private const string DB_FACELOW_INDEX_SQL = "select relname as tablename, n_live_tup as cnt from pg_stat_user_tables where relname like 'face_md_data_related_info_low_%' order by relname;";

        // 各データベース名とテーブル名を指定
        private static string MddbName = "MM";
        private static string parameterDbName = "OMM";
        private static string mddbTable = "face_md_data_relaterd_info";
        private static string parameterTable = "parameter_info";
        /// <summary>
        /// pppGet fills these and ConnectPostgre reads them. They stay empty if pppGet fails, but
        /// Main returns before any connection in that case.
        /// </summary>
        private static string p2 = "";
        private static string p3 = "";

        //mddb_lock切替え用
        private static string KEY1_MSM_SEARCH = "msm_search";
        /// <summary>
        /// This key pair selects the parameter_info row that mddbSearchDisable sets to '0'.
        /// </summary>
        private static string KEY2_MDDB_ENABLE = "mddb_enable";

        // ロガーを取得する
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        // ----------------------------------------------------
        // Main処理 Stat
        // ----------------------------------------------------
        static void Main()
        {
            logger.Debug(Properties.Resources.LOGMSG0001);

            // pppGet must succeed first because both connection strings need p2 and p3.
            if ( !pppGet())
            {
                //ppp取得エラー
                logger.Debug(Properties.Resources.LOGMSG0004);
                return;
            }

            // True means dataTableInfoGet reported a mismatch or an error, and only false leads to
            // the OMM update.
            bool chk_ng_flg = false;

            NpgsqlConnection conn = null;
            // If the open fails, the queries in dataTableInfoGet throw, and that method catches
            // this and reports true, so the OMM update is skipped.
            ConnectPostgre("",MddbName, ref conn);

            if ( dataTableInfoGet(conn))
            {
                logger.Info(Properties.Resources.LOGMSG0002);
                chk_ng_flg = true;
            }
            else
            {
                //正常
                logger.Info(Properties.Resources.LOGMSG0003);
                chk_ng_flg = false;
            }
            if (conn != null)
            {
                conn.Close();
            }

            if ( !chk_ng_flg)
            {
                // The same variable is reused: ConnectPostgre replaces the closed MM connection
                // with a new one for OMM.
                ConnectPostgre("",parameterDbName, ref conn);
                mddbSearchDisable(conn);
                if (conn != null)
                {
                    conn.Close();
                }
            }

            logger.Debug(Properties.Resources.LOGMSG0004);
        }
        // ----------------------------------------------------
        // Main処理 END
        // ----------------------------------------------------

        private static Boolean pppGet()
        {
            Boolean rtn_bool = false;
            string ppp = string.Empty;
            string item = string.Empty;

            // init is called before selpq, and the value selpq writes into ppp is passed to both
            // mkpq calls. Each later call runs only if the previous one returned 0, and any
            // non-zero result logs LOGMSG1001 and leaves the result false.
            A9EK obj_pppgetA9EK = new A9EK();
            //ppp鍵
            obj_pppgetA9EK.init();
            if (obj_pppgetA9EK.selpq("p", 1, ref ppp) != 0)
            {
                logger.Error(Properties.Resources.LOGMSG1001);
            }
            // p配下の2行目（m）取得
            else if (obj_pppgetA9EK.mkpq(ppp, "m", 2, ref p2, ref item) != 0)
            {
                logger.Error(Properties.Resources.LOGMSG1001);
            }
            // p配下の2行目（o）取得
            else if (obj_pppgetA9EK.mkpq(ppp, "o", 2, ref p3, ref item) != 0)
            {
                logger.Error(Properties.Resources.LOGMSG1001);
            }
            else
            {
                rtn_bool = true;
            }

            return rtn_bool;
        }

        // ----------------------------------------------------
        // DB接続 START
        // dbName:接続DB名 conn:npqsql接続情報
        // ----------------------------------------------------
        private static Boolean ConnectPostgre(string dbIpa,string dbname, ref NpgsqlConnection conn)
        {
            Boolean open_flg = false;
            string dbMaster = DB_CONNECT_SERVER + DB_LOCAL_SERVER + ";" + DB_CONNECT_PORT + DB_LOCAL_PORT + ";" ;

            if (dbname == "OMM")
            {
                dbMaster += OMM_CONNECT_SQL1 + p3 + ";" + OMM_CONNECT_SQL2 + ASF950Monitoring.Properties.Settings.Default.DBCMDTO + ";";
            }
            else if(dbname == "MM")
            {
                dbMaster += MM_CONNECT_SQL1 + p2 + ";" + MM_CONNECT_SQL2 + ASF950Monitoring.Properties.Settings.Default.DBCMDTO + ";";
            }
            else
            {
                return open_flg;
            }

            // Errors from construction or Open are swallowed and give false. If only Open threw,
            // conn still refers to the unopened connection.
            try
            {
                // DBコネクトオープン
                conn = new NpgsqlConnection(dbMaster);
                conn.Open();
                open_flg = true;
            }
            catch (Exception)
            {
            }

            return open_flg;
        }

        /// <summary>
        /// Returns the text after the last underscore, e.g. "face_md_data_related_info_low_abc"
        /// gives "abc". A name with no underscore, a trailing underscore or a null name gives "",
        /// and callers skip empty keys.
        /// </summary>
        private static string getDateFromTableName(string tblName)
        {
            string retDate = "";

            try
            {
                string[] splitStr = tblName.Split('_');
                if (splitStr.Length > 1)
                {
                    retDate = splitStr[splitStr.Length - 1];
                }
            }
            catch ( Exception)
            {
            }
            return retDate;
        }

        // 顔個別データを取得
        private static Boolean dataTableInfoGet(NpgsqlConnection conn)
        {
            // Returns true for a mismatch or any error, and false when the tables agree or no high
            // table exists. Each dictionary maps the name suffix to n_live_tup, the statistics row
            // estimate. A repeated suffix makes Add throw, which the catch turns into true.
            Boolean retb = false;
            string strLogMsg = "";

            try
            {
                //高精度顔インデックス情報
                NpgsqlDataReader drmm = new NpgsqlCommand(DB_FACE_INDEX_SQL, conn).ExecuteReader();
                Dictionary<string, long> faceInfo = new Dictionary<string, long>();

                while (drmm.Read())
                {
                    //テーブル作成日付取得
                    string date = getDateFromTableName(drmm.GetString(0));
                    long cnt = drmm.GetInt64(1);

                    if (date != "")
                    {
                        faceInfo.Add(date, cnt);
                    }
                }
                drmm.Close();

                //low精度顔インデックス情報
                drmm = new NpgsqlCommand(DB_FACELOW_INDEX_SQL, conn).ExecuteReader();
                Dictionary<string, long> faceInfoLow = new Dictionary<string, long>();

                while (drmm.Read())
                {
                    //テーブル作成日付取得
                    string date = getDateFromTableName(drmm.GetString(0));
                    long cnt = drmm.GetInt64(1);

                    if (date != "")
                    {
                        faceInfoLow.Add(date, cnt);
                    }
                }
                drmm.Close();

                strLogMsg = Properties.Resources.LOGMSG0005;
                strLogMsg = strLogMsg.Replace("%1%", faceInfo.Count.ToString());
                logger.Debug(strLogMsg);

                strLogMsg = Properties.Resources.LOGMSG0006;
                strLogMsg = strLogMsg.Replace("%1%", faceInfoLow.Count.ToString());
                logger.Debug(strLogMsg);

                // No high tables counts as normal regardless of how many low tables exist, e.g.
                // high 0, low 2 gives false. High 3 with low 2 gives true, and high 2 with low 3
                // falls to the last branch and also gives true.
                if (faceInfo.Count == 0 )
                {
                    //情報なし
                    retb = false;
                    logger.Debug(Properties.Resources.LOGMSG0009);
                }
                else if(faceInfo.Count > faceInfoLow.Count)
                {
                    retb = true;
                    logger.Debug(Properties.Resources.LOGMSG0010);
                }
                else if (faceInfo.Count == faceInfoLow.Count)
                {
                    //コンバートされた最新のテーブルを調査する
                    logger.Debug(Properties.Resources.LOGMSG0012);
                    // Both dictionaries are non-empty here, since the counts are equal and the
                    // high count is not zero. Last() takes each dictionary's last entry in
                    // enumeration order, and only the row counts are compared, not the suffixes:
                    // e.g. 500 and 500 gives false, while 500 and 480 gives true.
                    var h = faceInfo.Last();
                    long hconvcnt = h.Value;

                    var l = faceInfoLow.Last();
                    long lconvcnt = l.Value;

                    strLogMsg = Properties.Resources.LOGMSG0007;
                    strLogMsg = strLogMsg.Replace("%1%", h.Key);
                    strLogMsg = strLogMsg.Replace("%2%", h.Value.ToString());
                    logger.Debug(strLogMsg);
                    strLogMsg = Properties.Resources.LOGMSG0008;
                    strLogMsg = strLogMsg.Replace("%1%", l.Key);
                    strLogMsg = strLogMsg.Replace("%2%", l.Value.ToString());
                    logger.Debug(strLogMsg);

                    if (hconvcnt == lconvcnt)
                    {
                        //正常
                        retb = false;
                        logger.Debug(Properties.Resources.LOGMSG0013);
                    }
                    else
                    {
                        //異常
                        retb = true;
                        logger.Debug(Properties.Resources.LOGMSG0014);
                    }
                }
                else
                {
                    //定義数がhigh < low = 異常
                    retb = true;
                    logger.Debug(Properties.Resources.LOGMSG0011);
                }
            }
            catch (Exception e)
            {
                // Any exception, including one caused by a connection that did not open, is
                // treated as a mismatch, so Main skips the update.
                retb = true;
                strLogMsg = Properties.Resources.LOGMSG1002;
                strLogMsg = strLogMsg.Replace("%1%", e.Message);
                logger.Error(strLogMsg);
            }

            return retb;
        }

        private static void mddbSearchDisable(NpgsqlConnection conn)
        {
            string strParamSql;

            // Sets value to '0' for the msm_search / mddb_enable row. The number of affected rows
            // is not read, so a missing row goes unnoticed.
            strParamSql = "UPDATE parameter_info SET value='0'"
                          + ", update_datetime='now()'"
                          + " WHERE key1='" + KEY1_MSM_SEARCH + "'"
                          + " AND key2='" + KEY2_MDDB_ENABLE + "'";

            // Failures are logged with LOGMSG1002 and not rethrown, so Main still reaches its
            // closing log.
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(strParamSql, conn);
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                string strMessage = Properties.Resources.LOGMSG1002;
                strMessage = strMessage.Replace("%1%", ex.Message);
                logger.Error(strMessage);
            }
        }
    }
}
