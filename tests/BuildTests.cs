using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.ui.editors.buildresult;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.build.feeds;
using com.ibm.team.feeds;
using com.ibm.team.feeds.model;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.workitem.build.commands;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.vs.@internal.service.dto;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The build client against the stand-in repository server and its build services.
    /// </summary>
    public class BuildTests : IDisposable
    {
        private readonly RepositoryServer server;
        private readonly BuildServices builds = new BuildServices();
        private readonly ITeamRepository repository;

        public BuildTests()
        {
            server = new RepositoryServer();
            server.AddUser("alice", "s3cret");
            builds.Register(server);
            repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri, Name = "stub", LoginDisplayName = "alice", Password = "s3cret", ConnectionTimeout = 30,
            });
            repository.Login(null);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void RequestedBuildIsReadBackAsItsPendingResult()
        {
            string def = builds.AddDefinition("nightly", "_pa1");
            builds.AddEngine("engine1", def);
            BuildClient client = BuildClient.DefaultInstance;

            Assert.Equal("OK", client.BuildRequestCheck(repository, def).CheckingResult);
            client.PostBuildRequest(repository, "nightly", true,
                new[] { new BuildPropertyData("target", "all", "what to build", false) }, new BuildPropertyData[0]);

            string[] ids = client.GetBuildResultItemIds(repository, def, true).Select(r => r.ItemId).ToArray();
            BuildResultWrapper result = Assert.Single(client.GetBuildResultsWithReducedProfile(repository, def, ids));
            Assert.Equal(BuildResultWrapper.STATE_NOTSTARTED, result.BuildState);
            Assert.True(BuildResultWrapper.IsPending(result));
            Assert.True(result.PersonalBuild);
            Assert.Equal("nightly", result.BuildDefinitonId);
            Assert.Equal(def, result.BuildDefinitonItemId);
            Assert.Equal("alice", result.Requestor);
            Assert.Equal("all", builds.Results.Single().Properties["target"]);

            // A second request of the same definition is only warned about.
            var check = client.BuildRequestCheck(repository, def);
            Assert.Equal("WARNING", check.CheckingResult);
            Assert.Equal(new[] { "REQUEST_ALREADY_IN_QUEUE" }, check.ErrorCodes);
        }

        [Fact]
        public void CancelTagAndDeleteReachTheResult()
        {
            string def = builds.AddDefinition("ci", "_pa1");
            builds.AddEngine("engine1", def);
            BuildClient client = BuildClient.DefaultInstance;
            client.PostBuildRequest(repository, "ci", false, null, null);
            string id = builds.Results.Single().ItemId;

            client.CancelBuild(repository, id);
            client.TagBuildResult(repository, id, "release,green");
            BuildResultWrapper result = client.GetBuildResultWrapper(repository, id, null);
            Assert.Equal(BuildResultWrapper.STATE_CANCELED, result.BuildState);
            Assert.True(BuildResultWrapper.IsCompleted(result.BuildState));
            Assert.Equal("release,green", result.Tags);

            client.DeleteBuildResult(repository, id);
            Assert.Empty(client.GetBuildResultItemIds(repository, def, true));
        }

        [Fact]
        public void SubscribingToADefinitionAddsItsBuildFeed()
        {
            string def = builds.AddDefinition("nightly", "_pa1");
            BuildDefinitionWrapper wrapper = new BuildDefinitionWrapper(repository.ConnectionInfo.RepositoryURI, "nightly", def, "_pa1");

            Channel channel = BuildFeedConfigurer.DefaultInstance.AddBuildDefinitionFeed("nightly", wrapper);

            Assert.StartsWith(repository.ConnectionInfo.RepositoryURI + "service/" + FeedsConstants.FEED_SERVICE_NAME + "?provider=build&", channel.getUrl());
            Assert.Contains("buildDefinitionUUID=" + def + "&user=", channel.getUrl());
            Assert.Same(channel, FeedManager.getDefault().getChannel(channel.getUrl()));
            Assert.Equal(repository.ConnectionInfo.RepositoryURI, channel.Info.RepositoryId);
        }
            [Fact]
        public void WorkItemsReportedAgainstABuildFillTheResultEditorsWorkItemList()
        {
            string def = builds.AddDefinition("nightly", "_pa1");
            builds.AddEngine("engine1", def);
            BuildClient.DefaultInstance.PostBuildRequest(repository, "nightly", false, null, null);
            string id = builds.Results.Single().ItemId;
            string workItem = repository.ConnectionInfo.RepositoryURI + "resource/itemName/com.ibm.team.workitem.WorkItem/12";
            builds.AddContribution(id, BuildResultContributionType.WorkItemReported, "12: crash", new Dictionary<string, string> { { "url", workItem } });
            builds.AddContribution(id, BuildResultContributionType.Log, "build.log", null);

            Assert.Equal(new[] { workItem }, BuildClient.DefaultInstance.GetWorkItemsReportedInBuild(repository, id, new NullProgressMonitor()));
            BuildResultEditorData data = new BuildResultEditorData(null);
            data.InitializeBuildResultWrapper(repository.ConnectionInfo.RepositoryURI, id, new NullProgressMonitor());
            data.SetWorkItemContributionData(null, data.RefetchBuildResultWrapper(new NullProgressMonitor()));
            URLItem item = Assert.Single(data.WorkItemReportedViewObj.WorkItemsList);
            Assert.Equal("12: crash", item.Name);
            Assert.Equal(workItem, item.URL);
            Assert.Null(data.WorkItemIncludedViewObj);
        }
    

        [Fact]
        public void LinkingAWorkItemToABuildSavesAReportedAgainstLinkOnIt()
        {
            WorkItemServices workItems = new WorkItemServices(server);
            ProjectAreaWorkingCopy projectArea = new ProjectAreaWorkingCopy(repository, new ProjectAreaDTO { ItemId = "_pa1", Name = "Project One" });
            WorkItemDTO workItem = WorkItemClient.DefaultInstance.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "Crash" }, null, null, null, null).WorkItem;
            string def = builds.AddDefinition("nightly", "_pa1");
            builds.AddEngine("engine1", def);
            BuildClient.DefaultInstance.PostBuildRequest(repository, "nightly", false, null, null);
            BuildResultWrapper build = BuildClient.DefaultInstance.GetBuildResultWrapper(repository, builds.Results.Single().ItemId, null);

            // The background step of "associate work item" (after the selection dialog).
            AssociateWorkItemWrapper argument = new AssociateWorkItemWrapper { WorkItemSummary = new WorkItemSummary { ItemId = workItem.ItemId }, wrapper = build };
            typeof(WorkItemBuildCommandHandler).GetMethod("AssociateWorkItems", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { argument, new NullProgressMonitor() });

            Assert.Equal(WorkItemOperation.OK, argument.ResultDTO.Severity);
            string link = Assert.Single(workItems.LinksOf(workItem.ItemId));
            Assert.Contains("\"type\":\"com.ibm.team.build.linktype.reportedWorkItems\"", link);
            Assert.Contains("\"itemId\":\"" + build.ItemId + "\"", link);
            Assert.Contains("\"uri\":\"" + repository.ConnectionInfo.RepositoryURI + "resource/itemOid/com.ibm.team.build.BuildResult/" + build.ItemId + "\"", link);
        }
    }
}
