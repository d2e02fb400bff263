/*
 * Exercises the client's SCM searches and lookups against the test server's SCM services. Each
 * test first seeds the server through scm (components, workspaces or streams, change sets, file
 * versions, snapshots, process areas or access groups). It then runs the same search object,
 * handler or REST call that a view, picker or wizard uses, and asserts on the rows or items that
 * come back. Search-data objects are built from criteria plus the repository, and their rows
 * appear in SearchEntries only after Compute runs. Some searches need a daemon connected first,
 * and the compare-wizard queries go straight to the rich-client REST interface that Rich()
 * returns.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.rest;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.service.rest;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The SCM searches (the search inputs ChangeSetSearchData and FileSearchData, as their
    /// handlers show them), the server information read at login (ComponentHierarchyManager) and
    /// the requests of the compare wizards, against the stand-in server's SCM services.
    /// </summary>
    public partial class WorkItemScmClientTests
    {
        [Fact]
        public void AChangeSetSearchFindsTheChangeSetsMeetingItsCriteria()
        {
            ScmClient client = ScmClient.DefaultInstance;
            // Ten rows is above the three this search should return, so the cap cannot hide a
            // matching change set.
            client.SearchOptions = new SearchOptions { EntriesToShow = 10 };
            // The logged-in contributor's item id serves as author and owner, so the author
            // criterion below can tell these change sets from one with another author.
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string core = scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", bob);
            string docs = scm.AddComponent("Docs", "com.ibm.team.repository", "Contributor", bob);
            // The workspace holds two components, so the component criterion has a change set to
            // exclude.
            string workspace = client.CreateWorkspace(repository, "Bob's work", null, null, new List<string> { core, docs }, null).Workspace.ItemId;
            // Of the seeded change sets, "Fix the guide" fails the component criterion, "Add a
            // lexer" fails the name criterion and "Fix the lexer" fails the author criterion.
            scm.AddChangeSet(workspace, core, "Fix the parser", bob);
            scm.AddChangeSet(workspace, docs, "Fix the guide", bob);
            scm.AddChangeSet(workspace, core, "Add a lexer", bob);
            scm.AddChangeSet(workspace, core, "Fix the lexer", "_someone");
            // One checked in through the client: the daemon holds it (and writes it to the server).
            string sandbox;
            // DaemonFor connects a daemon and hands back the sandbox directory it serves through
            // the out parameter.
            var daemon = DaemonFor("changesetsearch", out sandbox);
            // Core's root folder is loaded into the "comp" subfolder, so a file written there can
            // be checked in to Core.
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, repository, workspace, new[] { new FilesystemClient.FoldersInComponent(core, new[] { "_root" + core }) }, false, false, "comp", null);
            File.WriteAllText(Path.Combine(sandbox, "comp", "test.cs"), "class Test {}");
            FilesystemTests.CheckIn(daemon, sandbox, Path.Combine(sandbox, "comp", "test.cs"), "Fix the tests");
            // Added after the check-in, this change set is the newest, so newest-first ordering
            // must put it ahead of "Fix the tests".
            scm.AddChangeSet(workspace, core, "Fix the build", bob);

            // Bob's change sets in Core whose comment starts with "fix", newest first.
            ChangeSetSearchData search = new ChangeSetSearchData("ChangeSets", new ParmsChangeSetSearchCriteria
            {
                authorContributorItemId = bob, componentItemId = core, name = "fix", contextHandleItemId = workspace, contextType = "workspace", length = 10,
            }, repository);
            // SearchEntries is filled only once Compute has run.
            search.Compute(null);

            // Cast throws if any entry is not a ChangesetViewObject, so every row must be a change
            // set row.
            List<ChangesetViewObject> rows = search.SearchEntries.Cast<ChangesetViewObject>().ToList();
            // The criterion "fix" matches comments starting with "Fix", so the expected rows need
            // a case-insensitive name match; the order checks newest first.
            Assert.Equal(new[] { "Fix the build", "Fix the tests", "Fix the parser" }, rows.Select(r => r.Comment));
            Assert.All(rows, r => Assert.Equal("Core", r.Component));
            // The creator is shown as the full name registered for the logged-in user, not as an
            // item id.
            Assert.All(rows, r => Assert.Equal("Bob Example", r.Creator));
            // A nonzero date means the row carries a real change timestamp.
            Assert.All(rows, r => Assert.NotEqual(0, r.LastChangeDate));
        }

        [Fact]
        public void AFileSearchFindsTheFilesWhoseNamesMatch()
        {
            ScmClient client = ScmClient.DefaultInstance;
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string core = scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", bob);
            string workspace = client.CreateWorkspace(repository, "Bob's work", null, null, new List<string> { core }, null).Workspace.ItemId;
            // The second change set is created later, so versions attached to it are newer.
            string first = scm.AddChangeSet(workspace, core, "start", bob), second = scm.AddChangeSet(workspace, core, "more", bob);
            scm.AddFileVersion(workspace, core, "/src/Main.cs", "class Main {}", first);
            // This second version of Main.cs is why its short version id is expected to be 2.
            scm.AddFileVersion(workspace, core, "/src/Main.cs", "class Main { }", second);
            scm.AddFileVersion(workspace, core, "/src/util/Lexer.cs", "class Lexer {}", second);
            scm.AddFileVersion(workspace, core, "/readme.txt", "read me", first);
            // This file lives in another workspace, so the location criterion must leave it out.
            scm.AddFileVersion("_other", core, "/src/Other.cs", "elsewhere", scm.AddChangeSet("_other", core, "other", bob));

            // The lock lookup of the results asks the daemon for the workspace's flow target.
            WithDaemon("filesearch", () =>
            {
                // The upper-case "*.CS" must still match the ".cs" files, which calls for a
                // case-insensitive pattern, while readme.txt is excluded.
                FileSearchData search = new FileSearchData("Files", new ParmsFileSearchCriteria { locationItemId = workspace, name = "*.CS", contextType = "workspace", length = 10 }, repository);
                search.Compute(null);

                List<FileViewObject> rows = search.SearchEntries.Cast<FileViewObject>().ToList();
                Assert.Equal(new[] { "/src/Main.cs Main.cs 2", "/src/util/Lexer.cs Lexer.cs 1" },
                    rows.Select(r => r.Path + " " + r.FileName + " " + r.VersionDto.ShortVersionId).OrderBy(x => x));
                Assert.All(rows, r => Assert.Equal("Core", r.Component));
                // LocationName is the name of the searched workspace.
                Assert.All(rows, r => Assert.Equal("Bob's work", r.LocationName));
            });
        }

        [Fact]
        public void AFileSearchMatchingNothingShowsNoRowsAndTheSessionGoesOn()
        {
            ScmClient client = ScmClient.DefaultInstance;
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string core = scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", bob);
            string workspace = client.CreateWorkspace(repository, "Bob's work", null, null, new List<string> { core }, null).Workspace.ItemId;
            scm.AddFileVersion(workspace, core, "/src/Main.cs", "class Main {}", scm.AddChangeSet(workspace, core, "start", bob));

            WithDaemon("filesearch-none", () =>
            {
                // No file in the workspace ends in .xml, so the search should come back empty.
                FileSearchData search = new FileSearchData("Files", new ParmsFileSearchCriteria { locationItemId = workspace, name = "*.xml", contextType = "workspace", length = 10 }, repository);
                search.Compute(null);

                Assert.Empty(search.SearchEntries);
                // The GetVersionableIdentifiers request shows the empty result came from a real
                // server query rather than a skipped one.
                Assert.Contains(server.Requests, r => r.Path.EndsWith("GetVersionableIdentifiers"));
                // The workspace can still be read afterwards, which shows the empty search left
                // the session usable.
                Assert.Equal("Bob's work", client.GetWorkspace(repository, workspace, null).Workspace.Name);
            });
        }

        [Fact]
        public void LoginRecordsWhetherTheServerEnablesSubcomponents()
        {
            // The server is set to report component hierarchies as enabled before the new
            // connection logs in.
            scm.ComponentHierarchiesEnabled = true;
            ComponentHierarchyManager hierarchies = ComponentHierarchyManager.Instance;
            // A fresh connection is made so that its login reads the server information again.
            ITeamRepository second = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri.TrimEnd('/'), Name = "hierarchies", LoginDisplayName = "bob", Password = "pw", SavePassword = true, ConnectionTimeout = 30,
            });

            second.Login(null);

            // SpinUntil polls for up to 10000 ms and returns false on timeout, so the test fails
            // if the flag is never recorded for this connection's URI.
            Assert.True(SpinWait.SpinUntil(() => hierarchies.IsComponentHierarchyEnabled(second.ConnectionInfo.RepositoryURI), 10000));
            Assert.Contains(server.Requests, r => r.Path.EndsWith("IScmRichClientRestService/ServerInfo"));
        }

        [Fact]
        public void CompareWithARemoteFileFindsItsPathThere()
        {
            ScmClient client = ScmClient.DefaultInstance;
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            // The component is owned by project area "_pa1", the same owner as the stream created
            // next.
            string core = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            string stream = client.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string> { core }, null, null).Workspace.ItemId;
            // AddFileVersion returns the file's item id, which is used below both as the
            // versionable to look up and as the expected result.
            string file = scm.AddFileVersion(stream, core, "/src/util/Lexer.cs", "class Lexer {}", scm.AddChangeSet(stream, core, "start", bob));

            // The query the compare wizard's controller sends for the chosen stream (GetRemoteItemInfo).
            ScmVersionablePathList found = Rich().postGetVersionablePaths(new ParmsGetPaths
            {
                componentItemId = core, contextItemNamespace = "com.ibm.team.scm", contextItemType = "Workspace", contextItemId = stream,
                versionableItemIds = new[] { file }, versionableItemNamespaces = new[] { "com.ibm.team.filesystem" }, versionableItemTypes = new[] { "FileItem" },
            }, new NullProgressMonitor());

            ScmVersionablePath path = Assert.Single(found.Paths);
            // "/src/util/Lexer.cs" comes back split into its segments, without the leading
            // separator.
            Assert.Equal(new[] { "src", "util", "Lexer.cs" }, path.Segments);
            Assert.Equal(file, path.Versionable.ItemId);
            // A non-null state id means the path points at a specific version of the file.
            Assert.NotNull(path.Versionable.StateId);
        }

        [Fact]
        public void CompareWithASnapshotFindsTheSnapshotsOfTheStream()
        {
            ScmClient client = ScmClient.DefaultInstance;
            // Two streams are created so the stream criterion has another stream's snapshot to
            // exclude.
            string main = client.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string>(), null, null).Workspace.ItemId;
            string other = client.CreateStream(repository, "_pa1", "ProjectArea", "Other", null, new List<string>(), null, null).Workspace.ItemId;
            string release = scm.AddSnapshot(main, "Release 1");
            scm.AddSnapshot(main, "Beta 1");
            scm.AddSnapshot(other, "Release 2");

            // The search the snapshot page runs as the user types "Rel" with the stream chosen (as typed: the name kind is partial, case kept).
            ScmSnapshotList found = Rich().getSearchSnapshots(new ParmsSearchSnapshots
            {
                baselineSetName = "Rel", baselineSetNameKind = "partial", maxResultSize = 1024, workspaceItemId = main,
            }, new NullProgressMonitor());

            // "Release 2" is excluded because it belongs to Other, and "Beta 1" is excluded
            // because it does not contain "Rel", which leaves exactly one snapshot.
            ScmSnapshot snapshot = Assert.Single(found.Snapshots);
            Assert.Equal(release, snapshot.ItemId);
            Assert.Equal("Release 1", snapshot.Name);
            // The snapshot's owner is the stream it was taken of.
            Assert.Equal("Main", snapshot.Owner.Name);
        }

        [Fact]
        public void OwnerAndVisibilityNamesComeFromTheServer()
        {
            ProcessServices process = new ProcessServices();
            // Registering the process services lets the server resolve team area, project area and
            // access group names.
            process.Register(server);
            string projectId = process.AddProjectArea("Project X");
            string team = process.AddTeamArea(projectId, "Team A");

            // The owner names the workspace editor shows for a stream owned by a team area.
            ComponentOwnerWorkingCopy owner = Assert.Single(ScmClient.DefaultInstance.GetProcessAreaDetailsForComponentOwners(repository,
                new List<com.ibm.team.process.common.ProcessAreaWorkingCopy> { new com.ibm.team.process.common.ProcessAreaWorkingCopy(team, repository, "TeamArea") }, null));

            // The team area's id, name, type and project area name all come back from the server.
            Assert.Equal(team, owner.OwnerId);
            Assert.Equal("Team A", owner.OwnerName);
            Assert.Equal("TeamArea", owner.OwnerType);
            Assert.Equal("Project X", owner.OptionalProjectAreaName);

            // The access-group picker: the groups whose names start as typed ("dev" searches "dev*").
            process.AddAccessGroup("Developers");
            string testers = process.AddAccessGroup("Testers");
            process.AddAccessGroup("devops");
            // The second argument of CreateInstance allows a non-public constructor, so the
            // handler is built by reflection from its type name in the UI assembly.
            object picker = System.Activator.CreateInstance(typeof(ComponentHierarchyManager).Assembly.GetType("com.ibm.team.scm.ui.usercontrols.accessgrouppicker.AccessGroupSearchHandler"), true);
            // PerformSearch is given the typed text, the repository and null as its third
            // argument.
            var found = (System.Collections.IEnumerable)picker.GetType().GetMethod("PerformSearch").Invoke(picker, new object[] { "dev", repository, null });
            // "Developers" matches "dev", so the match ignores case. Ordinal ordering puts
            // "Developers" before "devops" because 'D' (68) sorts before 'd' (100).
            Assert.Equal(new[] { "Developers", "devops" }, found.Cast<com.ibm.team.scm.ui.usercontrols.accessgrouppicker.AccessGroupItem>().Select(g => g.Name).OrderBy(n => n, System.StringComparer.Ordinal));
            // The same group can also be fetched directly by its item id.
            Assert.Equal("Testers", Assert.Single(ScmClient.DefaultInstance.GetAccessGroups(repository, new List<string> { testers }, null, null).AccessGroups).Name);
        }

        [Fact]
        public void TheStreamPickerFindsAStreamByTheStartOfItsNameWithItsOwner()
        {
            ProcessServices process = new ProcessServices();
            process.Register(server);
            // The streams are owned by a team area, so the picker can show that owner's name next
            // to each stream.
            string team = process.AddTeamArea(process.AddProjectArea("Project X"), "Team A");
            string pickers = ScmClient.DefaultInstance.CreateStream(repository, team, "TeamArea", "Pickers", null, new List<string>(), null, null).Workspace.ItemId;
            // "Old pickers" contains "pickers" but does not start with "Pickers", so a prefix
            // search must skip it.
            ScmClient.DefaultInstance.CreateStream(repository, team, "TeamArea", "Old pickers", null, new List<string>(), null, null);

            // The picker (streams only, nothing cached yet) as the user types "Pickers".
            var found = new SearchHandler().PerformSearch("Pickers", repository, new SearchInputData(repository, true, false, new List<BasicWorkspaceDetails>(), new List<BasicWorkspaceDetails>()), new NullProgressMonitor())
                .Where(i => i != WorkspaceStreamPickerConstants.DUMMY_WORKSPACE).ToList();

            // DUMMY_WORKSPACE entries are filtered out above, so exactly one real stream should
            // remain.
            Assert.Equal(pickers, Assert.Single(found).Workspace.ItemId);
            // The shown name is the stream name followed by its owner's name in brackets.
            Assert.Equal("Pickers [Team A]", found[0].Name);
        }

        /// <summary>
        /// Fetches the proxy for the rich-client SCM REST interface of the test repository, which
        /// the compare tests call directly.
        /// </summary>
        private IScmRichClientRestService Rich()
        {
            return RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IScmRichClientRestService>();
        }
    }
}
