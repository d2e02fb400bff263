using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using Stubs;
using Xunit;

// Sandbox jobs against the stand-in daemon (and, where the login's server has the data,
// the stand-in repository server): per-file sync states as the client looks them up, workspaces and
// streams made on the server by another client, a workspace flowing to its seed stream, the Load
// wizard's validation and load (of chosen folders, by a load rule), and Unload (keeping or deleting
// the files), Add to Source Control, Ignore/Unignore, rename and Move in Repository as the next
// sync view shows them.
public partial class FilesystemTests
{
    // The sync cache of a sandbox made current, as the provider does for an open solution, read
    // after the first sync view it raises that shows what is looked for.
    static SyncCache_Common CurrentCache(string sandbox, Func<SyncCache_Common, bool> shows)
    {
        var cache = new SyncCache_Common();
        var raised = new BlockingCollection<bool>();
        SyncEventsMediator.SyncViewHandler onView = (sender, e) => { if (e.CFA == sandbox) raised.Add(true); };
        SyncEventsMediator.DefaultInstance.SyncViewEvent += onView;
        try
        {
            cache.SetCurrentCopyFileArea(sandbox, null);
            while (raised.TryTake(out bool _, 30000))
            {
                if (shows(cache)) return cache;
            }
            throw new TimeoutException("No sync view shows it");
        }
        finally
        {
            SyncEventsMediator.DefaultInstance.SyncViewEvent -= onView;
        }
    }

    // The glyph of a Solution Explorer item (SccProviderService.GetSccGlyph) is chosen from the
    // sync cache's status of its path, which the cache looks up sandbox-relative, as
    // FilesystemClient.GetRelativePath gives it on Windows ("/comp/done.txt"; under Mono a full
    // path is not taken as rooted and the alternate separator is '\', so the relative path is
    // asked for as the cache's callers may).
    [Fact]
    public void ACheckedInFileIsOutgoingAndAnEditedOneUnresolvedInTheSyncStatus()
    {
        string sandbox = NewSandbox("status");
        Load(Client(sandbox), sandbox, "_wsStatus", "_stStatus", "_cStatus");
        CheckIn(Client(sandbox), sandbox, Write(sandbox, "done.txt", "one"), "first");
        Write(sandbox, "edited.txt", "two");

        var cache = CurrentCache(sandbox, c => c.GetSyncStatus("/comp/edited.txt").Unresolved);

        Assert.True(cache.GetSyncStatus("/comp/done.txt").Outgoing);
        Assert.False(cache.GetSyncStatus("/comp/done.txt").Unresolved);
        Assert.False(cache.GetSyncStatus("/comp/edited.txt").Outgoing);
    }
}

public partial class FilesystemTests
{
    // The file of the sandbox's Pending Changes tree (its wrapper), as the Lock menu gets it.
    internal static FileItemWrapper PendingFile(string sandbox, string name)
    {
        return (FileItemWrapper)NextView(sandbox).Single(n => n.Type == PCTreeItemType.IncomingChangeResource && n.Name == name).Wrapper;
    }

