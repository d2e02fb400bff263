/*
 * Runs baseline, snapshot, component and editor actions the way the UI does and checks the results
 * on the server. Each test opens a Server in a using block and calls WorkspaceOnStream to get a
 * workspace flowing to a stream with one component (core). It then runs the operations or fills
 * editor data, and reads the outcome back through FilesystemClient, ScmClient and
 * WorkspaceRegistry. The Wrapper and Snapshots helpers are shared by several tests. OpenEditor
 * replays the workspace editor's load, so the editor tests can reopen it after saving and assert
 * on what the server returns.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.editors.baseline;
using com.ibm.team.scm.ui.editors.snapshot;
using com.ibm.team.scm.ui.editors.workspace;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.util;
using Xunit;

// Baselines, snapshots, components and their editors through the daemon, kept on the stand-in
// repository server: Pending Changes' New Baseline, Show Baselines of a component in a workspace,
// the baseline picker's name box, snapshots made, promoted and deleted, workspaces and streams
// deleted, components renamed and given to another owner (and the workspace editor showing the
// owner's name, and the access group the workspace defers to), the custom attributes of the stream,
// baseline and snapshot editors and a baseline's hierarchy.
public partial class FilesystemTests
{
    /// <summary>
    /// The last argument is false here and true where the tests wrap the stream "Main", so this
    /// helper always describes the workspace side.
    /// </summary>
    static WorkspaceWrapper Wrapper(Server server, WorkspaceWorkingCopy workspace)
    {
        return new WorkspaceWrapper(server.Http.RepositoryUri, workspace.DTO.ItemId, workspace.DTO.Name, null, null, false);
    }

    /// <summary>
    /// Lists the snapshots owned by the given workspace or stream item ID, so the same helper
    /// checks ownership before and after a promote or move. The ToList lets callers use
    /// Assert.Single and Assert.Empty.
    /// </summary>
    static List<BaselineSetDTO> Snapshots(Server server, string workspaceItemId)
    {
        return FilesystemClient.DefaultInstance.GetSnapshots(new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = workspaceItemId }, null).BaselineSets.ToList();
    }

    [Fact]
    public void ABaselineOfALoadedComponentShowsInItsWorkspaceAndThePickerFindsItByTheStartOfItsName()
    {
        // Disposing the server at the end of the block ends each test's session, even when an
        // assertion throws.
        using (var server = new Server("baseline"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("baseline-ws");
            var client = Client(sandbox);
            // The component is loaded into the sandbox before the sync view is read, because the
            // Single below needs the workspace to appear in that view.
            server.Load(sandbox, workspace.DTO.ItemId, core);
            WorkspaceSyncDTO synced = client.getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == workspace.DTO.ItemId);
            var component = new ComponentArtifact(new WorkspaceArtifact(sandbox, synced), synced.Components.Single());

            // Pending Changes' New Baseline on the component.
            var create = new CreateBaselineOperation(new List<ComponentArtifact> { component }, "Release 1.0", "first release");
            Assert.True(create.Run(null));
            BaselineDTO made = Assert.Single(create.Result.Baselines);

            // Show Baselines of the component in the workspace: the new one over the initial one.
            var shown = new BaselineResultInput(new ComponentWrapper(Wrapper(server, workspace), core, "Core", null));
            // ComputeHistoryEntries fills HistoryEntries, oldest first: the initial baseline comes
            // before the one just made.
            shown.ComputeHistoryEntries(null);
            Assert.Equal(new[] { "Initial Baseline", "Release 1.0" }, shown.HistoryEntries.Select(h => ((BaselineWrapper)h.Wrapper).Name));
            Assert.Equal("first release", shown.HistoryEntries[1].Description);
            Assert.All(shown.HistoryEntries, h => Assert.Equal("bob", h.AddedBy));
            // The workspace's component stands at it, and Compare's current baseline is it.
            Assert.Equal("Release 1.0", WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspace(workspace, true, null).Single().BaselineName);
            // With one baseline history entry in the workspace, the entry is the component's
            // current baseline and must be the one Create returned.
            Assert.Equal(made.ItemId, FilesystemClient.DefaultInstance.GetBaselines(server.Repository, workspace.DTO.ItemId, core, null).BaselineHistoryEntriesInWorkspace.Single().Baseline.ItemId);

            // The baseline picker's name box: names that begin with the text.
            GetBaselinesDTO picked = FilesystemClient.DefaultInstance.GetBaselines(new ParmsGetBaselines
                { repositoryUrl = server.Http.RepositoryUri, componentItemId = core, baselineNameFilter = "Rel" }, null);
            // The filter "Rel" matches the start of "Release 1.0" but not "Initial Baseline", so
            // exactly the new baseline comes back.
            Assert.Equal(made.ItemId, Assert.Single(picked.BaselinesInRepository).ItemId);
            // "1.0" occurs inside the name but not at its start, and nothing comes back, which
            // shows that the filter matches prefixes rather than substrings.
            Assert.Empty(FilesystemClient.DefaultInstance.GetBaselines(new ParmsGetBaselines
                { repositoryUrl = server.Http.RepositoryUri, componentItemId = core, baselineNameFilter = "1.0" }, null).BaselinesInRepository);
        }
    }

    [Fact]
    public void ASnapshotIsCreatedPromotedToTheStreamAndDeleted()
    {
        using (var server = new Server("snapshot"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            WorkspaceWrapper mine = Wrapper(server, workspace);

            // The arguments are the workspace wrapper, null, name, description and false; the
            // snapshot is taken of the workspace's current configuration.
            var create = new CreateSnapshotOperation(mine, null, "Sprint 1", "end of sprint", false);
            Assert.True(create.Run(null));
            BaselineSetDTO snapshot = Assert.Single(Snapshots(server, workspace.DTO.ItemId));
            Assert.Equal("Sprint 1", snapshot.Name);
            Assert.Equal(workspace.DTO.ItemId, snapshot.OwnerWorkspaceItemId);
            // The snapshot records exactly the component's current baseline ID, taken from the
            // workspace's single history entry.
            Assert.Equal(new[] { FilesystemClient.DefaultInstance.GetBaselines(server.Repository, workspace.DTO.ItemId, core, null).BaselineHistoryEntriesInWorkspace.Single().Baseline.ItemId },
                snapshot.BaselineItemIds);

            // Promote to the stream: the stream owns it now.
            var wrapper = new SnapshotWrapper(server.Http.RepositoryUri, mine, snapshot.ItemId, snapshot.Name, null, snapshot);
            // Promoting moves ownership, which the next two lines show: the workspace then lists
            // no snapshot, and the stream lists the same item ID.
            Assert.True(new PromoteSnapshotOperation(new List<SnapshotWrapper> { wrapper }, main.DTO).Run(null));
            Assert.Empty(Snapshots(server, workspace.DTO.ItemId));
            Assert.Equal(snapshot.ItemId, Assert.Single(Snapshots(server, main.DTO.ItemId)).ItemId);

            // Delete from the stream.
            var inStream = new SnapshotWrapper(server.Http.RepositoryUri, new WorkspaceWrapper(server.Http.RepositoryUri, main.DTO.ItemId, "Main", null, null, true), snapshot.ItemId, snapshot.Name, null, snapshot);
            Assert.True(new DeleteSnapshotOperation(inStream).Run(null));
            Assert.Empty(Snapshots(server, main.DTO.ItemId));
        }
    }

    [Fact]
    public void AWorkspaceIsDeletedWithItsSnapshotMovedToTheStreamAndTheStreamIsDeleted()
    {
        using (var server = new Server("delete"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            // The return value is ignored; the snapshot only has to exist so it can become an
            // orphan when the workspace goes.
            new CreateSnapshotOperation(Wrapper(server, workspace), null, "Keep", null, false).Run(null);

            // The delete's steps: its snapshots found, moved to the stream chosen, the workspace deleted.
            BaselineSetDTO[] orphans = Snapshots(server, workspace.DTO.ItemId).ToArray();
            // They are moved to the stream first; deleting the workspace before this step would
            // leave nothing to move them from.
            MoveOrphanedSnapshotUtil.MoveToWorkspace(orphans, new BasicWorkspaceDetails(main.DTO.ItemId, server.Http.RepositoryUri, "Main", true, null), server.Repository, new NullProgressMonitor());
            FilesystemClient.DefaultInstance.DeleteWorkspace(server.Repository, workspace.DTO.ItemId, workspace.DTO.Name, false, null);

            // No workspace is left for the current contributor after the delete.
            Assert.Empty(WorkspaceRegistry.DefaultInstance.GetCurrentContributorRepositoryWorkspaces(server.Repository, true, null));
            Assert.Equal("Keep", Assert.Single(Snapshots(server, main.DTO.ItemId)).Name);

            // The stream is deleted with the flag true, where the workspace used false.
            FilesystemClient.DefaultInstance.DeleteWorkspace(server.Repository, main.DTO.ItemId, "Main", true, null);
            // Refreshing the project area's streams returns none once "Main" is gone.
            Assert.Empty(WorkspaceRegistry.DefaultInstance.RefreshStreams(server.ProjectArea, null));
        }
    }

    [Fact]
    public void AComponentIsRenamedAndGivenToTheProjectArea()
    {
        using (var server = new Server("component"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            ComponentWorkingCopy component = WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspace(workspace, true, null).Single();
            string projectArea = server.ProjectAreaId;

            // The rename runs before the owner change, and the owner change reuses the same
            // working copy.
            Assert.True(new RenameComponentOperation(server.Repository, component, "Kernel").Run(null));
            // PROJECT_AREA tells the operation what kind of item the new owner ID names.
            Assert.True(new ChangeComponentOwnerOperation(server.Repository, new List<ComponentWorkingCopy> { component }, projectArea, FilesystemClient.PROJECT_AREA, false).Run(null));

            var onServer = ScmClient.DefaultInstance.GetComponent2ById(server.Repository, core, null);
            Assert.Equal("Kernel", onServer.Name);
            Assert.Equal(projectArea, onServer.Owner.ItemId);
            // Giving the component to the project area also sets its read scope to the
            // project-scoped process-area visibility.
            Assert.Equal(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, onServer.ReadScope);
            // The registry reflects the rename as well as the server.
            Assert.Equal("Kernel", WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspace(workspace, true, null).Single().Name);
        }
    }

    // The workspace editor's load (WorkspaceEditViewController, whose base class Mono can't load,
    // in the order it makes its calls): the details, each component owner's name (process areas,
    // then contributors), the components, and the name of what the workspace's read scope defers to.
    static WorkspaceEditorData OpenEditor(Server server, WorkspaceWorkingCopy workspace)
    {
        var data = new WorkspaceEditorData(server.Repository, workspace.DTO.ItemId, workspace.DTO.Name, false);
        data.WorkspaceDetails = FilesystemClient.DefaultInstance.GetWorkspaceDetails(server.Repository, workspace.DTO.ItemId, true, true, true, null);
        // The owner handles are taken once; process areas and contributors are then split out of
        // this one list by type.
        var owners = data.WorkspaceDetails.Components.Select(c => c.Owner).ToList();
        // The ITeamAreaHandle test decides between TEAM_AREA and PROJECT_AREA; every other process
        // area handle is treated as a project area.
        var areas = owners.OfType<com.ibm.team.process.IProcessAreaHandle>().Select(o => new com.ibm.team.process.common.ProcessAreaWorkingCopy(o.ItemId, server.Repository,
            o is com.ibm.team.process.ITeamAreaHandle ? com.ibm.team.process.common.ProcessAreaWorkingCopy.TEAM_AREA : com.ibm.team.process.common.ProcessAreaWorkingCopy.PROJECT_AREA)).ToList();
        // Process-area details and contributor details are concatenated and keyed by OwnerId; a
        // duplicate ID would make Dictionary.Add throw.
        foreach (ComponentOwnerWorkingCopy owner in ScmClient.DefaultInstance.GetProcessAreaDetailsForComponentOwners(server.Repository, areas, null)
            .Concat(ScmClient.DefaultInstance.GetUserDetailsForComponentOwners(server.Repository, owners.OfType<com.ibm.team.repository.IContributorHandle>().Select(o => o.ItemId).ToList(), null)))
            data.ComponentOwners.Add(owner.OwnerId, owner);
        // FillInComponentDetails runs only after ComponentOwners is full, as in the editor's own
        // order.
        data.FillInComponentDetails();
        data.Workspace = ScmClient.DefaultInstance.GetWorkspace(server.Repository, workspace.DTO.ItemId, null).Workspace;
        // VisibilityDefersToName is set only when the read scope defers to an access group;
        // AccessGroups[0] assumes the lookup of that one ID returns it.
        if (data.WorkspaceDetails.ReadScope.DefersTo is com.ibm.team.process.IAccessGroupHandle group)
            data.VisibilityDefersToName = ScmClient.DefaultInstance.GetAccessGroups(server.Repository, new List<string> { group.ItemId }, null, null).AccessGroups[0].Name;
        return data;
    }

    [Fact]
    public void TheWorkspaceEditorShowsAComponentGivenToATeamAreaAndTheAccessGroupTheWorkspaceDefersTo()
    {
        using (var server = new Server("owners"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            // A team area under the project area and a separate access group are created, giving
            // the component a new owner and the workspace something to defer to.
            string team = server.Process.AddTeamArea(server.ProjectAreaId, "Kernel Team");
            string group = server.Process.AddAccessGroup("Reviewers");
            WorkspaceEditorData data = OpenEditor(server, workspace);

            // Change Owner: the component to the team area, private to it (the button's change).
            ComponentWorkingCopy component = data.ExistingComponents.Single();
            // The team area is looked up by its UUID and wrapped with its project area, which
            // supplies its Name for the owner and visibility below.
            var teamArea = new com.ibm.team.process.common.TeamAreaWorkingCopy(server.Repository,
                com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetTeamAreaByUUID(server.Repository, team, null), server.ProjectArea);
            // OldOwnerId is read from the component before its Owner is replaced two lines down;
            // doing it after would record the team area as the old owner.
            var change = new ComponentOwnerChange { Component = component, OldOwnerId = component.OwnerId, OwningTeamArea = teamArea };
            component.SetVisibility(new SourceArtifactVisibility(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE, team, teamArea.Name));
            component.Owner = new ComponentOwnerWorkingCopy(team, teamArea.Name, FilesystemClient.TEAM_AREA);
            // Both the list entry and ComponentChangesPresent are set, which is what the button's
            // change does.
            data.AddToChangeOwnerList(data.ComponentChanges.ComponentsThatChangedOwner, change);
            data.ComponentChanges.ComponentChangesPresent = true;
            // Change Visibility: the workspace to the access group.
            data.Visibility = VisibilityData.ACCESS_GROUP_SCOPE;
            data.VisibilityDefersToItemID = group;
            // Save (the editor's one server call), then the editor opened again.
            FilesystemClient.DefaultInstance.SaveChangesToWorkspace(server.Repository, workspace.DTO.ItemId, null, null, false, data.OwningContributor, data.Visibility,
                data.VisibilityDefersToItemID, data.ExistingComponents, data.ComponentChanges, data.ExistingFlowTargets, data.FlowTargetChanges, null, null, null);
            // The editor is reopened, so every assertion below reads what the save stored on the
            // server rather than the edited working copies.
            data = OpenEditor(server, workspace);

            ComponentWorkingCopy shown = data.ExistingComponents.Single();
            Assert.Equal("Kernel Team", shown.Owner.OwnerName);
            // The component list shows the owner's name within the entry's Name, so Contains is
            // used instead of equality.
            Assert.Contains("Kernel Team", data.ComponentListSource.Single().Name);
            Assert.Equal(VisibilityData.TEAM_AREA_OWNED_PRIVATE_SCOPE, shown.Visibility);
            Assert.Equal(team, shown.VisibilityDefersToItemId);
            Assert.Equal("Reviewers", data.VisibilityDefersToName);
        }
    }

    [Fact]
    public void TheStreamBaselineAndSnapshotEditorsSaveACustomAttribute()
    {
        using (var server = new Server("attributes"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            var snapshotMade = new CreateSnapshotOperation(Wrapper(server, workspace), null, "Snap", null, false);
            snapshotMade.Run(null);
            // The snapshot's ID comes from the operation's Result, not from a later query.
            string snapshot = snapshotMade.Result.BaselineSet.ItemId;
            BaselineDTO baseline = FilesystemClient.DefaultInstance.GetBaselines(server.Repository, workspace.DTO.ItemId, core, null).BaselineHistoryEntriesInWorkspace.Single().Baseline;

            // Stream editor: open (its attributes read), an attribute added, saved.
            var stream = new WorkspaceEditorData(server.Repository, main.DTO.ItemId, "Main", true);
            // The original attributes are set before one is added, as the editor's open does, so
            // GetCustomAttributeChanges is computed against them.
            stream.OriginalCustomAttributes = FilesystemClient.DefaultInstance.GetWorkspaceCustomAttributes(server.Repository, main.DTO.ItemId, null).CustomAttributes;
            stream.CustomAttributesListSource.Add(new CustomAttributeData("release", "1.0"));
            // Only the name, the stream flag and the attribute changes are passed; every other
            // edit is null.
            FilesystemClient.DefaultInstance.SaveChangesToWorkspace(server.Repository, main.DTO.ItemId, "Main", null, true, null, null, null, null, null, null, null, null, stream.GetCustomAttributeChanges(), null);
            Property saved = Assert.Single(FilesystemClient.DefaultInstance.GetWorkspaceCustomAttributes(server.Repository, main.DTO.ItemId, null).CustomAttributes);
            // Key and value are joined so a single comparison checks both.
            Assert.Equal("release=1.0", saved.Key + "=" + saved.Value);

            // Baseline editor: an attribute added and the description changed.
            var edited = new BaselineEditorData(server.Repository, new BaselineWrapper(baseline.ItemId, baseline.RepositoryURL, baseline.Id, baseline.Name, core, "Core", null, null, baseline));
            edited.OriginalCustomAttributes = FilesystemClient.DefaultInstance.GetBaselineCustomAttributes(server.Repository, baseline.ItemId, null).CustomAttributes;
            edited.CustomAttributesListSource.Add(new CustomAttributeData("reviewed", "yes"));
            // The description ("comment") and the attribute changes go to the server in one
            // UpdateBaseline call.
            FilesystemClient.DefaultInstance.UpdateBaseline(new ParmsUpdateBaseline
            {
                baseline = new ParmsBaseline { repositoryUrl = baseline.RepositoryURL, baselineItemId = baseline.ItemId }, comment = "reviewed",
            }, edited.GetCustomAttributeChanges(), null);
            saved = Assert.Single(FilesystemClient.DefaultInstance.GetBaselineCustomAttributes(server.Repository, baseline.ItemId, null).CustomAttributes);
            Assert.Equal("reviewed=yes", saved.Key + "=" + saved.Value);
            // The new description is read back as the baseline's Comment.
            Assert.Equal("reviewed", FilesystemClient.DefaultInstance.GetBaselines(server.Repository, new List<string> { baseline.ItemId }, null).BaselinesInRepository.Single().Comment);
            // Baseline Properties' tree (and adding a component by baseline): the baseline's hierarchy.
            var tree = BaselineHierarchyUtil.CreateBaselineHierarchy(server.Repository, FilesystemClient.DefaultInstance.GetBaselineHierarchy(
                new ParmsBaseline { repositoryUrl = baseline.RepositoryURL, baselineItemId = baseline.ItemId }, null));
            // The hierarchy's root is the baseline itself, under its own component.
            Assert.Equal(baseline.ItemId, tree.ItemId);
            Assert.Equal(core, tree.ComponentId);

            // Snapshot editor: an attribute added and the snapshot renamed.
            var snap = new SnapshotEditorData(server.Repository, snapshot, "Snap", workspace.DTO.ItemId, null, null, null, null, null, Wrapper(server, workspace));
            snap.OriginalCustomAttributes = FilesystemClient.DefaultInstance.GetBaselineSetCustomAttributes(server.Repository, snapshot, null).CustomAttributes;
            snap.CustomAttributesListSource.Add(new CustomAttributeData("build", "42"));
            // The rename to "Snap 2" and the attribute changes travel together; the snapshot stays
            // owned by the workspace given in the parameters.
            FilesystemClient.DefaultInstance.UpdateBaselineSet("Snap 2", null, snapshot, server.Http.RepositoryUri,
                new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = workspace.DTO.ItemId }, snap.GetCustomAttributeChanges(), null);
            saved = Assert.Single(FilesystemClient.DefaultInstance.GetBaselineSetCustomAttributes(server.Repository, snapshot, null).CustomAttributes);
            Assert.Equal("build=42", saved.Key + "=" + saved.Value);
            // The Snapshots helper lists the snapshot by its new name, which shows the rename was
            // saved.
            Assert.Equal("Snap 2", Assert.Single(Snapshots(server, workspace.DTO.ItemId)).Name);
        }
    }

    [Fact]
    public void TheBaselineEditorSendsOnlyTheEditedFieldOfABaselineWithNoCommentOrTags()
    {
        using (var server = new Server("baseline-edit"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            BaselineDTO baseline = FilesystemClient.DefaultInstance.GetBaselines(server.Repository, workspace.DTO.ItemId, core, null).BaselineHistoryEntriesInWorkspace.Single().Baseline;
            var edited = new BaselineEditorData(server.Repository, new BaselineWrapper(baseline.ItemId, baseline.RepositoryURL, baseline.Id, baseline.Name, core, "Core", null, null, baseline));
            // The save's checks (RunSaveOperation): only the description typed in is sent.
            edited.Description = "reviewed";
            // Only the description differs from the baseline the wrapper was built from, so
            // IsDescriptionChanged is the one check that is true.
            Assert.True(edited.IsDescriptionChanged());
            Assert.False(edited.AreTagsChanged() || edited.IsBaselineNameChanged());
        }
    }

    [Fact]
    public void TheStreamEditorCreatesANewStreamWithACustomAttribute()
    {
        using (var server = new Server("new-stream"))
        {
            // New Stream: the editor's data for a stream not yet made, an attribute added and
            // saved as its RunSaveOperation does, then the stream reloaded by its ID.
            var data = new WorkspaceEditorData(true) { Repository = server.Repository, WorkspaceName = "Release" };
            data.CustomAttributesListSource.Add(new CustomAttributeData("release", "2.0"));
            // The returned details are stored in WorkspaceDetails before data.WorkspaceId is read
            // on the next lines.
            data.WorkspaceDetails = FilesystemClient.DefaultInstance.SaveChangesToWorkspace(server.Repository, null, "Release", null, true, server.ProjectArea, null, null,
                data.ExistingComponents, data.ComponentChanges, data.ExistingFlowTargets, data.FlowTargetChanges, null, data.GetCustomAttributeChanges(), null);
            Assert.Equal("Release", ScmClient.DefaultInstance.GetWorkspace(server.Repository, data.WorkspaceId, null).Workspace.Name);
            Property saved = Assert.Single(FilesystemClient.DefaultInstance.GetWorkspaceCustomAttributes(server.Repository, data.WorkspaceId, null).CustomAttributes);
            Assert.Equal("release=2.0", saved.Key + "=" + saved.Value);
        }
    }
}
