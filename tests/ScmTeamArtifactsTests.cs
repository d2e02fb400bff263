using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.editors.query;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.teamartifact.changeset;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.teamartifact.scmQuery;
using com.ibm.team.scm.ui.teamartifact.workspace;
using com.ibm.team.containers.rest.dto;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Team Artifacts' source control node of a repository (the com.ibm.team.scm.ui.teamartifact
    /// data providers as ScmTeamArtifactsContributions' expand handler and
    /// SCMUILibraryCommandHandlers' folder commands call them) against the stand-in server's SCM
    /// services, with the stand-in daemon for the change sets and workspace details it resolves.
    /// </summary>
    public partial class WorkItemScmClientTests
    {
        /// <summary>Runs the body with the stand-in daemon started for a sandbox of its own (logged in as the test's login).</summary>
        private void WithDaemon(string name, Action body)
        {
            string sandbox;
            DaemonFor(name, out sandbox);
            try
            {
                body();
            }
            finally
            {
                FSServiceInterfaceManager.DefaultInstance.Disconnect(sandbox, null);
            }
        }

        /// <summary>
        /// A step of a Team Artifacts data provider that takes no tree node (the nodes, ScmTreeItem,
        /// hold WPF types Mono can't load): called as the provider's node methods call it.
        /// </summary>
        private static object Step(object provider, string method, params object[] args)
        {
            return provider.GetType().GetMethods(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)
                .Single(m => m.Name == method && m.GetParameters().Length == args.Length && m.GetParameters().All(x => !x.ParameterType.IsAssignableFrom(typeof(TreeItem))))
                .Invoke(provider, args);
        }

        /// <summary>The names of the folders in a folder, as the folder node lists them (its children's handles, then the folders fetched).</summary>
        private List<string> FolderNames(string folderId)
        {
            ContainerDataProvider folders = ContainerDataProvider.DefaultInstance;
            string[] ids = ((ItemHandleDTO[])Step(folders, "getContainerChildrenHelper", folderId, repository, new NullProgressMonitor()))
                .Where(h => h.ItemType == "ItemContainer").Select(h => h.ItemId).ToArray();
            // The folder node fetches the folders only when it holds some.
            return ids.Length == 0 ? new List<string>() : Containers(repository).postFetchContainers(new ParamsFetchContainers { itemIds = ids }, null).ItemContainers.Select(c => c.Name).OrderBy(n => n).ToList();
        }

        private static IItemContainerRestService Containers(com.ibm.team.repository.common.ITeamRepository repo)
        {
            return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repo).GetModeledRestServiceInterface<IItemContainerRestService>();
        }

        [Fact]
        public void AStreamAddedToAFolderIsListedInItWithItsOwner()
        {
            ProcessServices process = new ProcessServices();
            process.Register(server);
            string team = process.AddTeamArea(process.AddProjectArea("Project X"), "Team A");
            string stream = ScmClient.DefaultInstance.CreateStream(repository, team, "TeamArea", "Pickers", null, new List<string>(), null, null).Workspace.ItemId;
            ContainerDataProvider folders = ContainerDataProvider.DefaultInstance;
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string root = (string)Step(folders, "getContributorRootId", repository.ConnectionInfo.RepositoryURI, new NullProgressMonitor());
            ItemContainerDTO plans = ((ItemContainerListDTO)Step(folders, "addContainerHelper", new[] { "Plans" }, root, bob, "com.ibm.team.repository", "Contributor", repository, new NullProgressMonitor())).ItemContainers[0];

            // Add to Folder with the stream, then the folder node's listing (populateContainerChildrenNodes,
            // createStreamNodesHelper) step by step: its streams fetched, their owners looked up by
            // the owner's item type, the stream node's name with its owner.
            folders.addToContainerHelper(plans.ItemId, new List<string> { stream }, new List<string> { "com.ibm.team.scm" }, new List<string> { "Workspace" }, repository, new NullProgressMonitor());
            List<string> held = ((ItemHandleDTO[])Step(folders, "getContainerChildrenHelper", plans.ItemId, repository, new NullProgressMonitor())).Where(h => h.ItemType == "Workspace").Select(h => h.ItemId).ToList();
            com.ibm.team.scm.Workspace listed = Assert.Single((List<com.ibm.team.scm.Workspace>)Step(folders, "getWorkspacesHelper", held, repository, new NullProgressMonitor()));
            Assert.Equal("com.ibm.team.process.TeamArea", listed.Owner.TypeName);
            object[] owners = { new List<string>(), new List<string> { listed.Owner.ItemId }, null, null, repository, new NullProgressMonitor() };
            Step(folders, "populateProcessAreaDTOInfosHelper", owners);
            var teamArea = (com.ibm.team.process.common.TeamAreaWorkingCopy)Step(folders, "getTeamAreaWorkingCopyUtil", listed.Owner.ItemId, owners[2], owners[3], repository);

            Assert.Equal("Pickers \u200e(Team A)", new StreamWorkingCopy(teamArea, listed, null).DisplayName);
        }

        [Fact]
        public void ASavedStreamQueryExpandsToItsStreams()
        {
            ScmClient client = ScmClient.DefaultInstance;
            string main = client.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string>(), null, null).Workspace.ItemId;
            client.CreateWorkspace(repository, "Bob's work", null, null, new List<string>(), null);
            QueryItemWorkingCopy query = new QueryItemWorkingCopy(repository, new OwnerEditorInput(TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository)),
                "com.ibm.team.scm.Workspace") { Name = "My streams", SearchCriteria = new WorkspaceSearchCriteria { Type = WorkspaceSearchCriteria.SearchType.STREAM } };
            ScmQueryItem saved = client.SaveQuery(repository, query.GetSaveParms(), null);

            // The query node's expansion (getWorkspacesForQuery takes the tree node): the query run
            // with its criteria, the streams it found fetched by id for their nodes.
            List<object> found = (List<object>)Step(ScmQueryDataProvider.DefaultInstance, "runQueryHelper", new ParmsRunQuery
            {
                criteria = new WorkspaceSearchCriteria((ScmWorkspaceQueryCriteria)saved.Criteria).GetCriteriaString(), resultType = "com.ibm.team.scm.Workspace", maxResultSize = 1024,
            }, repository, new NullProgressMonitor());
            List<string> streams = found.OfType<ScmWorkspace>().Select(w => w.ItemId).ToList();

            Assert.Equal(new[] { "Main" }, ((List<com.ibm.team.scm.Workspace>)Step(ContainerDataProvider.DefaultInstance, "getWorkspacesHelper", streams, repository, new NullProgressMonitor())).Select(w => w.Name));
        }

        [Fact]
        public void TheSourceControlNodeListsItsFoldersAndFoldersAreKept()
        {
            ScmClient client = ScmClient.DefaultInstance;
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string core = scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", bob);
            string workspace = client.CreateWorkspace(repository, "Bob's work", null, null, new List<string> { core }, null).Workspace.ItemId;
            string parked = scm.AddChangeSet(workspace, core, "parked work", bob);
            scm.AddChangeSet(workspace, core, "delivered work", bob);
            scm.SuspendChangeSet(parked, bob);
            QueryItemWorkingCopy query = new QueryItemWorkingCopy(repository, new OwnerEditorInput(TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository)),
                "com.ibm.team.scm.Workspace") { Name = "My streams", SearchCriteria = new WorkspaceSearchCriteria { Type = WorkspaceSearchCriteria.SearchType.STREAM } };
            client.SaveQuery(repository, query.GetSaveParms(), null);
            ContainerDataProvider folders = ContainerDataProvider.DefaultInstance;
            ScmQueryDataProvider queries = ScmQueryDataProvider.DefaultInstance;

            // The repository's source control node: My Components, My Repository Workspaces, My
            // Source Control Queries, My Suspended Change Sets, then the folders of its root.
            Assert.Equal(new[] { "Core" }, client.GetComponentsOwnedByContributor(repository, bob, null).Select(c => c.Name));
            var queryParms = new ParmsFetchQueryItems { ownerItemId = bob, ownerType = "contributor", allowedResultTypes = new[] { "com.ibm.team.scm.Workspace", "com.ibm.team.scm.BaselineSet", "com.ibm.team.scm.Baseline" } };
            ScmQueryItem saved = (ScmQueryItem)Assert.Single((List<object>)Step(queries, "fetchQueryItemsHelper", queryParms, repository, new NullProgressMonitor()));
            Assert.Equal("My streams", saved.Name);
            ChangeSetDataProvider.DefaultInstance.InitializeSuspendedChangeSetList(repository, new NullProgressMonitor());
            Assert.Equal(new[] { parked }, (List<string>)Step(ChangeSetDataProvider.DefaultInstance, "getSuspendedChangeSetList", repository.ConnectionInfo.RepositoryURI));
            WithDaemon("teamartifacts", () =>
            {
                Assert.Equal(new[] { "Bob's work" }, WorkspaceRegistry.DefaultInstance.GetCurrentContributorRepositoryWorkspaces(repository, true, new NullProgressMonitor()).Select(w => w.DTO.Name));
                // The suspended change set as the folder shows it (resolved by the daemon from the server).
                ChangeSetSyncDTO shown = Assert.Single((List<ChangeSetSyncDTO>)Step(ChangeSetDataProvider.DefaultInstance, "FetchChangeSetsFromCSIds", new List<string> { parked }, repository, new NullProgressMonitor()));
                Assert.Equal("parked work", shown.ChangeSetComment);
                Assert.Equal("Core", shown.ComponentName);
            });

            // New Folder on the repository node: made under the contributor's root folder.
            string root = (string)Step(folders, "getContributorRootId", repository.ConnectionInfo.RepositoryURI, new NullProgressMonitor());
            Step(folders, "addContainerHelper", new[] { "Plans" }, root, bob, "com.ibm.team.repository", "Contributor", repository, new NullProgressMonitor());
            Assert.Equal(root, Step(folders, "getContributorRootId", repository.ConnectionInfo.RepositoryURI, new NullProgressMonitor()));
            Assert.Equal(new[] { "Plans" }, FolderNames(root));
            ItemContainerDTO plans = Assert.Single(((ItemContainerListDTO)Step(folders, "getContainersHelper",
                new ParamsFindContainers { containerItemId = root, ownerItemId = bob, ownerItemNamespace = "com.ibm.team.repository", ownerItemType = "Contributor" },
                repository, new NullProgressMonitor())).ItemContainers);

            // Rename, add the workspace (Add to Folder), make a second folder and move the first into it.
            Containers(repository).postRenameContainer(new ParamsRenameContainer { containerItemId = plans.ItemId, name = "Sprint plans" }, null);
            folders.addToContainerHelper(plans.ItemId, new List<string> { workspace }, new List<string> { "com.ibm.team.scm" }, new List<string> { "Workspace" }, repository, new NullProgressMonitor());
            ItemContainerDTO archive = ((ItemContainerListDTO)Step(folders, "addContainerHelper", new[] { "Archive" }, root, bob, "com.ibm.team.repository", "Contributor", repository, new NullProgressMonitor())).ItemContainers[0];
            Assert.Equal(new[] { "Archive", "Sprint plans" }, FolderNames(root));
            ItemHandleDTO inPlans = Assert.Single((ItemHandleDTO[])Step(folders, "getContainerChildrenHelper", plans.ItemId, repository, new NullProgressMonitor()));
            Assert.Equal(workspace, inPlans.ItemId);
            Assert.Equal("Workspace", inPlans.ItemType);
            Containers(repository).postMoveChildren(new ParamsMoveChildren { sourceItemId = root, targetItemId = archive.ItemId, childrenItemIds = new[] { plans.ItemId },
                childrenItemTypes = new[] { plans.ItemType }, childrenItemNamespaces = new[] { plans.ItemNamespace } }, null);
            Assert.Equal(new[] { "Archive" }, FolderNames(root));
            Assert.Equal(new[] { "Sprint plans" }, FolderNames(archive.ItemId));
            // The Move/Add to Folder dialog's tree: each folder lists the folders directly in it.
            Func<string, IEnumerable<string>> dialogFolders = id => ((ItemContainerListDTO)Step(folders, "getContainersHelper",
                new ParamsFindContainers { containerItemId = id, ownerItemId = bob, ownerItemNamespace = "com.ibm.team.repository", ownerItemType = "Contributor" },
                repository, new NullProgressMonitor())).ItemContainers.Select(c => c.Name);
            Assert.Equal(new[] { "Archive" }, dialogFolders(root));
            Assert.Equal(new[] { "Sprint plans" }, dialogFolders(archive.ItemId));

            // Remove: a folder that isn't empty is refused until the deep flag is given (as the
            // command asks the user).
            object[] remove = { archive.ItemId, new[] { plans.ItemId }, new[] { plans.ItemType }, new[] { plans.ItemNamespace }, 0, repository, new NullProgressMonitor() };
            var refused = Assert.Throws<TeamRepositoryException>(() =>
            {
                try
                {
                    Step(folders, "removeFromContainerHelper", remove);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    throw e.InnerException;
                }
            });
            Assert.Equal(ContainerDataProvider.ItemContainerHasChildrenException, refused.RemoteExceptionType);
            remove[4] = 1;
            Step(folders, "removeFromContainerHelper", remove);
            Assert.Empty(FolderNames(archive.ItemId));

            // Delete the saved query.
            Step(queries, "deleteQueryItemsHelper", new List<string> { saved.ItemId }, repository.ConnectionInfo.RepositoryURI, new NullProgressMonitor());
            Assert.Empty((List<object>)Step(queries, "fetchQueryItemsHelper", queryParms, repository, new NullProgressMonitor()));
        }
    }
}
