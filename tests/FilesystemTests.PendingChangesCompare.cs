using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using Xunit;

// Enter or a double-click on a file change of the Pending Changes tree (PendingChangesControl's
// OpenCompare, then OpenInCompareEditorHandler.Open; their WPF classes Mono can't load, so the test
// makes the calls they make): the nodes they open as the tree builder makes them, and the compare
// of each in the external tool the options name, against the stand-in daemon.
public partial class FilesystemTests
{
    // An incoming change of a.txt, an outgoing one of b.txt, and b.txt changed again on disk.
    [Fact]
    public void EnterOrDoubleClickOnAFileChangeOpensItsCompare()
    {
        using (var server = new Server("pc-compare"))
        {
            string sandbox = IncomingAndOutgoing(server, "pc-compare", out _, out _), local = Write(sandbox, "b.txt", "b3");

            // The nodes Enter and a double-click open, each opened as OpenInCompareEditorHandler does.
            List<PCTreeItem> opened = NextView(sandbox).Where(n => n.IsFileChange).OrderBy(n => n.Type).ToList();
            Assert.Equal(new[] { "b.txt", "b.txt", "a.txt" }, opened.Select(n => n.Name).ToArray());
            List<string[]> handed = opened.Select(node => HandedToTheTool(() => node.OpenCompare(OpenCompareEditor.Options.UseExternalEditor, null))).ToList();

            // Outgoing and incoming: the state before the change set against the one it left;
            // unresolved: the file on disk (not the sandbox) against its state in the workspace.
            Assert.Equal(new[] { "b1", "b2" }, Contents(handed[0]));
            Assert.Equal(local, handed[1][0]);
            Assert.Equal(new[] { "b3", "b2" }, Contents(handed[1]));
            Assert.Equal(new[] { "a1", "a2" }, Contents(handed[2]));
        }
    }
}
