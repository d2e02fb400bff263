using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common;
using Xunit;

// A workspace's load is remembered after its sandbox's daemon has ended.
public partial class FilesystemTests
{
    // The Load wizard's load (LoadWizardData.LoadWorkspace, whose pages are WPF) makes its
    // sandbox current first, which ends the daemon of the sandbox current before; its validation of
    // a later load of the first workspace still names the first sandbox.
    [Fact]
    public void ValidatingALoadNamesASandboxWhoseDaemonHasEnded()
    {
        using (var server = new Server("loads-remembered"))
        {
            WorkspaceWorkingCopy workspace = server.WorkspaceOnStream(out StreamWorkingCopy main, out string core);
            WorkspaceWorkingCopy other = FilesystemClient.DefaultInstance.CreateWorkspace(server.Repository, "Other", null, main.DTO, new List<string> { core }, null);
            server.Scm.AddFileVersion(workspace.DTO.ItemId, core, "/a.txt", "a", null);
            server.Scm.AddFileVersion(other.DTO.ItemId, core, "/b.txt", "b", null);
            string first = NewSandbox("loads-remembered-first"), second = NewSandbox("loads-remembered-second"), third = NewSandbox("loads-remembered-third");
            try
            {
                SyncCache.Instance.SetCurrentCopyFileArea(first, null);
                FilesystemClient.DefaultInstance.LoadWorkspace(first, server.Repository, workspace.DTO.ItemId, null, true, false, null, null);
                SyncCache.Instance.SetCurrentCopyFileArea(second, null);
                FilesystemClient.DefaultInstance.LoadWorkspace(second, server.Repository, other.DTO.ItemId, null, true, false, null, null);
                Assert.DoesNotContain(first, FSServiceInterfaceManager.DefaultInstance.GetLocalFileAreas());

                var warned = Assert.Single(FilesystemClient.DefaultInstance.ValidateLoadWorkspace(third, server.Repository, workspace.DTO.ItemId, null, null, null).MultipleSandboxLoads);

                Assert.Equal(new[] { "Mine", first, Environment.MachineName },
                    new[] { warned.RemoteLoadConflictWorkspaceName, warned.RemoteLoadConflictPath, warned.RemoteLoadConflictHostName });
            }
            finally
            {
                SyncCache.Instance.UnsetCurrentCopyFileArea(null);
            }
        }
    }
}
