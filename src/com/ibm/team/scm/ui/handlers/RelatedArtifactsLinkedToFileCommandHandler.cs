using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.ui.utils;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.dto2;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Handler for the Open Related Artifacts and Remove Related Artifacts
    /// context menus provided under the "Linked" submenu of the menu:
    ///    Source Control / More ... / Show Annotate ()
    /// </summary>
    public class RelatedArtifactsLinkedToFileCommandHandler
    {

        #region GetResourceProperties
        /// <summary>
        /// Retrieves the DTO which represents the server's properties for the current selected file
        /// </summary>
        /// <param name="filePath">File path of the selected file</param>
        /// <param name="errorTitle">Title which will be displayed in the Error dialog</param>
        /// <param name="dispatcher">Dispatcher for the currently executing thread</param>
        /// <returns>ResourcePropertiesDTO of the specified file</returns>
        private static ResourcePropertiesDTO GetResourceProperties(string filePath, String errorTitle, Dispatcher dispatcher)
        {
            // Stays null on cancel, on error and for unshared files, so callers treat null as
            // "already reported, stop".
            ResourcePropertiesDTO resourceProperties = null;

            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, SCMUILibraryResources.FetchingResourcesProperties);
            OperationRunner<object, ResourcePropertiesDTO> operation = new OperationRunner<object, ResourcePropertiesDTO>(viewer);
            // Blocking makes Run return only after the completion delegate has run, which is what
            // lets the captured local be read right after.
            operation.IsBlocking = true;

            operation.Run(delegate(object nullObj, IProgressMonitor monitor)
            {
                try
                {
                    // fetch the DTO which represents the server's properties for the current selected file
                    com.ibm.team.filesystem.client.FilesystemClient fsClient = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance;
                    return fsClient.GetResourcePropertiesFromOSPath(filePath, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 100));
                }
                finally
                {
                    monitor.Done();
                }
            },
            null,
            delegate(object nullObj, ResourcePropertiesDTO fileProperty, bool isCancelled, Exception error)
            {
                // A cancel is silent; the null result tells the caller to stop without showing a
                // second message.
                if (isCancelled)
                {
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(errorTitle, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
                    return;
                }

                // A file that exists on disk but is not under source control has no share, so
                // Share would be unusable by the callers; reporting here and returning null keeps
                // them from dereferencing it.
                if (fileProperty.Shared == false)
                {
                    ExceptionHandler.Handle(errorTitle, String.Format(SCMUILibraryResources.ResourceNotSharedErrorMessage, fileProperty.Path), null);
                    return;
                }

                resourceProperties = fileProperty;
                return;
            }
            );
            // Valid only because the operation above is blocking; with a non-blocking runner this
            // would return before the delegate assigns.
            return resourceProperties;
        }

        #endregion GetResourceProperties


        #region Add Related Artifacts
        /// <summary>
        /// Adds a related artifact to the file, used by the WCS command handler
        ///   via warmUpAnnotateInfoAndContinue
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <param name="sandboxPath">Sandbox path</param>
        /// <param name="errorTitle">Title which will be displayed in the Error dialog</param>
        public static void AddRelatedArtifactsToFile(string filePath, String sandboxPath, string errorTitle)
        {
            // The shared repository id and workspace (context) item id both come from the file's
            // server properties, so nothing further can be done without them.
            ResourcePropertiesDTO resourceProperties = GetResourceProperties(filePath, errorTitle, Dispatcher.CurrentDispatcher);
            if (resourceProperties == null)
            {
                return;
            }

            // fetch the repository based on the Repository ID from the properties retrieved
            com.ibm.team.repository.client.ITeamRepositoryClient client = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance;
            // Share.ContextItemId is passed on as the workspace item id used to locate the project
            // area.
            com.ibm.team.repository.common.ITeamRepository repository = client.GetTeamRepositoryById(resourceProperties.Share.RepositoryId);

            AddRelatedArtifactsToFile(repository, resourceProperties.Share.ContextItemId, filePath, sandboxPath, Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// Adds a related artifact to the file, used by the 'Add' button of the Search Panel view
        /// </summary>
        /// <param name="repository">Team Repository</param>
        /// <param name="workspaceItemId">Workspace Item ID</param>
        /// <param name="filePath">File path</param>
        /// <param name="sandboxPath">Sandbox path</param>
        /// <param name="dispatcher">Dispatcher for the currently running thread</param>
        public static void AddRelatedArtifactsToFile(com.ibm.team.repository.common.ITeamRepository repository, String workspaceItemId, string filePath, String sandboxPath, Dispatcher dispatcher)
        {
            // log into the repository
            if (!GlobalContextUtil.LoginToRepository(ref repository, dispatcher))
            {
                return;
            }

            string projectAreaId = null;
            com.ibm.team.filesystem.service.rest.IFilesystemRestClient fsRestClient = null;

            // fetch the Project Area given the current Workspace
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, SCMUILibraryResources.FetchProjectArea);
            OperationRunner<object, string> opFetchProjectArea = new OperationRunner<object, string>(viewer);
            // Each step below reads locals set in the previous step's completion delegate, so
            // every runner must block to keep the steps in order.
            opFetchProjectArea.IsBlocking = true;

            opFetchProjectArea.Run(delegate(object input, IProgressMonitor monitor)
            {
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchProjectArea, 100);

                // Of the 100 units begun, 20 go to obtaining the REST client and 80 to the project
                // area lookup.
                fsRestClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 20));

                // fetch the projectAreaId from repository and workspaceItemId
                return FetchProjectArea(repository.ConnectionInfo.RepositoryURI, workspaceItemId, fsRestClient, new SubProgressMonitor(monitor, 80));
            },
            null,
            delegate(object input, string result, bool isCanceled, Exception exception)
            {
                // The error is shown here but execution falls through; result is then null, so a
                // second, simpler error dialog follows and the method stops at the check below.
                if (exception != null)
                {
                    ExceptionHandler.HandleException(SCMUILibraryResources.FetchProjectArea, SCMUILibraryResources.AddRelatedArtifactsToFile_FetchProjectAreaError, exception);
                }

                projectAreaId = result;
                // A null result also covers workspaces whose flow targets have no project area or
                // team area owner.
                if (projectAreaId == null)
                {
                    MessageDialog.SimpleErrorMessage(null, SCMUILibraryResources.FetchProjectArea, SCMUILibraryResources.AddRelatedArtifactsToFile_FetchProjectAreaError);
                }
            });

            if (projectAreaId == null)
            {
                return;
            }


            // fetch the link types supported for the file
            FileLinkTypeDTO[] linkTypes = null;

            viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, SCMUILibraryResources.AddRelatedArtifactsToFile_FetchLinkTypes);
            OperationRunner<object, FileLinkTypeDTO[]> opFetchLinkTypes = new OperationRunner<object, FileLinkTypeDTO[]>(viewer);
            opFetchLinkTypes.IsBlocking = true;

            opFetchLinkTypes.Run(delegate(object input, IProgressMonitor monitor)
            {
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.AddRelatedArtifactsToFile_FetchLinkTypes, 100);

                // The client fetched for the project area step is fetched again here rather than
                // reused.
                fsRestClient = com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 20));

                com.ibm.team.filesystem.client.rest.parameters.ParmsGetLinkTypes parms = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetLinkTypes();
                parms.fullResourcePath = filePath;

                return fsRestClient.getLinkTypes(parms, new SubProgressMonitor(monitor, 80));
            },
            null,
            delegate(object input, FileLinkTypeDTO[] result, bool isCanceled, Exception exception)
            {
                // An exception leaves result null, which ends the method at the check below.
                if (exception != null)
                {
                    ExceptionHandler.HandleException(SCMUILibraryResources.FetchProjectArea, SCMUILibraryResources.AddRelatedArtifactsToFile_FetchLinkTypes_Error, exception);
                }

                linkTypes = result;
            });

            if (linkTypes == null)
            {
                return;
            }

            // Add throws on a repeated LinkTypeID, so the server is expected to return each link
            // type id once.
            Dictionary<string, FileLinkTypeDTO> mapQueryUriToLinkType = new Dictionary<string, FileLinkTypeDTO>();
            foreach (FileLinkTypeDTO linkType in linkTypes)
            {
                mapQueryUriToLinkType.Add(linkType.LinkTypeID, linkType);
            }

            // display the dialog for the user to pick an artifact
            SelectArtifactRelationshipForLinkTypeDialog addDialog = new SelectArtifactRelationshipForLinkTypeDialog(linkTypes, sandboxPath, repository);
            // The dialog is modal, so the selection read below is final when this returns.
            WPFUtil.ShowModalDialogOverridableByChildren(addDialog);

            bool? dialogResult = addDialog.DialogResult;
            // The test reads as "not true": both false and a null DialogResult (window closed
            // without a result) end the add with nothing changed.
            if (!dialogResult.GetValueOrDefault() == true)
            {
                return;
            }

            // launch the OSLC dialog to fetch the URL of the selected artifact
            OslcUtil.OslcRequest oslcRequest = new OslcUtil.OslcRequest();
            oslcRequest.LinkTypeID = addDialog.SeletectItem.LinkTypeID;
            oslcRequest.LinkTypeInstance = addDialog.SeletectItem.LinkTypeInstance;
            oslcRequest.RepositoryUri = repository.ConnectionInfo.RepositoryURI;
            oslcRequest.ProjectAreaId = projectAreaId;

            oslcRequest.GlobalContextUri = addDialog.SelectedGlobalContext;
            oslcRequest.Dispatcher = dispatcher;

            List<OslcUtil.OslcDataResult> oslcDataList = null;
            viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, SCMUILibraryResources.FetchArtifacts);
            OperationRunner<object, com.ibm.team.filesystem.rest.client.changeset.AssociateChangeRequestInfoDTO[]> op = new OperationRunner<object, com.ibm.team.filesystem.rest.client.changeset.AssociateChangeRequestInfoDTO[]>(viewer);
            op.IsBlocking = true;

            op.Run(delegate(object input, IProgressMonitor monitor)
            {
                return OslcUtil.GetOslcRequestInfo(oslcRequest, monitor);
                
            },
            null,
            delegate(object input, com.ibm.team.filesystem.rest.client.changeset.AssociateChangeRequestInfoDTO[] result, bool isCanceled, Exception exception)
            {
                oslcDataList = OslcUtil.ProcessOslcRequestInfo(oslcRequest, result, isCanceled, exception);
            });

            // An empty or null list covers a cancelled picker, a failed request and a user who
            // chose nothing; in each case no links are written.
            if (oslcDataList == null || oslcDataList.Count == 0)
            {
                return;
            }

            FileLinkTypeDTO queryLinkType = null;
            // The dialog's chosen id is mapped back to the full link type so icon and label can be
            // sent with each new link; an id not offered by the server adds nothing.
            if (!mapQueryUriToLinkType.TryGetValue(addDialog.SeletectItem.LinkTypeID, out queryLinkType))
            {
                return;
            }

            // update the OSLC links
            AddOslcLinks(filePath, sandboxPath, oslcDataList, queryLinkType, dispatcher);
        }

        /// <summary>
        /// Progress split: 20 up front, 50 for workspace details and 50 for the owner lookup as
        /// sub-monitors, plus 40 and 40 reported directly, so the total can exceed the 100 begun.
        /// </summary>
        private static string FetchProjectArea(string repositoryUrl, string workspaceItemId, com.ibm.team.filesystem.service.rest.IFilesystemRestClient client, IProgressMonitor monitor)
        {
            string result = null;
            try
            {
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchProjectArea, 100);
                monitor.Worked(20);

                // fetch the repository
                com.ibm.team.repository.common.ITeamRepository repository = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrl);

                // fetch the Workspace Details using the Workspace ID
                com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO workspaceDetails =
                    com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, workspaceItemId, false, true, new SubProgressMonitor(monitor, 50));
                monitor.Worked(40);

                // Streams carry their owner directly; ordinary workspaces must be resolved through
                // their flow targets.
                if (workspaceDetails.Stream == true)
                {
                    // the Workspace may be a stream - fetch the Project Area from the Stream
                    result = GetProjectAreaForStream(workspaceDetails, new SubProgressMonitor(monitor, 50));
                }
                else
                {
                    // the Workspace may be an Integration Workspace
                    result = GetProjectAreaForWorkspace(workspaceDetails, new SubProgressMonitor(monitor, 50));
                }
                monitor.Worked(40);
            }
            finally
            {
                // Done is called even when a lookup throws, so the monitor is closed before the
                // exception reaches the runner's error delegate.
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// Uploads the OSLC links selected for the current file
        /// </summary>
        /// <param name="oslcDataList">OSLC artifacts selected to be linked to the file</param>
        private static void AddOslcLinks(String filePath, String sandboxPath, List<OslcUtil.OslcDataResult> oslcDataList,
            FileLinkTypeDTO linkType, Dispatcher dispatcher)
        {
            // Every selected artifact gets the same link type, so one request can add several
            // links of one kind.
            List<com.ibm.team.filesystem.client.rest.parameters.ParamsAddOSLCLink> addList =
                new List<com.ibm.team.filesystem.client.rest.parameters.ParamsAddOSLCLink>(oslcDataList.Count);

            foreach (OslcUtil.OslcDataResult oslcData in oslcDataList)
            {
                com.ibm.team.filesystem.client.rest.parameters.ParamsAddOSLCLink param =
                    new com.ibm.team.filesystem.client.rest.parameters.ParamsAddOSLCLink();
                param.linkTypeID = linkType.LinkTypeID;
                param.linkTypeInstanceId = linkType.LinkTypeInstance;
                param.linkTypeIcon = linkType.LinkTypeIcon;
                param.linkTypeLabel = linkType.LinkTypeLabel;

                param.relatedArtifactUri = oslcData.LinkUri;
                addList.Add(param);
            }

            com.ibm.team.filesystem.client.FilesystemClient fsClient = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance;
            // The update request identifies the file by its path relative to the sandbox, not by
            // the absolute OS path.
            String filePath2 = fsClient.GetRelativePath(filePath, sandboxPath);
            com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyUpdates updates = GetResourcePropertyUpdates(sandboxPath, filePath2);
            // Index 0 is the single change entry built by GetResourcePropertyUpdates.
            updates.resourcePropertyChanges[0].oslcLinksAdditions = addList.ToArray();

            UpdateOslcLinks(updates, sandboxPath, SCMUILibraryResources.AddOslcLinksProgress, SCMUILibraryResources.AddOslcLinks, SCMUILibraryResources.AddOslcLinksError, dispatcher);
        }

        /// <summary>
        /// Constructs ParmResourcePropertyUpdate required for invoking the MiscInterface.postResourceProperties()
        /// </summary>
        /// <param name="sandboxPath">Sandbox path</param>
        /// <param name="filePath">Relative path of the file, from the location of the sandbox</param>
        private static com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyUpdates GetResourcePropertyUpdates(String sandboxPath, String filePath)
        {
            com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyUpdates updates =
               new com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyUpdates();
            // Exactly one change entry, for one file; callers fill in either additions or removals
            // on it.
            updates.resourcePropertyChanges = new com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyChange[1];
            updates.resourcePropertyChanges[0] = new com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyChange();
            updates.resourcePropertyChanges[0].sandboxPath = sandboxPath;
            updates.resourcePropertyChanges[0].filePath = filePath;

            return updates;
        }

        /// <summary>
        /// Uploads the OSLC link entries selected
        /// Used by both Add Related Artifacts and Remove Related Artifacts
        /// </summary>
        private static void UpdateOslcLinks(com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyUpdates updates, String sandboxPath,
             String progressMessage, String errorTitle, String errorMessage, Dispatcher dispatcher)
        {
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(dispatcher, CommonMessages.OPERATION_PROGRESS_MESSAGE);
            OperationRunner<object, ResourcePropertyChangeResultDTO> operation = new OperationRunner<object, ResourcePropertyChangeResultDTO>(viewer);
            operation.IsBlocking = true;

            operation.Run(delegate(object nullObject, IProgressMonitor monitor)
            {
                // Five units: one to get the client bound to this sandbox and four for the post.
                monitor = ProgressMonitorUtil.BeginWork(monitor, progressMessage, 5);
                try
                {
                    com.ibm.team.filesystem.service.rest.IFilesystemRestClient miscIF =
                         com.ibm.team.filesystem.client.FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(sandboxPath, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 1));
                    return miscIF.postResourceProperties(updates, new com.ibm.team.foundation.core.operationrunner.SubProgressMonitor(monitor, 4));
                }
                finally
                {
                    monitor.Done();
                }
            },
            null,
            delegate(object nullObject, ResourcePropertyChangeResultDTO result, bool isCancelled, Exception error)
            {
                // The change result itself is not inspected; only cancel and exception decide what
                // the user sees.
                if (isCancelled)
                {
                    return;
                }

                if (error != null)
                {
                    ExceptionHandler.Handle(errorTitle, errorMessage, error);
                    return;
                }
            }
            );
        }
        #endregion Add Related Artifacts


        #region Project Area Helper retrieval utilities
        /// <summary>
        /// Fetches the project area item id, given the Workspace Details DTO - this is done by accessing the Workspace Owner
        /// </summary>
        /// <param name="workspaceDetails">Workspace Details DTO</param>
        /// <param name="monitor">monitor</param>
        /// <returns>Project Area item ID</returns>
        private static String GetProjectAreaForStream(com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO workspaceDetails, IProgressMonitor monitor)
        {
            // if the owner handle is not set - there is no project area
            if (workspaceDetails.Owner == null)
                return null;

            // The null owner check sits before the try, so that early return leaves the monitor
            // without BeginWork or Done.
            try
            {
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchProjectArea, 100);

                // Repository connection in which the Workspace is located
                com.ibm.team.repository.common.ITeamRepository repository = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(workspaceDetails.RepositoryURL);

                // If the Workspace is a stream, the owner of the Workspace is a Project Area
                if (workspaceDetails.Owner.TypeName.Equals("com.ibm.team.process.ProjectArea"))
                {
                    // A stream owned by a project area resolves by that area's own id.
                    com.ibm.team.process.common.ProjectAreaWorkingCopy pa = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, workspaceDetails.Owner.ItemId, new SubProgressMonitor(monitor, 100));
                    if (pa != null)
                    {
                        return pa.DTO.ItemId;
                    }
                }
                else if (workspaceDetails.Owner.TypeName.Equals("com.ibm.team.process.TeamArea"))
                {
                    // if the Workspace is a stream, the owner of the Workspace is a Team Area 
                    com.ibm.team.process.common.ProjectAreaWorkingCopy pa = com.ibm.team.process.client.internalimpl.ProcessClient.DefaultInstance.GetProjectAreaForTeamArea(repository, workspaceDetails.Owner.ItemId, new SubProgressMonitor(monitor, 100));
                    if (pa != null)
                    {
                        return pa.DTO.ItemId;
                    }
                }
                // Reached only when the owner is neither a project area nor a team area, or its
                // lookup returned null.
                monitor.Worked(100);
            }
            finally
            {
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Extracts the project area item ID from the Flow Entry connection using the Workspace Item ID and the Repository URL
        /// </summary>
        /// <param name="flowEntry">Flow Entry containing the repository URL and the Workspace item ID of another Workspace that is
        /// connected to the current Workspace</param>
        /// <param name="monitor">monitor</param>
        /// <returns>Project Area item ID</returns>
        private static String GetProjectAreaForWorkspaceEntry(com.ibm.team.filesystem.rest.client.core.WorkspaceFlowEntryDTO flowEntry, IProgressMonitor monitor)
        {
            // Only a stream target can yield a project area; a plain workspace target yields null,
            // so the search goes just one flow level deep.
            String result = null;

            // without a flow entry there is no connected workspace to inspect
            if (flowEntry == null)
                return null;

            try
            {
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchProjectArea, 100);

                // fetch the repository
                com.ibm.team.repository.common.ITeamRepository repository = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance.GetTeamRepository(flowEntry.RepositoryURL);

                // Fetch the Workspace Details using the Workspace connection entry details
                com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO workspaceDetails =
                    com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, flowEntry.WorkspaceItemId, false, false, new SubProgressMonitor(monitor, 60));
                // Work is reported both through the 60-unit sub-monitor and directly here, so
                // progress may pass 100.
                monitor.Worked(60);

                // this may be a stream
                if (workspaceDetails.Stream == true)
                {
                    result = GetProjectAreaForStream(workspaceDetails, new SubProgressMonitor(monitor, 40));
                }
                monitor.Worked(40);
            }
            finally
            {
                monitor.Done();
            }
            return result;
        }

        /// <summary>
        /// Fetches the Project Area given the Workspace Details DTO by accessing the workspace incoming flow connections
        /// </summary>
        /// <param name="workspaceDetails">Workspace Details DTO</param>
        /// <param name="monitor">monitor</param>
        /// <returns>Project Area item ID</returns>
        private static String GetProjectAreaForWorkspace(com.ibm.team.filesystem.rest.client.core.WorkspaceDetailsDTO workspaceDetails, IProgressMonitor monitor)
        {
            String result = null;

            try
            {
                ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.FetchProjectArea, 100);

                // we need to traverse the workspace connections and find the an Integration Workspace which has a stream / Project Area owner
                com.ibm.team.filesystem.rest.client.core.WorkspaceFlowEntryDTO outgoing = null;
                com.ibm.team.filesystem.rest.client.core.WorkspaceFlowEntryDTO incoming = null;
                // If several entries are marked current, the last one seen wins. With no flow
                // entries both stay null and the result is null.
                foreach (com.ibm.team.filesystem.rest.client.core.WorkspaceFlowEntryDTO flowEntry in workspaceDetails.FlowEntries)
                {
                    if (flowEntry.CurrentOutgoingFlow)
                    {
                        outgoing = flowEntry;
                    }
                    if (flowEntry.CurrentIncomingFlow)
                    {
                        incoming = flowEntry;
                    }
                }

                // The outgoing flow target is tried first; the incoming one is consulted only when
                // it gives no project area.
                result = GetProjectAreaForWorkspaceEntry(outgoing, new SubProgressMonitor(monitor, 60));
                monitor.Worked(60);

                if (result == null)
                {
                    result = GetProjectAreaForWorkspaceEntry(incoming, new SubProgressMonitor(monitor, 40));
                }
                monitor.Worked(40);
            }
            finally
            {
                monitor.Done();
            }

            return result;
        }
        #endregion Project Area Helper retrieval utilities


        #region Open/Remove Related Artifacts
        /// <summary>
        /// Opens or Removes related artifact from the file, used by the WCS command handler via warmUpAnnotateInfoAndContinue
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <param name="sandboxPath">Sandbox path</param>
        /// <param name="remove">If true - the dialog is launched and the artifacts selected are removed from the server</param>
        /// <param name="errorTitle">Title which will be displayed in the Error dialog</param>
        public static void OpenOrRemoveRelatedArtifactsLinkedToFile(String filePath, String sandboxPath, bool remove, string errorTitle)
        {
            // Same entry sequence as the add path: server properties first, then the repository
            // they name.
            ResourcePropertiesDTO resourceProperties = GetResourceProperties(filePath, errorTitle, Dispatcher.CurrentDispatcher);
            if (resourceProperties == null)
            {
                return;
            }

            // fetch the repository based on the Repository ID from the properties retrieved
            com.ibm.team.repository.client.ITeamRepositoryClient client = com.ibm.team.repository.client.internalimpl.TeamRepositoryClient.DefaultInstance;
            com.ibm.team.repository.common.ITeamRepository repository = client.GetTeamRepositoryById(resourceProperties.Share.RepositoryId);

            OpenOrRemoveRelatedArtifactsLinkedToFile(repository, resourceProperties.Share.ContextItemId, filePath, sandboxPath, remove, Dispatcher.CurrentDispatcher);
        }

        /// <summary>
        /// Opens or Removes related artifact from the file, used by the WCS command handler via warmUpAnnotateInfoAndContinue
        /// </summary>
        /// <param name="filePath">File path</param>
        /// <param name="sandboxPath">Sandbox path</param>
        /// <param name="remove">If true - the dialog is launched and the artifacts selected are removed from the server</param>
        /// <param name="dispatcher">Dispatcher for the currently running thread</param>
        public static void OpenOrRemoveRelatedArtifactsLinkedToFile(com.ibm.team.repository.common.ITeamRepository repository, String workspaceItemId, string filePath, String sandboxPath, bool remove, Dispatcher dispatcher)
        {
            // log into the repository
            if (!GlobalContextUtil.LoginToRepository(ref repository, dispatcher))
            {
                return;
            }

            OpenOrRemoveRelatedArtifactsLinkedToFileDialog dialog = new OpenOrRemoveRelatedArtifactsLinkedToFileDialog(repository, sandboxPath, filePath, remove);
            WPFUtil.ShowModalDialogOverridableByChildren(dialog);

            bool? dialogResult = dialog.DialogResult;
            // Besides a cancelled or closed dialog, an empty selection also stops here, so no
            // update request with nothing in it is ever sent.
            if (!dialogResult.GetValueOrDefault() == true || dialog.SelectedArtifacts.Length == 0)
            {
                return;
            }

            // The chosen global context is read but not used further in this method.
            GlobalContextComboData globalContext = dialog.SelectedGlobalContext;
            if (remove == true)
            {
                List<com.ibm.team.filesystem.client.rest.parameters.ParamsRemoveOSLCLink> removeList =
                    new List<com.ibm.team.filesystem.client.rest.parameters.ParamsRemoveOSLCLink>(dialog.SelectedArtifacts.Length);

                foreach (OslcFileLinkDTO entry in dialog.SelectedArtifacts)
                {
                    com.ibm.team.filesystem.client.rest.parameters.ParamsRemoveOSLCLink param =
                        new com.ibm.team.filesystem.client.rest.parameters.ParamsRemoveOSLCLink();
                    // Each removal names both the relationship and the artifact, so only that
                    // exact link on this file is removed.
                    param.oslcRelationshipUri = entry.OslcRelationshipUri;
                    param.relatedArtifactUri = entry.RelatedArtifactUrl;
                    removeList.Add(param);
                }

                com.ibm.team.filesystem.client.FilesystemClient fsClient = com.ibm.team.filesystem.client.FilesystemClient.DefaultInstance;
                String filePath2 = fsClient.GetRelativePath(filePath, sandboxPath);
                com.ibm.team.filesystem.client.rest.parameters.ParmsResourcePropertyUpdates updates = GetResourcePropertyUpdates(sandboxPath, filePath2);
                updates.resourcePropertyChanges[0].oslcLinksRemovals = removeList.ToArray();

                UpdateOslcLinks(updates, sandboxPath, SCMUILibraryResources.RemoveOslcLinksProgress,
                    SCMUILibraryResources.RemoveOslcLinks, SCMUILibraryResources.RemoveOslcLinksError, dispatcher);
            }

            else
            {
                foreach (OslcFileLinkDTO entry in dialog.SelectedArtifacts)
                {
                    // Open does no server update; each selected artifact is opened in turn.
                    OpenArtifactUtil.OpenArtifact(null, entry.RelatedArtifactUrl);
                }
            }
        }
        #endregion Open/Remove Related Artifacts
    }
}
