/*
 * Drives the build client end to end against a local repository server with build services
 * registered on it. Each test sets up definitions, engines, results and contributions on those
 * services, calls the client or a UI data class, and checks what is read back or what the server
 * recorded. xUnit creates a new instance for every test, so each test gets its own server, user
 * and logged-in connection from the constructor, and Dispose closes that server afterwards.
 * Private handler steps that the UI would run in the background are invoked by reflection with the
 * same arguments the handlers pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.notifications;
using com.ibm.team.build.ui.editors.buildresult;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.build.feeds;
using com.ibm.team.feeds;
using com.ibm.team.feeds.model;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.notificationframework;
using com.ibm.team.foundation.notificationframework.internalimpl;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.process.common;
using com.ibm.team.scm.build.commands;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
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
    public partial class BuildTests : IDisposable
    {
        /// <summary>
        /// Created in the constructor and disposed in Dispose; tests also read its RepositoryUri
        /// and its recorded Requests.
        /// </summary>
        private readonly RepositoryServer server;
        /// <summary>
        /// Holds the definitions, engines, results and contributions the client sees; tests read
        /// its Results to get the item id of the build they just requested.
        /// </summary>
        private readonly BuildServices builds = new BuildServices();
        /// <summary>
        /// Logged-in connection passed to every client call in a test.
        /// </summary>
        private readonly ITeamRepository repository;

        /// <summary>
        /// The user is added before Login uses the same name and password, and the build services
        /// are registered on the server before any test makes a build call.
        /// </summary>
        public BuildTests()
        {
            server = new RepositoryServer();
            server.AddUser("alice", "s3cret");
            builds.Register(server);
            repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri, Name = "stub", LoginDisplayName = "alice", Password = "s3cret", ConnectionTimeout = 30,
            });
            // Login gets a null monitor; elsewhere a null or a NullProgressMonitor is passed
            // wherever progress is not checked.
            repository.Login(null);
        }

        /// <summary>
        /// xUnit calls this after each test, closing the server created for that test.
        /// </summary>
        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// Requests a personal build with one property, then checks that the only result listed for
        /// the definition reads back as a pending, not-started result carrying the request's
        /// details.
        /// </summary>
        [Fact]
        public void RequestedBuildIsReadBackAsItsPendingResult()
        {
            string def = builds.AddDefinition("nightly", "_pa1");
            builds.AddEngine("engine1", def);
            BuildClient client = BuildClient.DefaultInstance;

            // Before any request the check passes with "OK"; the same check after the request
            // returns a warning instead.
            Assert.Equal("OK", client.BuildRequestCheck(repository, def).CheckingResult);
            // True makes it a personal build, as result.PersonalBuild confirms below; the single
            // property target=all is stored on the server's result record.
            client.PostBuildRequest(repository, "nightly", true,
                new[] { new BuildPropertyData("target", "all", "what to build", false) }, new BuildPropertyData[0]);

            // These ids feed the reduced-profile fetch, which must return exactly one wrapper for
            // the one request.
            string[] ids = client.GetBuildResultItemIds(repository, def, true).Select(r => r.ItemId).ToArray();
            BuildResultWrapper result = Assert.Single(client.GetBuildResultsWithReducedProfile(repository, def, ids));
            Assert.Equal(BuildResultWrapper.STATE_NOTSTARTED, result.BuildState);
            Assert.True(BuildResultWrapper.IsPending(result));
            Assert.True(result.PersonalBuild);
            Assert.Equal("nightly", result.BuildDefinitonId);
            Assert.Equal(def, result.BuildDefinitonItemId);
            Assert.Equal("alice", result.Requestor);
            // The property is checked on the server's own record, not through the client wrapper.
            Assert.Equal("all", builds.Results.Single().Properties["target"]);

            // A second request of the same definition is only warned about.
            var check = client.BuildRequestCheck(repository, def);
            Assert.Equal("WARNING", check.CheckingResult);
            Assert.Equal(new[] { "REQUEST_ALREADY_IN_QUEUE" }, check.ErrorCodes);
        }

        /// <summary>
        /// Cancels, tags and deletes one requested build, checking each effect through a fresh read
        /// of the result.
        /// </summary>
        [Fact]
        public void CancelTagAndDeleteReachTheResult()
        {
            string def = builds.AddDefinition("ci", "_pa1");
            builds.AddEngine("engine1", def);
            BuildClient client = BuildClient.DefaultInstance;
            // Not a personal build, and null is passed for both property arrays.
            client.PostBuildRequest(repository, "ci", false, null, null);
            // The id comes from the server's single result, because the return value of
            // PostBuildRequest is not used.
            string id = builds.Results.Single().ItemId;

            client.CancelBuild(repository, id);
            // Tags go in and come back as one comma-separated string, unchanged.
            client.TagBuildResult(repository, id, "release,green");
            BuildResultWrapper result = client.GetBuildResultWrapper(repository, id, null);
            Assert.Equal(BuildResultWrapper.STATE_CANCELED, result.BuildState);
            // A canceled build counts as completed.
            Assert.True(BuildResultWrapper.IsCompleted(result.BuildState));
            Assert.Equal("release,green", result.Tags);

            client.DeleteBuildResult(repository, id);
            // After deletion the definition lists no results at all.
            Assert.Empty(client.GetBuildResultItemIds(repository, def, true));
        }

        /// <summary>
        /// Adds a feed for one definition and checks the channel's URL and its registration with
        /// the default feed manager.
        /// </summary>
        [Fact]
        public void SubscribingToADefinitionAddsItsBuildFeed()
        {
            string def = builds.AddDefinition("nightly", "_pa1");
            // The arguments are the repository URI, the definition name, its item id and the
            // project area id, in that order.
            BuildDefinitionWrapper wrapper = new BuildDefinitionWrapper(repository.ConnectionInfo.RepositoryURI, "nightly", def, "_pa1");

            Channel channel = BuildFeedConfigurer.DefaultInstance.AddBuildDefinitionFeed("nightly", wrapper);

            // The URL is the repository URI, then "service/", the feed service name and
            // "?provider=build&", with the definition's UUID placed before the user parameter.
            Assert.StartsWith(repository.ConnectionInfo.RepositoryURI + "service/" + FeedsConstants.FEED_SERVICE_NAME + "?provider=build&", channel.getUrl());
            Assert.Contains("buildDefinitionUUID=" + def + "&user=", channel.getUrl());
            // The same channel instance is registered in the default feed manager under its URL,
            // so a lookup by that URL finds it.
            Assert.Same(channel, FeedManager.getDefault().getChannel(channel.getUrl()));
            Assert.Equal(repository.ConnectionInfo.RepositoryURI, channel.Info.RepositoryId);
        }
            /// <summary>
            /// A WorkItemReported contribution carries the work item's URL in its "url" property;
            /// the Log contribution beside it must be left out of both the client query and the
            /// editor's list.
            /// </summary>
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
            // Editor data without an editor is initialized from the repository URI and the result
            // id, and its work item section is then filled from a refetched wrapper.
            BuildResultEditorData data = new BuildResultEditorData(null);
            data.InitializeBuildResultWrapper(repository.ConnectionInfo.RepositoryURI, id, new NullProgressMonitor());
            data.SetWorkItemContributionData(null, data.RefetchBuildResultWrapper(new NullProgressMonitor()));
            URLItem item = Assert.Single(data.WorkItemReportedViewObj.WorkItemsList);
            Assert.Equal("12: crash", item.Name);
            Assert.Equal(workItem, item.URL);
            // With no included work items on the result, that view object stays null.
            Assert.Null(data.WorkItemIncludedViewObj);
        }
    

        /// <summary>
        /// Links a new work item to a build through the handler's private background step, then
        /// checks the JSON of the link saved on the work item.
        /// </summary>
        [Fact]
        public void LinkingAWorkItemToABuildSavesAReportedAgainstLinkOnIt()
        {
            WorkItemServices workItems = new WorkItemServices(server);
            ProjectAreaWorkingCopy projectArea = new ProjectAreaWorkingCopy(repository, new ProjectAreaDTO { ItemId = "_pa1", Name = "Project One" });
            // Saves a defect that has only a summary; the returned DTO supplies the item id used
            // for both the link and the lookup.
            WorkItemDTO workItem = WorkItemClient.DefaultInstance.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "Crash" }, null, null, null, null).WorkItem;
            string def = builds.AddDefinition("nightly", "_pa1");
            builds.AddEngine("engine1", def);
            BuildClient.DefaultInstance.PostBuildRequest(repository, "nightly", false, null, null);
            BuildResultWrapper build = BuildClient.DefaultInstance.GetBuildResultWrapper(repository, builds.Results.Single().ItemId, null);

            // The background step of "associate work item" (after the selection dialog).
            AssociateWorkItemWrapper argument = new AssociateWorkItemWrapper { WorkItemSummary = new WorkItemSummary { ItemId = workItem.ItemId }, wrapper = build };
            // The method is private and static, so it is invoked by reflection with a null target;
            // its outcome is written to argument.ResultDTO.
            typeof(WorkItemBuildCommandHandler).GetMethod("AssociateWorkItems", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { argument, new NullProgressMonitor() });

            Assert.Equal(WorkItemOperation.OK, argument.ResultDTO.Severity);
            string link = Assert.Single(workItems.LinksOf(workItem.ItemId));
            // The link is checked as raw JSON text: its link type, the build result's item id, and
            // the result's itemOid resource URI.
            Assert.Contains("\"type\":\"com.ibm.team.build.linktype.reportedWorkItems\"", link);
            Assert.Contains("\"itemId\":\"" + build.ItemId + "\"", link);
            Assert.Contains("\"uri\":\"" + repository.ConnectionInfo.RepositoryURI + "resource/itemOid/com.ibm.team.build.BuildResult/" + build.ItemId + "\"", link);
        }

        /// <summary>
        /// Two top-level entries in _pa1 (folder release and definition nightly), rc inside
        /// release, elsewhere in _pa2 where it must not show, one engine, and one completed build
        /// that gives nightly a WARNING status.
        /// </summary>
        [Fact]
        public void BuildsNodeListsTheProjectAreasFoldersDefinitionsAndEngines()
        {
            string release = builds.AddFolder("release", "_pa1");
            string nightly = builds.AddDefinition("nightly", "_pa1");
            builds.AddDefinition("rc", "_pa1", null, release);
            builds.AddDefinition("elsewhere", "_pa2");
            builds.AddEngine("engine1", nightly);
            BuildClient.DefaultInstance.PostBuildRequest(repository, "nightly", false, null, null);
            builds.Complete(builds.Results.Single().ItemId, "WARNING", "n1");
            ProjectAreaWorkingCopy projectArea = new ProjectAreaWorkingCopy(repository, new ProjectAreaDTO { ItemId = "_pa1", Name = "Project One" });
            BuildTreeViewDataProvider provider = new BuildTreeViewDataProvider(projectArea);
            BuildClient client = BuildClient.DefaultInstance;

            // The node's children providers (they find the project area through the team artifacts
            // node, which Mono can't load): the definitions folder lists the area's folders, then its
            // definitions; a folder lists its own; the definitions' last statuses follow.
            IEnumerable<BuildDefinitionWrapper> definitions, inFolder;
            IEnumerable<BuildFolderWrapper> folders, subFolders;
            client.GetTopLevelDefinitions(repository, "_pa1", out definitions, out folders, null);
            Dictionary<string, BuildTreeViewItem> byId;
            List<TreeItem> top = provider.GetBuildTreeViewItems(null, projectArea, definitions, folders, out byId, new NullProgressMonitor());
            // Folders come before definitions; rc is missing because it sits inside release, and
            // elsewhere is missing because it belongs to _pa2.
            Assert.Equal(new[] { "release", "nightly" }, top.Select(i => i.Name));
            // The folder's item id is read from the tree item's Handle, which holds the
            // BuildFolderWrapper.
            client.GetChildrenOfBuildFolder(repository, "_pa1", ((BuildFolderWrapper)top[0].Handle).ItemId, out inFolder, out subFolders, null);
            Assert.Equal("rc", Assert.Single(inFolder).Id);
            Assert.Empty(subFolders);
            // byId is filled by the tree build; a single status record comes back, carrying the
            // WARNING from the completed nightly build.
            Assert.Equal("WARNING", Assert.Single(client.GetBuildDefinitionStatusRecordsInReducedProfile(repository, byId.Keys.ToList(), null)).LastStatus);
            // The engines folder lists the engines that build the area's definitions.
            BuildEngineWrapper engine = Assert.Single(client.GetEngines(repository, "_pa1"));
            Assert.Equal("engine1", engine.Id);
            Assert.Equal(BuildEngineStatusType.ACTIVE, engine.EngineStatus);
        }

        /// <summary>
        /// Creates a workspace and a snapshot of it, records both as contributions on a result,
        /// then runs the handler's private steps that resolve them back to SCM items.
        /// </summary>
        [Fact]
        public void OpenBuildWorkspaceAndSnapshotReachTheOnesTheBuildUsed()
        {
            ScmServices scm = new ScmServices(server);
            string workspace = ScmClient.DefaultInstance.CreateWorkspace(repository, "nightly build", "", null, new List<string>(), null).Workspace.ItemId;
            string snapshot = scm.AddSnapshot(workspace, "nightly n1");
            string def = builds.AddDefinition("nightly", "_pa1");
            builds.AddEngine("engine1", def);
            BuildClient.DefaultInstance.PostBuildRequest(repository, "nightly", false, null, null);
            string id = builds.Results.Single().ItemId;
            // Each contribution names its item by type and item id, and the handler resolves that
            // id rather than the label.
            builds.AddContribution(id, BuildResultContributionType.BUILD_WORKSPACE, "nightly build", null, itemType: "com.ibm.team.scm:Workspace", itemId: workspace);
            builds.AddContribution(id, BuildResultContributionType.SNAPSHOT, "nightly n1", null, itemType: "com.ibm.team.scm:BaselineSet", itemId: snapshot);
            // Both private steps take the same pair of arguments: the result wrapper and a
            // monitor.
            object[] arguments = { BuildClient.DefaultInstance.GetBuildResultWrapper(repository, id, null), new NullProgressMonitor() };

            // The background steps of "open build workspace" and "open build snapshot".
            Func<string, object> run = name => typeof(ScmBuildCommandHandler).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, arguments);
            // GetMethod matches the name exactly, so the string must stay as declared on the
            // handler.
            WorkspaceWrapper opened = (WorkspaceWrapper)run("WorkerGetRepoWorksapce");
            Assert.Equal(workspace, opened.ItemId);
            Assert.Equal("nightly build", opened.Name);
            ScmSnapshot taken = (ScmSnapshot)run("WorkerGetBuildSnapshot");
            Assert.Equal(snapshot, taken.ItemId);
            // The snapshot's owner is the workspace it was taken from.
            Assert.Equal(workspace, taken.Owner.ItemId);
        }

        [Fact]
        public void LogAndArtifactOfAResultDownloadWithTheirContent()
        {
            string def = builds.AddDefinition("nightly", "_pa1");
            builds.AddEngine("engine1", def);
            BuildClient.DefaultInstance.PostBuildRequest(repository, "nightly", false, null, null);
            string id = builds.Results.Single().ItemId;
            // The last argument is the stored content; the "fileName" property becomes the
            // DownloadItem's Name.
            builds.AddContribution(id, BuildResultContributionType.Log, "compile", new Dictionary<string, string> { { "fileName", "compile.log" } }, "javac: 0 errors");
            builds.AddContribution(id, BuildResultContributionType.Artifact, "notes", new Dictionary<string, string> { { "fileName", "notes.txt" } }, "fixed 12");

            // The result editor's logs and downloads tabs, filled as the editor fills them (on the
            // tree's dispatcher, which Mono lacks).
            BuildResultEditorData data = new BuildResultEditorData(null);
            data.InitializeBuildResultWrapper(repository.ConnectionInfo.RepositoryURI, id, new NullProgressMonitor());
            // Logs and artifacts are filtered by contribution type from the wrapper loaded into
            // the editor data.
            List<BuildResultContributionWrapper> logs = BuildClient.DefaultInstance.FilterBuildResultContributions(data.GetBuildResultWrapper().BuildResultContributionWrappers, BuildResultContributionType.Log, null);
            List<BuildResultContributionWrapper> artifacts = BuildClient.DefaultInstance.FilterBuildResultContributions(data.GetBuildResultWrapper().BuildResultContributionWrappers, BuildResultContributionType.Artifact, null);
            // Each view object is built from its list and then given the same list through
            // UpdateData, after which Downloads holds one item per contribution.
            LogContributionViewObject logsTab = new LogContributionViewObject(logs, true, null);
            logsTab.UpdateData(logs);
            ArtifactContributionViewObject downloadsTab = new ArtifactContributionViewObject(artifacts, null);
            downloadsTab.UpdateData(artifacts);
            DownloadItem log = Assert.Single(logsTab.Downloads);
            DownloadItem artifact = Assert.Single(downloadsTab.Downloads);

            // What a download does once its file is chosen: the content streamed into the file.
            Func<DownloadItem, string> download = item =>
            {
                // The file is a MemoryStream, so the bytes written by the downloader can be
                // decoded as UTF-8 and compared; ContentLength tells the downloader how many bytes
                // to expect.
                MemoryStream file = new MemoryStream();
                BuildClient.DefaultInstance.GetContent(repository, item.ContentId, new NullProgressMonitor(), new ContentDownloader(item.ContentLength, file, new NullProgressMonitor()));
                return Encoding.UTF8.GetString(file.ToArray());
            };
            Assert.Equal("compile.log", log.Name);
            Assert.Equal("javac: 0 errors", download(log));
            Assert.Equal("notes.txt", artifact.Name);
            Assert.Equal("fixed 12", download(artifact));
        }

        /// <summary>
        /// Records, in order, the trigger id and the notification of every call it receives, so the
        /// test can check what fired and with which detail.
        /// </summary>
        private class RecordingNotifier : Notifier
        {
            public readonly List<string> Received = new List<string>();
            public readonly List<NotificationInfo> Notifications = new List<NotificationInfo>();

            public RecordingNotifier()
            {
                // A random id per instance keeps this notifier distinct from any other one added
                // to the shared NotificationManager.
                Id = Name = "build-tests-" + Guid.NewGuid().ToString("N");
            }

            public override void notify(string eventCategoryId, string eventTypeId, string triggerId, NotificationInfo notification)
            {
                Received.Add(triggerId);
                Notifications.Add(notification);
            }
        }

        /// <summary>
        /// Order matters: notifications and the feed model are set up before the first load, the
        /// build completes between the first and second loads so that the second load finds a new
        /// item, and a third load checks the since parameter and that no trigger fires twice.
        /// </summary>
        [Fact]
        public void BuildFinishedOnTheServerArrivesThroughTheUsersBuildFeedAndPassesTheTriggers()
        {
            FeedServices feeds = new FeedServices();
            // Feed services registered on the same server answer the channel's requests.
            feeds.Register(server);
            string def = builds.AddDefinition("nightly", "_pa1");
            builds.AddEngine("engine1", def);
            BuildClient.DefaultInstance.PostBuildRequest(repository, "nightly", false, null, null);
            // What the build package's start sets up; the build finished trigger shows on a recording notifier.
            NotificationContributions.Contribute();
            BuildNewsListener.InitBuildNewsListener();
            RecordingNotifier notifier = new RecordingNotifier();
            NotificationManager.Instance.NotifierAdded(notifier);
            // Reflection sets the NotifierId property of the build-finished trigger so that the
            // trigger reports to the recording notifier.
            typeof(NotificationTrigger).GetProperty("NotifierId").SetValue(NotificationManager.Instance.GetTrigger("com.ibm.team.build.trigger.BuildFinishedAlert"), notifier.Id);
            // The user's build feed, as BuildFeedConfigurer adds it for a repository (in a model of its own).
            FeedModel model = new FeedModel("feeds-" + Guid.NewGuid().ToString("N") + ".prefs");
            FeedManager manager = new FeedManager(model);
            Channel channel = FeedFactory.DefaultInstance().CreateChannel();
            // The URL is built as the configurer builds it for a repository: the user placeholder
            // and no definition UUID.
            channel.setUrl(server.RepositoryUri + "service/" + FeedsConstants.FEED_SERVICE_NAME + "?provider=build&user=" + FeedsConstants.USER_PARAMETER);
            channel.Info.RepositoryId = server.RepositoryUri;
            model.AddChannel(channel, new HashSet<string>(), false);
            // This first load runs while the build is still pending.
            manager.LoadManager.LoadChannel(channel, new NullProgressMonitor());

            // Completing the build with ERROR creates the finished build that the next load picks
            // up.
            builds.Complete(builds.Results.Single().ItemId, "ERROR", "n1");
            manager.LoadManager.LoadChannel(channel, new NullProgressMonitor());

            NewsItem item = Assert.Single(channel.getAllItems());
            // The Team Dashboard's double-click (FeedListSectionView) opens the entry's link, the
            // result on this server, which the build package's BuildUrlOpenHandler takes.
            Assert.Equal(server.RepositoryUri + "resource/itemOid/com.ibm.team.build.BuildResult/" + builds.Results.Single().ItemId, item.getLink());
            Assert.True(new com.ibm.team.build.commands.BuildUrlOpenHandler().CanOpen(item.getLink()));
            Assert.Equal(new[] { "com.ibm.team.build.trigger.BuildFinishedAlert" }, notifier.Received);
            // The notification's Detail is the very news item found in the channel.
            Assert.Same(item, notifier.Notifications[0].Detail);
            // The next refresh asks only for what changed since that item.
            manager.LoadManager.LoadChannel(channel, new NullProgressMonitor());
            // The since value is the item's last-updated time in UTC and ISO 8601 form, found in
            // the query of the last request to the feed service after unescaping.
            Assert.Contains("since=" + DateUtils.FormatTimeISO8601(item.LastUpdatedDate.UtcDateTime),
                Uri.UnescapeDataString(server.Requests.Last(r => r.Path.EndsWith(FeedsConstants.FEED_SERVICE_NAME)).Query));
            // Still a single trigger, because the third load produced no new notification.
            Assert.Single(notifier.Received);
            // No reload is left scheduled against the server the fixture ends.
            manager.LoadManager.CancelChannel(channel);
        }
    }
}
