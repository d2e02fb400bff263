using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using Xunit;

// A component new in the flow target (made in another workspace and delivered to the stream),
// accepted on its incoming node in the Pending Changes view (WorkspaceUpdateByAcceptOperation,
// as AcceptHandler runs it): the workspace holds it, on the server too (at the stream's
// baseline of it), and a later load of the workspace has its files.
public partial class FilesystemTests
{
    [Fact]
    public void AcceptOnAComponentNewInTheFlowTargetAddsItToTheWorkspace()
    {
        using (var server = new Server("new-component-accept"))
        {
            string maker = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core).DTO.ItemId, sandbox = NewSandbox("new-component-accept");
            string mine = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, "Mine", null, main.DTO, new List<string> { core }, null).DTO.ItemId;
            string box = NewSandbox("new-component-accept-mine");
            server.Load(box, mine, core);
            server.Load(sandbox, maker, core);
            string gates = DeliveredNewComponent(server, sandbox, maker, "Gates", "gate.txt", "open");
            Assert.True(SyncedComponent(box, mine, gates).TargetAddedType);
            // A newer baseline the stream doesn't stand at: the accept takes the stream's.
            Assert.True(new CreateBaselineOperation(new List<ComponentArtifact> { Synced(sandbox, maker, gates) }, "Later", null).Run(null));

            var accepting = (ComponentArtifact)NodeArtifact(box, mine, gates);
            Assert.True(new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact>(), new List<ComponentArtifact> { accepting }, new List<BaselineArtifact>(), new List<ChangeSetArtifact>()).Run(null));
            Assert.Contains(gates, ScmClient.DefaultInstance.GetComponentIdsByWorkspace(server.Repository, mine, null));
            Assert.Equal(CurrentBaseline(server, main.DTO.ItemId, gates), CurrentBaseline(server, mine, gates));
            Assert.False(SyncedComponent(box, mine, gates).TargetAddedType);
            Assert.Empty(SyncedComponent(box, mine, gates).IncomingChangeSetsAfterBasis);
            Assert.Equal(new[] { "gate.txt=open" }, Loaded(server, "new-component-accept-late", mine, gates));
        }
    }
}
