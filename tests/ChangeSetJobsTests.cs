/*
 * Runs the change set jobs on nodes taken from a freshly built Pending Changes tree and checks
 * each effect in the next sync view, in the sandbox's files, and for suspend also in the server's
 * list of suspended change sets. NextView rebuilds the tree from the current sync view on every
 * call, so the tests look a node up again after each operation instead of reusing an old one.
 * Every test uses its own sandbox name and its own workspace, stream and component ids, so the
 * state one test leaves in the daemon does not reach another.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.teamartifact.changeset;
using Xunit;

// The change set jobs of the Pending Changes view and the provider's menus through the operations
// of com.ibm.team.filesystem.client.operations, made from the nodes of the Pending Changes tree as
// the handlers make them, against the stand-in daemon; each checked in the next sync view (and the
// sandbox's files; a suspend also in Team Artifacts' My Suspended Change Sets of the stand-in
// server).
public partial class FilesystemTests
{
    // The Pending Changes tree of the sandbox's next sync view.
    internal static List<PCTreeItem> NextView(string sandbox)
    {
        // The root has an empty name and no handle; BuildTree fills it from the sandbox's current
        // sync view in FULL mode, and the result is whatever Nodes yields from that root.
        var root = new PCTreeItem(string.Empty, PCTreeItemType.RootElement, null, null);
        PendingChangesTreeBuilder.BuildTree(root, Client(sandbox).getSyncView(null), sandbox, PendingChangesViewMode.FULL);
        return Nodes(root).ToList();
    }

    static PCTreeItem ChangeSetNode(string sandbox, string changeSet, PCTreeItemType type)
    {
        // Single throws unless exactly one node of that type holds the change set, so a duplicate
        // or a missing node fails the test.
        return NextView(sandbox).Single(n => n.Type == type && n.Handle is ChangeSetSyncDTO c && c.ChangeSetItemId == changeSet);
    }

    static ChangeSetArtifact Artifact(PCTreeItem node)
    {
        // The cast fails unless the node converts to a change set artifact.
        return (ChangeSetArtifact)node.ToArtifact();
    }

    static ComponentSyncDTO ComponentIn(string sandbox, string workspace)
    {
        // Both Single calls require that the workspace appears exactly once and holds exactly one
        // component.
        return Client(sandbox).getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == workspace).Components.Single();
    }

    // Team Artifacts' My Suspended Change Sets of the login's repository, as its folder reads them
    // (ChangeSetDataProvider's list, filled from the server's change set search).
    static List<string> MySuspended(ITeamRepository repository)
    {
        // The list is refilled first, then read through the private getter keyed by repository
        // URI; ToList copies it, so a later refill cannot change the returned list.
        ChangeSetDataProvider.DefaultInstance.InitializeSuspendedChangeSetList(repository, new NullProgressMonitor());
        return ((List<string>)typeof(ChangeSetDataProvider).GetMethod("getSuspendedChangeSetList", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(ChangeSetDataProvider.DefaultInstance, new object[] { repository.ConnectionInfo.RepositoryURI })).ToList();
    }

    [Fact]
    public void ASuspendedChangeSetLeavesTheSandboxAndComesBackOnResume()
    {
        // Assigned only when null, so options already set are kept.
        ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions();
        using (var server = new Server("suspend"))
        {
            // The server supplies the workspace and its component id; the other out value is
            // discarded.
            var workspace = server.WorkspaceOnStream(out _, out string core);
            string sandbox = NewSandbox("suspend");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            string file = Write(sandbox, "a.txt", "one");
            string changeSet = CheckIn(Client(sandbox), sandbox, file, "first");

            // Run(null) returns true on success, and the suspended change's file is removed from
            // disk.
            Assert.True(new SuspendOperation(new List<ChangeSetArtifact> { Artifact(ChangeSetNode(sandbox, changeSet, PCTreeItemType.ChangeSet)) }).Run(null));
            Assert.False(File.Exists(file));
            // The change set now shows only as a Suspended node.
            PCTreeItem suspended = ChangeSetNode(sandbox, changeSet, PCTreeItemType.Suspended);
            Assert.DoesNotContain(NextView(sandbox), n => n.Type == PCTreeItemType.ChangeSet);
            Assert.Equal(new[] { changeSet }, MySuspended(server.Repository));

            Assert.True(new ResumeOperation(new List<ChangeSetArtifact> { Artifact(suspended) }).Run(null));
            Assert.Equal("one", File.ReadAllText(file));
            // Throws unless the change set is back as a ChangeSet node.
            ChangeSetNode(sandbox, changeSet, PCTreeItemType.ChangeSet);
            Assert.DoesNotContain(NextView(sandbox), n => n.Type == PCTreeItemType.Suspended);
            Assert.Empty(MySuspended(server.Repository));
        }
    }

    [Fact]
    public void DiscardedChangeSetsLeaveTheWorkspaceTheSuspendedOnesTheirList()
    {
        ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions();
        string sandbox = NewSandbox("discard");
        Load(Client(sandbox), sandbox, "_wsDiscard", "_stDiscard", "_cDiscard");
        string first = CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first");
        // first is suspended before second is checked in, so the discard below reaches only
        // second, and first remains for the suspended discard.
        Assert.True(new SuspendOperation(new List<ChangeSetArtifact> { Artifact(ChangeSetNode(sandbox, first, PCTreeItemType.ChangeSet)) }).Run(null));
        string file = Write(sandbox, "b.txt", "two");
        string second = CheckIn(Client(sandbox), sandbox, file, "second");

        var outgoing = (ChangeSetWrapper)ChangeSetNode(sandbox, second, PCTreeItemType.ChangeSet).Wrapper;
        // DiscardOperation works from ids (repository URL, workspace and change set ids) rather
        // than from the artifact.
        Assert.True(new DiscardOperation(outgoing.RepositoryURL, outgoing.WorkspaceId, new[] { outgoing.ChangeSetId }).Run(null));
        Assert.False(File.Exists(file));
        Assert.DoesNotContain(NextView(sandbox), n => n.Type == PCTreeItemType.ChangeSet);

        var suspended = (ChangeSetWrapper)ChangeSetNode(sandbox, first, PCTreeItemType.Suspended).Wrapper;
        Assert.True(new DiscardSuspendedChangeSetOperation(new List<ChangeSetWrapper> { suspended }).Run(null));
        Assert.DoesNotContain(NextView(sandbox), n => n.Type == PCTreeItemType.Suspended);
    }

    [Fact]
    public void AnEditedCommentShowsInTheNextSyncView()
    {
        string sandbox = NewSandbox("comment");
        Load(Client(sandbox), sandbox, "_wsComment", "_stComment", "_cComment");
        string changeSet = CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first");
        var wrapper = (ChangeSetWrapper)ChangeSetNode(sandbox, changeSet, PCTreeItemType.ChangeSet).Wrapper;

        Assert.True(new EditChangeSetCommentOperation(wrapper.RepositoryURL, new[] { wrapper.ChangeSetId }, "second thoughts").Run(null));

        // The node's Name is the change set's comment.
        Assert.Equal("second thoughts", ChangeSetNode(sandbox, changeSet, PCTreeItemType.ChangeSet).Name);
    }

    // A second change set of the component, made current by New Change Set, holding b.txt.
    static string SecondChangeSet(string sandbox, string first)
    {
        // The view must show exactly one component node; creating a change set on it makes the new
        // one current, so the next CheckIn with a null comment lands there.
        PCTreeItem component = NextView(sandbox).Single(n => n.Type == PCTreeItemType.COMPONENT);
        var create = new CreateChangeSetOperation(new List<ComponentArtifact> { (ComponentArtifact)component.ToArtifact() });
        Assert.True(create.Run(null));
        string second = CheckIn(Client(sandbox), sandbox, Write(sandbox, "b.txt", "two"), null);
        Assert.NotEqual(first, second);
        return second;
    }

    [Fact]
    public void AChangeSetMadeCurrentTakesTheNextCheckInUntilItIsCompleted()
    {
        string sandbox = NewSandbox("current");
        Load(Client(sandbox), sandbox, "_wsCurrent", "_stCurrent", "_cCurrent");
        string first = CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first");
        string second = SecondChangeSet(sandbox, first);

        Assert.True(new SetCurrentChangeSetOperation(Artifact(ChangeSetNode(sandbox, first, PCTreeItemType.ChangeSet))).Run(null));
        Assert.Equal(first, ComponentIn(sandbox, "_wsCurrent").CurrentOutgoingChangeSetItemId);
        // With first current, the check-in of c.txt lands in first, and CheckIn returns first's
        // id.
        Assert.Equal(first, CheckIn(Client(sandbox), sandbox, Write(sandbox, "c.txt", "three"), null));

        // Completing first clears the current change set and makes first inactive, while second
        // stays active.
        Assert.True(new CompleteOperation(new List<ChangeSetArtifact> { Artifact(ChangeSetNode(sandbox, first, PCTreeItemType.ChangeSet)) }).Run(null));
        ComponentSyncDTO component = ComponentIn(sandbox, "_wsCurrent");
        Assert.Null(component.CurrentOutgoingChangeSetItemId);
        Assert.False(component.OutgoingChangeSetsAfterBasis.Single(c => c.ChangeSetItemId == first).IsActive);
        Assert.True(component.OutgoingChangeSetsAfterBasis.Single(c => c.ChangeSetItemId == second).IsActive);
    }

    [Fact]
    public void ARelocatedChangeMovesIntoTheCurrentChangeSet()
    {
        string sandbox = NewSandbox("relocate");
        Load(Client(sandbox), sandbox, "_wsRelocate", "_stRelocate", "_cRelocate");
        string first = CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first");
        string second = SecondChangeSet(sandbox, first);
        Assert.True(new SetCurrentChangeSetOperation(Artifact(ChangeSetNode(sandbox, first, PCTreeItemType.ChangeSet))).Run(null));
        // Cast enumerates the change set node's children, and b.txt is the only change in second.
        PCTreeItem change = ChangeSetNode(sandbox, second, PCTreeItemType.ChangeSet).Cast<PCTreeItem>().Single(n => n.Name == "b.txt");
        ChangeSetArtifact from = Artifact(change.Parent);
        // The target is the component's current outgoing change set, which SetCurrent just made
        // first.
        ChangeSetSyncDTO target = from.componentArtifact.component.OutgoingChangeSetsAfterBasis.Single(c => c.ChangeSetItemId == from.componentArtifact.component.CurrentOutgoingChangeSetItemId);

        Assert.True(new RelocateOperation(sandbox, Repo, "_wsRelocate", new List<ChangeArtifact> { new ChangeArtifact(from, (ChangeSyncDTO)change.Handle) }, target).Run(null));

        // first now holds both files, and second is left empty.
        Assert.Equal(new[] { "a.txt", "b.txt" }, ChangeSetNode(sandbox, first, PCTreeItemType.ChangeSet).Cast<PCTreeItem>().Select(n => n.Name).OrderBy(n => n));
        Assert.Empty(ChangeSetNode(sandbox, second, PCTreeItemType.ChangeSet));
    }

    [Fact]
    public void AReverseLeavesTheReversingChangeInTheSandbox()
    {
        string sandbox = NewSandbox("reverse");
        Load(Client(sandbox), sandbox, "_wsReverse", "_stReverse", "_cReverse");
        string file = Write(sandbox, "a.txt", "one");
        string changeSet = CheckIn(Client(sandbox), sandbox, file, "first");
        var wrapper = (ChangeSetWrapper)ChangeSetNode(sandbox, changeSet, PCTreeItemType.ChangeSet).Wrapper;

        // The operation is kept so that it can be run a second time and its Result read.
        var reverse = new ReverseChangeSetOperation(wrapper.RepositoryURL, new[] { wrapper.ChangeSetId });
        Assert.True(reverse.Run(null));

        Assert.False(File.Exists(file));
        // The reversing change shows as an incoming deletion of a.txt.
        var deletion = (LocalChangeSyncDTO)NextView(sandbox).Single(n => n.Type == PCTreeItemType.IncomingChangeResource).Handle;
        Assert.True(deletion.DeletionType);
        Assert.EndsWith("a.txt", deletion.Path);
        // The patch's node in Pending Changes (named by the reversed change set); Remove pending
        // patches on it puts the file back.
        PCTreeItem patch = PendingChangesNodes(sandbox, PCTreeItemType.ConflictedChange).Single();
        Assert.Equal("first", patch.Name);
        // The node's change set id is the single pending patch id returned by the reverse.
        Assert.Equal(Assert.Single(reverse.Result.PendingPatchIds), ((ChangeSetSyncDTO)patch.Handle).ChangeSetItemId);
        Assert.True(new RemovePatchOperation(patch.GetSandbox(), new List<ChangeSetSyncDTO> { (ChangeSetSyncDTO)patch.Handle }).Run(null));
        Assert.Equal("one", File.ReadAllText(file));
        Assert.Empty(PendingChangesNodes(sandbox, PCTreeItemType.ConflictedChange));

        // Reversed again, Merge patch on its node keeps the reversing change.
        Assert.True(reverse.Run(null));
        patch = PendingChangesNodes(sandbox, PCTreeItemType.ConflictedChange).Single();
        // MergePatchOperation takes patch artifacts built from the node's sandbox and its handle.
        Assert.True(new MergePatchOperation(new List<PatchArtifact> { new PatchArtifact(patch.GetSandbox(), (ChangeSetSyncDTO)patch.Handle) }).Run(null));
        Assert.False(File.Exists(file));
        Assert.Empty(PendingChangesNodes(sandbox, PCTreeItemType.ConflictedChange));
    }
}
