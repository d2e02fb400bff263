using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.workitem.handlers;
using Xunit;

// Baselines and components in the sync view of the stand-in daemon, kept on the stand-in
// repository server: a baseline made in a workspace is outgoing, delivered to the stream by
// Deliver All's baseline step (DeliverOperation) and accepted in another workspace by the
// accept of its incoming baselines (WorkspaceUpdateByAcceptOperation); the sync view names the
// stream target (the deliver's flow target analysis, the change summary's default workspace) and
// a component removed from the workspace as removed; the sync status counts baselines and
// component changes on the way.
public partial class FilesystemTests
{
    // The workspace's component (its only one where none is named) in the sandbox's sync view, as
    // the pending changes view gives it.
    static ComponentArtifact Synced(string sandbox, string workspaceItemId, string componentItemId = null)
    {
        WorkspaceSyncDTO synced = Client(sandbox).getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == workspaceItemId);
        return new ComponentArtifact(new WorkspaceArtifact(sandbox, synced), synced.Components.Single(c => componentItemId == null || c.ComponentItemId == componentItemId));
    }

    static string MakeBaseline(string sandbox, string workspaceItemId, string name)
    {
        var create = new CreateBaselineOperation(new List<ComponentArtifact> { Synced(sandbox, workspaceItemId) }, name, null);
        Assert.True(create.Run(null));
        return create.Result.Baselines.Single().ItemId;
    }

    static string CurrentBaseline(Server server, string workspaceItemId, string component)
    {
        return FilesystemClient.DefaultInstance.GetBaselines(server.Repository, workspaceItemId, component, null).BaselineHistoryEntriesInWorkspace.First().Baseline.ItemId;
    }

    [Fact]
    public void ABaselineMadeInAWorkspaceIsDeliveredToTheStreamAndAcceptedInAnotherWorkspace()
    {
        using (var server = new Server("sync-baseline"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            WorkspaceWorkingCopy other = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, "Theirs", null, main.DTO, new List<string> { core }, null);
            string mine = NewSandbox("sync-baseline-mine"), theirs = NewSandbox("sync-baseline-theirs");
            server.Load(mine, workspace.DTO.ItemId, core);
            server.Load(theirs, other.DTO.ItemId, core);
            CheckIn(Client(mine), mine, Write(mine, "a.txt", "released"), "release");
            string made = MakeBaseline(mine, workspace.DTO.ItemId, "Release 1.0");
            Assert.Equal(1, FilesystemClient.DefaultInstance.GetSyncStatusForSandbox(mine).NOutgoingBaselines);
            ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions();

            // Deliver All: the outgoing baselines, delivered (the change set it was made of with it).
            SyncCache.Instance.GetOutgoingBaselineInformationForAllWorkspaces(mine, out BaselineSyncInformation[] outgoing, null);
            Assert.Equal(made, Assert.Single(outgoing).baselineItemId);
            Assert.Equal("release", outgoing[0].baselineSyncDTO.ChangeSets.Single().ChangeSetComment);
            Assert.True(new DeliverOperation(new List<WorkspaceArtifact>(), new List<ComponentArtifact>(), FileSyncInfoUtil.CreateBaselineArtifacts(mine, outgoing), new List<ChangeSetArtifact>()).Run(null));
            Assert.Equal(made, CurrentBaseline(server, main.DTO.ItemId, core));
            Assert.Empty(Synced(mine, workspace.DTO.ItemId).component.OutgoingBaselines);
            Assert.Empty(Synced(mine, workspace.DTO.ItemId).component.OutgoingChangeSetsAfterBasis);

            // The other workspace: incoming, accepted with the accept of its incoming baselines.
            var cache = new SyncCache_Common();
            cache.SetCurrentCopyFileArea(theirs, null);
            cache.GetIncomingBaselinesInformation(new List<string> { core }, out BaselineSyncInformation[] incoming, null);
            Assert.Equal("Release 1.0", Assert.Single(incoming).baselineSyncDTO.BaselineName);
            Assert.Equal(1, FilesystemClient.DefaultInstance.GetSyncStatusForSandbox(theirs).NIncomingBaselines);
            Assert.True(new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact>(), new List<ComponentArtifact>(), FileSyncInfoUtil.CreateBaselineArtifacts(theirs, incoming), new List<ChangeSetArtifact>()).Run(null));
            Assert.Equal(made, CurrentBaseline(server, other.DTO.ItemId, core));
            Assert.Equal("released", File.ReadAllText(Path.Combine(theirs, "comp", "a.txt")));
            Assert.Empty(Synced(theirs, other.DTO.ItemId).component.IncomingBaselines);
        }
    }

    [Fact]
    public void TheSyncViewNamesTheStreamItFlowsToAndAComponentRemovedFromTheWorkspaceAsRemoved()
    {
        using (var server = new Server("sync-removed"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("sync-removed");
            using (var view = new PendingChanges(sandbox))
            {
                server.Load(sandbox, workspace.DTO.ItemId, core);
                CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first");
                // The deliver's flow target analysis: the stream, with the project area owning it.
                FlowTargetData target = FlowTargetAnalyzer.GetTargetsToAnalyze(Nodes(view.Tree(nodes => nodes.Any(n => n.Type == PCTreeItemType.ChangeSet)))).Single();
                Assert.True(target.IsStream);
                Assert.Equal("Project sync-removed", target.ProjectAreaName);
            }
            using (new CurrentSandbox(sandbox))
            {
                // The change summary's default workspace of the component: the workspace loading it.
                Assert.Equal(workspace.DTO.ItemId, DefaultWorkspace(server, core, workspace.DTO.ItemId, out string name));

                // Removed in the workspace editor: removed in the sync view, and the stream is its workspace.
                List<ComponentWorkingCopy> components = WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspace(workspace, true, null);
                var remove = new ComponentEditChanges { ComponentChangesPresent = true };
                remove.ComponentsToBeDeleted.Add(components.Single());
                FilesystemClient.DefaultInstance.SaveChangesToWorkspace(server.Repository, workspace.DTO.ItemId, "Mine", null, false, null, null, null, components, remove, null, null, null, null);

                Assert.True(Synced(sandbox, workspace.DTO.ItemId).component.LocalRemovedType);
                Assert.Equal(1, FilesystemClient.DefaultInstance.GetSyncStatusForSandbox(sandbox).NComponentChanges);
                Assert.Equal(main.DTO.ItemId, DefaultWorkspace(server, core, main.DTO.ItemId, out name));
                Assert.Equal("Main", name);
            }
        }
    }

    // ChangeSummaryUtil's default workspace from the sync cache's view, once the view gives the one expected.
    static string DefaultWorkspace(Server server, string component, string expected, out string name)
    {
        string found = null;
        name = null;
        for (int i = 0; i < 300 && found != expected; i++, Thread.Sleep(100))
            found = ChangeSummaryUtil.GetDefaultWorkspaceInfo(server.Repository, new List<string> { component }, out name);
        return found;
    }
}
