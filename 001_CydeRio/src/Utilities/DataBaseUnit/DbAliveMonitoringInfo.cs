/*
 * Reads and writes rows of the alive_monitoring_info table in PostgreSQL through Npgsql, each row
 * holding a node's IP address, port, node type, node numbers and server state, with delete_flg
 * marking rows as logically deleted. The two read methods run on a connection the caller supplies
 * and hand back an open reader or a matching ID. The insert, update, delete and port-wide update
 * methods each build their own connection string from the given broker host plus
 * getOmmConnectSql3, open it, run literal SQL and close it in finally. Text values are spliced in
 * after escapeSql doubles single quotes, and timestamps are UTC strings from DtimeConvert. Write
 * failures are shown to the user in an error MessageBox and reported as false.
 */
#region Using Directives
using System;
using System.Net.NetworkInformation;
using Npgsql;
using TokenAuth;
using CydeRio.Utilities.CommonUnit;
using System.Data;
using System.Windows;
#endregion

namespace CydeRio.Utilities.DataBaseUnit
{
    /// <summary>
    /// Server情報(動死活監視情報)データベース更新クラス
    /// </summary>
    class DbAliveMonitoringInfo
    {

        #region Private Member Variables

        /// <summary>
        /// Created on the first read of Instance and reused for every later call.
        /// </summary>
        private static DbAliveMonitoringInfo instance;

        #endregion

        #region Constant Variables
        /// <summary>
        /// The host is placed right after this prefix and followed by ";" before the port, user and
        /// database pieces are appended.
        /// </summary>
        private const string OMM_CONNECT_SQL1 = "Server=";
        private const string OMM_LOCAL_SERVER = "127.0.0.1";
        /// <summary>
        /// Prefix for the OMM login; getOmmConnectSql2 completes it with MainWindow.p3 and the OMM
        /// database clause.
        /// </summary>
        private const string OMM_CONNECT_SQL21 = "Port=5432;User Id=OMM_USER;Password=";
        private const string OMM_CONNECT_SQL22 = "Database=OMM;";
        /// <summary>
        /// Prefix for the BRK login; getOmmConnectSql3 completes it with MainWindow.p1 and the BRK
        /// database clause.
        /// </summary>
        private const string OMM_CONNECT_SQL31 = "Port=5432;User Id=BRK_USER;Password=";
        private const string OMM_CONNECT_SQL32 = "Database=BRK;";

        #endregion

        #region Properties
        /// <summary>
        /// Singletonインスタンスを呼び出す用（インスタンス生成時は、このクラスのコンストラクタではなくColdStart()から行う！！
        /// </summary>
        public static DbAliveMonitoringInfo Instance
        {
            get
            {
                // The first access creates the object; every later access returns that same
                // object.
                if (instance == null)
                {
                    instance = new DbAliveMonitoringInfo();
                }
                return instance;
            }
        }

        #endregion






