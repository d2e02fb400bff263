using System;
using System.IO;
using com.ibm.team.foundation.core.client;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Client.Tests
{
    /// <summary>
    /// What a host sets before the client's code runs (the logger reads it on first use): the
    /// preferences and logs of a test run go to a folder of their own under the application data.
    /// </summary>
    internal static class TestEnvironment
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Start()
        {
            ClientEnvironment.CurrentApplicationPreferencesStore = new TestPreferencesStore();
            // The stand-ins, daemons' notification channels and background loads of a whole run
            // each hold a pool thread, and each daemon's output readers two (Mono reads a redirected
            // stream on a pool thread); more from the start keeps the pool from starving, which
            // would leave the in-process stand-in servers unanswered.
            System.Threading.ThreadPool.SetMinThreads(400, 64);
            // WPF registers the pack: scheme of the images' URIs when it loads; Mono has no WPF.
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
        }

        /// <summary>
        /// Ends a test's daemons as the provider does when a solution closes: each sandbox is
        /// disconnected (deregistered, its daemon told to shut down), so later logins are not sent
        /// to them; the daemons' shared store is then emptied.
        /// </summary>
        internal static void DisconnectDaemons()
        {
            foreach (string area in com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetLocalFileAreas())
            {
                try { com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.Disconnect(area, null); } catch (Exception) { }
            }
            // The next test starts from an empty daemon store: the daemons read it whole on each
            // request, so one kept from every earlier test slows each later one.
            string daemons = Environment.GetEnvironmentVariable("SCM_CONFIG_DIRECTORY");
            if (daemons == null || !Directory.Exists(Path.Combine(daemons, "repository"))) return;
            foreach (string file in Directory.GetFiles(Path.Combine(daemons, "repository"), "*.json"))
            {
                try { File.Delete(file); } catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// A preferences store in a new folder: each instance is empty.
    /// </summary>
    public class TestPreferencesStore : IApplicationPreferencesStore
    {
        public string ApplicationDataFolder { get; } = "client-tests-" + Guid.NewGuid().ToString("N") + Path.DirectorySeparatorChar;

        public string PreferencesSubFolder
        {
            get { return "prefs"; }
        }
    }
}
