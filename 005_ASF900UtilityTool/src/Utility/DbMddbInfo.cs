/*
 * Reads config_file_path and mddb_path from mddb_info and updates its to_data_id_mem column. Both
 * readers use a connection the caller opened and return the open reader through dr, leaving
 * reading and closing to the caller. ConfigFilePathGetV3 restricts rows to the MDDB_KIND setting,
 * while ConfigFilePathGet returns every row. UpdateTopmemID opens and closes its own MM
 * connection. Each step writes start, success or failure lines through LogWrite.
 */
using Npgsql;
using System;
using System.Windows;
using System.ServiceProcess;

namespace ASF900UtilityTool.Utility
{
    class DbMddbInfo
    {
        // MDDB共用情報テーブル(mddb_info)
        private const string DB_CONFIGFILE_SQL = "SELECT config_file_path,mddb_path FROM mddb_info;";
        private const string DB_CONFIGFILE_V3_SQL = "SELECT config_file_path,mddb_path FROM mddb_info where mddb_kind=";
        private const string DB_TOPIDMEMUP_SQL = "UPDATE mddb_info SET to_data_id_mem =";

        private static DbMddbInfo instance;
        public static DbMddbInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbMddbInfo();
                }
                return instance;
            }
        }
        /// <summary>
        /// MDDB共用情報テーブル(mddb_info)情報取得
        /// </summary>
        /// <param name="conn">接続情報</param>
        /// <returns></returns>
        public bool ConfigFilePathGetV3(NpgsqlConnection conn, ref NpgsqlDataReader dr)
        {
            bool ret = false;
            // The kind from settings is compared as a quoted string literal, with single quotes
            // doubled by SqlEscape.
            string strSql = "SELECT config_file_path,mddb_path FROM mddb_info where mddb_kind='" + SqlEscape(ASF900UtilityTool.Properties.Settings.Default.MDDB_KIND) + "'";
            // ログ出力
            logWrite(" -config_file_path Get Start(V3)");
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn);
                dr = cmd.ExecuteReader();
                // ログ出力
                logWrite(" -config_file_path Get success(V3)");
                // True means the query started. The reader may hold no rows when no mddb_info row
                // has this kind.
                ret = true;
            }
            catch (Exception e)
            {
                // The failure log includes the SQL text, so the kind that was tried can be seen.
                logWrite(" -config_file_path Get failed(V3): " + strSql + " ... " + e.Message);
            }
            return ret;
        }
        public bool ConfigFilePathGet(NpgsqlConnection conn, ref NpgsqlDataReader dr)
        {
            bool ret = false;
            // ログ出力
            logWrite(" -config_file_path Get Start");
            try
            {
                NpgsqlCommand cmd = new NpgsqlCommand(DB_CONFIGFILE_SQL, conn);
                dr = cmd.ExecuteReader();
                // ログ出力
                logWrite(" -config_file_path Get success");
                ret = true;
            }
            catch (Exception e)
            {
                // On failure dr is left as passed and the result is false.
                logWrite(" -config_file_path Get failed: " + DB_CONFIGFILE_SQL + " ... " + e.Message);
            }
            return ret;
        }

        /// <summary>
        /// 参照データ管理情報テーブル(mddb_info)情報更新
        /// </summary>
        /// <param name="cfgname">参照データ管理情報のconfig_file_path</param>
        /// <param name="topmemid">参照データ管理情報のto_data_id_mem_id</param>
        public void UpdateTopmemID(string cfgname,string topmemid)
        {
            // ログ出力
            logWrite(" -Update 'Top Memory ID' Start");
            NpgsqlConnection conn = null;
            // The method returns nothing. If the connection cannot be opened, only the start line
            // is logged and the caller gets no sign of it.
            if (DbConnect.Instance.ConnectPostgre("MM", ref conn))
            {
                try
                {
                    // For example, cfgname a.cfg and topmemid 100 give UPDATE mddb_info SET
                    // to_data_id_mem ='100' where config_file_path= 'a.cfg'; The value is sent as
                    // text, and every row with that path is updated.
                    string strSql = DB_TOPIDMEMUP_SQL + "'" + SqlEscape(topmemid) + "' where config_file_path= '" + SqlEscape(cfgname) + "'" + ";";
                    NpgsqlCommand cmd = new NpgsqlCommand(strSql, conn);
                    // result is the number of rows changed. Zero is not treated as a failure, and
                    // the success line is logged anyway.
                    int result = cmd.ExecuteNonQuery();
                    Console.WriteLine("It was changed {0} lines in table camera_info", result);
                    // ログ出力
                    logWrite(" -Update 'Top Memory ID' Success: " + topmemid);
                }
                catch (Exception e)
                {
                    logWrite(" -Update 'Top Memory ID' failed: " + e.Message);
                }
                finally
                {
                    // The connection is closed on both success and failure.
                    DbConnect.Instance.ClosePostgre(conn);
                }
            }
        }
        private void logWrite(string msg)
        {
            LogWrite.Instance.LogWriteData(msg);
        }

        /// <summary>
        /// Doubles single quotes for use inside a SQL literal. A null becomes an empty string.
        /// </summary>
        private string SqlEscape(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
    }
}
