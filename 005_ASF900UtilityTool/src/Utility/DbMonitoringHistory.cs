/*
 * Reads, inserts and clears rows of the monitoring_history table over a connection the caller
 * supplies, and turns the table's numeric division codes and remarks codes into display text.
 * ServiceLogDbGet returns an open reader over the selected columns. The query first passes through
 * npgsqlcmd.CheckInputDataDirect together with the start and end values for state_update_datetime.
 * DivisionGet and EventGet then label each row's history_division and remarks. ServiceLogDbTestSet
 * inserts one row, and ServiceLogDelete empties the table. No state is kept beyond the shared
 * instance.
 */
using System;
using System.Linq;
using System.Data;
using System.Windows;
using Npgsql;

namespace ASF900UtilityTool.Utility
{
    class DbMonitoringHistory
    {

        private static DbMonitoringHistory instance;

        //*******************************************************************
        // add  2014/02/07
        //*******************************************************************
        private const string DB_SVCLOGGET_SQL =
                "SELECT alive_monitoring_info_id, service_name, state_update_datetime, remarks, history_division, history_number FROM monitoring_history ";
        private const string DB_SVCLOGGET_ORDER = " ORDER BY operating_datetime DESC;";

        /// <summary>
        /// history_division values, which DivisionGet and EventGet switch on. The REMARKS_ codes
        /// only have meaning inside their division: '0' means starting for a service row but
        /// available for an FM node row.
        /// </summary>
        private const short MONITORING_SERVICE = 0;
        private const string REMARKS_SERVICE_START = "0";
        private const string REMARKS_SERVICE_RUN = "1";
        private const string REMARKS_SERVICE_END = "2";
        private const string REMARKS_SERVICE_NOT = "3";
        /// <summary>
        /// Codes 10 to 12 are further service-division remarks, for the face database check steps.
        /// </summary>
        private const string REMARKS_SERVICE_MDBCHK = "10";  // added 2014/09/24
        private const string REMARKS_SERVICE_MDBRCV = "11";  // added 2014/09/24
        private const string REMARKS_SERVICE_MDBOK  = "12";  // added 2014/09/24
        private const short MONITORING_FMNODE = 1;
        private const string REMARKS_FMNODE_OK = "0";
        private const string REMARKS_FMNODE_NG = "1";

        /// <summary>
        /// Error rows carry free text in remarks, which EventGet returns unchanged.
        /// </summary>
        private const short MONITORING_ERROR = 2;

        private const string DB_SVCLOGTESTSET_SQL =
                "SELECT alive_monitoring_info_id, service_name, operating_datetime, operating_status, notification_flag, history_number  FROM service_operation_history ORDER BY operating_datetime DESC;";

