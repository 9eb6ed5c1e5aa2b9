using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Npgsql;
using Xunit;

namespace Enterprise.Tests.FaceMdDelete
{
    /// <summary>
    /// 007: the list file in the working folder names the face index tables of MM to drop.
    /// </summary>
    public class FaceMdDeleteTests : System.IDisposable
    {
        private readonly TempDir work = new TempDir();

        public FaceMdDeleteTests()
        {
            // Drops leftovers from an earlier failed run, which would otherwise make CREATE TABLE
            // fail.
            TestDb.Mm("DROP TABLE IF EXISTS face_md_data_related_info_a1, face_md_data_related_info_b2, face_md_data_related_info_c3");
        }

        public void Dispose()
        {
            TestDb.Mm("DROP TABLE IF EXISTS face_md_data_related_info_a1, face_md_data_related_info_b2, face_md_data_related_info_c3");
            work.Dispose();
        }

        [Fact]
        public void DropsTheListedTablesSkipsUnknownNamesAndDeletesTheList()
        {
            foreach (string t in new[] { "a1", "b2", "c3" })
            {
                TestDb.Mm("CREATE TABLE face_md_data_related_info_" + t + " (object_id integer)");
            }
            string list = work.Combine("FaceMdDelete.sql");
            // An unknown table sits between two real ones, and the b2 drop must still happen after
            // it.
            File.WriteAllText(list, "DROP TABLE face_md_data_related_info_a1;\nDROP TABLE face_md_data_related_info_none;\nDROP TABLE face_md_data_related_info_b2;\n");

            // Runs as its own process, with the working folder being where it looks for
            // FaceMdDelete.sql.
            MonoProgram.Run(typeof(global::FaceMdDelete.Properties.Settings), work.Path);

            Assert.Equal(new[] { "face_md_data_related_info_c3" }, tables());
            Assert.False(File.Exists(list));
        }

        [Fact]
        public void OnlyPlainTableNamesFromTheListAreTaken()
        {
            object dbu = typeof(global::FaceMdDelete.Properties.Settings).Assembly.GetType("FaceMdDelete.DataBaseUnit")
                .GetConstructor(System.Type.EmptyTypes).Invoke(null);
            MethodInfo getDropTable = dbu.GetType().GetMethod("getDropTable", BindingFlags.NonPublic | BindingFlags.Instance);
            // Accepted are "DROP TABLE name;" or a bare name, and only names with the
            // face_md_data_related_info_ prefix. Anything after the name rejects the line. Each
            // statement on a line is checked, so x and w are taken while users is not. An empty
            // line yields nothing.
            List<string> lines = new List<string> {
                "DROP TABLE face_md_data_related_info_x; DROP TABLE users;",
                "face_md_data_related_info_y",
                "DROP TABLE face_md_data_related_info_z OR 1=1;",
                "DROP TABLE users;",
                "DROP TABLE users; DROP TABLE face_md_data_related_info_w;",
                "" };

            Assert.Equal(new List<string> { "face_md_data_related_info_x", "face_md_data_related_info_y", "face_md_data_related_info_w" },
                getDropTable.Invoke(dbu, new object[] { lines }));
        }

        private static List<string> tables()
        {
            List<string> names = new List<string>();
            using (NpgsqlConnection conn = TestDb.Open("MM", "MM_USER", TestDb.MM_PASSWORD))
            using (NpgsqlDataReader r = new NpgsqlCommand("SELECT tablename FROM pg_tables WHERE tablename LIKE 'face_md_data_related_info_%' ORDER BY 1", conn).ExecuteReader())
            {
                while (r.Read())
                {
                    names.Add(r.GetString(0));
                }
            }
            return names;
        }
    }
}
