/*
 * Each test builds a server with a stream, a workspace on it and one component, and loads that
 * component into a sandbox. It then changes the workspace through daemon operations or client
 * calls. The result is checked three ways: the sandbox's own files, the files a fresh load into a
 * new folder gets from the server, and what the server reports back. Files and Loaded turn a
 * component folder into sorted "name=content" strings, so whole file sets compare as one array.
 * The owner test goes through SaveChangesToWorkspace with a contributor looked up by item id.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.process.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using Xunit;

// Workspace changes made through the daemon that reach the login's server: Replace With Baseline
// (ComponentReplaceWithMenuContribution's Replace With,
// WorkspaceUpdateByReplaceComponentOperation), undo of checked-in changes and the workspace
// editor's owner change, seen in a load into a new sandbox and on the server.
public partial class FilesystemTests
{
    /// <summary>
    /// Reads only the files directly in the sandbox's "comp" folder, where loads place the
    /// component, sorted by full path so the order is fixed. Each becomes "name=content", so a.txt
    /// holding one gives "a.txt=one", and an empty folder gives an empty array.
    /// </summary>
    static string[] Files(string sandbox)
    {
        return Directory.GetFiles(Path.Combine(sandbox, "comp")).OrderBy(f => f).Select(f => Path.GetFileName(f) + "=" + File.ReadAllText(f)).ToArray();
    }

    // The files of the workspace's component loaded into a new sandbox (from the server's files).
    static string[] Loaded(Server server, string name, string workspace, string component)
    {
        // Every call needs a name no other sandbox uses, because NewSandbox reuses an existing
        // folder. A fresh folder means the result holds only what the server sends for the
        // workspace.
        string sandbox = NewSandbox(name);
        server.Load(sandbox, workspace, component);
        return Files(sandbox);
    }

    [Fact]
    public void ReplaceWithBaselinePutsTheComponentAtTheBaselineInTheSandboxANewLoadAndOnTheServer()
    {
        // Each test starts its own server under a distinct name and disposes it at the end, so
        // workspaces and streams don't carry over between tests.
        using (var server = new Server("replace"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("replace");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first");
            // The baseline is taken while the component holds only a.txt=one; its item id is what
            // the replace is later aimed at.
            string release = MakeBaseline(sandbox, workspace.DTO.ItemId, "Release 1.0");
            // A new change set is opened on the synced component after the baseline; the edits
            // below, a.txt rewritten and b.txt added, are then checked in with the comment
            // "second".
            Assert.True(new CreateChangeSetOperation(new List<ComponentArtifact> { Synced(sandbox, workspace.DTO.ItemId) }).Run(null));
            Write(sandbox, "a.txt", "two");
            Write(sandbox, "b.txt", "new");
            CheckIn(Client(sandbox), sandbox, Path.Combine(sandbox, "comp"), "second");

            // Replace With: the baseline the wizard picked, for the component of the workspace.
            var replace = new ParmsWorkspaceComponentReplaceWithBaseline
            {
                workspace = new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = workspace.DTO.ItemId },
                baseline = new ParmsBaseline { repositoryUrl = server.Http.RepositoryUri, baselineItemId = release },
            };
            // The operation gets one entry that pairs the workspace with the baseline by item id,
            // both on this server's URI.
            Assert.True(new WorkspaceUpdateByReplaceComponentOperation(new List<ParmsWorkspaceComponentReplaceWithBaseline> { replace }, false).Run(null));

            // The sandbox itself is updated: b.txt is gone and a.txt is back to one, as at the
            // baseline.
            Assert.Equal(new[] { "a.txt=one" }, Files(sandbox));
            // A load into a fresh folder shows the same files, so the replace reached the server
            // and not only the local copy.
            Assert.Equal(new[] { "a.txt=one" }, Loaded(server, "replace-new", workspace.DTO.ItemId, core));
            Assert.Equal(release, CurrentBaseline(server, workspace.DTO.ItemId, core));
            // The change set "second" is no longer among the component's outgoing change sets
            // after its basis.
            Assert.DoesNotContain(Synced(sandbox, workspace.DTO.ItemId).component.OutgoingChangeSetsAfterBasis, c => c.ChangeSetComment == "second");
        }
    }

    [Fact]
    public void UndoneCheckedInChangesLeaveTheWorkspaceOnTheServerAndANewLoad()
    {
        // The client instance is shared by all tests; ?? keeps options another test already set
        // and installs the test AutoLockOptions only when none exist.
        ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions();
        ScmClient.DefaultInstance.SearchOptions = new global::Client.Tests.WorkItemScmClientTests.SearchOptions { EntriesToShow = 10 };
        using (var server = new Server("undo-server"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            // a.txt=one is put straight into the server's workspace as change set "_csOne", so the
            // sandbox loads it as its starting content.
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/a.txt", "one", "_csOne");
            string sandbox = NewSandbox("undo-server");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            Write(sandbox, "a.txt", "two");
            Write(sandbox, "b.txt", "new");
            // The whole "comp" folder is checked in, so the edit of a.txt and the new b.txt land
            // in the one change set whose id is kept.
            string changeSet = CheckIn(Client(sandbox), sandbox, Path.Combine(sandbox, "comp"), "second");
            // A fresh load before the undo proves both changes reached the server, so the later
            // load shows the undo and not content that was never sent.
            Assert.Equal(new[] { "a.txt=two", "b.txt=new" }, Loaded(server, "undo-server-before", workspace.DTO.ItemId, core));

            // Undo of both changes of the change set, selected in the Pending Changes view.
            PCTreeItem node = ChangeSetNode(sandbox, changeSet, PCTreeItemType.ChangeSet);
            // Every child of the change set node, one per change, becomes a ChangeArtifact pairing
            // the node's artifact with that child's ChangeSyncDTO, so all changes of the change
            // set are undone together.
            Assert.True(new UndoCheckedInChangesOperation(node.Cast<PCTreeItem>().Select(n => new ChangeArtifact(Artifact(node), (ChangeSyncDTO)n.Handle)).ToList()).Run(null));

            // After the undo a fresh load is back to a.txt=one: the edit is reverted and the added
            // b.txt is gone on the server.
            Assert.Equal(new[] { "a.txt=one" }, Loaded(server, "undo-server-after", workspace.DTO.ItemId, core));
            Assert.Empty(SearchedInWorkspace(server, workspace.DTO.ItemId));
        }
    }

    [Fact]
    public void TheWorkspaceEditorsOwnerChangeIsKeptByTheDaemonAndTheServer()
    {
        using (var server = new Server("owner-change"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            // A second user is added on the server; the id passed on is its contributor item id,
            // taken from the server's contributor object.
            server.Http.AddUser("alice", "pw", "Alice Ames");
            string alice = (string)server.Http.ContributorObject("alice")["itemId"];

            // The editor's save with the owner picked (a contributor).
            FilesystemClient.DefaultInstance.SaveChangesToWorkspace(server.Repository, workspace.DTO.ItemId, null, null, false,
                AdminClient.DefaultInstance.GetContributorByUUID(server.Repository, alice, null), null, null, null, null, null, null, null, null, null);

            // The server's workspace details now name that contributor as owner.
            Assert.Equal(alice, FilesystemClient.DefaultInstance.GetWorkspaceDetails(server.Repository, workspace.DTO.ItemId, false, null).Owner.ItemId);
            // Opening the editor on the workspace reads the same owner back.
            Assert.Equal(alice, OpenEditor(server, workspace).Workspace.Owner.ItemId);
        }
    }
}
