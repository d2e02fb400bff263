/*
 * Runs history and change set lookups against a test server and SCM store. Each test registers a
 * component, creates a stream on it, adds change sets and file versions, then reads them back
 * through the client classes the views use. History turns a file or folder into a
 * ChangeSetsFromFile input, computes its entries and returns their comments newest first. The last
 * test opens a second user's change set from history, then finds it again from a linked work item,
 * checking its changes, author, work items and change log.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rich.rest.dto;
using com.ibm.team.repository.client;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.historyview;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.ui.menu.ChangeLog;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.scm.workitem.searchdata;
using com.ibm.team.workitem.common.wrapper;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Show History of a file and of a folder of a stream (the history input ChangeSetsFromFile)
    /// from the change sets the server keeps, a change set's intermediate states of a file
    /// (ChangeSetHistoryProvider), and another user's change set read through the daemon, from
    /// history and in the change explorer.
    /// </summary>
    public partial class WorkItemScmClientTests
    {
        /// <summary>
        /// The item is wrapped as a file of the component with no parent and no value, so its
        /// entries depend only on the component, the item id and the type. allInRepository widens
        /// the search from the stream to the whole repository.
        /// </summary>
        private string[] History(ComponentWrapper component, string itemId, string name, int type, bool allInRepository = false)
        {
            ChangeSetsFromFile input = new ChangeSetsFromFile(new FileItemWrapper(component, itemId, name, null, (Value)null), type) { ShowAllInRepository = allInRepository };
            // ComputeHistoryEntries is given null, and HistoryEntries is read only after it
            // returns.
            input.ComputeHistoryEntries(null);
            return input.HistoryEntries.Select(h => h.Comment).ToArray();
        }

        [Fact]
        public void ShowHistoryListsTheChangeSetsOfAFileAndThoseUnderAFolder()
        {
            ScmClient client = ScmClient.DefaultInstance;
            // Ten entries is more than the change sets added, so no entry is cut off.
            client.HistoryOptions = new HistoryOptions { EntriesToShow = 10 };
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string core = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            WorkspaceDTO stream = client.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string> { core }, null, null);
            string main = stream.Workspace.ItemId;
            // The change sets are added in the order start, docs, fix, more; history lists them in
            // the reverse order.
            string start = scm.AddChangeSet(main, core, "start", bob), docs = scm.AddChangeSet(main, core, "docs", bob);
            string fix = scm.AddChangeSet(main, core, "fix", bob), more = scm.AddChangeSet(main, core, "more", bob);
            string file = scm.AddFileVersion(main, core, "/src/a.cs", "one", start);
            scm.AddFileVersion(main, core, "/readme.txt", "read me", start);
            scm.AddFileVersion(main, core, "/readme.txt", "read me again", docs);
            scm.AddFileVersion(main, core, "/src/a.cs", "two", fix);
            scm.AddFileVersion(main, core, "/src/b.cs", "b", more);
            // A change to the same file in the workspace _ws2 appears only when the whole
            // repository is searched.
            scm.AddFileVersion("_ws2", core, "/src/a.cs", "elsewhere", scm.AddChangeSet("_ws2", core, "elsewhere", bob));
            // The stream's component as the repository file browser holds it.
            ComponentWrapper component = new ComponentWrapper(new WorkspaceWrapper(server.RepositoryUri, main, "Main", (Workspace)null, stream, true), core, "Core", null);
            // The folder's item id is looked up by its path in the stream so that its history can
            // be requested.
            string src = client.GetVersionableForPath(repository, "Workspace", main, core, "/src", false, null).Versionable.ItemId;

            // A file's history holds only the change sets that touch it; docs and more change
            // other files.
            Assert.Equal(new[] { "fix", "start" }, History(component, file, "a.cs", ChangeSetsFromFile.FILE));
            Assert.Equal(new[] { "elsewhere", "fix", "start" }, History(component, file, "a.cs", ChangeSetsFromFile.FILE, true));
            // Folder history takes the change sets of any file below it: more adds b.cs, while fix
            // and start change a.cs. docs, which changes a file at the root, is left out.
            Assert.Equal(new[] { "more", "fix", "start" }, History(component, src, "src", ChangeSetsFromFile.FOLDER));
        }
    
        [Fact]
        public void TheIntermediateStatesOfAFileInAChangeSetListWithTheirContentKept()
        {
            ScmClient.DefaultInstance.HistoryOptions = new HistoryOptions { EntriesToShow = 10 };
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string core = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            WorkspaceDTO stream = ScmClient.DefaultInstance.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string> { core }, null, null);
            // The change set work holds two versions of the file, so it is one history entry but
            // two intermediate states.
            string main = stream.Workspace.ItemId, start = scm.AddChangeSet(main, core, "start", bob), work = scm.AddChangeSet(main, core, "work", bob);
            string file = scm.AddFileVersion(main, core, "/a.txt", "one", start);
            scm.AddFileVersion(main, core, "/a.txt", "two", work);
            scm.AddFileVersion(main, core, "/a.txt", "three", work);
            ChangeSetsFromFile input = new ChangeSetsFromFile(new FileItemWrapper(new ComponentWrapper(new WorkspaceWrapper(server.RepositoryUri, main, "Main", (Workspace)null, stream, true), core, "Core", null),
                file, "a.txt", null, (Value)null), ChangeSetsFromFile.FILE);
            input.ComputeHistoryEntries(null);
            Assert.Equal(new[] { "work", "start" }, input.HistoryEntries.Select(h => h.Comment));

            // The history view's change set history of "work": what HistoryViewListViewPage's
            // runner computes (the view items made of it hold WPF images, which Mono can't load).
            ChangeSetHistoryProvider provider = new ChangeSetHistoryProvider(input);
            // The intermediate history of work starts with the state it began from, the version
            // made by start, and then both states that work produced.
            ScmIntermediateHistory states = provider.ComputeChangesetHistory(work, null);
            ContentStatusDTO[] kept = provider.GetContentStatus(states, null);

            Assert.Equal(new[] { start, work, work }, states.History.Select(h => h.ChangeSetId));
            // The types pair with the change sets: the starting state has one type and both states
            // from work have the other.
            Assert.Equal(new[] { 0, 1, 1 }, states.History.Select(h => h.Type));
            // Each state has its own id, so the two states from work are not merged.
            Assert.Equal(3, states.History.Select(h => h.StateId).Distinct().Count());
            Assert.Equal(3, kept.Length);
            // Content status comes back for all three states and none is reported deleted, so
            // every state's content is still kept.
            Assert.DoesNotContain(kept, k => k.Status == "deleted");
        }

        [Fact]
        public void AnotherUsersChangeSetOpenedFromHistoryOrInChangeExplorerListsItsChangesAndWorkItems()
        {
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            // A second user is added so that fix is authored by someone other than the logged-in
            // contributor.
            server.AddUser("carol", "pw", "Carol Example");
            string carol = (string)server.ContributorObject("carol")["itemId"];
            string core = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            WorkspaceDTO stream = ScmClient.DefaultInstance.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string> { core }, null, null);
            string main = stream.Workspace.ItemId, start = scm.AddChangeSet(main, core, "start", bob), fix = scm.AddChangeSet(main, core, "fix", carol);
            string file = scm.AddFileVersion(main, core, "/src/a.cs", "one", start);
            scm.AddFileVersion(main, core, "/src/a.cs", "two", fix);
            // The other user's work item, linked to the change set as a work item save links it.
            string link = "{\"cmd\":\"addLink\",\"type\":\"changeSetWorkItems\",\"end\":\"source\",\"itemId\":\"" + fix + "\",\"uri\":\""
                + server.RepositoryUri + "resource/itemOid/com.ibm.team.scm.ChangeSet/" + fix + "\"}";
            // The link names the change set as the source end of a changeSetWorkItems link.
            // SaveWorkItem gets it along with the summary field, so the work item and its link are
            // saved in one call.
            WorkItemDTO crash = WorkItemClient.DefaultInstance.SaveWorkItem(projectArea, "defect", null, new[] { "summary" }, new[] { "Crash" }, null, new[] { link }, null, null).WorkItem;
            string sandbox;
            // DaemonFor is given a name for this test and returns a sandbox path through its out
            // parameter.
            DaemonFor("others-changeset", out sandbox);

            // The history view's Open of the file in the change set (its state after the change set), then the change set it read.
            FileItemWrapper fileItem = new FileItemWrapper(new ComponentWrapper(new WorkspaceWrapper(server.RepositoryUri, main, "Main", (Workspace)null, stream, true), core, "Core", null),
                file, "a.cs", null, (Value)null);
            // Opening the file at fix loads its state after that change set, so the loaded file
            // holds two rather than one.
            var open = new com.ibm.team.scm.ui.historyview.handlers.OpenRemoteFileOperation(fileItem, fix, null);
            Assert.True(open.Run(null));
            Assert.Equal("two", System.IO.File.ReadAllText(open.LoadedFileName));
            // The change set is read in the stream's context; its single change is a modification
            // of a.cs.
            ChangeSetSyncDTO opened = FilesystemClient.DefaultInstance.GetChangeSetInWorkspace(repository, main, fix, null);
            ChangeSyncDTO change = Assert.Single(opened.Changes.SelectMany(f => f.Changes));
            Assert.Equal("/src/a.cs", change.PathHint);
            Assert.True(change.ModifyType);
            // The linked work item is labelled with its id, a colon and its summary.
            Assert.Equal(crash.Id + ": Crash", Assert.Single(opened.WorkItems).Label);

            // Locate Change Sets of the work item, its row opened (ChangeSetDisplay's double click):
            // the explorer view's input, its change sets, and its Save Change Log.
            var located = new WorkItemChangeSetsData("ChangeSet", new[] { new WorkItemWrapper(server.RepositoryUri, crash.ItemId, crash.Id) }, repository);
            located.Compute(null);
            var explorer = ChangeSetExplorerUtil.GetClient(null);
            // The explorer is set up with the id of the one located change set, and returns an
            // input used by the following calls.
            string input = ChangeSetExplorerUtil.SetupForOpen(explorer, server.RepositoryUri, new[] { ((ChangeSetSyncDTO)Assert.Single(located.SearchEntries).DTO).ChangeSetItemId }, null);
            Assert.Equal("fix", ChangeSetExplorerUtil.GetInputName(explorer, input, null));
            // The raw provider reads the explorer input in workspace mode. The single change set
            // it returns is the one opened above, seen again.
            ChangeSetSyncDTO shown = Assert.Single(new RawChangeSetDataProvider(null, input, server.RepositoryUri, false, ChangeSetConfigInput.OpenMode.WORKSPACE,
                null, null, null, null, null, null, null, null, null, "workspace", null).GetChangeSets(null));
            // Each file change shows as its folder path, a space and the file name.
            Assert.Equal(new[] { "/src a.cs" }, shown.Changes.Select(f => f.Path + " " + Assert.Single(f.Changes).VersionableName));
            Assert.Equal("Carol Example", shown.AuthorContributorName);
            Assert.Equal(crash.Id + ": Crash", Assert.Single(shown.WorkItems).Label);
            var log = new ChangeLogParms { IncludeChangeSets = true, IncludeChangeSetsCreator = true, ShowChildWorkItems = true, IncludeFSChanges = true };
            // With change sets, creators, child work items and file changes all included, the log
            // lists the component, then the change set with its author, then its work item and
            // path. Each level is indented two spaces and every line ends in a newline.
            Assert.Equal("Core\n  fix (Carol Example)\n    " + crash.Id + ": Crash\n    /src/a.cs\n",
                FilesystemClient.DefaultInstance.getChangeLogString(ChangeLogUtils.SetChangeLogParms(input, log), null));
        }
    }
}
