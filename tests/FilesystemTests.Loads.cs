using System.IO;
using System.Linq;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using Xunit;

// Loads against the stand-in daemon (a whole workspace with files at a
// component's root, Load As of a folder and of a file, an out-of-sync reload of a share loaded with
// chosen folders) and the repository server's versionables by item id (the Load wizard's folder
// page, Load As from the repository browser, Change Summary's compare).
public partial class FilesystemTests
{
    // The item id of an entry of the workspace's component's root, as the Load wizard lists it.
    static string RootEntry(Server server, string workspace, string name)
    {
        return ScmClient.DefaultInstance.GetBatchChildEntriesForRoot(server.Repository, workspace, null).Single().Report.Entries.Single(e => e.Key == name).Value.ItemId;
    }

    // The Load wizard's whole load (no folders chosen: every root entry of each component is sent).
    [Fact]
    public void AWholeLoadPutsAComponentsRootFilesOnDisk()
    {
        using (var server = new Server("load-root-files"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/casks/oak.txt", "oak", null);
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/tasting.md", "notes", null);
            string sandbox = NewSandbox("load-root-files");

            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, server.Repository, workspace.DTO.ItemId, null, true, false, null, null);

            Assert.Equal("oak", File.ReadAllText(Path.Combine(sandbox, "Core", "casks", "oak.txt")));
            Assert.Equal("notes", File.ReadAllText(Path.Combine(sandbox, "Core", "tasting.md")));
        }
    }

    // The Load wizard's component roots (LoadValidator.GetComponentFoldersForWorkspace, in a
    // WPF progress dialog): each component of the workspace by its root folder, loaded under its name.
    [Fact]
    public void TheLoadWizardLoadsEachComponentByItsRootFolder()
    {
        using (var server = new Server("load-component-roots"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/casks/oak.txt", "oak", null);
            string sandbox = NewSandbox("load-component-roots");

            var roots = ScmClient.DefaultInstance.GetComponentsByWorkspace(server.Repository, workspace.DTO.ItemId, null)
                .Select(c => new FilesystemClient.FoldersInComponent(c.ItemId, c.RootFolder.ItemId, c.Name)).ToArray();
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, server.Repository, workspace.DTO.ItemId, roots, true, false, null, null);

            Assert.Equal("oak", File.ReadAllText(Path.Combine(sandbox, "Core", "casks", "oak.txt")));
        }
    }

    // Load As of a folder from the repository browser: LoadFolderAsHandler fetches the folder by
    // its id (as a file lookup), LoadFolderAsWizardData starts from its path and loads what the
    // user types instead (its FoldersToLoad; the wizard is WPF, which Mono can't load).
    [Fact]
    public void LoadAsOfAFolderPutsJustItUnderTheNameTyped()
    {
        using (var server = new Server("load-folder-as"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/docs/manual.txt", "manual", null);
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/src/bollard.cs", "class Bollard {}", null);
            string docs = RootEntry(server, workspace.DTO.ItemId, "docs"), sandbox = NewSandbox("load-folder-as");

            ScmVersionable folder = ScmClient.DefaultInstance.GetFileVersionableForId(server.Repository, "Workspace", workspace.DTO.ItemId, core, docs, false, null);
            Assert.Equal("/docs", folder.Path);
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, server.Repository, workspace.DTO.ItemId,
                new[] { new FilesystemClient.FoldersInComponent(core, docs, "folder", "harbor/handbook") }, true, false, null, null);

            Assert.Equal("manual", File.ReadAllText(Path.Combine(sandbox, "harbor", "handbook", "manual.txt")));
            Assert.Equal(new[] { "manual.txt" }, Directory.GetFileSystemEntries(Path.Combine(sandbox, "harbor", "handbook")).Select(Path.GetFileName).ToArray());
        }
    }

    // Load As of a file from the repository browser: LoadFileAsHandler fetches the file by its id,
    // and the wizard loads it alone under the name typed in place of its path, a share of its own:
    // its properties give its place in the component and its state there; edited, the sync view
    // shows the change, and its check-in puts it in that place.
    [Fact]
    public void LoadFileAsFromTheRepositoryBrowserPutsJustTheFileUnderTheNameTypedAndChecksItInFromItsPlace()
    {
        using (var server = new Server("file-share-checkin"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string post = server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/src/Post.cs", "class Post {}", null);
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/src/Pier.cs", "class Pier {}", null);
            string sandbox = NewSandbox("file-share"), other = NewSandbox("file-share-other"), file = Path.Combine(sandbox, "pieces", "Post.cs");

            Assert.Equal("/src/Post.cs", ScmClient.DefaultInstance.GetFileVersionableForId(server.Repository, "Workspace", workspace.DTO.ItemId, core, post, false, null).Path);
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, server.Repository, workspace.DTO.ItemId,
                new[] { new FilesystemClient.FoldersInComponent(core, post, "file", "pieces/Post.cs") }, true, false, null, null);
            Assert.Equal("class Post {}", File.ReadAllText(file));
            Assert.Equal(new[] { "Post.cs" }, Directory.GetFileSystemEntries(Path.Combine(sandbox, "pieces")).Select(Path.GetFileName).ToArray());
            var properties = FilesystemClient.DefaultInstance.GetResourcePropertiesFromOSPath(file, null);
            Assert.Equal(new[] { "src", "Post.cs" }, properties.RemotePath.Segments);
            Assert.NotNull(properties.StateId);
            File.WriteAllText(file, "class Post { int height; }");

            LocalChangeSyncDTO change = Assert.Single(LocalChangesOf(Client(sandbox).getSyncView(null).Workspaces.Single().Components.Single()));
            Assert.Equal(post, change.TargetVersionableItemId);
            CheckIn(Client(sandbox), sandbox, file, "taller");
            FilesystemClient.DefaultInstance.LoadWorkspace(other, server.Repository, workspace.DTO.ItemId, null, true, false, null, null);

            Assert.Equal("class Post { int height; }", File.ReadAllText(Path.Combine(other, "Core", "src", "Post.cs")));
        }
    }

