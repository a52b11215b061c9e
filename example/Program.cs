/*
 * Builds an exception handler from the appSettings entries, attaches it to the process's
 * unhandled-exception events, and then runs a form whose button always throws. Pressing the button
 * shows the handler's dialog for that exception. The handler is configured and attached before
 * Application.Run, so exceptions raised while the form runs reach it.
 */
using System;
using System.Configuration;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpressContrib.Core.DxExtensions.MemoEdit;
using DevExpressContrib.Core.Interface;
using DevExpressContrib.Core.Ux;

namespace DevExpressContrib.Example {
    /// <summary>
    /// The library at work: the button's click throws, and the exception handler's dialog reports
    /// it, by e-mail too through the SMTP server that the settings name.
    /// </summary>
    internal static class Program {
        [STAThread]
        private static void Main() {
            // The settings come from the application's configuration file. int.Parse throws if
            // SmtpPort is missing or not a whole number. That happens before the handler is
            // attached, so the failure ends the program without the dialog.
            var handler = new DxExceptionHandler {
                ProductName = "DevExpressContrib Example",
                ToEmailAddress = ConfigurationManager.AppSettings["ToEmailAddress"],
                FromEmailAddress = ConfigurationManager.AppSettings["FromEmailAddress"],
                EmailConnectionInformation = new EmailConnectionInformation {
                    Host = ConfigurationManager.AppSettings["SmtpHost"],
                    Port = int.Parse(ConfigurationManager.AppSettings["SmtpPort"])
                }
            };
            // AttachEventHandlers returns without attaching anything while a debugger is attached,
            // unless the handler's UseExceptionHandlerDuringDebugging is true.
            handler.AttachEventHandlers();
            Application.Run(CreateMainForm());
        }

        private static Form CreateMainForm() {
            var form = new XtraForm { Text = "DevExpressContrib Example", ClientSize = new Size(420, 240) };
            var memo = new MemoEdit { Dock = DockStyle.Fill };
            memo.AppendLine("The exception handler is attached.");
            memo.AppendLine("The button below throws an exception, which the handler shows.");
            memo.AppendLineNoScroll("Continue goes back here; Abort ends the program.");
            var button = new SimpleButton { Text = "Throw an exception", Dock = DockStyle.Bottom, Height = 30 };
            // The Click handler runs on the UI thread, so WinForms raises
            // Application.ThreadException for this exception. The handler then shows it with
            // default args.
            button.Click += (sender, e) => { throw new InvalidOperationException("The example's button was pressed."); };
            // WinForms docks controls in reverse order of the collection. Adding the Fill memo
            // first lets the button take the bottom 30 pixels and the memo fill what is left.
            form.Controls.Add(memo);
            form.Controls.Add(button);
            return form;
        }
    }
}
