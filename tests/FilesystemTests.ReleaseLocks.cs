/*
 * Tests what suspend, discard, resume and undo of checked-in change sets do outside the sandbox.
 * The first test places three locked files in three change sets and walks through the jobs in
 * order. It checks the user's locks in the stream after each step against the auto-lock actions
 * set just before it. Every step depends on the state the step before left behind. The second test
 * checks what the server shows after a discard or a suspend: the workspace's change set search, a
 * fresh load, and an accept from the stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using Xunit;

// What the change set jobs do beyond the sandbox (the operations of
// com.ibm.team.filesystem.client.operations against the stand-ins): the user's locks on the files
// of a suspend, discard or undo of checked-in changes, as the auto-lock options ask (release or
// hold; a resume takes them when asked to hold them), and the change sets a suspend or discard
// takes out of the workspace on the login's server (its change set search, and the files a load
// reads there) until resumed or accepted again.
public partial class FilesystemTests
{
    [Fact]
    public void ASuspendDiscardOrUndoOfCheckedInChangesReleasesTheUsersLocksOnItsFilesWhenAskedElseKeepsThemAndAResumeTakesThem()
    {
        // All four actions are saved so the finally block can restore them on the shared options
        // object.
        var options = (AutoLockOptions)(ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions());
        string suspendAction = options.SuspendLockedAction, discardAction = options.DiscardLockedAction, undoAction = options.UndoLockedAction, resumeAction = options.ResumeLockedAction;
        try
        {
            using (var server = new Server("release-locks"))
            {
                WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
                string sandbox = NewSandbox("release-locks");
                server.Load(sandbox, workspace.DTO.ItemId, core);
                string[] names = { "a.txt", "b.txt", "c.txt" };
                string[] files = names.Select(n => Write(sandbox, n, n)).ToArray();
                List<FileItemWrapper> pending = names.Select(n => PendingFile(sandbox, n)).ToList();
                // The three new files are locked together in one operation before any change set
                // exists.
                Assert.True(new LockResourcesOperation(pending).Run(null));
                // Maps file item ids to file names so locked() can speak in names. A repeated item
                // id would make ToDictionary throw.
                Dictionary<string, string> named = pending.ToDictionary(f => f.FileItemId, f => Path.GetFileName(f.Name));
                // A new change set is created on the component before each check-in, so every file
                // lands in its own change set. changeSets[i] is the id CheckIn returns for file i.
                string[] changeSets = files.Select(f =>
                {
                    var component = (ComponentArtifact)NextView(sandbox).Single(n => n.Type == PCTreeItemType.COMPONENT).ToArtifact();
                    Assert.True(new CreateChangeSetOperation(new List<ComponentArtifact> { component }).Run(null));
                    return CheckIn(Client(sandbox), sandbox, f, null);
                }).ToArray();
                // Sorting makes the comparisons independent of the order in which the daemon
                // reports locks.
                System.Func<IEnumerable<string>> locked = () => UserLocks(sandbox, main.DTO.ItemId).Select(l => named[l.VersionableItemId]).OrderBy(n => n);

                // With "hold", suspending a.txt's change set keeps all three locks.
                options.SuspendLockedAction = "hold";
                Assert.True(new SuspendOperation(new List<ChangeSetArtifact> { Artifact(ChangeSetNode(sandbox, changeSets[0], PCTreeItemType.ChangeSet)) }).Run(null));
                Assert.Equal(names, locked());
                // The resume restores changeSets[0] so the next suspend has it to act on. The node
                // is looked up under the Suspended type, because suspension moved it there.
                Assert.True(new ResumeOperation(new List<ChangeSetArtifact> { Artifact(ChangeSetNode(sandbox, changeSets[0], PCTreeItemType.Suspended)) }).Run(null));

                options.SuspendLockedAction = options.DiscardLockedAction = options.UndoLockedAction = "release";
                Assert.True(new SuspendOperation(new List<ChangeSetArtifact> { Artifact(ChangeSetNode(sandbox, changeSets[0], PCTreeItemType.ChangeSet)) }).Run(null));
                // With "release", the suspend drops only the lock of the suspended change set's
                // file, so a.txt goes and b.txt and c.txt stay.
                Assert.Equal(new[] { "b.txt", "c.txt" }, locked());
                options.ResumeLockedAction = "hold";
                // A resume with "hold" takes the a.txt lock back, so all three names return.
                Assert.True(new ResumeOperation(new List<ChangeSetArtifact> { Artifact(ChangeSetNode(sandbox, changeSets[0], PCTreeItemType.Suspended)) }).Run(null));
                Assert.Equal(names, locked());
                var discarded = (ChangeSetWrapper)ChangeSetNode(sandbox, changeSets[1], PCTreeItemType.ChangeSet).Wrapper;
                // The discard is built from the wrapper's repository URL, workspace id and change
                // set id, not from a view artifact.
                Assert.True(new DiscardOperation(discarded.RepositoryURL, discarded.WorkspaceId, new[] { discarded.ChangeSetId }).Run(null));
                Assert.Equal(new[] { "a.txt", "c.txt" }, locked());
                // The c.txt change is found as a child node of its change set's node.
                PCTreeItem change = ChangeSetNode(sandbox, changeSets[2], PCTreeItemType.ChangeSet).Cast<PCTreeItem>().Single(n => n.Name == "c.txt");
                // c.txt was added in this change set, so undoing the change removes the file from
                // disk and, with "release", drops its lock.
                Assert.True(new UndoCheckedInChangesOperation(new List<ChangeArtifact> { new ChangeArtifact(Artifact(change.Parent), (ChangeSyncDTO)change.Handle) }).Run(null));
                Assert.Equal(new[] { "a.txt" }, locked());
                Assert.False(File.Exists(files[2]));
            }
        }
        finally
        {
            options.SuspendLockedAction = suspendAction;
            options.DiscardLockedAction = discardAction;
            options.UndoLockedAction = undoAction;
            options.ResumeLockedAction = resumeAction;
        }
    }

    [Fact]
    public void ASuspendedOrDiscardedChangeSetLeavesTheWorkspaceOnTheServerItsSearchAndItsFiles()
    {
        // SearchOptions limits the search to 10 entries, which is more than the few change sets
        // here.
        ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions();
        ScmClient.DefaultInstance.SearchOptions = new global::Client.Tests.WorkItemScmClientTests.SearchOptions { EntriesToShow = 10 };
        using (var server = new Server("leave-server"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            // kept.txt sits in the workspace on the server before the load. A later fresh load
            // must show it alone.
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/kept.txt", "kept", "_csKept");
            string sandbox = NewSandbox("leave-server");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            var first = (ChangeSetWrapper)ChangeSetNode(sandbox, CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first"), PCTreeItemType.ChangeSet).Wrapper;
            ParmsWorkspace mine = new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = workspace.DTO.ItemId };
            ParmsWorkspace stream = new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = main.DTO.ItemId };
            // Delivering "first" to the stream is what later lets the accept bring it back after
            // the discard.
            FilesystemClient.DefaultInstance.Deliver(sandbox, new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = mine, targetWorkspace = stream } } }, null);

            // After the discard, a search of the workspace finds only the newer change set, by its
            // comment "second".
            Assert.True(new DiscardOperation(first.RepositoryURL, first.WorkspaceId, new[] { first.ChangeSetId }).Run(null));
            string second = CheckIn(Client(sandbox), sandbox, Write(sandbox, "b.txt", "two"), "second");
            Assert.Equal(new[] { "second" }, SearchedInWorkspace(server, workspace.DTO.ItemId));

            // Suspending "second" leaves the workspace as well. A fresh load then shows only
            // kept.txt under comp, with neither a.txt nor b.txt.
            Assert.True(new SuspendOperation(new List<ChangeSetArtifact> { Artifact(ChangeSetNode(sandbox, second, PCTreeItemType.ChangeSet)) }).Run(null));
            string other = NewSandbox("leave-server-other");
            server.Load(other, workspace.DTO.ItemId, core);
            Assert.Equal(new[] { "kept.txt" }, Directory.GetFiles(Path.Combine(other, "comp")).Select(Path.GetFileName));

            // Accepted again from the stream, the discarded change set is back in the workspace.
            FilesystemClient.DefaultInstance.WorkspaceUpdate(new ParmsWorkspaceUpdate { workspaceAcceptDetailed = new[] { new ParmsWorkspaceAcceptDetailed { workspace = mine, sourceWorkspace = stream } } }, null);
            Assert.Equal(new[] { "first" }, SearchedInWorkspace(server, workspace.DTO.ItemId));
        }
    }
}
