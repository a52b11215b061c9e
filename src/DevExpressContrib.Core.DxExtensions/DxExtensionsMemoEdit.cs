/*
 * Adds text to the end of a DevExpress MemoEdit. Append and AppendLine write through the first
 * TextBox child of the editor, while AppendLineNoScroll rebuilds the Lines array and assigns it
 * back.
 */
using System;
using System.Collections;
using DevExpressContrib.Core;
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace DevExpressContrib.Core.DxExtensions.MemoEdit
{
    public static class DxExtensionsMemoEdit
    {
        public static void Append(this DevExpress.XtraEditors.MemoEdit memo, string text)
        {
            GuardAgainst.ArgumentIsNull(memo, "memo");

            // Throws when the editor has no TextBox child.
            TextBox box = GetMemoEditInnerTextBox(memo);
            if (box == null)
            {
                throw new InvalidOperationException("Inner TextBox not found.");
            }

            // Null text is ignored, unlike a null memo.
            if (text != null)
            {
                box.AppendText(text);
            }
        }

        public static void AppendLine(this DevExpress.XtraEditors.MemoEdit memo)
        {
            AppendLine(memo, string.Empty);
        }

        public static void AppendLine(this DevExpress.XtraEditors.MemoEdit memo, string text)
        {
            // A newline is prefixed only when lines exist: with empty Lines, "a" appends "a"; with
            // ["x"] it appends newline plus "a".
            if (memo.Lines.Length > 0)
            {
                // With existing lines, null text still adds a bare newline; with none, Append
                // receives null and writes nothing.
                if (text == null)
                {
                    text = Environment.NewLine;
                }
                else
                {
                    text = Environment.NewLine + text;
                }
            }
            Append(memo, text);
        }

        public static void AppendLineNoScroll(this DevExpress.XtraEditors.MemoEdit memo)
        {
            AppendLineNoScroll(memo, string.Empty);
        }

        public static void AppendLineNoScroll(this DevExpress.XtraEditors.MemoEdit memo, string text)
        {
            GuardAgainst.ArgumentIsNull(memo, "memo");
            // Copies the lines and adds text as the last element.
            ArrayList lines = new ArrayList(memo.Lines);
            lines.Add(text);
            memo.Lines = (lines.ToArray(typeof(string)) as string[]);
        }

        private static TextBox GetMemoEditInnerTextBox(TextEdit editor)
        {
            if (editor != null)
            {
                foreach (Control control in editor.Controls)
                {
                    if (control is TextBox)
                    {
                        return (TextBox)control;
                    }
                }
            }
            return null;
        }
    }
}
