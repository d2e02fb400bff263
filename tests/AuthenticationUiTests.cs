using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.preferences;
using com.ibm.team.process.ui.authentication;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The connection page's history of recent values (connectionpage.prefs).
    /// </summary>
    public class AuthenticationUiTests
    {
        private class TempStore : IApplicationPreferencesStore
        {
            public string ApplicationDataFolder { get; } = Path.Combine(Path.GetTempPath(), "uib-auth-tests-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

            public string PreferencesSubFolder { get { return "prefs"; } }
        }

        public AuthenticationUiTests()
        {
            if (ClientEnvironment.CurrentApplicationPreferencesStore == null)
                ClientEnvironment.CurrentApplicationPreferencesStore = new TempStore();
        }

        // The readers are internal to the page; the test calls them as the page does.
        private static List<string> Read(RepositoryConnectionPagePreferencesManager manager, string getter)
        {
            return (List<string>) typeof(RepositoryConnectionPagePreferencesManager)
                .GetMethod(getter, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, null);
        }

        [Fact]
        public void RecentValuesAreSavedAndReadBackByType()
        {
            string file = "uib-history-" + Guid.NewGuid().ToString("N") + ".prefs";
            var manager = new RepositoryConnectionPagePreferencesManager(file);
            manager.StoreURI("https://one.example:9443/ccm/");
            manager.StoreURI("https://two.example:9443/ccm/");
            manager.StoreUserId("bob");
            manager.StoreHostName("one");
            manager.StoreKerberosRealms("EXAMPLE.ORG");

            UserPreferences.ReloadCurrentPreferences(file);
            var again = new RepositoryConnectionPagePreferencesManager(file);
            Assert.Equal(new[] { "https://one.example:9443/ccm/", "https://two.example:9443/ccm/" }, Read(again, "GetURIs").OrderBy(u => u));
            Assert.Equal(new[] { "bob" }, Read(again, "GetUserIds"));
            Assert.Equal(new[] { "one" }, Read(again, "GetHostNames"));
            Assert.Equal(new[] { "EXAMPLE.ORG" }, Read(again, "GetKerberosRealms"));
            Assert.Empty(Read(again, "GetCertificateStores"));
        }
    }
}
