using System;
using System.Diagnostics;
using System.IO;
using Npgsql;
using Xunit;

// The tests share the databases, the registry, the working folder and static state of the
// programs they run in-process: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Enterprise.Tests
{
    /// <summary>
    /// The local databases of db/ (roles and passwords of db/00_roles.sql).
    /// </summary>
    static class TestDb
    {
        public const string OMM_PASSWORD = "omm_local";
        public const string MM_PASSWORD = "mm_local";
        public const string BRK_PASSWORD = "brk_local";

        public static NpgsqlConnection Open(string db, string user, string password)
        {
            NpgsqlConnection conn = new NpgsqlConnection("Server=127.0.0.1;Port=5432;User Id=" + user
                + ";Password=" + password + ";Database=" + db + ";Pooling=false;");
            conn.Open();
            return conn;
        }

        public static object Scalar(string db, string user, string password, string sql, params NpgsqlParameter[] prms)
        {
            using (NpgsqlConnection conn = Open(db, user, password))
            using (NpgsqlCommand cmd = new NpgsqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(prms);
                return cmd.ExecuteScalar();
            }
        }

        public static object Omm(string sql, params NpgsqlParameter[] prms)
        {
            return Scalar("OMM", "OMM_USER", OMM_PASSWORD, sql, prms);
        }

        public static object Mm(string sql, params NpgsqlParameter[] prms)
        {
            return Scalar("MM", "MM_USER", MM_PASSWORD, sql, prms);
        }
    }

    /// <summary>
    /// A scratch folder that is removed again.
    /// </summary>
    sealed class TempDir : IDisposable
    {
        public readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "enterprise-" + Guid.NewGuid().ToString("N"));

        public TempDir()
        {
            Directory.CreateDirectory(Path);
        }

        public string Combine(params string[] parts)
        {
            string p = Path;
            foreach (string part in parts)
            {
                p = System.IO.Path.Combine(p, part);
            }
            return p;
        }

        /// <summary>
        /// Lays the output's language files (pattern) where a LangManager made in "run" looks for them,
        /// "&lt;working folder&gt;./Language/" (Windows drops the dot; here it names the folder "run." beside
        /// "run"), and makes it there.
        /// </summary>
        public T InLanguageFolder<T>(string pattern, Func<T> make)
        {
            string langDir = Combine("run.", "Language");
            Directory.CreateDirectory(Combine("run"));
            Directory.CreateDirectory(langDir);
            foreach (string f in Directory.GetFiles(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Language"), pattern))
            {
                File.Copy(f, System.IO.Path.Combine(langDir, System.IO.Path.GetFileName(f)));
            }

            string oldDir = Directory.GetCurrentDirectory();
            try
            {
                Directory.SetCurrentDirectory(Combine("run"));
                return make();
            }
            finally
            {
                Directory.SetCurrentDirectory(oldDir);
            }
        }

        public void Dispose()
        {
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Starts a program of the solution as its own process under Mono, as the README does.
    /// </summary>
    static class MonoProgram
    {
        public static string Run(Type programType, string workDir, params string[] args)
        {
            // CodeBase: the runner may load the assembly from a shadow copy without its neighbours.
            string exe = new Uri(programType.Assembly.CodeBase).LocalPath;
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args));
            psi.WorkingDirectory = workDir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                Assert.True(p.WaitForExit(60000), "program did not end");
                return output;
            }
        }
    }
}
