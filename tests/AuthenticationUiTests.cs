/*
 * Checks three parts of the connection page: repository URI parsing, the history of recent values,
 * and the smart card login check. The URI theory calls ParseRepositoryURI and compares its out
 * host and port only when parsing succeeds. The history test writes values through one manager and
 * reloads the preferences file. It then reads them back through a second manager, calling that
 * manager's non-public getters by reflection. The smart card test builds a connection from a URI
 * alone and asserts that validation fails without reporting an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The connection page: its history of recent values (connectionpage.prefs) and its URI checks.
    /// </summary>
    public class AuthenticationUiTests
    {
        /// <summary>
        /// Rows: an https URI with an explicit port yields its host and that port, an http URI with
        /// no port yields port -1, an ftp scheme is rejected as INVALID_URI, and a single slash
        /// after the scheme gives INVALID_HOST_PART.
        /// </summary>
        [Theory]
        [InlineData("https://host.example.org:9443/ccm", RepositoryParseResult.NO_ERROR, "host.example.org", 9443)]
        [InlineData("http://host/jazz", RepositoryParseResult.NO_ERROR, "host", -1)]
        [InlineData("ftp://host:21/ccm", RepositoryParseResult.INVALID_URI, null, -1)]
        [InlineData("https:/host:9443/ccm", RepositoryParseResult.INVALID_HOST_PART, null, -1)]
        public void TheConnectionPageChecksTheRepositoryUri(string uri, RepositoryParseResult expected, string host, int port)
        {
            string parsedHost;
            int parsedPort;
            Assert.Equal(expected, RepositoryUtils.ParseRepositoryURI(uri, out parsedHost, out parsedPort));
            // Host and port are compared only on NO_ERROR, so the null and -1 in the failing rows
            // are never checked.
            if (expected == RepositoryParseResult.NO_ERROR)
            {
                Assert.Equal(host, parsedHost);
                Assert.Equal(port, parsedPort);
            }
        }

        // The readers are internal to the page; the test calls them as the page does.
        private static List<string> Read(RepositoryConnectionPagePreferencesManager manager, string getter)
        {
            // GetMethod needs Instance | NonPublic to find the non-public readers; a misspelled
            // getter name makes it return null, and Invoke then throws. The cast assumes each
            // reader returns a List<string>.
            return (List<string>) typeof(RepositoryConnectionPagePreferencesManager)
                .GetMethod(getter, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, null);
        }

        [Fact]
        public void RecentValuesAreSavedAndReadBackByType()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each run writes its own
            // history file and never reads values left by another run.
            string file = "uib-history-" + Guid.NewGuid().ToString("N") + ".prefs";
            var manager = new RepositoryConnectionPagePreferencesManager(file);
            manager.StoreURI("https://one.example:9443/ccm/");
            manager.StoreURI("https://two.example:9443/ccm/");
            manager.StoreUserId("bob");
            manager.StoreHostName("one");
            manager.StoreKerberosRealms("EXAMPLE.ORG");

            // The preferences are reloaded from the file before a second manager is made, so the
            // reads below go through a fresh load rather than through the manager that stored
            // them.
            UserPreferences.ReloadCurrentPreferences(file);
            var again = new RepositoryConnectionPagePreferencesManager(file);
            // Two URIs were stored, so they are sorted before comparing; the assertion then holds
            // whatever order the history keeps.
            Assert.Equal(new[] { "https://one.example:9443/ccm/", "https://two.example:9443/ccm/" }, Read(again, "GetURIs").OrderBy(u => u));
            Assert.Equal(new[] { "bob" }, Read(again, "GetUserIds"));
            Assert.Equal(new[] { "one" }, Read(again, "GetHostNames"));
            Assert.Equal(new[] { "EXAMPLE.ORG" }, Read(again, "GetKerberosRealms"));
            // No certificate store was ever stored, and Assert.Empty also fails on null, so this
            // requires an empty list rather than a missing one.
            Assert.Empty(Read(again, "GetCertificateStores"));
        }

        // A smart card login whose connection names no smart card fails as invalid, without an error.
        [Fact]
        public void TheSmartCardCheckOfAConnectionWithoutSmartCardInfoFails()
        {
            // The connection info sets only RepositoryURI, so the connection carries no smart card
            // details.
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(
                new TeamRepositoryConnectionInfo { RepositoryURI = "https://smartcard.example:9443/ccm/" });
            Exception exp;
            // The cast to Dispatcher picks the dialog constructor overload that takes a
            // dispatcher, passing null.
            Assert.False(new SmartCardAuthenticationDialog((System.Windows.Threading.Dispatcher)null).ValidateUserAuthenticationInfo(repository, out exp));
            Assert.Null(exp);
        }
    }
}
