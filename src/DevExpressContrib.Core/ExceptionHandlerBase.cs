/*
 * Shared core of the exception handlers: a subclass implements Show(exception, args) and builds
 * its dialog from the protected helpers. Those helpers fill the default texts, capture the screen,
 * remember the user's From address and send the report. AttachEventHandlers connects Show to the
 * WinForms ThreadException event and the AppDomain's UnhandledException event. The settings are
 * plain properties, to be set before the first exception arrives. The text from ExceptionDetails
 * serves both as the e-mail body and as the details a subclass may show.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevExpressContrib.Core.Interface;

namespace DevExpressContrib.Core {
    /// <summary>
    /// What every exception handler shares: the settings, the default texts, the details, the
    /// screenshot and the report e-mail; a subclass decides how the exception is shown.
    /// </summary>
    public abstract class ExceptionHandlerBase : IExecptionHandler {
        /// <summary>
        /// {0} is ProductName, so the example gives "DevExpressContrib Example has encountered a
        /// problem". The same text is the default caption and the e-mail subject.
        /// </summary>
        private const String captionFormat = "{0} has encountered a problem";
        /// <summary>
        /// The name of the config value that holds the user's last From address. It is read and
        /// written through the services helper for the current user and this application.
        /// </summary>
        private const String fromEmailAddressKey = "FromEmailAddress";

        protected ExceptionHandlerBase() {
            // The e-mail controls are wanted by default, but CanSendEmail also needs
            // SupportsEmail, a connection and ToEmailAddress.
            ShowEmailControls = true;
        }

        public virtual Int32 DefaultExitCode {
            get { return ExceptionHandlerArgs.DefaultExceptionExitCode; }
        }

        public EmailConnectionInformation EmailConnectionInformation { get; set; }
        public String FromEmailAddress { get; set; }
        public String ProductName { get; set; }
        public IServicesHelper ServicesHelper { get; set; }
        public Boolean ShowEmailControls { get; set; }

        public virtual Boolean SupportsEmail {
            get { return true; }
        }

        public String ToEmailAddress { get; set; }

        public virtual Boolean UseExceptionHandlerDuringDebugging {
            get { return false; }
        }

        /// <summary>
        /// Exceptions of the UI thread are shown as they are; those that reach the AppDomain are
        /// shown as fatal. Nothing is attached while a debugger is, unless the handler says so.
        /// </summary>
        public void AttachEventHandlers() {
            if (Debugger.IsAttached && !UseExceptionHandlerDuringDebugging) {
                return;
            }
            // The handlers are lambdas and are never removed, so each further call adds another
            // pair and every exception is then shown once more.
            Application.ThreadException += (sender, e) => Show(e.Exception);
            // ExceptionObject need not be an Exception. In that case `as` passes null to Show.
            AppDomain.CurrentDomain.UnhandledException += (sender, e) =>
                Show(e.ExceptionObject as Exception, new ExceptionHandlerArgs(String.Empty, true, DefaultExitCode));
        }

        /// <summary>
        /// The product and time, then the type, message and stack trace of the exception and of
        /// each inner exception.
        /// </summary>
        public String ExceptionDetails(Exception exception) {
            StringBuilder details = new StringBuilder();
            details.AppendLine("Product: " + ProductName);
            details.AppendLine("Time: " + DateTime.Now.ToString("u"));
            // The loop follows only InnerException, one level at a time. A null exception leaves
            // just the product and time lines.
            for (Exception current = exception; current != null; current = current.InnerException) {
                details.AppendLine();
                details.AppendLine(current == exception ? "Exception: " + current.GetType() : "Inner exception: " + current.GetType());
                details.AppendLine("Message: " + current.Message);
                details.AppendLine("Stack trace:");
                // StackTrace is null for an exception that was never thrown, and AppendLine(null)
                // then adds only a newline.
                details.AppendLine(current.StackTrace);
            }
            return details.ToString();
        }

        public DialogResult Show(Exception exception) {
            return Show(exception, new ExceptionHandlerArgs());
        }

        public abstract DialogResult Show(Exception exception, ExceptionHandlerArgs args);

        protected Boolean CanSendEmail() {
            // For example, with ShowEmailControls true and a connection set but ToEmailAddress
            // empty, the result is false and SendExceptionEmail returns without sending.
            // FromEmailAddress is not checked here.
            return SupportsEmail && ShowEmailControls && EmailConnectionInformation != null && !String.IsNullOrEmpty(ToEmailAddress);
        }

        /// <summary>
        /// The primary screen, or null where it can't be captured.
        /// </summary>
        protected Image GetScreenshot() {
            try {
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                // Only the primary screen is captured, so other monitors are left out. The caller
                // owns the returned Bitmap. Any failure of the capture, including a desktop that
                // cannot be copied, ends in null.
                Bitmap screenshot = new Bitmap(bounds.Width, bounds.Height);
                using (Graphics graphics = Graphics.FromImage(screenshot)) {
                    graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                }
                return screenshot;
            } catch (Exception) {
                return null;
            }
        }

        protected IServicesHelper GetServicesHelper() {
            // When ServicesHelper is unset, each call makes a new DefaultServicesHelper, so no
            // state is kept between calls.
            return ServicesHelper ?? new DefaultServicesHelper();
        }

        /// <summary>
        /// The From address the user gave last time, else FromEmailAddress.
        /// </summary>
        protected String ReadFromEmailAddress() {
            String saved = GetServicesHelper().ReadConfigString(fromEmailAddressKey);
            // DefaultServicesHelper reads a never-written value as an empty string, and that case
            // falls back here as well.
            return String.IsNullOrEmpty(saved) ? FromEmailAddress : saved;
        }

        /// <summary>
        /// A failure to send is logged, not thrown.
        /// </summary>
        protected void SendExceptionEmail(Exception exception, String fromEmailAddress, Boolean includeScreenshot, Image screenshot) {
            if (!CanSendEmail()) {
                return;
            }
            try {
                List<EmailAttachment> attachments = new List<EmailAttachment>();
                if (includeScreenshot && screenshot != null) {
                    // The PNG is written to a memory stream that the attachment takes over;
                    // nothing here disposes it.
                    MemoryStream stream = new MemoryStream();
                    screenshot.Save(stream, ImageFormat.Png);
                    attachments.Add(new EmailAttachment("Screenshot.png", stream, "image/png"));
                }
                // An empty fromEmailAddress falls back to FromEmailAddress. The subject uses the
                // caption format, and the body is ExceptionDetails.
                EmailHelper.SendSmtp(String.IsNullOrEmpty(fromEmailAddress) ? FromEmailAddress : fromEmailAddress, ToEmailAddress,
                    String.Format(captionFormat, ProductName), ExceptionDetails(exception), EmailConnectionInformation, attachments.ToArray());
            } catch (Exception ex) {
                // Catching here means a dialog that sends the report always goes on. The only
                // trace of a failed send is the log entry.
                GetServicesHelper().LogException("The exception report could not be sent.", ex);
            }
        }

        /// <summary>
        /// Fills what the args leave empty.
        /// </summary>
        protected void SetDefaultExceptionHandlerValues(ExceptionHandlerArgs args) {
            // Only empty fields are filled, so a caller or subclass can preset any text. This must
            // run before the texts are shown. IsFatal decides which variant of the effect and
            // action texts is used.
            if (String.IsNullOrEmpty(args.Caption)) {
                args.Caption = String.Format(captionFormat, ProductName);
            }
            if (String.IsNullOrEmpty(args.WhatHappenedText)) {
                args.WhatHappenedText = String.Format("An unexpected error occurred in {0}.", ProductName);
            }
            if (String.IsNullOrEmpty(args.HowAffectedText)) {
                args.HowAffectedText = args.IsFatal
                    ? String.Format("{0} cannot go on and will close. Work that was not saved may be lost.", ProductName)
                    : String.Format("You can go on working, but {0} may not behave as expected until it is restarted.", ProductName);
            }
            if (String.IsNullOrEmpty(args.WhatToDoText)) {
                args.WhatToDoText = args.IsFatal
                    ? "Choose Abort to close the program."
                    : "Choose Continue to go on working, or Abort to close the program.";
            }
            if (String.IsNullOrEmpty(args.EmailInformationText)) {
                args.EmailInformationText = "The report holds the details of the error and, if you choose, a screenshot. Sending it helps us fix the problem.";
            }
        }

        protected void WriteFromEmailAddress(String fromEmailAddress) {
            // Saved for the current user and this application, where ReadFromEmailAddress finds it
            // next time.
            GetServicesHelper().WriteConfigString(fromEmailAddressKey, fromEmailAddress);
        }
    }
}
