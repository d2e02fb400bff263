/*
 * Compares a file using the change that a chosen change set makes to it, by opening a compare
 * editor on that change. When the command runs, the handler creates a
 * CompareFileWithPreviousOperation. The operation acquires a copy file area, resolves the
 * repository, fetches the change set with its changes, finds the file's change and hands it to
 * OpenCompareEditor. RunCompleted gives two specific errors their own feedback, an information
 * dialog when no matching change exists and the external compare failure path, and leaves every
 * other outcome to the base handler.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.historyview.commands;

namespace com.ibm.team.scm.ui.historyview.handlers
{
    /// <summary>
    /// Compare Local File with previous
    /// </summary>
    public class CompareFileWithPreviousHandler : OperationCommandHandler
    {
        /// <summary>
        /// The file and change set id are kept only so that each operation built in CreateOperation
        /// receives them.
        /// </summary>
        private readonly FileItemWrapper input;
        private readonly String changeSetItemId;
        
        public CompareFileWithPreviousHandler(DependencyObject parent, FileItemWrapper input, String changeSetItemId)
            : base(parent, HistoryCommands.CompareWithPrevious)
        {
            this.input = input;
            this.changeSetItemId = changeSetItemId;
        }
        
        public override String ActionTitle
        {
            get { return ScmUILibraryCommonMessages.CompareWithPrevious; }
        }
        
        protected override String ErrorMessage
        {
            get { return ScmUIHistoryViewResources.CompareFileWithPreviousBinding_error; }
        }
        
        /// <see cref="OperationCommandHandler.CreateOperation(object, ExecutedRoutedEventArgs)"/>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            return new CompareFileWithPreviousOperation(input, changeSetItemId);
        }

        /// <summary>
        /// A ChangeNotFoundException, thrown when the change set has no change for this file, is
        /// shown as an information dialog saying the inputs do not differ rather than as an error.
        /// An ExternalComparePreferencesException is handed to CompareUtility through its error
        /// field. Success, cancellation and every other error go to the base handler.
        /// </summary>
        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled, Exception error)
        {
            if (error is ChangeNotFoundException)
            {
                WPFUtil.ShowModalDialog(new BasicMessageDialog(ParentControl, ScmUIHistoryViewResources.CompareDialogTitle, ScmUIHistoryViewResources.NoDifferenceBetweenSelectedInputs, SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK));
            }
            else if (error is ExternalComparePreferencesException)
            {
                CompareUtility.HandleExternalCompareFailure(((ExternalComparePreferencesException)error).error);
            }
            else
            {
                base.RunCompleted(operation, result, cancelled, error);
            }
        }
    }

    /// <summary>
    /// Operation to compare a file with its version before the change set
    /// </summary>
    internal class CompareFileWithPreviousOperation : AbstractOperation
    {
        private readonly FileItemWrapper fileItem;
        private readonly String changeSetItemId;

        public CompareFileWithPreviousOperation(FileItemWrapper fileItem, String changeSetItemId)
        {
            this.fileItem = fileItem;
            this.changeSetItemId = changeSetItemId;
        }
        
        public override bool Run(IProgressMonitor monitor)
        {
            // Starts a 100-unit task; the steps below take 10, 1, 3 and 5 of those units, and Done
            // in the finally block closes the task whether the run returns or throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUIHistoryViewResources.CompareFileWithPreviousBinding_operation_desciption, 100);
            try
            {
                FilesystemClient fsClient = FilesystemClient.DefaultInstance;

                String repoUri = fileItem.RepositoryURL;
                String copyFileArea = CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(new SubProgressMonitor(monitor, 10));

                // A null copy file area ends the run with a plain Exception carrying the resource
                // message, which RunCompleted leaves to the base handler.
                if (copyFileArea == null)
                {
                    throw new Exception(ScmUIHistoryViewResources.CompareFileWithPreviousBinding_nosolution);
                }

                var repo = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repoUri);
                // The repository must already be known to the client by its URL; otherwise
                // UnknownRepositoryException is thrown with the list of repositories that are
                // known.
                if (repo == null)
                {
                    throw new com.ibm.team.repository.common.exception.UnknownRepositoryException

                (repoUri, com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }

                monitor.Worked(1);

                
                // Only the one change set id is requested, so the first entry of the returned
                // array is taken as that change set.
                var changeSetParms = CreateGetChangeSetParms(repo, changeSetItemId);
                var changeSetDtos = fsClient.GetChangeSetDTOs(changeSetParms, new SubProgressMonitor(monitor, 3));

                var change = FindChangeForFile(changeSetDtos[0], fileItem.FileItemId);
                if (change == null)
                {
                    // Makes RunCompleted show the no-difference dialog instead of an error.
                    throw new ChangeNotFoundException();
                }

                OpenCompareEditor.OpenOnChangeSet(repoUri, copyFileArea, change, new SubProgressMonitor(monitor, 5));

            }
            finally
            {
                monitor.Done();
            }
            return true;
        }


		/// <summary>
		/// Same two-level search as in the file state provider: it returns the first change whose
		/// versionable item id equals fileItemId, skips null lists and returns null when none
		/// matches.
		/// </summary>
		protected static com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO FindChangeForFile(com.ibm.team.filesystem.rest.client.sync.ChangeSetSyncDTO changeSet, String fileItemId)
        {
            if (changeSet.Changes != null)
            {
                foreach (var changeFolder in changeSet.Changes)
                {
                    if (changeFolder.Changes != null)
                    {
                        foreach (var change in changeFolder.Changes)
                        {
                            if (change.VersionableItemId == fileItemId)
                            {
                                return change;
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds the request for a single change set. The context comes from the file's context id
        /// and type. includeChanges is set so the result carries the per-file changes that
        /// FindChangeForFile searches.
        /// </summary>
        private com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets CreateGetChangeSetParms(ITeamRepository repository, String changeSetId)
        {
            var context = new com.ibm.team.filesystem.client.rest.parameters.ParmsContext();
            context.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            context.itemId = fileItem.ContextId;
            context.type = fileItem.ContextTypeId;
        
            var resolveChangeSets = new com.ibm.team.filesystem.client.rest.parameters.ParmsResolveChangeSet();
            resolveChangeSets.context = context;
            resolveChangeSets.includeChanges = true;
            resolveChangeSets.includeUnchangedFiles = true;

            var getChangeSets = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets();
            getChangeSets.changeSetItemIds = new String[] { changeSetId };
            getChangeSets.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            getChangeSets.settings = resolveChangeSets;
            
            return getChangeSets;
        }
    }
}
