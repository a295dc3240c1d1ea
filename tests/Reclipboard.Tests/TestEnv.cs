using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Reclipboard.Observers;
using Xunit;

// WinForms under Mono: one test at a time, on one thread's message queue.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Reclipboard.Tests
{
    /// <summary>
    /// Temporary folders with a Reclipboard.json of their own; the per-user folder is moved to a
    /// temporary one too (Mono reads XDG_DATA_HOME for LocalApplicationData).
    /// </summary>
    static class TestEnv
    {
        public const string Table = "clip_history";
        public const string TemplateTable = "template_str";

        static TestEnv()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", NewDir());
        }

        public static string NewDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "reclipboard-test-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes dir/Reclipboard.json with the DB and the logs in dir.
        /// </summary>
        public static string WriteConfig(string dir)
        {
            var path = dir + "Reclipboard.json";
            File.WriteAllText(path, "{ \"db\": { \"location\": \"" + dir + "Reclipboard.db\", \"table_name\": \"" + Table +
                "\", \"template_table_name\": \"" + TemplateTable + "\" }, \"visualizeddata_count\": 20, \"log_dir\": \"" + dir +
                "log/\", \"open_url\": \"\" }");
            return path;
        }

        public static TDataController NewController(out string dir)
        {
            dir = NewDir();
            var dc = new TDataController(WriteConfig(dir));
            dc.CreateClipboardTable();
            dc.CreateTemplateStrTable();
            return dc;
        }

        /// <summary>
        /// Runs the message loop for up to ms, or until until() holds.
        /// </summary>
        public static void Pump(int ms, Func<bool>? until = null)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms && !(until?.Invoke() ?? false))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }
    }
}
