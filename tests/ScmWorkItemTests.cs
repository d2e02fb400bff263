/*
 * Tests the work-item side of change sets against the test repository server and its work item
 * services. A new server, user, connection and project area are created for each test, and Dispose
 * disconnects every daemon and shuts the server down. Some tests call an operation directly:
 * building web links, resolving work items, or checking whether deliver should ask for work items.
 * Others go through WithAssociatedChangeSet, which checks in a file through a daemon sandbox and
 * links a work item before running its check. The checks then follow that link into the sync view,
 * the Locate Change Sets search, the change explorer and the pending-changes tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.service.fsdaemon;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.workitem.searchdata;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.filesystem.workitems.hierarchy;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The work items of change sets: opening them as web links and resolving them, through the
    /// operations of com.ibm.team.scm.workitem.operations against the stand-in repository server
    /// and its work item services.
    /// </summary>
    public partial class ScmWorkItemTests : IDisposable
    {
        /// <summary>
        /// Each test gets its own server, because xUnit creates a new instance of the class for
        /// every test.
        /// </summary>
        private readonly RepositoryServer server;
        private readonly WorkItemServices workItems;
        private readonly ITeamRepository repository;
        private readonly ProjectAreaWorkingCopy projectArea;

        public ScmWorkItemTests()
        {
            server = new RepositoryServer();
            server.AddUser("bob", "pw", "Bob Example", "bob@example.org");
            workItems = new WorkItemServices(server);
            // The user added to the server just above is the one this connection logs in as.
            repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri,
                Name = "wilinks",
                LoginDisplayName = "bob",
                Password = "pw",
                SavePassword = true,
                ConnectionTimeout = 30,
            });
            repository.Login(null);
            // The project area "_pa1" is where NewWorkItem saves its work items.
            projectArea = new ProjectAreaWorkingCopy(repository, new ProjectAreaDTO { ItemId = "_pa1", Name = "Project One" });
        }

        public void Dispose()
        {
            // Daemons are disconnected before the server is disposed, so no daemon is left talking
            // to a server that has gone.
            TestEnvironment.DisconnectDaemons();
            server.Dispose();
        }

        private WorkItemDTO NewWorkItem(string summary)
        {
            // Saves a "defect" whose only attribute value set is its summary and returns the
            // stored work item, with its item id and number.
            return WorkItemClient.DefaultInstance.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { summary }, null, null, null, null).WorkItem;
        }

        private PcWorkItemWrapper Linked(string repositoryURL, WorkItemDTO workItem)
        {
            // Wraps the work item as linked from workspace "_ws1" under the given repository URL.
            // The label is its number followed by ": x".
            return new PcWorkItemWrapper(repositoryURL, "_ws1", null, new WorkItemSyncDTO { Id = workItem.Id, WorkItemItemId = workItem.ItemId, Label = workItem.Id + ": x" });
        }

        [Fact]
        public void TheWorkItemsOfAChangeSetOpenAsWebLinks()
        {
            WorkItemDTO saved = NewWorkItem("Crash");

            var operation = new CreateWorkItemURIOperation(new List<WorkItemData>
            {
                new WorkItemData(server.RepositoryUri, 0, saved.ItemId, "Crash"),
                new WorkItemData(server.RepositoryUri, "workitem/57"),
            });

            // The first entry is found by item id and becomes an itemName link built from the work
            // item's number; the second is a relative resource path that is appended to
            // "resource/".
            Assert.True(operation.Run(new NullProgressMonitor()));
            Assert.Equal(new[]
            {
                new Uri(server.RepositoryUri + "resource/itemName/com.ibm.team.workitem.WorkItem/" + saved.Id),
                new Uri(server.RepositoryUri + "resource/workitem/57"),
            }, operation.WorkItemUri);
            // The id list holds the saved number and 57, the number at the end of "workitem/57".
            Assert.Equal(new[] { saved.Id, 57 }, operation.WorkItemIdList);
        }

        [Fact]
        public void TheWorkItemsOfAChangeSetAreResolved()
        {
            // The "resolve" action moves a work item from "open" to the "closed" state group with
            // the resolution "fixed".
            workItems.AddAction("resolve", "Resolve", "open", "closed", "fixed");
            WorkItemDTO saved = NewWorkItem("Crash");

            var operation = new ResolveWorkItemOperation(new List<PcWorkItemWrapper> { Linked(server.RepositoryUri, saved) });

            Assert.True(operation.Run(new NullProgressMonitor()));
            Assert.Single(operation.Result);
            // The state change is read back from the server, not from the operation's result.
            Assert.Equal("closed", workItems.StateGroupOf(saved.ItemId));
            Assert.Equal("fixed", workItems.AttributesOf(saved.ItemId)["internalResolution"]);
        }

        [Fact]
        public void WorkItemsOfTwoRepositoriesAreNotResolvedTogether()
        {
            workItems.AddAction("resolve", "Resolve", "open", "closed", "fixed");
            WorkItemDTO saved = NewWorkItem("Crash");

            // The same work item wrapped under two repository URLs must not be resolved in one
            // operation.
            var operation = new ResolveWorkItemOperation(new List<PcWorkItemWrapper>
            {
                Linked(server.RepositoryUri, saved),
                Linked("https://elsewhere.example.org/ccm/", saved),
            });

            // The operation fails, leaves Result null and changes nothing, so the work item stays
            // open.
            Assert.False(operation.Run(new NullProgressMonitor()));
            Assert.Null(operation.Result);
            Assert.Equal("open", workItems.StateGroupOf(saved.ItemId));
        }

        [Fact]
        public void DeliverAsksForWorkItemsWhenAnOutgoingChangeSetHasNone()
        {
            var linked = new OutgoingFileSyncInformation { workItemInfos = new[] { new WorkItemInfo("_wi1", "1", "Crash") } };
            var bare = new OutgoingFileSyncInformation { workItemInfos = new WorkItemInfo[0] };

            // One outgoing change set with no work items is enough for deliver to ask.
            Assert.True(ScmWorkItemUtil.ShouldAskForNewWorkItems(new[] { linked, bare }));
            // A default-constructed entry, whose work item list was never set, also counts as
            // having none.
            Assert.True(ScmWorkItemUtil.ShouldAskForNewWorkItems(new[] { new OutgoingFileSyncInformation() }));
            Assert.False(ScmWorkItemUtil.ShouldAskForNewWorkItems(new[] { linked }));
        }
            /// <summary>
            /// Links a work item to a change set checked in through the daemon, reads the link back
            /// from the sync view, then removes it.
            /// </summary>
            [Fact]
        public void AWorkItemAssociatedWithAChangeSetIsLinkedToItUntilRemoved()
        {
            // The daemon stand-in and its directory as the filesystem tests set them up.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(FilesystemTests).TypeHandle);
            // The sandbox is a sibling "associate" directory next to the configuration directory
            // that the filesystem tests set.
            string sandbox = Path.Combine(Environment.GetEnvironmentVariable("SCM_CONFIG_DIRECTORY"), "..", "associate");
            Directory.CreateDirectory(sandbox);
            // GetFullPath resolves the ".." so the daemon client, the load, the check-in and
            // Disconnect all use the same absolute path.
            sandbox = Path.GetFullPath(sandbox);
            var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, null);
            try
            {
                string repo = server.RepositoryUri;
                client.postLogin(new ParmsLogin { repositoryUrl = repo, userId = "bob", password = "pw" }, null);
                // The active workspace "_wsAssoc" flows to the stream "_stAssoc", so its check-ins
                // show as outgoing change sets.
                client.postSetWorkspaceTarget(new ParmsWorkspaceTarget
                {
                    activeWorkspace = new ParmsWorkspace { repositoryUrl = repo, workspaceItemId = "_wsAssoc" },
                    targetWorkspace = new ParmsWorkspace { repositoryUrl = repo, workspaceItemId = "_stAssoc" },
                }, null);
                FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, repository, "_wsAssoc",
                    new[] { new FilesystemClient.FoldersInComponent("_cAssoc", new[] { "_rootAssoc" }) }, false, false, "comp", null);
                File.WriteAllText(Path.Combine(sandbox, "comp", "a.txt"), "one");
                // Single requires the check-in of the one written file to commit exactly one
                // change set.
                string changeSet = FilesystemClient.DefaultInstance.CheckInChanges(sandbox, new ParmsCheckInChanges
                {
                    paths = new[] { new ParmsCheckInShareablesRequest { sandboxPath = sandbox, resourcesToCheckIn = new[] { Path.Combine(sandbox, "comp", "a.txt") }, newChangeSetComment = "fix" } },
                }, null).ChangeSetsCommitted.Single();
                WorkItemDTO saved = NewWorkItem("Crash");

                var operation = new AddWorkItemsOperation(new List<ChangeSetData> { new ChangeSetData(repo, "_wsAssoc", changeSet, null) },
                    new List<WorkItemSummary> { new WorkItemSummary { ItemId = saved.ItemId, Id = saved.Id } });

                Assert.True(operation.Run(new NullProgressMonitor()));
                // The sync view lists this change set among the component's outgoing change sets
                // after its basis.
                var outgoing = client.getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == "_wsAssoc")
                    .Components.SelectMany(c => c.OutgoingChangeSetsAfterBasis).Single(c => c.ChangeSetItemId == changeSet);
                Assert.Equal(new[] { saved.ItemId }, outgoing.WorkItems.Select(w => w.WorkItemItemId));

                // Removing the links the change set shows leaves it without work items.
                var linked = outgoing.WorkItems.Select(w => new WorkItemDataInChangeset { WorkItemItemId = w.WorkItemItemId }).ToList();
                Assert.True(new RemoveWorkItemsOperation(new List<ChangeSetData> { new ChangeSetData(repo, "_wsAssoc", changeSet, linked) }).Run(new NullProgressMonitor()));
                Assert.Empty(client.getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == "_wsAssoc")
                    .Components.SelectMany(c => c.OutgoingChangeSetsAfterBasis).Single(c => c.ChangeSetItemId == changeSet).WorkItems);
            }
            finally
            {
                // Disconnecting in finally keeps the sandbox's daemon connection from outliving a
                // failed assertion.
                FSServiceInterfaceManager.DefaultInstance.Disconnect(sandbox, null);
            }
        }

        // A change set checked in to a sandbox of the stand-in daemon (logged in to the server) and
        // associated with the work item by AddWorkItemsOperation; then the check, while connected.
        private void WithAssociatedChangeSet(string name, WorkItemDTO workItem, Action<string, string> check, string target = null)
        {
            // Running FilesystemTests' static constructor is what sets up the daemon and its
            // configuration directory.
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(FilesystemTests).TypeHandle);
            // All ids come from the name; for "locate" they are "_wslocate", "_stlocate" (unless a
            // target is given), "_clocate" and "_rootlocate".
            string sandbox = Path.GetFullPath(Path.Combine(Environment.GetEnvironmentVariable("SCM_CONFIG_DIRECTORY"), "..", name));
            Directory.CreateDirectory(sandbox);
            var client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, null);
            try
            {
                string repo = server.RepositoryUri;
                client.postLogin(new ParmsLogin { repositoryUrl = repo, userId = "bob", password = "pw" }, null);
                client.postSetWorkspaceTarget(new ParmsWorkspaceTarget
                {
                    activeWorkspace = new ParmsWorkspace { repositoryUrl = repo, workspaceItemId = "_ws" + name },
                    targetWorkspace = new ParmsWorkspace { repositoryUrl = repo, workspaceItemId = target ?? "_st" + name },
                }, null);
                FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, repository, "_ws" + name,
                    new[] { new FilesystemClient.FoldersInComponent("_c" + name, new[] { "_root" + name }) }, false, false, "comp", null);
                File.WriteAllText(Path.Combine(sandbox, "comp", "a.txt"), "one");
                string changeSet = FilesystemClient.DefaultInstance.CheckInChanges(sandbox, new ParmsCheckInChanges
                {
                    paths = new[] { new ParmsCheckInShareablesRequest { sandboxPath = sandbox, resourcesToCheckIn = new[] { Path.Combine(sandbox, "comp", "a.txt") }, newChangeSetComment = "fix" } },
                }, null).ChangeSetsCommitted.Single();
                Assert.True(new AddWorkItemsOperation(new List<ChangeSetData> { new ChangeSetData(repo, "_ws" + name, changeSet, null) },
                    new List<WorkItemSummary> { new WorkItemSummary { ItemId = workItem.ItemId, Id = workItem.Id } }).Run(new NullProgressMonitor()));
                // The check runs inside the try, before Disconnect, so it still sees the connected
                // daemon.
                check(sandbox, changeSet);
            }
            finally
            {
                FSServiceInterfaceManager.DefaultInstance.Disconnect(sandbox, null);
            }
        }

        [Fact]
        public void LocateChangeSetsOfAWorkItemFindsTheChangeSetsLinkedThroughTheDaemon()
        {
            WorkItemDTO saved = NewWorkItem("Crash");
            WithAssociatedChangeSet("locate", saved, (sandbox, changeSet) =>
            {
                // The search input WorkItemChangeSetHandler shows for the work item.
                var data = new WorkItemChangeSetsData("ChangeSet", new[] { new WorkItemWrapper(server.RepositoryUri, saved.ItemId, saved.Id) }, repository);
                data.Compute(new NullProgressMonitor());

                // The single row must be a ChangesetViewObject for the change set just linked.
                ChangesetViewObject found = Assert.IsType<ChangesetViewObject>(Assert.Single(data.SearchEntries));
                Assert.Equal(changeSet, found.ChangeSetID);
                // The comment joins the work item's number, its summary and the change set's
                // comment; for number 7 it would read "7: Crash - fix".
                Assert.Equal(saved.Id + ": Crash - fix", found.Comment);

                // Its row opened in the change explorer, and the Locate Change Sets wizard's work
                // item hierarchy, name its author as the server does.
                string input = ChangeSetExplorerUtil.SetupForOpen(ChangeSetExplorerUtil.GetClient(null), server.RepositoryUri, new[] { changeSet }, null);
                Assert.Equal("Bob Example", Assert.Single(new RawChangeSetDataProvider(null, input, server.RepositoryUri, false, ChangeSetConfigInput.OpenMode.WORKSPACE,
                    null, null, null, null, null, null, null, null, null, "workspace", null).GetChangeSets(null)).AuthorContributorName);
                // The hierarchy for the one work item has a single child node holding its change
                // sets.
                var node = (WorkItemHierarchyNodeDTO)Assert.Single(FilesystemWorkItemClient.DefaultInstance.ChangesetsforWorkItem(server.RepositoryUri, new List<string> { saved.ItemId }, null, null).Children);
                // The author shown is the full name registered for the user in the constructor.
                Assert.Equal("Bob Example", Assert.Single(node.ChangeSets).Author.FullName);
            });
        }

        [Fact]
        public void PendingChangesShowsTheIdAndSummaryOfALinkedWorkItem()
        {
            WorkItemDTO saved = NewWorkItem("Crash");
            WithAssociatedChangeSet("pending", saved, (sandbox, changeSet) =>
            {
                PCTreeItem root = new PCTreeItem(string.Empty, PCTreeItemType.RootElement, null, null);
                // The tree is built from a freshly refreshed sync view of the sandbox, showing
                // outgoing changes only.
                PendingChangesTreeBuilder.BuildTree(root, FilesystemClient.DefaultInstance.GetRefreshSyncView(sandbox, null), sandbox, PendingChangesViewMode.OUTGOING);

                // all starts as null so the lambda can call itself. It lists a node and then all
                // of its descendants, depth first.
                Func<PCTreeItem, IEnumerable<PCTreeItem>> all = null;
                all = n => new[] { n }.Concat(n.Cast<PCTreeItem>().SelectMany(all));
                // The change set node is the one whose handle is the sync DTO for the checked-in
                // change set.
                PCTreeItem node = all(root).Single(n => n.Handle is ChangeSetSyncDTO c && c.ChangeSetItemId == changeSet);
                WorkItemDataInChangeset workItem = Assert.Single(((ChangeSetWrapper)node.Wrapper).WorkItems);
                Assert.Equal(saved.Id, workItem.Id);
                // The summary shown is the work item's number, a colon and its summary, for
                // example "7: Crash".
                Assert.Equal(saved.Id + ": Crash", workItem.Summary);
            });
        }
    }
}
