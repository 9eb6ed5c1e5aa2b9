using System;
using System.Collections.Generic;
using Npgsql;
using log4net;
using A9EKM_SME_XT01;

namespace FaceMdDelete
{
    class DataBaseUnit
    {
        /// <summary>
        /// 接続情報
        /// </summary>
        private string _dbIp = "127.0.0.1";
        private string _dbPort = "5432";
        private string _dbName = "MM";
        private string _dbUser = "MM_USER";
        private string _p2 = "dummy";
        private string _dbConnectTimeout = FaceMdDelete.Properties.Settings.Default.DBCONTO;
        private string _dbCommandTimeout = FaceMdDelete.Properties.Settings.Default.DBCMDTO;

        /// <summary>
        /// 実行間隔
        /// </summary>
        private int _interval = FaceMdDelete.Properties.Settings.Default.FACE_DELETE_INTERVAL_MILLS;

        // SQL接続
        private NpgsqlConnection _conn = null;

        /// <summary>
        /// DB接続初期化
        /// </summary>
        /// <param name="logger">ログ</param>
        public void init(ILog logger)
        {
            try
            {
                A9EK a9ek = new A9EK();
                a9ek.init();
                string c = "";
                string k = "";
                string signature = String.Empty;

                // 再試行(最大10回)
                for (int id = 0; id < 10; id++)
                {
                    // Stops at the first call that returns 0. After 10 non-zero returns the loop
                    // ends anyway, and mkpq gets whatever c holds at that point.
                    if (a9ek.selpq("p", 1, ref c) == 0)
                    {
                        break;
                    }
                }
                a9ek.mkpq(c, "m", 2, ref k, ref signature);
                // If anything above throws, the error is only logged and _p2 keeps its initial
                // value, so connect is still attempted.
                _p2 = k;
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// DB接続
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="logger">ログ</param>
        /// <returns>true: 成功 / false: 失敗</returns>
        public bool connect(out string message, ILog logger)
        {
            bool ret = false;
            message = "";

            string connectStr = "Server=" + _dbIp + "; Port=" + _dbPort + "; User Id=" + _dbUser + "; Password=" + _p2 + "; Database=" + _dbName + "; ";
            // These values go into the connection string unparsed; dropExecute parses
            // CommandTimeout again as an int.
            connectStr += "CommandTimeOut=" + _dbCommandTimeout + "; TimeOut=" + _dbConnectTimeout + ";";

            try
            {
                _conn = new NpgsqlConnection(connectStr);
                _conn.Open();
                ret = true;
                logger.Debug("DB Connect OK.");
            }
            catch (NpgsqlException ne)
            {
                message = ne.Message;
                ret = false;
                logger.Error(message);
            }
            catch (Exception e)
            {
                message = e.Message;
                ret = false;
                logger.Error(message);
            }

            return ret;
        }


        /// <summary>
        /// DB切断
        /// </summary>
        public void disConnect()
        {
            if (_conn != null)
            {
                _conn.Close();
                _conn = null;
            }
        }


        /// <summary>
        /// 削除実施
        /// </summary>
        /// <param name="datas">ファイルの各行</param>
        /// <param name="emsg">メッセージ</param>
        /// <param name="logger">ログ</param>
        public void dropExecute(List<string> datas, out string emsg, ILog logger)
        {
            emsg = "";
            List<string> dropList = getDropTable(datas);

            foreach (string s in dropList)
            {
                // Each table is dropped in its own transaction, so earlier commits stay in place
                // when a later drop fails.
                using (NpgsqlTransaction trn = _conn.BeginTransaction())
                {
                    NpgsqlCommand cmd = _conn.CreateCommand();
                    cmd.CommandText = convertCommand(s);
                    // int.Parse throws FormatException when the setting is not numeric. This sits
                    // outside the try, so the exception leaves the method.
                    int n = int.Parse(_dbCommandTimeout);
                    cmd.CommandTimeout = n;

                    try
                    {
                        logger.Debug("DROP TABLE(" + s + ")");
                        cmd.ExecuteNonQuery();
                        trn.Commit();
                        logger.Debug("DROP TABLE(" + s + ") [Commit]");
                    }
                    catch (NpgsqlException ex)
                    {
                        logger.Error("DROP TABLE(" + s + ") [Error] " + ex.Message);
                        cmd.Dispose();
                        trn.Rollback();
                        // The first failure stops the whole run, and the tables after it in the
                        // list are not attempted.
                        return;
                    }

                    cmd.Dispose();
                }
            }
        }


        /// <summary>
        /// 文字列からDROP対象テーブル名を抜き取る
        /// </summary>
        /// <param name="datas">ファイルの各行</param>
        /// <returns>テーブル名一覧</returns>
        private List<string> getDropTable(List<string> datas)
        {
            List<string> retList = new List<string>();

            // Example: from the line "DROP TABLE face_md_data_related_info_20;" the text is taken
            // from the prefix up to the ';', giving "face_md_data_related_info_20".
            string start = "face_md_data_related_info_";
            string end = ";";

            foreach (string s in datas)
            {
                // 先頭部分
                int si = s.IndexOf(start);

                if (si >= 0)
                {
                    // 末尾部分
                    int ei = s.IndexOf(end, si);
                    if (ei < 0)
                    {
                        ei = s.Length;
                    }

                    // table名
                    string table = s.Substring(si, (ei - si));
                    table = table.Trim();
                    // The name is pasted directly into SQL text, so only letters, digits and '_'
                    // are accepted. Anything else drops the whole line.
                    if (isValidTableName(table))
                    {
                        retList.Add(table);
                    }
                }
            }

            return retList;
        }


        /// <summary>
        /// テーブル名が英数字とアンダースコアのみで構成されているか
        /// </summary>
        /// <param name="table">テーブル名</param>
        /// <returns>true: 有効 / false: 無効</returns>
        private bool isValidTableName(string table)
        {
            if (string.IsNullOrEmpty(table))
            {
                return false;
            }

            foreach (char ch in table)
            {
                bool ok = (ch >= 'a' && ch <= 'z') || (ch >= 'A' && ch <= 'Z') || (ch >= '0' && ch <= '9') || ch == '_';
                if (!ok)
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// セッティングからSQL文字列取得
        /// </summary>
        /// <param name="data">テーブル名</param>
        /// <returns>SQL文字列</returns>
        private string convertCommand(string data)
        {
            // Every '$' in the CMD_DROP setting is replaced with the table name.
            return FaceMdDelete.Properties.Settings.Default.CMD_DROP.Replace("$", data);
        }
    }
}
