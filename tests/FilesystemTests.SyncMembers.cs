/*
 * Uses the shared Server fixture to check what the daemon's sync view reports for a workspace
 * beyond its change sets. Components are added through SaveChangesToWorkspace on the stream or on
 * the workspace. The sync status, sync view, file browser input and sync cache are then asked
 * about them while the sandbox is current. Dirty components arrive as mediator events in a
 * blocking queue, which Dirty drains until one set matches; the handler is removed in a finally
 * block because the mediator is a shared instance. The lock test logs a second user into its own
 * daemon, locks the component in the stream and waits for the browser root's children to load
 * before reading the overlay.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using Xunit;

// The stand-in daemon's sync view members of a workspace's components beyond their change sets:
// a component added in the stream is incoming (the file browser opens it in the stream, the
// change summary's default workspace is the stream), one added to the workspace outgoing, both
// counted by the sync status; a component changed since its baseline is marked dirty for the
// Team Artifacts' baseline decoration (SyncEventsMediator's DirtyComponentsEvent); a component
// locked in the stream by another user is decorated as the team's lock in the repository file
// browser (RepositoryItemViewModel).
public partial class FilesystemTests
{
    /// <summary>
    /// Adds one new component by name to a workspace, or to a stream when stream is true, in a
    /// single save. The new item id is found by name among the saved components, so Single throws
    /// if the name is missing or appears twice.
    /// </summary>
    static string AddComponent(Server server, string workspaceItemId, string name, bool stream, string newComponent)
    {
        var add = new ComponentEditChanges { ComponentChangesPresent = true };
        add.NewComponents.Add(newComponent);
        return FilesystemClient.DefaultInstance.SaveChangesToWorkspace(server.Repository, workspaceItemId, name, null, stream, null, null, null, null, add, null, null, null, null)
            .Components.Single(c => c.Name == newComponent).ItemId;
    }

    [Fact]
    public void AComponentAddedInTheStreamIsIncomingAndOneAddedToTheWorkspaceOutgoing()
    {
        using (var server = new Server("sync-added"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("sync-added");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            // Version identifier options are set on the shared client before the sync view is
            // read.
            ScmClient.DefaultInstance.VersionIdentifierOptions = DefaultVersionIdentifierOptions.Instance;
            // Docs is added to the stream (saved as "Main") and Tools to the workspace (saved as
            // "Mine"), so one is incoming and the other outgoing.
            string docs = AddComponent(server, main.DTO.ItemId, "Main", true, "Docs");
            string tools = AddComponent(server, workspace.DTO.ItemId, "Mine", false, "Tools");

            // Both additions count as component changes, which gives 2.
            Assert.Equal(2, FilesystemClient.DefaultInstance.GetSyncStatusForSandbox(sandbox).NComponentChanges);
            WorkspaceSyncDTO synced = Client(sandbox).getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == workspace.DTO.ItemId);
            var wrapper = new WorkspaceWrapper(server.Http.RepositoryUri, workspace.DTO.ItemId, "Mine", null, synced, false);
            Func<string, ComponentSyncDTO> component = id => synced.Components.Single(c => c.ComponentItemId == id);
            // Only core was loaded, so the component added in the stream isn't loaded in the
            // sandbox.
            Assert.False(component(docs).Loaded);
            // Show Files of each: the one added in the stream opens in the stream, the other in the workspace.
            Assert.Equal(main.DTO.ItemId, FileBrowserHandlerUtil.ShowFileInputFromComponent(new ComponentWrapper(wrapper, docs, "Docs", component(docs)), workspace.DTO.ItemId, null, false).contextId);
            // Tools exists only in the workspace, so its file input's context is the workspace.
            Assert.Equal(workspace.DTO.ItemId, FileBrowserHandlerUtil.ShowFileInputFromComponent(new ComponentWrapper(wrapper, tools, "Tools", component(tools)), workspace.DTO.ItemId, null, false).contextId);
            // The sandbox is current only inside this block, for the calls that read the current
            // sync cache.
            using (new CurrentSandbox(sandbox))
            {
                Assert.Equal(main.DTO.ItemId, DefaultWorkspace(server, docs, main.DTO.ItemId, out string name));
                Assert.Equal(workspace.DTO.ItemId, DefaultWorkspace(server, tools, workspace.DTO.ItemId, out name));
                // Docs, which lives only in the stream so far, is reported not local; Tools is
                // not.
                Assert.True(SyncCache.Instance.IsComponentNotLocal(docs));
                Assert.False(SyncCache.Instance.IsComponentNotLocal(tools));
            }
        }
    }

    [Fact]
    public void AComponentChangedSinceItsBaselineIsMarkedDirtyUntilABaselineIsMade()
    {
        using (var server = new Server("sync-dirty"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("sync-dirty");
            // Each event's dirty list is queued, so the test can wait for the set it expects while
            // earlier sets pass through.
            var seen = new BlockingCollection<List<LoadedComponent>>();
            // Events raised for other sandboxes are dropped by comparing the event's copy file
            // area with this sandbox.
            SyncEventsMediator.DirtyComponentsHandler onDirty = (o, e) => { if (e.CFA == sandbox) seen.Add(e.DirtyComponents); };
            // The handler is subscribed before the load, so no event raised by the load or the
            // check-in is missed.
            SyncEventsMediator.DefaultInstance.DirtyComponentsEvent += onDirty;
            try
            {
                // PendingChanges makes the sandbox's sync cache current for the block, and it is
                // disposed before the handler is removed.
                using (new PendingChanges(sandbox))
                {
                    // True when a list holds this workspace's core component; the same component
                    // also belongs to the stream, which must not be listed.
                    Func<List<LoadedComponent>, bool> workspaceDirty = dirty => dirty.Any(c => c.workspaceItemId == workspace.DTO.ItemId && c.componentItemId == core);
                    server.Load(sandbox, workspace.DTO.ItemId, core);
                    CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first");
                    List<LoadedComponent> changed = Dirty(seen, workspaceDirty);
                    // Only the workspace is dirty; the stream, with the same component, had
                    // nothing checked in.
                    Assert.DoesNotContain(changed, c => c.workspaceItemId == main.DTO.ItemId);

                    // After a baseline, the first event that no longer lists the workspace's core
                    // must list no component at all.
                    MakeBaseline(sandbox, workspace.DTO.ItemId, "Mine 1");
                    Assert.Empty(Dirty(seen, dirty => !workspaceDirty(dirty)));
                }
            }
            finally
            {
                SyncEventsMediator.DefaultInstance.DirtyComponentsEvent -= onDirty;
            }
        }
    }

    // The first dirty component set raised that shows what is looked for.
    static List<LoadedComponent> Dirty(BlockingCollection<List<LoadedComponent>> seen, Func<List<LoadedComponent>, bool> shows)
    {
        // TryTake waits up to 30 seconds for each event, not 30 seconds in total. Sets that don't
        // match are dropped and the wait starts again, so a steady run of non-matching events
        // keeps it going. It gives up with a TimeoutException once 30 seconds pass with no event.
        while (seen.TryTake(out List<LoadedComponent> dirty, 30000))
            if (shows(dirty)) return dirty;
        throw new TimeoutException("No dirty components show it");
    }

    [Fact]
    public void AComponentLockedInTheStreamByAnotherUserIsDecoratedInTheRepositoryFileBrowser()
    {
        using (var server = new Server("sync-component-lock"))
        {
            // A second user is added so that the component can be locked by someone other than the
            // sandbox's login.
            server.Http.AddUser("alice", "pw", "Alice Example");
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("sync-component-lock");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            // That user gets a daemon of its own, through a separate sandbox folder and
            // connection.
            var alice = Client(Connect(NewSandbox("sync-component-lock-alice")));
            alice.postLogin(new ParmsLogin { repositoryUrl = server.Http.RepositoryUri, userId = "alice", password = "pw" }, null);
            // The lock names the stream and the component but no versionable. The parameters carry
            // this server's URI because Ws always uses Repo.
            Assert.False(alice.postLockResources(new ParmsLockResources { locks = new[] { new ParmsLock {
                workspace = new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = main.DTO.ItemId }, componentItemId = core } } }, null).Cancelled);

            ScmClient.DefaultInstance.VersionIdentifierOptions = DefaultVersionIdentifierOptions.Instance;
            WorkspaceSyncDTO synced = Client(sandbox).getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == workspace.DTO.ItemId);
            // The sync view gives the other user's display name as the holder of the outgoing
            // target's lock.
            Assert.Equal("Alice Example", synced.Components.Single().TargetOutgoingLockedBy.Name);
            // The browser's root as RepositoryFileTree makes it (the tree would stay subscribed to
            // every sync cache's load events after the test).
            var input = FileBrowserHandlerUtil.ShowFileInputFromWorkspace(new WorkspaceWrapper(server.Http.RepositoryUri, workspace.DTO.ItemId, "Mine", null, synced, false));
            // The root node gets path "/" and the input's item type.
            var root = new RepositoryItemViewModel(input, null) { Path = "/", ItemType = input.sourceItemType };
            // ChildLoaded is hooked before PopulateChildren, so the signal can't come before the
            // handler exists; the wait below allows up to 10 seconds.
            var loaded = new ManualResetEventSlim();
            root.ChildLoaded += (o, e) => loaded.Set();
            root.PopulateChildren();

            Assert.True(loaded.Wait(10000));
            // The node for the core component carries the lock overlay image in Overlay3.
            Assert.Equal("lock_orange_ovr.gif", root.Children.OfType<RepositoryItemViewModel>().Single(n => n.ComponentId == core).Overlay3);
        }
    }
}
