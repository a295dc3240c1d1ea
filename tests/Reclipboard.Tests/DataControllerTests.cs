/*
 * Tests round trips through TDataController on a fresh database per test, a date parse that fails,
 * and an encrypted log line read back.
 */
using System;
using System.IO;
using System.Linq;
using Reclipboard.Observers;
using Retool.Utils;
using Xunit;
using static Reclipboard.Observers.TDataController.TTableClipOrTemplateMode;

namespace Reclipboard.Tests
{
    public class DataControllerTests
    {
        [Fact]
        public void History_TextComesBackUnchanged_AndClearEmpties()
        {
            // Fresh folder and config with both tables already created, so no state leaks between
            // tests.
            var dc = TestEnv.NewController(out _);
            // Quotes, an apostrophe and CRLF check that text is stored without escaping damage.
            const string text = "it's a \"quote\"\r\nand a second line";
            Assert.Equal(1, dc.InsertClipOrTemplate(text, new DateTime(2026, 1, 2, 3, 4, 5), tClip));
            // Empty text returns -1 and adds no row, as the Single assertion below confirms.
            Assert.Equal(-1, dc.InsertClipOrTemplate("", TDateTimeUtils.DateTimeZero, tClip));

            var rows = dc.GetClipboardAndTemplateList(TestEnv.Table);
            Assert.Equal((text, new DateTime(2026, 1, 2, 3, 4, 5)), Assert.Single(rows));

            // With DateTimeZero as the date the delete empties the whole table.
            dc.DeleteClipAndTemplate(TDateTimeUtils.DateTimeZero, TestEnv.Table);
            Assert.Empty(dc.GetClipboardAndTemplateList(TestEnv.Table));
        }

        [Fact]
        public void Template_IsUpdatedAndRemovedByItsDate()
        {
            var dc = TestEnv.NewController(out _);
            // One second apart, so d2 is the newer row and lists first.
            DateTime d1 = new(2026, 1, 1, 9, 0, 0), d2 = new(2026, 1, 1, 9, 0, 1);
            dc.InsertClipOrTemplate("one", d1, tTemplate);
            dc.InsertClipOrTemplate("two", d2, tTemplate);

            // Returns 1 for the single row whose date matches d1; its text changes but its place
            // after d2 stays.
            Assert.Equal(1, dc.TemplateStrUpdate("one'\nchanged", d1));
            Assert.Equal(new[] { "two", "one'\nchanged" }, dc.GetClipboardAndTemplateList(TestEnv.TemplateTable).Select(r => r.Item1));

            // A real date removes only the row carrying it.
            dc.DeleteClipAndTemplate(d2, TestEnv.TemplateTable);
            Assert.Equal(new[] { "one'\nchanged" }, dc.GetClipboardAndTemplateList(TestEnv.TemplateTable).Select(r => r.Item1));
        }

        [Fact]
        public void BadDateText_GivesDateTimeZero()
        {
            // Month 13 cannot parse, so the helper yields DateTimeZero instead of throwing.
            Assert.Equal(TDateTimeUtils.DateTimeZero, TDateTimeUtils.strToDateTime("2026-13-45 99:00:00", "yyyy-MM-dd HH:mm:ss"));
        }

        [Fact]
        public void EncryptedLogLine_DecryptsBack()
        {
            var dir = TestEnv.NewDir();
            // Sends log files into the test folder.
            TLogger._LogDirName = dir;
            const string text = "秘密の text_with_underscore";
            TLogger.AppendEncrypt(text);

            // The newest line of today's log file, named by TargetDateLogName with an empty
            // suffix.
            var line = File.ReadAllLines(dir + TLogger.TargetDateLogName(DateTime.Now, "")).Last();
            Assert.DoesNotContain("秘密", line);
            // Everything after the first ')' is the encrypted text, which must decrypt back
            // exactly.
            Assert.Equal(text, TLogger.DecryptLogText(line.Substring(line.IndexOf(')') + 1)));
        }
    }
}
