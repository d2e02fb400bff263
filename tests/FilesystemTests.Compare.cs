using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.historyview.handlers;
using Xunit;

// The compares of OpenCompareEditor as the Pending Changes view (com.ibm.team.filesystem.ui) and
// the history view (com.ibm.team.scm.ui.historyview) open them, in the external tool the options
// name (ExternalCompareOptionsPage, External Compare Tools), against the stand-in daemon: a script
// stands for the tool and keeps what it is handed.
public partial class FilesystemTests
{
    // Runs the compare with a script as the two-way and three-way tool; each file it was handed
    // (file1, file2, then ancestor and merge file): its path, then its content, a line each.
    static string[] HandedToTheTool(Action compare, bool localReversed = false)
    {
        string seen = Path.Combine(NewSandbox("compare-tool-" + Guid.NewGuid().ToString("N")), "seen"), script = seen + ".sh";
        string args = "\"" + script + "\" \"${file1Path}\" \"${file2Path}\"";
        File.WriteAllText(script, "for f in \"$@\"; do echo \"$f\"; cat \"$f\"; echo; done > \"$0.part\" && mv \"$0.part\" \"" + seen + "\"\n");
        OpenCompareEditor.Options = new CompareOptions { UseExternalEditor = true, SupportsCompare = true, TwoWayExecutable = "/bin/sh",
            TwoWayLocalArguments = localReversed ? "\"" + script + "\" \"${file2Path}\" \"${file1Path}\"" : args,
            TwoWayRemoteArguments = args, ThreeWayExecutable = "/bin/sh", ThreeWayArguments = args + " \"${ancestorFilePath}\" \"${mergeFilePath}\"" };
        try { compare(); }
        finally { OpenCompareEditor.Options = null; }
        for (int i = 0; i < 100 && !File.Exists(seen); i++) Thread.Sleep(100);
        return File.ReadAllLines(seen);
    }

    static string[] Contents(string[] handed)
    {
        return handed.Where((line, i) => i % 2 == 1).ToArray();
    }

