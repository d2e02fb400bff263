/*
 * Opens a compare between one repository state of a file and the file's local copy. Run first
 * requires a copy file area and a repository known to the client. It then takes the given state id
 * or, when none was given, the after-state of the file's change in the given change set. It looks
 * up the file's path in the loaded sandbox, falls back to the wrapper's relative path, and opens
 * the compare with the external-editor option. Failures are reported by throwing, not by the
 * return value.
 */
using System.Runtime.CompilerServices;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.repository.client;
using com.ibm.team.scm.ui.historyview.view;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.foundation.core.preferences;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    internal class CompareFileWithLocalOperation : AbstractOperation
    {
        private readonly FileItemWrapper fileItem;
        private readonly string changeSetItemId;
        /// <summary>
        /// May be null; the state is then resolved from changeSetItemId.
        /// </summary>
        private readonly string stateId;

        public CompareFileWithLocalOperation(FileItemWrapper fileItem, string changeSetItemId, string stateId)
        {
            this.fileItem = fileItem;
            this.changeSetItemId = changeSetItemId;
            this.stateId = stateId;
        }

        /// <summary>
        /// Returns true whenever it returns. An error-severity CoreException is thrown when no copy
        /// file area exists or the change set has no change for the file. A warning-severity one
        /// naming the file is thrown when no local path is found.
        /// </summary>
        public override bool Run(IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.ComparingWithLocalFile_operation_description, 8);
            try
            {
                FilesystemClient client = FilesystemClient.DefaultInstance;

                string repositoryURL = fileItem.RepositoryURL;
                string copyFileArea = SyncCache.Instance.GetCopyFileArea();
                if (copyFileArea == null)
                {
                    throw new CoreException(new Status(Severity.ERROR, ScmUIHistoryViewResources.ComparingWithLocalFile_error_nosolution_open), null);
                }

                // A URL the client does not know ends the run with an exception that lists the
                // repositories it does know.
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                if (repository == null)
                {
                    throw new UnknownRepositoryException(repositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                monitor.Worked(1);

                // Without a state id, the change set is fetched and the state its change of this
                // file left is compared.
                string compareStateId = stateId;
                if (stateId == null)
                {
                    // we don't have a stateId so we need to look one up
                    ParmsGetChangeSets parms = CreateGetChangeSetParms(repository, changeSetItemId);

                    ChangeSetSyncDTO[] dtos = client.GetChangeSetDTOs(parms, new SubProgressMonitor(monitor, 3));
                    // do not open an editor if the user has cancelled the operation
                    ProgressMonitorUtil.CheckCancel(monitor);
                    // Only the first returned change set is searched, using the client's own
                    // lookup.
                    ChangeSyncDTO change = client.FindChangeForFile(dtos[0], fileItem.FileItemId);
                    if (change == null)
                    {
                        throw new CoreException(new Status(Severity.ERROR, ScmUIHistoryViewResources.ComparingWithLocalFile_error_nostate), null);
                    }
                    compareStateId = change.AfterStateId;
                }

                // Looks up where this file is loaded, by its context, component and item ids, in
                // sandboxes under the copy file area.
                string pathHint = client.FindShareableInSandbox(copyFileArea, repositoryURL, fileItem.ContextTypeId, fileItem.ContextId, fileItem.ComponentId, fileItem.FileItemId, "file", new SubProgressMonitor(monitor, 2));
                if (string.IsNullOrEmpty(pathHint))
                {
                    // When the sandbox lookup finds nothing, the wrapper's own relative path is
                    // tried.
                    pathHint = GetLocalPath(copyFileArea);
                }
                if (string.IsNullOrEmpty(pathHint))
                {
                    throw new CoreException(new Status(Severity.WARNING, string.Format(ScmUIHistoryViewResources.CompareFileWithLocalHandler_NotLoadedDialogMessage, fileItem.Name)), null);
                }
                else
                {
                    // The resolved repository state and the local path go to the compare editor,
                    // which is asked to use the external editor.
                    OpenCompareEditor.OpenOnChangeAndLocal(repositoryURL, copyFileArea, fileItem.FileItemId, compareStateId, pathHint, OpenCompareEditor.Options.UseExternalEditor, new SubProgressMonitor(monitor, 3));
                }
            }
            finally
            {
                monitor.Done();
            }
            return true;
        }

        /// <summary>
        /// Builds a workspace-scoped request for one change set with its changes included; the URL
        /// comes from the repository connection rather than from the wrapper.
        /// </summary>
        ParmsGetChangeSets CreateGetChangeSetParms(ITeamRepository repository, string changeSetId)
        {
            ParmsContext context = new ParmsContext();
            context.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            context.itemId = fileItem.WorkspaceId;
            context.type = "workspace";

            ParmsResolveChangeSet settings = new ParmsResolveChangeSet();
            settings.context = context;
            settings.includeChanges = true;

            ParmsGetChangeSets parms = new ParmsGetChangeSets();
            parms.changeSetItemIds = new string[] { changeSetId };
            parms.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            parms.settings = settings;

            return parms;
        }

        /// <summary>
        /// Returns the wrapper's relative path, or null when there is no wrapper.
        /// </summary>
        string GetLocalPath(string copyFileArea)
        {
            if (fileItem != null)
            {
                return fileItem.RelativePath;
            }
            else
            {
                return null;
            }
        }
    }
}
