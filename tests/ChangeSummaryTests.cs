/*
 * Tests for the change summary of a set of change sets, mostly by running its pipeline against a
 * test server and checking the tree it builds. ChangeSummaryRoots passes one view model through
 * each step in order, and each step reads what the step before it stored there. The steps are:
 * parse the input change sets, fetch and parse the consolidated changes report, fetch and parse
 * the path reports for the change sets' workspace, then build the root nodes. Other tests build
 * report objects by hand and call ChangeSummaryItemEntry.Initialize directly. The FilesystemTests
 * case reuses the same helper for change sets delivered through the daemon.
 */
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Change Summary (com.ibm.team.filesystem.changesummary) of change sets kept by the stand-in
    /// server: the steps its content control runs (consolidated changes, their parent paths in the
    /// change sets' workspace) and the tree it shows.
    /// </summary>
    public partial class WorkItemScmClientTests
    {
        // ChangeSummaryContentControl.ShowChangeSummary and ConsolidateChanges, step by step: the
        // roots of the tree it shows for the change sets.
        internal static List<object> ChangeSummaryRoots(ChangeSetWrapper[] input, ITeamRepository repository)
        {
            // The model is the only state the steps share, so the calls below must keep this
            // order: each parms object wraps the model and reads what the step before it stored.
            ChangeSummaryViewModel model = new ChangeSummaryViewModel();
            // If parsing the input fails, the test stops here instead of going on to fetch reports
            // for an empty model.
            Assert.True(model.ParseInputChangeSets(input));
            model.ConsolidatedChangesReport = ChangeSummaryUtil.GetConsolidatedChangesReport(new ParmsGetConsolidatedChangesReport(model, repository), null);
            model.ConsolidatedChangeSetsParseResult = ChangeSummaryUtil.ParseConsolidatedChangesReport(new ParmsParseConsolidatedChangesReport(model), null);
            bool several;
            string name;
            // Returns the workspace id that the path reports are requested in; the workspace name
            // comes back through the out parameter and is passed on, while several is not used
            // here.
            string context = ChangeSummaryUtil.GetWorkspaceInfoFromChangeSets(input, out several, out name);
            // The path reports are appended to the model's list, which the parse on the next line
            // reads back.
            model.ConsolidatedChangesPathReports.AddRange(ChangeSummaryUtil.GetConsolidatedChangesPathReport(new ParmsGetConsolidatedChangesPathReport(model, repository, "Workspace", context, name), null));
            Assert.True(ChangeSummaryUtil.ParseConsolidatedChangesPathReport(new ParmsParseConsolidatedChangesPathReport(model), null));
            List<object> roots = new List<object>();
            // Fills roots in place; the bool result only tells whether building succeeded.
            Assert.True(ChangeSummaryUtil.BuildChangeSummaryDataModel(model, roots));
            // The roots come back as plain objects, and callers cast them to
            // ChangeSummaryParentEntry.
            return roots;
        }

        [Fact]
        public void ChangeSummaryOfTwoChangeSetsShowsTheirConsolidatedChanges()
        {
            // bob is the logged-in contributor's item id, used as owner and author of everything
            // added below.
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string component = scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", bob);
            string first = scm.AddChangeSet("_ws1", component, "start", bob), second = scm.AddChangeSet("_ws1", component, "docs", bob);
            // other is in the same workspace and component but is left out of the input, so its
            // file must not appear in the summary.
            string other = scm.AddChangeSet("_ws1", component, "other", bob);
            scm.AddFileVersion("_ws1", component, "/src/main.cs", "class A {}", first);
            scm.AddFileVersion("_ws1", component, "/readme.txt", "one", first);
            scm.AddFileVersion("_ws1", component, "/readme.txt", "two", second);
            scm.AddFileVersion("_ws1", component, "/src/other.cs", "not asked", other);
            // Only the first two change sets are wrapped, each with the same component and
            // workspace; the trailing arguments are left null.
            ChangeSetWrapper[] input = new[] { first, second }.Select(id =>
                new ChangeSetWrapper(new ComponentWrapper(server.RepositoryUri, component, "Core", "_ws1", null), id, null, bob, null, null, null, null, null, null)).ToArray();

            List<object> roots = ChangeSummaryRoots(input, repository);

            List<ChangeSummaryParentEntry> folders = roots.Cast<ChangeSummaryParentEntry>().ToList();
            // The roots are a flat list of folders, one entry per parent path, not a nested tree.
            Assert.Equal(new[] { "/", "/src/" }, folders.Select(f => f.Path));
            // The src subfolder is listed by name under the root folder, beside readme.txt.
            Assert.Equal(new[] { "readme.txt", "src" }, folders[0].Children.Select(c => c.Name));
            // readme.txt was changed by both change sets, so it has two review entries, and the
            // later-added change set is expected first.
            Assert.Equal(new[] { second, first }, folders[0].Children[0].ReviewEntries.Select(r => r.ItemId));
            // Exactly one child here shows that other.cs, from the change set left out of the
            // input, was not included.
            Assert.Equal("main.cs", Assert.Single(folders[1].Children).Name);
        }

        // Expand All on the tree: the view bound to a node is told it expanded.
        [Fact]
        public void ExpandingTheChangeSummaryTreeNotifiesItsView()
        {
            // A node with no data, used only to observe property notifications.
            ChangeSummaryTreeItem root = new ChangeSummaryTreeItem(null, null);
            List<string> changed = new List<string>();
            ((System.ComponentModel.INotifyPropertyChanged)root).PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            ChangeSummaryUtil.ExpandCollapseNodes(root, true);

            // Exactly one notification is expected, so the expand must raise IsExpanded once and
            // no other property.
            Assert.Equal(new[] { "IsExpanded" }, changed);
        }

        // An item whose report gives its end state but neither a single start state nor merge
        // states (none sent): its entry is still built, as not comparable.
        [Fact]
        public void AnItemWithAnEndStateButNoStartOrMergeStatesIsNotComparable()
        {
            // The item has a unique ending state but no starting state, no single line of descent
            // and no merge states, which is the case under test.
            ScmConsolidatedItemChanges2 item = new ScmConsolidatedItemChanges2 { Handle = new ScmHandle { ItemId = "_file", ItemType = "FileItem" },
                Names = new[] { "a.txt" }, ParentIds = new[] { "_root" }, HasUniqueEndingState = true, UniqueEndingState = "_s2",
                Changes = new[] { new ScmConsolidatedChangeInfo { ChangeSetId = "_cs", AfterState = new ScmConsolidatedStateInfo { StateId = "_s2" } } } };
            // The change set info is complete, comment included, so only the item's states make it
            // non-comparable.
            ScmConsolidatedChangeSetInfo changeSet = new ScmConsolidatedChangeSetInfo { ItemId = "_cs", Comment = "one", Author = new ScmHandle { ItemId = "_bob" }, LastChangeDate = "2024-01-02T03:04:05.000Z" };
            ChangeSummaryViewModel model = new ChangeSummaryViewModel();
            model.ConsolidatedChangeSetsParseResult = new ConsolidatedChangeSetsReportParser().ParseConsolidatedChangesReport(new ScmConsolidatedChangesReport { Reports = new[] {
                new ScmConsolidatedChangesComponentReport { ComponentId = "_core", ComponentName = "Core", ItemChanges = new ScmConsolidatedItemChanges[] { item }, ChangeSetInfos = new[] { changeSet } } } });
            // The entry is keyed by the same item id as the report's handle; Initialize finds its
            // data in the model by that id.
            ChangeSummaryItemEntry entry = new ChangeSummaryItemEntry("_file");

            entry.Initialize(model);

            Assert.False(entry.IsComparable);
            // The estimated final state comes from UniqueEndingState even though no start state
            // exists.
            Assert.Equal("_s2", entry.EstimatedFinalState);
            Assert.Equal("a.txt", entry.Name);
        }

        // A single-line-of-descent item whose only change set info comes without a comment (so it
        // is skipped and the item's changes stay unsorted): its entry is still built.
        [Fact]
        public void AnItemWhoseChangesAreNotSortedIsStillBuilt()
        {
            // Unlike the test above, this item has a single line of descent with both start and
            // end states.
            ScmConsolidatedItemChanges item = new ScmConsolidatedItemChanges { Handle = new ScmHandle { ItemId = "_file", ItemType = "FileItem" },
                Names = new[] { "a.txt" }, ParentIds = new[] { "_root" }, SingleLineOfDescent = true, UniqueStartingState = "_s1", UniqueEndingState = "_s2",
                Changes = new[] { new ScmConsolidatedChangeInfo { ChangeSetId = "_cs", AfterState = new ScmConsolidatedStateInfo { StateId = "_s2" } } } };
            ChangeSummaryViewModel model = new ChangeSummaryViewModel();
            // The change set info has no Comment, which is the input that is expected to be
            // skipped.
            model.ConsolidatedChangeSetsParseResult = new ConsolidatedChangeSetsReportParser().ParseConsolidatedChangesReport(new ScmConsolidatedChangesReport { Reports = new[] {
                new ScmConsolidatedChangesComponentReport { ComponentId = "_core", ComponentName = "Core", ItemChanges = new[] { item },
                    ChangeSetInfos = new[] { new ScmConsolidatedChangeSetInfo { ItemId = "_cs", Author = new ScmHandle { ItemId = "_bob" }, LastChangeDate = "2024-01-02T03:04:05.000Z" } } } } });
            ChangeSummaryItemEntry entry = new ChangeSummaryItemEntry("_file");

            entry.Initialize(model);

            Assert.Equal("a.txt", entry.Name);
            // With the only change set info skipped, no review entry is built, yet the name is
            // still set.
            Assert.Empty(entry.ReviewEntries);
        }
    }
}