    [Fact]
    public void AFileIsLockedInAStreamMadeOnTheServerByAnotherClient()
    {
        using (var server = new Server("foreign"))
        {
            string core = server.Scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", null);
            string stream = server.Scm.AddStream("Theirs", server.ProjectAreaId, core);
            WorkspaceWorkingCopy mine = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, "Mine", null, new com.ibm.team.scm.Workspace { ItemId = stream }, new List<string> { core }, null);
            string sandbox = NewSandbox("locks-foreign");
            server.Load(sandbox, mine.DTO.ItemId, core);
            Write(sandbox, "a.txt", "one");
            FileItemWrapper file = PendingFile(sandbox, "a.txt");

            Assert.True(new LockResourcesOperation(new List<FileItemWrapper> { file }).Run(null));

            var locked = Client(sandbox).getLockedResources(null).UserLocks.Single(l => l.StreamItemId == stream);
            Assert.Equal("Theirs", locked.StreamName);
            Assert.Equal(file.FileItemId, locked.ComponentLockReports.Single().VersionableLocks.Single().VersionableItemId);
        }
    }

    [Fact]
    public void AWorkspaceMadeFromAStreamStartsWithItsChangeSetsAndShowsItsLaterOnesIncoming()
    {
        using (var server = new Server("seed"))
        {
            string core = server.Scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", null);
            var main = new com.ibm.team.scm.Workspace { ItemId = server.Scm.AddStream("Main", server.ProjectAreaId, core) };
            WorkspaceWorkingCopy other = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, "Other", null, main, new List<string> { core }, null);
            string theirs = NewSandbox("seed-theirs"), sandbox = NewSandbox("seed-mine");
            server.Load(theirs, other.DTO.ItemId, core);
            var toStream = new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace {
                sourceWorkspace = new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = other.DTO.ItemId },
                targetWorkspace = new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = main.ItemId } } } };
            CheckIn(Client(theirs), theirs, Write(theirs, "first.txt", "1"), "first");
            FilesystemClient.DefaultInstance.Deliver(theirs, toStream, null);

            WorkspaceWorkingCopy mine = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, "Mine", null, main, new List<string> { core }, null);
            server.Load(sandbox, mine.DTO.ItemId, core);
            Assert.Equal("1", File.ReadAllText(Path.Combine(sandbox, "comp", "first.txt")));
            CheckIn(Client(theirs), theirs, Write(theirs, "second.txt", "2"), "second");
            FilesystemClient.DefaultInstance.Deliver(theirs, toStream, null);

            using (var view = new PendingChanges(sandbox))
            {
                FilesystemClient.DefaultInstance.RefreshResources(sandbox, new[] { Path.Combine(sandbox, "comp") }, null);
                PCTreeItem workspace = (PCTreeItem)view.Tree(nodes => nodes.Any(n => n.Type == PCTreeItemType.Incoming && n.Handle is ChangeSetSyncDTO)).Single();

                Assert.Equal("Main", ((WorkspaceSyncDTO)workspace.Handle).TargetIncomingWorkspaceName);
                Assert.Equal(new[] { "second" }, Nodes(workspace).Where(n => n.Type == PCTreeItemType.Incoming && n.Handle is ChangeSetSyncDTO)
                    .Select(n => ((ChangeSetSyncDTO)n.Handle).ChangeSetComment).ToArray());
            }
        }
    }
}

