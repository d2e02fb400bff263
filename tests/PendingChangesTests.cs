/*
 * Runs the deliver pre-check's tool path against a shell script set up as the test runner in a
 * fresh temp folder, and builds pending-changes tree nodes by hand to see how they become
 * artifacts. The tool tests read a tool element into a config, run Analyse and look at the advice
 * that comes back: a list holding the failure text, a list with a not-found entry, or null. The
 * tree tests link workspace, component and change set nodes in both directions, then check
 * artifacts, conflict marking, the tree the builder makes from a sync view for each view mode, and
 * the rows made from a lock search result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.codetools;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.data;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The deliver pre-check's test run: the precondition's tool element read into the tool's
    /// config, the tool run, and its console output turned into the advice that stops a deliver.
    /// </summary>
    public class PendingChangesTests
    {
        private const string NUNIT = "com.ibm.team.scm.vsclient.nunit";

        private static string ToolHome(string script)
        {
            // A new folder per call, named with a GUID, keeps parallel or repeated runs from
            // sharing a tool.
            string home = Path.Combine(Path.GetTempPath(), "pc-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            string tool = Path.Combine(home, "nunit-console.exe");
            File.WriteAllText(tool, "#!/bin/sh\n" + script + "\n");
            // The script is started as a program, so it must be executable; chmod is waited on
            // before use, which ties these tests to a Unix-like host.
            Process.Start("chmod", "+x \"" + tool + "\"").WaitForExit();
            return home;
        }

        [Fact]
        public void FailedTestRunBecomesAdviceWithTheToolOutput()
        {
            // The script prints a summary line and a failing test name, then exits 1, so the run
            // counts as failed and both lines should end up in the advice.
            string home = ToolHome("echo \"Tests run: 3, Failures: 1\"\necho \"Failed: CalcTest.Adds\"\nexit 1");
            // The false argument comes back as IsOverrulable false, as the assertion below checks.
            ToolConfigData config = CodeToolFactory.DefaultInstance.GetConfigData(NUNIT, false,
                "<tool id=\"" + NUNIT + "\" home=\"" + home + "\" testfile=\"" + Path.Combine(home, "calc.nunit") + "\"/>");

            Assert.Equal("NUnit", config.ToolName);
            Assert.False(config.IsOverrulable);

            // One failed run yields exactly one piece of advice; its Problem carries the console
            // output, and its Data begins with the failure element.
            List<SubOperationData> advice = CodeToolFactory.DefaultInstance.Analyse(config, NUNIT);

            SubOperationData failed = Assert.Single(advice);
            Assert.Contains("Failed: CalcTest.Adds", failed.Problem);
            Assert.Contains("Tests run: 3, Failures: 1", failed.Problem);
            Assert.StartsWith("<nunit_run_failed_error", failed.Data);
        }

        [Fact]
        public void PassingTestRunGivesNoAdvice()
        {
            string home = ToolHome("exit 0");
            ToolConfigData config = CodeToolFactory.DefaultInstance.GetConfigData(NUNIT, true, "<tool id=\"" + NUNIT + "\" home=\"" + home + "\"/>");

            // A clean run gives null rather than an empty list.
            Assert.Null(CodeToolFactory.DefaultInstance.Analyse(config, NUNIT));
        }

        [Fact]
        public void MissingToolGivesNotFoundAdviceAndUnknownToolNoConfig()
        {
            // The folder is named but never created, so no tool exists under home.
            string home = Path.Combine(Path.GetTempPath(), "pc-tests-none-" + Guid.NewGuid().ToString("N"));
            ToolConfigData config = CodeToolFactory.DefaultInstance.GetConfigData(NUNIT, true, "<tool id=\"" + NUNIT + "\" home=\"" + home + "\"/>");

            // Even with no tool found, the check still stops with one piece of advice whose
            // Problem is the message key itself.
            SubOperationData notFound = Assert.Single(CodeToolFactory.DefaultInstance.Analyse(config, NUNIT));
            Assert.Equal("AnalysisToolNotFoundMsg", notFound.Problem);
            // An id the factory does not know yields no config at all.
            Assert.Null(CodeToolFactory.DefaultInstance.GetConfigData("com.example.unknown", true, "<tool/>"));
        }

        // A workspace node in a sandbox, a component node under it and a change set node under
        // that, as the pending changes tree holds them.
        private static PCTreeItem ChangeSetNode(ComponentSyncDTO component, ChangeSetSyncDTO changeSet)
        {
            // Only the workspace node gets a CFA; the artifact code below finds "/sandbox" by
            // walking up from the change set node through these parent links. Each child is handed
            // its parent and also added to it, so both the upward and the downward walk see it.
            WorkspaceSyncDTO workspace = new WorkspaceSyncDTO { WorkspaceItemId = "ws1", Components = new[] { component } };
            PCTreeItem ws = new PCTreeItem("ws", PCTreeItemType.Workspace, null, workspace) { CFA = "/sandbox" };
            PCTreeItem comp = new PCTreeItem("comp", PCTreeItemType.COMPONENT, ws, component);
            ws.Add(comp);
            PCTreeItem cs = new PCTreeItem("cs", PCTreeItemType.CHANGESET, comp, changeSet);
            comp.Add(cs);
            return cs;
        }

        [Fact]
        public void SelectedChangeSetBecomesArtifactOfItsComponentAndSandbox()
        {
            ChangeSetSyncDTO changeSet = new ChangeSetSyncDTO { ChangeSetItemId = "cs1" };
            // Listing the change set under Suspended is what gives the artifact its Suspended
            // status.
            ComponentSyncDTO component = new ComponentSyncDTO { ComponentItemId = "c1", Suspended = new[] { changeSet } };

            ChangeSetArtifact artifact = ChangeSetNode(component, changeSet).ToArtifact() as ChangeSetArtifact;

            Assert.NotNull(artifact);
            Assert.Equal("/sandbox", artifact.cfa);
            Assert.Same(component, artifact.componentArtifact.component);
            Assert.Equal("ws1", artifact.componentArtifact.workspaceArtifact.contextWorkspace.WorkspaceItemId);
            Assert.Equal(ArtifactStatus.Suspended, artifact.artifactStatus);
        }

        [Fact]
        public void UnresolvedFolderChecksInItsLocalChangesAndItsConflictsMarkTheWorkspace()
        {
            LocalChangeSyncDTO change = new LocalChangeSyncDTO { Name = "a.cs", Path = "/a.cs" };
            // The same local change is listed twice; the check-in artifact ends up holding it
            // once.
            UnresolvedFolderSyncDTO folder = new UnresolvedFolderSyncDTO { LocalChanges = new[] { change, change } };
            ComponentSyncDTO component = new ComponentSyncDTO { ComponentItemId = "c1", Unresolved = new[] { folder } };
            // The parent of the helper's change set node is its component node, which becomes the
            // parent of the unresolved folder node.
            PCTreeItem folderNode = ChangeSetNode(component, new ChangeSetSyncDTO { ChangeSetItemId = "cs1" }).Parent;
            PCTreeItem unresolved = new PCTreeItem("folder", PCTreeItemType.FOLDER, folderNode, folder);
            folderNode.Add(unresolved);

            // With no target change set (null) and the true flag, the resulting artifact asks for
            // a new change set.
            CheckInArtifact checkIn = TreeItemsToArtifactsUtil.TreeItemToCheckInArtifact(new List<PCTreeItem> { unresolved }, null, true);

            Assert.Equal(new[] { change }, checkIn.localChanges);
            Assert.True(checkIn.newChangeSet);
            SyncViewDTO view = new SyncViewDTO { Workspaces = new[] { new WorkspaceSyncDTO { WorkspaceItemId = "ws1", Components = new[] { component } } } };
            PCTreeItem root = new PCTreeItem(string.Empty, PCTreeItemType.RootElement, null, null);
            // root[0] is the workspace node the builder creates; with no local conflicts anywhere
            // it reports none.
            PendingChangesTreeBuilder.BuildTree(root, view, "/sandbox", PendingChangesViewMode.FULL);
            Assert.False(TreeItemsUtil.AreThereConflicts(new[] { (PCTreeItem)root[0] }));
            // This changes the same folder DTO the view already holds, so rebuilding the same root
            // picks up the conflict and the workspace reports it.
            folder.LocalConflicts = new[] { new LocalConflictSyncDTO { Name = "b.cs" } };
            PendingChangesTreeBuilder.BuildTree(root, view, "/sandbox", PendingChangesViewMode.FULL);
            Assert.True(TreeItemsUtil.AreThereConflicts(new[] { (PCTreeItem)root[0] }));
        }
            [Fact]
        public void SyncViewBecomesTreeOfWorkspaceComponentAndModeGroups()
        {
            LocalChangeSyncDTO edit = new LocalChangeSyncDTO { Name = "a.cs", Path = "/src/a.cs", TargetVersionableItemId = "_f1" };
            ChangeSetSyncDTO outgoing = new ChangeSetSyncDTO
            {
                ChangeSetItemId = "_cs1", ChangeSetComment = "fix",
                Changes = new[] { new ChangeFolderSyncDTO { Changes = new[] { new ChangeSyncDTO { PathHint = "/src/b.cs" } } } }
            };
            ComponentSyncDTO component = new ComponentSyncDTO
            {
                ComponentItemId = "_c1", ComponentName = "Core",
                Unresolved = new[] { new UnresolvedFolderSyncDTO { LocalChanges = new[] { edit } } },
                OutgoingChangeSetsAfterBasis = new[] { outgoing },
                IncomingChangeSetsAfterBasis = new[] { new ChangeSetSyncDTO { ChangeSetItemId = "_cs2" } }
            };
            // The second component, "Quiet", has no changes of any kind and leaves no node in the
            // tree.
            SyncViewDTO view = new SyncViewDTO { Workspaces = new[] { new WorkspaceSyncDTO { RepositoryUrl = "https://repo/ccm", WorkspaceItemId = "_ws1", WorkspaceName = "Dev", Components = new[] { component, new ComponentSyncDTO { ComponentItemId = "_c2", ComponentName = "Quiet" } } } } };
            PCTreeItem root = new PCTreeItem(string.Empty, PCTreeItemType.RootElement, null, null);

            // In OUTGOING mode the one workspace node gets the CFA and holds only the busy
            // component. That component gets two groups: first the unresolved local edit, then the
            // outgoing change set. The incoming set _cs2 forms no group of its own.
            PendingChangesTreeBuilder.BuildTree(root, view, "/sandbox", PendingChangesViewMode.OUTGOING);

            PCTreeItem workspace = Assert.IsType<PCTreeItem>(Assert.Single(root));
            Assert.Equal("/sandbox", workspace.CFA);
            PCTreeItem core = Assert.IsType<PCTreeItem>(Assert.Single(workspace));
            Assert.Equal(new[] { PCTreeItemType.IncomingChangeSet, PCTreeItemType.Outgoing }, core.Select(n => ((PCTreeItem)n).Type).ToArray());
            PCTreeItem change = (PCTreeItem)core[0][0];
            Assert.Equal("a.cs", change.Name);
            // The file node's wrapper takes its item id from the local change's
            // TargetVersionableItemId.
            Assert.Equal("_f1", ((com.ibm.team.filesystem.common.wrappers.FileItemWrapper)change.Wrapper).FileItemId);
            PCTreeItem changeSet = (PCTreeItem)core[1][0];
            Assert.Same(outgoing, changeSet.Handle);
            // A change listed only by a path hint shows up as a node named after the last segment
            // of that path.
            Assert.Equal("b.cs", changeSet[0].Name);
            Assert.Equal(ArtifactStatus.Outgoing, ((ChangeSetArtifact)changeSet.ToArtifact()).artifactStatus);

            // Rebuilding the same root in INCOMING mode replaces the component's groups with a
            // single Incoming group.
            PendingChangesTreeBuilder.BuildTree(root, view, "/sandbox", PendingChangesViewMode.INCOMING);
            Assert.Equal(PCTreeItemType.Incoming, ((PCTreeItem)Assert.Single(root[0][0])).Type);
        }
            [Fact]
        public void LockSearchResultBecomesOneRowPerLockedItem()
        {
            // The lock result nests workspace, then component, then contributor, then the locked
            // versionables; here that is one of each level above two files.
            var result = new com.ibm.team.scm.rich.rest.dto.ScmWorkspaceLocksResult
            {
                WorkspaceLocksList = new List<com.ibm.team.scm.rich.rest.dto.ScmWorkspaceLocks>
                {
                    new com.ibm.team.scm.rich.rest.dto.ScmWorkspaceLocks
                    {
                        Workspace = new com.ibm.team.scm.Workspace { ItemId = "_stream" },
                        ComponentLocks = new List<com.ibm.team.scm.rich.rest.dto.ScmComponentLocks>
                        {
                            new com.ibm.team.scm.rich.rest.dto.ScmComponentLocks
                            {
                                Component = new com.ibm.team.scm.Component { ItemId = "_comp" },
                                ContributorLocks = new List<com.ibm.team.scm.rich.rest.dto.ScmContributorLocks>
                                {
                                    new com.ibm.team.scm.rich.rest.dto.ScmContributorLocks
                                    {
                                        Contributor = new com.ibm.team.repository.Contributor { ItemId = "_bob" },
                                        Versionables = new List<com.ibm.team.scm.IVersionableHandle> { new com.ibm.team.filesystem.FileItem { ItemId = "_f1" }, new com.ibm.team.filesystem.FileItem { ItemId = "_f2" } }
                                    }
                                }
                            }
                        }
                    }
                }
            };
            var rows = new List<com.ibm.team.filesystem.ui.searchui.LockViewObject>();

            // One row is added per versionable, in list order; each row copies the component, the
            // workspace (as stream), the contributor and the repository URL it was given.
            com.ibm.team.filesystem.ui.searchui.LocksSearchData.AddRows("https://repo/ccm", result, rows);

            Assert.Equal(new[] { "_f1", "_f2" }, rows.Select(r => r.Lock.FileItemId).ToArray());
            Assert.All(rows, r => Assert.Equal(new[] { "_comp", "_stream", "_bob", "https://repo/ccm" }, new[] { r.Lock.ComponentItemId, r.Lock.StreamItemId, r.Lock.ContributorItemId, r.RepositoryURL }));
        }
    }
}
