using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.commands;
using com.ibm.team.build.data;
using com.ibm.team.build.ui.editors.buildresult;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using Stubs;
using Xunit;

// What the stand-in server records and answers for the jobs of several views: a change set the
// daemon suspends (the workspace's change set search, ChangeSetSearchData), a build's result
// records (the Builds view's BuildResultViewObject rows and result editor), the read access New
// Repository Workspace proposes (NewWorkspaceWizardData) and the address of a work item the work
// items dialog (AddRemoveWorkItemDialog) opens.
public partial class FilesystemTests
{
    // The comments of the change sets that the workspace's ChangeSetSearchData lists.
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

namespace Client.Tests
{
    public partial class BuildTests
    {
        // A running build of a definition that took a minute before: the Builds view's row
        // (BuildResultViewObject, from the records BuildClient reads) names the requestor and shows
        // its percent, activity and estimated end; the result editor's Properties tab shows the definition's
        // properties as the request changed them.
        [Fact]
        public void TheBuildsViewNamesTheRequestorAndShowsARunningBuildsProgressAndProperties()
        {
            server.AddUser("alice", "s3cret", "Alice Example");
            string def = builds.AddDefinition("nightly", "_pa1", new Dictionary<string, string> { { "target", "debug" }, { "jdk", "8" } });
            builds.AddEngine("engine1", def);
            BuildClient client = BuildClient.DefaultInstance;
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            client.PostBuildRequest(repository, "nightly", false, null, null);
            builds.Start(builds.Results.Last().ItemId, now - 60000);
            builds.Complete(builds.Results.Last().ItemId, "OK", "n1");
            client.PostBuildRequest(repository, "nightly", false, new[] { new BuildPropertyData("target", "all", "what to build", false) }, new BuildPropertyData[0]);
            string running = builds.Results.Last().ItemId;
            builds.Start(running, now - 30000);
            builds.AddActivity(running, "Fetching", now - 30000, 1000);
            builds.AddActivity(running, "Compiling", now - 29000, 0);

            BuildResultViewObject row = BuildResultViewObject.UpdateBuildResultViewObject(
                Assert.Single(client.GetBuildResultsWithReducedProfile(repository, def, new[] { running })), new BuildResultViewObject());
            Assert.Equal("Alice Example", row.Requestor);
            Assert.EndsWith("% (Compiling)", row.Progress);
            Assert.InRange(int.Parse(row.Progress.Substring(0, row.Progress.IndexOf('%'))), 45, 99);
            Assert.InRange(row.EstimatedCompletion, now + 30000, now + 90000);
            BuildResultEditorData data = new BuildResultEditorData(null);
            data.InitializeBuildResultWrapper(repository.ConnectionInfo.RepositoryURI, running, new NullProgressMonitor());
            data.SetPropertiesTabData(new NullProgressMonitor());
            Assert.Equal(new[] { "jdk=8:", "target=all:what to build" },
                data.BuildResultPropertyViewObj.BuildPropertyItemList.Select(p => p.Name + "=" + p.Value + ":" + p.Description));
        }
    }
}

namespace Client.Tests
{
    public partial class WorkItemScmClientTests
    {
        // New Repository Workspace from a stream: page 2 fetches the server's configuration data for
        // the seed stream into the wizard's data, whose visibility the permission page shows.
        [Fact]
        public void ANewWorkspaceFromAStreamIsProposedTheStreamOwnersReadScope()
        {
            string main = ScmClient.DefaultInstance.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string>(), null, null).Workspace.ItemId;
            var data = new NewWorkspaceWizardData { TargetRepository = repository };

            data.ConfigurationData = ScmClient.DefaultInstance.GetNewWorkspaceConfigurationData(repository, main, null);

            Assert.Equal(VisibilityData.CONTRIBUTOR_OWNED_PROJECT_SCOPE, data.Visibility.Visibility);
            Assert.Equal("_pa1", data.Visibility.DefersToItemId);
        }
    }
}

namespace Client.Tests
{
    public partial class ScmWorkItemTests
    {
        // The work items dialog's Open (AddRemoveWorkItemDialog) fetches each selected work item
        // and opens its location in the web client.
        [Fact]
        public void TheWorkItemsDialogOpensAWorkItemAtItsLocation()
        {
            WorkItemDTO saved = NewWorkItem("Crash");

            WorkItemDTO fetched = WorkItemClient.DefaultInstance.GetWorkItem(saved.ItemId, repository, false, false, false, false, new NullProgressMonitor());

            Assert.Equal(server.RepositoryUri + "resource/itemOid/com.ibm.team.workitem.WorkItem/" + saved.ItemId, fetched.LocationUri);
        }
    }
}
