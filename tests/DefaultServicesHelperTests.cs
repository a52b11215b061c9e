/*
 * Checks that a config string written for the current user reads back through the plain
 * ReadConfigString, while an unwritten key and the same key read for all applications both give an
 * empty string.
 */
using System;
using DevExpressContrib.Core;
using DevExpressContrib.Core.Interface;
using Xunit;

namespace DevExpressContrib.Tests {
    public class DefaultServicesHelperTests {
        [Fact]
        public void ConfigStringWrittenForTheCurrentUserReadsBack() {
            var helper = new DefaultServicesHelper();
            // A GUID in the key keeps the first read empty even when earlier runs have left their
            // own keys behind.
            string key = "Test" + Guid.NewGuid().ToString("N");

            Assert.Equal(string.Empty, helper.ReadConfigString(key));
            helper.WriteConfigString(key, "stored value", UserMachine.CurrentUser);
            Assert.Equal("stored value", helper.ReadConfigString(key));
            Assert.Equal(string.Empty, helper.ReadConfigString(key, UserMachine.CurrentUser, AppCommon.AllApplications));
        }
    }
}
