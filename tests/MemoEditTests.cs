/*
 * Tests the MemoEdit extensions: Append adds text as it is and ignores null, AppendLine puts a
 * line break only before text that follows existing text, and a null MemoEdit throws
 * InvalidOperationException.
 */
using System;
using DevExpress.XtraEditors;
using DevExpressContrib.Core.DxExtensions.MemoEdit;
using Xunit;

namespace DevExpressContrib.Tests {
    public class MemoEditTests {
        [Fact]
        public void AppendAddsTextAtTheEnd() {
            var memo = new MemoEdit { Text = "one" };
            memo.Append(" two");
            memo.Append(null);
            Assert.Equal("one two", memo.Text);
        }

        [Fact]
        public void AppendLineStartsANewLineOnlyAfterExistingLines() {
            var memo = new MemoEdit();
            memo.AppendLine("first");
            // The first AppendLine into an empty memo adds neither a leading nor a trailing line
            // break.
            Assert.Equal("first", memo.Text);
            memo.AppendLine("second");
            memo.AppendLineNoScroll("third");
            Assert.Equal(new[] { "first", "second", "third" }, memo.Lines);
        }

        [Fact]
        public void NullMemoTripsTheGuard() {
            Assert.Throws<InvalidOperationException>(() => ((MemoEdit)null).Append("text"));
            Assert.Throws<InvalidOperationException>(() => ((MemoEdit)null).AppendLineNoScroll("text"));
        }
    }
}
