using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.historyview.view.inputs;
using Xunit;

// Show History of a file checked in and delivered through the daemon: the history the stand-in
// repository server keeps of it (the daemon writes its check-ins and delivers there), read by
// the history input ChangeSetsFromFile as the source-control provider's Show History opens it.
public partial class FilesystemTests
{
    // The comments of the change sets Show History lists for a file.
    static string[] Comments(FileItemWrapper file)
    {
        var input = new ChangeSetsFromFile(file, ChangeSetsFromFile.FILE);
        input.ComputeHistoryEntries(null);
        return input.HistoryEntries.Select(h => h.Comment).ToArray();
    }

    [Fact]
    public void AFileCheckedInAndDeliveredThroughTheDaemonShowsInItsHistoryOnTheServer()
    {
        using (var server = new Server("history"))
        {
            ScmClient.DefaultInstance.HistoryOptions = new global::Client.Tests.WorkItemScmClientTests.HistoryOptions { EntriesToShow = 10 };
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("history-file"), url = server.Http.RepositoryUri;
            server.Load(sandbox, workspace.DTO.ItemId, core);
            var deliver = new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace {
                sourceWorkspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = workspace.DTO.ItemId },
                targetWorkspace = new ParmsWorkspace { repositoryUrl = url, workspaceItemId = main.DTO.ItemId } } } };
            string file = Write(sandbox, "a.txt", "one");
            // Before its first check-in the file is in the share but not on the server, which the
            // provider's Show History answers as not under source control.
            var fresh = FilesystemClient.DefaultInstance.GetResourcePropertiesFromOSPath(file, null);
            Assert.False(fresh.Shared && fresh.Remote);
            CheckIn(Client(sandbox), sandbox, file, "first");
            FilesystemClient.DefaultInstance.Deliver(sandbox, deliver, null);
            File.WriteAllText(file, "two");
            CheckIn(Client(sandbox), sandbox, file, "second");
            FilesystemClient.DefaultInstance.Deliver(sandbox, deliver, null);

            // Show History of the file: its properties from the daemon, the wrapper as the
            // provider's CreateFileItemWrapperObject makes it, the history input.
            var properties = FilesystemClient.DefaultInstance.GetResourcePropertiesFromOSPath(file, null);
            Assert.True(properties.Shared && properties.Remote);
            var wrapper = Wrapper(properties, FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId), properties.StateId);
            Assert.Equal(new[] { "second", "first" }, Comments(wrapper));

            // The stream's history of the file holds both deliveries too.
            var inStream = new ComponentWrapper(new WorkspaceWrapper(url, main.DTO.ItemId, "Main", (Workspace)null, main.DTO, true), core, "Core", null);
            Assert.Equal(new[] { "second", "first" }, Comments(new FileItemWrapper(inStream, properties.ItemId, "a.txt", null, (Value)null)));
        }
    }
}
