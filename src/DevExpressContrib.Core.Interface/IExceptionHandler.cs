/*
 * Declares what an exception handler offers: showing a dialog for an exception and returning the
 * user's DialogResult, formatting exception details, and email settings for sending a report.
 * Logging, configuration and string lookup go through its IServicesHelper. The file also declares
 * the scope enums used for configuration and the SMTP connection settings.
 */
using System;
using System.Windows.Forms;

namespace DevExpressContrib.Core.Interface {
    public interface IExecptionHandler {
        int DefaultExitCode { get; }
        EmailConnectionInformation EmailConnectionInformation { get; set; }
        string FromEmailAddress { get; set; }
        string ProductName { get; set; }
        IServicesHelper ServicesHelper { get; set; }
        bool ShowEmailControls { get; set; }
        bool SupportsEmail { get; }
        string ToEmailAddress { get; set; }
        bool UseExceptionHandlerDuringDebugging { get; }

        void AttachEventHandlers();
        string ExceptionDetails(Exception exception);
        DialogResult Show(Exception exception);
        /// <summary>
        /// The args supply the caption, fatal flag, exit code and explanatory texts that the plain
        /// overload leaves out.
        /// </summary>
        DialogResult Show(Exception exception, ExceptionHandlerArgs args);
    }

    /// <summary>
    /// Along with UserMachine, selects the configuration scope in the IServicesHelper read and
    /// write overloads.
    /// </summary>
    public enum AppCommon { ThisApplication, AllApplications }

    public enum UserMachine { CurrentUser, LocalMachine }

    /// <summary>
    /// The SMTP server a report is sent through; no user name means sending without signing in.
    /// </summary>
    public class EmailConnectionInformation {
        public string Host { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Stays 0 unless it is assigned, since int defaults to zero.
        /// </summary>
        public int Port { get; set; }
        public string Username { get; set; }
    }
}
