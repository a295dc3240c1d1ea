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
        [Fact]
        public void OK_SavesCountAndPattern_AndAppliesTemplateChanges()
        {
            var dc = TestEnv.NewController(out string dir);
            DateTime keepDate = new(2026, 2, 1, 8, 0, 0), dropDate = new(2026, 2, 1, 8, 0, 1);
            dc.InsertClipOrTemplate("keep", keepDate, tTemplate);
            dc.InsertClipOrTemplate("drop", dropDate, tTemplate);
            dc._LocalJson.MyJsonPath = dir + "local.json";

            var fm = new TFmSetting { _DataController = dc, _Setting = new TSetting() };
            object? loadSender = null;
            fm.OnLoad += (s, e) => loadSender = s;
            fm.Show();
            try
            {
                Assert.Same(fm, loadSender);
                Assert.Equal(new object[] { "drop", "keep" }, fm.lbTemplate.Items.Cast<object>());
                fm.nudCount.Value = 3;
                fm.cbShortcut.SelectedIndex = 1;

                fm.lbTemplate.SelectedIndex = 1;
                Assert.Equal("keep", fm.tbTemplate.Text);
                fm.tbTemplate.Text = "kept";
                fm.btnModify.PerformClick();
                fm.lbTemplate.SelectedIndex = 0;
                fm.btnRemove.PerformClick();
                fm.tbTemplate.Text = "added";
                fm.btnAdd.PerformClick();
                fm.tbTemplate.Text = "";
                fm.btnAdd.PerformClick();       // an empty template is not stored
                fm.btnOK.PerformClick();
            }
            finally
            {
                fm.Dispose();
            }

            var json = File.ReadAllText(dc._LocalJson.MyJsonPath);
            Assert.Contains("\"visualized_data_count\":3", json);
            Assert.Contains("\"shortcut_ptn\":1", json);
            var templates = dc.GetClipboardAndTemplateList(TestEnv.TemplateTable);
            Assert.Equal(new[] { "added", "kept" }, templates.Select(t => t.Item1));
            Assert.Equal(keepDate, templates[1].Item2);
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
            fm.Close();
            fm.Dispose();

            Assert.False(File.Exists(dc._LocalJson.MyJsonPath));
            Assert.NotEqual(3, dc._LocalJson.VisualizedDataCount);
            Assert.Empty(dc.GetClipboardAndTemplateList(TestEnv.TemplateTable));
        }
    }
}
