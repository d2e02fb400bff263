/*
 * Tests the work item client and the SCM client against an in-process RepositoryServer with work
 * item and SCM services registered, checking both what the clients return and what the services
 * recorded. The constructor gives each test a fresh server, a logged-in connection for a test user
 * and a project area working copy with id _pa1. Dispose ends any sandbox daemons, then the server.
 * Tests seed data straight into WorkItemServices and ScmServices, call a client method or compute
 * a view's search data, and assert on the results and on the server's request log. Option
 * properties of the shared ScmClient.DefaultInstance are set inside each test that needs them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.common.searchdata;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.client.operations;
using com.ibm.team.workitem.client.util;
using com.ibm.team.workitem.common.web;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.editors.query;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.workitem.ui.explorer.attributes;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The work item client (com.ibm.team.workitem.client and .common) and the SCM client
    /// (ScmClient and IScmRestService) against the stand-in repository server and its work item and
    /// SCM services; the files of components there: the repository file browser
    /// (RepositoryFileTree, filled as the com.ibm.team.scm.ui.filebrowser handlers open it) and the
    /// search of Locate Change Sets in its targets (LocateChangeSetControl's call of
    /// ScmClient.GetChangeSetLocations).
    /// </summary>
    public partial class WorkItemScmClientTests : IDisposable
    {
        /// <summary>
        /// History options handed to ScmClient.HistoryOptions. The component history tests show
        /// EntriesToShow capping the listed change sets: two of three.
        /// </summary>
        internal class HistoryOptions : IHistoryOptions
        {
            public int EntriesToShow { get; set; }
            public bool ShowUndoneChanges { get; set; }
        }

        /// <summary>
        /// xUnit creates a new instance of the class for each test, so these fields are rebuilt
        /// every time. The DefaultInstance singletons the tests configure are not rebuilt.
        /// </summary>
        private readonly RepositoryServer server;
        private readonly WorkItemServices workItems;
        private readonly ScmServices scm;
        private readonly ITeamRepository repository;
        private readonly ProjectAreaWorkingCopy projectArea;

        public WorkItemScmClientTests()
        {
            server = new RepositoryServer();
            server.AddUser("bob", "pw", "Bob Example", "bob@example.org");
            workItems = new WorkItemServices(server);
            // ScmServices receives the same WorkItemServices instance, and the linking test later
            // reads a change set link back from the work item.
            scm = new ScmServices(server) { WorkItems = workItems };
            // SavePassword is set on this connection, and the login happens here, so every test
            // starts connected.
            repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri,
                Name = "wiscm",
                LoginDisplayName = "bob",
                Password = "pw",
                SavePassword = true,
                ConnectionTimeout = 30,
            });
            repository.Login(null);
            // The project area exists only as a client-side working copy with id _pa1. Tests pass
            // the same id as the owner of components and streams, so lookups by project area
            // match.
            projectArea = new ProjectAreaWorkingCopy(repository, new ProjectAreaDTO { ItemId = "_pa1", Name = "Project One" });
        }

        public void Dispose()
        {
            // All local file areas are disconnected and the daemon store is emptied first; then
            // the server is disposed.
            TestEnvironment.DisconnectDaemons();
            server.Dispose();
        }

        /// <summary>
        /// Returns the Id of the UIItemDTO stored under the key. Single throws if the key is
        /// missing or repeated, and the cast throws if the value has another type.
        /// </summary>
        private static string ValueOf(WorkItemDTO workItem, string key)
        {
            return ((UIItemDTO)workItem.Attributes.Single(a => a.Key == key).Value).Id;
        }

        [Fact]
        public void AWorkItemIsCreatedReadAndSaved()
        {
            WorkItemClient client = WorkItemClient.DefaultInstance;

            // A work item from GetNewWorkItem is unsaved, so its ItemId is null, yet its type
            // attribute is already set.
            WorkItemDTO fresh = client.GetNewWorkItem(projectArea, "defect", null);
            Assert.Null(fresh.ItemId);
            Assert.Equal("defect", ValueOf(fresh, "workItemType"));

            // Attribute ids and values are passed as parallel arrays. A successful save is
            // expected to report severity 0, while the bulk-change test expects 4 for an id that
            // names no work item.
            OperationReportDTO created = client.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "Crash" }, null, null, null, null);
            string itemId = created.WorkItem.ItemId;
            Assert.Equal(0, created.Severity);
            Assert.Equal("defect", workItems.AttributesOf(itemId)["workItemType"]);

            // The item is read by its numeric Id turned into a string rather than by ItemId, so
            // both lookups are exercised in this test.
            WorkItemDTO read = client.GetWorkItemById(created.WorkItem.Id.ToString(), repository, true, false, false, false, null);
            Assert.Equal(itemId, read.ItemId);
            Assert.Equal("Crash", ValueOf(read, "summary"));

            // Saving with the current StateId succeeds and yields a new StateId, and each later
            // save must carry that newer one.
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

            // The StateId from creation is outdated after the save above. The server answers 409,
            // the client raises TeamRepositoryException with that status, and the stored summary
            // stays Two.
            var e = Assert.Throws<TeamRepositoryException>(() =>
                client.SaveWorkItem(created.ItemId, created.StateId, repository, new[] { "summary" }, new[] { "Three" }, null, null, null, null));

            Assert.Equal(409, e.StatusCode);
            Assert.Equal("Two", workItems.AttributesOf(created.ItemId)["summary"]);
        }

        [Fact]
        public void ValuesAndValueSetsComeFromTheProjectArea()
        {
            // Two severity values are added in order, and both labels and ids come back in that
            // order.
            workItems.AddValue("severity", "major", "Major");
            workItems.AddValue("severity", "minor", "Minor");
            WorkItemClient client = WorkItemClient.DefaultInstance;

            UIItemSetDTO set = Assert.Single(client.GetAllValues(projectArea, "defect", new[] { "severity" }, null, null));
            Assert.Equal(new[] { "Major", "Minor" }, set.UiItems.Select(i => i.Label));
            Assert.Equal(new[] { "major", "minor" }, client.GetValues(projectArea, "defect", "severity", null, null, null, null, null).Select(i => i.Id));
            // getValueSet returns a value set for an attribute that has values, filtered by the
            // text ma, and throws for priority, which has none.
            Assert.NotNull(client.getValueSet("severity", null, "defect", projectArea, "ma", null));
            Assert.Throws<TeamRepositoryException>(() => client.getValueSet("priority", null, "defect", projectArea, null, null));
            Assert.Throws<ArgumentException>(() => client.GetAllValues(null, "defect", new[] { "severity" }, null, null));
        }

        [Fact]
        public void AQueryExpressionAndAWebLinkAreBuilt()
        {
            // Two ids become id conditions OR-ed together, nested under an AND with the project
            // area condition. The output is compared as one exact string, so key order and spacing
            // matter.
            string json = QueryUtils.CreateMatchingWorkItemsExpression(new List<string> { "7", "9" }, projectArea).GetConditions().ToString(false);

            Assert.Equal("{\"attributeExpressions\":[{\"attributeId\":\"projectArea\",\"operator\":\"is\",\"values\":[\"_pa1\"],\"variables\":[]}],"
                + "\"termExpressions\":[{\"attributeExpressions\":["
                + "{\"attributeId\":\"id\",\"operator\":\"is\",\"values\":[\"7\"],\"variables\":[]},"
                + "{\"attributeId\":\"id\",\"operator\":\"is\",\"values\":[\"9\"],\"variables\":[]}],"
                + "\"termExpressions\":[],\"similarityExpressions\":[],\"operator\":\"OR\"}],"
                + "\"similarityExpressions\":[],\"operator\":\"AND\"}", json);
            // A stored query with one owner condition that uses the currentUser variable and no
            // values, one summary column and a descending sort by id.
            var stored = new EditableQueryDTO
            {
                Expression = new TermDTO
                {
                    Operator = "and",
                    AttributeExpressions = new[] { new AttributeExpressionDTO { Attribute = new AttributeDTO { Id = "owner" }, Operator = new UIItemDTO { Id = "is" }, Variables = new[] { new VariableDTO { Id = "currentUser", Arguments = "" } } } },
                },
                Columns = new[] { new AttributeDTO { Id = "summary" } },
                Sorting = new[] { new SortOrderDTO { Id = "id", Ascending = false } },
            };
            var statement = QueryUtils.CreateStatement(stored);
            // The variable keeps its id and empty arguments while values stay an empty array. The
            // column and the descending sort carry over to the statement.
            Assert.Equal("{\"attributeExpressions\":[{\"attributeId\":\"owner\",\"operator\":\"is\",\"values\":[],\"variables\":[{\"id\":\"currentUser\",\"arguments\":\"\"}]}],"
                + "\"termExpressions\":[],\"similarityExpressions\":[],\"operator\":\"OR\"}", statement.GetConditions().ToString(false));
            Assert.Equal(new[] { "summary" }, statement.SelectClause.Columns);
            Assert.False(Assert.Single(statement.SortCriteria).IsAscending);
            // The web link is the repository URI, then resource/itemName/, the work item type and
            // the id given.
            Assert.Equal(server.RepositoryUri + "resource/itemName/com.ibm.team.workitem.WorkItem/7",
                WorkItemWebUrl.GetViewWorkItemWebUrl("7", repository).WebURL.ToString());
        }

        [Fact]
        public void ResolvingUsesEachItemsOwnResolveActionAndSkipsClosedItems()
        {
            // Only the resolve action leads into the closed group, with resolution fixed, and the
            // items start in different groups so each meets a different case.
            workItems.AddAction("resolve", "Resolve", "open", "closed", "fixed");
            workItems.AddAction("start", "Start", "new", "inprogress");
            WorkItemClient client = WorkItemClient.DefaultInstance;
            WorkItemDTO open = client.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "a" }, null, null, null, null).WorkItem;
            // InitialStateGroup is changed between saves, so the second item starts in new and the
            // third in closed.
            workItems.InitialStateGroup = "new";
            WorkItemDTO fresh = client.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "b" }, null, null, null, null).WorkItem;
            workItems.InitialStateGroup = "closed";
            WorkItemDTO closed = client.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "c" }, null, null, null, null).WorkItem;

            // Each item is given only by its ItemId, and one report list comes back for all of
            // them.
            List<OperationReportDTO> reports = client.ResolveWorkItems(new[] { open, fresh, closed }
                .Select(w => new WorkItemSyncDTO { WorkItemItemId = w.ItemId }).ToList(), repository, new NullProgressMonitor());

            // Three items give two reports. The closed item is skipped and gains no
            // internalResolution. The new item, which has no resolve action from its group, stays
            // new with internalResolution 0.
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

            // The operation returns one report per id in list order. _gone names no work item, so
            // its report has severity 4 and a work item without attributes.
            OperationReportDTO[] reports = new ChangeWorkItemAttributeOperation(new List<string> { item.ItemId, "_gone" }, "priority", "high", repository).Run(null);

            Assert.Equal("high", ValueOf(reports[0].WorkItem, "priority"));
            Assert.Equal(4, reports[1].Severity);
            Assert.Null(reports[1].WorkItem.Attributes);
            // With a null new value, the operation returns null instead of an array of reports.
            Assert.Null(new ChangeWorkItemAttributeOperation(new List<string> { item.ItemId }, "priority", null, repository).Run(null));
        }
        [Fact]
        public void WorkspacesStreamsAndTheirComponents()
        {
            ScmClient client = ScmClient.DefaultInstance;
            // Both components belong to project area _pa1. The workspace takes Core only; the
            // stream takes Core and Docs.
            string core = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            string docs = scm.AddComponent("Docs", "com.ibm.team.process", "ProjectArea", "_pa1");

            WorkspaceDTO workspace = client.CreateWorkspace(repository, "Bob's work", "mine", null, new List<string> { core }, null);
            WorkspaceDTO stream = client.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string> { core, docs }, null, null);

            // Only the workspace counts as the contributor's, only the stream is listed for the
            // project area, and the pattern mai matches Main whatever the letter case.
            Assert.Equal(new[] { "Bob's work" }, client.GetCurrentContributorWorkspaces(repository, null).Select(w => w.Name));
            Assert.Equal(new[] { "Main" }, client.GetStreamsForProjectArea(projectArea, null).Select(w => w.Name));
            Assert.Equal(stream.Workspace.ItemId, Assert.Single(client.GetStreamsBasedOnCriteria(repository, "mai", null, null).Items).Workspace.ItemId);
            // Component ids come back in the order the stream was given them. The service keeps a
            // null entry for Core in that stream.
            Assert.Equal(new[] { core, docs }, client.GetComponentIdsByWorkspace(repository, stream.Workspace.ItemId, null));
            Assert.Null(scm.ComponentsOf(stream.Workspace.ItemId)[core]);
            Assert.Equal(new[] { "Core", "Docs" }, client.GetComponentsOwnedByProjectArea(repository, "_pa1", null).Select(c => c.Name));
            Assert.Equal("Docs", client.GetComponent2ById(repository, docs, null).Name);

            // Adding a component returns the workspace in a newer state. Later changes must use
            // that returned workspace.
            WorkspaceDTO grown = client.AddNewComponentToWorkspace(repository, workspace.Workspace, "Tests", null);
            Assert.Equal(new[] { "Core", "Tests" }, client.GetComponentsByWorkspace(repository, workspace.Workspace.ItemId, null).Select(c => c.Name));
            // Deleting through the workspace from before the add is refused with 409. The same
            // delete through the returned one succeeds and leaves only Tests.
            var e = Assert.Throws<TeamRepositoryException>(() => client.DeleteComponentFromWorkspace(repository, workspace.Workspace, core, null));
            Assert.Equal(409, e.StatusCode);
            client.DeleteComponentFromWorkspace(repository, grown.Workspace, core, null);
            Assert.Single(scm.ComponentsOf(workspace.Workspace.ItemId));
        }

        [Fact]
        public void SnapshotsBaselinesAndLocksOfAStream()
        {
            ScmClient client = ScmClient.DefaultInstance;
            string core = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            string docs = scm.AddComponent("Docs", "com.ibm.team.process", "ProjectArea", "_pa1");
            string streamId = client.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string> { core, docs }, null, null).Workspace.ItemId;
            // The stream gets a snapshot, and the logged-in user gets a lock on _file1 of Core in
            // it.
            string snapshot = scm.AddSnapshot(streamId, "Release 1");
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            scm.AddLock(streamId, core, bob, "_file1");

            Assert.Equal("Release 1", client.GetSnapshot(repository, snapshot, null).Name);
            Assert.Equal(new[] { "Release 1" }, client.GetBaselines(repository, streamId, null).Select(b => b.Name));
            // The lock result nests workspace, component, contributor and versionables, and each
            // level must hold exactly one entry.
            ScmWorkspaceLocks held = Assert.Single(client.FindLocksInComponent(repository, streamId, core, null).WorkspaceLocksList);
            Assert.Equal(streamId, held.Workspace.ItemId);
            ScmContributorLocks mine = Assert.Single(Assert.Single(held.ComponentLocks).ContributorLocks);
            Assert.Equal(bob, mine.Contributor.ItemId);
            Assert.Equal("_file1", Assert.Single(mine.Versionables).ItemId);
            // Docs has no lock, so its search returns no workspace entry at all rather than an
            // empty one.
            Assert.Empty(client.FindLocksInComponent(repository, streamId, docs, null).WorkspaceLocksList);
            // An unknown workspace id throws TeamRepositoryException instead of returning null.
            Assert.Throws<TeamRepositoryException>(() => client.GetWorkspace(repository, "_nowhere", null));
        }

        [Fact]
        public void ComponentsAreReadPageAfterPage()
        {
            // Enough components are added for the client to read them in more than one request.
            for (int i = 0; i < 600; i++)
            {
                scm.AddComponent("c" + i, "com.ibm.team.repository", "Contributor", "_owner");
            }

            List<ScmComponent> all = ScmClient.DefaultInstance.GetAllComponentsInRepository(repository, null);

            Assert.Equal(600, all.Select(c => c.ItemId).Distinct().Count());
            // All 600 distinct ids arrive, and exactly two SearchComponents2 requests are counted
            // in the server's log.
            Assert.Equal(2, server.Requests.Count(r => r.Path.EndsWith("/SearchComponents2")));
        }
        [Fact]
        public void TheHistoryOfAComponentWithWhoDeliveredIt()
        {
            ScmClient client = ScmClient.DefaultInstance;
            // History is capped at two entries while three change sets are added, so only the
            // newest two appear, newest first.
            client.HistoryOptions = new HistoryOptions { EntriesToShow = 2 };
            string core = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            string streamId = client.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string> { core }, null, null).Workspace.ItemId;
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            scm.AddChangeSet(streamId, core, "first", bob);
            scm.AddChangeSet(streamId, core, "second", bob);
            scm.AddChangeSet(streamId, core, "third", bob);

            // Show History of a component: the history view's input for it.
            ChangeSetsFromComponent history = new ChangeSetsFromComponent(new ComponentWrapper(server.RepositoryUri, core, "Core", streamId, null));
            // The history is computed from the stream's component, and its entries name the
            // creator and the one who added each change set.
            history.ComputeHistoryEntries(null);

            Assert.Equal(new[] { "third", "second" }, history.HistoryEntries.Select(h => h.Comment));
            Assert.All(history.HistoryEntries, h => Assert.Equal("Bob Example", h.Creator));
            Assert.All(history.HistoryEntries, h => Assert.Equal("Bob Example", h.AddedBy));
            Assert.Equal("ChangeSetsFromComponent_description_stream", history.Description);
        }

        [Fact]
        public void TheHistoryOfAComponentListsAChangeSetWhoseAuthorTheServerDoesNotReturn()
        {
            ScmClient client = ScmClient.DefaultInstance;
            client.HistoryOptions = new HistoryOptions { EntriesToShow = 10 };
            string core = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            string streamId = client.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string> { core }, null, null).Workspace.ItemId;
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            scm.AddChangeSet(streamId, core, "first", bob);
            // _someone is a contributor the server has no record of. Its change set is still
            // listed first, and its creator comes back null instead of the whole history failing.
            scm.AddChangeSet(streamId, core, "second", "_someone");

            ChangeSetsFromComponent history = new ChangeSetsFromComponent(new ComponentWrapper(server.RepositoryUri, core, "Core", streamId, null));
            history.ComputeHistoryEntries(null);

            Assert.Equal(new[] { "second", "first" }, history.HistoryEntries.Select(h => h.Comment));
            Assert.Equal(new[] { null, "Bob Example" }, history.HistoryEntries.Select(h => h.Creator));
        }

        /// <summary>
        /// Search options set on ScmClient.DefaultInstance before a search's data is computed.
        /// Other test classes also use this type.
        /// </summary>
        internal class SearchOptions : ISearchOptions
        {
            public int EntriesToShow { get; set; }
        }

        /// <summary>
        /// Runs a snapshot search against the server's URI and returns the snapshot names in the
        /// order the search gives them.
        /// </summary>
        private string[] SnapshotNames(AbstractSearchCriteria criteria)
        {
            SnapshotSearchData search = new SnapshotSearchData("Snapshot", server.RepositoryUri, criteria);
            search.Compute(null);
            return search.SearchEntries.Cast<SnapshotViewObject>().Select(s => s.Name).ToArray();
        }

        [Fact]
        public void ShowSnapshotsOfAStreamListsItsSnapshots()
        {
            ScmClient.DefaultInstance.SearchOptions = new SearchOptions { EntriesToShow = 10 };
            string main = ScmClient.DefaultInstance.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string>(), null, null).Workspace.ItemId;
            string other = ScmClient.DefaultInstance.CreateStream(repository, "_pa1", "ProjectArea", "Other", null, new List<string>(), null, null).Workspace.ItemId;
            scm.AddSnapshot(main, "Release 1");
            scm.AddSnapshot(other, "Elsewhere");
            // Snapshots are added to two streams. Only Main's two must come back, in the order
            // they were added.
            scm.AddSnapshot(main, "Release 2");

            // The criteria ShowSnapshotsHandler searches with: any name, owned by the stream.
            Assert.Equal(new[] { "Release 1", "Release 2" },
                SnapshotNames(new SnapshotSearchCriteria(string.Empty, true, new OwnerFilter(main, "Main", null, OwnerType.WORKSPACE))));
        }

        [Fact]
        public void QueriesFromTheEditorsCriteriaFindExactlyTheMatchingItems()
        {
            ScmClient client = ScmClient.DefaultInstance;
            client.SearchOptions = new SearchOptions { EntriesToShow = 10 };
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string core = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            string docs = scm.AddComponent("Docs", "com.ibm.team.process", "ProjectArea", "_pa1");
            // Three streams and a workspace have names that start with main in some letter case.
            // Only Main is a stream of _pa1 holding Core: Maintenance holds only Docs, Mainline
            // belongs to _pa2, and the workspace is not a stream.
            string main = client.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string> { core }, null, null).Workspace.ItemId;
            client.CreateStream(repository, "_pa1", "ProjectArea", "Maintenance", null, new List<string> { docs }, null, null);
            client.CreateStream(repository, "_pa2", "ProjectArea", "Mainline", null, new List<string> { core }, null, null);
            client.CreateWorkspace(repository, "main work", null, null, new List<string> { core }, null);
            scm.AddSnapshot(main, "Release 1");
            scm.AddSnapshot(main, "Beta 1");
            scm.AddBaseline(docs, "1.0", bob);
            string coreOne = scm.AddBaseline(core, "1.0", bob);
            string later = scm.AddBaseline(core, "1.1", bob);
            // Docs gets one baseline and Core gets three, the last by another contributor. A
            // search of Core by the logged-in user therefore finds 1.0 and 1.1.
            scm.AddBaseline(core, "1.2", "_someone");

            // Workspace query: streams of project area _pa1 holding Core, named like "MAIN".
            SearchCriteriaSearchInput streams = new SearchCriteriaSearchInput("WorkspaceOrStream", repository, new WorkspaceSearchCriteria
            {
                Type = WorkspaceSearchCriteria.SearchType.STREAM, NamePattern = "MAIN", NamePatternIgnoreCase = true,
                Owner = new OwnerFilter("_pa1", "Project One", null, OwnerType.PROJECT_AREA), ComponentFilter = new ComponentAndBaselineFilter(core, "Core"),
            });
            streams.Compute(null);
            WorksapceStreamViewObject found = Assert.IsType<WorksapceStreamViewObject>(Assert.Single(streams.SearchEntries));
            Assert.Equal(main, ((ScmWorkspace)found.DTO).ItemId);
            Assert.True(found.IsStream);

            // Snapshot query: a name pattern in the stream's snapshots.
            Assert.Equal(new[] { "Release 1" }, SnapshotNames(new SnapshotSearchCriteria("rel*", true, new OwnerFilter(main, "Main", null, OwnerType.STREAM))));
            // The pattern rel with false and no owner finds nothing, not even Release 1, whereas
            // rel* with true in Main finds it.
            Assert.Empty(SnapshotNames(new SnapshotSearchCriteria("rel", false, null)));

            // Baseline query, as ScmQueryRunner runs it: the server's query, then the baselines'
            // details from the daemon (logged in to the server). Core's baselines by Bob, named
            // "1.", made up to the second one.
            BaselineSearchCriteria baselines = new BaselineSearchCriteria
            {
                NamePattern = "1.", Component = new ComponentAndBaselineFilter(core, "Core"), Creator = new ContributorWorkingCopy(bob, repository),
            };
            // RunClassConstructor makes sure FilesystemTests' static setup has run before
            // SCM_CONFIG_DIRECTORY is read. If that variable is unset, Path.Combine throws on its
            // null value.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(FilesystemTests).TypeHandle);
            string sandbox = Path.Combine(Environment.GetEnvironmentVariable("SCM_CONFIG_DIRECTORY"), "..", "baselines");
            Directory.CreateDirectory(sandbox);
            // The same full path is used to get the daemon's client and, in the finally block, to
            // disconnect it.
            sandbox = Path.GetFullPath(sandbox);
            // Disconnecting in finally ends the daemon even when an assertion in the try block
            // fails.
            FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, null);
            try
            {
                List<BaselineViewObject> byBob = BaselinesFound(baselines);
                Assert.Equal(new[] { coreOne, later }, byBob.Select(b => b.itemId));
                Assert.Equal(new[] { "1.0", "1.1" }, byBob.Select(b => b.BaselineName));
                // BaselineId counts within Core in creation order, so the Docs baseline created
                // earlier does not shift Core's numbers to 2 and 3.
                Assert.Equal(new[] { 1, 2 }, byBob.Select(b => b.BaselineId));
                Assert.All(byBob, b => Assert.Equal("Core", b.Component));
                Assert.All(byBob, b => Assert.Equal("Bob Example", b.Creator));
                // The bound is the first result's own DateAdded, and that baseline is still
                // returned, so the modified-before bound includes its own timestamp while 1.1
                // falls after it.
                baselines.ModifiedBeforeFilter = byBob[0].DateAdded;
                Assert.Equal(new[] { coreOne }, BaselinesFound(baselines).Select(b => b.itemId));
            }
            finally
            {
                FSServiceInterfaceManager.DefaultInstance.Disconnect(sandbox, null);
            }
        }

        /// <summary>
        /// Runs a baseline search for the connection's URI and returns its entries as
        /// BaselineViewObject, in search order.
        /// </summary>
        private List<BaselineViewObject> BaselinesFound(BaselineSearchCriteria criteria)
        {
            BaselineSearchData search = new BaselineSearchData("Baseline", repository.ConnectionInfo.RepositoryURI, criteria);
            search.Compute(null);
            return search.SearchEntries.Cast<BaselineViewObject>().ToList();
        }

        [Fact]
        public void ASavedQueryReadsBackAsTheSameCriteria()
        {
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            // One case per query editor: the item type id, the criteria the editor saves, and a
            // function that rebuilds criteria from what the server returns.
            var editors = new[]
            {
                Tuple.Create("com.ibm.team.scm.Workspace", (AbstractSearchCriteria)new WorkspaceSearchCriteria
                {
                    Type = WorkspaceSearchCriteria.SearchType.BOTH, NamePattern = "dev", Owner = new OwnerFilter("_pa1", "Project One", null, OwnerType.PROJECT_AREA),
                    ComponentFilter = new ComponentAndBaselineFilter("_c1", "Core"),
                }, (Func<ScmQueryCriteria, AbstractSearchCriteria>)(c => new WorkspaceSearchCriteria((ScmWorkspaceQueryCriteria)c))),
                Tuple.Create("com.ibm.team.scm.BaselineSet", (AbstractSearchCriteria)new SnapshotSearchCriteria("rel", true, new OwnerFilter("_s1", "Main", null, OwnerType.WORKSPACE)),
                    (Func<ScmQueryCriteria, AbstractSearchCriteria>)(c => new SnapshotSearchCriteria((ScmSnapshotQueryCriteria)c))),
                Tuple.Create("com.ibm.team.scm.Baseline", (AbstractSearchCriteria)new BaselineSearchCriteria
                {
                    NamePattern = "1.", Component = new ComponentAndBaselineFilter("_c1", "Core"), Creator = new ContributorWorkingCopy(bob, repository),
                    ModifiedAfterFilter = 1577836800000, ModifiedBeforeFilter = 1609459200000,
                }, (Func<ScmQueryCriteria, AbstractSearchCriteria>)(c => new BaselineSearchCriteria((ScmBaselineQueryCriteria)c))),
            };
            foreach (var editor in editors)
            {
                // The editor's working copy of a new query saved, saved again renamed (an outdated
                // state is refused), then read back as the editor opens a saved query.
                QueryItemWorkingCopy workingCopy = new QueryItemWorkingCopy(repository, new OwnerEditorInput(projectArea), editor.Item1) { Name = "q", SearchCriteria = editor.Item2 };
                // The first save creates the query. UpdateAfterSave takes the returned state into
                // the working copy, so the rename that follows carries the current state.
                ScmQueryItem saved = ScmClient.DefaultInstance.SaveQuery(repository, workingCopy.GetSaveParms(), null);
                workingCopy.UpdateAfterSave(saved);
                workingCopy.Name = "renamed";
                ScmClient.DefaultInstance.SaveQuery(repository, workingCopy.GetSaveParms(), null);
                // UpdateAfterSave is not called after the rename, so this third save still carries
                // the first save's state and gets 409.
                Assert.Equal(409, Assert.Throws<TeamRepositoryException>(() => ScmClient.DefaultInstance.SaveQuery(repository, workingCopy.GetSaveParms(), null)).StatusCode);

                ScmQueryItem read = Assert.Single(ScmClient.DefaultInstance.FetchQueryItems(repository, new[] { saved.ItemId }, null));
                Assert.Equal("renamed", read.Name);
                Assert.Equal("_pa1", read.Owner.ItemId);
                // The round trip is checked by comparing criteria strings, so a field lost in
                // either direction changes the string.
                Assert.Equal(editor.Item2.GetCriteriaString(), editor.Item3(read.Criteria).GetCriteriaString());
            }
        }

        [Fact]
        public void ASnapshotLinkOpensItsSnapshot()
        {
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string main = ScmClient.DefaultInstance.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string>(), null, null).Workspace.ItemId;
            string snapshot = scm.AddSnapshot(main, "Release 1", bob);
            // The link is the repository URI, then resource/itemOid/, the BaselineSet type id and
            // the snapshot's item id.
            string link = server.RepositoryUri + "resource/itemOid/com.ibm.team.scm.BaselineSet/" + snapshot;
            var handler = new com.ibm.team.scm.ui.handlers.ScmUrlOpenHandler();

            // The fetch the handler runs before opening the snapshot in its owner (a stream here).
            Assert.True(handler.CanOpen(link));
            // The handler's private static fetch is called with the link and null. The snapshot
            // must come back with its name, its owner's id, name and stream flag, and its creator.
            ScmSnapshot dto = (ScmSnapshot)typeof(com.ibm.team.scm.ui.handlers.ScmUrlOpenHandler).GetMethod("WorkerGetSnapshot",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { link, null });

            Assert.Equal("Release 1", dto.Name);
            Assert.Equal(main, dto.Owner.ItemId);
            Assert.Equal("Main", dto.Owner.Name);
            Assert.True(dto.Owner.Stream);
            Assert.Equal(bob, dto.Creator.ItemId);
        }

        [Fact]
        public void TheFileBrowserListsAComponentsFoldersAndFiles()
        {
            string component = scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", "_bob");
            // Both change sets are in _ws1, and readme.txt changes in both. The file added in _ws2
            // must not show up in _ws1's tree.
            string first = scm.AddChangeSet("_ws1", component, "start", "_bob"), second = scm.AddChangeSet("_ws1", component, "docs", "_bob");
            scm.AddFileVersion("_ws1", component, "/src/main.cs", "class A {}", first);
            scm.AddFileVersion("_ws1", component, "/readme.txt", "one", first);
            scm.AddFileVersion("_ws1", component, "/readme.txt", "two", second);
            scm.AddFileVersion("_ws1", component, "/docs/guide.txt", "read me", second);
            scm.AddFileVersion("_ws2", component, "/elsewhere.txt", "not in _ws1", scm.AddChangeSet("_ws2", component, "other", "_bob"));
            // What JazzSccProvider sets at start: the browser asks for the version identifiers.
            ScmClient.DefaultInstance.VersionIdentifierOptions = DefaultVersionIdentifierOptions.Instance;
            ComponentWrapper wrapper = new ComponentWrapper(new WorkspaceWrapper(server.RepositoryUri, "_ws1", "Dev", null, null, false), component, "Core", null);
            RepositoryFileTree tree = new RepositoryFileTree();

            // The tree fills asynchronously: it holds a pending node until the root's children
            // arrive, which is why the next line waits.
            tree.InitializeTree(FileBrowserHandlerUtil.ShowFileInputFromComponent(wrapper, "_ws1", null, false));

            // Waits up to ten seconds for three root entries and no pending node. On timeout, the
            // message lists the names that were there.
            Assert.True(SpinWait.SpinUntil(() => tree.FileBrowser.Count == 3 && !tree.FileBrowser.Contains(RepositoryItemViewModel.PendingNode), 10000),
                string.Join(", ", tree.FileBrowser.Select(n => n.Name)));
            // Root entries are sorted by path with folders and files mixed. /src/main.cs is not a
            // root entry; it appears only once /src is expanded.
            Assert.Equal(new[] { "/docs FOLDER", "/readme.txt FILE", "/src FOLDER" }, tree.FileBrowser.Select(n => n.Path + " " + n.ItemType));
            // readme.txt has two versions, so its version id is 2. The browser asks for version
            // ids because of the options set above.
            Assert.Equal("2", tree.FileBrowser[1].VersionId);
            RepositoryItemViewModel src = tree.FileBrowser[2];
            // Expanding a folder loads its children asynchronously as well, so the test polls
            // until the file appears under /src.
            src.IsExpanded = true;
            Assert.True(SpinWait.SpinUntil(() => src.Children.OfType<RepositoryItemViewModel>().Any(c => c.Path == "/src/main.cs" && c.ItemType == RepositoryItemType.FILE), 10000));
        }

        [Fact]
        public void AWorkItemIsLinkedToAChangeSetOnlyTheServerHolds()
        {
            string component = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            string changeSet = scm.AddChangeSet("_stream", component, "fix", "_bob");
            WorkItemDTO crash = WorkItemClient.DefaultInstance.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "Crash" }, null, null, null, null).WorkItem;
            // Each call builds a new operation that links the work item to the given change set id
            // in _stream.
            Func<string, AddWorkItemsOperation> link = id => new AddWorkItemsOperation(new List<ChangeSetData> { new ChangeSetData(server.RepositoryUri, "_stream", id, null) },
                new List<WorkItemSummary> { new WorkItemSummary { ItemId = crash.ItemId, Id = crash.Id } });
            string sandbox;
            // The linking operation runs through a daemon for a named sandbox, and Dispose
            // disconnects it with all other local file areas.
            DaemonFor("serveronly-link", out sandbox);

            Assert.True(link(changeSet).Run(null));
            // A change set nobody holds is refused before the work item is saved.
            Assert.ThrowsAny<Exception>(() => link("_csNobody").Run(null));

            // The work item is read back with its links requested.
            WorkItemDTO read = WorkItemClient.DefaultInstance.GetWorkItem(crash.ItemId, repository, false, true, false, false, null);
            // Only the held change set is linked, which shows that the refused call saved nothing
            // on the work item.
            Assert.Equal(new[] { changeSet }, read.LinkTypes.Where(t => t.ItemType == "ChangeSet").SelectMany(t => t.LinkDTOs).Select(l => l.ItemId));
        }

        [Fact]
        public void LocateChangeSetsFindsTheTargetsHoldingAChangeSet()
        {
            string component = scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", "_bob");
            string changeSet = scm.AddChangeSet("_stream", component, "fix", "_bob");
            // _stream and _ws9 each get a snapshot, but the change set is only in _stream.
            string snapshot = scm.AddSnapshot("_stream", "release"), older = scm.AddSnapshot("_ws9", "other");

            // The request asks about two workspaces and two snapshots. includePorts is set, but no
            // assertion reads ports.
            ScmChangeSetLocationsResult found = ScmClient.DefaultInstance.GetChangeSetLocations(repository, new ParmsGetChangeSetLocations
            {
                changeSetItemIds = new[] { changeSet },
                workspaceItemIds = new[] { "_ws9", "_stream" },
                snapshotItemIds = new[] { snapshot, older },
                includePorts = true,
            }, new NullProgressMonitor());

            // One entry comes back for the one change set asked about. Of the workspaces and
            // snapshots requested, it lists only those holding it, so _ws9 and its snapshot are
            // left out.
            ScmChangeSetLocationsEntry entry = Assert.Single(found.Entries);
            Assert.Equal(changeSet, entry.ChangeSetItemId);
            Assert.Equal(new[] { "_stream" }, entry.WorkspaceItemIds);
            Assert.Equal(new[] { snapshot }, entry.SnapshotItemIds);
        }
    }
}
