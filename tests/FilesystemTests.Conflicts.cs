/*
 * Sets up conflicts by accepting another workspace's changes over local ones, then resolves them
 * with the operations the Pending Changes view runs. ChangedOnBothSides loads two sandboxes from
 * one stream. It delivers a shared base, then a change to a.txt and b.txt from the other sandbox,
 * and edits both files here. It then accepts while local changes are pending, either checked in or
 * not. PendingChangesNodes reads the Pending Changes tree through NextView and filters it by node
 * type. Each test checks file contents, conflict counts and the nodes left in the tree.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using Xunit;

// Conflicts of an accept in the Pending Changes view (its tree over the daemon's sync view) and
// their resolution by the operations (com.ibm.team.filesystem.client.operations) that its Resolve
// handlers run, against the stand-in daemon.
public partial class FilesystemTests
{
    // Two workspaces of one stream hold a.txt and b.txt; the other one changes both and delivers,
    // this one changes them too (checked in or not): an accept of the other's change set follows.
    static string ChangedOnBothSides(string name, bool checkIn)
    {
        // Workspace, stream and component ids are built from name, so each test works on its own
        // repository items.
        string other = NewSandbox(name + "-other"), sandbox = NewSandbox(name);
        string mine = "_ws" + name, stream = "_st" + name;
        Load(Client(other), other, "_wsOther" + name, stream, "_c" + name);
        Load(Client(sandbox), sandbox, mine, stream, "_c" + name);
        // deliver sends the other workspace to the stream, and accept pulls the stream into this
        // workspace.
        var deliver = new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws("_wsOther" + name), targetWorkspace = Ws(stream) } } };
        var accept = new ParmsWorkspaceUpdate { workspaceAcceptDetailed = new[] { new ParmsWorkspaceAcceptDetailed { workspace = Ws(mine), sourceWorkspace = Ws(stream) } } };
        Write(other, "a.txt", "base a");
        Write(other, "b.txt", "one\ntwo");
        CheckIn(Client(other), other, Path.Combine(other, "comp"), "base");
        FilesystemClient.DefaultInstance.Deliver(other, deliver, null);
        // Accepting the base here makes "one\ntwo" the common ancestor of both sides.
        FilesystemClient.DefaultInstance.WorkspaceUpdate(accept, null);
        Write(other, "a.txt", "theirs a");
        Write(other, "b.txt", "one\ntheirs");
        CheckIn(Client(other), other, Path.Combine(other, "comp"), "theirs");
        // The other side's change is delivered to the stream but is not accepted yet.
        FilesystemClient.DefaultInstance.Deliver(other, deliver, null);
        Write(sandbox, "a.txt", "mine a");
        // a.txt is rewritten on both sides. In b.txt this side changes line one while the other
        // side changed line two, so the two can be merged to "mine\ntheirs".
        Write(sandbox, "b.txt", "mine\ntwo");
        // Checked in, the conflicts fall on an outgoing change set
        // (IncomingConflictedResourceAdvanced). Left unchecked, they are local conflicts
        // (IncomingConflictedResource).
        if (checkIn) CheckIn(Client(sandbox), sandbox, Path.Combine(sandbox, "comp"), "mine");

        // The workspace is found in the daemon's sync view by its item id.
        var accepting = new WorkspaceArtifact(sandbox, Client(sandbox).getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == mine));
        // The component, baseline and change set lists are empty; only the workspace artifact is
        // passed to the accept.
        var operation = new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact> { accepting }, new List<ComponentArtifact>(), new List<BaselineArtifact>(), new List<ChangeSetArtifact>());
        // "continue" lets the accept go ahead even though the sandbox has pending changes.
        operation.PendingChangesDilemma.Instruction.pendingChangesInstruction = "continue";
        Assert.True(operation.Run(null));
        return sandbox;
    }

    static List<PCTreeItem> PendingChangesNodes(string sandbox, PCTreeItemType type)
    {
        return NextView(sandbox).Where(n => n.Type == type).ToList();
    }

    [Fact]
    public void AnAcceptOverOutgoingChangesLeavesConflictsResolvedWithProposedAndAsMerged()
    {
        string sandbox = ChangedOnBothSides("conflicts", true);
        List<PCTreeItem> conflicts = PendingChangesNodes(sandbox, PCTreeItemType.IncomingConflictedResourceAdvanced);
        Assert.Equal(new[] { "a.txt", "b.txt" }, conflicts.Select(n => n.Name).OrderBy(n => n));
        // The accept leaves this side's content in the file until the conflict is resolved.
        Assert.Equal("mine a", File.ReadAllText(Path.Combine(sandbox, "comp", "a.txt")));
        Assert.Equal(2, Client(sandbox).getSyncStatus(null).NConflict);
        ConflictArtifact Artifact(string name)
        {
            PCTreeItem node = conflicts.Single(n => n.Name == name);
            return new ConflictArtifact(ComponentOf(node), (ConflictSyncDTO)node.Handle);
        }

        // Resolve with Proposed: the evaluation, then the resolve it prepared (as the handler runs them).
        var evaluation = new EvaluateResolveWithProposedOperation(new List<ConflictArtifact> { Artifact("a.txt") });
        Assert.True(evaluation.Run(null));
        // The resolve reuses the Conflicts and Cfa that the evaluation prepared, so the evaluation
        // has to run first.
        Assert.True(new ResolveWithProposedOperation(evaluation.Conflicts, evaluation.Cfa).Run(null));
        // Resolve as Merged of b.txt, merged by hand in the sandbox.
        File.WriteAllText(Path.Combine(sandbox, "comp", "b.txt"), "mine\ntheirs");
        Assert.True(new ResolveAsMergedOperation(new List<ConflictArtifact> { Artifact("b.txt") }).Run(null));

        // Resolving with proposed takes the incoming content of a.txt.
        Assert.Equal("theirs a", File.ReadAllText(Path.Combine(sandbox, "comp", "a.txt")));
        Assert.Equal("mine\ntheirs", File.ReadAllText(Path.Combine(sandbox, "comp", "b.txt")));
        Assert.Empty(PendingChangesNodes(sandbox, PCTreeItemType.IncomingConflictedResourceAdvanced));
        Assert.Equal(0, Client(sandbox).getSyncStatus(null).NConflict);
        Assert.Empty(PendingChangesNodes(sandbox, PCTreeItemType.IncomingChangeResource));
        PCTreeItem outgoing = PendingChangesNodes(sandbox, PCTreeItemType.ChangeSet).Single(n => n.Name == "mine");
        // a.txt now matches the incoming content, so the outgoing change set mine keeps only
        // b.txt.
        Assert.Equal(new[] { "b.txt" }, outgoing.Cast<PCTreeItem>().Select(n => n.Name));
    }

    [Fact]
    public void AnAcceptOverLocalChangesLeavesLocalConflictsResolvedWithMineOrAutomatically()
    {
        string sandbox = ChangedOnBothSides("local-conflicts", false);
        List<PCTreeItem> conflicts = PendingChangesNodes(sandbox, PCTreeItemType.IncomingConflictedResource);
        Assert.Equal(new[] { "a.txt", "b.txt" }, conflicts.Select(n => n.Name).OrderBy(n => n));
        LocalConflictArtifact Artifact(string name)
        {
            PCTreeItem node = conflicts.Single(n => n.Name == name);
            return new LocalConflictArtifact(ComponentOf(node), (LocalConflictSyncDTO)node.Handle);
        }

        // Resolving with mine keeps this side's a.txt, and the automatic resolve merges b.txt's
        // separate line changes.
        Assert.True(new ResolveLocalConflictsWithMineOperation(new List<LocalConflictArtifact> { Artifact("a.txt") }).Run(null));
        Assert.True(new AutoResolveLocalConflictsOperation(new List<LocalConflictArtifact> { Artifact("b.txt") }).Run(null));

        Assert.Equal("mine a", File.ReadAllText(Path.Combine(sandbox, "comp", "a.txt")));
        Assert.Equal("mine\ntheirs", File.ReadAllText(Path.Combine(sandbox, "comp", "b.txt")));
        Assert.Empty(PendingChangesNodes(sandbox, PCTreeItemType.IncomingConflictedResource));
        // Both stay local changes on top of the accepted content.
        Assert.Equal(new[] { "a.txt", "b.txt" }, PendingChangesNodes(sandbox, PCTreeItemType.IncomingChangeResource).Select(n => n.Name).OrderBy(n => n));
    }

    [Fact]
    public void UndoMergesOfAConflictResolvedAsMergedOpensItAgain()
    {
        // b is the sandbox path of the file merged by hand below.
        string sandbox = ChangedOnBothSides("undo-merges", true), b = Path.Combine(sandbox, "comp", "b.txt");
        PCTreeItem conflict = PendingChangesNodes(sandbox, PCTreeItemType.IncomingConflictedResourceAdvanced).Single(n => n.Name == "b.txt");
        File.WriteAllText(b, "mine\ntheirs");
        Assert.True(new ResolveAsMergedOperation(new List<ConflictArtifact> { new ConflictArtifact(ComponentOf(conflict), (ConflictSyncDTO)conflict.Handle) }).Run(null));

        // The merged change is the node the Pending Changes menu offers Undo Merges on.
        PCTreeItem merged = PendingChangesNodes(sandbox, PCTreeItemType.Conflict).Single();
        Assert.Equal("b.txt", merged.Name);
        // A non-null LastMergeState is what marks this change as merged.
        Assert.NotNull(((ChangeSyncDTO)merged.Handle).LastMergeState);
        // The change artifact is built from the merged node together with its parent change set
        // node.
        Assert.True(new UndoMergesOperation(new List<ChangeArtifact> { new ChangeArtifact((ChangeSetArtifact)merged.Parent.ToArtifact(), (ChangeSyncDTO)merged.Handle) }).Run(null));

        // Undoing the merge puts back this side's pre-merge text, and the conflict on b.txt is
        // open again.
        Assert.Equal("mine\ntwo", File.ReadAllText(b));
        Assert.Empty(PendingChangesNodes(sandbox, PCTreeItemType.Conflict));
        Assert.Contains(PendingChangesNodes(sandbox, PCTreeItemType.IncomingConflictedResourceAdvanced), n => n.Name == "b.txt");
    }
}
