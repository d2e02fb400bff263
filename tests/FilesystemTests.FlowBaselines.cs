using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.editors;
using Xunit;

// Deliver and Accept on a workspace or component node of the Pending Changes view (its
// DeliverHandler and AcceptHandler collect the node's artifact and run DeliverOperation or
// WorkspaceUpdateByAcceptOperation) against the stand-in daemon: the baselines of the workspace or
// component flow with its change sets, on the stand-in repository server too.
public partial class FilesystemTests
{
    // The sandbox's node of the workspace, or of its component, in the Pending Changes view.
    static PCTreeItem Node(string sandbox, string workspaceItemId, string componentItemId = null)
    {
        return NextView(sandbox).Single(n => componentItemId == null
            ? n.Handle is WorkspaceSyncDTO w && w.WorkspaceItemId == workspaceItemId
            : n.Handle is ComponentSyncDTO c && c.ComponentItemId == componentItemId && ((WorkspaceSyncDTO)n.Parent.Handle).WorkspaceItemId == workspaceItemId);
    }

    // The artifact of the node, as the handlers collect it.
    static PendingChangesArtifact NodeArtifact(string sandbox, string workspaceItemId, string componentItemId = null)
    {
        return Node(sandbox, workspaceItemId, componentItemId).ToArtifact();
    }

    // A stream of two components (Core, Extra; Core's files under "comp", Extra's under "extra") and
    // two workspaces of it (Mine, Theirs) loaded in sandboxes of their own; Theirs checks in a change
    // to each component, makes a baseline of each and delivers on its workspace node: its baselines.
    static BaselineDTO[] DeliveredFromTheirs(Server server, string name, out StreamWorkingCopy main, out string[] components, out string[] workspaces, out string[] sandboxes)
    {
        server.WorkspaceOnStream(out main, out string core);
        var add = new ComponentEditChanges { ComponentChangesPresent = true };
        add.NewComponents.Add("Extra");
        components = new[] { core, FilesystemClient.DefaultInstance.SaveChangesToWorkspace(server.Repository, main.DTO.ItemId, "Main", null, true, null, null, null, null, add, null, null, null, null)
            .Components.Single(c => c.ItemId != core).ItemId };
        sandboxes = new[] { NewSandbox(name + "-mine"), NewSandbox(name + "-theirs") };
        workspaces = new string[2];
        for (int i = 0; i < 2; i++)
        {
            workspaces[i] = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, i == 0 ? "Mine" : "Theirs", null, main.DTO, components.ToList(), null).DTO.ItemId;
            server.Load(sandboxes[i], workspaces[i], core);
            FilesystemClient.DefaultInstance.LoadWorkspace(sandboxes[i], server.Repository, workspaces[i],
                new[] { new FilesystemClient.FoldersInComponent(components[1], new[] { "_root" + components[1] }) }, false, false, "extra", null);
        }
        string theirs = sandboxes[1], workspace = workspaces[1];
        CheckIn(Client(theirs), theirs, Write(theirs, "a.txt", "core"), "core change");
        File.WriteAllText(Path.Combine(theirs, "extra", "b.txt"), "extra");
        CheckIn(Client(theirs), theirs, Path.Combine(theirs, "extra", "b.txt"), "extra change");
        var create = new CreateBaselineOperation(components.Select(c => (ComponentArtifact)NodeArtifact(theirs, workspace, c)).ToList(), "Release", null);
        Assert.True(create.Run(null));
        ScmClient.DefaultInstance.AutoLockOptions = ScmClient.DefaultInstance.AutoLockOptions ?? new AutoLockOptions();
        var delivering = (WorkspaceArtifact)NodeArtifact(theirs, workspace);
        Assert.True(new DeliverOperation(new List<WorkspaceArtifact> { delivering }, new List<ComponentArtifact>(), new List<BaselineArtifact>(), new List<ChangeSetArtifact>()).Run(null));
        return create.Result.Baselines;
    }

    [Fact]
    public void DeliverAndAcceptOnAWorkspaceNodeMoveItsBaselines()
    {
        using (var server = new Server("flow-workspace"))
        {
            BaselineDTO[] made = DeliveredFromTheirs(server, "flow-workspace", out StreamWorkingCopy main, out string[] components, out string[] workspaces, out string[] sandboxes);
            Assert.All(made, b => Assert.Equal(b.ItemId, CurrentBaseline(server, main.DTO.ItemId, b.ComponentItemId)));
            Assert.All(components, c => Assert.Empty(SyncedComponent(sandboxes[1], workspaces[1], c).OutgoingBaselines));

            var accepting = (WorkspaceArtifact)NodeArtifact(sandboxes[0], workspaces[0]);
            Assert.True(new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact> { accepting }, new List<ComponentArtifact>(), new List<BaselineArtifact>(), new List<ChangeSetArtifact>()).Run(null));
            Assert.All(made, b => Assert.Equal(b.ItemId, CurrentBaseline(server, workspaces[0], b.ComponentItemId)));
            Assert.All(components, c => Assert.Empty(SyncedComponent(sandboxes[0], workspaces[0], c).IncomingBaselines));
            Assert.Equal("extra", File.ReadAllText(Path.Combine(sandboxes[0], "extra", "b.txt")));

            // A workspace made from the stream now stands at its baselines: none older comes in.
            string late = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, "Late", null, main.DTO, components.ToList(), null).DTO.ItemId, box = NewSandbox("flow-workspace-late");
            server.Load(box, late, components[0]);
            Assert.True(new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact> { (WorkspaceArtifact)NodeArtifact(box, late) }, new List<ComponentArtifact>(), new List<BaselineArtifact>(), new List<ChangeSetArtifact>()).Run(null));
            Assert.All(made, b => Assert.Equal(b.ItemId, CurrentBaseline(server, late, b.ComponentItemId)));
        }
    }

    [Fact]
    public void AcceptOnAComponentNodeTakesOnlyThatComponentsChangesAndBaselines()
    {
        using (var server = new Server("flow-component"))
        {
            BaselineDTO[] made = DeliveredFromTheirs(server, "flow-component", out _, out string[] components, out string[] workspaces, out string[] sandboxes);
            string mine = sandboxes[0], core = components[0], extra = components[1];

            var accepting = (ComponentArtifact)NodeArtifact(mine, workspaces[0], core);
            Assert.True(new WorkspaceUpdateByAcceptOperation(new List<WorkspaceArtifact>(), new List<ComponentArtifact> { accepting }, new List<BaselineArtifact>(), new List<ChangeSetArtifact>()).Run(null));
            Assert.Equal("core", File.ReadAllText(Path.Combine(mine, "comp", "a.txt")));
            Assert.False(File.Exists(Path.Combine(mine, "extra", "b.txt")));
            Assert.Equal(made.Single(b => b.ComponentItemId == core).ItemId, CurrentBaseline(server, workspaces[0], core));
            Assert.Empty(SyncedComponent(mine, workspaces[0], core).IncomingBaselines);
            Assert.Empty(SyncedComponent(mine, workspaces[0], core).IncomingChangeSetsAfterBasis);
            Assert.Equal(made.Single(b => b.ComponentItemId == extra).ItemId, SyncedComponent(mine, workspaces[0], extra).IncomingBaselines.Single().BaselineItemId);
            Assert.Equal("extra change", SyncedComponent(mine, workspaces[0], extra).IncomingChangeSetsAfterBasis.Single().ChangeSetComment);
        }
    }
}
