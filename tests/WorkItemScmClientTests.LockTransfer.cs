using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.client;
using Stubs;
using Xunit;

namespace Client.Tests
{
    // Transfer Locks (029's menu on the locks a lock search finds, 013's operation) through the
    // stand-in daemon: the next search finds the lock held by the user it was given to, and a lock
    // the user doesn't hold is not transferred.
    public partial class WorkItemScmClientTests
    {
        [Fact]
        public void LocksFoundInAStreamTransferToAnotherUser()
        {
            var process = new ProcessServices();
            process.Register(server);
            process.AddContributor("alice", "Alice Example", "alice@example.org");
            string bob = TeamPlatform.GetTeamRepositoryClient().GetCurrentLoggedInContributor(repository).ItemId;
            scm.AddLock("_stTransfer", "_cTransfer", bob, "_fileTransfer");
            string sandbox;
            DaemonFor("transfer", out sandbox);
            try
            {
                var search = new LocksSearchData("locks", new Dictionary<string, string> { { "_stTransfer", server.RepositoryUri } });
                search.Compute(null);
                LockWrapper held = ((LockViewObject)Assert.Single(search.SearchEntries)).Lock;
                ContributorWorkingCopy alice = Assert.Single(ProcessClient.DefaultInstance.GetContributors("Alice%", ContributorSearchField.NAME, false, false, true, null, repository, null));

                Assert.True(new TransferLocksOperation(null, new List<LockWrapper> { held }, alice).Run(null));

                search.Compute(null);
                LockWrapper transferred = ((LockViewObject)Assert.Single(search.SearchEntries)).Lock;
                Assert.Equal(alice.ItemId, transferred.ContributorItemId);
                Assert.Equal("_fileTransfer", transferred.FileItemId);

                // The user no longer holds it: transferring it again is refused and it stays alice's.
                Assert.False(new TransferLocksOperation(null, new List<LockWrapper> { transferred }, alice).Run(null));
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
