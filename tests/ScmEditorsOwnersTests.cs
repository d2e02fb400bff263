using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.process.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using Xunit;

// The creators and owners the SCM editors (snapshot, workspace, component) show, looked up by the
// contributor ids the stand-in server's SCM services give, also of a user with no session open; and
// the dates of what the server makes (change sets, baselines, snapshots) beside the daemon's own.
public partial class FilesystemTests
{
    [Fact]
    public void TheScmEditorsShowTheCreatorOrOwnerTheServerNamesByItsId()
    {
        using (var server = new Server("editor-owners"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            server.Http.AddUser("alice", "pw", "Alice Ames");
            string alice = (string)server.Http.ContributorObject("alice")["itemId"];
            string snapshot = server.Scm.AddSnapshot(workspace.DTO.ItemId, "Alice's", alice);
            string tools = server.Scm.AddComponent("Tools", "com.ibm.team.repository", "Contributor", alice);
            string baseline = server.Scm.AddBaseline(core, "Alice's baseline", alice);
            // The editors' lookup (GetSnapshotOwner, the owner steps of the workspace and component editors).
            Func<string, string> name = id => AdminClient.DefaultInstance.GetContributorByUUID(server.Repository, id, null).Name;

            Assert.Equal("bob", name(OpenEditor(server, workspace).Workspace.Owner.ItemId));
            Assert.Equal("Alice Ames", name(ScmClient.DefaultInstance.GetSnapshot(server.Repository, snapshot, null).Creator.ItemId));
            Assert.Equal("Alice Ames", name(ScmClient.DefaultInstance.GetComponent2ById(server.Repository, tools, null).Owner.ItemId));
            // The baseline search's creator, as the daemon gives it from the server's baseline.
            Assert.Equal("Alice Ames", FilesystemClient.DefaultInstance.GetBaselines(new ParmsGetBaselines
                { repositoryUrl = server.Http.RepositoryUri, baselineItemIds = new[] { baseline } }, null).BaselinesInRepository.Single().CreatorContributorName);
        }
    }

    // The component editor's data, as its bound controls read it when told of a new working copy.
    [Fact]
    public void TheComponentEditorsDataHoldsANewWorkingCopyWhenItTellsOfIt()
    {
        var data = new com.ibm.team.scm.ui.editors.component.ComponentEditorData(null, "_c", "Core");
        var copy = new ComponentWorkingCopy(null, "_c", "Core", new SourceArtifactVisibility(VisibilityData.PUBLIC_SCOPE, null), new ComponentOwnerWorkingCopy("_bob", "bob"));
        ComponentWorkingCopy seen = null;
        data.PropertyChanged += (s, e) => seen = e.PropertyName == "ComponentWorkingCopy" ? data.ComponentWorkingCopy : seen;
        data.ComponentWorkingCopy = copy;
        Assert.Same(copy, seen);
    }

    [Fact]
    public void ServerMadeChangeSetsBaselinesAndSnapshotsCarryThePresentInOrderWithTheDaemons()
    {
        long start = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        using (var server = new Server("dates"))
        {
            // The initial baseline made on the server, a change set checked in by the daemon, one
            // made on the server after it, and a snapshot.
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("dates-ws");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            string mine = CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "mine");
            string theirs = server.Scm.AddChangeSet(workspace.DTO.ItemId, core, "theirs", (string)server.Http.ContributorObject("bob")["itemId"]);
            var snapshot = new CreateSnapshotOperation(Wrapper(server, workspace), null, "Now", null, false);
            Assert.True(snapshot.Run(null));

            BaselineDTO initial = FilesystemClient.DefaultInstance.GetBaselines(server.Repository, workspace.DTO.ItemId, core, null).BaselineHistoryEntriesInWorkspace.Single().Baseline;
            ChangeSetSyncDTO[] changeSets = FilesystemClient.DefaultInstance.GetChangeSetsInWorkspace(server.Repository, workspace.DTO.ItemId, new[] { mine, theirs }, null);
            long[] dates = { initial.CreationDate, changeSets[0].LastChangeDate, changeSets[1].LastChangeDate, snapshot.Result.BaselineSet.CreationDate };
            long end = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            Assert.All(dates, d => Assert.InRange(d, start, end));
            Assert.Equal(dates.OrderBy(d => d), dates);
        }
    }
}
