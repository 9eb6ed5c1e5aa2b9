using System;
using System.Collections.Generic;
using CydeRio.Utilities;
using CydeRio.Utilities.DataBaseUnit;
using Npgsql;
using Xunit;

namespace Enterprise.Tests.CydeRio
{
    // The windows' database steps against the local BRK database (db/30_brk.sql; the SSL switch on OMM), each step on the
    // connection the window gives it. The rows carry addresses of their own and are removed afterwards.
    public class BrokerDbTests
    {
        private const string BRK = "Server=127.0.0.1;Port=5432;User Id=BRK_USER;Password=brk_local;Database=BRK";
        private const string OMM = "Server=127.0.0.1;Port=5432;User Id=OMM_USER;Password=omm_local;Database=OMM";

        private static NpgsqlConnection Open()
        {
            NpgsqlConnection conn = new NpgsqlConnection(BRK);
            conn.Open();
            return conn;
        }

        private static object Scalar(string sql, string p)
        {
            using (NpgsqlConnection conn = Open())
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddWithValue("p", p);
                return cmd.ExecuteScalar();
            }
        }

        private static long AddCamera(string ip, string mac, string guid)
        {
            CameraInfo ci = new CameraInfo();
            ci.initialize();
            ci.guid = guid;
            ci.mac_Address = mac;
            ci.ip_address = ip;
            ci.port = "80";
            ci.user = "admin";
            ci.password = "secret";
            long camId = -1;
            string emsg = string.Empty;
            using (NpgsqlConnection conn = Open())
            {
                Assert.True(DbCameraInfo.Instance.cameraInfoInsert(conn, ci, "0", "0", "", "0", "", "1", ref camId, ref emsg), emsg);
            }
            return camId;
        }

        private static void Clean(string ip, string guid)
        {
            Scalar("DELETE FROM server_linked_camera_info WHERE camera_info_id IN (SELECT camera_info_id FROM camera_info WHERE ip_address = @p)", ip);
            Scalar("DELETE FROM camera_info WHERE ip_address = @p", ip);
            Scalar("DELETE FROM area_linked_camera_info WHERE guid = @p", guid);
        }

        [Fact]
        public void CameraIsRegisteredLinkedAndPlacedInTheArea()
        {
            string ip = "10.254.1.1", guid = "TST-0001-254-001-0080F0FE0101-0000";
            try
            {
                long camId = AddCamera(ip, "0080F0FE0101", guid);
                Assert.Equal(camId, Convert.ToInt64(Scalar("SELECT camera_id FROM camera_info WHERE ip_address = @p", ip)));
                string emsg = string.Empty;
                using (NpgsqlConnection conn = Open())
                {
                    Assert.True(DbCameraInfoLink.Instance.cameraInfoLinkInsert(conn, 1, camId, ref emsg), emsg);
                }
                // As CameraAdd does: check, then insert on the same connection.
                using (NpgsqlConnection conn = Open())
                {
                    Assert.False(DbAreaLinkedCameraInfo.Instance.areaLinkedcameraInfoCheck(conn, guid, ref emsg));
                    Assert.True(DbAreaLinkedCameraInfo.Instance.areaLinkedcameraInfoInsert(conn, guid, ref emsg), emsg);
                    Assert.True(DbAreaLinkedCameraInfo.Instance.areaLinkedcameraInfoCheck(conn, guid, ref emsg));
                }
                Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT count(*) FROM server_linked_camera_info WHERE camera_info_id = (SELECT camera_info_id FROM camera_info WHERE ip_address = @p)", ip)));
            }
            finally
            {
                Clean(ip, guid);
            }
        }