        public static DbMonitoringHistory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbMonitoringHistory();
                }
                return instance;
            }
        }
        //============================================================================
        // add  2014/02/07
        //============================================================================
        public bool ServiceLogDbGet(NpgsqlConnection conn, string startDate, string endDate, ref NpgsqlDataReader dr)
        {
            // Returns true only when a reader was obtained. On a null connection or any exception
            // it returns false silently, and dr keeps whatever the caller passed in.
            bool rc = false;

            if (conn != null)
            {
                try
                {
                    string sql = DB_SVCLOGGET_SQL;

                    // The column name and both date strings go to CheckInputDataDirect, whose
                    // returned text replaces the query; no ORDER BY is appended here.
                    sql = npgsqlcmd.Instance.CheckInputDataDirect(sql, "state_update_datetime", startDate, endDate);
                    
                    NpgsqlCommand nc = new NpgsqlCommand(sql, conn);
                    // The reader stays open on conn; the caller owns it and must close it before
                    // running another command on the same connection.
                    dr = nc.ExecuteReader();

                    rc = true;
                }
                catch
                {
                }
            }

            return (rc);
        }
        //============================================================================
        // 
        //============================================================================
        public bool ServiceLogDelete(NpgsqlConnection conn)
        {
            string sql = string.Empty;

            sql = "delete from monitoring_history";

            NpgsqlCommand nc = new NpgsqlCommand(sql, conn);
            // Removes every row, with no condition. Npgsql exceptions are not caught here, so
            // whenever the call returns at all, the result is true.
            nc.ExecuteNonQuery();

            return (true);
        }
        //============================================================================
        //============================================================================
        public string DivisionGet(Int16 idiv)
        {
            string div = string.Empty;

            switch (idiv)
            {
                case MONITORING_SERVICE:
                    div = "Service";
                    break;
                case MONITORING_FMNODE:
                    div = "FM node";
                    break;
                case MONITORING_ERROR:
                    div = "Error";
                    break;
                // An unknown division comes back as its number, so 5 gives '5'.
                default:
                    div = idiv.ToString();
                    break;
            }
            return(div);
        }

        /// <summary>
        /// Looks up the remarks code within the row's division. Example: (0, '10') gives 'Face
        /// Database checking...' and (1, '1') gives 'Not Available', while (1, '10') and every
        /// error-division row return remarks unchanged.
        /// </summary>
        public string EventGet(Int16 idiv, string remarks)
        {
            string evt = string.Empty;

            switch (idiv)
            {
                case MONITORING_SERVICE:
                    switch (remarks)
                    {
                        case REMARKS_SERVICE_START:
                            evt = "starting...";
                            break;
                        case REMARKS_SERVICE_RUN:
                            evt = "Running";
                            break;
                        case REMARKS_SERVICE_END:
                            evt = "terminating...";
                            break;
                        case REMARKS_SERVICE_NOT:
                            evt = "Stopped";
                            break;
                        case REMARKS_SERVICE_MDBCHK:    // added 2014/09/24
                            evt = "Face Database checking...";
                            break;
                        case REMARKS_SERVICE_MDBRCV:    // added 2014/09/24
                            evt = "Face Database recoverying...";
                            break;
                        case REMARKS_SERVICE_MDBOK:    // added 2014/09/24
                            evt = "Face Database is normal";
                            break;
                        default:
                            evt = remarks;
                            break;
                    }
                    break;
                case MONITORING_FMNODE:
                    switch (remarks)
                    {
                        case REMARKS_FMNODE_OK:
                            evt = "Available";
                            break;
                        case REMARKS_FMNODE_NG:
                            evt = "Not Available";
                            break;
                        default:
                            evt = remarks;
                            break;
                    }

                    break;
                case MONITORING_ERROR:
                    evt = remarks;
                    break;
                default:
                    evt = remarks;
                    break;
            }
            return (evt);
        }
        //============================================================================
        //============================================================================
        public bool ServiceLogDbTestSet(
                 NpgsqlConnection conn
                , Int64 hisno
                , Int16 idiv
                , Int64 aid
                , string svcname
                , string stsdate
                , string remarks
                , Int16 ntflag
                , string cuser, string cdate, string uuser, string udate
             )
        {
            bool rc = false;

            // Inserts one monitoring_history row. The three numbers are written into the SQL text,
            // while svcname, stsdate and remarks are sent as bound parameters separate from the
            // statement text.
            string sql = " INSERT INTO monitoring_history (history_number, history_division, alive_monitoring_info_id, service_name, ";
            
            sql += "state_update_datetime, remarks, notification_flag, ";

            sql += "create_user, create_datetime, update_user, update_datetime)  ";

            sql = sql + "VALUES(" + hisno.ToString() + ", " + idiv.ToString() + ", " + aid.ToString() + ", ";
            // ntflag is written as a quoted literal, leaving the server to convert it to the
            // column's type.
            sql = sql + ":svcname, :stsdate, :remarks, '" + ntflag.ToString() + "', ";
            // create_user and update_user are fixed to 'system', and stsdate fills create_datetime
            // and update_datetime as well as state_update_datetime.
            sql = sql + "'system', :stsdate, ";
            sql = sql + "'system', :stsdate) ";
            sql += ";";

            NpgsqlCommand nc = new NpgsqlCommand(sql, conn);
            nc.Parameters.Add(new NpgsqlParameter("svcname", DbType.String));
            // A null string is sent as an empty string rather than a database NULL.
            nc.Parameters["svcname"].Value = svcname ?? string.Empty;
            // Type Unknown sends stsdate as untyped text, so the server parses it into the
            // timestamp columns itself.
            nc.Parameters.Add(new NpgsqlParameter("stsdate", NpgsqlTypes.NpgsqlDbType.Unknown));
            nc.Parameters["stsdate"].Value = stsdate ?? string.Empty;
            nc.Parameters.Add(new NpgsqlParameter("remarks", DbType.String));
            nc.Parameters["remarks"].Value = remarks ?? string.Empty;

            try
            {
                nc.ExecuteNonQuery();

                rc = true;

            }
            catch (Exception e)
            {
                // A failed insert is shown to the user in a 'Warning' box and returns false.
                MessageBox.Show(e.Message, "Warning");
            }

            return (rc);

        }
    }
}
