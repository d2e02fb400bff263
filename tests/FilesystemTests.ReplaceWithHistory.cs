using System.Collections.Generic;
using System.IO;
using System.Reflection;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.embeddedwebui;
using Xunit;

// Replace with a state of the workspace's history: the embedded history page's hook
// (ReplaceInWorkspaceHook, its PerformRollback as invokeOperation runs it once the user agreed),
// WorkspaceUpdateByRollbackOperation through the daemon, seen in the sandbox, a new load and
// the workspace's change set search on the server.
public partial class FilesystemTests
{
    [Fact]
    public void ReplacingAComponentWithState1OfItsHistoryShowsTheFileAsTheFirstChangeSetLeftIt()
    {
        ScmClient.DefaultInstance.SearchOptions = new global::Client.Tests.WorkItemScmClientTests.SearchOptions { EntriesToShow = 10 };
        using (var server = new Server("rollback"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            string sandbox = NewSandbox("rollback"), url = server.Http.RepositoryUri;
            server.Load(sandbox, workspace.DTO.ItemId, core);
            CheckIn(Client(sandbox), sandbox, Write(sandbox, "a.txt", "one"), "first");
            Assert.True(new CreateChangeSetOperation(new List<ComponentArtifact> { Synced(sandbox, workspace.DTO.ItemId) }).Run(null));
            Write(sandbox, "a.txt", "two");
            Write(sandbox, "b.txt", "new");
            CheckIn(Client(sandbox), sandbox, Path.Combine(sandbox, "comp"), "second");

            // The arguments invokeOperation hands PerformRollback: the workspace, the state picked
            // (the component after its first change set) and the components named (none: all).
            var hook = new ReplaceInWorkspaceHook(new ScriptingMediatorInput(server.Repository));
            var args = new Dictionary<string, object>
            {
                { "dispatcher", null },
                { "workspace", new ParmsWorkspace { workspaceItemId = workspace.DTO.ItemId, repositoryUrl = url } },
                { "seed", new ParmsHistoryReference { repositoryUrl = url, workspaceId = workspace.DTO.ItemId, componentId = core, state = 1 } },
                { "componentIds", new string[0] },
            };
            typeof(ReplaceInWorkspaceHook).GetMethod("PerformRollback", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(hook, new object[] { args, null });

            Assert.Equal(new[] { "a.txt=one" }, Files(sandbox));
            Assert.Equal(new[] { "a.txt=one" }, Loaded(server, "rollback-new", workspace.DTO.ItemId, core));
            Assert.Equal(new[] { "first" }, SearchedInWorkspace(server, workspace.DTO.ItemId));
        }
    }
}
