using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.scm.rich.rest.dto;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Pending Changes' removal of a change-request link (013's operation, as 005's handler
    /// creates it): the link on the daemon's change set and the back link on the change request,
    /// which the stand-in server's proxy reaches.
    /// </summary>
    public partial class WorkItemScmClientTests
    {
        // A sandbox's daemon, logged in to the stand-in server as bob.
        private IFilesystemRestClient DaemonFor(string name, out string sandbox)
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(FilesystemTests).TypeHandle);
            sandbox = Path.GetFullPath(Path.Combine(Environment.GetEnvironmentVariable("SCM_CONFIG_DIRECTORY"), "..", "wiscm-" + name));
            Directory.CreateDirectory(sandbox);
            IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, null);
            client.postLogin(new ParmsLogin { repositoryUrl = server.RepositoryUri, userId = "bob", password = "pw" }, null);
            return client;
        }

        [Fact]
        public void AChangeRequestLinkIsRemovedFromAChangeSet()
        {
            OslcServices oslc = new OslcServices(server);
            string request = "http://127.0.0.1:1/cm/defect/7";
            oslc.AddChangeRequest(request, "Crash on start");
            string sandbox;
            IFilesystemRestClient client = DaemonFor("changerequest", out sandbox);
            try
            {
                ParmsWorkspace ws = new ParmsWorkspace { repositoryUrl = server.RepositoryUri, workspaceItemId = "_wsCR" };
                string changeSet = FilesystemClient.DefaultInstance.CreateChangeSet(sandbox, new ParmsCreateChangeSet { workspace = ws, componentItemId = "_cCR", comment = "fix crash" }, null).ChangeSetItemId;
                string changeSetUri = server.RepositoryUri + "resource/itemOid/com.ibm.team.scm.ChangeSet/" + changeSet;
                client.postAddChangeRequest(new ParmsPostAddChangeRequest { repositoryUrl = server.RepositoryUri, changeSetId = changeSet, targetOslcResourceUri = request, targetLabel = "7: Crash on start" }, null);
                ChangeRequestUtils.TryAddBackLink(server.RepositoryUri, request, changeSetUri, "fix crash");
                Assert.Equal(new[] { changeSetUri }, oslc.TrackedBy(request));
                Assert.Equal("7: Crash on start", Assert.Single(Assert.Single(client.getChangeSets(new ParmsGetChangeSets { changeSetItemIds = new[] { changeSet } }, null)).OslcLinks).LocalDescription);

                // What RemoveChangeRequest (the Pending Changes handler) runs for the selected link.
                ScmOslcLink link = new ScmOslcLink { TargetUri = request, TargetComment = "7: Crash on start" };
                ScmChangeSetList selected = new ScmChangeSetList { ChangeSets = new[] { new ScmChangeSet { ItemId = changeSet, OslcLinks = new[] { link } } } };
                Assert.True(new RemoveChangeRequestOperation(null, selected, new List<ScmOslcLink> { link }, server.RepositoryUri, "Remove").Run(null));

                Assert.Empty(oslc.TrackedBy(request));
                Assert.Empty(Assert.Single(client.getChangeSets(new ParmsGetChangeSets { changeSetItemIds = new[] { changeSet } }, null)).OslcLinks);
            }
            finally
            {
                FSServiceInterfaceManager.DefaultInstance.Disconnect(sandbox, null);
            }
        }
    }
}
