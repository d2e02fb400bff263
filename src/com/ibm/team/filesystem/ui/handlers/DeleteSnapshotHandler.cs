/*
 * Command handler that deletes one snapshot after the user confirms, then refetches the snapshot
 * search and raises a snapshot-deleted event. The snapshot and search view provider are fixed at
 * construction. The base handler calls EvaluateCanExecute to enable the command, CreateOperation
 * to build the DeleteSnapshotOperation, and RunCompleted when that operation ends.
 */
using System.Runtime.Versioning;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.wrappers;

using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.client;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using System.Windows.Input;
using com.ibm.team.foundation.ui.search;
using System.Windows;
using System;

namespace com.ibm.team.filesystem.ui.handlers
{
   /**
    * Handler for deleting snapshots.
    */
    public class DeleteSnapshotHandler : OperationCommandHandler
    {
        private readonly SnapshotWrapper wrapper;
        private readonly ISearchViewProvider searchViewProvider;

       public DeleteSnapshotHandler(DependencyObject parent, SnapshotWrapper wrapper, ISearchViewProvider searchViewProvider) :
           base(parent, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeleteSnapshotCommand)
       {
            this.wrapper = wrapper;
            this.searchViewProvider = searchViewProvider;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.SnapshotDeleteTitle; }
        }

        protected override string ErrorMessage
        {
            get { return FilesystemUIResources.GeneralFailedMessage; }
        }

        /// <summary>
        /// Returns null when the user declines, so no delete operation is built.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            if (ConfirmDeleteOnce())
            {
                return new DeleteSnapshotOperation(wrapper);
            }

            return null;
        }

        protected override void RunCompleted(AbstractOperation operation, bool result, bool cancelled,
                                             System.Exception error)
        {
            // A cancelled or failed run skips the refetch and the event, and goes straight to the
            // base handling.
            if (cancelled || error != null)
            {
                base.RunCompleted(operation, result, cancelled, error);
                return;
            }

            try
            {
                if (wrapper != null)
                {
                    // refetch
                    new ShowSnapshotsHandler(wrapper.WorkspaceWrapper, searchViewProvider).SearchSnapShots();

                    ScmEventMediator.DefaultInstance.OnSnapshotDeleted(
                                                        this.ParentControl, wrapper);

                    
                }
            }
            catch (System.Exception e)
            {
                // A failure in the refetch or the event is shown to the user, but the base
                // completion below still runs.
                ExceptionHandler.Handle(this.ParentControl, this.ActionTitle, this.ErrorMessage, e);
            }

            base.RunCompleted(operation, result, cancelled, error);
        }

        /// <summary>
        /// Yes/No prompt naming the snapshot and its workspace; No is the default, so only an
        /// explicit Yes confirms.
        /// </summary>
        private bool ConfirmDeleteOnce()
        {
            if (MessageDialog.YesNo(ActionTitle,
                                  string.Format(FilesystemUIResources.SnapshotDeleteWarningMessage, wrapper.Name,
                                                wrapper.WorkspaceWrapper.Name), MessageBoxResult.No)
                  == MessageBoxResult.Yes)
                {
                    return true;
                }

            return false;            
        }

        #region BOILER PLATE CODE

      protected override bool EvaluateCanExecute(Object sender,
                                                 CanExecuteRoutedEventArgs args)
      {
         // Disabled when there is no snapshot, or when the snapshot is shown in the change sets
         // view.
         if (wrapper == null
             || wrapper.ViewHint == WrapperViewContext.ChangeSetsView)
         {
            return false;
         }

         return true;
      }
      #endregion
    }
}
