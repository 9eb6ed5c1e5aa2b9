/*
 * Drops every table whose name starts with face_md_data_related_info_ in the MM database. It opens
 * its own connection and lists table names from pg_stat_user_tables in two queries, the non-low
 * tables and then the _low_ tables. It gathers them into one list and drops each table, then
 * closes the connection. Success returns true with emsg cleared. Any failure returns false with a
 * message in emsg and a log line.
 */
using System;
using Npgsql;
using System.Windows;
using System.Collections.Generic;

namespace ASF900UtilityTool.Utility
{
    class DbFaceMdData
    {
        // 顔認証顔特徴(face_md_data_related_info)
        private const string DB_MDDBID_SQL = "SELECT mddb_id FROM face_md_data_related_info ";
        private const string DB_SELDETID_EQU = " WHERE detect_id = ";
        private const string DB_SELMDDBID_LT  = " WHERE mddb_id < ";
        private const string DB_SELMDDBID_GT = " OR mddb_id > ";

        /// <summary>
        /// The NOT LIKE part keeps the _low tables out of this list, since DB_FACELOW_INDEX_SQL
        /// collects them and a table must not be dropped twice. In LIKE, "_" matches any single
        /// character.
        /// </summary>
        private const string DB_FACE_INDEX_SQL = "select relname as tablename, n_live_tup as cnt from pg_stat_user_tables where relname like 'face_md_data_related_info_%' and relname not like 'face_md_data_related_info_low%' order by relname;";
        private const string DB_FACELOW_INDEX_SQL = "select relname as tablename, n_live_tup as cnt from pg_stat_user_tables where relname like 'face_md_data_related_info_low_%' order by relname;";
        private const string DB_DROP_TABLE_SQL = "drop table ";

        private static DbFaceMdData instance;
        public static DbFaceMdData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbFaceMdData();
                }
                return instance;
            }
        }

        public bool DeleteDb(ref string emsg)
        {
            bool ret = false;

            // ログ出力
            logWrite(" -face_md_data_related_info All Delete start");

            NpgsqlConnection conn = null;
            // Connects to the local MM database.
            if (DbConnect.Instance.ConnectPostgre("MM", ref conn))
            {
                try
                {
                    // face_md_data_related_info indexを取得
                    NpgsqlCommand cmd = new NpgsqlCommand(DB_FACE_INDEX_SQL, conn);
                    // Only column 0, the table name, is used. The live-row count is ignored.
                    NpgsqlDataReader dr = cmd.ExecuteReader();
                    List<string> tableNames = new List<string>();
                    while (dr.Read())
                    {
                        string tableName = dr.GetString(0);
                        tableNames.Add(tableName);
                    }
                    // Each reader is closed before the next command runs on the same connection,
                    // because the connection runs one command at a time.
                    dr.Close();
                    // ログ出力
                    logWrite(" -face_md_data_related_info_xxxx Get success");

                    // face_md_data_related_info_low indexを取得
                    cmd = new NpgsqlCommand(DB_FACELOW_INDEX_SQL, conn);
                    // Appends the _low tables after the regular ones, so those are dropped last.
                    dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        string tableName = dr.GetString(0);
                        tableNames.Add(tableName);
                    }
                    dr.Close();
                    // ログ出力
                    logWrite(" -face_md_data_related_info_low_xxxx Get success");

                    string sql = DB_DROP_TABLE_SQL;
                    foreach(string tableName in tableNames)
                    {
                        // Each name is double-quoted as an identifier with inner quotes doubled,
                        // e.g. drop table "face_md_data_related_info_01". If one DROP fails,
                        // earlier drops remain done and later ones are not attempted.
                        NpgsqlCommand cmd2 = new NpgsqlCommand(sql + "\"" + tableName.Replace("\"", "\"\"") + "\"", conn);
                        cmd2.ExecuteNonQuery();
                    }
                    // When no table matches, the loop does nothing and the result is still true.
                    ret = true;
                    emsg = string.Empty;

                    // ログ出力
                    logWrite(" -face_md_data_related_info All Delete success");
                }
                catch (Exception e)
                {
                    emsg = "Failed: Delete face_md_data_related_info " + e.Message;
                    // ログ出力
                    logWrite(" -face_md_data_related_info All Delete failed: " + e.Message);
                }
                finally
                {
                    // The connection is closed whether the drops succeeded or not.
                    DbConnect.Instance.ClosePostgre(conn);
                }
            }
            else
            {
                emsg = "Failed: Connect face_md_data_related_info";
                // ログ出力
                logWrite(" -face_md_data_related_info Delete failed: connect");
            }
            return ret;
        }
        private void logWrite(string msg)
        {
            LogWrite.Instance.LogWriteData(msg);
        }
    }
}
