// Stand-in for the DevExpress WinForms editors (DevExpress.XtraEditors, .Controls, .Repository),
// built on System.Windows.Forms: only the members that this library calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors {
    /// <summary>
    /// A control that editors take their look from; here the layout control.
    /// </summary>
    public interface IStyleController { }

    public class XtraForm : Form { }

    public class XtraUserControl : UserControl { }

    public class SimpleButton : Button {
        /// <summary>
        /// StyleController is stored but never used by these stub editors, whereas DevExpress
        /// editors take their appearance from the controller.
        /// </summary>
        public IStyleController StyleController { get; set; }
    }

    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }

    /// <summary>
    /// Draws its Text, wrapped and aligned as its appearance says.
    /// </summary>
    public class LabelControl : Control {
        public LabelControl() {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        /// <summary>
        /// AutoSizeMode and LineVisible are only stored: this label neither resizes to its text nor
        /// draws a line, as DevExpress's LabelControl does.
        /// </summary>
        public LabelAutoSizeMode AutoSizeMode { get; set; }
        public bool LineVisible { get; set; }
        public IStyleController StyleController { get; set; }

        protected override void OnTextChanged(EventArgs e) {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e) {
            using (var format = new StringFormat())
            using (var brush = new SolidBrush(ForeColor)) {
                if (Appearance.TextOptions.WordWrap != WordWrap.Wrap) { format.FormatFlags = StringFormatFlags.NoWrap; }
                format.LineAlignment = Appearance.TextOptions.VAlignment == VertAlignment.Center ? StringAlignment.Center
                    : Appearance.TextOptions.VAlignment == VertAlignment.Bottom ? StringAlignment.Far : StringAlignment.Near;
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
            }
        }
    }

    /// <summary>
    /// A container, so that an inner control docked in it takes its whole size.
    /// </summary>
    public abstract class BaseEdit : ContainerControl {
        public IStyleController StyleController { get; set; }

        public virtual object EditValue {
            get { return Text; }
            // The value is kept as text, so a number set here comes back as a string. DevExpress's
            // editors keep the assigned object as EditValue.
            set { Text = Convert.ToString(value); }
        }
    }

    /// <summary>
    /// Its Text lives in an inner TextBox child.
    /// </summary>
    public class TextEdit : BaseEdit {
        internal readonly TextBox InnerTextBox = new TextBox();

        public TextEdit() : this(false) { }

        protected TextEdit(bool multiline) {
            InnerTextBox.Multiline = multiline;
            InnerTextBox.Dock = DockStyle.Fill;
            Controls.Add(InnerTextBox);
            Properties = CreateProperties();
        }

        public RepositoryItemTextEdit Properties { get; }

        public override string Text {
            get { return InnerTextBox.Text; }
            set { InnerTextBox.Text = value; }
        }

        protected virtual RepositoryItemTextEdit CreateProperties() { return new RepositoryItemTextEdit(InnerTextBox); }
    }

    /// <summary>
    /// A TextEdit whose inner TextBox holds many lines.
    /// </summary>
    public class MemoEdit : TextEdit {
        public MemoEdit() : base(true) { }

        public string[] Lines {
            get { return InnerTextBox.Lines; }
            set { InnerTextBox.Lines = value; }
        }

        public new RepositoryItemMemoEdit Properties { get { return (RepositoryItemMemoEdit)base.Properties; } }

        protected override RepositoryItemTextEdit CreateProperties() { return new RepositoryItemMemoEdit(InnerTextBox); }
    }

    public class CheckEdit : BaseEdit {
        private readonly CheckBox checkBox = new CheckBox { Dock = DockStyle.Fill };

        public CheckEdit() {
            Controls.Add(checkBox);
            Properties = new RepositoryItemCheckEdit(checkBox);
        }

        /// <summary>
        /// Stored only; it has no effect on the size of this stub.
        /// </summary>
        public bool AutoSizeInLayoutControl { get; set; }

        public bool Checked {
            get { return checkBox.Checked; }
            set { checkBox.Checked = value; }
        }

        public override object EditValue {
            get { return Checked; }
            set { Checked = Convert.ToBoolean(value); }
        }

        public RepositoryItemCheckEdit Properties { get; }
    }

    /// <summary>
    /// Draws its Image at the alignment given; Squeeze scales a larger image down to fit.
    /// </summary>
    public class PictureEdit : BaseEdit {
        private Image image;

        public PictureEdit() {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Image Image {
            get { return image; }
            set {
                image = value;
                Invalidate();
            }
        }

        public RepositoryItemPictureEdit Properties { get; } = new RepositoryItemPictureEdit();

        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (image == null) { return; }
            float scale = Properties.SizeMode == PictureSizeMode.Squeeze ? Math.Min(1f, Math.Min((float)Width / image.Width, (float)Height / image.Height)) : 1f;
            var size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
            ContentAlignment alignment = Properties.PictureAlignment;
            const ContentAlignment center = ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter;
            const ContentAlignment right = ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight;
            const ContentAlignment middle = ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;
            const ContentAlignment bottom = ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight;
            int x = (alignment & center) != 0 ? (Width - size.Width) / 2 : (alignment & right) != 0 ? Width - size.Width : 0;
            int y = (alignment & middle) != 0 ? (Height - size.Height) / 2 : (alignment & bottom) != 0 ? Height - size.Height : 0;
            e.Graphics.DrawImage(image, new Rectangle(new Point(x, y), size));
        }
    }
}

namespace DevExpress.XtraEditors.Controls {
    /// <summary>
    /// Only two of DevExpress's picture size modes exist here; Stretch and Zoom, for example, are
    /// missing.
    /// </summary>
    public enum PictureSizeMode { Clip, Squeeze }
}

namespace DevExpress.XtraEditors.Repository {
    /// <summary>
    /// An editor's settings, applied to the editor's inner control.
    /// </summary>
    public abstract class RepositoryItem : ISupportInitialize {
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemTextEdit : RepositoryItem {
        protected readonly TextBox TextBox;

        public RepositoryItemTextEdit(TextBox textBox) { TextBox = textBox; }

        public bool ReadOnly {
            get { return TextBox.ReadOnly; }
            set { TextBox.ReadOnly = value; }
        }
    }

    public class RepositoryItemMemoEdit : RepositoryItemTextEdit {
        public RepositoryItemMemoEdit(TextBox textBox) : base(textBox) { }

        public ScrollBars ScrollBars {
            get { return TextBox.ScrollBars; }
            set { TextBox.ScrollBars = value; }
        }

        public bool WordWrap {
            get { return TextBox.WordWrap; }
            set { TextBox.WordWrap = value; }
        }
    }

    public class RepositoryItemCheckEdit : RepositoryItem {
        private readonly CheckBox checkBox;

        public RepositoryItemCheckEdit(CheckBox checkBox) { this.checkBox = checkBox; }

        public string Caption {
            get { return checkBox.Text; }
            set { checkBox.Text = value; }
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem {
        public ContentAlignment PictureAlignment { get; set; } = ContentAlignment.MiddleCenter;
        public PictureSizeMode SizeMode { get; set; }
    }
}
