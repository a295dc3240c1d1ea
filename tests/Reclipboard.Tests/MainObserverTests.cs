/*
 * Starts a real TMainObserver on a temporary config to check table creation, history trimming, log
 * purging, clipboard recording, the Ctrl+C path and menu colours. Keyboard events are injected by
 * calling the private hook handler through reflection, and timer work is driven by pumping the
 * message loop.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Reclipboard.Observers;
using Reclipboard.Views;
using Retool.Utils;
using Xunit;
using static Reclipboard.Observers.TDataController.TTableClipOrTemplateMode;

namespace Reclipboard.Tests
{
    /// <summary>
    /// The program's start: TMainObserver reads Reclipboard.json of the program's folder, which
    /// is the current folder too.
    /// </summary>
    public class MainObserverTests
    {
        static TMainObserver Start(string dir)
        {
            // Overwrites any config left by an earlier test so the observer uses this test's
            // database and log folder.
            File.Copy(dir + "Reclipboard.json", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reclipboard.json"), true);
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            return new TMainObserver();
        }

        /// <summary>
        /// Counts history rows with exactly this text, reading with 0 as the second argument as the
        /// trimming test does to get all 300 rows.
        /// </summary>
        static int Count(TDataController dc, string text) =>
            dc.GetClipboardAndTemplateList(TestEnv.Table, 0).Count(r => r.Item1 == text);

        [Fact]
        public void Start_CreatesBothTables_TrimsHistoryTo300_PurgesOldLogs()
        {
            var dir = TestEnv.NewDir();
            var dc = new TDataController(TestEnv.WriteConfig(dir));
            // The first start only creates the tables; GetTableName then returns 1 for each.
            Start(dir).Close();
            Assert.Equal(1, dc.GetTableName(TestEnv.Table));
            Assert.Equal(1, dc.GetTableName(TestEnv.TemplateTable));

            var first = new DateTime(2026, 1, 1);
            // 305 rows one second apart, clip0 oldest and clip304 newest.
            for (int i = 0; i < 305; i++)
            {
                dc.InsertClipOrTemplate("clip" + i, first.AddSeconds(i), tClip);
            }
            string oldLog = dir + "log/old.log", newLog = dir + "log/new.log";
            File.WriteAllText(oldLog, "");
            File.WriteAllText(newLog, "");
            // Only the file dated eight days back is expected to be purged at the next start.
            File.SetLastWriteTime(oldLog, DateTime.Now.AddDays(-8));

            var observer = Start(dir);
            try
            {
                var rows = dc.GetClipboardAndTemplateList(TestEnv.Table, 0);
                // The second start trims 305 rows to 300, dropping the five oldest, clip0 to
                // clip4, so clip304 through clip5 remain newest first.
                Assert.Equal(300, rows.Count);
                Assert.Equal(("clip304", "clip5"), (rows.First().Item1, rows.Last().Item1));
                // The purge finishes after the constructor returns, so the loop waits up to 3
                // seconds for it.
                TestEnv.Pump(3000, () => !File.Exists(oldLog));
                Assert.False(File.Exists(oldLog));
                Assert.True(File.Exists(newLog));
                // The table check at start reads sqlite_master's integer columns without an error.
                Assert.DoesNotContain(Directory.GetFiles(dir + "log/").SelectMany(File.ReadAllLines), l => l.Contains("KeyValuePair"));
            }
            finally
            {
                observer.Close();
            }
        }

        [Fact]
        public void ForceDirectories_CreatesTheGivenFolder_WithoutATrailingSeparator()
        {
            // Nested path without a trailing slash, created in one call.
            var dir = TestEnv.NewDir() + "log/made";
            TFileUtils.ForceDirectories(dir);
            Assert.True(Directory.Exists(dir));
        }

        [Fact]
        public void ClipboardText_IsRecordedOnce_AndEmptyClipboardNothing()
        {
            var dir = TestEnv.NewDir();
            var dc = new TDataController(TestEnv.WriteConfig(dir));
            // A Guid keeps the text unique, so a match can only come from this test.
            var text = "copied " + Guid.NewGuid();
            Clipboard.SetText(text);
            var observer = Start(dir);
            try
            {
                // Waits for the timer to record the text, then 1.3 s more to show later ticks add
                // no copy.
                TestEnv.Pump(3000, () => Count(dc, text) > 0);
                TestEnv.Pump(1300);
                Assert.Equal(1, Count(dc, text));

                Clipboard.Clear();
                TestEnv.Pump(1300);
                // Clearing the clipboard adds nothing, leaving the one row.
                Assert.Single(dc.GetClipboardAndTemplateList(TestEnv.Table, 0));
            }
            finally
            {
                observer.Close();
            }
        }

        /// <summary>
        /// A key event as the keyboard hook hands it to the observer.
        /// </summary>
        static void Key(TMainObserver observer, int vkCode, bool up)
        {
            // The private _InterceptKeyboard field holds the object that would receive real hook
            // events.
            var keyboard = typeof(TMainObserver).GetField("_InterceptKeyboard", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(observer);
            // Four bytes hold vkCode, the first field of the low-level keyboard hook's lParam
            // structure, which is all HookEvent reads in these tests.
            var lParam = System.Runtime.InteropServices.Marshal.AllocHGlobal(4);
            try
            {
                System.Runtime.InteropServices.Marshal.WriteInt32(lParam, vkCode);
                // Calls the private HookEvent directly with the key message, so no system hook is
                // needed.
                typeof(TInterceptKeyboard).GetMethod("HookEvent", BindingFlags.NonPublic | BindingFlags.Instance)!
                    .Invoke(keyboard, new object[] { up ? TWin32Api.WM_KEYUP : TWin32Api.WM_KEYDOWN, lParam });
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(lParam);
            }
        }

        [Fact]
        public void CtrlC_StoresANewTextAtOnce_AndCAfterOneCtrlStoresNothingMore()
        {
            const int CTRL = 162, KEY_C = 67;
            var dir = TestEnv.NewDir();
            var dc = new TDataController(TestEnv.WriteConfig(dir));
            string delta = "delta " + Guid.NewGuid(), epsilon = "epsilon " + Guid.NewGuid();
            Clipboard.SetText(delta);
            var observer = Start(dir);
            try
            {
                TestEnv.Pump(3000, () => Count(dc, delta) > 0);
                // Ctrl pressed and released before C, so the two C presses are not Ctrl+C and
                // store nothing new.
                Key(observer, CTRL, false);
                Key(observer, CTRL, true);
                for (int i = 0; i < 2; i++)
                {
                    Key(observer, KEY_C, false);
                    Key(observer, KEY_C, true);
                }
                Assert.Equal(1, Count(dc, delta));

                Clipboard.SetText(epsilon);
                Key(observer, CTRL, false);
                // Ctrl is still held, so C here is Ctrl+C and stores the new text at once, before
                // any timer tick.
                Key(observer, KEY_C, false);
                Key(observer, KEY_C, true);
                Assert.Equal(1, Count(dc, epsilon));    // before the timer's next tick
                Key(observer, CTRL, true);
                // After the timer runs, the text already stored is not added again.
                TestEnv.Pump(1300);
                Assert.Equal(1, Count(dc, epsilon));
            }
            finally
            {
                observer.Close();
            }
        }

        [Fact]
        public void ChosenEntry_GoesToTheClipboard_AndIsNotRecordedAgain()
        {
            var dir = TestEnv.NewDir();
            var dc = new TDataController(TestEnv.WriteConfig(dir));
            // An empty clipboard means the only row comes from the insert below.
            Clipboard.Clear();
            var observer = Start(dir);
            try
            {
                dc.InsertClipOrTemplate("paste me", TDateTimeUtils.DateTimeZero, tClip);
                // Reads the private taskbar controller so its menu can be built and clicked
                // directly.
                var tc = (TTaskbarController)typeof(TMainObserver).GetField("_TaskbarController", BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(observer)!;
                dc._LocalJson.VisualizedDataCount = 20;
                // Builds the menu from the history with an empty template list.
                tc.MakeNotifyMenu(dc.GetClipboardAndTemplateList(TestEnv.Table), new());
                tc._NotifyIcon.ContextMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == "paste me").PerformClick();

                Assert.Equal("paste me", Clipboard.GetText());
                TestEnv.Pump(1300);
                // The observer does not record again the text it just put on the clipboard.
                Assert.Equal(1, Count(dc, "paste me"));
            }
            finally
            {
                observer.Close();
            }
        }

        [Fact]
        public void MenuColours_FollowTheWindowsTheme()
        {
            const string key = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";
            // CreateSubKey opens the key, creating it if absent, so the theme value can be set and
            // removed.
            using var reg = Registry.CurrentUser.CreateSubKey(key);
            try
            {
                reg.SetValue("AppsUseLightTheme", 0, RegistryValueKind.DWord);
                Assert.False(TDarkModeCheck.IsLightTheme());
                reg.SetValue("AppsUseLightTheme", 1, RegistryValueKind.DWord);
                Assert.True(TDarkModeCheck.IsLightTheme());
            }
            finally
            {
                reg.DeleteValue("AppsUseLightTheme", false);
            }
            // With the value deleted, the check falls back to the light theme.
            Assert.True(TDarkModeCheck.IsLightTheme());

            var light = TMainObserver.ResourceToColors(true);
            var dark = TMainObserver.ResourceToColors(false);
            // Each theme gives two colours; the first is brighter in the light set and the second
            // darker.
            Assert.Equal(2, light.Count);
            Assert.Equal(2, dark.Count);
            Assert.True(light[0].GetBrightness() > dark[0].GetBrightness());
            Assert.True(light[1].GetBrightness() < dark[1].GetBrightness());
        }

        [Fact]
        public void DrawUtilTest_PrintsTheScreenSize()
        {
            var output = new StringWriter();
            var console = Console.Out;
            // Captures console output so the printed size can be checked; Console.Out is restored
            // afterwards.
            Console.SetOut(output);
            try
            {
                TDrawUtil.Test();
            }
            finally
            {
                Console.SetOut(console);
            }
            var bounds = Screen.PrimaryScreen.Bounds;
            // The output must contain the primary screen's size as WIDTHxHEIGHT.
            Assert.Contains(bounds.Width + "x" + bounds.Height, output.ToString());
        }
    }
}
