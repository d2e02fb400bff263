using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.preferences;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.fsdaemon;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.client;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using Xunit;

// The filesystem daemon stream (008, 034): the daemon that 008 starts for a sandbox (the stand-in
// in stubs/ScmDaemon, copied to <test dir>/scmtools/eclipse/scm.exe) and the sandbox jobs called
// on it with 034's parameters: load, check-in, deliver and accept through 013's FilesystemClient as
// the program calls them, the rest through 008's proxies.
public partial class FilesystemTests : IClassFixture<FilesystemTests.Daemons>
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

    static readonly ITeamRepository Repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(
        new TeamRepositoryConnectionInfo { RepositoryURI = "https://localhost:9443/ccm", Name = "fs", LoginDisplayName = "alice" });
    static readonly string Repo = Repository.ConnectionInfo.RepositoryURI;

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

    static IFilesystemRestClient Client(DaemonConnection connection)
    {
        return FSDaemonRestInvocationProxy.CreateDaemonProxy<IFilesystemRestClient>(connection);
    }

    // The sandbox's client as 013 reaches it: its copy file area and the daemon started for it.
    static IFilesystemRestClient Client(string sandbox)
    {
        return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, null);
    }

    static ParmsWorkspace Ws(string id)
    {
        return new ParmsWorkspace { repositoryUrl = Repo, workspaceItemId = id };
    }

    // A workspace flowing to a stream, with one component loaded into the sandbox.
    static void Load(IFilesystemRestClient client, string sandbox, string workspace, string stream, string component)
    {
        client.postLogin(new ParmsLogin { repositoryUrl = Repo, userId = "alice", password = "secret" }, null);
        client.postSetWorkspaceTarget(new ParmsWorkspaceTarget { activeWorkspace = Ws(workspace), targetWorkspace = Ws(stream) }, null);
        FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, Repository, workspace,
            new[] { new FilesystemClient.FoldersInComponent(component, new[] { "_root" + component }) }, false, false, "comp", null);
    }

    static string CheckIn(IFilesystemRestClient client, string sandbox, string file, string comment)
    {
        var result = FilesystemClient.DefaultInstance.CheckInChanges(sandbox, new ParmsCheckInChanges
        {
            paths = new[] { new ParmsCheckInShareablesRequest { sandboxPath = sandbox, resourcesToCheckIn = new[] { file }, newChangeSetComment = comment } },
        }, null);
        Assert.False(result.Cancelled);
        return Assert.Single(result.ChangeSetsCommitted);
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
    public void LoadPutsTheComponentInTheSandboxAndTheSyncView()
    {
        string sandbox = NewSandbox("load");
        var client = Client(sandbox);

        Load(client, sandbox, "_wsLoad", "_stLoad", "_cLoad");

        Assert.True(Directory.Exists(Path.Combine(sandbox, "comp")));
        WorkspaceSyncDTO ws = client.getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == "_wsLoad");
        Assert.Equal("_cLoad", ws.Components.Single().ComponentItemId);
    }

    [Fact]
    public void CheckInTurnsLocalChangesIntoAnOutgoingChangeSet()
    {
        string sandbox = NewSandbox("checkin");
        var client = Client(sandbox);
        Load(client, sandbox, "_wsCheckIn", "_stCheckIn", "_cCheckIn");
        File.WriteAllText(Path.Combine(sandbox, "comp", "a.txt"), "one");
        Assert.Equal(1, client.getSyncStatus(null).NLocal);

        CheckIn(client, sandbox, Path.Combine(sandbox, "comp", "a.txt"), "first");

        SyncStatusDTO status = client.getSyncStatus(null);
        Assert.Equal(0, status.NLocal);
        Assert.Equal(1, status.NOutgoing);
    }

    [Fact]
    public void TheSyncViewRefreshIsSignalledOnTheChannelAfterACheckIn()
    {
        string sandbox = NewSandbox("refresh");
        var connection = Connect(sandbox);
        var client = Client(connection);
        Load(client, sandbox, "_wsRefresh", "_stRefresh", "_cRefresh");
        var refreshed = new System.Threading.ManualResetEvent(false);
        connection.NotificationChannel.AddListener("SyncViewDTORefreshNotification", (sender, e) => refreshed.Set());
        File.WriteAllText(Path.Combine(sandbox, "comp", "a.txt"), "one");

        CheckIn(client, sandbox, Path.Combine(sandbox, "comp", "a.txt"), "first");

        Assert.True(refreshed.WaitOne(10000));
    }

    [Fact]
    public void DeliverIsStoppedByPendingChangesWhenTheHandlerCancels()
    {
        string sandbox = NewSandbox("deliver");
        var client = Client(sandbox);
        Load(client, sandbox, "_wsDeliver", "_stDeliver", "_cDeliver");
        File.WriteAllText(Path.Combine(sandbox, "comp", "a.txt"), "one");
        CheckIn(client, sandbox, Path.Combine(sandbox, "comp", "a.txt"), "first");
        File.WriteAllText(Path.Combine(sandbox, "comp", "b.txt"), "pending");
        var deliver = new ParmsDeliver
        {
            deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws("_wsDeliver"), targetWorkspace = Ws("_stDeliver") } },
            pendingChangesDilemmaHandler = new ParmsPendingChangesDilemmaHandler { pendingChangesInstruction = "cancel" },
        };

        Assert.True(FilesystemClient.DefaultInstance.Deliver(sandbox, deliver, null).Cancelled);
        Assert.Equal(1, client.getSyncStatus(null).NOutgoing);

        deliver.pendingChangesDilemmaHandler.pendingChangesInstruction = "continue";
        Assert.False(FilesystemClient.DefaultInstance.Deliver(sandbox, deliver, null).Cancelled);
        Assert.Equal(0, client.getSyncStatus(null).NOutgoing);
    }

    [Fact]
    public void TheDefaultDeliverAnswersDeliverTheFilesChangeSetPastPendingChanges()
    {
        string sandbox = NewSandbox("deliver-files");
        var client = Client(sandbox);
        Load(client, sandbox, "_wsDeliverFiles", "_stDeliverFiles", "_cDeliverFiles");
        File.WriteAllText(Path.Combine(sandbox, "comp", "a.txt"), "one");
        string changeSet = CheckIn(client, sandbox, Path.Combine(sandbox, "comp", "a.txt"), "first");
        File.WriteAllText(Path.Combine(sandbox, "comp", "b.txt"), "pending");
        var dilemmas = com.ibm.team.scm.ui.util.DeliverDilemmas.GetDefaultDeliverDilemmas();

        var result = FilesystemClient.DefaultInstance.DeliverFiles(sandbox, dilemmas.deliverDilemmaHandler, dilemmas.pendingChangesDilemmaHandler,
            dilemmas.outOfSyncInstructions, dilemmas.sandboxUpdateDilemmaHandler, dilemmas.deliveryRequiresHistoryReorderingDilemmaHandler,
            new[] { new OutgoingFileSyncInformation { sourceRepositoryURI = Repo, sourceWorkspaceId = "_wsDeliverFiles", targetRepositoryURI = Repo, targetWorkspaceId = "_stDeliverFiles", changesetId = changeSet } }, null);

        Assert.False(result.Cancelled);
        Assert.Equal(0, client.getSyncStatus(null).NOutgoing);
        Assert.Equal(1, client.getSyncStatus(null).NLocal);
    }

    [Fact]
    public void AnOutOfSyncSandboxStopsTheCheckInOperationWithPendingChangesAndIsReloadedWithout()
    {
        string first = NewSandbox("sync-first"), second = NewSandbox("sync-second");
        var a = Client(first);
        var b = Client(second);
        Load(a, first, "_wsShared", "_stShared", "_cShared");
        Load(b, second, "_wsShared", "_stShared", "_cShared");
        File.WriteAllText(Path.Combine(first, "comp", "a.txt"), "from first");
        CheckIn(a, first, Path.Combine(first, "comp", "a.txt"), "first");
        ParmsOutOfSyncInstructions outOfSync = new OutOfSyncDilemma().Instruction;
        string pending = Path.Combine(second, "comp", "b.txt");
        File.WriteAllText(pending, "pending");

        var checkIn = new CheckInOperation(new List<WorkspaceArtifact> { new WorkspaceArtifact(second, b.getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == "_wsShared")) }, null, null, "pending");
        Assert.False(checkIn.Run(null));
        Assert.Equal("_cShared", checkIn.Result.OutOfSyncShares.Single().ComponentItemId);

        File.Delete(pending);
        var delivered = b.postDeliver(new ParmsDeliver
        {
            deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws("_wsShared"), targetWorkspace = Ws("_stShared") } },
            outOfSyncInstructions = outOfSync,
        }, null);
        Assert.False(delivered.Cancelled);
        Assert.Equal("from first", File.ReadAllText(Path.Combine(second, "comp", "a.txt")));
    }

    [Fact]
    public void AcceptBringsADeliveredChangeSetIntoAnotherSandbox()
    {
        string mine = NewSandbox("accept-mine"), theirs = NewSandbox("accept-theirs");
        var me = Client(mine);
        var other = Client(theirs);
        Load(me, mine, "_wsAcceptMine", "_stAccept", "_cAccept");
        Load(other, theirs, "_wsAcceptTheirs", "_stAccept", "_cAccept");
        File.WriteAllText(Path.Combine(mine, "comp", "shared.txt"), "from me");
        string changeSet = CheckIn(me, mine, Path.Combine(mine, "comp", "shared.txt"), "share");
        FilesystemClient.DefaultInstance.Deliver(mine, new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws("_wsAcceptMine"), targetWorkspace = Ws("_stAccept") } } }, null);
        Assert.Equal(1, other.getSyncStatus(null).NIncoming);

        var result = FilesystemClient.DefaultInstance.WorkspaceUpdate(new ParmsWorkspaceUpdate
        {
            workspaceAcceptDetailed = new[] { new ParmsWorkspaceAcceptDetailed { workspace = Ws("_wsAcceptTheirs"), sourceWorkspace = Ws("_stAccept"), changeSetItemIds = new[] { changeSet } } },
        }, null);

        Assert.False(result.Cancelled);
        Assert.Equal("from me", File.ReadAllText(Path.Combine(theirs, "comp", "shared.txt")));
        Assert.Equal(0, other.getSyncStatus(null).NIncoming);
    }

    [Fact]
    public void ARenamedFileReachesTheOtherSandboxUnderItsNewName()
    {
        string mine = NewSandbox("rename-mine"), theirs = NewSandbox("rename-theirs");
        Load(Client(mine), mine, "_wsRenameMine", "_stRename", "_cRename");
        Load(Client(theirs), theirs, "_wsRenameTheirs", "_stRename", "_cRename");
        File.WriteAllText(Path.Combine(mine, "comp", "old.txt"), "text");
        CheckIn(Client(mine), mine, Path.Combine(mine, "comp", "old.txt"), "add");

        FilesystemClient.DefaultInstance.Rename(mine, Path.Combine(mine, "comp", "old.txt"), Path.Combine(mine, "comp", "new.txt"), null);
        string changeSet = CheckIn(Client(mine), mine, Path.Combine(mine, "comp"), "rename");
        FilesystemClient.DefaultInstance.Deliver(mine, new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws("_wsRenameMine"), targetWorkspace = Ws("_stRename") } } }, null);
        FilesystemClient.DefaultInstance.WorkspaceUpdate(new ParmsWorkspaceUpdate
        {
            workspaceAcceptDetailed = new[] { new ParmsWorkspaceAcceptDetailed { workspace = Ws("_wsRenameTheirs"), sourceWorkspace = Ws("_stRename") } },
        }, null);

        Assert.False(File.Exists(Path.Combine(theirs, "comp", "old.txt")));
        Assert.Equal("text", File.ReadAllText(Path.Combine(theirs, "comp", "new.txt")));
    }

    [Fact]
    public void SubcomponentsAreAddedUnderTheirParentAndRemovedAgain()
    {
        string sandbox = NewSandbox("subcomponents");
        var client = Client(sandbox);
        Load(client, sandbox, "_wsSub", "_stSub", "_cParent");
        FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, Repository, "_wsSub",
            new[] { new FilesystemClient.FoldersInComponent("_cChild", new[] { "_root_cChild" }) }, false, false, "child", null);
        var workspace = new com.ibm.team.scm.Workspace { ItemId = "_wsSub", Properties = new com.ibm.team.scm.Property[0] };

        var tree = FilesystemClient.DefaultInstance.AddSubcomponents(Repository, workspace, "_cParent", new[] { "_cChild" }, null);

        var parent = Assert.Single(tree);
        Assert.Equal("_cParent", parent.ItemId);
        Assert.Equal("_cChild", Assert.Single(SubcomponentsUtil.GetAllChildComponents(parent, false)).ItemId);

        tree = FilesystemClient.DefaultInstance.RemoveAsSubcomponent(Repository, workspace, "_cParent", new[] { "_cChild" }, null);

        Assert.Equal(new[] { "_cChild", "_cParent" }, tree.Select(c => c.ItemId).OrderBy(x => x));
    }

    [Fact]
    public void UndoPutsBackTheLoadedContent()
    {
        string sandbox = NewSandbox("undo");
        var client = Client(Connect(sandbox));
        Load(client, sandbox, "_wsUndo", "_stUndo", "_cUndo");
        string file = Path.Combine(sandbox, "comp", "a.txt");
        File.WriteAllText(file, "kept");
        CheckIn(client, sandbox, file, "base");
        File.WriteAllText(file, "scratch");

        client.postUndoLocalChanges(new ParmsUndoLocalChanges
        {
            undoRequests = new[] { new ParmsUndoLocalChangesRequest { sandboxPath = sandbox, workspace = Ws("_wsUndo"), componentItemId = "_cUndo" } },
        }, null);

        Assert.Equal("kept", File.ReadAllText(file));
        Assert.Equal(0, client.getSyncStatus(null).NLocal);
    }

    [Fact]
    public void LocksAreTakenAndReleased()
    {
        string sandbox = NewSandbox("locks");
        var client = Client(Connect(sandbox));
        Load(client, sandbox, "_wsLocks", "_stLocks", "_cLocks");
        var file = new ParmsVersionable { itemId = "_fileLocked", versionableItemType = "file" };

        var locked = client.postLockResources(new ParmsLockResources { locks = new[] { new ParmsLock { workspace = Ws("_stLocks"), componentItemId = "_cLocks", versionable = file } } }, null);
        Assert.False(locked.Cancelled);
        var mine = client.getLockedResources(null).UserLocks.Single(s => s.StreamItemId == "_stLocks");
        Assert.Equal("_fileLocked", mine.ComponentLockReports.Single().VersionableLocks.Single().VersionableItemId);

        client.postUnlockResources(new ParmsUnlockResources { locks = new[] { new ParmsUnlock { workspace = Ws("_stLocks"), componentItemId = "_cLocks", versionable = file } } }, null);
        Assert.DoesNotContain(client.getLockedResources(null).UserLocks, s => s.StreamItemId == "_stLocks");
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
