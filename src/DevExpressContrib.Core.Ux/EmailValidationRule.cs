/*
 * A DevExpress validation rule that reads its error text from this assembly's resources, through
 * the services helper, and leaves the address check to EmailHelper.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpressContrib.Core.Interface;

namespace DevExpressContrib.Core.Ux {
    /// <summary>
    /// Passes an empty box or a well-formed e-mail address.
    /// </summary>
    public class EmailValidationRule : ValidationRule {
        public EmailValidationRule(IServicesHelper servicesHelper) {
            ErrorText = servicesHelper.GetString("InvalidEmailAddress", typeof(EmailValidationRule).Assembly);
        }

        public override bool Validate(Control control, object value) {
            // Convert.ToString turns null into an empty string, so a null value passes as well.
            string emailAddress = Convert.ToString(value);
            return String.IsNullOrEmpty(emailAddress) || EmailHelper.IsEmailAddressWellFormed(emailAddress);
        }
    }
}
