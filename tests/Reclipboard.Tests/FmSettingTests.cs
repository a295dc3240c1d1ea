/*
 * Drives the TFmSetting dialog on a test controller: template edits made in the list, the count
 * and shortcut choices take effect only when OK is pressed and are then saved to local.json and
 * the template table. Closing without OK leaves file, setting and table untouched.
 */
using System;
using System.IO;
using System.Linq;
using Reclipboard.Observers;
using Reclipboard.Views;
using Xunit;
using static Reclipboard.Observers.TDataController.TTableClipOrTemplateMode;

namespace Reclipboard.Tests
{
    public class FmSettingTests
    {
        /// <summary>
        /// Opens the dialog on dc, lets edit change it, then presses OK.
        /// </summary>
        static void OkDialog(TDataController dc, Action<TFmSetting> edit)
        {
            // The dialog reads its templates and settings from these two properties, so both are
            // set before Show.
            var fm = new TFmSetting { _DataController = dc, _Setting = new TSetting() };
            object? loadSender = null;
            // Records the sender to confirm the load event ran with the form itself.
            fm.OnLoad += (s, e) => loadSender = s;
            // Show runs the load handler at once, so the assertion just below sees its sender.
            fm.Show();
            try
            {
                Assert.Same(fm, loadSender);
                edit(fm);
                // Pressing OK is what writes the edits; without it nothing is saved.
                fm.btnOK.PerformClick();
            }
            finally
            {
                // Disposed even when an assertion fails so the next test starts without a live
                // form.
                fm.Dispose();
            }
        }

        [Fact]
        public void OK_SavesCountAndPattern_AndAppliesTemplateChanges()
        {
            var dc = TestEnv.NewController(out string dir);
            DateTime keepDate = new(2026, 2, 1, 8, 0, 0), dropDate = new(2026, 2, 1, 8, 0, 1);
            // keepDate is one second older, so the list shows "drop" first and "keep" second.
            dc.InsertClipOrTemplate("keep", keepDate, tTemplate);
            dc.InsertClipOrTemplate("drop", dropDate, tTemplate);
            dc._LocalJson.MyJsonPath = dir + "local.json";
            dc._LastClipText = "on the clipboard";

            OkDialog(dc, fm =>
            {
                Assert.Equal(new object[] { "drop", "keep" }, fm.lbTemplate.Items.Cast<object>());
                fm.nudCount.Value = 3;
                // Index 1 is saved as "shortcut_ptn":1.
                fm.cbShortcut.SelectedIndex = 1;

                // Selecting an entry loads its text into the edit box for Modify.
                fm.lbTemplate.SelectedIndex = 1;
                Assert.Equal("keep", fm.tbTemplate.Text);
                fm.tbTemplate.Text = "kept";
                // Modify replaces the text but keeps the entry's date, as the keepDate check below
                // shows.
                fm.btnModify.PerformClick();
                fm.lbTemplate.SelectedIndex = 0;
                fm.btnRemove.PerformClick();
                fm.tbTemplate.Text = "added";
                // Each Add gets its own newer date, so the saved order is "added two", "added",
                // "kept".
                fm.btnAdd.PerformClick();
                fm.tbTemplate.Text = "added two";
                fm.btnAdd.PerformClick();
                fm.tbTemplate.Text = "";
                fm.btnAdd.PerformClick();       // an empty template is not stored
            });

            var json = File.ReadAllText(dc._LocalJson.MyJsonPath);
            // The count and shortcut land under these JSON keys.
            Assert.Contains("\"visualized_data_count\":3", json);
            Assert.Contains("\"shortcut_ptn\":1", json);
            var templates = dc.GetClipboardAndTemplateList(TestEnv.TemplateTable);
            Assert.Equal(new[] { "added two", "added", "kept" }, templates.Select(t => t.Item1));
            Assert.Equal(keepDate, templates[2].Item2);
            // Saving the dialog leaves the controller's last clipboard text as it was.
            Assert.Equal("on the clipboard", dc._LastClipText);

            // Two templates added in one OK: changing one and removing the other touch only that one.
            OkDialog(dc, fm =>
            {
                // Index 1 is "added" and index 0 is "added two", the newest first.
                fm.lbTemplate.SelectedIndex = 1;
                fm.tbTemplate.Text = "added changed";
                fm.btnModify.PerformClick();
                fm.lbTemplate.SelectedIndex = 0;
                fm.btnRemove.PerformClick();
            });
            Assert.Equal(new[] { "added changed", "kept" }, dc.GetClipboardAndTemplateList(TestEnv.TemplateTable).Select(t => t.Item1));
        }

        [Fact]
        public void Cancel_SavesNothing()
        {
            var dc = TestEnv.NewController(out string dir);
            dc._LocalJson.MyJsonPath = dir + "local.json";
            var fm = new TFmSetting { _DataController = dc, _Setting = new TSetting() };
            fm.Show();
            fm.nudCount.Value = 3;
            fm.tbTemplate.Text = "added";
            fm.btnAdd.PerformClick();
            // Closing without OK drops the count change and the added template.
            fm.Close();
            fm.Dispose();

            // No local.json is written and no template row exists afterwards.
            Assert.False(File.Exists(dc._LocalJson.MyJsonPath));
            Assert.NotEqual(3, dc._LocalJson.VisualizedDataCount);
            Assert.Empty(dc.GetClipboardAndTemplateList(TestEnv.TemplateTable));
        }
    }
}
