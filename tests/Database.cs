/*
 * Builds a fresh SQLite database for each test by piping Dallenex.sql into the sqlite3 command,
 * and deletes its temporary folder on dispose. Tests run one at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dallenex.Site.Tests
{
    /// <summary>
    /// Gives each test a fresh database made from the shipped script in a temporary folder, and points
    /// Common.Parameter at it as Global.asax does for the site.
    /// </summary>
    public abstract class Database : IDisposable
    {
        public static readonly string Root = FindRoot();
        /// <summary>
        /// Each instance gets its own folder, named from a GUID written as 32 hex digits with no
        /// dashes.
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "dallenex-" + Guid.NewGuid().ToString("N"));

        protected Database()
        {
            Make(Folder, "Test.db");
            Common.Parameter.Parent = Folder;
            Common.Parameter.Filename = "Test.db";
        }

        /// <summary>Makes folder/databases/filename from the shipped script with sqlite3.</summary>
        public static void Make(string folder, string filename)
        {
            Directory.CreateDirectory(Path.Combine(folder, "databases"));
            ProcessStartInfo start = new ProcessStartInfo("sqlite3", Path.Combine(folder, "databases", filename));
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            using (Process sqlite = Process.Start(start))
            {
                sqlite.StandardInput.Write(File.ReadAllText(Path.Combine(Root, "Dallenex.Site", "databases", "Dallenex.sql")));
                // Closing input signals end of script to sqlite3; without it WaitForExit would
                // wait forever.
                sqlite.StandardInput.Close();
                sqlite.WaitForExit();
                Assert.Equal(0, sqlite.ExitCode);
            }
        }

        private static string FindRoot()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // TrimEnd makes GetDirectoryName step up one level, so "/a/b/bin/" becomes "/a/b".
            while (!Directory.Exists(Path.Combine(folder, "Dallenex.Site")))
                folder = Path.GetDirectoryName(folder.TrimEnd('/'));
            return folder;
        }

        public virtual void Dispose()
        {
            // The recursive delete also removes the database file inside databases.
            Directory.Delete(Folder, true);
        }
    }
}
