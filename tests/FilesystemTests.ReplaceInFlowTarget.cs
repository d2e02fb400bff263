/*
 * Tests Replace in Flow Target, which makes a stream on the server equal a workspace, either for
 * the whole workspace or for one component. Each test starts from DeliveredFromTheirs and adds a
 * checked-in file to the user's sandbox, sandboxes[0]. It then runs
 * WorkspaceUpdateByReplaceInFlowTargetOperation on a wrapper taken from the view. The result is
 * read back through FromStream, which makes a new workspace from the stream and loads each
 * component, so the check sees what the server holds. The tests also check the sync state the
 * replace leaves behind.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using Xunit;

// Replace in Flow Target on a workspace or component node of the Pending Changes view (its
// ReplaceWorkspaceHandler and the provider's ReplaceInFlowTargetMenuContribution run
// WorkspaceUpdateByReplaceInFlowTargetOperation with the node's wrapper) against the stand-in
// daemon: the stream takes the workspace's change sets and baselines, on the stand-in server too.
public partial class FilesystemTests
{
    // The files of each component of a workspace made from the stream, each loaded into a sandbox of its own.
    static string[][] FromStream(Server server, string name, StreamWorkingCopy stream, string[] components)
    {
        // A new workspace made from the stream shows its contents as the server now has them,
        // apart from the sandbox that ran the replace.
        string late = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, "Late", null, stream.DTO, components.ToList(), null).DTO.ItemId;
        // Each component goes to a sandbox named by its index, so component i's files land at
        // position i of the result.
        return components.Select((c, i) => Loaded(server, name + "-late" + i, late, c)).ToArray();
    }

    [Fact]
    public void ReplaceInFlowTargetOnAWorkspaceNodeMakesTheStreamOnTheServerEqualTheWorkspace()
    {
        using (var server = new Server("replace-flow"))
        {
            DeliveredFromTheirs(server, "replace-flow", out StreamWorkingCopy main, out string[] components, out string[] workspaces, out string[] sandboxes);
            string mine = sandboxes[0];
            CheckIn(Client(mine), mine, Write(mine, "c.txt", "mine"), "mine");

            var workspace = (WorkspaceWrapper)Node(mine, workspaces[0]).Wrapper;
            // Both lists are given: workspaces to replace whole, components to replace alone. An
            // empty component list makes this a whole-workspace replace.
            Assert.True(new WorkspaceUpdateByReplaceInFlowTargetOperation(new List<WorkspaceWrapper> { workspace }, new List<ComponentWrapper>()).Run(null));

            // The stream now holds exactly the workspace's content. The first component has c.txt
            // with "mine", and the second has no files.
            Assert.Equal(new[] { new[] { "c.txt=mine" }, new string[0] }, FromStream(server, "replace-flow", main, components));
            SyncStatusDTO status = FilesystemClient.DefaultInstance.GetSyncStatusForSandbox(mine);
            // All four sync counts are zero, so the replace left nothing incoming or outgoing
            // between workspace and stream.
            Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { status.NIncoming, status.NOutgoing, status.NIncomingBaselines, status.NOutgoingBaselines });
        }
    }

    [Fact]
    public void ReplaceInFlowTargetOnAComponentNodeReplacesOnlyThatComponentOfTheStream()
    {
        using (var server = new Server("replace-flow-component"))
        {
            DeliveredFromTheirs(server, "replace-flow-component", out StreamWorkingCopy main, out string[] components, out string[] workspaces, out string[] sandboxes);
            string mine = sandboxes[0], core = components[0], extra = components[1];
            CheckIn(Client(mine), mine, Write(mine, "c.txt", "mine"), "mine");

            var component = (ComponentWrapper)Node(mine, workspaces[0], core).Wrapper;
            // Only the core component's wrapper is passed, and the workspace list stays empty.
            Assert.True(new WorkspaceUpdateByReplaceInFlowTargetOperation(new List<WorkspaceWrapper>(), new List<ComponentWrapper> { component }).Run(null));

            // Core now matches the workspace, while the other component still has the stream's
            // b.txt with "extra".
            Assert.Equal(new[] { new[] { "c.txt=mine" }, new[] { "b.txt=extra" } }, FromStream(server, "replace-flow-component", main, components));
            ComponentSyncDTO replaced = SyncedComponent(mine, workspaces[0], core);
            // Core has no change set or baseline difference left. The untouched component still
            // shows the stream's change as incoming.
            Assert.Empty(replaced.IncomingChangeSetsAfterBasis.Concat(replaced.OutgoingChangeSetsAfterBasis));
            Assert.Empty(replaced.IncomingBaselines.Concat(replaced.OutgoingBaselines));
            Assert.Equal("extra change", SyncedComponent(mine, workspaces[0], extra).IncomingChangeSetsAfterBasis.Single().ChangeSetComment);
        }
    }

    // A selected workspace wrapper without sync data is left out of the request.
    [Fact]
    public void ReplaceInFlowTargetLeavesOutAWorkspaceWrapperWithoutSyncData()
    {
        using (var server = new Server("replace-flow-bare"))
        {
            DeliveredFromTheirs(server, "replace-flow-bare", out StreamWorkingCopy main, out string[] components, out string[] workspaces, out string[] sandboxes);
            string mine = sandboxes[0];
            CheckIn(Client(mine), mine, Write(mine, "c.txt", "mine"), "mine");

            var workspace = (WorkspaceWrapper)Node(mine, workspaces[0]).Wrapper;
            // This wrapper is built by hand rather than taken from a view node, so it carries no
            // sync data.
            var bare = new WorkspaceWrapper(server.Http.RepositoryUri, workspaces[0], "Mine", null, null, false);
            // Selecting both wrappers still succeeds. The result equals the plain workspace
            // replace, so the hand-made wrapper changed nothing.
            Assert.True(new WorkspaceUpdateByReplaceInFlowTargetOperation(new List<WorkspaceWrapper> { bare, workspace }, new List<ComponentWrapper>()).Run(null));

            Assert.Equal(new[] { new[] { "c.txt=mine" }, new string[0] }, FromStream(server, "replace-flow-bare", main, components));
        }
    }
}
