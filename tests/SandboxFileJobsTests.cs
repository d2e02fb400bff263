using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.historyview.handlers;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using Stubs;
using Xunit;

// The sandbox, load and file jobs of the stand-in daemon, each through the client code its menu or
// page runs: Annotate's lookup of the local file (AnnotationUtils -> FindShareables), the file
// properties page (PropertiesGetSetter's changes -> the ResourceProperties write, then the read),
// the history view's Load and Delete Content (LoadFileOperation, DeleteContentOperation ->
// LoadFiles, DeleteContent), Change Access (AccessPermissionHandler -> SetVersionablePermissions,
// read back from the repository server, and the properties window's Read Access naming the team
// area), Generate Load Rules (CreateLoadRuleCommandHandler -> SandboxLoadRules), and the requests
// the client sends on its own: the check-in and transfer options, the Pending Changes filters and
// Repair.
public partial class FilesystemTests
{
    // The sync cache's current sandbox (the open solution's) for the time of a test.
    sealed class CurrentSandbox : IDisposable
    {
        public CurrentSandbox(string sandbox)
        {
            SyncCache.Instance.SetCurrentCopyFileArea(sandbox, null);
        }

        public void Dispose()
        {
            SyncCache.Instance.UnsetCurrentCopyFileArea(null);
        }
    }

    // The file wrapper the source-control provider makes of a file's properties
    // (JazzSccProvider.CreateFileItemWrapperObject).
    static FileItemWrapper Wrapper(ResourcePropertiesDTO file, string repositoryUrl, string stateId)
    {
        var workspace = new WorkspaceWrapper(repositoryUrl, file.Share.ContextItemId, file.Share.ContextName, null, null, false);
        return new FileItemWrapper(new ComponentWrapper(workspace, file.Share.ComponentItemId, file.Share.ComponentName, null), file.ItemId, Path.GetFileName(file.FullPath), stateId, null);
    }

    [Fact]
    public void AnnotateFindsTheLocalFileOfTheVersionableInTheSandbox()
    {
        string sandbox = NewSandbox("find-share");
        var client = Client(sandbox);
        Load(client, sandbox, "_wsFindShare", "_stFindShare", "_cFindShare");
        string file = Write(sandbox, "a.txt", "one");
        CheckIn(client, sandbox, file, "first");
        FileItemWrapper wrapper = Wrapper(FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, file, null), Repo, null);