        /// <summary>
        ///  Server情報(動死活監視情報)取得共通
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="sql"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        private bool aliveMonitoringInfoGetCmn(NpgsqlConnection conn, string sql, ref NpgsqlDataReader dr)
        {
            bool result = false;
            try
            {
                // On success dr is left open on conn, so the caller must read it and close it
                // before running another command on the same connection, because Npgsql allows
                // only one open reader per connection.
                NpgsqlCommand cmd = new NpgsqlCommand(sql, conn);
                dr = cmd.ExecuteReader();
                result = true;
            }
            catch (Exception ex)
            {
                // Errors are only written to the console; dr keeps whatever it held before, and
                // false is returned.
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        ///  Server情報(動死活監視情報)取得（全件のデータを返す）
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool aliveMonitoringInfoGet(NpgsqlConnection conn,  ref NpgsqlDataReader dr)
        {
            bool result = false;
            // Only live rows (delete_flg=0) are returned, lowest node_type first. The column order
            // fixes the reader's ordinals: 0 is the ID, 1 the IP address and 6 server_state.
            string sqlGet = "SELECT alive_monitoring_info_id, ip_address, port, node_type, node_no, node_br_no, server_state "
                    + "FROM alive_monitoring_info "
                    + "WHERE delete_flg=0 ORDER BY node_type ASC;";
            if (aliveMonitoringInfoGetCmn(conn, sqlGet, ref dr))
            {
                result = true;
            }
            return result;
        }
        /// <summary>
        ///  Server情報(動死活監視情報)ID取得（指定IPアドレス・ノード種別のIDを返す）
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="ipa"></param>
        /// <param name="type"></param>
        /// <param name="aid"></param>
        /// <returns></returns>
        public bool serverIdGet(NpgsqlConnection conn, string ipa, short type,  ref long aid)
        {
            bool result = false;
            NpgsqlDataReader dr = null;
            aid = -1;      //初期化しておく

            try
            {
                // Reads every live row and compares addresses in C# with ipV4AddressSameCheck
                // instead of in the WHERE clause, so the match is decided by that helper and not
                // by exact text equality.
                NpgsqlCommand cmd = new NpgsqlCommand("SELECT alive_monitoring_info_id, ip_address, node_type FROM alive_monitoring_info WHERE delete_flg=0", conn);
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // These casts need ip_address to arrive as text and node_type as smallint; any
                    // other column type throws InvalidCastException, which is caught below.
                    string ipbuf = ((string)dr[1]);
                    short typebuf = ((short)dr[2]);
                    if (Utility.Instance.ipV4AddressSameCheck(ipbuf, ipa) && type == typebuf)
                    {
                        // There is no break, so when several rows match, the last one read wins;
                        // with no ORDER BY, that depends on the order the server returns the rows
                        // in.
                        aid = ((long)dr[0]);
                    }
                }
                dr.Close();
                // -1 stands for "not found", so result is true only when at least one row matched.
                if(aid != -1)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                // The error only goes to the console; aid keeps any ID read before the failure,
                // even though false is returned.
                Console.WriteLine(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Server情報(動死活監視情報)登録
        /// </summary>
        /// <param name="brkIp"></param>
        /// <param name="aliveid"></param>
        /// <param name="ipa"></param>
        /// <param name="port"></param>
        /// <param name="type"></param>
        /// <param name="no"></param>
        /// <param name="brno"></param>
        /// <param name="redun"></param>
        /// <returns></returns>
        public bool aliveMonitoringInfoSet(string brkIp, ref long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        {
            bool result = false;
            aliveid = -1;      //初期化しておく

            //------ DB更新 -----------
            //接続文字列取得
            string strDBConn = OMM_CONNECT_SQL1;
            // For example, brkIp "hostA" gives "Server=hostA;" followed by the text from
            // getOmmConnectSql3.
            strDBConn = strDBConn + brkIp + ";" + getOmmConnectSql3();

            DateTime now = DateTime.Now;
            // One UTC string fills last_communication_datetime, create_datetime and
            // update_datetime, so all three start out equal.
            string newtime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
            //INSERT SQL
            string sql = string.Empty;
            sql = "INSERT INTO alive_monitoring_info (ip_address, port, node_type, node_no, node_br_no, server_state, unavailable_flg, last_communication_datetime, delete_flg, create_user, create_datetime, update_user, update_datetime) ";
            sql = sql + "VALUES( '" + escapeSql(ipa) + "', '" + escapeSql(port) + "', ";
            // type, no, brno and redun are shorts written unquoted; redun goes into server_state,
            // while unavailable_flg and, two lines down, delete_flg both start at 0.
            sql = sql + type + ", " + no + ", " + brno + ", " + redun + ", " + string.Format("{0}", 0) + ", ";
            sql = sql + "'" + newtime + "', ";
            sql = sql + string.Format("{0}", 0) + ", ";
            sql = sql + "'system', '" + newtime + "', ";
            sql = sql + "'system', '" + newtime + "') ";
            sql = sql + ";";
            //SELECT SQL
            string selSql = "SELECT alive_monitoring_info_id FROM alive_monitoring_info WHERE ip_address='" + escapeSql(ipa) + "' AND node_type=" + type.ToString() + " AND delete_flg = 0 ORDER BY alive_monitoring_info_id ASC;";

            // Each call opens its own connection to the broker host rather than reusing one from
            // the caller.
            NpgsqlConnection DBConn = new NpgsqlConnection(strDBConn);
            try
            {
                DBConn.Open();

                NpgsqlCommand command = new NpgsqlCommand(sql, DBConn);
                command.ExecuteNonQuery();
                NpgsqlCommand selCommand = new NpgsqlCommand(selSql, DBConn);
                NpgsqlDataReader dr = selCommand.ExecuteReader();
                while(dr.Read())
                {
                    // Overwritten for each row read; if no row comes back, aliveid stays -1 while
                    // result still becomes true.
                    aliveid = dr.GetInt64(0);
                }
                dr.Close();
                result = true;
            }
            catch (Exception e)
            {
                // Failures raise a modal error box built from resource strings, and the method
                // then returns false.
                MessageBox.Show(Properties.Resources.dmsg0202 + Environment.NewLine + e.Message, Properties.Resources.dmsg0040, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // Runs even when Open failed; closing a connection that never opened is allowed by
                // NpgsqlConnection.
                DBConn.Close();
            }
            return result;
        }

        /// <summary>
        /// Server情報(動死活監視情報)更新（Main)
        /// </summary>
        /// <param name="brkIp"></param>
        /// <param name="aliveid"></param>
        /// <param name="ipa"></param>
        /// <param name="port"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool aliveMonitoringInfoUpdate(string brkIp, long aliveid, string ipa, string port, short type)
        {
            // Only node type 0 is handled, written with node_no 1 and with branch number and
            // server state 0; any other type runs no SQL and returns false.
            if(type == 0)
            {
                return aliveMonitoringInfoUpdate(brkIp, aliveid, ipa, port, type, 1, 0, 0);
            }
            return false;
        }
        /// <summary>
        /// Server情報(動死活監視情報)更新（Sub)
        /// </summary>
        /// <param name="brkIp"></param>
        /// <param name="aliveid"></param>
        /// <param name="ipa"></param>
        /// <param name="port"></param>
        /// <param name="type"></param>
        /// <param name="no"></param>
        /// <returns></returns>
        public bool aliveMonitoringInfoUpdate(string brkIp, long aliveid, string ipa, string port, short type, short no)
        {
            // Passes 0 for both the branch number and the server state.
            return aliveMonitoringInfoUpdate(brkIp, aliveid, ipa, port, type, no, 0, 0);
        }
        /// <summary>
        /// Server情報(動死活監視情報)更新
        /// </summary>
        /// <param name="brkIp"></param>
        /// <param name="aliveid"></param>
        /// <param name="ipa"></param>
        /// <param name="port"></param>
        /// <param name="type"></param>
        /// <param name="no"></param>
        /// <param name="brno"></param>
        /// <param name="redun"></param>
        /// <returns></returns>
        public bool aliveMonitoringInfoUpdate(string brkIp, long aliveid, string ipa, string port, short type, short no, short brno, short redun)
        {
            bool result = false;

            //------ DB更新 -----------
            //接続文字列取得
            string strDBConn = OMM_CONNECT_SQL1;
            strDBConn = strDBConn + brkIp + ";" + getOmmConnectSql3();

            DateTime now = DateTime.Now;
            string newtime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
            //UPDATESQL
            string sql = string.Empty;
            // Overwrites every listed column, node_type included, so a row can be moved to another
            // type; update_user is left as it was.
            sql = "UPDATE  alive_monitoring_info SET ip_address = '" + escapeSql(ipa) + "', port = '" + escapeSql(port) + "', node_type = " + type + ", node_no = " + no + ", node_br_no = " + brno + ", server_state = " + redun + ", update_datetime = '" + newtime + "' ";
            // The row is matched by ID alone, so a logically deleted row is changed as well.
            sql = sql + "WHERE alive_monitoring_info_id=" + aliveid;
            sql = sql + ";";

            NpgsqlConnection DBConn = new NpgsqlConnection(strDBConn);
            try
            {
                DBConn.Open();

                NpgsqlCommand command = new NpgsqlCommand(sql, DBConn);
                // true only means the statement ran; zero affected rows still returns true.
                int nRow = command.ExecuteNonQuery();
                result = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(Properties.Resources.dmsg0202 + Environment.NewLine + e.Message, Properties.Resources.dmsg0040, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                DBConn.Close();
            }
            return result;
        }
        /// <summary>
        /// Server情報(動死活監視情報)削除（ID指定）
        /// </summary>
        /// <param name="brkIp"></param>
        /// <param name="aliveid"></param>
        /// <returns></returns>
        public bool aliveMonitoringInfoDelete(string brkIp, long aliveid)
        {
            bool result = false;

            //------ DB更新 -----------
            //接続文字列取得
            string strDBConn = OMM_CONNECT_SQL1;
            strDBConn = strDBConn + brkIp + ";" + getOmmConnectSql3();

            DateTime now = DateTime.Now;
            string newtime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
            //UPDATESQL
            string sql = string.Empty;
            // Logical delete: delete_flg=1 hides the row from every query here that filters on
            // delete_flg=0, while the row itself stays in the table.
            sql = "UPDATE  alive_monitoring_info SET delete_flg = 1, update_datetime = '" + newtime + "' ";
            sql = sql + "WHERE alive_monitoring_info_id=" + aliveid;
            sql = sql + ";";
            
            NpgsqlConnection DBConn = new NpgsqlConnection(strDBConn);
            try
            {
                DBConn.Open();

                NpgsqlCommand command = new NpgsqlCommand(sql, DBConn);
                int nRow = command.ExecuteNonQuery();
                result = true;
            }
            catch (Exception e)
            {
                // Uses message resource dmsg0204 where the other write methods use dmsg0202.
                MessageBox.Show(Properties.Resources.dmsg0204 + Environment.NewLine + e.Message, Properties.Resources.dmsg0040, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                DBConn.Close();
            }
            return result;
        }

        /// <summary>
        /// Server情報(動死活監視情報)Port番号一括更新
        /// </summary>
        /// <param name="brkIp"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        public bool aliveMonitoringInfoSslUpdate(string brkIp, string port)
        {
            bool result = false;

            //------ DB更新 -----------
            //接続文字列取得
            string strDBConn = OMM_CONNECT_SQL1;
            strDBConn = strDBConn + brkIp + ";" + getOmmConnectSql3();

            DateTime now = DateTime.Now;
            string newtime = DtimeConvert.Instance.ConvertLocalToUtcDatetime(now);
            //UPDATESQL
            string sql = string.Empty;
            // Writes the same port to every live row in one statement; logically deleted rows keep
            // their old port.
            sql = "UPDATE  alive_monitoring_info SET port = '" + escapeSql(port) + "', update_datetime = '" + newtime + "' ";
            sql = sql + "WHERE delete_flg=0;";

            NpgsqlConnection DBConn = new NpgsqlConnection(strDBConn);
            try
            {
                DBConn.Open();

                NpgsqlCommand command = new NpgsqlCommand(sql, DBConn);
                command.ExecuteNonQuery();
                result = true;
            }
            catch (Exception e)
            {
                MessageBox.Show(Properties.Resources.dmsg0202 + Environment.NewLine + e.Message, Properties.Resources.dmsg0040, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                DBConn.Close();
            }
            return result;
        }

        /// <summary>
        /// Builds the OMM part of the connection string from OMM_CONNECT_SQL21 and MainWindow.p3.
        /// </summary>
        private string getOmmConnectSql2()
        {
            return OMM_CONNECT_SQL21 + MainWindow.p3 + ";Database=OMM;";
        }
        /// <summary>
        /// Builds the BRK part that every method here that opens its own connection appends after
        /// the host.
        /// </summary>
        private string getOmmConnectSql3()
        {
            return OMM_CONNECT_SQL31 + MainWindow.p1 + ";Database=BRK;";
        }

        /// <summary>
        /// SQL文字列リテラル用エスケープ
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string escapeSql(string value)
        {
            // Doubles each single quote so the value fits inside a '...' literal, so it's becomes
            // it''s; null becomes an empty string, so it is stored as '' rather than SQL NULL.
            return value == null ? string.Empty : value.Replace("'", "''");
        }
    }

}