        [Fact]
        public void ViServerCameraIdsAreStoredOnTheCameras()
        {
            string ip = "10.254.1.2", guid = "TST-0001-254-001-0080F0FE0102-0000";
            try
            {
                AddCamera(ip, "0080F0FE0102", guid);
                using (FakeCamera vi = new FakeCamera(url => Tuple.Create(200, "[{\"IPAddress\":\"10.254.1.2\",\"ID\":42}]")))
                using (NpgsqlConnection conn = Open())
                {
                    Dictionary<string, long> list = VIUtility.getCameraList("127.0.0.1", vi.Port);
                    string emsg = string.Empty;
                    Assert.True(DbCameraInfo.Instance.cameraInfoUpdateVICameraId(conn, list, ref emsg), emsg);
                }
                Assert.Equal(42L, Convert.ToInt64(Scalar("SELECT vi_camera_id FROM camera_info WHERE ip_address = @p", ip)));
            }
            finally
            {
                Clean(ip, guid);
            }
        }

        [Fact]
        public void IoUnitAndItsRuleAreRegistered()
        {
            string ip = "10.254.1.3";
            try
            {
                string emsg = string.Empty;
                long unitId = -1;
                using (NpgsqlConnection conn = Open())
                {
                    Assert.True(DbIOUnitInfo.Instance.iounitInfoInsert(conn, "", ip, "502", "ADAM6256", "0", ref emsg), emsg);
                }
                using (NpgsqlConnection conn = Open())
                {
                    Assert.True(DbIOUnitInfo.Instance.iounitInfoGetIOUnitInfoID(conn, ip, "502", ref unitId, ref emsg), emsg);
                }
                using (NpgsqlConnection conn = Open())
                using (NpgsqlTransaction tran = conn.BeginTransaction())
                {
                    Assert.True(DbIOUnitAction.Instance.iounitActionInsert(conn, 77, unitId, 3, 5000, ref emsg), emsg);
                    tran.Commit();
                }
                Assert.Equal("3/5000", (string)Scalar("SELECT bitpos || '/' || dwell_time FROM iounit_action WHERE iounit_info_id = CAST(@p AS bigint) AND delete_flg = 0", unitId.ToString()));
            }
            finally
            {
                Scalar("DELETE FROM iounit_action WHERE iounit_info_id IN (SELECT iounit_info_id FROM iounit_info WHERE ip_address = @p)", ip);
                Scalar("DELETE FROM iounit_info WHERE ip_address = @p", ip);
            }
        }

        [Fact]
        public void BrokerImagePathsTakeTheSettingsPageFolder()
        {
            // The settings page's step on the broker (master): the five image-path rows, seen in the transaction.
            using (NpgsqlConnection conn = Open())
            using (NpgsqlTransaction tran = conn.BeginTransaction())
            {
                Assert.True(DbParameterInfo.Instance.faceSavePathBrkUpdate(conn, "/srv/img"));
                NpgsqlCommand cmd = new NpgsqlCommand("SELECT string_agg(key1 || '/' || key2 || '=' || value, ' ' ORDER BY key1, key2) " +
                    "FROM parameter_info WHERE value LIKE '/srv/img/%'", conn);
                Assert.Equal("broker_1/img_save_path_alarm=/srv/img/alarm img_save_path/alarm=/srv/img/alarm " +
                    "img_save_path/alarm_history=/srv/img/alarmHistory img_save_path/camera=/srv/img/thumbnail " +
                    "img_save_path/temp=/srv/img/temp", (string)cmd.ExecuteScalar());
                tran.Rollback();
            }
        }

        [Fact]
        public void SslSwitchPutsTheSslPortIntoTheAlarmAddress()
        {
            // The settings page's SSL switch on the local OMM: the alarm address takes the SSL port, seen in the transaction.
            using (NpgsqlConnection conn = new NpgsqlConnection(OMM))
            {
                conn.Open();
                using (NpgsqlTransaction tran = conn.BeginTransaction())
                {
                    Assert.True(DbParameterInfo.Instance.SslParameterUpdate(conn, true, "8443"));
                    NpgsqlCommand cmd = new NpgsqlCommand("SELECT value FROM parameter_info WHERE key1 = 'cgi' AND key2 = 'alarm'", conn);
                    Assert.Equal("https://127.0.0.1:8443", (string)cmd.ExecuteScalar());
                    tran.Rollback();
                }
            }
        }
    }
}
