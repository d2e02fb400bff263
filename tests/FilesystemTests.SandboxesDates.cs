/*
 * Tests three separate things. A load validation names the sandbox that already holds the
 * workspace. A folder loaded under another name reports that it was renamed. The dates of change
 * sets, baselines and snapshots move forward after later changes to them. Each test makes its own
 * server and sandboxes and shares no state with the others.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.editors.baseline;
using Xunit;

// A workspace loaded in a second sandbox, a folder loaded under another name, and the
// dates of change sets, baselines and snapshots after their later changes.
public partial class FilesystemTests
{
    // The Load wizard's validation (LoadValidator, whose warning is a WPF dialog) of a load
    // into a second sandbox: the workspace, the first sandbox and its host are named.
    [Fact]
    public void LoadingAWorkspaceIntoASecondSandboxNamesTheFirst()
    {
        using (var server = new Server("second-sandbox"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            // A file in the workspace gives the first load something to write.
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/a.txt", "a", null);
            string first = NewSandbox("second-sandbox-first"), second = NewSandbox("second-sandbox-second");
            // The workspace is first loaded into the first sandbox, which the validation of the
            // second load must then report.
            FilesystemClient.DefaultInstance.LoadWorkspace(first, server.Repository, workspace.DTO.ItemId, null, true, false, null, null);

            // Validation reports a conflict without loading. Exactly one entry is expected, for
            // the one earlier load.
            var warned = Assert.Single(FilesystemClient.DefaultInstance.ValidateLoadWorkspace(second, server.Repository, workspace.DTO.ItemId, null, null, null).MultipleSandboxLoads);

            // The warning gives the workspace name, the first sandbox's path and this machine's
            // name, since both sandboxes are on the same host.
            Assert.Equal(new[] { "Mine", first, Environment.MachineName },
                new[] { warned.RemoteLoadConflictWorkspaceName, warned.RemoteLoadConflictPath, warned.RemoteLoadConflictHostName });
        }
    }

    // The Sandbox Explorer's menu (SandboxExplorerContextMenu, its top-level folder test): a folder
    // loaded with Load As under another name says so; one loaded under its own name doesn't.
    [Fact]
    public void AFolderLoadedUnderAnotherNameReadsSo()
    {
        using (var server = new Server("loaded-as"))
        {
            string src = SrcAndDoc(server, out WorkspaceWorkingCopy workspace, out string core), doc = RootEntry(server, workspace.DTO.ItemId, "doc");
            // Loads one folder under the given name into a new sandbox and returns the renamed
            // flag of the top-level folder check on it.
            Func<string, string, bool> loadedAs = (folder, name) =>
            {
                string sandbox = NewSandbox("loaded-as-" + name);
                FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, server.Repository, workspace.DTO.ItemId,
                    new[] { new FilesystemClient.FoldersInComponent(core, folder, "folder", name) }, true, false, null, null);
                using (new CurrentSandbox(sandbox))
                {
                    Assert.True(SandboxUtil.IsTopLevelFolder(new DirectoryInfo(Path.Combine(sandbox, name)), out bool renamed));
                    return renamed;
                }
            };

            // The doc folder loaded as "handbook" counts as renamed, while src loaded as "src"
            // does not.
            Assert.True(loadedAs(doc, "handbook"));
            Assert.False(loadedAs(src, "src"));
        }
    }

    // A second check-in into a change set, a baseline's new description (the baseline editor's
    // save) and a snapshot renamed and promoted: each one's date follows.
    [Fact]
    public void ChangeSetBaselineAndSnapshotDatesFollowTheirLaterChanges()
    {
        using (var server = new Server("later-dates"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("later-dates");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            string changeSet = CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "dated");
            // Reads the change set's LastChangeDate again on each call.
            Func<long> changed = () => FilesystemClient.DefaultInstance.GetChangeSetsInWorkspace(server.Repository, workspace.DTO.ItemId, new[] { changeSet }, null).Single().LastChangeDate;
            long first = changed();
            // The short pause lets the second check-in's date come out strictly later than the
            // first.
            Thread.Sleep(20);
            // The check-in without a comment goes into the same change set, as the equal id shows.
            // That is why its date must advance.
            Assert.Equal(changeSet, CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "two"), null));
            Assert.True(changed() > first);

            // The workspace's baseline history for core has exactly one baseline to edit.
            BaselineDTO baseline = FilesystemClient.DefaultInstance.GetBaselines(server.Repository, workspace.DTO.ItemId, core, null).BaselineHistoryEntriesInWorkspace.Single().Baseline;
            FilesystemClient.DefaultInstance.UpdateBaseline(new ParmsUpdateBaseline
                { baseline = new ParmsBaseline { repositoryUrl = baseline.RepositoryURL, baselineItemId = baseline.ItemId }, comment = "reviewed" }, null);
            // The baseline is read back by item id, so the dates come from the server after the
            // update.
            BaselineDTO edited = FilesystemClient.DefaultInstance.GetBaselines(server.Repository, new[] { baseline.ItemId }.ToList(), null).BaselinesInRepository.Single();
            Assert.True(edited.ModifiedDate > edited.CreationDate);
            // The editor's modified date must not show as 1970-01-01, the date a zero time value
            // would give.
            Assert.NotEqual(new DateTime(1970, 1, 1).ToShortDateString(), new BaselineEditorData(server.Repository,
                new BaselineWrapper(edited.ItemId, edited.RepositoryURL, edited.Id, edited.Name, core, "Core", null, null, edited)).ModifiedOn);

            var made = new CreateSnapshotOperation(Wrapper(server, workspace), null, "Snap", null, false);
            Assert.True(made.Run(null));
            string snapshot = made.Result.BaselineSet.ItemId;
            // Renaming the snapshot to "Snap 2" must move its modification date past its creation
            // date. Both dates arrive as strings and are parsed to compare them.
            FilesystemClient.DefaultInstance.UpdateBaselineSet("Snap 2", null, snapshot, server.Http.RepositoryUri,
                new ParmsWorkspace { repositoryUrl = server.Http.RepositoryUri, workspaceItemId = workspace.DTO.ItemId }, null, null);
            ScmSnapshot renamed = ScmClient.DefaultInstance.GetSnapshot(server.Repository, snapshot, null);
            Assert.True(DateTime.Parse(renamed.ModificationDate) > DateTime.Parse(renamed.CreationDate));
            var wrapper = new SnapshotWrapper(server.Http.RepositoryUri, Wrapper(server, workspace), snapshot, "Snap 2", null, Snapshots(server, workspace.DTO.ItemId).Single());
            // Promoting the snapshot to the stream gives it a modified date later than the one it
            // had when it was made.
            Assert.True(new PromoteSnapshotOperation(new[] { wrapper }.ToList(), main.DTO).Run(null));
            Assert.True(Snapshots(server, main.DTO.ItemId).Single().ModifiedDate > made.Result.BaselineSet.ModifiedDate);
        }
    }
}
