/*
 * Tests creating a workspace from a point in another workspace's history. It seeds a workspace
 * through the daemon, adds two change sets to one component, and creates a new workspace from
 * state 1 of that component. It then compares the two workspaces: the input from SetupForCompare
 * feeds two RawChangeSetDataProvider instances that differ only in their boolean flag. Together
 * they check that the new workspace lacks just the second change set. The sandbox opened by
 * DaemonFor is disconnected in the finally block even when an assertion fails.
 */
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.scm.common;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The embedded history page's "create workspace" (CreateWorkspaceFromHistoryHook, through
    /// FilesystemClient): a new workspace from a state in a component's history, on the server and
    /// the daemon.
    /// </summary>
    public partial class WorkItemScmClientTests
    {
        [Fact]
        public void AWorkspaceIsCreatedFromAStateInItsHistory()
        {
            string sandbox;
            IFilesystemRestClient client = DaemonFor("history", out sandbox);
            try
            {
                string seed = client.postWorkspace(new ParmsPostWorkspace { repositoryUrl = server.RepositoryUri, name = "Bob's work" }, null).ItemId;
                ParmsWorkspace ws = new ParmsWorkspace { repositoryUrl = server.RepositoryUri, workspaceItemId = seed };
                FilesystemClient.DefaultInstance.CreateChangeSet(sandbox, new ParmsCreateChangeSet { workspace = ws, componentItemId = "_cHistory", comment = "first" }, null);
                // Only the second change set's id is kept. The first one is part of the state the
                // new workspace is built from, so it must not appear in the comparison.
                string second = FilesystemClient.DefaultInstance.CreateChangeSet(sandbox, new ParmsCreateChangeSet { workspace = ws, componentItemId = "_cHistory", comment = "second" }, null).ChangeSetItemId;

                // What the hook runs once the user named the workspace: the component after its first change set.
                WorkspaceWorkingCopy created = FilesystemClient.DefaultInstance.CreateWorkspaceFromHistory(repository, "Bob's work at first", string.Empty,
                    new ParmsHistoryReference { repositoryUrl = server.RepositoryUri, workspaceId = seed, componentId = "_cHistory", state = 1 }, null);
                Assert.Equal("Bob's work at first", created.DTO.Name);

                // Compare With of the new workspace and its seed: only the seed's later change set.
                IFilesystemRestClient restClient = ChangeSetExplorerUtil.GetClient(null);
                string input = ChangeSetExplorerUtil.SetupForCompare(restClient, new ParmsContext { repositoryUrl = server.RepositoryUri, itemId = created.DTO.ItemId, type = "workspace" },
                    new ParmsContext { repositoryUrl = server.RepositoryUri, itemId = seed, type = "workspace" }, null, null, null);
                // With the flag true, exactly one change set is expected, and it must be the
                // second.
                ChangeSetSyncDTO[] incoming = new RawChangeSetDataProvider(null, input, server.RepositoryUri, true, ChangeSetConfigInput.OpenMode.COMPARE, created.DTO.ItemId, "workspace",
                    seed, "workspace", null, null, null, null, null, null, null).GetChangeSets(null);
                Assert.Equal(second, Assert.Single(incoming).ChangeSetItemId);
                // The same input and endpoints with the flag false must give an empty list, since
                // the new workspace holds nothing its seed lacks.
                Assert.Empty(new RawChangeSetDataProvider(null, input, server.RepositoryUri, false, ChangeSetConfigInput.OpenMode.COMPARE, created.DTO.ItemId, "workspace",
                    seed, "workspace", null, null, null, null, null, null, null).GetChangeSets(null));
            }
            finally
            {
                FSServiceInterfaceManager.DefaultInstance.Disconnect(sandbox, null);
            }
        }
    }
}
