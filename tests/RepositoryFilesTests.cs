using System;
using System.Linq;
using System.Threading;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.itemssources.filebrowser;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The files of components in the repository: the repository file browser (014's tree, filled
    /// as 033's handlers open it) and the search of Locate Change Sets in its targets (020's call of
    /// the SCM client), against the stand-in repository server and its SCM services.
    /// </summary>
    public class RepositoryFilesTests : IDisposable
    {
        private readonly RepositoryServer server;
        private readonly ScmServices scm;
        private readonly ITeamRepository repository;

        public RepositoryFilesTests()
        {
            server = new RepositoryServer();
            server.AddUser("bob", "pw", "Bob Example", "bob@example.org");
            scm = new ScmServices(server);
            repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri,
                Name = "files",
                LoginDisplayName = "bob",
                Password = "pw",
                SavePassword = true,
                ConnectionTimeout = 30,
            });
            repository.Login(null);
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public void TheFileBrowserListsAComponentsFoldersAndFiles()
        {
            string component = scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", "_bob");
            string first = scm.AddChangeSet("_ws1", component, "start", "_bob"), second = scm.AddChangeSet("_ws1", component, "docs", "_bob");
            scm.AddFileVersion("_ws1", component, "/src/main.cs", "class A {}", first);
            scm.AddFileVersion("_ws1", component, "/readme.txt", "one", first);
            scm.AddFileVersion("_ws1", component, "/readme.txt", "two", second);
            scm.AddFileVersion("_ws1", component, "/docs/guide.txt", "read me", second);
            scm.AddFileVersion("_ws2", component, "/elsewhere.txt", "not in _ws1", scm.AddChangeSet("_ws2", component, "other", "_bob"));
            // What 029's package start sets: the browser asks for the version identifiers.
            ScmClient.DefaultInstance.VersionIdentifierOptions = DefaultVersionIdentifierOptions.Instance;
            ComponentWrapper wrapper = new ComponentWrapper(new WorkspaceWrapper(server.RepositoryUri, "_ws1", "Dev", null, null, false), component, "Core", null);
            RepositoryFileTree tree = new RepositoryFileTree();

            tree.InitializeTree(FileBrowserHandlerUtil.ShowFileInputFromComponent(wrapper, "_ws1", null, false));

            Assert.True(SpinWait.SpinUntil(() => tree.FileBrowser.Count == 3 && !tree.FileBrowser.Contains(RepositoryItemViewModel.PendingNode), 10000),
                string.Join(", ", tree.FileBrowser.Select(n => n.Name)));
            Assert.Equal(new[] { "/docs FOLDER", "/readme.txt FILE", "/src FOLDER" }, tree.FileBrowser.Select(n => n.Path + " " + n.ItemType));
            Assert.Equal("2", tree.FileBrowser[1].VersionId);
            RepositoryItemViewModel src = tree.FileBrowser[2];
            src.IsExpanded = true;
            Assert.True(SpinWait.SpinUntil(() => src.Children.OfType<RepositoryItemViewModel>().Any(c => c.Path == "/src/main.cs" && c.ItemType == RepositoryItemType.FILE), 10000));
        }

        [Fact]
        public void LocateChangeSetsFindsTheTargetsHoldingAChangeSet()
        {
            string component = scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", "_bob");
            string changeSet = scm.AddChangeSet("_stream", component, "fix", "_bob");
            string snapshot = scm.AddSnapshot("_stream", "release"), older = scm.AddSnapshot("_ws9", "other");

            ScmChangeSetLocationsResult found = ScmClient.DefaultInstance.GetChangeSetLocations(repository, new ParmsGetChangeSetLocations
            {
                changeSetItemIds = new[] { changeSet },
                workspaceItemIds = new[] { "_ws9", "_stream" },
                snapshotItemIds = new[] { snapshot, older },
                includePorts = true,
            }, new NullProgressMonitor());

            ScmChangeSetLocationsEntry entry = Assert.Single(found.Entries);
            Assert.Equal(changeSet, entry.ChangeSetItemId);
            Assert.Equal(new[] { "_stream" }, entry.WorkspaceItemIds);
            Assert.Equal(new[] { snapshot }, entry.SnapshotItemIds);
        }
    }
}
