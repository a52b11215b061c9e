/*
 * Drives the modal dialog of DxExceptionHandler by starting a WinForms timer before Show; the
 * timer finds the visible dialog, lets the test read it, then clicks its buttons. One test covers
 * the caption, texts, details, email to an SmtpListener and the trace log. It then runs a second
 * handler without a connection, which must hide the email controls yet still fill in the From
 * address typed into the first dialog. Test parallelization is turned off for the assembly because
 * these tests share Application.OpenForms and Trace.Listeners. Further tests check the fatal
 * dialog's buttons, the email validation rule and the details text.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpressContrib.Core;
using DevExpressContrib.Core.Interface;
using DevExpressContrib.Core.Ux;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DevExpressContrib.Tests {
    public class ExceptionHandlerTests {
        /// <summary>
        /// Searches depth first in the order of Controls. A child is tested before its own
        /// children, the first control whose Text matches is returned, and null comes back when
        /// nothing matches.
        /// </summary>
        private static Control Find(Control parent, string text) {
            foreach (Control child in parent.Controls) {
                Control found = child.Text == text ? child : Find(child, text);
                if (found != null) { return found; }
            }
            return null;
        }

        /// <summary>
        /// Shows the handler's dialog and, once it is open, lets the test read and answer it.
        /// </summary>
        private static DialogResult ShowAndAnswer(DxExceptionHandler handler, ExceptionHandlerArgs args, Action<DxThreadExceptionDialog> answer) {
            // handler.Show blocks until the dialog closes and returns its DialogResult. The answer
            // therefore has to come from this timer's Tick, which is raised through the message
            // loop the open dialog runs.
            using (var timer = new Timer { Interval = 100 }) {
                timer.Tick += (sender, e) => {
                    // Waiting for a visible form skips a dialog that exists but is not yet shown.
                    // The timer is stopped before answering so that the answer runs only once.
                    DxThreadExceptionDialog dialog = Application.OpenForms.OfType<DxThreadExceptionDialog>().FirstOrDefault(form => form.Visible);
                    if (dialog != null) {
                        timer.Stop();
                        answer(dialog);
                    }
                };
                timer.Start();
                return handler.Show(new InvalidOperationException("Outer failure", new ArgumentException("Inner failure")), args);
            }
        }

        [Fact]
        public async Task ShowReportsTheExceptionAndSendsItByEmail() {
            var log = new StringWriter();
            var traceListener = new TextWriterTraceListener(log);
            Trace.Listeners.Add(traceListener);
            // The second show reads this address back from a new handler, so it must be remembered
            // beyond the first dialog; the GUID makes sure the value cannot come from an earlier
            // run.
            string from = "user" + Guid.NewGuid().ToString("N") + "@example.com";
            try {
                using (var server = new SmtpListener()) {
                    var handler = new DxExceptionHandler {
                        ProductName = "Test Product",
                        ToEmailAddress = "support@example.com",
                        FromEmailAddress = "default@example.com",
                        EmailConnectionInformation = new EmailConnectionInformation { Host = "127.0.0.1", Port = server.Port }
                    };
                    string caption = null, whatHappened = null, howAffected = null, details = null;
                    bool emailOffered = false, sendEmail = false;
                    DialogResult result = ShowAndAnswer(handler, new ExceptionHandlerArgs(), dialog => {
                        caption = dialog.Text;
                        whatHappened = dialog.WhatHappenedText;
                        howAffected = dialog.HowAffectedText;
                        details = dialog.DetailText;
                        emailOffered = dialog.ShowEmailControls;
                        sendEmail = dialog.SendEmail;
                        // The From address is changed before Continue is clicked; the MAIL FROM
                        // check below shows that the message is sent from the typed address rather
                        // than from FromEmailAddress.
                        dialog.FromEmail = from;
                        ((Button)Find(dialog, "Continue")).PerformClick();
                    });

                    Assert.Equal(DialogResult.OK, result);
                    Assert.Equal("Test Product has encountered a problem", caption);
                    Assert.Contains("Test Product", whatHappened);
                    Assert.False(string.IsNullOrEmpty(howAffected));
                    Assert.Contains("Inner failure", details);
                    Assert.True(emailOffered);
                    Assert.True(sendEmail);
                    // The email has been sent by the time Show returns; awaiting Message waits
                    // only for the listener to finish reading the exchange.
                    string message = await server.Message;
                    Assert.Contains("Subject: Test Product has encountered a problem", message);
                    Assert.Contains("Outer failure", message);
                    Assert.Contains("Screenshot.png", message);
                    Assert.Contains(server.Commands, command => command.Contains("<" + from + ">"));
                }
                // The log is flushed before it is read, because the handler writes the exception
                // through Trace.
                Trace.Flush();
                Assert.Contains("Outer failure", log.ToString());

                // Without EmailConnectionInformation the dialog offers no email: both
                // ShowEmailControls and the "Send email" control are off.
                var unconnected = new DxExceptionHandler { ProductName = "Test Product" };
                string nextCaption = null, nextFrom = null;
                bool emailShown = true, sendEmailShown = true;
                ShowAndAnswer(unconnected, new ExceptionHandlerArgs("Custom caption"), dialog => {
                    nextCaption = dialog.Text;
                    nextFrom = dialog.FromEmail;
                    emailShown = dialog.ShowEmailControls;
                    sendEmailShown = Find(dialog, "Send email").Visible;
                    ((Button)Find(dialog, "Continue")).PerformClick();
                });
                Assert.Equal("Custom caption", nextCaption);
                Assert.Equal(from, nextFrom);
                Assert.False(emailShown);
                Assert.False(sendEmailShown);
            } finally {
                // The listener is removed even when an assertion fails, so no later test writes
                // into this log.
                Trace.Listeners.Remove(traceListener);
            }
        }

        [Fact]
        public void FatalDialogHidesContinue() {
            using (var dialog = new DxThreadExceptionDialog(new DefaultServicesHelper())) {
                // The form is shown without blocking, because Control.Visible reports false for
                // controls on a form that has not been shown.
                dialog.Show();
                Control continueButton = Find(dialog, "Continue");
                Assert.True(continueButton.Visible);
                // Setting IsFatal at once hides Continue and leaves Abort visible.
                dialog.IsFatal = true;
                Assert.False(continueButton.Visible);
                Assert.True(Find(dialog, "Abort").Visible);
                dialog.Close();
            }
        }

        [Fact]
        public void EmailRulePassesAWellFormedAddressOrAnEmptyBox() {
            var rule = new EmailValidationRule(new DefaultServicesHelper());

            Assert.False(string.IsNullOrEmpty(rule.ErrorText));
            Assert.True(rule.Validate(null, "user@example.com"));
            // An empty box passes, so the rule rejects only text that is there and badly formed.
            Assert.True(rule.Validate(null, string.Empty));
            Assert.False(rule.Validate(null, "user@"));
        }

        [Fact]
        public void DetailsNameTheProductAndEachException() {
            // ExceptionDetails needs no dialog; its text must name the product and give the full
            // type name and the message of both the outer and the inner exception.
            string details = new DxExceptionHandler { ProductName = "Test Product" }
                .ExceptionDetails(new InvalidOperationException("Outer failure", new ArgumentException("Inner failure")));

            Assert.Contains("Test Product", details);
            Assert.Contains("System.InvalidOperationException", details);
            Assert.Contains("Outer failure", details);
            Assert.Contains("System.ArgumentException", details);
            Assert.Contains("Inner failure", details);
        }
    }
}
