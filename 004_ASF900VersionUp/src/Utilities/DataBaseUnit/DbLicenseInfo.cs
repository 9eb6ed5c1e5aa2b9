/*
 * Reads every row and column of the license_info table over a connection the caller has already
 * opened, through one lazily created shared instance, and passes the open data reader back by
 * reference.
 */
using Npgsql;
using System;
using System.Data.SqlClient;

namespace ASF900VersionUp.Utilities.DataBaseUnit
{
    class DbLicenseInfo
    {
        /// <summary>LicenseDBインスタンス </summary>
        private static DbLicenseInfo instance = null;

        /// <summary>
        /// LicenseDBインスタンス
        /// </summary>
        /// <returns></returns>
        public static DbLicenseInfo Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DbLicenseInfo();
                }

                return instance;
            }
        }


        #region Table:license_info
        /// <summary>
        /// Table:license_info-でーた取得
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="dr"></param>
        /// <returns></returns>
        public bool licenseInfoGet(NpgsqlConnection conn, ref NpgsqlDataReader dr)
        {
            bool licenseInfoGetFlag = false;

            // DB情報 Get SQL
            string cmdText = "SELECT * FROM license_info;";

            try
            {
                NpgsqlCommand objCommand = new NpgsqlCommand(cmdText, conn);
                // On success the reader stays open for the caller to read and close; Npgsql allows
                // one open reader per connection, so it must be closed before that connection runs
                // another command. On failure dr is unchanged and the error message goes to the
                // console.
                dr = objCommand.ExecuteReader();
                licenseInfoGetFlag = true;
            }
            catch (Exception Err)
            {
                Console.Write(Err.Message);
            }

            return licenseInfoGetFlag;
        }
        #endregion
    }
}