    // A share loaded with the src folder only, out of sync after another sandbox checked in changes
    // to src and doc, is reloaded by a deliver from it (DeliverOperation's out-of-sync instructions).
    [Fact]
    public void AnOutOfSyncReloadKeepsAPartlyLoadedSharePartial()
    {
        using (var server = new Server("reload-partial"))
        {
            string src = SrcAndDoc(server, out WorkspaceWorkingCopy workspace, out string core);
            string whole = NewSandbox("reload-whole"), chosen = NewSandbox("reload-chosen"), url = server.Http.RepositoryUri;
            FilesystemClient.DefaultInstance.LoadWorkspace(whole, server.Repository, workspace.DTO.ItemId, null, true, false, null, null);
            FilesystemClient.DefaultInstance.LoadWorkspace(chosen, server.Repository, workspace.DTO.ItemId, new[] { new FilesystemClient.FoldersInComponent(core, new[] { src }) }, true, false, "comp", null);
            File.WriteAllText(Path.Combine(whole, "Core", "src", "a.txt"), "changed");
            File.WriteAllText(Path.Combine(whole, "Core", "doc", "b.txt"), "changed too");
            CheckIn(Client(whole), whole, Path.Combine(whole, "Core"), "both");

            FilesystemClient.DefaultInstance.Deliver(chosen, new ParmsDeliver { outOfSyncInstructions = new OutOfSyncDilemma().Instruction, deliverWorkspaces = new[] { new ParmsDeliverWorkspace {
                sourceWorkspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = workspace.DTO.ItemId } } } }, null);

            Assert.Equal("changed", File.ReadAllText(Path.Combine(chosen, "comp", "src", "a.txt")));
            Assert.False(Directory.Exists(Path.Combine(chosen, "comp", "doc")));
        }
    }

    // A workspace with files from the server and a check-in made through the daemon: a second
    // sandbox's load and an out-of-sync reload (a deliver's instructions) give all of its files.
    [Fact]
    public void LoadsAfterACheckInGiveTheServersFilesToo()
    {
        using (var server = new Server("load-after-checkin"))
        {
            SrcAndDoc(server, out WorkspaceWorkingCopy workspace, out string core);
            string first = NewSandbox("load-after-first"), second = NewSandbox("load-after-second"), third = NewSandbox("load-after-third");
            foreach (string sandbox in new[] { first, second })
                FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, server.Repository, workspace.DTO.ItemId, null, true, false, null, null);
            File.WriteAllText(Path.Combine(first, "Core", "src", "a.txt"), "changed");
            CheckIn(Client(first), first, Path.Combine(first, "Core"), "src only");

            FilesystemClient.DefaultInstance.LoadWorkspace(third, server.Repository, workspace.DTO.ItemId, null, true, false, null, null);
            FilesystemClient.DefaultInstance.Deliver(second, new ParmsDeliver { outOfSyncInstructions = new OutOfSyncDilemma().Instruction, deliverWorkspaces = new[] { new ParmsDeliverWorkspace {
                sourceWorkspace = new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = workspace.DTO.ItemId } } } }, null);

            foreach (string sandbox in new[] { second, third })
            {
                Assert.Equal("changed", File.ReadAllText(Path.Combine(sandbox, "Core", "src", "a.txt")));
                Assert.Equal("docs", File.ReadAllText(Path.Combine(sandbox, "Core", "doc", "b.txt")));
            }
        }
    }

    // The Load wizard's folder page (LoadRepositoryWorkspacePageFn2.GetFolders; WPF) expands a
    // folder by its id and lists its folders (with their ids, expanded the same way).
    [Fact]
    public void TheLoadWizardsFolderPageExpandsAFolderById()
    {
        using (var server = new Server("load-folder-page"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/src/net/knot.cs", "class Knot {}", null);
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/src/rope.txt", "rope", null);

            ScmVersionable src = ScmClient.DefaultInstance.GetFolderVersionableForId(server.Repository, "Workspace", workspace.DTO.ItemId, core,
                RootEntry(server, workspace.DTO.ItemId, "src"), false, null);
            var folders = src.Children.Where(v => v.TypeName == "com.ibm.team.scm.Folder").ToList();
            Assert.Equal(new[] { "net" }, folders.Select(v => v.Name));
            ScmVersionable net = ScmClient.DefaultInstance.GetFolderVersionableForId(server.Repository, "Workspace", workspace.DTO.ItemId, core, folders[0].ItemId, false, null);

            Assert.Equal("/src/net", net.Path);
            Assert.Equal(new[] { "knot.cs" }, net.Children.Select(v => v.Name));
        }
    }

    // Change Summary's compare of a change (OpenInCompareEditorOperation.Run, whose WPF dispatcher
    // Mono can't load): the file at each state by id, then the daemon's compare of the two states in
    // the external tool the options name (a script that keeps what it was handed).
    [Fact]
    public void ChangeSummarysCompareOpensBothStatesOfTheFileInTheExternalTool()
    {
        using (var server = new Server("summary-compare"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string ws = workspace.DTO.ItemId, bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(server.Repository).ItemId;
            string first = server.Scm.AddChangeSet(ws, core, "start", bob), second = server.Scm.AddChangeSet(ws, core, "edit", bob);
            server.Scm.AddFileVersion(ws, core, "/docs/readme.txt", "one", first);
            server.Scm.AddFileVersion(ws, core, "/docs/readme.txt", "two", second);
            ChangeSetWrapper[] input = new[] { first, second }.Select(id =>
                new ChangeSetWrapper(new ComponentWrapper(server.Http.RepositoryUri, core, "Core", ws, null), id, null, bob, null, null, null, null, null, null)).ToArray();
            ChangeSummaryItemEntry readme = global::Client.Tests.WorkItemScmClientTests.ChangeSummaryRoots(input, server.Repository)
                .Cast<ChangeSummaryParentEntry>().Single(f => f.Path == "/docs/").Children.Single();
            ChangeSummaryReviewEntry edit = readme.ReviewEntries.Single(r => r.ItemId == second);
            string[] paths = new[] { edit.BeforeStateId, edit.AfterStateId }.Select(state => ScmClient.DefaultInstance.GetFileVersionableForId(server.Repository, "Workspace", ws,
                readme.ParentComponent.ItemId, edit.VersionableHandle.ItemId, state, false, null).Path).ToArray();
            Assert.Equal(new[] { "/docs/readme.txt", "/docs/readme.txt" }, paths);
            string seen = Path.Combine(NewSandbox("summary-compare-tool"), "seen"), script = seen + ".sh";
            File.WriteAllText(script, "{ basename \"$1\"; cat \"$1\"; echo; basename \"$2\"; cat \"$2\"; } > \"$0.part\" && mv \"$0.part\" \"" + seen + "\"\n");
            OpenCompareEditor.Options = new CompareOptions { UseExternalEditor = true, SupportsCompare = true, TwoWayExecutable = "/bin/sh", TwoWayRemoteArguments = "\"" + script + "\" \"${file1Path}\" \"${file2Path}\"" };
            try
            {
                OpenCompareEditor.OpenOnRawChange(server.Http.RepositoryUri, ChangeSummaryUtil.GetCFA(null, true), edit.VersionableHandle.ItemId,
                    edit.BeforeStateId, paths[0], edit.AfterStateId, paths[1], OpenCompareEditor.Options.UseExternalEditor, null);
            }
            finally
            {
                OpenCompareEditor.Options = null;
            }

            for (int i = 0; i < 100 && !File.Exists(seen); i++) System.Threading.Thread.Sleep(100);
            Assert.Equal("readme.txt\none\nreadme.txt\ntwo", File.ReadAllText(seen));
        }
    }

    // The external compare options as the options page keeps them (the page is a Visual Studio
    // dialog page, which Mono can't load).
    class CompareOptions : IExternalCompareOptions
    {
        public string Name { get; set; } public string DisplayName { get; set; } public string TwoWayExecutable { get; set; }
        public string TwoWayLocalArguments { get; set; } public string TwoWayRemoteArguments { get; set; } public bool SupportsThreeWayCompare { get; set; }
        public string ThreeWayExecutable { get; set; } public string ThreeWayArguments { get; set; } public bool SupportsAuto { get; set; }
        public string AutoExecutable { get; set; } public string AutoArguments { get; set; } public bool UseExternalEditor { get; set; }
        public bool UseExternalAuto { get; set; } public bool SupportsCompare { get; set; } public int ExternalEditorFilterInstruction { get; set; }
        public string ExternalEditorFilter { get; set; } public int ExternalAutoFilterInstruction { get; set; } public string ExternalAutoFilter { get; set; }
        public string CompareProperties { get; set; }
        public void PreOpen() { }
        public void Save() { }
    }
}
