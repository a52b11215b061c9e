// Stand-in for the validation provider of the DevExpress WinForms editors
// (DevExpress.XtraEditors.DXErrorProvider).
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.DXErrorProvider {
    public enum ValidationMode { Default, Auto, Manual }

    public abstract class ValidationRule {
        public string ErrorText { get; set; }

        public abstract bool Validate(Control control, object value);
    }

    /// <summary>
    /// Keeps a rule per control and checks them all when Validate is called.
    /// </summary>
    public class DXValidationProvider : Component, ISupportInitialize {
        private readonly List<Control> invalidControls = new List<Control>();
        private readonly Dictionary<Control, ValidationRule> rules = new Dictionary<Control, ValidationRule>();

        public DXValidationProvider(IContainer container) { container.Add(this); }

        public ValidationMode ValidationMode { get; set; }

        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>
        /// The controls that failed the last run of Validate; none before any run.
        /// </summary>
        public IList<Control> GetInvalidControls() { return invalidControls.AsReadOnly(); }

        public void SetValidationRule(Control control, ValidationRule rule) { rules[control] = rule; }

        public bool Validate() {
            invalidControls.Clear();
            foreach (KeyValuePair<Control, ValidationRule> rule in rules) {
                BaseEdit edit = rule.Key as BaseEdit;
                if (!rule.Value.Validate(rule.Key, edit != null ? edit.EditValue : rule.Key.Text)) {
                    invalidControls.Add(rule.Key);
                }
            }
            return invalidControls.Count == 0;
        }
    }
}
