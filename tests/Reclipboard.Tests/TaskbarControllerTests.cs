/*
 * Builds the tray menu of TTaskbarController and checks its layout, colours and events: clips
 * limited by VisualizedDataCount come first, then templates, then the fixed settings, clear,
 * homepage and quit items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Reclipboard.Models;
using Reclipboard.Observers;
using Reclipboard.Views;
using Xunit;

namespace Reclipboard.Tests
{
    public class TaskbarControllerTests
    {
        /// <summary>
        /// Single fails the test if no item or more than one carries the text.
        /// </summary>
        static ToolStripItem Item(TTaskbarController tc, string text) =>
            tc._NotifyIcon.ContextMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == text);

        [Fact]
        public void Menu_ShowsShownCountOfClips_ThenTemplates_ThenFixedItems()
        {
            var dc = TestEnv.NewController(out _);
            // Shows only one clip, so "older" must not appear.
            dc._LocalJson.VisualizedDataCount = 1;
            // Dark mode, checked against the menu's background colour below.
            var setting = new TSetting { _IsLightMode = false };
            var tc = new TTaskbarController(setting, dc);
            try
            {
                var newest = new DateTime(2026, 3, 1, 10, 0, 2);
                // 60 characters, longer than the 40 a menu label keeps.
                var longTemplate = new string('x', 60);
                tc.MakeNotifyMenu(
                    new List<(string, DateTime)> { ("newest\r\nline", newest), ("older", newest.AddSeconds(-1)) },
                    new List<(string, DateTime)> { (longTemplate, newest.AddDays(-1)) });

                var menu = tc._NotifyIcon.ContextMenuStrip;
                // CRLF in a clip becomes a space, and the template is cut to 40 characters
                // followed by "…"; items of types other than ToolStripMenuItem are left out of
                // this comparison.
                Assert.Equal(new[] { "newest line", new string('x', 40) + "…", "環境設定", "クリップボード履歴をクリア", "ホームページを開く", "終了" },
                    menu.Items.OfType<ToolStripMenuItem>().Select(i => i.Text));
                // The first dark colour is the menu background.
                Assert.Equal(TMainObserver.ResourceToColors(false)[0], menu.BackColor);

                object? clipSender = null;
                tc.OnClipOut += (s, e) => clipSender = s;
                Item(tc, "newest line").PerformClick();
                // The sender carries the clip's full original text, line break included, and its
                // date, not the shortened label.
                var clip = Assert.IsType<TClipOut>(clipSender);
                Assert.Equal(("newest\r\nline", newest), (clip._ClipText, clip._InsDate));
            }
            finally
            {
                // Closing in finally removes the tray icon even when an assertion fails.
                tc.Close();
            }
        }

        [Fact]
        public void FixedItems_RaiseTheirEvents_AndOpenTheURL()
        {
            var dc = TestEnv.NewController(out string dir);
            var setting = new TSetting();
            var tc = new TTaskbarController(setting, dc);
            try
            {
                var raised = new List<string>();
                tc.OnSettingDialogGo += (s, e) => raised.Add("setting");
                tc.OnClearClip += (s, e) => raised.Add("clear");
                tc.OnQuit += (s, e) => raised.Add("quit");
                Item(tc, "環境設定").PerformClick();
                Item(tc, "クリップボード履歴をクリア").PerformClick();
                Item(tc, "終了").PerformClick();
                // Each fixed item raises its own event once, in the order clicked.
                Assert.Equal(new[] { "setting", "clear", "quit" }, raised);

                // open_url names a script here, so its start can be seen.
                setting._OpenURL = dir + "open.sh";
                // The script creates a marker file, so clicking the homepage item can be seen to
                // have started it.
                File.WriteAllText(setting._OpenURL, "#!/bin/sh\ntouch " + dir + "opened\n");
                System.Diagnostics.Process.Start("chmod", "+x " + setting._OpenURL)!.WaitForExit();
                Item(tc, "ホームページを開く").PerformClick();
                // The process starts separately, so the test waits up to 3 seconds for the marker.
                TestEnv.Pump(3000, () => File.Exists(dir + "opened"));
                Assert.True(File.Exists(dir + "opened"));
            }
            finally
            {
                tc.Close();
            }
        }
    }
}
