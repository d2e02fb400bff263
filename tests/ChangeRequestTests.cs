using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.filesystem.ui;
using com.ibm.team.scm.rich.rest.dto;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// Pending Changes' change-request links (in its tree) and their removal
    /// (RemoveChangeRequestOperation, as the RemoveChangeRequest handler creates it from the link's
    /// node): the link on the daemon's change set and the back link on the change request, which
    /// the stand-in server's proxy reaches.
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
        public void AChangeRequestLinkShowsInPendingChangesAndIsRemovedFromItsChangeSet()
        {
            OslcServices oslc = new OslcServices(server);
            string request = "http://127.0.0.1:1/cm/defect/7";
            oslc.AddChangeRequest(request, "Crash on start");
            string sandbox;
            IFilesystemRestClient client = DaemonFor("changerequest", out sandbox);
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, repository, "_wsCR", new[] { new FilesystemClient.FoldersInComponent("_cCR", new[] { "_rootCR" }) }, false, false, "comp", null);
            File.WriteAllText(Path.Combine(sandbox, "comp", "a.txt"), "one");
            string changeSet = FilesystemTests.CheckIn(client, sandbox, Path.Combine(sandbox, "comp", "a.txt"), "fix crash");
            string changeSetUri = server.RepositoryUri + "resource/itemOid/com.ibm.team.scm.ChangeSet/" + changeSet;
            client.postAddChangeRequest(new ParmsPostAddChangeRequest { repositoryUrl = server.RepositoryUri, changeSetId = changeSet, targetOslcResourceUri = request, targetLabel = "7: Crash on start" }, null);
            ChangeRequestUtils.TryAddBackLink(server.RepositoryUri, request, changeSetUri, "fix crash");
            Assert.Equal(new[] { changeSetUri }, oslc.TrackedBy(request));

            // The link's node under its change set in Pending Changes, and what RemoveChangeRequest
            // (the handler of its menu) runs for it.
            PCTreeItem node = Assert.Single(FilesystemTests.NextView(sandbox), n => n.Type == PCTreeItemType.BaselineSetMultiRepoElement);
            Assert.Equal("7: Crash on start", node.Name);
            ScmOslcLink link = (ScmOslcLink)node.Handle;
            ChangeSetSyncDTO owner = node.FindHandleOfType<ChangeSetSyncDTO>();
            Assert.Equal(changeSet, owner.ChangeSetItemId);
            ScmChangeSetList selected = new ScmChangeSetList { ChangeSets = new[] { new ScmChangeSet { ItemId = owner.ChangeSetItemId, OslcLinks = new[] { link } } } };
            Assert.True(new RemoveChangeRequestOperation(null, selected, new List<ScmOslcLink> { link }, owner.RepositoryUrl, "Remove").Run(null));

            Assert.Empty(oslc.TrackedBy(request));
            Assert.DoesNotContain(FilesystemTests.NextView(sandbox), n => n.Type == PCTreeItemType.BaselineSetMultiRepoElement);
        }

        // A change set comment with a quote, an ampersand and a '<'
        // (ChangeRequestUtils.TryAddBackLink's PUT).
        [Fact]
        public void ABackLinkIsAddedForAChangeSetWhoseCommentHoldsXmlCharacters()
        {
            OslcServices oslc = new OslcServices(server);
            string request = "http://127.0.0.1:1/cm/defect/8";
            oslc.AddChangeRequest(request, "Crash on save");
            string changeSetUri = server.RepositoryUri + "resource/itemOid/com.ibm.team.scm.ChangeSet/_csXml";
            ChangeRequestUtils.TryAddBackLink(server.RepositoryUri, request, changeSetUri, "fix \"save\" & <load>");
            Assert.Equal(new[] { changeSetUri }, oslc.TrackedBy(request));
        }
    }
}
