using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.client;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using Xunit;

namespace Client.Tests
{
    public partial class WorkItemScmClientTests
    {
        /// <summary>
        /// New Repository Workspace from a stream: the name the wizard proposes
        /// (NewRepositoryWorkspace_Page2 reads the server's configuration data for the seed
        /// stream), the stream's components page 3 lists (all kept selected), then the workspace
        /// made as the wizard's controller makes it (through the daemon, each component seeded from
        /// the stream): it gets the stream's components, there and on the server.
        /// </summary>
        [Fact]
        public void ANewWorkspaceFromAStreamGetsTheStreamsComponents()
        {
            ScmClient client = ScmClient.DefaultInstance;
            string core = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            string docs = scm.AddComponent("Docs", "com.ibm.team.process", "ProjectArea", "_pa1");
            Workspace stream = client.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string> { core, docs }, null, null).Workspace;

            ScmNewWorkspaceConfigurationData proposed = client.GetNewWorkspaceConfigurationData(repository, stream.ItemId, null);
            Assert.Equal("Main", proposed.ProposedName);
            Assert.Equal("_pa1", proposed.ReadDefersTo.ItemId);

            WithDaemon("newworkspace", () =>
            {
                List<Component> listed = client.GetComponentsByWorkspace(repository, stream, null).ToList();
                WorkspaceWorkingCopy made = FilesystemClient.DefaultInstance.CreateWorkspace(repository, proposed.ProposedName + " work", null, (VisibilityData)null, stream,
                    repository, listed, null);

                Assert.Equal(new[] { "Core", "Docs" }, FilesystemClient.DefaultInstance.GetComponentsForWorkspace(repository, made.DTO.ItemId, null).Select(c => c.Name).OrderBy(n => n));
                Assert.Equal(new[] { core, docs }.OrderBy(c => c), scm.ComponentsOf(made.DTO.ItemId).Keys.OrderBy(c => c));
                Assert.All(scm.ComponentsOf(made.DTO.ItemId).Values, seed => Assert.Equal("workspace:" + stream.ItemId, seed));
            });
        }
    }
}

public partial class FilesystemTests
{
    // New Repository Workspace from a stream made on the server, then Load of the whole workspace
    // (the Load wizard's call): the stream's files land in the sandbox.
    [Fact]
    public void AWorkspaceMadeFromAStreamLoadsTheStreamsFiles()
    {
        using (var server = new Server("seed-files"))
        {
            string core = server.Scm.AddComponent("Core", "com.ibm.team.repository", "Contributor", null);
            string stream = server.Scm.AddStream("Main", server.ProjectAreaId, core);
            server.Scm.AddFileVersion(stream, core, "/src/a.txt", "from the stream", null);
            WorkspaceWorkingCopy mine = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, "Mine", null, new Workspace { ItemId = stream }, new List<string> { core }, null);
            string sandbox = NewSandbox("seed-files");

            Assert.NotNull(FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, server.Repository, mine.DTO.ItemId, null, true, false, null, null));

            Assert.Equal("from the stream", File.ReadAllText(Path.Combine(sandbox, "Core", "src", "a.txt")));
        }
    }
}
