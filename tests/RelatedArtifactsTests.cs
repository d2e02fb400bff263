/*
 * Drives the file-to-artifact link flow end to end through the filesystem daemon, the server's
 * registered link types and providers, and private static steps of
 * RelatedArtifactsLinkedToFileCommandHandler reached by reflection. Each test registers what the
 * server should offer, opens a daemon on a fresh sandbox with DaemonFor, and checks a file in with
 * CheckedInFile. It then runs the handler's steps in the order its commands take them: link types,
 * property update, listing in a global configuration, then removal. The sandbox is always
 * disconnected in a finally block, so a failed assertion does not leave its daemon connection
 * open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.ibm.team.calm.foundation.rest.dto;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.service.rest.internalimpl;
using com.ibm.team.scm.client;
using com.ibm.team.scm.dto2;
using com.ibm.team.scm.ui.gc;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.util;
using com.ibm.team.vs.@internal.service.dto;
using com.ibm.team.vs.service;
using Stubs;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The related artifacts of a file (RelatedArtifactsLinkedToFileCommandHandler's Add, Open and
    /// Remove Related Artifacts): the link types and providers the daemon reads from the stand-in
    /// server, the provider's picker, the link written with the file's properties, listed in a
    /// global configuration and removed, and the linked artifacts' compact renderings; the project
    /// area the add finds for a file.
    /// </summary>
    public partial class WorkItemScmClientTests
    {
        /// <summary>
        /// The plain artifact URI. Listings append the global configuration to it as a query, and
        /// compact renderings report it back without that query.
        /// </summary>
        private const string Requirement = "http://127.0.0.1:1/rm/requirements/1";
        /// <summary>
        /// The global configuration saved as the user's earlier pick. Its URL-encoded form becomes
        /// the oslc_config.context value on listed links.
        /// </summary>
        private const string Configuration = "http://127.0.0.1:1/gc/configuration/3";

        // The handler's own steps that need no window (its dialogs and progress viewers need WPF,
        // which Mono lacks).
        private static object Handler(string method, params object[] args)
        {
            // Finds the method by exact name among non-public static members only. A wrong name
            // gives a null MethodInfo and a NullReferenceException. An exception thrown inside the
            // step arrives wrapped in a TargetInvocationException.
            return typeof(RelatedArtifactsLinkedToFileCommandHandler).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        // The open/remove dialog's request for the file's links, in the global configuration picked.
        private OslcFileLinkDTO[] LinksOf(IFilesystemRestClient client, string file, GlobalContextComboData selected, params string[] options)
        {
            // Asks for one path, so the daemon returns one result per path and only element 0 is
            // read. The options strings pick which link directions are listed.
            ParmsGetRelatedArtifacts parms = new ParmsGetRelatedArtifacts
            {
                fullResourcePaths = new[] { file }, gcContext = selected.Context.LocationUri, options = options, repositoryURI = repository.ServerInfo.PublicUri,
            };
            // RelatedArtifacts of that single result. An empty array means the file has no links
            // of the asked directions.
            return client.getRelatedArtifacts(parms, null)[0].RelatedArtifacts;
        }

        // A file checked in to the workspace "_ws" + name, its component loaded into the sandbox.
        private string CheckedInFile(string sandbox, string name)
        {
            // The workspace, component and root folder ids all come from name. "Area" gives
            // "_wsArea", the id the third test targets before this load. The component's folder in
            // the sandbox is "comp".
            FilesystemClient.DefaultInstance.LoadWorkspace(sandbox, repository, "_ws" + name,
                new[] { new FilesystemClient.FoldersInComponent("_c" + name, new[] { "_root" + name }) }, false, false, "comp", null);
            // The file must exist on disk before check-in. The check-in picks it up by its full
            // path.
            string file = Path.Combine(sandbox, "comp", "login.cs");
            File.WriteAllText(file, "class Login {}");
            // Checks in as a new change set so the file has a repository state. Its share and
            // properties are read later from that state.
            FilesystemClient.DefaultInstance.CheckInChanges(sandbox, new ParmsCheckInChanges
            {
                paths = new[] { new ParmsCheckInShareablesRequest { sandboxPath = sandbox, resourcesToCheckIn = new[] { file }, newChangeSetComment = "login" } },
            }, null);
            // Returns the absolute path. Callers turn it into a sandbox-relative path where the
            // handler's steps want one.
            return file;
        }

        [Fact]
        public void ARelatedArtifactLinkOfAFileIsAddedListedAndRemoved()
        {
            // Registers the link type on the server before the daemon starts, so getLinkTypes can
            // list it for any shared file.
            OslcServices oslc = new OslcServices(server);
            oslc.AddFileLinkType(OslcUtil.FILE_TO_REQUIREMENT_LINKTYPE_ID, "Implements Requirement", "requirement.gif");
            string sandbox;
            // sandbox comes back through the out parameter and is the key for every later
            // FSServiceInterfaceManager call and for the disconnect.
            IFilesystemRestClient client = DaemonFor("related", out sandbox);
            try
            {
                string file = CheckedInFile(sandbox, "Related");

                // Add Related Artifacts: the file's link types, then the requirement picked added.
                FileLinkTypeDTO linkType = Assert.Single(client.getLinkTypes(new ParmsGetLinkTypes { fullResourcePath = file }, null));
                // Only one link type was registered, so Assert.Single also proves nothing else is
                // offered.
                Assert.Equal("Implements Requirement", linkType.LinkTypeLabel);
                // AddOslcLinks: the file's property update with the link, sent by UpdateOslcLinks' worker.
                ParmsResourcePropertyUpdates updates = (ParmsResourcePropertyUpdates)Handler("GetResourcePropertyUpdates", sandbox, FilesystemClient.DefaultInstance.GetRelativePath(file, sandbox));
                // GetResourcePropertyUpdates yields one change entry for the one relative path.
                // The link is set on element 0 from the listed type's id, instance, icon and
                // label.
                updates.resourcePropertyChanges[0].oslcLinksAdditions = new[] { new ParamsAddOSLCLink
                {
                    linkTypeID = linkType.LinkTypeID, linkTypeInstanceId = linkType.LinkTypeInstance, linkTypeIcon = linkType.LinkTypeIcon, linkTypeLabel = linkType.LinkTypeLabel,
                    relatedArtifactUri = Requirement,
                } };
                // Posts through the sandbox's own client rather than the test's client. This is
                // the call that writes the link into the file's properties.
                FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, null).postResourceProperties(updates, null);

                // Open Related Artifacts in a global configuration the user picked before.
                GlobalContextPreferenceManager preferences = new GlobalContextPreferenceManager(sandbox);
                // Saving the context first makes FetchGlobalContexts return it as the selected
                // entry. Its LocationUri is then what LinksOf sends as gcContext.
                preferences.SaveGlobalContext(new GlobalContext(sandbox, Configuration, "Release 1"));
                GlobalContextComboData selected;
                GlobalContextUtil.FetchGlobalContexts(preferences, out selected);
                // Both directions are asked for, yet only the one outgoing link was written, so
                // the result is a single link.
                OslcFileLinkDTO link = Assert.Single(LinksOf(client, file, selected, "OUTGOING_LINKS", "INCOMING_LINKS"));
                Assert.Equal(Requirement + "?oslc_config.context=" + System.Net.WebUtility.UrlEncode(Configuration), link.RelatedArtifactUrl, ignoreCase: true);
                Assert.Equal("Implements Requirement", link.RelationshipDisplayName);
                Assert.Equal(OslcUtil.FILE_TO_REQUIREMENT_LINKTYPE_ID, link.OslcRelationshipUri);

                // Remove Related Artifacts of the link selected in its dialog.
                updates = (ParmsResourcePropertyUpdates)Handler("GetResourcePropertyUpdates", sandbox, FilesystemClient.DefaultInstance.GetRelativePath(file, sandbox));
                // Fresh updates are built for the removal, so the earlier addition is not sent
                // again. The removal names the link by the URL as listed, context query included.
                updates.resourcePropertyChanges[0].oslcLinksRemovals = new[] { new ParamsRemoveOSLCLink { oslcRelationshipUri = link.OslcRelationshipUri, relatedArtifactUri = link.RelatedArtifactUrl } };
                FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandbox, null).postResourceProperties(updates, null);

                // Listing outgoing links again in the same configuration proves the removal
                // reached the file.
                Assert.Empty(LinksOf(client, file, selected, "OUTGOING_LINKS"));
            }
            finally
            {
                // Runs even when an assertion fails, so each test leaves no daemon connection
                // behind.
                FSServiceInterfaceManager.DefaultInstance.Disconnect(sandbox, null);
            }
        }

        [Fact]
        public void ARelatedArtifactsPickerAndCompactRenderingLoad()
        {
            OslcServices oslc = new OslcServices(server);
            const string services = "http://127.0.0.1:1/rm/services.xml";
            // A provider for project area "_pa1" and the requirement link type. Its services
            // document URL is what the pickers below hang on.
            oslc.AddProvider("_pa1", OslcUtil.FILE_TO_REQUIREMENT_LINKTYPE_ID, "Requirements (Project One)", services);
            // Two pickers under one services document, one for creating and one for selecting.
            // IsCreateRequestTrue decides between them later.
            oslc.AddPicker(services, "CREATION", "New requirement", "http://127.0.0.1:1/rm/create", "600", "500");
            oslc.AddPicker(services, "SELECTION", "Select requirement", "http://127.0.0.1:1/rm/select", "640", "480");
            // The global configuration dialog the daemon offers for the server's repository URI.
            oslc.AddGlobalConfigurationDialog("Select configuration", "http://127.0.0.1:1/gc/select", "500", "300");
            // Registered with a title and icon so its compact rendering can be fetched. The
            // unregistered URI asked for later gets no such entry.
            oslc.AddArtifact(Requirement, "1: Users log in", "http://127.0.0.1:1/rm/requirement.gif");
            string sandbox;
            IFilesystemRestClient client = DaemonFor("picker", out sandbox);
            try
            {
                // Add Related Artifacts: the project's providers for the link type, then the
                // selection picker of the one picked.
                OslcUtil.OslcRequest request = new OslcUtil.OslcRequest { RepositoryUri = server.RepositoryUri, ProjectAreaId = "_pa1", LinkTypeID = OslcUtil.FILE_TO_REQUIREMENT_LINKTYPE_ID };
                // GetOslcRequestInfo lists the providers of this project area and link type, and
                // exactly one was registered.
                AssociateChangeRequestInfoDTO provider = Assert.Single(OslcUtil.GetOslcRequestInfo(request, new NullProgressMonitor()));
                Assert.Equal("Requirements (Project One)", provider.ProjectLinkLabel);
                // Looks up the picker through the provider's service URL. With IsCreateRequestTrue
                // false, the SELECTION picker is chosen over the CREATION one.
                PickerDescriptionDTO picker = OslcUtil.GetOslcPicker(new OslcUtil.OslcPickerInfo
                {
                    LinkUri = provider.ProjectLinkTargetServiceUrl, LinkTypeID = request.LinkTypeID,
                    OslcDataInput = new OslcUtil.OslcDataInput { ConsumerRepoUri = server.RepositoryUri, IsCreateRequestTrue = false },
                }, null);
                // These values match only the selection picker (the creation one is /rm/create,
                // 600 wide), so they show which of the two was chosen.
                Assert.Equal("http://127.0.0.1:1/rm/select", picker.Url);
                Assert.Equal("640", picker.WidthHint);

                // Open Related Artifacts: the global configuration picker, then the links' renderings.
                OslcDialog_DTO dialog = Assert.Single(client.getGlobalConfigurationDialogs(new ParmsGlobalConfigurationDialog { repositoryUris = new[] { server.RepositoryUri } }, null));
                Assert.Equal("http://127.0.0.1:1/gc/select", dialog.DialogUri);
                // A typed REST interface on the logged-in repository connection, separate from the
                // filesystem daemon's client.
                IVSClientService vs = RepositoryRestServiceProxy.DefaultInstance.GetServiceInterfaceManagerForRepository(repository).GetModeledRestServiceInterface<IVSClientService>();
                // Results come back in request order. The first URI carries the configuration
                // query, and the second names an artifact the server has no entry for.
                CompactRenderingRepresentationDTO[] renderings = vs.getCompactRenderingRepresentations(new ParamsGetCompactRenderingRepresentrations
                {
                    uri = new[] { Requirement + "?oslc_config.context=" + System.Net.WebUtility.UrlEncode(Configuration), "http://127.0.0.1:1/rm/requirements/404" },
                }, null);
                // About is the artifact URI without the oslc_config.context query that was asked
                // with.
                Assert.Equal(Requirement, renderings[0].About);
                Assert.Equal("1: Users log in", renderings[0].Title);
                Assert.Null(renderings[0].Error);
                // An unknown artifact still yields an entry, with Error set, instead of shortening
                // the array or failing the call.
                Assert.NotNull(renderings[1].Error);
            }
            finally
            {
                FSServiceInterfaceManager.DefaultInstance.Disconnect(sandbox, null);
            }
        }

        [Fact]
        public void AddRelatedArtifactsFindsTheProjectAreaOfAFileInAWorkspaceFlowingToItsStream()
        {
            // Registering the process services lets the server answer project area lookups.
            // AddProjectArea returns the new area's id.
            ProcessServices process = new ProcessServices();
            process.Register(server);
            string area = process.AddProjectArea("Project One");
            // Creates stream "Main" owned by the project area. Its workspace item id becomes the
            // flow target below.
            string stream = ScmClient.DefaultInstance.CreateStream(repository, area, "ProjectArea", "Main", null, new List<string>(), null, null).Workspace.ItemId;
            string sandbox;
            IFilesystemRestClient client = DaemonFor("related-area", out sandbox);
            try
            {
                // Sets the flow target of "_wsArea" to the stream. This is the id
                // CheckedInFile("Area") loads, so the file's workspace flows to an area-owned
                // stream.
                client.postSetWorkspaceTarget(new ParmsWorkspaceTarget
                {
                    activeWorkspace = new ParmsWorkspace { repositoryUrl = server.RepositoryUri, workspaceItemId = "_wsArea" },
                    targetWorkspace = new ParmsWorkspace { repositoryUrl = server.RepositoryUri, workspaceItemId = stream },
                }, null);
                string file = CheckedInFile(sandbox, "Area");

                // The handler's steps before its dialogs: the file's share, its repository, then
                // the project area of the share's workspace (through its flow target's owner).
                ResourcePropertiesDTO properties = FilesystemClient.DefaultInstance.GetResourcePropertiesFromOSPath(file, null);
                // The share's repository id picks the repository connection. Its URI is what
                // FetchProjectArea receives.
                var shared = TeamRepositoryClient.DefaultInstance.GetTeamRepositoryById(properties.Share.RepositoryId);

                // ContextItemId is the file's workspace. The handler follows its flow target to
                // the stream and returns the stream owner's id. A null sandbox gives the general
                // filesystem client.
                Assert.Equal(area, Handler("FetchProjectArea", shared.ConnectionInfo.RepositoryURI, properties.Share.ContextItemId,
                    FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(null), new NullProgressMonitor()));
            }
            finally
            {
                FSServiceInterfaceManager.DefaultInstance.Disconnect(sandbox, null);
            }
        }
    }
}
