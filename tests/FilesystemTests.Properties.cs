using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.ui.data;
using com.ibm.team.filesystem.rest.client.ignores;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.dtos;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.jazzproperties;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.workitem.operations;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.ui.explorer.attributes;
using Stubs;
using Xunit;

// What the client shows of a sandbox's files and change sets from the stand-in daemon's answers:
// an ignored file and the rule ignoring it (the Sandbox Explorer's overlay, UnIgnoreListWindow's
// list), a file's remote path and state (the com.ibm.team.scm.ui.jazzproperties extenders over
// ResourcePropertyData), a conflict's file in the sync cache (SccProviderService's source-control
// glyph), and change set dates (the Locate Change Sets rows from the work item hierarchy, the
// change set views' tooltips).
public partial class FilesystemTests
{
    // A path in a component as PathUtil.GetResourcePath gives it: with '/' on Windows, with the
    // alternate separator ('\') under Mono.
    static string Slashed(string path) { return path.Replace('/', Path.AltDirectorySeparatorChar); }

    // The Sandbox Explorer reads an ignored file's properties (its overlay); the Unignore window
    // (UnIgnoreListWindow.ComputeInitialPatternList, which runs under a WPF window) lists the
    // rules of its ignore reason, and its OK removes them as FilesystemUtil.UnIgnoreWithProgress does.
    [Fact]
    public void AnIgnoredFileReadsIgnoredWithItsRuleAndTheUnignoreListShowsIt()
    {
        string sandbox = NewSandbox("unignore");
        Load(Client(sandbox), sandbox, "_wsUnignore", "_stUnignore", "_cUnignore");
        string log = Write(sandbox, "build.log", "noise"), code = Write(sandbox, "a.cs", "code");
        FilesystemClient.DefaultInstance.AddIgnorePatterns(sandbox, Repo, "_wsUnignore",
            new[] { new ParmsJazzIgnoreRule { sandboxRoot = sandbox, directoryPath = "/comp", pattern = "*.log", scope = "directory-recursive" } }, null);
        FilesystemClient client = FilesystemClient.DefaultInstance;

        Assert.True(client.GetResourceProperties(sandbox, log, false, null).Ignored);
        Assert.False(client.GetResourceProperties(sandbox, code, false, null).Ignored);
        string shareDirectory;
        using (new CurrentSandbox(sandbox)) shareDirectory = SandboxUtil.GetShareRoot(log);
        var rules = client.GetResourceProperties(client.GetCopyFileArea(shareDirectory), new[] { log }, true, null)
            .Where(dto => dto.Ignored && dto.IgnoreReason != null).SelectMany(dto => dto.IgnoreReason.Rules).Cast<JazzIgnoreRuleDTO>().ToList();
        Pattern shown = new Pattern(sandbox, shareDirectory, Assert.Single(rules));
        Assert.Equal(new[] { "*.log", "directory-recursive", Slashed("/comp") }, new[] { shown.Name, shown.Scope, shown.Location });

        client.RemoveIgnorePatterns(sandbox, Repo, "_wsUnignore", rules.Select(r => new ParmsJazzIgnoreRule
            { sandboxRoot = sandbox, directoryPath = PathUtil.GetResourcePath(r.Path), scope = r.Scope, pattern = r.Pattern }).ToArray(), null);
        Assert.False(client.GetResourceProperties(sandbox, log, false, null).Ignored);
    }

    // The properties window's extenders (com.ibm.team.scm.ui.jazzproperties' FileResourceExtender,
    // as BasicResourceExtenderProvider.CreateExtender makes it past its WPF progress runner, and
    // the Solution Explorer one of com.ibm.team.scm.ui.extender) over the file's
    // ResourcePropertyData: its path in the component, its states, and the state id of the version
    // the repository holds.
    [Fact]
    public void AFilesPropertiesShowItsRemotePathAndState()
    {
        using (var server = new Server("remote-path"))
        {
            var workspace = server.WorkspaceOnStream(out var main, out string core);
            string sandbox = NewSandbox("remote-path");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            Directory.CreateDirectory(Path.Combine(sandbox, "comp", "src"));
            string file = Write(sandbox, Path.Combine("src", "a.txt"), "one");
            CheckIn(Client(sandbox), sandbox, file, "first");
            var cache = PropertyDataCacheFactory.GetPropertyDataCache(file, ResourcePropertyData.GetResourceProperties(file, sandbox, false, null), false, PROPERTIES_EDIT_MODE.IN_PLACE);
            string state = ScmClient.DefaultInstance.GetVersionableForPath(server.Repository, "Workspace", workspace.DTO.ItemId, core, "/src/a.txt", false, null).Versionable.StateId;

            foreach (AbstractResourceExtender extender in new AbstractResourceExtender[] { new FileResourceExtender(cache), new com.ibm.team.scm.ui.extender.FileResourceExtender(cache) })
            {
                Assert.Equal(Slashed("/src/a.txt"), extender.RemotePath);
                Assert.Contains(SCMUILibraryResources.STATE_REMOTE, extender.State);
                Assert.Equal(state, extender.ShowUUIDs.StateID);
            }
        }
    }

    // The properties window's user property value, edited in its modal dialog
    // (PropertyDictionaryEditor's MultiLineModalEditor) through the grid's editor service: text
    // typed and then cancelled leaves the value as it was; with OK it replaces it.
    [Fact]
    public void AUserPropertyValueTypedAndCancelledStaysAsItWas()
    {
        var editor = new MultiLineModalEditor();
        Assert.Equal("old", editor.EditValue(null, new ValueDialogService(System.Windows.Forms.DialogResult.Cancel), "old"));
        Assert.Equal("typed", editor.EditValue(null, new ValueDialogService(System.Windows.Forms.DialogResult.OK), "old"));
    }

