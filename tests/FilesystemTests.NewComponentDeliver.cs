using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using Xunit;

// A component made in a workspace (the New Component dialog's call,
// FilesystemClient.CreateNewComponentForWorkspace), given files by sharing a folder into it and
// delivered on the workspace node (DeliverOperation): the stream on the server holds it, and a
// workspace made there from the stream's components loads its files.
public partial class FilesystemTests
{
    // A component made in the workspace loaded in the sandbox, its folder (a file with the text)
    // shared into it, checked in and delivered on the workspace node: the component's id.
    static string DeliveredNewComponent(Server server, string sandbox, string workspace, string name, string file, string text)
    {
        Workspace ws = ScmClient.DefaultInstance.GetWorkspace(server.Repository, workspace, null).Workspace;
        string made = FilesystemClient.DefaultInstance.CreateNewComponentForWorkspace(server.Repository, ws, name, null)
            .Cast<ComponentWorkingCopy>().Single(c => c.Name == name).ItemId;
        string folder = Path.Combine(sandbox, name.ToLowerInvariant());
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, file), text);
        Component component = ScmClient.DefaultInstance.GetComponentByIdFromWorkspace(server.Repository, workspace, made, null);
        FilesystemClient.DefaultInstance.ShareToComponent(sandbox, server.Repository, ws, component, false, new[] { folder }, null, null);
        CheckIn(Client(sandbox), sandbox, folder, name);
        ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions();
        Assert.True(new DeliverOperation(new List<WorkspaceArtifact> { (WorkspaceArtifact)NodeArtifact(sandbox, workspace) }, new List<ComponentArtifact>(),
            new List<BaselineArtifact>(), new List<ChangeSetArtifact>()).Run(null));
        return made;
    }

    [Fact]
    public void ANewComponentDeliveredIsInTheStreamOnTheServerAndAWorkspaceOfTheStreamLoadsIt()
    {
        using (var server = new Server("new-component-deliver"))
        {
            string mine = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core).DTO.ItemId, sandbox = NewSandbox("new-component-deliver");
            server.Load(sandbox, mine, core);
            string docs = DeliveredNewComponent(server, sandbox, mine, "Docs", "guide.txt", "read me");

            List<string> onServer = ScmClient.DefaultInstance.GetComponentIdsByWorkspace(server.Repository, main.DTO.ItemId, null);
            Assert.Contains(docs, onServer);
            string late = ScmClient.DefaultInstance.CreateWorkspace(server.Repository, "Late", null, main.DTO, onServer, null).Workspace.ItemId;
            Assert.Equal(new[] { "guide.txt=read me" }, Loaded(server, "new-component-deliver-late", late, docs));
        }
    }
}
