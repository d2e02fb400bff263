using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.client.operations;
using com.ibm.team.workitem.client.util;
using com.ibm.team.workitem.common.web;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The work item client (003, 016) and the SCM client (043, 049) against the stand-in
    /// repository server and its work item and SCM services.
    /// </summary>
    public class WorkItemScmClientTests : IDisposable
    {
        private class TempStore : IApplicationPreferencesStore
        {
            public string ApplicationDataFolder { get; } = "client-wiscm-tests-" + Guid.NewGuid().ToString("N") + Path.DirectorySeparatorChar;
            public string PreferencesSubFolder { get { return "prefs"; } }
        }

        private static readonly TempStore store = new TempStore();
        private readonly RepositoryServer server;
        private readonly WorkItemServices workItems;
        private readonly ITeamRepository repository;
        private readonly ProjectAreaWorkingCopy projectArea;

        public WorkItemScmClientTests()
        {
            ClientEnvironment.CurrentApplicationPreferencesStore = store;
            server = new RepositoryServer();
            server.AddUser("bob", "pw", "Bob Example", "bob@example.org");
            workItems = new WorkItemServices(server);
            repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri,
                Name = "wiscm",
                LoginDisplayName = "bob",
                Password = "pw",
                ConnectionTimeout = 30,
            });
            repository.Login(null);
            projectArea = new ProjectAreaWorkingCopy(repository, new ProjectAreaDTO { ItemId = "_pa1", Name = "Project One" });
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private static string ValueOf(WorkItemDTO workItem, string key)
        {
            return ((UIItemDTO)workItem.Attributes.Single(a => a.Key == key).Value).Id;
        }

        [Fact]
        public void AWorkItemIsCreatedReadAndSaved()
        {
            WorkItemClient client = WorkItemClient.DefaultInstance;

            WorkItemDTO fresh = client.GetNewWorkItem(projectArea, "defect", null);
            Assert.Null(fresh.ItemId);
            Assert.Equal("defect", ValueOf(fresh, "workItemType"));

            OperationReportDTO created = client.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "Crash" }, null, null, null, null);
            string itemId = created.WorkItem.ItemId;
            Assert.Equal(0, created.Severity);
            Assert.Equal("defect", workItems.AttributesOf(itemId)["workItemType"]);

            WorkItemDTO read = client.GetWorkItemById(created.WorkItem.Id.ToString(), repository, true, false, false, false, null);
            Assert.Equal(itemId, read.ItemId);
            Assert.Equal("Crash", ValueOf(read, "summary"));

            OperationReportDTO saved = client.SaveWorkItem(itemId, read.StateId, repository, new[] { "summary" }, new[] { "Crash on start" }, null, null, null, null);
            Assert.NotEqual(read.StateId, saved.WorkItem.StateId);
            Assert.Equal("Crash on start", ValueOf(client.GetWorkItem(itemId, repository, true, false, false, false, null), "summary"));
        }

        [Fact]
        public void SavingAnOutdatedStateIsRefusedByTheServer()
        {
            WorkItemClient client = WorkItemClient.DefaultInstance;
            WorkItemDTO created = client.SaveWorkItem(projectArea, "task", null, new[] { "summary" }, new[] { "One" }, null, null, null, null).WorkItem;
            client.SaveWorkItem(created.ItemId, created.StateId, repository, new[] { "summary" }, new[] { "Two" }, null, null, null, null);

            var e = Assert.Throws<TeamRepositoryException>(() =>
                client.SaveWorkItem(created.ItemId, created.StateId, repository, new[] { "summary" }, new[] { "Three" }, null, null, null, null));

            Assert.Equal(409, e.StatusCode);
            Assert.Equal("Two", workItems.AttributesOf(created.ItemId)["summary"]);
        }

        [Fact]
        public void ValuesAndValueSetsComeFromTheProjectArea()
        {
            workItems.AddValue("severity", "major", "Major");
            workItems.AddValue("severity", "minor", "Minor");
            WorkItemClient client = WorkItemClient.DefaultInstance;

            UIItemSetDTO set = Assert.Single(client.GetAllValues(projectArea, "defect", new[] { "severity" }, null, null));
            Assert.Equal(new[] { "Major", "Minor" }, set.UiItems.Select(i => i.Label));
            Assert.Equal(new[] { "major", "minor" }, client.GetValues(projectArea, "defect", "severity", null, null, null, null, null).Select(i => i.Id));
            Assert.NotNull(client.getValueSet("severity", null, "defect", projectArea, "ma", null));
            Assert.Throws<TeamRepositoryException>(() => client.getValueSet("priority", null, "defect", projectArea, null, null));
            Assert.Throws<ArgumentException>(() => client.GetAllValues(null, "defect", new[] { "severity" }, null, null));
        }

        [Fact]
        public void AQueryExpressionAndAWebLinkAreBuilt()
        {
            string json = QueryUtils.CreateMatchingWorkItemsExpression(new List<string> { "7", "9" }, projectArea).GetConditions().ToString(false);

            Assert.Equal("{\"attributeExpressions\":[{\"attributeId\":\"projectArea\",\"operator\":\"is\",\"values\":[\"_pa1\"],\"variables\":[]}],"
                + "\"termExpressions\":[{\"attributeExpressions\":["
                + "{\"attributeId\":\"id\",\"operator\":\"is\",\"values\":[\"7\"],\"variables\":[]},"
                + "{\"attributeId\":\"id\",\"operator\":\"is\",\"values\":[\"9\"],\"variables\":[]}],"
                + "\"termExpressions\":[],\"similarityExpressions\":[],\"operator\":\"OR\"}],"
                + "\"similarityExpressions\":[],\"operator\":\"AND\"}", json);
            Assert.Equal(server.RepositoryUri + "resource/itemName/com.ibm.team.workitem.WorkItem/7",
                WorkItemWebUrl.GetViewWorkItemWebUrl("7", repository).WebURL.ToString());
        }

        [Fact]
        public void ResolvingUsesEachItemsOwnResolveActionAndSkipsClosedItems()
        {
            workItems.AddAction("resolve", "Resolve", "open", "closed", "fixed");
            workItems.AddAction("start", "Start", "new", "inprogress");
            WorkItemClient client = WorkItemClient.DefaultInstance;
            WorkItemDTO open = client.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "a" }, null, null, null, null).WorkItem;
            workItems.InitialStateGroup = "new";
            WorkItemDTO fresh = client.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "b" }, null, null, null, null).WorkItem;
            workItems.InitialStateGroup = "closed";
            WorkItemDTO closed = client.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "c" }, null, null, null, null).WorkItem;

            List<OperationReportDTO> reports = client.ResolveWorkItems(new[] { open, fresh, closed }
                .Select(w => new WorkItemSyncDTO { WorkItemItemId = w.ItemId }).ToList(), repository, new NullProgressMonitor());

            Assert.Equal(2, reports.Count);
            Assert.Equal("closed", workItems.StateGroupOf(open.ItemId));
            Assert.Equal("fixed", workItems.AttributesOf(open.ItemId)["internalResolution"]);
            Assert.Equal("new", workItems.StateGroupOf(fresh.ItemId));
            Assert.Equal("0", workItems.AttributesOf(fresh.ItemId)["internalResolution"]);
            Assert.False(workItems.AttributesOf(closed.ItemId).ContainsKey("internalResolution"));
        }

        [Fact]
        public void ABulkChangeRefetchesOnlyTheItemsItChanged()
        {
            WorkItemDTO item = WorkItemClient.DefaultInstance.SaveWorkItem(projectArea, "task", null, new[] { "priority" }, new[] { "low" }, null, null, null, null).WorkItem;

            OperationReportDTO[] reports = new ChangeWorkItemAttributeOperation(new List<string> { item.ItemId, "_gone" }, "priority", "high", repository).Run(null);

            Assert.Equal("high", ValueOf(reports[0].WorkItem, "priority"));
            Assert.Equal(4, reports[1].Severity);
            Assert.Null(reports[1].WorkItem.Attributes);
            Assert.Null(new ChangeWorkItemAttributeOperation(new List<string> { item.ItemId }, "priority", null, repository).Run(null));
        }
    }
}