    // The property grid's editor service: its dialog gets "typed" and closes with the given result.
    sealed class ValueDialogService : IServiceProvider, System.Windows.Forms.Design.IWindowsFormsEditorService
    {
        readonly System.Windows.Forms.DialogResult result;
        public ValueDialogService(System.Windows.Forms.DialogResult result) { this.result = result; }
        public object GetService(Type serviceType) { return serviceType == typeof(System.Windows.Forms.Design.IWindowsFormsEditorService) ? this : null; }
        public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form dialog) { ((MultiLineTextInputDialog)dialog).TextValue = "typed"; return result; }
        public void DropDownControl(System.Windows.Forms.Control control) { }
        public void CloseDropDown() { }
    }

    // The source-control glyph of a solution file (SccProviderService.GetSccGlyph) is chosen
    // from the sync cache's status of its path: a conflict in the workspace, and a local one.
    [Fact]
    public void AConflictMarksItsFileInTheSyncCache()
    {
        string sandbox = ChangedOnBothSides("conflict-glyph", true);
        Assert.True(CurrentCache(sandbox, c => c.GetSyncStatus("/comp/a.txt").Conflict).GetSyncStatus("/comp/b.txt").Conflict);

        string local = ChangedOnBothSides("local-conflict-glyph", false);
        Assert.True(CurrentCache(local, c => c.GetSyncStatus("/comp/a.txt").LocalConflict).GetSyncStatus("/comp/b.txt").LocalConflict);
    }

    static long NowMillis() { return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds; }

    // The date a change set shows as text, to the minute it names, as the local time of its last
    // change date.
    static void AssertShowsItsDate(ChangeSetSyncDTO changeSet)
    {
        DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(changeSet.LastChangeDate).ToLocalTime();
        Assert.Equal(date.AddTicks(-(date.Ticks % TimeSpan.TicksPerMinute)), DateTime.Parse(changeSet.LastChangeFormattedDate, CultureInfo.CurrentCulture));
    }

    // Locate Change Sets (LocateChangeSetControl.InsertChangeSetsForNode, a WPF control) labels
    // each change set of a work item with the date of its last change; the change set view (the
    // view's tooltips, over RawChangeSetDataProvider's change sets) shows their formatted dates, of
    // one the daemon holds and of one it reads from the login's server; the change set tooltip the
    // history view's items give (ChangeSetUtil) shows it for the Pending Changes' wrapper.
    [Fact]
    public void LocateChangeSetsAndTheTooltipsShowEachChangeSetsDate()
    {
        string sandbox = NewSandbox("dates");
        using (var server = new LoggedIn("dates", sandbox))
        {
            new WorkItemServices(server.Http);
            var workItem = WorkItemClient.DefaultInstance.SaveWorkItem(new ProjectAreaWorkingCopy(server.Repository, new ProjectAreaDTO { ItemId = "_paDates", Name = "Dates" }),
                "defect", null, new[] { "summary" }, new[] { "Dated" }, null, null, null, null).WorkItem;
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, server.Repository, "_wsDates",
                new[] { new FilesystemClient.FoldersInComponent("_cDates", new[] { "_root_cDates" }) }, false, false, "comp", null);
            long before = NowMillis();
            string changeSet = CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "dated");
            long after = NowMillis();
            Assert.True(new AddWorkItemsOperation(new List<ChangeSetData> { new ChangeSetData(server.Http.RepositoryUri, "_wsDates", changeSet, null) },
                new List<WorkItemSummary> { new WorkItemSummary { ItemId = workItem.ItemId, Id = workItem.Id } }).Run(new NullProgressMonitor()));
            string elsewhere = server.Scm.AddChangeSet("_wsDates", "_cDates", "from elsewhere", TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(server.Repository).ItemId);

            var node = (com.ibm.team.filesystem.workitems.hierarchy.WorkItemHierarchyNodeDTO)Assert.Single(
                FilesystemWorkItemClient.DefaultInstance.ChangesetsforWorkItem(server.Http.RepositoryUri, new List<string> { workItem.ItemId }, null, null).Children);
            Assert.InRange(Assert.Single(node.ChangeSets).LastChangeDate, before, after);

            string input = ChangeSetExplorerUtil.SetupForOpen(ChangeSetExplorerUtil.GetClient(null), server.Http.RepositoryUri, new[] { changeSet, elsewhere }, null);
            ChangeSetSyncDTO[] shown = new RawChangeSetDataProvider(null, input, server.Http.RepositoryUri, false, ChangeSetConfigInput.OpenMode.WORKSPACE,
                null, null, null, null, null, null, null, null, null, "workspace", null).GetChangeSets(null);
            Assert.Equal(new[] { changeSet, elsewhere }, shown.Select(c => c.ChangeSetItemId).OrderBy(id => id == elsewhere));
            Assert.Equal(node.ChangeSets[0].LastChangeDate, shown.Single(c => c.ChangeSetItemId == changeSet).LastChangeDate);
            Assert.All(shown, AssertShowsItsDate);
            var root = new PCTreeItem(string.Empty, PCTreeItemType.RootElement, null, null);
            PendingChangesTreeBuilder.BuildTree(root, FilesystemClient.DefaultInstance.GetRefreshSyncView(sandbox, null), sandbox, PendingChangesViewMode.OUTGOING);
            PCTreeItem outgoing = Nodes(root).Single(n => n.Handle is ChangeSetSyncDTO c && c.ChangeSetItemId == changeSet);
            Assert.Contains(shown.Single(c => c.ChangeSetItemId == changeSet).LastChangeFormattedDate, ChangeSetUtil.GetToolTip(outgoing.Wrapper));
        }
    }
}
