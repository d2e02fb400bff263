using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.client;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.searchdata;
using Xunit;

// What the stand-in server records and answers for the jobs of several views: a change set the
// daemon suspends (the workspace's change set search, 005's search input), ...
public partial class FilesystemTests
{
    // The comments of the change sets the workspace's change set search (005) lists.
    static List<string> SearchedInWorkspace(Server server, string workspace)
    {
        var search = new ChangeSetSearchData("ChangeSets", new ParmsChangeSetSearchCriteria { contextHandleItemId = workspace, contextType = "workspace", length = 10 }, server.Repository);
        search.Compute(null);
        return search.SearchEntries.Cast<ChangesetViewObject>().Select(r => r.Comment).ToList();
    }

    [Fact]
    public void ASuspendedChangeSetLeavesTheWorkspacesSearchOnTheServerUntilResumed()
    {
        ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions();
        ScmClient.DefaultInstance.SearchOptions = new global::Client.Tests.WorkItemScmClientTests.SearchOptions { EntriesToShow = 10 };
        using (var server = new Server("suspendsearch"))
        {
            var workspace = server.WorkspaceOnStream(out _, out string core);
            string sandbox = NewSandbox("suspendsearch");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            string changeSet = CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first");
            Assert.Equal(new[] { "first" }, SearchedInWorkspace(server, workspace.DTO.ItemId));

            Assert.True(new SuspendOperation(new List<ChangeSetArtifact> { Artifact(ChangeSetNode(sandbox, changeSet, PCTreeItemType.ChangeSet)) }).Run(null));
            Assert.Empty(SearchedInWorkspace(server, workspace.DTO.ItemId));

            Assert.True(new ResumeOperation(new List<ChangeSetArtifact> { Artifact(ChangeSetNode(sandbox, changeSet, PCTreeItemType.Suspended)) }).Run(null));
            Assert.Equal(new[] { "first" }, SearchedInWorkspace(server, workspace.DTO.ItemId));
        }
    }
}
