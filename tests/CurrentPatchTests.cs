using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.patch;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using Xunit;

// Move conflicts (the Pending Changes menu on a conflict of the Unresolved folder:
// MoveConflictsHandler -> MoveConflictsOperation -> CreateCurrentPatch) against the stand-in
// daemon, checked in the next sync view.
public partial class FilesystemTests
{
    // The artifacts and operation as the handler makes them from the sandbox's selected conflict nodes.
    static MoveConflictsOperation MoveConflicts(string sandbox)
    {
        List<ConflictArtifact> conflicts = PendingChangesNodes(sandbox, PCTreeItemType.IncomingConflictedResourceAdvanced)
            .Select(n => new ConflictArtifact(ComponentOf(n), (ConflictSyncDTO)n.Handle)).ToList();
        ComponentArtifact component = conflicts[0].componentArtifact;
        return new MoveConflictsOperation(conflicts, component.workspaceArtifact.contextWorkspace, component.component);
    }

    [Fact]
    public void MovedConflictsBecomeTheComponentsCurrentPatch()
    {
        string sandbox = ChangedOnBothSides("move-conflicts", true);
        var move = MoveConflicts(sandbox);

        Assert.True(move.Run(null));

        Assert.Empty(PendingChangesNodes(sandbox, PCTreeItemType.IncomingConflictedResourceAdvanced));
        Assert.Equal(0, Client(sandbox).getSyncStatus(null).NConflict);
        Assert.Equal("mine a", File.ReadAllText(Path.Combine(sandbox, "comp", "a.txt")));
        CurrentPatchDTO patch = ComponentIn(sandbox, "_wsmove-conflicts").CurrentPatch;
        Assert.Equal(move.Result.CurrentPatch.TargetChangeSetId, patch.TargetChangeSetId);
        Assert.Equal(new[] { "a.txt", "b.txt" }, patch.Changes.Select(c => c.Name).OrderBy(n => n));
        Assert.DoesNotContain(patch.Changes, c => c.Resolved);
        Assert.Equal(FilesystemClient.CHANGE_SET_SOURCE_TYPE_CHANGE_SET, patch.Source.SourceType);
        Assert.Equal("theirs", patch.Source.Description);
        // The target is a new outgoing change set of the component (the one the menu opens the port editor on).
        PCTreeItem target = PendingChangesNodes(sandbox, PCTreeItemType.ChangeSet).Single(n => ((ChangeSetSyncDTO)n.Handle).ChangeSetItemId == patch.TargetChangeSetId);
        Assert.Equal("theirs", target.Name);
        Assert.True(((ChangeSetSyncDTO)target.Handle).IsActive);
    }
}
