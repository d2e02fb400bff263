using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using Xunit;

// The component's current patch in the Pending Changes tree (PendingChangesTreeBuilder) and
// Merge patch on its node (the Pending Changes menu on a ConflictedChange node: MergePatchHandler
// -> MergePatchOperation -> FilesystemClient.MergePatches) against the stand-in daemon.
public partial class FilesystemTests
{
    [Fact]
    public void MergePatchTakesTheCurrentPatchIntoItsTargetChangeSet()
    {
        string sandbox = ChangedOnBothSides("merge-patch", true);
        var move = MoveConflicts(sandbox);
        Assert.True(move.Run(null));
        string target = move.Result.CurrentPatch.TargetChangeSetId;

        // The patch's node: under the component, conflicted while its changes are unresolved.
        PCTreeItem patch = PendingChangesNodes(sandbox, PCTreeItemType.ConflictedChange).Single();
        Assert.Equal(PCTreeItemType.COMPONENT, patch.Parent.Type);
        Assert.Equal("theirs", patch.Name);
        Assert.Empty(PendingChangesNodes(sandbox, PCTreeItemType.PendingChange));
        // Merge patch as the handler makes it from the selected node.
        var merge = new MergePatchOperation(new List<PatchArtifact> { new PatchArtifact(patch.GetSandbox(), (ChangeSetSyncDTO)patch.Handle) });

        Assert.True(merge.Run(null));

        Assert.Empty(PendingChangesNodes(sandbox, PCTreeItemType.ConflictedChange));
        Assert.Empty(PendingChangesNodes(sandbox, PCTreeItemType.PendingChange));
        Assert.Null(ComponentIn(sandbox, "_wsmerge-patch").CurrentPatch);
        Assert.Equal("mine a", File.ReadAllText(Path.Combine(sandbox, "comp", "a.txt")));
        PCTreeItem targetNode = PendingChangesNodes(sandbox, PCTreeItemType.ChangeSet).Single(n => ((ChangeSetSyncDTO)n.Handle).ChangeSetItemId == target);
        Assert.Equal(new[] { "a.txt", "b.txt" }, targetNode.Cast<PCTreeItem>().Select(n => n.Name).OrderBy(n => n));
    }
}
