using System.IO;
using System.Linq;
using com.ibm.team.filesystem.changeset.data;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changeset.ui.menu.ChangeLog;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.ui.data;
using Xunit;

// The change explorer (com.ibm.team.filesystem.changeset) as its view sets it up on the daemon:
// Compare With of a workspace and its stream (the input's change sets with their changed files, as
// the explorer's tree reads them) and the change log that Change Summary saves for its change sets.
public partial class FilesystemTests
{
    // A workspace whose stream holds its first change set; two more change sets are outgoing.
    static string[] TwoOutgoingChangeSets(IFilesystemRestClient client, string sandbox, string ws, string stream, string component)
    {
        Load(client, sandbox, ws, stream, component);
        File.WriteAllText(Path.Combine(sandbox, "comp", "a.txt"), "0");
        CheckIn(client, sandbox, Path.Combine(sandbox, "comp", "a.txt"), "start");
        FilesystemClient.DefaultInstance.Deliver(sandbox, new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = Ws(ws), targetWorkspace = Ws(stream) } } }, null);
        File.WriteAllText(Path.Combine(sandbox, "comp", "a.txt"), "1");
        string first = CheckIn(client, sandbox, Path.Combine(sandbox, "comp", "a.txt"), "fix a");
        FilesystemClient.DefaultInstance.CreateChangeSet(sandbox, new ParmsCreateChangeSet { workspace = Ws(ws), componentItemId = component, comment = "add b", current = true }, null);
        Directory.CreateDirectory(Path.Combine(sandbox, "comp", "src"));
        File.WriteAllText(Path.Combine(sandbox, "comp", "src", "b.txt"), "b");
        string second = CheckIn(client, sandbox, Path.Combine(sandbox, "comp", "src", "b.txt"), null);
        return new[] { first, second };
    }

    [Fact]
    public void CompareWithListsTheChangeSetsOnlyInTheWorkspaceWithTheirFiles()
    {
        string sandbox = NewSandbox("compare");
        var client = Client(sandbox);
        string[] outgoing = TwoOutgoingChangeSets(client, sandbox, "_wsCompare", "_stCompare", "_cCompare");

        // What Compare2Workspaces hands the explorer view, and the view's set-up of its input.
        var a = new ParmsContext { repositoryUrl = Repo, itemId = "_wsCompare", type = "workspace" };
        var b = new ParmsContext { repositoryUrl = Repo, itemId = "_stCompare", type = "workspace" };
        var restClient = ChangeSetExplorerUtil.GetClient(null);
        string input = ChangeSetExplorerUtil.SetupForCompare(restClient, a, b, null, null, null);
        var data = new RawChangeSetDataProvider(null, input, Repo, false, ChangeSetConfigInput.OpenMode.COMPARE, "_wsCompare", "workspace", "_stCompare", "workspace",
            "_wsCompare", "_stCompare", "_wsCompare", "_stCompare", "_wsCompare", "workspace", null);

        Assert.Equal("_wsCompare - _stCompare", ChangeSetExplorerUtil.GetInputName(restClient, input, null));
        ChangeSetSyncDTO[] changeSets = data.GetChangeSets(null);
        Assert.Equal(outgoing, changeSets.Select(c => c.ChangeSetItemId));
        Assert.Equal(new[] { "fix a", "add b" }, changeSets.Select(c => c.ChangeSetComment));
        Assert.Equal(new[] { "/ a.txt", "/src b.txt" }, changeSets.Select(c => Assert.Single(c.Changes)).Select(f => f.Path + " " + Assert.Single(f.Changes).VersionableName));
        Assert.True(changeSets[1].Changes[0].Changes[0].AddType);

        ChangeSetExplorerUtil.DeallocateCE(restClient, input, null);
        Assert.ThrowsAny<System.Exception>(() => data.GetChangeSets(null));
    }

    [Fact]
    public void TheChangeLogOfChangeSetsListsTheirCommentsAndFiles()
    {
        string sandbox = NewSandbox("changelog");
        var client = Client(sandbox);
        string[] changeSets = TwoOutgoingChangeSets(client, sandbox, "_wsLog", "_stLog", "_cLog");

        // Change Summary's "show change log": an explorer input on its change sets, then the log
        // with the options the user picked.
        string input = ChangeSetExplorerUtil.SetupForOpen(ChangeSetExplorerUtil.GetClient(null), Repo, changeSets, null);
        ChangeLogParms options = new ChangeLogParms();
        options.IncludeChangeSets = true;
        options.IncludeChangeSetsCreator = true;
        options.IncludeFSChanges = true;
        string log = FilesystemClient.DefaultInstance.getChangeLogString(ChangeLogUtils.SetChangeLogParms(input, options), null);

        Assert.Equal("_cLog\n  fix a (alice)\n    /a.txt\n  add b (alice)\n    /src/b.txt\n", log);
    }

    [Fact]
    public void OpenRelatedFindsTheComponentsChangedByChangeSets()
    {
        string sandbox = NewSandbox("openrelated");
        var client = Client(sandbox);
        string[] changeSets = TwoOutgoingChangeSets(client, sandbox, "_wsOpenRelated", "_stOpenRelated", "_cOpenRelated");

        // OpenRelatedChangeSetsHandler's check before it shows the change sets.
        Assert.True(ChangeSetExplorerUtil.HasRelatedChangeSets(Repo, changeSets, null));
        Assert.False(ChangeSetExplorerUtil.HasRelatedChangeSets(Repo, new string[0], null));
    }
}