public partial class FilesystemTests
{
    static ComponentSyncDTO SyncedComponent(string sandbox, string workspace, string component)
    {
        return Client(sandbox).getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == workspace).Components.Single(c => c.ComponentItemId == component);
    }

    static LocalChangeSyncDTO[] LocalChangesOf(ComponentSyncDTO component)
    {
        return (component.Unresolved ?? new UnresolvedFolderSyncDTO[0]).SelectMany(f => f.LocalChanges ?? new LocalChangeSyncDTO[0]).ToArray();
    }

    // Unload keeping the files, then (loaded again) deleting them.
    [Fact]
    public void UnloadTakesTheWorkspaceOutOfTheSandboxKeepingOrDeletingItsFiles()
    {
        using (var server = new Server("unload"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("unload");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first");
            var wrapper = (com.ibm.team.scm.common.wrappers.WorkspaceWrapper)NextView(sandbox)[0].Wrapper;

            Assert.True(new UnloadComponentsOperation(sandbox, wrapper, null, false).Run(null));

            Assert.DoesNotContain(Client(sandbox).getSyncView(null).Workspaces, w => w.WorkspaceItemId == workspace.DTO.ItemId);
            Assert.True(File.Exists(Path.Combine(sandbox, "comp", "a.txt")));

            server.Load(sandbox, workspace.DTO.ItemId, core);
            Assert.True(new UnloadComponentsOperation(sandbox, wrapper, null, true).Run(null));

            Assert.DoesNotContain(Client(sandbox).getSyncView(null).Workspaces, w => w.WorkspaceItemId == workspace.DTO.ItemId);
            Assert.False(File.Exists(Path.Combine(sandbox, "comp", "a.txt")));
        }
    }

    [Fact]
    public void AFolderAddedToSourceControlShowsItsFilesAsNewInItsComponent()
    {
        string sandbox = NewSandbox("share");
        Load(Client(sandbox), sandbox, "_wsShare", "_stShare", "_cShare");
        Directory.CreateDirectory(Path.Combine(sandbox, "proj"));
        File.WriteAllText(Path.Combine(sandbox, "proj", "a.cs"), "class A {}");

        FilesystemClient.DefaultInstance.ShareToComponent(sandbox, Repository, new com.ibm.team.scm.Workspace { ItemId = "_wsShare" },
            new com.ibm.team.scm.Component { ItemId = "_cProj" }, false, new[] { Path.Combine(sandbox, "proj") }, null, null);

        LocalChangeSyncDTO added = Assert.Single(LocalChangesOf(SyncedComponent(sandbox, "_wsShare", "_cProj")));
        Assert.Equal("/proj/a.cs", added.Path);
        Assert.True(added.AdditionType);
        Assert.True(FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, Path.Combine(sandbox, "proj", "a.cs"), null).Shared);
    }

    [Fact]
    public void AnIgnoredFileLeavesTheLocalChangesUntilItIsUnignored()
    {
        string sandbox = NewSandbox("ignore");
        Load(Client(sandbox), sandbox, "_wsIgnore", "_stIgnore", "_cIgnore");
        Write(sandbox, "a.cs", "code");
        Write(sandbox, "build.log", "noise");
        var rule = new ParmsJazzIgnoreRule { sandboxRoot = sandbox, directoryPath = "/comp", pattern = "*.log", scope = "directory-recursive" };

        FilesystemClient.DefaultInstance.AddIgnorePatterns(sandbox, Repo, "_wsIgnore", new[] { rule }, null);

        Assert.Equal(new[] { "/comp/a.cs" }, LocalChangesOf(SyncedComponent(sandbox, "_wsIgnore", "_cIgnore")).Select(c => c.Path).ToArray());
        var ignored = Client(sandbox).getIgnoredResources(new ParmsGetIgnoredResourcesPaths { sandboxRoot = sandbox, roots = new[] { "/comp" }, depth = -1 }, null);
        Assert.Equal(new[] { "comp", "build.log" }, Assert.Single(ignored.IgnoredFiles).Segments);

        FilesystemClient.DefaultInstance.RemoveIgnorePatterns(sandbox, Repo, "_wsIgnore", new[] { rule }, null);

        Assert.Equal(new[] { "/comp/a.cs", "/comp/build.log" }, LocalChangesOf(SyncedComponent(sandbox, "_wsIgnore", "_cIgnore")).Select(c => c.Path).OrderBy(p => p).ToArray());
    }

    // The one change of the component's outgoing change set that isn't in its stream.
    static ChangeSyncDTO OutgoingChange(ComponentSyncDTO component)
    {
        return Assert.Single(Assert.Single(component.OutgoingChangeSetsAfterBasis).Changes.SelectMany(f => f.Changes));
    }

    // A rename made in Visual Studio (the file renamed on disk, then joined as one change, as
    // SccProviderService's RenameResource does) shows as one move of the file from its old path and
    // checks in as one; a top-level folder renamed in the Sandbox Explorer (and again, from its new
    // name) re-roots its share.
    [Fact]
    public void ARenamedFileShowsAndChecksInAsOneMoveAndARenamedTopLevelFolderMovesItsShare()
    {
        string sandbox = NewSandbox("renames");
        Load(Client(sandbox), sandbox, "_wsRenames", "_stRenames", "_cRenames");
        string old = Write(sandbox, "old.cs", "code");
        CheckIn(Client(sandbox), sandbox, old, "add");
        FilesystemClient.DefaultInstance.Deliver(sandbox, new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws("_wsRenames"), targetWorkspace = Ws("_stRenames") } } }, null);
        string id = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, old, null).ItemId;
        File.Move(old, Path.Combine(sandbox, "comp", "new.cs"));

        FilesystemClient.DefaultInstance.CombineDeleteAdd(sandbox, old, Path.Combine(sandbox, "comp", "new.cs"), null);

        LocalChangeSyncDTO local = Assert.Single(LocalChangesOf(SyncedComponent(sandbox, "_wsRenames", "_cRenames")));
        Assert.True(local.MoveType);
        Assert.Equal(new[] { "/comp/new.cs", "/comp/old.cs", id }, new[] { local.Path, local.OriginalPath, local.TargetVersionableItemId });

        CheckIn(Client(sandbox), sandbox, Path.Combine(sandbox, "comp", "new.cs"), "rename");

        ComponentSyncDTO component = SyncedComponent(sandbox, "_wsRenames", "_cRenames");
        Assert.Empty(LocalChangesOf(component));
        ChangeSyncDTO moved = OutgoingChange(component);
        Assert.True(moved.MoveType);
        Assert.Equal(new[] { "/comp/old.cs", "/comp/new.cs" }, new[] { moved.PathHint, moved.NewPathHint });

        string top = Path.Combine(sandbox, "comp");
        Assert.True(FilesystemClient.DefaultInstance.IsTopLevelFolder(sandbox, top, out bool _, null));
        var props = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, top, false, null);
        Assert.False(FilesystemClient.DefaultInstance.RenameInRepository(sandbox, props, "renamed", "comp", null).Cancelled);

        Assert.True(File.Exists(Path.Combine(sandbox, "renamed", "new.cs")));
        Assert.Equal("/renamed/new.cs", OutgoingChange(SyncedComponent(sandbox, "_wsRenames", "_cRenames")).NewPathHint);

        // Renamed again, from the name it has now.
        props = FilesystemClient.DefaultInstance.GetResourceProperties(sandbox, Path.Combine(sandbox, "renamed"), false, null);
        Assert.False(FilesystemClient.DefaultInstance.RenameInRepository(sandbox, props, "final", "renamed", null).Cancelled);
        Assert.True(File.Exists(Path.Combine(sandbox, "final", "new.cs")));
    }

    [Fact]
    public void AFolderMovedInTheRepositoryIsCheckedInAsOneMoveUnderItsNewParent()
    {
        string sandbox = NewSandbox("move-repo");
        Load(Client(sandbox), sandbox, "_wsMoveRepo", "_stMoveRepo", "_cMoveRepo");
        Directory.CreateDirectory(Path.Combine(sandbox, "comp", "src"));
        Directory.CreateDirectory(Path.Combine(sandbox, "comp", "lib"));
        File.WriteAllText(Path.Combine(sandbox, "comp", "src", "a.cs"), "a");
        File.WriteAllText(Path.Combine(sandbox, "comp", "lib", "b.cs"), "b");
        CheckIn(Client(sandbox), sandbox, Path.Combine(sandbox, "comp"), "add");

        Assert.True(MoveInRepositoryUtility.Move(sandbox, Path.Combine(sandbox, "comp", "src"), Path.Combine(sandbox, "comp", "lib"), null));

        Assert.Equal("a", File.ReadAllText(Path.Combine(sandbox, "comp", "lib", "src", "a.cs")));
        ComponentSyncDTO component = SyncedComponent(sandbox, "_wsMoveRepo", "_cMoveRepo");
        Assert.Empty(LocalChangesOf(component));
        ChangeSetSyncDTO moved = component.OutgoingChangeSetsAfterBasis.Single(cs => cs.ChangeSetComment != "add");
        ChangeSyncDTO change = Assert.Single(moved.Changes.SelectMany(f => f.Changes));
        Assert.True(change.MoveType);
        Assert.Equal(new[] { "/comp/src/a.cs", "/comp/lib/src/a.cs" }, new[] { change.PathHint, change.NewPathHint });
    }
}

