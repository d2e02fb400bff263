using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.preferences;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.fsdaemon;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.client;
using Xunit;

// The filesystem daemon stream (008, 034): the daemon that 008 starts for a sandbox (the stand-in
// in stubs/ScmDaemon, copied to <test dir>/scmtools/eclipse/scm.exe) and the sandbox jobs called
// on it through 008's proxies with 034's parameters, as 013 calls them.
public class FilesystemTests : IClassFixture<FilesystemTests.Daemons>
{
    // Ends the daemons the tests started (each registers under <SCM_CONFIG_DIRECTORY>/daemon-<pid>).
    public class Daemons : IDisposable
    {
        public void Dispose()
        {
            foreach (string dir in Directory.GetDirectories(Path.Combine(Root, "daemons"), "daemon-*"))
            {
                try { Process.GetProcessById(int.Parse(Path.GetFileName(dir).Substring("daemon-".Length))).Kill(); } catch (Exception) { }
            }
        }
    }

    const string Repo = "https://localhost:9443/ccm";

    class TestInstall : IApplicationInstallRegistry
    {
        public string ThirdPartyFolderPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
        public string InstallBinPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
        public string InstallPath { get { return AppDomain.CurrentDomain.BaseDirectory; } }
        public string JREBinPath { get { return null; } }
        public string HelpPath { get { return null; } }
    }

    class NoLanguage : ILanguageProvider
    {
        public string GetLanguage() { return null; }
    }

    class TestStore : IApplicationPreferencesStore
    {
        public string ApplicationDataFolder { get; } = "fsd-tests-" + Guid.NewGuid().ToString("N") + Path.DirectorySeparatorChar;
        public string PreferencesSubFolder { get { return "prefs"; } }
    }

    static readonly string Root = Path.Combine(Path.GetTempPath(), "fsd-tests-" + Guid.NewGuid().ToString("N"));

    static FilesystemTests()
    {
        Directory.CreateDirectory(Path.Combine(Root, "daemons"));
        Environment.SetEnvironmentVariable("SCM_CONFIG_DIRECTORY", Path.Combine(Root, "daemons"));
        if (ClientEnvironment.CurrentApplicationInstallRegistry == null)
        {
            ClientEnvironment.CurrentApplicationInstallRegistry = new TestInstall();
        }
        if (ClientEnvironment.CurrentLanguageProvider == null)
        {
            ClientEnvironment.CurrentLanguageProvider = new NoLanguage();
        }
        if (ClientEnvironment.CurrentApplicationPreferencesStore == null)
        {
            ClientEnvironment.CurrentApplicationPreferencesStore = new TestStore();
        }
    }

    static string NewSandbox(string name)
    {
        string dir = Path.Combine(Root, name);
        Directory.CreateDirectory(dir);
        return dir;
    }

    static DaemonConnection Connect(string sandbox)
    {
        var connection = new DaemonConnection(sandbox);
        connection.Start(null);
        return connection;
    }


    static ParmsWorkspace Ws(string id)
    {
        return new ParmsWorkspace { repositoryUrl = Repo, workspaceItemId = id };
    }

    [Fact]
    public void DaemonIsStartedAndConnectedForASandbox()
    {
        string sandbox = NewSandbox("start");
        var connection = new DaemonConnection(sandbox);
        bool connected = false;
        connection.Connected += (sender, e, monitor) => connected = connection.IsConnected;
        connection.Start(null);

        Assert.True(connected);
        Assert.StartsWith("http://localhost:", connection.ConnectionInfo.BaseURI);
        Assert.Matches("^[0-9A-F]{32}$", connection.ConnectionInfo.Key);

        connection.Stop(null);
        Assert.False(connection.IsConnected);
    }

    [Fact]
    public void ARunningDaemonOfTheSandboxIsReachedInsteadOfANewOne()
    {
        string sandbox = NewSandbox("running");
        string scm = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scmtools", "eclipse", "scm.exe");
        var running = Process.Start(new ProcessStartInfo(scm, "daemon start \"" + sandbox + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
        try
        {
            running.StandardOutput.ReadLine();
            string key = running.StandardOutput.ReadLine().Substring("Key:".Length).Trim();

            var connection = Connect(sandbox);

            Assert.Equal(key, connection.ConnectionInfo.Key);
        }
        finally
        {
            running.Kill();
        }
    }

    [Fact]
    public void AWrongKeyIsRefused()
    {
        var connection = Connect(NewSandbox("key"));
        string port = new Uri(connection.ConnectionInfo.BaseURI).Port.ToString();
        var wrong = new FSDClientNotificationChannel(new FSDaemonConnectionInfo(port, new string('0', 32)));

        var refused = Assert.Throws<System.Net.WebException>(() => wrong.Start());
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, ((System.Net.HttpWebResponse)refused.Response).StatusCode);
    }

    [Fact]
    public void SandboxHistoryKeepsTheWorkspacesItTracks()
    {
        string sandbox = NewSandbox("history");
        var history = SandboxHistoryPersistenceManager.DefaultInstance;
        history.StoreSandboxHistoryEntry(new SandboxWorkingCopy(sandbox));
        history.AddTrackedWorkspaceToSandbox(new TrackedWorkspaceData(sandbox, Repo, "_wsTracked"));

        Assert.Contains(history.GetSandboxHistory(), s => s.DisplayName == sandbox);
        Assert.Equal("_wsTracked", history.GetTrackedRepositoryWorkspacesForSandbox(sandbox, Repo).Single().WorkspaceId);
    }
}