        using (new CurrentSandbox(sandbox))
        {
            Assert.Equal(file, AnnotationUtils.GetFilePath(Repository, wrapper, false, new NullProgressMonitor()));
        }
    }

    // Of several versionables asked for at once, one the sandbox doesn't hold keeps its place
    // empty, and the next one's path is named with its own item id.
    [Fact]
    public void TheLocalFilesOfSeveralVersionablesAreFoundEachInItsPlace()
    {
        string sandbox = NewSandbox("find-shares");
        var client = Client(sandbox);
        Load(client, sandbox, "_wsFindShares", "_stFindShares", "_cFindShares");
        string file = Write(sandbox, "a.txt", "one");
        CheckIn(client, sandbox, file, "first");
        string itemId = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, file, null).ItemId;

        FilesystemClient.VersionableFullPath[] found = FilesystemClient.DefaultInstance.FindShareablesInSandbox(sandbox, new[] {
            new FilesystemClient.VersionableSearchTuple(Repo, "_wsFindShares", "_cFindShares", "_notLoaded", "file"),
            new FilesystemClient.VersionableSearchTuple(Repo, "_wsFindShares", "_cFindShares", itemId, "file") }, null);

        Assert.Equal(2, found.Length);
        Assert.Null(found[0]);
        Assert.Equal(itemId, found[1].VersionableId);
        Assert.Equal(file, found[1].FullPath);
    }

    // A change of the file properties page as PropertiesGetSetter sends it (it runs the client's
    // call under the client UI's status viewer, whose interface names WPF types Mono lacks).
    static ResourcePropertyChangeResultDTO SetProperties(ResourcePropertyData file, ParmsResourcePropertyChange change)
    {
        return FilesystemClient.DefaultInstance.SetResourceProperties(file.SandboxPath, file.LocalFullPath, change, new InvalidMimeTypeDilemma(), null);
    }

    [Fact]
    public void FilePropertiesSetOnThePropertiesPageReadBack()
    {
        string sandbox = NewSandbox("properties");
        Load(Client(sandbox), sandbox, "_wsProperties", "_stProperties", "_cProperties");
        string file = Write(sandbox, "a.txt", "one\n");
        ResourcePropertyData data = ResourcePropertyData.GetResourceProperties(file, sandbox, false, null);

        Assert.Empty(SetProperties(data, new ParmsResourcePropertyChange { lineDelimiter = "LF" }).MimeTypeFailures);
        SetProperties(data, new ParmsResourcePropertyChange { mimeType = "text/x-notes" });
        SetProperties(data, new ParmsResourcePropertyChange { propertyChanges = new[] { new ParmsProperty { propertyName = "file.encoding", propertyValue = "UTF-8" } } });
        SetProperties(data, new ParmsResourcePropertyChange { replacementProperties = new[] { new ParmsProperty { propertyName = "reviewed", propertyValue = "yes" } } });
        // A content type that is no type/subtype is refused while the handler says cancel.
        Assert.Equal("plain", SetProperties(data, new ParmsResourcePropertyChange { mimeType = "plain" }).MimeTypeFailures.Single().MimeType);

        ResourcePropertyData read = ResourcePropertyData.GetResourceProperties(file, sandbox, false, null);
        Assert.Equal("LF", read.FileProperties.DelimType);
        Assert.Equal("text/x-notes", read.FileProperties.MimeType);
        Assert.Equal("UTF-8", read.FileProperties.Encoding);
        Assert.Equal("reviewed=yes", string.Join(",", read.UserProperties.Select(p => p.Key + "=" + p.Value)));
    }

    // A repository server with its SCM services, a user logged in there, and the daemons given
    // that login (the sandbox's and the one the client takes when it names no sandbox).
    sealed class LoggedIn : IDisposable
    {
        public readonly RepositoryServer Http = new RepositoryServer();
        public readonly ScmServices Scm;
        public readonly ITeamRepository Repository;

        public LoggedIn(string name, params string[] sandboxes)
        {
            Http.AddUser("dave", "pw");
            Scm = new ScmServices(Http);
            Repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
                { RepositoryURI = Http.RepositoryUri, Name = name, LoginDisplayName = "dave", Password = "pw", ConnectionTimeout = 30 });
            Repository.Login(null);
            var login = new ParmsLogin { repositoryUrl = Http.RepositoryUri, userId = "dave", password = "pw" };
            foreach (string sandbox in sandboxes) Client(sandbox).postLogin(login, null);
            FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient((IProgressMonitor)null).postLogin(login, null);
        }

        public void Dispose()
        {
            Http.Dispose();
        }
    }

    // The history view loads into the sandbox it names (another one loads the workspace too, from
    // before the file was added); Delete Content is refused while another file holds the content,
    // naming it, and the handler's forced retry deletes it.
    [Fact]
    public void TheHistoryViewLoadsAFileVersionIntoTheSandboxItNamesUntilItsContentIsDeleted()
    {
        string sandbox = NewSandbox("load-file"), other = NewSandbox("load-file-other");
        using (var server = new LoggedIn("load-file", sandbox, other))
        {
            foreach (string loading in new[] { other, sandbox })
                FilesystemClient.DefaultInstance.LoadWorkspace(loading, server.Repository, "_wsLoadFile",
                    new[] { new FilesystemClient.FoldersInComponent("_cLoadFile", new[] { "_root_cLoadFile" }) }, false, false, "comp", null);
            var client = Client(sandbox);
            string file = Write(sandbox, "a.txt", "one");
            string first = CheckIn(client, sandbox, file, "first");
            ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, file, null);
            File.WriteAllText(file, "two");
            string second = CheckIn(client, sandbox, file, "second");
            // The repository's history of the file: the two versions, each with its change set.
            server.Scm.AddFileVersion("_wsLoadFile", "_cLoadFile", "/a.txt", "one", first, properties.ItemId);
            string firstState = ScmClient.DefaultInstance.GetVersionableForPath(server.Repository, "Workspace", "_wsLoadFile", "_cLoadFile", "/a.txt", false, null).Versionable.StateId;
            server.Scm.AddFileVersion("_wsLoadFile", "_cLoadFile", "/a.txt", "two", second, properties.ItemId);
            server.Scm.AddFileVersion("_wsLoadFile", "_cLoadFile", "/copy.txt", "one", first);
            FileItemWrapper wrapper = Wrapper(properties, server.Http.RepositoryUri, null);

            Assert.True(new LoadFileOperation(null, wrapper, new SimpleFileStateProvider(firstState)) { CopyFileArea = other }.Run(null));
            Assert.Equal("one", File.ReadAllText(Path.Combine(other, "comp", "a.txt")));
            Assert.Equal("two", File.ReadAllText(file));
            Assert.True(new LoadFileOperation(null, wrapper, new SimpleFileStateProvider(firstState)) { CopyFileArea = sandbox }.Run(null));
            Assert.Equal("one", File.ReadAllText(file));
            Assert.Equal(1, client.getSyncStatus(null).NLocal);

            var refused = Assert.Throws<com.ibm.team.repository.TeamRepositoryException>(() => new DeleteContentOperation(wrapper, firstState, false).Run(new NullProgressMonitor()));
            var claimer = (com.ibm.team.foundation.json.JSONObject)((com.ibm.team.foundation.json.JSONArray)refused.ErrorData.Get("claimerData"))[0];
            Assert.Equal("/copy.txt", claimer.Get("approximatePath"));
            Assert.True(new DeleteContentOperation(wrapper, firstState, true).Run(new NullProgressMonitor()));
            // The file's local change stops the next load; the handler's retry (after the user's OK)
            // goes past it, and finds the content deleted.
            var again = new LoadFileOperation(null, wrapper, new SimpleFileStateProvider(firstState)) { CopyFileArea = sandbox };
            Assert.False(again.Run(null));
            Assert.Equal("a.txt", again.Result.LocalChangeLocations.Single().RelativePath.Segments.Last());
            again.LocalChangeDH.localChangeDirection = "continue";
            Assert.Throws<CoreException>(() => again.Run(null));
            Assert.Equal("one", File.ReadAllText(file));
        }
    }

    [Fact]
    public void ChangeAccessGivesAFileAReadContextOfItsOwnAndTakesItAway()
    {
        using (var server = new LoggedIn("access"))
        {
            string component = server.Scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", "_dave");
            string file = server.Scm.AddFileVersion("_wsAccess", component, "/a.txt", "text", "_csAccess");
            var access = new ReadAccessHandlerArguments
            {
                repositoryURL = server.Http.RepositoryUri, componentID = component,
                versionables = new List<VersionableInfo> { new VersionableInfo { ItemID = file, Type = "File" } },
                changeAccess_ScopeVisibility = AccessPermissionData.PROJECT_AREA_SCOPE, changeAccess_ScopeItemID = "_projectArea",
            };
            // The save the access dialog's OK runs (AccessPermissionHandler.SaveAccessPermission).
            var save = typeof(AccessPermissionHandler).GetMethod("SaveAccessOperationRun", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);

            Assert.True((bool)save.Invoke(null, new object[] { access, null }));
            var report = AccessPermissionHandler.HandleAccessOperationRun(access, null).Reports.Single();
            Assert.Equal("_projectArea", report.ReadContext.ItemId);
            Assert.Equal(new[] { file }, report.Items);

            access.changeAccess_ScopeVisibility = AccessPermissionData.PUBLIC_SCOPE;
            Assert.True((bool)save.Invoke(null, new object[] { access, null }));
            Assert.Equal(component, AccessPermissionHandler.HandleAccessOperationRun(access, null).Reports.Single().ReadContext.ItemId);

            // The file as Change Summary names it (FileItem), saved alone and as a selection.
            access.versionables[0].Type = "FileItem";
            access.changeAccess_ScopeVisibility = AccessPermissionData.PROJECT_AREA_SCOPE;
            Assert.True((bool)save.Invoke(null, new object[] { access, null }));
            Assert.Equal("_projectArea", AccessPermissionHandler.HandleAccessOperationRun(access, null).Reports.Single().ReadContext.ItemId);
            access.changeAccess_ScopeVisibility = AccessPermissionData.PUBLIC_SCOPE;
            Assert.True((bool)typeof(AccessPermissionHandler).GetMethod("SaveAccessOperationRunMultipleSelection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { new List<ReadAccessHandlerArguments> { access }, null }));
            Assert.Equal(component, AccessPermissionHandler.HandleAccessOperationRun(access, null).Reports.Single().ReadContext.ItemId);
        }
    }

    [Fact]
    public void ChangeAccessOfASelectionOfTwoFilesAsksForTheReadContextOfBoth()
    {
        using (var server = new LoggedIn("access-two"))
        {
            string component = server.Scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", "_dave");
            string a = server.Scm.AddFileVersion("_wsAccessTwo", component, "/a.txt", "text", "_csAccessTwo");
            string b = server.Scm.AddFileVersion("_wsAccessTwo", component, "/b.txt", "text", "_csAccessTwo");
            var selection = new ReadAccessHandlerArguments
            {
                repositoryURL = server.Http.RepositoryUri, componentID = component,
                versionables = new List<VersionableInfo> { new VersionableInfo { ItemID = a, Type = "File" }, new VersionableInfo { ItemID = b, Type = "File" } },
            };

            var results = AccessPermissionHandler.HandleAccessOperationMultipleSelectionRun(new List<ReadAccessHandlerArguments> { selection }, null);
            Assert.Equal(new[] { a, b }.OrderBy(i => i), results.Single().Reports.SelectMany(r => r.Items).OrderBy(i => i));
        }
    }

    [Fact]
    public void ThePropertiesWindowsReadAccessNamesTheTeamAreaAFileIsGivenTo()
    {
        using (var server = new Server("read-access"))
        {
            var workspace = server.WorkspaceOnStream(out var main, out string core);
            string team = server.Process.AddTeamArea(server.ProjectAreaId, "Docs Team");
            string sandbox = NewSandbox("read-access");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            string file = Write(sandbox, "a.txt", "one");
            CheckIn(Client(sandbox), sandbox, file, "first");
            ResourcePropertyData shown = ResourcePropertyData.GetResourceProperties(file, sandbox, false, null);
            Assert.Equal(SCMUILibraryResources.COMPONENT_SCOPED, shown.ReadAccess);

            // Change Access to the team area (the access dialog's OK), then the properties window again.
            var access = new ReadAccessHandlerArguments
            {
                repositoryURL = server.Http.RepositoryUri, componentID = core, versionables = new List<VersionableInfo> { new VersionableInfo { ItemID = shown.ItemId, Type = "File" } },
                changeAccess_ScopeVisibility = AccessPermissionData.TEAM_AREA_SCOPE, changeAccess_ScopeItemID = team,
            };
            var save = typeof(AccessPermissionHandler).GetMethod("SaveAccessOperationRun", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            Assert.True((bool)save.Invoke(null, new object[] { access, null }));
            Assert.Equal(string.Format(SCMUILibraryResources.TEAM_AREA_AND_NAME, "Docs Team"), ResourcePropertyData.GetResourceProperties(file, sandbox, false, null).ReadAccess);
        }
    }

    [Fact]
    public void GeneratedLoadRulesNameTheLoadedComponentsAndTheirFolders()
    {
        string sandbox = NewSandbox("load-rules");
        Load(Client(sandbox), sandbox, "_wsRules", "_stRules", "_cRules");
        using (new CurrentSandbox(sandbox))
        {
            var data = new LoadRuleGenerationData(SyncCache.Instance.CurrentSandbox);
            for (int i = 0; i < 300 && SyncCache.Instance.GetLoadedWorkspaces().Count == 0; i++) Thread.Sleep(100);
            data.Initialize();

            // What the command's CreateLoadRules does before it writes each rule to its file (the
            // command handler itself is bound to a WPF command).
            data.UpdateLoadRuleContent(FilesystemClient.DefaultInstance.CreateLoadRule(data.SandboxPath, null, null, null).LoadRules);

            LoadRuleFile rule = data.LoadRuleFiles.Single();
            Assert.Equal("load-rules1.loadrule", rule.Filename);
            Assert.Contains("_wsRules", rule.Content);
            Assert.Contains("component _cRules comp", rule.Content);
        }
    }

    [Fact]
    public void TheAutoCheckInPolicyIsKeptAndAppliedAndTheTransferThreadsReadBack()
    {
        string sandbox = NewSandbox("auto-checkin");
        var client = Client(sandbox);
        Load(client, sandbox, "_wsAuto", "_stAuto", "_cAuto");

        FilesystemClient.DefaultInstance.SetCheckinPolicy(sandbox, true, null);
        Write(sandbox, "a.txt", "one");
        Assert.Equal(0, client.getSyncStatus(null).NLocal);
        Assert.Equal(1, client.getSyncStatus(null).NOutgoing);

        FilesystemClient.DefaultInstance.SetCheckinPolicy(sandbox, false, null);
        Write(sandbox, "b.txt", "two");
        Assert.Equal(1, client.getSyncStatus(null).NLocal);

        // What SetMaximumThreadsOnAllSandboxes (Options) does for each sandbox; the other tests'
        // daemons are left out.
        FilesystemClient.DefaultInstance.SetMaximumThreads(sandbox, 3, null);
        Assert.Equal(3, client.getContentTransfer(null).MaxThreads);
    }

    [Fact]
    public void ThePendingChangesFiltersAreKeptAndReadBack()
    {
        Client(NewSandbox("filters"));

        FilesystemClient.DefaultInstance.SetMaxChangesInChangesets(7, null);
        FilesystemClient.DefaultInstance.SetShowAllFlowTargetsFilter(true, null);
        FilesystemClient.DefaultInstance.SetEmptyBaselineFilter(true, null);

        FilesystemClient.DefaultInstance.GetSyncViewFilters(out bool hideEmptyBaselines, out int maxChanges, out bool allFlowTargets, null);
        Assert.True(hideEmptyBaselines);
        Assert.Equal(7, maxChanges);
        Assert.True(allFlowTargets);
        Assert.Equal(7, FilesystemClient.DefaultInstance.GetMaxChangesInChangesets(null));
    }

    // Options > Repair metadata (SccProviderOptionsControl -> FilesystemClient.Repair). The
    // corruption listener the sync cache registers is told of a corrupt sandbox too, but the
    // notification channel can't resolve notification classes under Mono (Assembly.GetTypes of the
    // client fails on its WPF types), so that report is not followed here.
    [Fact]
    public void RepairKeepsReadableMetadataAndMakesCorruptMetadataNew()
    {
        string sandbox = NewSandbox("repair");
        var client = Client(sandbox);
        Load(client, sandbox, "_wsRepair", "_stRepair", "_cRepair");

        Assert.True(FilesystemClient.DefaultInstance.Repair(sandbox, false, null));
        Assert.Contains(client.getSyncView(null).Workspaces, w => w.WorkspaceItemId == "_wsRepair");

        File.WriteAllText(Path.Combine(sandbox, ".jazz5", "stub-daemon-state.json"), "{ not json");
        Assert.ThrowsAny<Exception>(() => client.getSyncStatus(null));
        // What the metadata recorded is lost: the rebuild ignored errors.
        Assert.False(FilesystemClient.DefaultInstance.Repair(sandbox, false, null));
        Assert.DoesNotContain(client.getSyncView(null).Workspaces, w => w.WorkspaceItemId == "_wsRepair");
    }

    // The Sandbox Explorer's Deliver of files (DeliverFilesUtility) with no solution's sandbox
    // current: gathering the files' change sets fails, and the failure is passed on to be shown.
    [Fact]
    public void ADeliverOfFilesPassesOnAFailureToGatherTheirChangeSets()
    {
        string sandbox = NewSandbox("deliver-files");
        Load(Client(sandbox), sandbox, "_wsDeliverFiles", "_stDeliverFiles", "_cDeliverFiles");
        string[] files = { Write(sandbox, "a.txt", "one") };
        Assert.ThrowsAny<Exception>(() => DeliverFilesUtility.PreDeliverChanges(new DeliverParameters { sandbox = sandbox, versionables = files }, null));
    }
}
