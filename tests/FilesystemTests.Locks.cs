/*
 * Tests how stream locks reach the client and how three operations answer them: a file's lock
 * decoration, a deliver, an undo and a lock request. The other user's locks are placed by LockAs
 * through a second client that logs in as that user. Versionables and UserLocks flatten the nested
 * lock reports into a flat list of versionable locks, so tests can count and compare them. Tests
 * that change an auto-lock action on the shared ScmClient.DefaultInstance options save the old
 * value first and restore it in a finally block, so later tests see the options as they were.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.ui;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using Xunit;

// Locks as the client reads them from the stand-in daemon: the lock decoration of a
// locked file (LockedResourcesCache, filled by the sandbox's sync cache), the holder by the
// login's contributor, and the locks and incoming changes a deliver, an undo and a lock answer
// (DeliverOperation, UndoLocalChangesOperation and LockResourcesOperation, with the auto-lock
// options the package start gives).
public partial class FilesystemTests
{
    // Another user of the stand-in server locks the file in the stream, from a daemon of their own.
    static IFilesystemRestClient LockAs(string user, Server server, string stream, string component, string file)
    {
        // The second client gets its own sandbox, and so its own session, so its login does not
        // replace the test's own login. User and file go into the sandbox name, so two calls for
        // different files or users never share a folder.
        var other = Client(Connect(NewSandbox("locks-of-" + user + "-" + file)));
        // Logging in as the given user makes the lock below belong to that user's contributor
        // rather than to the test's login.
        other.postLogin(new ParmsLogin { repositoryUrl = server.Http.RepositoryUri, userId = user, password = "pw" }, null);
        // The lock targets the stream's item id, not a workspace. Asserting that the result is not
        // Cancelled makes a refused lock fail here, instead of surfacing later as a confusing
        // mismatch in the caller's assertions.
        Assert.False(other.postLockResources(new ParmsLockResources { locks = new[] { new ParmsLock {
            workspace = new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = stream }, componentItemId = component,
            versionable = new ParmsVersionable { itemId = file, versionableItemType = "file" } } } }, null).Cancelled);
        // The logged-in client is returned so the caller can release the lock later as the same
        // user, as the deliver test does.
        return other;
    }

    // The versionable locks of stream lock reports.
    static List<VersionableLockDTO> Versionables(IEnumerable<StreamLockReportDTO> reports)
    {
        // Flattens each report from stream to component to versionable lock. Empty reports, or
        // components without locks, add nothing, so an empty input gives an empty list.
        return reports.SelectMany(r => r.ComponentLockReports).SelectMany(c => c.VersionableLocks).ToList();
    }

    // The user's locks in the stream, as the daemon of the sandbox reports them.
    static List<VersionableLockDTO> UserLocks(string sandbox, string stream)
    {
        // Only the UserLocks part of the answer is read, so other users' locks in the same stream
        // never appear. Filtering by StreamItemId leaves out locks held in other streams.
        return Versionables(FilesystemClient.DefaultInstance.GetLockedResources(sandbox, null).UserLocks.Where(l => l.StreamItemId == stream));
    }

    [Fact]
    public void ALockedFileIsDecoratedWithItsStreamAndAnotherUsersLockWithThatUser()
    {
        using (var server = new Server("lock-decoration"))
        {
            server.Http.AddUser("alice", "pw", "Alice Example");
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("lock-decoration");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            // Both files are new, so each is a pending addition whose item id a lock can name.
            string mine = Write(sandbox, "mine.txt", "one"), theirs = Write(sandbox, "theirs.txt", "two");
            // The test's login locks mine.txt through the same operation a menu action would run.
            Assert.True(new LockResourcesOperation(new List<FileItemWrapper> { PendingFile(sandbox, "mine.txt") }).Run(null));
            // The other user's lock is keyed by theirs.txt's item id as the test's sandbox knows
            // it.
            LockAs("alice", server, main.DTO.ItemId, core, PendingFile(sandbox, "theirs.txt").FileItemId);

            var locks = LockedResourcesCache.Instance;
            // The condition waits on the other user's lock because it arrives through the sync
            // cache, so the decoration of theirs.txt may lag behind the test's own lock.
            CurrentCache(sandbox, c => locks.GetLockInfo(theirs) != null);

            // Own and foreign locks differ only by IsUserLock and the contributor; both report the
            // stream name "Main" as the server names the stream.
            Assert.True(SandboxUtil.IsLocked(mine));
            Assert.True(locks.GetLockInfo(mine).IsUserLock);
            Assert.Equal("Main", locks.GetLockInfo(mine).StreamName);
            Assert.False(locks.GetLockInfo(theirs).IsUserLock);
            Assert.Equal("Alice Example", locks.GetLockInfo(theirs).ContributorName);
            Assert.Equal("Main", locks.GetLockInfo(theirs).StreamName);
            // The user's lock is held by the login's contributor, named as the server names it.
            string me = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(server.Repository).ItemId;
            // Assert.Single both checks that the stream holds exactly one lock of the user and
            // returns it for the contributor comparison.
            Assert.Equal(me, Assert.Single(UserLocks(sandbox, main.DTO.ItemId)).ContributorItemId);
            // Single also fails if two owner entries carry the login's contributor id, so owners
            // must not repeat.
            var owner = FilesystemClient.DefaultInstance.GetLockedResources(sandbox, null).Owners.Single(o => o.ContributorItemId == me);
            Assert.True(owner.CurrentUser);
            Assert.Equal("bob", owner.Name);
        }
    }

    [Fact]
    public void ADeliverIsStoppedByAnotherUsersLockAndReleasesTheUsersOwn()
    {
        // A missing options object is created and assigned back, so the deliver reads the same
        // instance this test changes. The old action is saved for the finally block.
        var options = (AutoLockOptions)(ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions());
        string action = options.DeliverLockedAction;
        try
        {
            using (var server = new Server("deliver-locks"))
            {
                server.Http.AddUser("alice", "pw", "Alice Example");
                WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
                string sandbox = NewSandbox("deliver-locks");
                server.Load(sandbox, workspace.DTO.ItemId, core);
                string a = Write(sandbox, "a.txt", "one"), b = Write(sandbox, "b.txt", "two");
                string aId = PendingFile(sandbox, "a.txt").FileItemId;
                // The user locks b.txt, and the other user then locks a.txt in the stream. The
                // deliver will meet one lock of each kind.
                Assert.True(new LockResourcesOperation(new List<FileItemWrapper> { PendingFile(sandbox, "b.txt") }).Run(null));
                IFilesystemRestClient alice = LockAs("alice", server, main.DTO.ItemId, core, aId);
                // Both files are checked in so the deliver carries them. Otherwise nothing
                // outgoing would touch the locked files.
                CheckIn(Client(sandbox), sandbox, a, "a");
                CheckIn(Client(sandbox), sandbox, b, "b");
                // "release" asks the deliver to drop the user's own locks on the files it
                // delivers.
                options.DeliverLockedAction = "release";
                // A factory is needed because each run needs a new operation. The workspace is
                // found in a fresh sync view each time by its item id.
                System.Func<DeliverOperation> deliver = () => new DeliverOperation(new List<WorkspaceArtifact> {
                    new WorkspaceArtifact(sandbox, Client(sandbox).getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == workspace.DTO.ItemId)) },
                    new List<ComponentArtifact>(), new List<BaselineArtifact>(), new List<ChangeSetArtifact>());

                DeliverOperation stopped = deliver();
                // Run returns false when another user's lock stops the deliver. LocksWereHeld
                // names a.txt and the contributor who holds it.
                Assert.False(stopped.Run(null));
                var held = Assert.Single(Versionables(stopped.Result.LocksWereHeld.Where(l => l.StreamItemId == main.DTO.ItemId)));
                Assert.Equal(aId, held.VersionableItemId);
                Assert.Equal(server.Http.ContributorObject("alice")["itemId"], held.ContributorItemId);
                // The user's lock on b.txt is still held, because the stopped deliver released
                // nothing.
                Assert.Single(UserLocks(sandbox, main.DTO.ItemId));

                // The other user releases through the client LockAs returned, since only that
                // login owns the lock.
                alice.postUnlockResources(new ParmsUnlockResources { locks = new[] { new ParmsUnlock {
                    workspace = new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = main.DTO.ItemId }, componentItemId = core,
                    versionable = new ParmsVersionable { itemId = aId, versionableItemType = "file" } } } }, null);
                DeliverOperation delivered = deliver();
                // With the other lock gone, the deliver succeeds and reports no held locks. The
                // release action has dropped the user's own lock on b.txt.
                Assert.True(delivered.Run(null));
                Assert.Empty(delivered.Result.LocksWereHeld);
                Assert.Empty(UserLocks(sandbox, main.DTO.ItemId));
            }
        }
        finally
        {
            // Runs even when an assertion throws, so later tests don't inherit the "release"
            // action.
            options.DeliverLockedAction = action;
        }
    }

    [Fact]
    public void AnUndoAnswersTheUsersLocksOnTheFilesUndoneOrReleasesThem()
    {
        var options = (AutoLockOptions)(ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions());
        string action = options.UndoLockedAction;
        try
        {
            using (var server = new Server("undo-locks"))
            {
                WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
                string sandbox = NewSandbox("undo-locks");
                server.Load(sandbox, workspace.DTO.ItemId, core);
                // a.txt is checked in as "kept" and then changed on disk, so an unresolved local
                // change exists before the lock is taken.
                string file = Write(sandbox, "a.txt", "kept");
                CheckIn(Client(sandbox), sandbox, file, "first");
                File.WriteAllText(file, "scratch");
                FileItemWrapper locked = PendingFile(sandbox, "a.txt");
                // The lock is taken on a.txt while its local change is pending.
                Assert.True(new LockResourcesOperation(new List<FileItemWrapper> { locked }).Run(null));
                // The factory rewrites "scratch" each time, because an undo restores "kept" and
                // the second run would otherwise find no change. It picks the a.txt node of that
                // type from the next view.
                System.Func<UndoLocalChangesOperation> undo = () =>
                {
                    File.WriteAllText(file, "scratch");
                    PCTreeItem change = NextView(sandbox).Single(n => n.Type == PCTreeItemType.IncomingChangeResource && n.Name == "a.txt");
                    return new UndoLocalChangesOperation(new List<LocalChangeArtifact> { new LocalChangeArtifact(ComponentOf(change), (LocalChangeSyncDTO)change.Handle) });
                };

                // Left to the user (no undo lock action): the lock is answered and kept.
                options.UndoLockedAction = null;
                // With no undo action set, the undo still succeeds. It returns the lock for the
                // user to answer, with one stream (main) and one versionable (a.txt), and the lock
                // stays in place.
                UndoLocalChangesOperation asked = undo();
                Assert.True(asked.Run(null));
                var toRelease = asked.Result.LocksToRelease.Single();
                Assert.Equal(main.DTO.ItemId, toRelease.StreamItemId);
                Assert.Equal(locked.FileItemId, toRelease.ComponentLockReports.Single().VersionableLocks.Single().VersionableItemId);
                Assert.Single(UserLocks(sandbox, main.DTO.ItemId));

                // With "release", nothing is left to answer, the lock is gone, and the file has
                // its checked-in content again.
                options.UndoLockedAction = "release";
                UndoLocalChangesOperation released = undo();
                Assert.True(released.Run(null));
                Assert.Empty(released.Result.LocksToRelease);
                Assert.Empty(UserLocks(sandbox, main.DTO.ItemId));
                Assert.Equal("kept", File.ReadAllText(file));
            }
        }
        finally
        {
            // The undo action is restored so other tests start from the saved setting.
            options.UndoLockedAction = action;
        }
    }

    [Fact]
    public void ALockOfAFileWithIncomingChangesStopsUnlessTheUserGoesOn()
    {
        using (var server = new Server("lock-incoming"))
        {
            // One workspace, loaded into the "theirs" sandbox, feeds the stream. The second
            // workspace is made later, from the stream.
            WorkspaceWorkingCopy other = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string theirs = NewSandbox("lock-incoming-theirs"), sandbox = NewSandbox("lock-incoming");
            server.Load(theirs, other.DTO.ItemId, core);
            // The same deliver parameters, from the other workspace to the stream, serve both
            // deliveries.
            var toStream = new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace {
                sourceWorkspace = new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = other.DTO.ItemId },
                targetWorkspace = new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = main.DTO.ItemId } } } };
            CheckIn(Client(theirs), theirs, Write(theirs, "a.txt", "1"), "first");
            // The first version reaches the stream before "Mine too" is created. The new workspace
            // therefore starts with a.txt at "1".
            FilesystemClient.DefaultInstance.Deliver(theirs, toStream, null);
            WorkspaceWorkingCopy mine = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, "Mine too", null, main.DTO, new List<string> { core }, null);
            server.Load(sandbox, mine.DTO.ItemId, core);
            // The second version is delivered only after the user's sandbox is loaded. a.txt is
            // therefore incoming there.
            CheckIn(Client(theirs), theirs, Write(theirs, "a.txt", "2"), "second");
            FilesystemClient.DefaultInstance.Deliver(theirs, toStream, null);
            // The local edit makes a.txt a pending file that PendingFile can find.
            Write(sandbox, "a.txt", "mine");

            var stopped = new LockResourcesOperation(new List<FileItemWrapper> { PendingFile(sandbox, "a.txt") });
            // Without ContinueOnIncoming, Run returns false and takes no lock. The one file with
            // incoming changes is reported by sandbox and by a relative path starting at "comp",
            // the folder the component is loaded under.
            Assert.False(stopped.Run(null));
            var incoming = Assert.Single(stopped.resultDTO.IncomingChangesToLockedFiles);
            Assert.Equal(sandbox, incoming.SandboxPath);
            Assert.Equal(new[] { "comp", "a.txt" }, incoming.RelativePath.Segments);
            Assert.Empty(UserLocks(sandbox, main.DTO.ItemId));

            // With ContinueOnIncoming set, the same request goes ahead despite the incoming change
            // and takes exactly one lock.
            Assert.True(new LockResourcesOperation(new List<FileItemWrapper> { PendingFile(sandbox, "a.txt") }) { ContinueOnIncoming = true }.Run(null));
            Assert.Single(UserLocks(sandbox, main.DTO.ItemId));
        }
    }

    // A file of the stream itself, which flows to no stream, is skipped; the other file is locked.
    [Fact]
    public void AFileWithNoStreamFlowTargetIsSkippedAndTheOtherFileLocked()
    {
        using (var server = new Server("locks-skipped"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("locks-skipped");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            Write(sandbox, "a.txt", "one");
            FileItemWrapper file = PendingFile(sandbox, "a.txt");
            // The wrapper names the stream Main itself. inStream therefore points to the same file
            // item id, but inside the stream's own component.
            var stream = new WorkspaceWrapper(server.Http.RepositoryUri, main.DTO.ItemId, "Main", null, null, true);
            var inStream = new FileItemWrapper(new ComponentWrapper(stream, core, "Core", null), file.FileItemId, "a.txt", null);

            // Alone, the stream's file gives nothing to lock, and Run returns false.
            Assert.False(new LockResourcesOperation(new List<FileItemWrapper> { inStream }).Run(null));
            // Mixed with a workspace file, Run succeeds. Single proves that the skipped entry
            // added no second lock.
            Assert.True(new LockResourcesOperation(new List<FileItemWrapper> { file, inStream }).Run(null));
            Assert.Equal(file.FileItemId, UserLocks(sandbox, main.DTO.ItemId).Single().VersionableItemId);
        }
    }
}