    // Another workspace of the stream delivers a.txt and b.txt, which this one accepts; then it
    // delivers a change of a.txt (incoming here) and this one checks in a change of b.txt: the
    // sandbox, and the ids of the incoming and the outgoing change set.
    static string IncomingAndOutgoing(Server server, string name, out string incoming, out string outgoing)
    {
        WorkspaceWorkingCopy mine = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
        WorkspaceWorkingCopy other = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, "Other", null, main.DTO, new List<string> { core }, null);
        string sandbox = NewSandbox(name), theirs = NewSandbox(name + "-other"), url = server.Http.RepositoryUri;
        server.Load(sandbox, mine.DTO.ItemId, core);
        server.Load(theirs, other.DTO.ItemId, core);
        var deliver = new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace {
            sourceWorkspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = other.DTO.ItemId },
            targetWorkspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = main.DTO.ItemId } } } };
        Write(theirs, "a.txt", "a1");
        Write(theirs, "b.txt", "b1");
        CheckIn(Client(theirs), theirs, Path.Combine(theirs, "comp"), "both");
        FilesystemClient.DefaultInstance.Deliver(theirs, deliver, null);
        FilesystemClient.DefaultInstance.WorkspaceUpdate(new ParmsWorkspaceUpdate { workspaceAcceptDetailed = new[] { new ParmsWorkspaceAcceptDetailed {
            workspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = mine.DTO.ItemId }, sourceWorkspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = main.DTO.ItemId } } } }, null);
        incoming = CheckIn(Client(theirs), theirs, Write(theirs, "a.txt", "a2"), "incoming");
        FilesystemClient.DefaultInstance.Deliver(theirs, deliver, null);
        outgoing = CheckIn(Client(sandbox), sandbox, Write(sandbox, "b.txt", "b2"), "outgoing");
        return sandbox;
    }

    [Fact]
    public void ComparingAnOutgoingOrIncomingChangeHandsTheToolTheStatesOfItsChangeSet()
    {
        using (var server = new Server("compare-changes"))
        {
            string sandbox = IncomingAndOutgoing(server, "compare-changes", out string incoming, out string outgoing);
            List<PCTreeItem> view = NextView(sandbox);
            ChangeArtifact Change(string changeSet, string name)
            {
                PCTreeItem node = view.Single(n => n.Name == name && n.Handle is ChangeSyncDTO && n.Parent.Handle is ChangeSetSyncDTO cs && cs.ChangeSetItemId == changeSet);
                return new ChangeArtifact((ChangeSetArtifact)node.Parent.ToArtifact(), (ChangeSyncDTO)node.Handle);
            }
            // An incoming change: its state before the change set against the one it left.
            Assert.Equal(new[] { "a1", "a2" }, Contents(HandedToTheTool(() =>
                OpenCompareEditor.ToCompare(new OpenCompareEditor.CompareEditorArgs { Artifact = Change(incoming, "a.txt"), OpenExternalCompare = true }, null))));
            // Two states of the repository: the tool is started with the remote arguments, not the local ones.
            Assert.Equal(new[] { "a1", "a2" }, Contents(HandedToTheTool(() =>
                OpenCompareEditor.ToCompare(new OpenCompareEditor.CompareEditorArgs { Artifact = Change(incoming, "a.txt"), OpenExternalCompare = true }, null), true)));
            // A change of the active outgoing change set: the file on disk against its state before it.
            string[] handed = HandedToTheTool(() =>
                OpenCompareEditor.ToCompare(new OpenCompareEditor.CompareEditorArgs { Artifact = Change(outgoing, "b.txt"), OpenExternalCompare = true }, null));
            Assert.Equal(Path.Combine(sandbox, "comp", "b.txt"), handed[0]);
            Assert.Equal(new[] { "b2", "b1" }, Contents(handed));
        }
    }

    // The Pending Changes view's compare of an unresolved change (OpenCompareEditor.ToCompare on
    // its artifact).
    [Fact]
    public void ComparingAnUnresolvedChangeHandsTheToolTheFileOnDiskAndItsStateInTheWorkspace()
    {
        using (var server = new Server("compare-local"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out _, out string core);
            string sandbox = NewSandbox("compare-local");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            string file = Write(sandbox, "a.txt", "one");
            CheckIn(Client(sandbox), sandbox, file, "first");
            File.WriteAllText(file, "two");

            PCTreeItem node = NextView(sandbox).Single(n => n.Handle is LocalChangeSyncDTO);
            string[] handed = HandedToTheTool(() => OpenCompareEditor.ToCompare(new OpenCompareEditor.CompareEditorArgs
                { Artifact = new LocalChangeArtifact(ComponentOf(node), (LocalChangeSyncDTO)node.Handle), OpenExternalCompare = true }, null));

            Assert.Equal(file, handed[0]);
            Assert.Equal(new[] { "two", "one" }, Contents(handed));
        }
    }

    // The history view's Compare with Previous of a file's change set
    // (com.ibm.team.scm.ui.historyview): the change set read through the daemon, the file's state
    // before it against the one it left.
    [Fact]
    public void ComparingAVersionInAFilesHistoryWithThePreviousHandsTheToolBothStates()
    {
        using (var server = new Server("compare-history"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("compare-history"), url = server.Http.RepositoryUri;
            server.Load(sandbox, workspace.DTO.ItemId, core);
            string file = Write(sandbox, "a.txt", "one");
            CheckIn(Client(sandbox), sandbox, file, "first");
            FilesystemClient.DefaultInstance.Deliver(sandbox, new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace {
                sourceWorkspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = workspace.DTO.ItemId },
                targetWorkspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = main.DTO.ItemId } } } }, null);
            File.WriteAllText(file, "two");
            string second = CheckIn(Client(sandbox), sandbox, file, "second");

            var properties = FilesystemClient.DefaultInstance.GetResourcePropertiesFromOSPath(file, null);
            var wrapper = Wrapper(properties, FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId), properties.StateId);
            string[] handed = HandedToTheTool(() => Assert.True(new CompareFileWithPreviousOperation(wrapper, second).Run(null)));

            Assert.Equal(new[] { "one", "two" }, Contents(handed));
            // With no external compare options set, the daemon's own compare is asked for.
            Assert.Null(OpenCompareEditor.Options);
            Assert.True(new CompareFileWithPreviousOperation(wrapper, second).Run(null));
        }
    }

    // The history view's Compare with Local of a change set given without a state: the file on
    // disk against the state the change set left.
    [Fact]
    public void ComparingAVersionInAFilesHistoryWithLocalHandsTheToolTheStateItsChangeSetLeft()
    {
        using (var server = new Server("compare-with-local"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out _, out string core);
            string sandbox = NewSandbox("compare-with-local");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            string file = Write(sandbox, "a.txt", "one"), first = CheckIn(Client(sandbox), sandbox, file, "first");
            File.WriteAllText(file, "two");

            var properties = FilesystemClient.DefaultInstance.GetResourcePropertiesFromOSPath(file, null);
            var wrapper = Wrapper(properties, FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId), null);
            using (new CurrentSandbox(sandbox))
                Assert.Equal(new[] { "two", "one" }, Contents(HandedToTheTool(() => Assert.True(new CompareFileWithLocalOperation(wrapper, first, null).Run(null)))));
        }
    }

    // A conflict of an accept in the Pending Changes view opened for merging
    // (OpenCompareEditor.ToMerge): the three-way tool gets the workspace's own content, the
    // proposed one, their ancestor and the sandbox's file to merge into.
    [Fact]
    public void OpeningAConflictForMergingHandsTheToolItsThreeStatesAndTheSandboxsFile()
    {
        string sandbox = ChangedOnBothSides("compare-conflict", true);
        PCTreeItem node = PendingChangesNodes(sandbox, PCTreeItemType.IncomingConflictedResourceAdvanced).Single(n => n.Name == "a.txt");

        string[] handed = HandedToTheTool(() => OpenCompareEditor.ToMerge(new OpenCompareEditor.CompareEditorArgs
            { Artifact = new ConflictArtifact(ComponentOf(node), (ConflictSyncDTO)node.Handle), OpenExternalCompare = true }, null));

        Assert.Equal(new[] { "mine a", "theirs a", "base a", "mine a" }, Contents(handed));
        Assert.Equal(Path.Combine(sandbox, "comp", "a.txt"), handed[6]);
    }
}
