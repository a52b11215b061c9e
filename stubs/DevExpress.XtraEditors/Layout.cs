// Stand-in for the DevExpress WinForms layout control (DevExpress.XtraLayout, .Utils): the layout
// control hosts its controls where the designer code puts them, and its items and groups decide
// which of them are shown.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils {
    public enum LayoutVisibility { Always, Never }

    public struct Padding {
        public Padding(int left, int right, int top, int bottom) {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Bottom { get; }
        public int Left { get; }
        public int Right { get; }
        public int Top { get; }
    }
}

namespace DevExpress.XtraLayout {
    public enum SizeConstraintsType { Default, Custom }

    public enum TextAlignModeItem { UseParentOptions, CustomSize }

    public class LayoutAppearanceCollection {
        public AppearanceObject DisabledLayoutGroupCaption { get; } = new AppearanceObject();
        public AppearanceObject DisabledLayoutItem { get; } = new AppearanceObject();
    }

    public class LayoutControl : Control, ISupportInitialize, IStyleController {
        private LayoutControlGroup root;

        public LayoutAppearanceCollection Appearance { get; } = new LayoutAppearanceCollection();

        public LayoutControlGroup Root {
            get { return root; }
            set {
                root = value;
                root.Owner = this;
                UpdateItems();
            }
        }

        public void BeginInit() { }

        public void EndInit() { UpdateItems(); }

        protected override void OnResize(System.EventArgs e) {
            base.OnResize(e);
            UpdateItems();
        }

        /// <summary>
        /// An area of the designed root group, at the size this control has now.
        /// </summary>
        internal Rectangle ToCurrentSize(Rectangle area) {
            if (root.Size.IsEmpty) { return area; }
            float x = (float)Width / root.Size.Width, y = (float)Height / root.Size.Height;
            return new Rectangle((int)(area.X * x), (int)(area.Y * y), (int)(area.Width * x), (int)(area.Height * y));
        }

        /// <summary>
        /// Hosts the controls of the items and shows those whose items are visible.
        /// </summary>
        internal void UpdateItems() {
            if (root != null) { root.Update(this); }
            Invalidate();
        }

        /// <summary>
        /// Draws the text of each visible item left of its control, and of each visible group
        /// above its controls.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e) {
            base.OnPaint(e);
            if (root != null) { PaintText(e.Graphics, root); }
        }

