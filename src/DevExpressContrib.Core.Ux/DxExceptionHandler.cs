/*
 * Shows the unhandled-exception dialog for one exception. The dialog is filled from the handler
 * arguments and base-class helpers, the exception is logged with the dialog's detail text and any
 * screenshot, and then the dialog is shown modally. Afterwards an email is sent if the user asked
 * for one, and the process exits when the user aborted or the error is fatal.
 */
namespace DevExpressContrib.Core.Ux
{
  using System;
  using System.Windows.Forms;

  using DevExpressContrib.Core.Interface;

  /// <summary>
  /// Displays a DevExpress unhandled exception dialog.
  /// </summary>
  public class DxExceptionHandler : ExceptionHandlerBase, IExecptionHandler
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DxExceptionHandler"/> class.
    /// </summary>
    public DxExceptionHandler()
    {
    }

    /// <summary>
    /// Returns the dialog result only when the process keeps running; an Abort result or a fatal
    /// error exits with args.ExitCode first.
    /// </summary>
    public override DialogResult Show(Exception exception, ExceptionHandlerArgs args)
    {
      GuardAgainst.ArgumentIsNull(args, "args");

      using (DxThreadExceptionDialog dialog = new DxThreadExceptionDialog(GetServicesHelper()))
      {
        InitializeExceptionDialog(exception, args, dialog);

        // Logging must follow initialization because it reads DetailText and Screenshot, which are
        // set there.
        LogException(exception, dialog);

        DialogResult result = dialog.ShowDialog();

        /*
         * If the user selected to send an email, do that now.
         */
        if (dialog.SendEmail == true)
        {
          SendExceptionEmail(exception, dialog.FromEmail, dialog.IncludeScreenshotInEmail, dialog.Screenshot);

          //save for next time.
          if (!String.IsNullOrEmpty(dialog.FromEmail) && EmailHelper.IsEmailAddressWellFormed(dialog.FromEmail))
          {
            // The email is sent even with an empty or malformed address; only the saving depends
            // on this check.
            WriteFromEmailAddress(dialog.FromEmail);
          }
        }

        if (result == DialogResult.Abort || args.IsFatal == true)
        {
          GetServicesHelper().LogFatal("Exiting Application.");
          System.Environment.Exit(args.ExitCode);
        }

        return result;
      }
    }

    private void InitializeExceptionDialog(Exception exception, ExceptionHandlerArgs args, DevExpressContrib.Core.Ux.DxThreadExceptionDialog dialog)
    {
      // Defaults are applied before any args value is copied into the dialog.
      SetDefaultExceptionHandlerValues(args);

      dialog.Text = args.Caption;
      dialog.DetailText = ExceptionDetails(exception);
      dialog.WhatHappenedText = args.WhatHappenedText;
      dialog.HowAffectedText = args.HowAffectedText;
      dialog.WhatToDoText = args.WhatToDoText;
      dialog.EmailInformationText = args.EmailInformationText;
      dialog.IsFatal = args.IsFatal;
      dialog.Screenshot = GetScreenshot();
      dialog.FromEmail = ReadFromEmailAddress();
      dialog.ShowEmailControls = CanSendEmail();
    }

    private void LogException(Exception exception, DxThreadExceptionDialog dialog)
    {
      // The screenshot overload is used only when a capture was produced.
      if (dialog.Screenshot != null)
      {
        GetServicesHelper().LogException("Unhandled Exception", exception, dialog.DetailText, dialog.Screenshot);
      }
      else
      {
        GetServicesHelper().LogException("Unhandled Exception", exception, dialog.DetailText);
      }
    }
  }
}
