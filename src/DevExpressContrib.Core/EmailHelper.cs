using System;
using System.Text.RegularExpressions;
using DevExpressContrib.Core.Interface;
using System.Net.Mail;
using System.Net;


namespace DevExpressContrib.Core {
    public static class EmailHelper {
        public static Boolean AreEmailAddressesWellFormed(String semicolonDelimitedEmailAddresses, out String firstInvalidEmailAddress) {
            return AreEmailAddressesWellFormed(semicolonDelimitedEmailAddresses, false, TopLevelDomains.All, out firstInvalidEmailAddress);
        }

        public static Boolean AreEmailAddressesWellFormed(String semicolonDelimitedEmailAddresses, Boolean checkCommonTopLevelDomains, out String firstInvalidEmailAddress) {
            return AreEmailAddressesWellFormed(semicolonDelimitedEmailAddresses, checkCommonTopLevelDomains, TopLevelDomains.All, out firstInvalidEmailAddress);
        }

        public static Boolean AreEmailAddressesWellFormed(String semicolonDelimitedEmailAddresses, Boolean checkCommonTopLevelDomains, TopLevelDomains domains, out String firstInvalidEmailAddress) {
            Boolean areEmailAddressesWellFormed = true;
            firstInvalidEmailAddress = String.Empty;
            // Splitting keeps empty entries, so an empty string, a trailing ';' or ";;" yields an
            // empty address, which fails the pattern and is reported as the first invalid one.
            String[] emailAddresses = semicolonDelimitedEmailAddresses.Split(';');
            // Only the first failing address is reported, and scanning stops there; an address is
            // returned as it appeared in the list, before trimming.
            foreach (String emailAddress in emailAddresses) {
                if (!IsEmailAddressWellFormed(emailAddress, checkCommonTopLevelDomains, domains)) {
                    areEmailAddressesWellFormed = false;
                    firstInvalidEmailAddress = emailAddress;
                    break;

                }
            }
            return areEmailAddressesWellFormed;
        }

        const String genericTopLevelDomains = "biz|com|info|name|net|org|pro";
        const String sponsoredTopLevelDomains = "aero|asia|cat|coop|edu|gov|int|jobs|mil|mobi|museum|tel|travel";

        public static String GetTopLevelInternetDomains(TopLevelDomains domains) {
            switch (domains) {
                case TopLevelDomains.Generic:
                    return genericTopLevelDomains;
                case TopLevelDomains.Sponsored:
                    return sponsoredTopLevelDomains;
                default:
                    // Any value other than Generic or Sponsored, including All, joins both lists,
                    // e.g. "biz|...|pro|aero|...|travel".
                    return String.Format("{0}|{1}", genericTopLevelDomains, sponsoredTopLevelDomains);
            }
        }

        public static Boolean IsEmailAddressWellFormed(String emailAddress) {
            return IsEmailAddressWellFormed(emailAddress, false, TopLevelDomains.All);
        }

        /// <summary>
        /// Determines whether the specified email address has a well-formed structure.
        /// </summary>
        /// <remarks>This method does not determine whether the email address actually exists, but it is useful
        /// to quickly verify whether the format is correct. It returns true if the email address meets general email formatting rules, such as containing a valid local part,
        /// an "@" symbol, and a domain with an optional top-level domain. It does not send any network requests or check
        /// domain availability.</remarks>
        /// <param name="emailAddress">The email address to validate. Should not be null or empty. The address must contain a local part, an
        /// '@' symbol, and a domain.</param>
        /// <param name="checkCommonTopLevelDomains">true to require that the email address ends with a recognized top-level domain (such as .com, .net, or country code); otherwise,
        /// false to allow any domain extension length.</param>
        /// <returns>true if the email address is well-formed according to standard email formatting rules and the specified domain
        /// options; otherwise, false.</returns>
        public static Boolean IsEmailAddressWellFormed(String emailAddress, Boolean checkCommonTopLevelDomains) {
            return IsEmailAddressWellFormed(emailAddress, checkCommonTopLevelDomains, TopLevelDomains.All);
        }

        public static Boolean IsEmailAddressWellFormed(String emailAddress, Boolean checkCommonTopLevelDomains, TopLevelDomains domains) {
            // Null is rejected before trimming; an empty or blank string is not rejected here and
            // simply returns false.
            GuardAgainst.ArgumentIsNull(emailAddress, "emailAddress");
            String pattern;
            if (checkCommonTopLevelDomains) {
                pattern = /*language=regex*/ @"\A" +
                          @"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@" +
                          @"(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+" +
                          String.Format(@"(?:[A-Z]{{2}}|{0})\z", GetTopLevelInternetDomains(domains));
            } else {
                pattern = /*language=regex*/ @"\A" +
                          @"[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@" +
                          /*language=regex*/ @"(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\z";
            }

            // IgnorePatternWhitespace is harmless here because the pattern holds no spaces, but a
            // literal space or '#' added to it would be dropped or read as a comment.
            var regEx = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
            return regEx.Match(emailAddress.Trim()).Success;
        }

        [CoverageExclude]
        public static void SendSmtp(String from, String to, String subject, String body, EmailConnectionInformation emailConnection, params EmailAttachment[] attachments) {
            // Disposing the message also disposes the attachments added to it, so their streams
            // must not be reused after the call.
            using (MailMessage mail = new MailMessage(from, to, subject, body)) {
                foreach (EmailAttachment attachment in attachments) {
                    mail.Attachments.Add(new Attachment(attachment.Value, attachment.Name, attachment.MimeEncoding));
                }
                // Disposing the client ends its session with QUIT and closes its connection.
                using (SmtpClient smtpClient = new SmtpClient(emailConnection.Host, emailConnection.Port)) {
                    // Credentials are set only when a user name is given; otherwise the client sends
                    // without signing in.
                    if (!String.IsNullOrEmpty(emailConnection.Username)) {
                        smtpClient.Credentials = new NetworkCredential(emailConnection.Username, emailConnection.Password);
                    }
                    // Send is synchronous and lets SMTP failures propagate to the caller.
                    smtpClient.Send(mail);
                }
            }
        }
    }
}
