using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using com.ibm.team.scm;
using com.ibm.team.scm.client;
using Stubs;
using Xunit;

namespace Client.Tests
{
    // Transfer Locks (TransferLocksMenuContribution on the locks a lock search finds,
    // TransferLocksOperation) through the stand-in daemon, of a lock taken through the client
    // (Pending Changes' Lock): the next search finds the lock held by the user it was given to, and
    // a lock the user doesn't hold is not transferred.
    public partial class WorkItemScmClientTests
    {
        [Fact]
        public void LocksFoundInAStreamTransferToAnotherUser()
        {
            var process = new ProcessServices();
            process.Register(server);
            process.AddContributor("alice", "Alice Example", "alice@example.org");
            string core = scm.AddComponent("Core", "com.ibm.team.process", "ProjectArea", "_pa1");
            string stream = ScmClient.DefaultInstance.CreateStream(repository, "_pa1", "ProjectArea", "Main", null, new List<string> { core }, null, null).Workspace.ItemId;
            string sandbox;
            DaemonFor("transfer", out sandbox);
            try
            {
                string mine = FilesystemClient.DefaultInstance.CreateWorkspace(repository, "Mine", null, new Workspace { ItemId = stream }, new List<string> { core }, null).DTO.ItemId;
                FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, repository, mine, new[] { new FilesystemClient.FoldersInComponent(core, new[] { "_root" + core }) }, false, false, "comp", null);
                File.WriteAllText(Path.Combine(sandbox, "comp", "a.txt"), "one");
                FileItemWrapper file = FilesystemTests.PendingFile(sandbox, "a.txt");
                Assert.True(new LockResourcesOperation(new List<FileItemWrapper> { file }).Run(null));

                var search = new LocksSearchData("locks", new Dictionary<string, string> { { stream, server.RepositoryUri } });
                search.Compute(null);
                LockWrapper held = ((LockViewObject)Assert.Single(search.SearchEntries)).Lock;
                ContributorWorkingCopy alice = Assert.Single(ProcessClient.DefaultInstance.GetContributors("Alice%", ContributorSearchField.NAME, false, false, true, null, repository, null));

                Assert.True(new TransferLocksOperation(null, new List<LockWrapper> { held }, alice).Run(null));

                search.Compute(null);
                LockWrapper transferred = ((LockViewObject)Assert.Single(search.SearchEntries)).Lock;
                Assert.Equal(alice.ItemId, transferred.ContributorItemId);
                Assert.Equal(file.FileItemId, transferred.FileItemId);

                // The user no longer holds it: transferring it again (from the search's rows before
                // the transfer, which still name the user) is refused and it stays alice's.
                Assert.False(new TransferLocksOperation(null, new List<LockWrapper> { held }, alice).Run(null));
                search.Compute(null);
                Assert.Equal(alice.ItemId, ((LockViewObject)Assert.Single(search.SearchEntries)).Lock.ContributorItemId);
            }
            finally
            {
                FSServiceInterfaceManager.DefaultInstance.Disconnect(sandbox, null);
            }
        }
    }
}
