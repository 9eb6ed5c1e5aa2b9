/*
 * Reports whether the local OMM PostgreSQL database holds at least one license_info row whose
 * product matches a fixed LIKE pattern. A connection is opened on each call and closed in finally
 * once it has opened. Any failure to connect or to query is reported as false rather than thrown.
 */
using Npgsql;

namespace ASF900UtilityTool.Utility.DataBaseUnit
{
    class DBLicenseInfo
    {
        #region Singleton
        private static DBLicenseInfo instance;
        public static DBLicenseInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DBLicenseInfo();
                }
                return instance;
            }
        }
        #endregion
        //ライセンス情報Table取得
        private string GetOMMPassword()
        {
            return "OMM_USER_PASS";
        }
        public bool IsEnablePPSLicense()
        {
            NpgsqlConnection conn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=OMM_USER;Password=" + GetOMMPassword() + ";Database=OMM;TimeOut=6");
            try
            {
                conn.Open();
            }
            catch
            {
                // A failed Open returns false without reaching the query, so an unreachable
                // database reads the same as having no license.
                return false;
            }
            string sql = "SELECT COUNT(*) FROM license_info WHERE (product LIKE 'WV-ASFE9000%')";

            try
            {
                NpgsqlCommand comm = new NpgsqlCommand(sql, conn);
                // COUNT(*) yields one number, which is turned into text and parsed back with
                // TryParse. Only a count above zero returns true; for example, 2 matching rows
                // give "2", count 2 and a result of true.
                string ret = comm.ExecuteScalar().ToString();
                int count = 0;
                if (int.TryParse(ret, out count))
                {
                    if (count > 0)
                    {
                        return true;
                    }
                }
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("serverIpAddressGet: " + e.Message);
            }
            finally
            {
                conn.Close();
            }
            return false;
        }
    } // DBLicenseInfo
}
