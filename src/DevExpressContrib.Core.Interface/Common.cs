/*
 * Defines plain data carriers used by the handler contracts: an empty marker attribute, an email
 * attachment that pairs a name and stream with a MIME type, and the settings passed when an
 * exception is shown. Creating an attachment rewinds its stream to position 0. The
 * ExceptionHandlerArgs constructors chain down to the full one and fill anything left out with
 * empty strings, false and the static default exit code.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace DevExpressContrib.Core.Interface {
    public class CoverageExcludeAttribute : Attribute { }

    public class EmailAttachment {
        /// <summary>
        /// Runs the two-argument constructor first, then replaces its octet-stream default with the
        /// given MIME type.
        /// </summary>
        public EmailAttachment(string name, System.IO.Stream value, string mime)
            : this(name, value) {
            MimeEncoding = mime;
        }

        public EmailAttachment(string name, System.IO.Stream value) {
            Name = name;
            Value = value;
            // Setting Position throws on a null stream and throws NotSupportedException on a
            // stream that cannot seek.
            Value.Position = 0;
            MimeEncoding = "application/octet-stream";
        }

        public string MimeEncoding { get; set; }
        public string Name { get; set; }
        public System.IO.Stream Value { get; set; }
    }

    public class ExceptionHandlerArgs {
        /// <summary>
        /// The shorter constructors read this mutable static when they run, so changing it affects
        /// only args created afterwards; set to 1, new ExceptionHandlerArgs("x") gets ExitCode 1.
        /// </summary>
        public static int DefaultExceptionExitCode = 999;

        /// <summary>
        /// Gives an empty caption, IsFatal false, the current default exit code and empty texts.
        /// </summary>
        public ExceptionHandlerArgs() : this(string.Empty) { }

        public ExceptionHandlerArgs(string caption)
            : this(caption, false, DefaultExceptionExitCode) {
        }

        public ExceptionHandlerArgs(string caption, bool isFatal, int exitCode)
            : this(caption, isFatal, exitCode, string.Empty, string.Empty, string.Empty, string.Empty) {
        }

        /// <summary>
        /// Stores every value as given, with no null or range checks.
        /// </summary>
        public ExceptionHandlerArgs(string caption, bool isFatal, int exitCode, string whatHappenedText, string howAffectedText, string whatToDoText, string emailInformationText) {
            this.Caption = caption;
            this.IsFatal = isFatal;
            this.ExitCode = exitCode;
            this.WhatHappenedText = whatHappenedText;
            this.HowAffectedText = howAffectedText;
            this.WhatToDoText = whatToDoText;
            this.EmailInformationText = emailInformationText;
        }

        public string Caption { get; set; }
        public string EmailInformationText { get; set; }
        public int ExitCode { get; set; }
        public string HowAffectedText { get; set; }
        public bool IsFatal { get; set; }
        public string WhatHappenedText { get; set; }
        public string WhatToDoText { get; set; }
    }
}