public partial class FilesystemTests
{
    static void AssertValid(com.ibm.team.filesystem.rest.client.load.LoadEvaluationDTO evaluation)
    {
        Assert.Empty(evaluation.InvalidLoadRequests);
        Assert.Empty(evaluation.OverlappingLoadRequests);
        Assert.Empty(evaluation.Collisions);
    }

    // A workspace whose component has, on the server, the folders src (a.txt) and doc (b.txt):
    // the src folder's item id, as the Load wizard's folder tree lists it.
    static string SrcAndDoc(Server server, out WorkspaceWorkingCopy workspace, out string core)
    {
        workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out core);
        server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/src/a.txt", "from the server", null);
        server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/doc/b.txt", "docs", null);
        return ScmClient.DefaultInstance.GetBatchChildEntriesForRoot(server.Repository, workspace.DTO.ItemId, null).Single().Report.Entries.Single(e => e.Key == "src").Value.ItemId;
    }

    // LoadWizardData (its pages are WPF, which Mono can't load) validates on Finish through
    // the validator's call (LoadValidator_VS: by folders, or by load rule) and then loads with
    // its FoldersToLoad (null for the whole workspace) and SandboxSubfolder: those calls are made.
    [Fact]
    public void TheLoadWizardValidatesAndLoadsAWholeWorkspaceAndChosenFolders()
    {
        using (var server = new Server("load-wizard"))
        {
            string src = SrcAndDoc(server, out WorkspaceWorkingCopy workspace, out string core);
            string whole = NewSandbox("load-whole"), chosen = NewSandbox("load-chosen");

            AssertValid(FilesystemClient.DefaultInstance.ValidateLoadWorkspace(whole, server.Repository, workspace.DTO.ItemId, null, null, null));
            AssertValid(FilesystemClient.DefaultInstance.ValidateLoadFromLoadRule(whole, server.Repository, workspace.DTO.ItemId, Path.Combine(whole, "rules.xml"), null));
            Assert.NotNull(FilesystemClient.DefaultInstance.LoadWorkspace(whole, server.Repository, workspace.DTO.ItemId, null, true, false, null, null));

            Assert.Equal("from the server", File.ReadAllText(Path.Combine(whole, "Core", "src", "a.txt")));
            Assert.Equal(core, Client(whole).getSyncView(null).Workspaces.Single(w => w.WorkspaceItemId == workspace.DTO.ItemId).Components.Single().ComponentItemId);

            var folders = new[] { new FilesystemClient.FoldersInComponent(core, new[] { src }) };
            AssertValid(FilesystemClient.DefaultInstance.ValidateLoadWorkspace(chosen, server.Repository, workspace.DTO.ItemId, folders, "comp", null));
            Assert.NotNull(FilesystemClient.DefaultInstance.LoadWorkspace(chosen, server.Repository, workspace.DTO.ItemId, folders, true, false, "comp", null));

            Assert.Equal("from the server", File.ReadAllText(Path.Combine(chosen, "comp", "src", "a.txt")));
            Assert.False(Directory.Exists(Path.Combine(chosen, "comp", "doc")));

            // Pending Changes' reload out of sync: what is out of sync (LoadValidator's first
            // step), then the load of its shares.
            File.WriteAllText(Path.Combine(whole, "Core", "src", "a.txt"), "changed");
            CheckIn(Client(whole), whole, Path.Combine(whole, "Core", "src", "a.txt"), "changed");
            var outOfSync = Assert.Single(FilesystemClient.DefaultInstance.GetOutOfSyncItems(server.Http.RepositoryUri, workspace.DTO.ItemId, new[] { core }, false, null).OutOfSyncShares);
            Assert.Equal(chosen, outOfSync.SandboxPath);
            FilesystemClient.DefaultInstance.LoadWorkspace(chosen, server.Repository, workspace.DTO.ItemId,
                new[] { new FilesystemClient.FoldersInComponent(outOfSync.ComponentItemId, outOfSync.RootVersionableItemId, outOfSync.Path.Segments.Single()) }, true, false, null, null);
            Assert.Equal("changed", File.ReadAllText(Path.Combine(chosen, "comp", "src", "a.txt")));
        }
    }

    // Generate Load Rules (CreateLoadRuleCommandHandler.CreateLoadRules: the sandbox's rule written
    // to its file) of a sandbox loading one folder, then the Load wizard by that local rule file
    // (LoadValidator's HandleLoadRule, LoadWizardData's load by rule) into another sandbox.
    [Fact]
    public void ALoadByAGeneratedRuleLoadsOnlyTheFoldersItNames()
    {
        using (var server = new Server("load-rule"))
        {
            string src = SrcAndDoc(server, out WorkspaceWorkingCopy workspace, out string core);
            string first = NewSandbox("load-rule-first"), second = NewSandbox("load-rule-second");
            FilesystemClient.DefaultInstance.LoadWorkspace(first, server.Repository, workspace.DTO.ItemId, new[] { new FilesystemClient.FoldersInComponent(core, new[] { src }) }, true, false, "comp", null);
            string rule = Path.Combine(Root, "load-rule.loadrule");
            File.WriteAllText(rule, FilesystemClient.DefaultInstance.CreateLoadRule(first, null, null, null).LoadRules.Single().Rule);

            AssertValid(FilesystemClient.DefaultInstance.ValidateLoadFromLoadRule(second, server.Repository, workspace.DTO.ItemId, rule, null));
            FilesystemClient.DefaultInstance.LoadWorkspace(second, server.Repository, workspace.DTO.ItemId, false, rule, null, null, null, null, false,
                new com.ibm.team.foundation.core.operationrunner.NullProgressMonitor());

            Assert.Equal("from the server", File.ReadAllText(Path.Combine(second, "comp", "src", "a.txt")));
            Assert.False(Directory.Exists(Path.Combine(second, "comp", "doc")));
        }
    }
}