public partial class FilesystemTests
{
    // Change Summary of two change sets checked in and delivered through the daemon, which the
    // server then holds in the workspace and in the stream: each change is listed once.
    [Fact]
    public void ChangeSummaryOfTwoDeliveredChangeSetsListsEachChangeOnce()
    {
        using (var server = new Server("summary"))
        {
            // Gives a workspace flowing to the main stream, with the id of its component.
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("summary-delivered"), url = server.Http.RepositoryUri;
            server.Load(sandbox, workspace.DTO.ItemId, core);
            string first = CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first");
            string second = CheckIn(Client(sandbox), sandbox, Write(sandbox, "b.txt", "two"), "second");
            // Delivering copies both change sets into the stream, so the server holds each of them
            // in two places.
            FilesystemClient.DefaultInstance.Deliver(sandbox, new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace {
                sourceWorkspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = workspace.DTO.ItemId },
                targetWorkspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = main.DTO.ItemId } } } }, null);
            ChangeSetWrapper[] input = new[] { first, second }.Select(id =>
                new ChangeSetWrapper(new ComponentWrapper(url, core, "Core", workspace.DTO.ItemId, null), id, null, null, null, null, null, null, null, null)).ToArray();

            // Exactly one root folder is expected, since both files sit at the component root.
            ChangeSummaryParentEntry folder = Assert.Single(global::Client.Tests.WorkItemScmClientTests.ChangeSummaryRoots(input, server.Repository).Cast<ChangeSummaryParentEntry>());

            Assert.Equal(new[] { "a.txt", "b.txt" }, folder.Children.Select(c => c.Name));
            // One review entry per file shows that the copy in the workspace and the copy in the
            // stream were not counted twice.
            Assert.Equal(new[] { first }, folder.Children[0].ReviewEntries.Select(r => r.ItemId));
            Assert.Equal(new[] { second }, folder.Children[1].ReviewEntries.Select(r => r.ItemId));
        }
    }
}
