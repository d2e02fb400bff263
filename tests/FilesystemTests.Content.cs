using System.IO;
using System.Linq;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using Xunit;

namespace Client.Tests
{
    public partial class WorkItemScmClientTests
    {
        // Change Summary of a change set that changed a file twice: one change, whose compare reads
        // (as the client reads a state's content) the file before the change set and at its last state.
        [Fact]
        public void ChangeSummaryGivesOneChangePerChangeSetFromTheStateBeforeItToItsLast()
        {
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            string component = scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", bob);
            string first = scm.AddChangeSet("_ws1", component, "start", bob), second = scm.AddChangeSet("_ws1", component, "edit", bob);
            scm.AddFileVersion("_ws1", component, "/readme.txt", "one", first);
            scm.AddFileVersion("_ws1", component, "/readme.txt", "two", second);
            scm.AddFileVersion("_ws1", component, "/readme.txt", "three", second);
            ChangeSetWrapper[] input = new[] { first, second }.Select(id =>
                new ChangeSetWrapper(new ComponentWrapper(server.RepositoryUri, component, "Core", "_ws1", null), id, null, bob, null, null, null, null, null, null)).ToArray();

            ChangeSummaryItemEntry readme = ChangeSummaryRoots(input, repository).Cast<ChangeSummaryParentEntry>().Single().Children.Single();

            Assert.Equal(new[] { second, first }, readme.ReviewEntries.Select(r => r.ItemId));
            ChangeSummaryReviewEntry edit = readme.ReviewEntries[0];
            Assert.Equal(new[] { "one", "three" }, new[] { edit.BeforeStateId, edit.AfterStateId }.Select(state => File.ReadAllText(
                FilesystemClient.DefaultInstance.GetRemoteFile(repository, "_ws1", component, edit.VersionableHandle.ItemId, state, "readme.txt", null))));
        }
    }
}

public partial class FilesystemTests
{
    // A file of every byte value checked in through the daemon (to the server) and loaded into a
    // new sandbox (from the server's content) comes back byte for byte.
    [Fact]
    public void ABinaryFileCheckedInIsLoadedIntoANewSandboxByteForByte()
    {
        using (var server = new Server("binary"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("binary-first"), other = NewSandbox("binary-second");
            server.Load(sandbox, workspace.DTO.ItemId, core);
            byte[] bytes = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(Path.Combine(sandbox, "comp", "all.bin"), bytes);
            CheckIn(Client(sandbox), sandbox, Path.Combine(sandbox, "comp", "all.bin"), "binary");

            server.Load(other, workspace.DTO.ItemId, core);

            Assert.Equal(bytes, File.ReadAllBytes(Path.Combine(other, "comp", "all.bin")));
        }
    }
}
