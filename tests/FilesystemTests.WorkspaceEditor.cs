/*
 * Drives the workspace and stream editor's calls to the daemon without any editor UI. OpenAndSave
 * fills a WorkspaceEditorData as the editor does on open, lets the test change it, saves it and
 * reopens it, so every assert sees what the server kept rather than the edited copy. The lock
 * pattern test saves patterns on the stream and a scope on the workspace's flow target, then asks
 * which patterns apply to a file in the loaded sandbox. The other tests create a component with a
 * chosen read scope, follow IsAtBaseline across a check-in and a baseline, and query a deleted and
 * a never-created workspace, singly and in a list.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository.client;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.editors.workspace;
using Xunit;

// The workspace and stream editors' put and details through the daemon: the stream's lock
// patterns and a workspace's flow scope kept and read back (and the auto-lock patterns a shared
// file then gets), a new component given the read scope chosen for it, whether each component
// stands at its baseline, and a workspace neither the daemon nor its server holds.
public partial class FilesystemTests
{
    // The editor opened on a workspace or stream (its details, flow targets as
    // WorkspaceEditViewController.GetWorkspaceFlowTargets makes them), then edited and saved as its
    // DoSave does: lock patterns sent only when changed.
    static WorkspaceEditorData OpenAndSave(Server server, string itemId, bool stream, System.Action<WorkspaceEditorData> edit)
    {
        var data = new WorkspaceEditorData(server.Repository, itemId, null, stream);
        // The details are read together with their flow entries, which become the editor's
        // existing flow targets.
        data.WorkspaceDetails = FilesystemClient.DefaultInstance.GetWorkspaceDetails(server.Repository, itemId, true, true, true, null);
        foreach (WorkspaceFlowEntryDTO entry in data.WorkspaceDetails.FlowEntries)
        {
            // Each target copies the four flow flags from its entry.
            var target = new FlowTargetWorkingCopy(entry.RepositoryURL, entry.WorkspaceItemId)
            {
                IncomingFlow = entry.IncomingFlow, OutgoingFlow = entry.OutgoingFlow, DefaultIncomingFlow = entry.DefaultIncomingFlow, DefaultOutgoingFlow = entry.DefaultOutgoingFlow,
            };
            // Scoped component ids are copied only when the entry has some; null and empty both
            // leave the list empty.
            if (entry.ScopedComponentItemIds != null && entry.ScopedComponentItemIds.Length != 0) target.ScopedComponentItemIds.AddRange(entry.ScopedComponentItemIds);
            data.ExistingFlowTargets.Add(target);
        }
        // A null edit only opens the data, which is how the reopen at the end reads the saved
        // state back.
        if (edit == null) return data;
        edit(data);
        // Patterns go into the save only when the edit changed them. == on strings compares text,
        // so patterns left as read, or edited back to the same text, send null.
        string patterns = data.ExclusiveFileLockPatterns == data.WorkspaceDetails.ExclusiveFileLockPatterns ? null : data.ExclusiveFileLockPatterns;
        // The save passes the editor's visibility, components, flow targets and their changes as
        // they stand after the edit.
        FilesystemClient.DefaultInstance.SaveChangesToWorkspace(server.Repository, itemId, null, null, stream, null, data.Visibility, data.VisibilityDefersToItemID,
            data.ExistingComponents, data.ComponentChanges, data.ExistingFlowTargets, data.FlowTargetChanges, patterns, null, null);
        // Reopening with no edit returns the server's copy, never the edited data object.
        return OpenAndSave(server, itemId, stream, null);
    }

    [Fact]
    public void TheEditorsKeepAStreamsLockPatternsAndAFlowScopeAndASharedFileGetsThePatterns()
    {
        using (var server = new Server("editor-locks"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("editor-locks");
            Client(sandbox);
            server.Load(sandbox, workspace.DTO.ItemId, core);
            string file = Write(sandbox, "report.doc", "one");
            // The file's resource properties are what the lock pattern query takes.
            var properties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, file, null);
            // Before any patterns are saved, the file matches none.
            Assert.Empty(FilesystemClient.DefaultInstance.GetLockedPatterns(server.Repository, properties, null));

            // The stream editor: lock patterns typed in and saved.
            WorkspaceEditorData stream = OpenAndSave(server, main.DTO.ItemId, true, d => d.ExclusiveFileLockPatterns = "*.doc, *.xls");
            Assert.Equal("*.doc, *.xls", stream.ExclusiveFileLockPatterns);
            // The workspace editor: its flow target scoped to the component (Edit Flow Target).
            WorkspaceEditorData mine = OpenAndSave(server, workspace.DTO.ItemId, false, d =>
            {
                // The workspace's single flow target gets the component added to its scope. The
                // target is listed as a scope change, and the flag marks flow target changes as
                // present for the save.
                FlowTargetWorkingCopy target = d.ExistingFlowTargets.Single();
                target.ScopedComponentItemIds.Add(core);
                d.FlowTargetChanges.FlowTargetScopeChanges.Add(target);
                d.FlowTargetChanges.FlowTargetChangesPresent = true;
            });
            FlowTargetWorkingCopy scoped = mine.ExistingFlowTargets.Single();
            // Reopened, the scope holds just the component, and the flow flags survive the scope
            // change.
            Assert.Equal(new[] { core }, scoped.ScopedComponentItemIds);
            Assert.True(scoped.IncomingFlow && scoped.OutgoingFlow && scoped.DefaultOutgoingFlow);

            // The shared file's auto-lock patterns: its workspace's flow target's.
            Assert.Equal(new[] { "*.doc", "*.xls" }, FilesystemClient.DefaultInstance.GetLockedPatterns(server.Repository, properties, null).Select(m => m.GetPattern()));
        }
    }

    [Fact]
    public void ANewComponentGetsTheReadScopeChosenForIt()
    {
        using (var server = new Server("new-component"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            // The workspace object that the create call needs is read from the server.
            Workspace ws = ScmClient.DefaultInstance.GetWorkspace(server.Repository, workspace.DTO.ItemId, null).Workspace;

            // The New Component dialog's call, with the project area's scope chosen.
            List<IHierarchicalComponentWorkingCopy> hierarchy = FilesystemClient.DefaultInstance.CreateNewComponentForWorkspace(server.Repository, ws, "Docs",
                new SourceArtifactVisibility(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, server.ProjectAreaId), null);

            // The returned hierarchy is cast to ComponentWorkingCopy, and the new component is
            // found by name.
            string docs = hierarchy.Cast<ComponentWorkingCopy>().Single(c => c.Name == "Docs").ItemId;
            var onServer = ScmClient.DefaultInstance.GetComponent2ById(server.Repository, docs, null);
            // On the server the component has the project scope as its read scope and defers
            // reading to the project area.
            Assert.Equal(VisibilityData.PROCESS_AREA_OWNED_PROJECT_SCOPE, onServer.ReadScope);
            Assert.Equal(server.ProjectAreaId, onServer.ReadDefersTo.ItemId);
        }
    }

    [Fact]
    public void AComponentIsAtItsBaselineUntilAChangeSetIsCheckedInAndAgainAfterANewBaseline()
    {
        using (var server = new Server("at-baseline"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            // Queries the components each time it runs, and Single requires the workspace to still
            // have exactly one.
            System.Func<bool> atBaseline = () => WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspace(workspace, true, null).Single().IsAtBaseline;
            // A new workspace's component starts at its baseline.
            Assert.True(atBaseline());

            string sandbox = NewSandbox("at-baseline");
            var client = Client(sandbox);
            server.Load(sandbox, workspace.DTO.ItemId, core);
            // A checked-in change set moves the component off its baseline.
            CheckIn(client, sandbox, Write(sandbox, "a.txt", "one"), "first");
            Assert.False(atBaseline());

            WorkspaceSyncDTO synced = client.getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == workspace.DTO.ItemId);
            // The baseline is made through the operation on the sandbox's synced component;
            // afterwards the component is at a baseline again.
            Assert.True(new CreateBaselineOperation(new List<ComponentArtifact> { new ComponentArtifact(new WorkspaceArtifact(sandbox, synced), synced.Components.Single()) }, "Release 1.0", null).Run(null));
            Assert.True(atBaseline());
        }
    }

    [Fact]
    public void AWorkspaceTheDaemonDoesNotHoldIsReportedAsAnError()
    {
        using (var server = new Server("no-workspace"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            // The workspace is deleted, so its id and an id that was never created are both
            // unknown.
            FilesystemClient.DefaultInstance.DeleteWorkspace(server.Repository, workspace.DTO.ItemId, workspace.DTO.Name, false, null);

            // A single-workspace query throws TeamRepositoryException for either id, and its
            // message names the id asked for.
            foreach (string id in new[] { workspace.DTO.ItemId, "_neverMade" })
            {
                var error = Assert.Throws<com.ibm.team.repository.TeamRepositoryException>(() => FilesystemClient.DefaultInstance.GetWorkspaceDetails(server.Repository, id, false, null));
                Assert.Contains(id, error.Message);
            }
            // The editor's flow target query: the missing one's slot is empty, the stream's filled.
            WorkspaceDetailsDTO[] found = FilesystemClient.DefaultInstance.GetWorkspaceDetails(new List<QueryWorkspace>
                { new QueryWorkspace(server.Http.RepositoryUri, workspace.DTO.ItemId, false, false), new QueryWorkspace(server.Http.RepositoryUri, main.DTO.ItemId, false, false) }, null);
            Assert.Null(found[0]);
            Assert.Equal("Main", found[1].Name);
        }
    }
}
