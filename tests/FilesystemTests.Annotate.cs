using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.util;
using Stubs;
using Xunit;

// Annotate of a file of the solution (AnnotationUtils, as the source-control provider starts
// it): the blame of the repository version (the stand-in repository server), carried over to the
// local file by BlameCalculator, with the change sets' details from the daemon.
public partial class FilesystemTests
{
    [Fact]
    public void AnnotateGivesEachLineTheChangeSetThatBroughtIt()
    {
        using (var server = new RepositoryServer())
        {
            server.AddUser("alice", "secret");
            var scm = new ScmServices(server);
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().CreateNewRepositoryConnection(new TeamRepositoryConnectionInfo
            {
                RepositoryURI = server.RepositoryUri, Name = "annotate", LoginDisplayName = "alice", Password = "secret", SavePassword = true, ConnectionTimeout = 30,
            });
            repository.Login(null);
            string sandbox = NewSandbox("annotate");
            var client = Client(sandbox);
            var workspace = new ParmsWorkspace { repositoryUrl = server.RepositoryUri, workspaceItemId = "_wsAnnotate" };
            var stream = new ParmsWorkspace { repositoryUrl = server.RepositoryUri, workspaceItemId = "_stAnnotate" };
            client.postLogin(new ParmsLogin { repositoryUrl = server.RepositoryUri, userId = "alice", password = "secret" }, null);
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, repository, "_wsAnnotate",
                new[] { new FilesystemClient.FoldersInComponent("_cAnnotate", new[] { "_root_cAnnotate" }) }, false, false, "comp", null);
            string file = Path.Combine(sandbox, "comp", "a.txt");
            // Three versions, each checked in and delivered in a change set of its own, and kept by
            // the repository with that change set.
            var changeSets = new List<string>();
            foreach (string content in new[] { "a\nb\nc\n", "a\nB\nc\n", "a\nB\nc\nd\n" })
            {
                File.WriteAllText(file, content);
                changeSets.Add(CheckIn(client, sandbox, file, "version " + (changeSets.Count + 1)));
                FilesystemClient.DefaultInstance.Deliver(sandbox, new ParmsDeliver { deliverWorkspaces = new[] { new ParmsDeliverWorkspace { sourceWorkspace = workspace, targetWorkspace = stream } } }, null);
                scm.AddFileVersion("_wsAnnotate", "_cAnnotate", "/a.txt", content, changeSets.Last());
            }
            File.WriteAllText(file, "local\na\nB\nc\nd\n");
            ScmVersionable current = ScmClient.DefaultInstance.GetVersionableForPath(repository, "Workspace", "_wsAnnotate", "_cAnnotate", "/a.txt", false, null);
            string fileItemId = current.Versionable.ItemId;

            // What AnnotationUtils.GetBlames calls, in its order (it can't be loaded here: its
            // parameters hold a CommandHandler, whose command binding is WPF): the repository's
            // blame, the repository version (as GetPathForRemoteFile fetches it), BlameCalculator
            // over the local file, the change sets' details.
            string[] blame = FilesystemClient.DefaultInstance.GetBlame(
                new ParmsGetBlame { workspaceItemId = "_wsAnnotate", componentItemId = "_cAnnotate", fileItemId = fileItemId }, repository, null);
            string remote = FilesystemClient.DefaultInstance.GetRemoteFile(repository, "_wsAnnotate", "_cAnnotate", fileItemId, current.Versionable.StateId, "a.txt", null);
            string[] lines = new BlameCalculator().processChange(File.ReadAllText(file), File.ReadAllText(remote), blame);
            ChangeSetSyncDTO[] details = FilesystemClient.DefaultInstance.GetChangeSetDTOs(
                new ParmsGetChangeSets { repositoryUrl = server.RepositoryUri, changeSetItemIds = lines.Where(id => id.Length > 0).Distinct().ToArray() }, null);

            Assert.Equal(new[] { changeSets[0], changeSets[1], changeSets[0], changeSets[2] }, blame);
            // The line added locally belongs to no change set yet.
            Assert.Equal(new[] { "", changeSets[0], changeSets[1], changeSets[0], changeSets[2] }, lines);
            Assert.Equal(new[] { "version 1", "version 2", "version 3" }, changeSets.Select(id => details.Single(d => d.ChangeSetItemId == id).ChangeSetComment));
            Assert.All(details, d => Assert.Equal("alice", d.AuthorContributorName));
        }
    }
}
