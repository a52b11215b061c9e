/*
 * Tests the address checks of EmailHelper: the shape of an address, the optional top-level-domain
 * lists, and a semicolon-separated list that reports its first bad entry. It also sends a message
 * with two attachments through SendSmtp to a local SmtpListener, once without and once with a user
 * name.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using DevExpressContrib.Core;
using DevExpressContrib.Core.Interface;
using Xunit;

namespace DevExpressContrib.Tests {
    public class EmailHelperTests {
        [Theory]
        [InlineData("john.doe@example.com", true)]
        [InlineData("  jane@mail.example.org ", true)]
        [InlineData("john@", false)]
        [InlineData("john@@example.com", false)]
        [InlineData("john doe@example.com", false)]
        [InlineData("", false)]
        public void IsEmailAddressWellFormedChecksTheShape(string address, bool expected) {
            // The second case shows that surrounding spaces are accepted, and the empty string is
            // rejected rather than thrown on.
            Assert.Equal(expected, EmailHelper.IsEmailAddressWellFormed(address));
        }

        [Fact]
        public void IsEmailAddressWellFormedRefusesNull() {
            // Null does not simply give false: it throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => EmailHelper.IsEmailAddressWellFormed(null));
        }

        [Theory]
        [InlineData("a@example.com", TopLevelDomains.Generic, true)]
        [InlineData("a@example.museum", TopLevelDomains.Generic, false)]
        [InlineData("a@example.museum", TopLevelDomains.Sponsored, true)]
        [InlineData("a@example.com", TopLevelDomains.Sponsored, false)]
        [InlineData("a@example.museum", TopLevelDomains.All, true)]
        [InlineData("a@example.de", TopLevelDomains.Generic, true)]
        [InlineData("a@example.xyz", TopLevelDomains.All, false)]
        public void TopLevelDomainCheckKeepsToTheChosenList(string address, TopLevelDomains domains, bool expected) {
            // With the check on, the result depends on the list chosen. .museum passes only under
            // Sponsored or All, .com only under Generic, and .de passes under Generic too, while
            // .xyz fails even under All.
            Assert.Equal(expected, EmailHelper.IsEmailAddressWellFormed(address, true, domains));
        }

        [Fact]
        public void WithoutTheTopLevelDomainCheckAnyDomainPasses() {
            // Passing false as the second argument turns the domain-list check off, so the .xyz
            // address that fails above is accepted.
            Assert.True(EmailHelper.IsEmailAddressWellFormed("a@example.xyz", false));
        }

        [Theory]
        [InlineData("a@example.com;b@example.org", true, "")]
        [InlineData("a@example.com;not an address;c@", false, "not an address")]
        [InlineData("a@example.com;", false, "")]
        [InlineData("a@example.com;b@example.xyz", false, "b@example.xyz")]
        public void AddressListReportsTheFirstInvalidEntry(string list, bool expected, string firstInvalid) {
            string reported;
            // Only the first bad entry comes back, so the second case reports "not an address" and
            // not "c@". A trailing semicolon leaves an empty entry, which fails and is reported as
            // the empty string.
            Assert.Equal(expected, EmailHelper.AreEmailAddressesWellFormed(list, true, out reported));
            Assert.Equal(firstInvalid, reported);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("reporter")]
        public async Task SendSmtpDeliversTheMessageAndItsAttachments(string username) {
            // The listener is running before SendSmtp connects, and its Message task completes
            // with the DATA text once the exchange ends.
            using (var server = new SmtpListener()) {
                var connection = new EmailConnectionInformation { Host = "127.0.0.1", Port = server.Port, Username = username, Password = "secret" };
                EmailHelper.SendSmtp("from@example.com", "to@example.com", "Report", "The body", connection,
                    new EmailAttachment("first.txt", new MemoryStream(Encoding.ASCII.GetBytes("first attachment"))),
                    new EmailAttachment("second.txt", new MemoryStream(Encoding.ASCII.GetBytes("second attachment")), "text/plain"));

                string message = await server.Message;
                Assert.Contains("Subject: Report", message);
                Assert.Contains("The body", message);
                Assert.Contains("first.txt", message);
                Assert.Contains("second.txt", message);
                // The second attachment's content is checked in its base64 form, the way it
                // appears in the message body.
                Assert.Contains(Convert.ToBase64String(Encoding.ASCII.GetBytes("second attachment")), message);
                Assert.Contains(server.Commands, c => c.Contains("<to@example.com>"));
                // An AUTH command appears only when a user name is given; with a null user name no
                // AUTH is sent, even though a password is set.
                Assert.Equal(username != null, server.Commands.Exists(c => c.StartsWith("AUTH")));
            }
        }
    }
}
