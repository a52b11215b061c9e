// Stand-in for the appearance settings of the DevExpress WinForms controls (DevExpress.Utils).
using System.Drawing;

namespace DevExpress.Utils {
    public enum Locations { Default, Left, Top, Right, Bottom }

    public enum VertAlignment { Default, Top, Center, Bottom }

    public enum WordWrap { Default, Wrap, NoWrap }

    public class AppearanceObject {
        /// <summary>
        /// Assigning ForeColor leaves UseForeColor as it is, unlike DevExpress, which sets it true.
        /// </summary>
        public Color ForeColor { get; set; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        public TextOptions TextOptions { get; } = new TextOptions();
    }

    public class AppearanceOptions {
        public bool UseForeColor { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions {
        public VertAlignment VAlignment { get; set; }
        public WordWrap WordWrap { get; set; }
    }
}