        private Rectangle PaintText(Graphics graphics, BaseLayoutItem item) {
            Rectangle bounds = Rectangle.Empty;
            LayoutControlItem controlItem = item as LayoutControlItem;
            LayoutControlGroup group = item as LayoutControlGroup;
            if (controlItem != null && controlItem.Control != null && item.Visible) {
                bounds = controlItem.Control.Bounds;
                if (item.TextVisible) {
                    Size size = TextRenderer.MeasureText(item.Text, Font);
                    // The text always goes 4 pixels left of the control, whatever TextLocation,
                    // TextSize, TextToControlDistance or TextAlignMode hold, whereas DevExpress
                    // lays the caption out by those settings.
                    TextRenderer.DrawText(graphics, item.Text, Font, new Point(bounds.Left - size.Width - 4, bounds.Top + 2), ForeColor);
                }
            }
            if (group != null && item.Visible) {
                foreach (BaseLayoutItem child in group.Items) {
                    Rectangle childBounds = PaintText(graphics, child);
                    bounds = bounds.IsEmpty ? childBounds : childBounds.IsEmpty ? bounds : Rectangle.Union(bounds, childBounds);
                }
                if (item.TextVisible && item.Parent is LayoutControlGroup && !bounds.IsEmpty) {
                    using (var bold = new Font(Font, FontStyle.Bold)) {
                        TextRenderer.DrawText(graphics, item.Text, bold, new Point(bounds.Left, bounds.Top - Font.Height - 8), ForeColor);
                    }
                }
            }
            TabbedControlGroup tabbedGroup = item as TabbedControlGroup;
            if (tabbedGroup != null && tabbedGroup.SelectedTabPage != null) { PaintText(graphics, tabbedGroup.SelectedTabPage); }
            return bounds;
        }
    }

    public abstract class BaseLayoutItem : ISupportInitialize {
        private LayoutVisibility visibility;

        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public string Name { get; set; }
        public BaseLayoutItem Parent { get; internal set; }
        public Size Size { get; set; }
        public string Text { get; set; }
        public Locations TextLocation { get; set; }
        public Size TextSize { get; set; }
        public int TextToControlDistance { get; set; }
        public bool TextVisible { get; set; } = true;

        public LayoutVisibility Visibility {
            get { return visibility; }
            set {
                visibility = value;
                Refresh();
            }
        }

        /// <summary>
        /// Shown unless it or a group around it is Never, or it sits on a tab page not selected.
        /// </summary>
        public bool Visible {
            get { return visibility != LayoutVisibility.Never && (Parent == null || Parent.Visible && Parent.Shows(this)); }
        }

        internal LayoutControl Owner { get; set; }

        public void BeginInit() { }

        public void EndInit() { }

        internal void Refresh() {
            BaseLayoutItem top = this;
            while (top.Parent != null) { top = top.Parent; }
            if (top.Owner != null) { top.Owner.UpdateItems(); }
        }

        internal virtual bool Shows(BaseLayoutItem item) { return true; }

        internal abstract void Update(LayoutControl layoutControl);
    }

    public class LayoutItemCollection : Collection<BaseLayoutItem> {
        private readonly BaseLayoutItem owner;

        internal LayoutItemCollection(BaseLayoutItem owner) { this.owner = owner; }

        public void AddRange(BaseLayoutItem[] items) {
            foreach (BaseLayoutItem item in items) { Add(item); }
        }

        protected override void InsertItem(int index, BaseLayoutItem item) {
            item.Parent = owner;
            base.InsertItem(index, item);
            owner.Refresh();
        }
    }

    public class LayoutControlItem : BaseLayoutItem {
        public Control Control { get; set; }
        public bool FillControlToClientArea { get; set; } = true;
        public Size MinSize { get; set; }
        public Utils.Padding Padding { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public TextAlignModeItem TextAlignMode { get; set; }

        /// <summary>
        /// The control takes the item's area rather than the place the designer gave it.
        /// </summary>
        internal bool FillsArea { get; set; }

        internal override void Update(LayoutControl layoutControl) {
            if (Control == null) { return; }
            if (Control.Parent != layoutControl) { layoutControl.Controls.Add(Control); }
            // Only a control whose item was added through LayoutControlGroup.Add without a size is
            // moved here, to its designed rectangle scaled by ToCurrentSize. Every other control
            // keeps the bounds the designer code set, whereas the DevExpress layout control sizes
            // and places the control of each item itself.
            if (FillsArea) { Control.Bounds = layoutControl.ToCurrentSize(new Rectangle(Location, Size)); }
            Control.Visible = Visible;
        }
    }

    public class EmptySpaceItem : BaseLayoutItem {
        internal override void Update(LayoutControl layoutControl) { }
    }

    public class LayoutControlGroup : BaseLayoutItem {
        public LayoutControlGroup() { Items = new LayoutItemCollection(this); }

        public LayoutItemCollection Items { get; }
        public Utils.Padding Spacing { get; set; }

        /// <summary>
        /// An item without a size of its own fills this group's area.
        /// </summary>
        public void Add(BaseLayoutItem item) {
            if (item.Size.IsEmpty) {
                item.Location = Location;
                item.Size = Size;
                LayoutControlItem controlItem = item as LayoutControlItem;
                if (controlItem != null) { controlItem.FillsArea = true; }
            }
            Items.Add(item);
        }

        internal override void Update(LayoutControl layoutControl) {
            foreach (BaseLayoutItem item in Items) { item.Update(layoutControl); }
        }
    }

    /// <summary>
    /// Shows only the selected page, with a button per page, named by its Text, to switch pages.
    /// </summary>
    public class TabbedControlGroup : BaseLayoutItem {
        /// <summary>
        /// The page buttons sit on a ToolStrip that is added to the layout control's own controls,
        /// in place of the tab headers the DevExpress tabbed group draws itself.
        /// </summary>
        private readonly ToolStrip header = new ToolStrip { Dock = DockStyle.None, GripStyle = ToolStripGripStyle.Hidden };
        private int selectedTabPageIndex;

        public TabbedControlGroup() { TabPages = new LayoutItemCollection(this); }

        public LayoutControlGroup SelectedTabPage {
            get { return selectedTabPageIndex >= 0 && selectedTabPageIndex < TabPages.Count ? (LayoutControlGroup)TabPages[selectedTabPageIndex] : null; }
            set { SelectedTabPageIndex = TabPages.IndexOf(value); }
        }

        public int SelectedTabPageIndex {
            get { return selectedTabPageIndex; }
            set {
                if (value == selectedTabPageIndex) { return; }
                selectedTabPageIndex = value;
                Refresh();
            }
        }

        public LayoutItemCollection TabPages { get; }

        internal override bool Shows(BaseLayoutItem item) { return item == SelectedTabPage; }

        internal override void Update(LayoutControl layoutControl) {
            if (header.Parent != layoutControl) { layoutControl.Controls.Add(header); }
            header.Location = new Point(Location.X + 4, Location.Y + 4);
            header.Width = Size.Width - 8;
            header.Visible = Visible;
            while (header.Items.Count < TabPages.Count) {
                int index = header.Items.Count;
                header.Items.Add(new ToolStripButton(null, null, (sender, e) => SelectedTabPageIndex = index));
            }
            for (int index = 0; index < TabPages.Count; index++) {
                ToolStripButton button = (ToolStripButton)header.Items[index];
                button.Text = TabPages[index].Text;
                button.Checked = index == selectedTabPageIndex;
                TabPages[index].Update(layoutControl);
            }
        }
    }
}
