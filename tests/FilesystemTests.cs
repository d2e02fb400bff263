/*
 * Integration tests that start a real daemon process per sandbox and drive it through REST
 * proxies, client operations and, in later tests, an in-process repository server. The static
 * constructor runs before any test: it makes a per-run root folder, points SCM_CONFIG_DIRECTORY at
 * its daemons subfolder and installs install and language providers only if none are set.
 * Sandboxes are folders under that root. Load logs the daemon in, sets the flow target and loads
 * one component under "comp", and CheckIn turns one path into exactly one change set.
 * PendingChanges rebuilds the view tree from sync events, and Server bundles an HTTP repository,
 * its services, a logged-in connection and a project area. After each test the instance's Dispose
 * disconnects daemons, and the Daemons fixture kills daemon processes once the class is done.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.preferences;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.fsdaemon;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.client;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;
using Stubs;
using Xunit;

// The filesystem daemon stream: the daemon that FilesystemDaemon starts for a sandbox (the stand-in
// in stubs/ScmDaemon, copied to <test dir>/scmtools/eclipse/scm.exe) and the sandbox jobs called
// on it with their Parms* parameters: load, check-in, deliver and accept through FilesystemClient
// as the program calls them, the rest through FSDaemonRestInvocationProxy's proxies; the Pending
// Changes view's jobs (PendingChangesTreeBuilder over SyncCache), and, with the stand-in repository
// server, locks and the workspace and stream lists and editor.
public partial class FilesystemTests : IClassFixture<FilesystemTests.Daemons>, IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for every test and disposes it afterwards, so this disconnect
    /// runs after each test in the class; later tests reach their daemons again through new
    /// connections.
    /// </summary>
    public void Dispose()
    {
        global::Client.Tests.TestEnvironment.DisconnectDaemons();
    }

    // Ends the daemons the tests started (each registers under <SCM_CONFIG_DIRECTORY>/daemon-<pid>).
    public class Daemons : IDisposable
    {
        /// <summary>
        /// xUnit creates this class fixture once for the test class and disposes it after the last
        /// test, so daemon processes outlive single tests and are killed only here.
        /// </summary>
        public void Dispose()
        {
            // Reading Root runs FilesystemTests' static constructor first, which has already
            // created the daemons folder, so GetDirectories does not fail on a missing path.
            foreach (string dir in Directory.GetDirectories(Path.Combine(Root, "daemons"), "daemon-*"))
            {
                // The process id is the folder name's suffix: "daemon-4312" gives 4312. A suffix
                // that is not a number (FormatException) or a process that has already exited
                // (ArgumentException) is swallowed, so one stale folder does not stop the others
                // from being handled.
                try { Process.GetProcessById(int.Parse(Path.GetFileName(dir).Substring("daemon-".Length))).Kill(); } catch (Exception) { }
            }
        }
    }

    /// <summary>
    /// One connection object shared by the daemon-only tests. It is never logged in here; the login
    /// those tests need goes through the daemon in Load, and its URI only serves as the
    /// repositoryUrl of the Parms* requests.
    /// </summary>
    static readonly ITeamRepository Repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(
        new TeamRepositoryConnectionInfo { RepositoryURI = "https://localhost:9443/ccm", Name = "fs", LoginDisplayName = "alice" });
    /// <summary>
    /// Every Parms* request in the daemon-only tests, and the sandbox history test, name the
    /// repository by this string; tests that use Server name server.Http.RepositoryUri instead.
    /// </summary>
    static readonly string Repo = Repository.ConnectionInfo.RepositoryURI;

    /// <summary>
    /// Install, bin and third-party lookups resolve to the test output directory. That is also the
    /// base from which the running-daemon test builds the path scmtools/eclipse/scm.exe; the JRE
    /// and help paths are left null.
    /// </summary>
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
        /// <summary>
        /// A null language is returned, so no language is chosen for the client environment.
        /// </summary>
        public string GetLanguage() { return null; }
    }

    /// <summary>
    /// Unique per run: the "N" format gives 32 hex digits without dashes, so two runs never share
    /// sandboxes or daemon registration folders.
    /// </summary>
    static readonly string Root = Path.Combine(Path.GetTempPath(), "fsd-tests-" + Guid.NewGuid().ToString("N"));

    static FilesystemTests()
    {
        // The folder is created before the variable is set. Process.Start passes this process's
        // environment on by default, so daemons started later, including the one the
        // running-daemon test launches itself, see the same configuration directory.
        Directory.CreateDirectory(Path.Combine(Root, "daemons"));
        Environment.SetEnvironmentVariable("SCM_CONFIG_DIRECTORY", Path.Combine(Root, "daemons"));
        // Both providers are set only when null, so a provider already installed in the process
        // stays in place.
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
        // CreateDirectory does nothing if the folder exists, so calling NewSandbox twice with one
        // name gives back the same folder with its contents.
        string dir = Path.Combine(Root, name);
        Directory.CreateDirectory(dir);
        return dir;
    }

    static DaemonConnection Connect(string sandbox)
    {
        // Unlike Client(string), this starts a connection object the test holds, which is what
        // gives the test access to ConnectionInfo and NotificationChannel. Start is given no
        // progress monitor.
        var connection = new DaemonConnection(sandbox);
        connection.Start(null);
        return connection;
    }

    static IFilesystemRestClient Client(DaemonConnection connection)
    {
        // Each call on the returned interface is sent as a REST request to the daemon behind this
        // connection.
        return FSDaemonRestInvocationProxy.CreateDaemonProxy<IFilesystemRestClient>(connection);
    }

    // The sandbox's client as FSServiceInterfaceManager reaches it: its copy file area and the
    // daemon started for it.
    static IFilesystemRestClient Client(string sandbox)
    {
        return FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, null);
    }

    static ParmsWorkspace Ws(string id)
    {
        // Used for workspaces and streams alike; a stream id such as "_stDeliver" is passed the
        // same way as a delivery target.
        return new ParmsWorkspace { repositoryUrl = Repo, workspaceItemId = id };
    }

    // A workspace flowing to a stream, with one component loaded into the sandbox.
    static void Load(IFilesystemRestClient client, string sandbox, string workspace, string stream, string component)
    {
        // Load runs three steps in this order: the daemon's login, the workspace's flow target set
        // to the stream, then the load itself.
        client.postLogin(new ParmsLogin { repositoryUrl = Repo, userId = "alice", password = "secret" }, null);
        client.postSetWorkspaceTarget(new ParmsWorkspaceTarget { activeWorkspace = Ws(workspace), targetWorkspace = Ws(stream) }, null);
        // The loaded folder's item id is "_root" plus the component id, so "_cLoad" gives
        // "_root_cLoad". The component is placed under the sandbox's "comp" folder, which Write
        // and every path assertion rely on.
        FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, Repository, workspace,
            new[] { new FilesystemClient.FoldersInComponent(component, new[] { "_root" + component }) }, false, false, "comp", null);
    }

    internal static string CheckIn(IFilesystemRestClient client, string sandbox, string file, string comment)
    {
        // A single request names the sandbox, one path and a new change set comment. The path may
        // be a folder; the rename test checks in the whole "comp" folder to pick up a rename.
        var result = FilesystemClient.DefaultInstance.CheckInChanges(sandbox, new ParmsCheckInChanges
        {
            paths = new[] { new ParmsCheckInShareablesRequest { sandboxPath = sandbox, resourcesToCheckIn = new[] { file }, newChangeSetComment = comment } },
        }, null);
        // A cancelled check-in fails the test here, before the change set count is looked at.
        Assert.False(result.Cancelled);
        // Assert.Single fails when none or more than one change set was committed. Otherwise the
        // committed change set's id is returned, which deliver and accept requests then name.
        return Assert.Single(result.ChangeSetsCommitted);
    }

    [Fact]
    public void DaemonIsStartedAndConnectedForASandbox()
    {
        string sandbox = NewSandbox("start");
        var connection = new DaemonConnection(sandbox);
        bool connected = false;
        // The handler reads IsConnected while the event fires. The first assertion therefore
        // checks that the connection already counts as connected when Connected is raised, and
        // that Start raised it before returning.
        connection.Connected += (sender, e, monitor) => connected = connection.IsConnected;
        connection.Start(null);

        Assert.True(connected);
        Assert.StartsWith("http://localhost:", connection.ConnectionInfo.BaseURI);
        // The key must be exactly 32 upper-case hex characters; lower-case digits or dashes would
        // fail the match.
        Assert.Matches("^[0-9A-F]{32}$", connection.ConnectionInfo.Key);

        // After Stop the same object reports not connected, so Start and Stop act on one
        // connection's state.
        connection.Stop(null);
        Assert.False(connection.IsConnected);
    }

    [Fact]
    public void ARunningDaemonOfTheSandboxIsReachedInsteadOfANewOne()
    {
        string sandbox = NewSandbox("running");
        string scm = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scmtools", "eclipse", "scm.exe");
        // The sandbox path is quoted because it lies under the temp path, which may contain
        // spaces. Redirected output lets the test read what the daemon prints when it starts.
        var running = Process.Start(new ProcessStartInfo(scm, "daemon start \"" + sandbox + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
        try
        {
            // The first output line is skipped. The second is expected to begin with "Key:", so
            // "Key: 0A1B…" gives "0A1B…" after Trim. A shorter line makes Substring throw and
            // fails the test.
            running.StandardOutput.ReadLine();
            string key = running.StandardOutput.ReadLine().Substring("Key:".Length).Trim();

            var connection = Connect(sandbox);

            // An equal key shows that Connect reached the daemon already registered for this
            // sandbox instead of starting a second one.
            Assert.Equal(key, connection.ConnectionInfo.Key);
        }
        finally
        {
            // Kill runs in finally, so the daemon started by hand is ended even when an assertion
            // or the key parsing fails.
            running.Kill();
        }
    }

    [Fact]
    public void AWrongKeyIsRefused()
    {
        var connection = Connect(NewSandbox("key"));
        // The notification channel is opened on the started daemon's own port, taken from BaseURI,
        // so only the key differs from a working connection.
        string port = new Uri(connection.ConnectionInfo.BaseURI).Port.ToString();
        var wrong = new FSDClientNotificationChannel(new FSDaemonConnectionInfo(port, new string('0', 32)));

        // Start must throw WebException. Its Response is cast to HttpWebResponse to read the
        // status, which must be 401 Unauthorized; a missing response would fail the test with a
        // different exception.
        var refused = Assert.Throws<System.Net.WebException>(() => wrong.Start());
        Assert.Equal(System.Net.HttpStatusCode.Unauthorized, ((System.Net.HttpWebResponse)refused.Response).StatusCode);
    }

    [Fact]
    public void LoadPutsTheComponentInTheSandboxAndTheSyncView()
    {
        string sandbox = NewSandbox("load");
        var client = Client(sandbox);

        Load(client, sandbox, "_wsLoad", "_stLoad", "_cLoad");

        // "comp" comes from the load's target folder name, not from the component id.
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
        // The new file is counted as one local change without any explicit refresh of the sandbox.
        Assert.Equal(1, client.getSyncStatus(null).NLocal);

        CheckIn(client, sandbox, Path.Combine(sandbox, "comp", "a.txt"), "first");

        SyncStatusDTO status = client.getSyncStatus(null);
        Assert.Equal(0, status.NLocal);
        // Check-in moves the change from local to outgoing: local goes from 1 to 0 and outgoing
        // from 0 to 1.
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
        // The listener is added after Load, so only notifications raised from here on can set the
        // event.
        connection.NotificationChannel.AddListener("SyncViewDTORefreshNotification", (sender, e) => refreshed.Set());
        File.WriteAllText(Path.Combine(sandbox, "comp", "a.txt"), "one");

        CheckIn(client, sandbox, Path.Combine(sandbox, "comp", "a.txt"), "first");

        // Waits at most ten seconds; false means no SyncViewDTORefreshNotification arrived on the
        // channel in that time.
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
        // This uncommitted file is the pending change that puts the pending-changes dilemma to the
        // deliver.
        File.WriteAllText(Path.Combine(sandbox, "comp", "b.txt"), "pending");
        var deliver = new ParmsDeliver
        {
            deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws("_wsDeliver"), targetWorkspace = Ws("_stDeliver") } },
            pendingChangesDilemmaHandler = new ParmsPendingChangesDilemmaHandler { pendingChangesInstruction = "cancel" },
        };

        // With the "cancel" instruction the deliver reports Cancelled, and the change set stays
        // outgoing.
        Assert.True(FilesystemClient.DefaultInstance.Deliver(sandbox, deliver, null).Cancelled);
        Assert.Equal(1, client.getSyncStatus(null).NOutgoing);

        // The same request object is changed and sent again; with "continue" the deliver goes past
        // b.txt and the outgoing count drops to 0. The order matters: run the other way round
        // there would be nothing left to cancel.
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
        // All five dilemma handlers come from the default deliver answers; none is set up by the
        // test.
        var dilemmas = com.ibm.team.scm.ui.util.DeliverDilemmas.GetDefaultDeliverDilemmas();

        // Only the single change set named in OutgoingFileSyncInformation is delivered, with
        // source and target given as the workspace and its stream on one repository.
        var result = FilesystemClient.DefaultInstance.DeliverFiles(sandbox, dilemmas.deliverDilemmaHandler, dilemmas.pendingChangesDilemmaHandler,
            dilemmas.outOfSyncInstructions, dilemmas.sandboxUpdateDilemmaHandler, dilemmas.deliveryRequiresHistoryReorderingDilemmaHandler,
            new[] { new OutgoingFileSyncInformation { sourceRepositoryURI = Repo, sourceWorkspaceId = "_wsDeliverFiles", targetRepositoryURI = Repo, targetWorkspaceId = "_stDeliverFiles", changesetId = changeSet } }, null);

        Assert.False(result.Cancelled);
        Assert.Equal(0, client.getSyncStatus(null).NOutgoing);
        // b.txt stays a local change after the deliver, so the defaults deliver past pending
        // changes without checking them in.
        Assert.Equal(1, client.getSyncStatus(null).NLocal);
    }

    [Fact]
    public void AnOutOfSyncSandboxStopsTheCheckInOperationWithPendingChangesAndIsReloadedWithout()
    {
        string first = NewSandbox("sync-first"), second = NewSandbox("sync-second");
        var a = Client(first);
        var b = Client(second);
        Load(a, first, "_wsShared", "_stShared", "_cShared");
        // Both sandboxes load the same workspace, so once the first checks in, the second sandbox
        // no longer matches its workspace.
        Load(b, second, "_wsShared", "_stShared", "_cShared");
        File.WriteAllText(Path.Combine(first, "comp", "a.txt"), "from first");
        CheckIn(a, first, Path.Combine(first, "comp", "a.txt"), "first");
        // The default instruction of a new OutOfSyncDilemma, kept for the later deliver.
        ParmsOutOfSyncInstructions outOfSync = new OutOfSyncDilemma().Instruction;
        string pending = Path.Combine(second, "comp", "b.txt");
        File.WriteAllText(pending, "pending");

        // The artifact is built from the second sandbox's own sync view, so the check-in of its
        // pending b.txt runs where the out-of-sync share is.
        var checkIn = new CheckInOperation(new List<WorkspaceArtifact> { new WorkspaceArtifact(second, b.getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == "_wsShared")) }, null, null, "pending");
        Assert.False(checkIn.Run(null));
        // The failed operation's result names the out-of-sync share by component, here the one
        // component both sandboxes loaded.
        Assert.Equal("_cShared", checkIn.Result.OutOfSyncShares.Single().ComponentItemId);

        // The pending file is removed first, so the deliver carrying the out-of-sync instructions
        // runs with no pending changes in the sandbox.
        File.Delete(pending);
        var delivered = b.postDeliver(new ParmsDeliver
        {
            deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws("_wsShared"), targetWorkspace = Ws("_stShared") } },
            outOfSyncInstructions = outOfSync,
        }, null);
        Assert.False(delivered.Cancelled);
        // The second sandbox now holds the first's content, showing it was brought back in sync
        // during the deliver.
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
        // The other workspace flows to the same stream, so the delivered change set shows as one
        // incoming change set there.
        Assert.Equal(1, other.getSyncStatus(null).NIncoming);

        // The detailed accept names the stream as source and the single change set to take.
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

        // The rename goes through the daemon rather than File.Move, so it is recorded as a move of
        // the same file and not as a delete plus an add.
        FilesystemClient.DefaultInstance.Rename(mine, Path.Combine(mine, "comp", "old.txt"), Path.Combine(mine, "comp", "new.txt"), null);
        // The parent folder is checked in so that the change set includes the rename.
        string changeSet = CheckIn(Client(mine), mine, Path.Combine(mine, "comp"), "rename");
        FilesystemClient.DefaultInstance.Deliver(mine, new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws("_wsRenameMine"), targetWorkspace = Ws("_stRename") } } }, null);
        // The accept names no change sets; the assertions show that the rename reached the other
        // sandbox with it.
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
        // The child is loaded into its own "child" folder beside "comp", in the same workspace.
        FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, Repository, "_wsSub",
            new[] { new FilesystemClient.FoldersInComponent("_cChild", new[] { "_root_cChild" }) }, false, false, "child", null);
        // A Workspace value with just the id and an empty property list is enough for the
        // subcomponent calls.
        var workspace = new com.ibm.team.scm.Workspace { ItemId = "_wsSub", Properties = new com.ibm.team.scm.Property[0] };

        var tree = FilesystemClient.DefaultInstance.AddSubcomponents(Repository, workspace, "_cParent", new[] { "_cChild" }, null);

        // After adding, the result has one root, the parent, with the child below it.
        var parent = Assert.Single(tree);
        Assert.Equal("_cParent", parent.ItemId);
        Assert.Equal("_cChild", Assert.Single(SubcomponentsUtil.GetAllChildComponents(parent, false)).ItemId);

        tree = FilesystemClient.DefaultInstance.RemoveAsSubcomponent(Repository, workspace, "_cParent", new[] { "_cChild" }, null);

        // After removal, both components are roots again. Sorting by id gives "_cChild" before
        // "_cParent", so the result does not depend on the order returned.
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

        // The undo request names the sandbox, workspace and component; no single file is named.
        client.postUndoLocalChanges(new ParmsUndoLocalChanges
        {
            undoRequests = new[] { new ParmsUndoLocalChangesRequest { sandboxPath = sandbox, workspace = Ws("_wsUndo"), componentItemId = "_cUndo" } },
        }, null);

        Assert.Equal("kept", File.ReadAllText(file));
        // Undo puts back the checked-in content "kept" and leaves no local change.
        Assert.Equal(0, client.getSyncStatus(null).NLocal);
    }

    [Fact]
    public void LocksAreTakenAndReleased()
    {
        string sandbox = NewSandbox("locks");
        var client = Client(Connect(sandbox));
        Load(client, sandbox, "_wsLocks", "_stLocks", "_cLocks");
        // The file is named by an item id and a type only; it is not written into the sandbox.
        var file = new ParmsVersionable { itemId = "_fileLocked", versionableItemType = "file" };

        var locked = client.postLockResources(new ParmsLockResources { locks = new[] { new ParmsLock { workspace = Ws("_stLocks"), componentItemId = "_cLocks", versionable = file } } }, null);
        Assert.False(locked.Cancelled);
        // Locks come back grouped by stream, then component, then file. The test picks the group
        // for "_stLocks" and expects one component holding one locked file.
        var mine = client.getLockedResources(null).UserLocks.Single(s => s.StreamItemId == "_stLocks");
        Assert.Equal("_fileLocked", mine.ComponentLockReports.Single().VersionableLocks.Single().VersionableItemId);

        client.postUnlockResources(new ParmsUnlockResources { locks = new[] { new ParmsUnlock { workspace = Ws("_stLocks"), componentItemId = "_cLocks", versionable = file } } }, null);
        // Once its last lock is released, the stream's group disappears from the list.
        Assert.DoesNotContain(client.getLockedResources(null).UserLocks, s => s.StreamItemId == "_stLocks");
    }

    [Fact]
    public void SandboxHistoryKeepsTheWorkspacesItTracks()
    {
        string sandbox = NewSandbox("history");
        var history = SandboxHistoryPersistenceManager.DefaultInstance;
        // The sandbox is stored before a workspace is tracked for it.
        history.StoreSandboxHistoryEntry(new SandboxWorkingCopy(sandbox));
        history.AddTrackedWorkspaceToSandbox(new TrackedWorkspaceData(sandbox, Repo, "_wsTracked"));

        Assert.Contains(history.GetSandboxHistory(), s => s.DisplayName == sandbox);
        Assert.Equal("_wsTracked", history.GetTrackedRepositoryWorkspacesForSandbox(sandbox, Repo).Single().WorkspaceId);
    }

    static string Write(string sandbox, string name, string text)
    {
        // The file goes into the loaded "comp" folder; before a load that folder is missing and
        // WriteAllText throws.
        string file = Path.Combine(sandbox, "comp", name);
        File.WriteAllText(file, text);
        return file;
    }

    static IEnumerable<PCTreeItem> Nodes(PCTreeItem node)
    {
        // Depth first and in pre-order, without the starting node: a root holding workspace W with
        // component C gives W, then C. The sequence is lazy, so it is walked again on each
        // enumeration.
        return node.Cast<PCTreeItem>().SelectMany(child => new[] { child }.Concat(Nodes(child)));
    }

    static ComponentArtifact ComponentOf(PCTreeItem node)
    {
        // Walks up through Parent until it reaches a COMPONENT node. A node with no component
        // above it ends on a null parent and throws.
        return node.Type == PCTreeItemType.COMPONENT ? (ComponentArtifact)node.ToArtifact() : ComponentOf(node.Parent);
    }

    // The Pending Changes view of a sandbox: the sandbox's sync cache made current (as the provider
    // does for an open solution), each sync view its event carries turned into the tree by
    // PendingChangesTreeBuilder.
    sealed class PendingChanges : IDisposable
    {
        readonly string sandbox;
        /// <summary>
        /// Sync view events arrive on the mediator's thread and are taken by Tree on the test
        /// thread; the blocking collection hands them across.
        /// </summary>
        readonly BlockingCollection<SyncViewDTO> views = new BlockingCollection<SyncViewDTO>();

        public PendingChanges(string sandbox)
        {
            this.sandbox = sandbox;
            // The handler is added before the sandbox is made current, so a view raised during
            // SetCurrentCopyFileArea is not lost.
            SyncEventsMediator.DefaultInstance.SyncViewEvent += OnSyncView;
            new SyncCache_Common().SetCurrentCopyFileArea(sandbox, null);
        }

        void OnSyncView(object sender, SyncEventsMediator.SyncViewEventArgs e)
        {
            // Only views for this exact sandbox path are kept; events for other copy file areas or
            // with no view are dropped.
            if (e.CFA == sandbox && e.SyncViewDTO != null) views.Add(e.SyncViewDTO);
        }

        // The tree of the first view raised that shows what is looked for.
        public PCTreeItem Tree(Func<IEnumerable<PCTreeItem>, bool> shows)
        {
            // Each wait lasts up to 30 seconds. A view that doesn't show what is looked for is
            // dropped, so the whole call can take longer while views keep coming, and it throws
            // only after 30 seconds with none.
            while (views.TryTake(out SyncViewDTO view, 30000))
            {
                // Every view is built into a fresh root, so the nodes of earlier views never mix
                // into the tree being checked.
                var root = new PCTreeItem(string.Empty, PCTreeItemType.RootElement, null, null);
                PendingChangesTreeBuilder.BuildTree(root, view, sandbox, PendingChangesViewMode.FULL);
                if (shows(Nodes(root))) return root;
            }
            throw new TimeoutException("No sync view shows it");
        }

        public void Dispose()
        {
            // The mediator is a shared default instance; without this the handler would keep
            // adding views after the test.
            SyncEventsMediator.DefaultInstance.SyncViewEvent -= OnSyncView;
        }
    }

    [Fact]
    public void PendingChangesShowsALoadedWorkspaceAndItsComponent()
    {
        string other = NewSandbox("pc-load-other"), sandbox = NewSandbox("pc-load");
        // A change set is checked in from another sandbox first, so the workspace already has
        // content when this sandbox loads it.
        Load(Client(other), other, "_wsPcLoad", "_stPcLoad", "_cPcLoad");
        CheckIn(Client(other), other, Write(other, "a.txt", "one"), "first");
        using (var view = new PendingChanges(sandbox))
        {
            Load(Client(sandbox), sandbox, "_wsPcLoad", "_stPcLoad", "_cPcLoad");

            // The root holds exactly one workspace node; Single fails if the view lists more.
            PCTreeItem workspace = (PCTreeItem)view.Tree(nodes => nodes.Any(n => n.Type == PCTreeItemType.COMPONENT)).Single();
            Assert.Equal("_wsPcLoad", ((WorkspaceSyncDTO)workspace.Handle).WorkspaceItemId);
            Assert.Equal("_cPcLoad", ((ComponentSyncDTO)((PCTreeItem)workspace.Single()).Handle).ComponentItemId);
        }
    }

    [Fact]
    public void SelectedNewAndEditedFilesCheckInAndShowAsTheOutgoingChangeSet()
    {
        string sandbox = NewSandbox("pc-checkin");
        Load(Client(sandbox), sandbox, "_wsPcCheckIn", "_stPcCheckIn", "_cPcCheckIn");
        string edited = Write(sandbox, "a.txt", "one");
        CheckIn(Client(sandbox), sandbox, edited, "first");
        using (var view = new PendingChanges(sandbox))
        {
            File.WriteAllText(edited, "two");
            string added = Write(sandbox, "b.txt", "new");
            // The daemon is told about both paths, so the edit and the new file show up in the
            // next sync views.
            FilesystemClient.DefaultInstance.RefreshResources(sandbox, new[] { edited, added }, null);
            // Local changes appear as IncomingChangeResource nodes; the test waits for a view with
            // both and selects exactly those.
            List<PCTreeItem> selected = Nodes(view.Tree(nodes => nodes.Count(n => n.Type == PCTreeItemType.IncomingChangeResource) == 2))
                .Where(n => n.Type == PCTreeItemType.IncomingChangeResource).ToList();

            Assert.True(new CheckInOperation(null, null, TreeItemsToArtifactsUtil.TreeItemToCheckInArtifact(selected, null, false), null).Run(null));

            // The second wait is for the view that has a change set holding both files; views from
            // in between are skipped.
            var tree = Nodes(view.Tree(nodes => nodes.Any(n => n.Type == PCTreeItemType.ChangeSet && n.Count == 2))).ToList();
            Assert.Equal(new[] { "a.txt", "b.txt" }, tree.Single(n => n.Type == PCTreeItemType.ChangeSet).Select(n => n.Name).OrderBy(n => n));
            // Once checked in, no local change nodes are left in that view.
            Assert.DoesNotContain(tree, n => n.Type == PCTreeItemType.IncomingChangeResource);
        }
    }

    // The auto-lock options the package start gives the SCM client (its option page's values).
    class AutoLockOptions : IAutoLockOptions
    {
        /// <summary>
        /// No prompt is asked for before locking. The other values stay at their defaults, and Save
        /// keeps nothing.
        /// </summary>
        public bool PromptNotifyBeforeLock { get { return false; } }
        public bool EnableAutoLock { get; set; }
        public string DeliverLockedAction { get; set; }
        public string SuspendLockedAction { get; set; }
        public string DiscardLockedAction { get; set; }
        public string UndoLockedAction { get; set; }
        public string ResumeLockedAction { get; set; }
        public void Save() { }
    }

    [Fact]
    public void UndoOfASelectedFileRestoresIt()
    {
        // ScmClient.DefaultInstance is shared across the process; options are installed only when
        // none are set, so a value set earlier stays.
        ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions();
        string sandbox = NewSandbox("pc-undo");
        Load(Client(sandbox), sandbox, "_wsPcUndo", "_stPcUndo", "_cPcUndo");
        string file = Write(sandbox, "a.txt", "kept");
        CheckIn(Client(sandbox), sandbox, file, "first");
        using (var view = new PendingChanges(sandbox))
        {
            File.WriteAllText(file, "scratch");
            FilesystemClient.DefaultInstance.RefreshResources(sandbox, new[] { file }, null);
            // The first local change node in the first view showing one is the edited file, the
            // only file changed since the check-in.
            PCTreeItem change = Nodes(view.Tree(nodes => nodes.Any(n => n.Type == PCTreeItemType.IncomingChangeResource))).First(n => n.Type == PCTreeItemType.IncomingChangeResource);

            // The artifact pairs the node's component, found by walking up the tree, with its
            // handle cast to LocalChangeSyncDTO. The cast holds because local change nodes carry
            // that type.
            Assert.True(new UndoLocalChangesOperation(new List<LocalChangeArtifact> { new LocalChangeArtifact(ComponentOf(change), (LocalChangeSyncDTO)change.Handle) }).Run(null));

            Assert.Equal("kept", File.ReadAllText(file));
        }
    }

    [Fact]
    public void AnAcceptIsStoppedByAPendingChangeInTheAcceptingSandbox()
    {
        string mine = NewSandbox("accept-stop-mine"), theirs = NewSandbox("accept-stop-theirs");
        Load(Client(mine), mine, "_wsStopMine", "_stStop", "_cStop");
        Load(Client(theirs), theirs, "_wsStopTheirs", "_stStop", "_cStop");
        CheckIn(Client(mine), mine, Write(mine, "shared.txt", "from me"), "share");
        FilesystemClient.DefaultInstance.Deliver(mine, new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws("_wsStopMine"), targetWorkspace = Ws("_stStop") } } }, null);
        // The pending file is written only in the accepting sandbox, after the deliver has made a
        // change set incoming there.
        Write(theirs, "pending.txt", "pending");
        var accepting = new WorkspaceArtifact(theirs, Client(theirs).getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == "_wsStopTheirs"));

        var accept = new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact> { accepting }, new List<ComponentArtifact>(), new List<BaselineArtifact>(), new List<ChangeSetArtifact>());

        // The operation reports failure, and shared.txt never reaches the sandbox.
        Assert.False(accept.Run(null));
        Assert.False(File.Exists(Path.Combine(theirs, "comp", "shared.txt")));
    }

    [Fact]
    public void AnAcceptRunAsADeliverFromTheIncomingSideIsStoppedByAPendingChange()
    {
        ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions();
        string mine = NewSandbox("accept-inverted-mine"), theirs = NewSandbox("accept-inverted-theirs");
        Load(Client(mine), mine, "_wsInvertedMine", "_stInverted", "_cInverted");
        Load(Client(theirs), theirs, "_wsInvertedTheirs", "_stInverted", "_cInverted");
        CheckIn(Client(mine), mine, Write(mine, "shared.txt", "from me"), "share");
        FilesystemClient.DefaultInstance.Deliver(mine, new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws("_wsInvertedMine"), targetWorkspace = Ws("_stInverted") } } }, null);
        Write(theirs, "pending.txt", "pending");
        var accepting = new WorkspaceArtifact(theirs, Client(theirs).getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == "_wsInvertedTheirs"));

        // Same setup as the previous test, but the accept is run as an inverted deliver.
        var accept = new AcceptAsInvertedDeliverOperation(new List<WorkspaceArtifact> { accepting }, new List<ComponentArtifact>(), new List<BaselineArtifact>(), new List<ChangeSetArtifact>());

        Assert.False(accept.Run(null));
        // The change set is still incoming, so nothing was accepted.
        Assert.Equal(1, Client(theirs).getSyncStatus(null).NIncoming);
    }

    // The stand-in repository server with its SCM and process services, a user and a project area;
    // the user's connection logs in, and the daemons with it.
    sealed class Server : IDisposable
    {
        /// <summary>
        /// The HTTP repository the SCM and process services are attached to; disposing the Server
        /// disposes it.
        /// </summary>
        public readonly RepositoryServer Http = new RepositoryServer();
        public readonly ITeamRepository Repository;
        public readonly ProjectAreaWorkingCopy ProjectArea;
        public readonly ScmServices Scm;
        public readonly ProcessServices Process = new ProcessServices();

        public string ProjectAreaId { get { return ProjectArea.DTO.ItemId; } }

        public Server(string name)
        {
            // The user is added before the connection logs in with the same credentials.
            Http.AddUser("bob", "pw");
            Scm = new ScmServices(Http);
            Process.Register(Http);
            // The project area is named "Project " plus the server name, so "sync-removed" gives
            // "Project sync-removed".
            string projectArea = Process.AddProjectArea("Project " + name);
            Repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
                { RepositoryURI = Http.RepositoryUri, Name = name, LoginDisplayName = "bob", Password = "pw", ConnectionTimeout = 30 });
            // Login is done before the project area is fetched, since that fetch goes through this
            // connection.
            Repository.Login(null);
            ProjectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(Repository, projectArea, null);
        }

        // A stream of the project area made by the new stream wizard's call, a component added to it
        // in the stream editor, and the user's workspace made from the stream by the new workspace
        // wizard's call.
        public WorkspaceWorkingCopy WorkspaceOnStream(out StreamWorkingCopy stream, out string component)
        {
            // The stream "Main" is owned by the project area and starts with no components.
            stream = FilesystemClient.DefaultInstance.CreateStream(Repository, "Main", null, ProjectAreaId, ScmClient.PROJECT_AREA, null, new List<com.ibm.team.scm.Component>(), null, null);
            var add = new ComponentEditChanges { ComponentChangesPresent = true };
            add.NewComponents.Add("Core");
            // Saving the stream with one new component "Core" returns the stream's components;
            // Single takes its id, which the workspace is then made with.
            component = FilesystemClient.DefaultInstance.SaveChangesToWorkspace(Repository, stream.DTO.ItemId, "Main", null, true, null, null, null, null, add, null, null, null, null).Components.Single().ItemId;
            // The workspace "Mine" is created from the stream with the new component, so it starts
            // in step with the stream.
            return FilesystemClient.DefaultInstance.CreateWorkspace(Repository, "Mine", null, stream.DTO, new List<string> { component }, null);
        }

        // The workspace's component loaded into the sandbox (under "comp") with this login.
        public void Load(string sandbox, string workspace, string component)
        {
            // Same folder convention as the static Load ("_root" plus the id, under "comp"), but
            // through this server's logged-in connection. No daemon login or flow target call is
            // made.
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, Repository, workspace,
                new[] { new FilesystemClient.FoldersInComponent(component, new[] { "_root" + component }) }, false, false, "comp", null);
        }

        public void Dispose()
        {
            Http.Dispose();
        }
    }

    // MWDataProvider and StreamDataProvider hang their results on WPF tree nodes, which Mono can't
    // load: the registry calls they make are driven.
    [Fact]
    public void MyRepositoryWorkspacesAndAProjectAreasStreamsListWithTheirComponents()
    {
        using (var server = new Server("lists"))
        {
            WorkspaceWorkingCopy created = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);

            // Exactly one repository workspace belongs to the logged-in user, the one just
            // created.
            WorkspaceWorkingCopy mine = WorkspaceRegistry.DefaultInstance.GetCurrentContributorRepositoryWorkspaces(server.Repository, true, null).Single();
            Assert.Equal(created.DTO.ItemId, mine.DTO.ItemId);
            // The workspace's component hierarchy holds only the component added to the stream.
            Assert.Equal(core, WorkspaceRegistry.DefaultInstance.GetComponentHierarchyForWorkspace(mine, true, null).Cast<ComponentWorkingCopy>().Single().ItemId);
            // RefreshStreams lists the project area's streams; only "Main" exists.
            StreamWorkingCopy stream = WorkspaceRegistry.DefaultInstance.RefreshStreams(server.ProjectArea, null).Single();
            Assert.Equal(main.DTO.ItemId, stream.DTO.ItemId);
            Assert.Equal("Core", WorkspaceRegistry.DefaultInstance.GetComponentsForStream(stream, null).Single().Name);
        }
    }

    // A component's read scope deferring to a project area or access group that the server
    // leaves out of its names (unreadable): My Components and a project area's components.
    [Fact]
    public void ComponentsDeferringToWhatTheServerDoesNotNameAreListed()
    {
        using (var server = new Server("mycomponents"))
        {
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(server.Repository).ItemId;
            // Two components are owned by the logged-in contributor and one by the project area.
            string mine = server.Scm.AddComponent("Mine", "com.ibm.team.repository", "Contributor", bob);
            string grouped = server.Scm.AddComponent("Grouped", "com.ibm.team.repository", "Contributor", bob);
            string shared = server.Scm.AddComponent("Shared", "com.ibm.team.process", "ProjectArea", server.ProjectAreaId);
            // Read access for each component is changed to defer to an item the server does not
            // name.
            FilesystemClient.DefaultInstance.ChangeComponentAccess(server.Repository, mine, VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE, "_unreadable", null);
            FilesystemClient.DefaultInstance.ChangeComponentAccess(server.Repository, grouped, VisibilityData.ACCESS_GROUP_SCOPE, "_unreadableGroup", null);
            FilesystemClient.DefaultInstance.ChangeComponentAccess(server.Repository, shared, VisibilityData.ACCESS_GROUP_SCOPE, "_unreadableGroup", null);

            // Only the two contributor-owned components are listed for the user, each with the id
            // it defers to. Ordinal sorting puts "Grouped…" before "Mine…".
            Assert.Equal(new[] { "Grouped _unreadableGroup", "Mine _unreadable" }, WorkspaceRegistry.DefaultInstance.GetComponentsForContributor(server.Repository, true, null)
                .Select(c => c.Name + " " + c.VisibilityDefersToItemId).OrderBy(n => n, StringComparer.Ordinal));
            // The project area's list holds only its own component, still with its deferring id.
            Assert.Equal("_unreadableGroup", WorkspaceRegistry.DefaultInstance.GetComponentsForProjectArea(server.ProjectArea, null).Single().VisibilityDefersToItemId);
        }
    }

    [Fact]
    public void AComponentRemovedInTheWorkspaceEditorsSaveLeavesTheWorkspace()
    {
        using (var server = new Server("editor"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            List<ComponentWorkingCopy> components = WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspace(workspace, true, null);
            var remove = new ComponentEditChanges { ComponentChangesPresent = true };
            // The workspace's only component is picked by id to be removed.
            remove.ComponentsToBeDeleted.Add(components.Single(c => c.ItemId == core));

            // The save gets the current component list together with the removal.
            FilesystemClient.DefaultInstance.SaveChangesToWorkspace(server.Repository, workspace.DTO.ItemId, "Mine", null, false, null, null, null, components, remove, null, null, null, null);

            // Workspace details read back from the server show no components left.
            Assert.Empty(FilesystemClient.DefaultInstance.GetWorkspaceDetails(server.Repository, workspace.DTO.ItemId, true, false, null).Components);
        }
    }

    [Fact]
    public void AFileIsLockedInTheStreamAndUnlocked()
    {
        using (var server = new Server("locks"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("locks-file");
            var client = Client(sandbox);
            server.Load(sandbox, workspace.DTO.ItemId, core);
            Write(sandbox, "a.txt", "one");
            var file = PendingFile(sandbox, "a.txt");

            // The lock is taken through the operation on a file wrapper for a.txt in the loaded
            // sandbox.
            Assert.True(new LockResourcesOperation(new List<FileItemWrapper> { file }).Run(null));
            // The daemon reports the lock under the stream the workspace flows to, not under the
            // workspace.
            var locked = client.getLockedResources(null).UserLocks.Single(l => l.StreamItemId == main.DTO.ItemId).ComponentLockReports.Single();
            Assert.Equal(file.FileItemId, locked.VersionableLocks.Single().VersionableItemId);
            // The server's lock search of the stream lists it too, held by the user.
            var search = new LocksSearchData("locks", new Dictionary<string, string> { { main.DTO.ItemId, server.Http.RepositoryUri } });
            search.Compute(null);
            LockWrapper found = ((LockViewObject)Assert.Single(search.SearchEntries)).Lock;
            Assert.Equal(file.FileItemId, found.FileItemId);
            // The lock is held by the contributor logged in on the server's connection.
            Assert.Equal(TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(server.Repository).ItemId, found.ContributorItemId);

            Assert.True(new UnlockResourcesOperation(null, new List<FileItemWrapper> { file }).Run(null));
            Assert.DoesNotContain(client.getLockedResources(null).UserLocks, l => l.StreamItemId == main.DTO.ItemId);
            // The search is computed again after the unlock; without this its old entry would
            // still be listed.
            search.Compute(null);
            Assert.Empty(search.SearchEntries);
        }
    }
}
