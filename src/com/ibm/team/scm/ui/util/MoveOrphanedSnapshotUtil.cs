/*
 * Asks the server for the snapshots of a workspace or stream that is being removed and moves them
 * to a workspace the user picks. MoveOrphanedSnapshots drives the sequence: a blocking search
 * fills orphanedSnapshots, a warning names the workspace, and the picker sets moveToWorkspace. A
 * blocking move then posts one baseline-set update per snapshot. Both background runs report to
 * MoveCompleted, which records the outcome in moveSuccessful. MoveOrphanedSnapshots returns that
 * flag.
 */
using System.Windows;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.repository.service;
using com.ibm.team.scm;
using System;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.util
{
    public class MoveOrphanedSnapshotUtil
    {
        private DependencyObject parent;
        private ITeamRepository repository;
        private Workspace workspace;

        /// <summary>
        /// Filled by the search; stays null if the search fails or returns nothing.
        /// </summary>
        BaselineSetDTO[] orphanedSnapshots;
        /// <summary>
        /// Target chosen in the picker and read by the move run.
        /// </summary>
        BasicWorkspaceDetails moveToWorkspace;
        /// <summary>
        /// Starts true, so the method reports success when there are no snapshots to move.
        /// </summary>
        bool moveSuccessful = true;         

        public MoveOrphanedSnapshotUtil(DependencyObject parent, ITeamRepository repository, Workspace workspace)
        {
            this.parent = parent;
            this.repository = repository;
            this.workspace = workspace;
        }

        /// <summary>
        /// Used for Deleting/Archiving a workspace/stream
        /// When we delete a stream we search for the snapshots that are not going to be accessible
        /// If we have any snapshots, we will jump to the MoveOrphanSnapshot window
        /// </summary>
        public bool MoveOrphanedSnapshots()
        {
            // Check for orphaned snapshots
            CheckSnapshots();
                        
            // Null and empty results skip the warning and the picker and return whatever the
            // search left in moveSuccessful.
            if (orphanedSnapshots != null && orphanedSnapshots.Length > 0)
            {
                MessageDialog.Warn(
                    parent,
                    SCMUILibraryResources.ORPHANED_SNAPSHOTS_TITLE,
                    String.Format(SCMUILibraryResources.ORPHANED_SNAPSHOTS_MESSAGE, workspace.Name));
                // The warning only informs; the picker always follows it.
                MoveSnapshots();
            }
            return moveSuccessful;
        }

        /// <summary>
        /// Searches for snapshots that are not accessible from any other stream/workspace once we have removed this workspace/stream
        /// </summary>
        private void CheckSnapshots()
        {
            ProgressMonitorDialog pmd = new ProgressMonitorDialog(parent, String.Empty);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(pmd);
            // MoveOrphanedSnapshots reads orphanedSnapshots as soon as this returns, so the run
            // must have finished by then.
            operationRunner.IsBlocking = true;
            
            operationRunner.Run(delegate(object input, IProgressMonitor monitor) {
                // 12 ticks: 1 before the call, 10 for the server query and 1 in finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SEARCHING_FOR_SNAPSHOTS_MESSAGE, 12);
                try
                {
                    monitor.Worked(1);
                    ParmsWorkspace parms = new ParmsWorkspace();                    
                    parms.workspaceItemId = workspace.ItemId;
                    parms.repositoryUrl = this.repository.ConnectionInfo.RepositoryURI;

                    GetBaselineSetsDTO result = FilesystemClient.DefaultInstance.GetSnapshots(parms, new SubProgressMonitor(monitor, 10));
                    if (result != null)
                    {
                        orphanedSnapshots = result.BaselineSets;
                    }
                    return null;
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }
            },
            new object(),
            MoveCompleted);
        }

        /// <summary>
        /// Using the WorkspaceStreamPickerDialog window to select where to move the snapshots
        /// </summary>
        private void MoveSnapshots()
        {
            WorkspaceStreamPickerDataContext dataContext = new WorkspaceStreamPickerDataContext(this.repository);
            WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(parent, dataContext);
            WPFUtil.ShowModalDialogOverridableByChildren(dialog);

            // DialogResult is nullable. A dialog closed with no choice (null) fails the true test,
            // just like an explicit cancel.
            if (true == dialog.DialogResult)
            {
                moveToWorkspace = dialog.SelectedWorkspace;
                MoveSnapshotsToWorkspace();
            }
            else
            {
                // Declining the picker marks the operation as unsuccessful, and no snapshot is
                // moved.
                moveSuccessful = false;
            }
        }

        /// <summary>
        /// Moving the orphaned snapshots to the target stream/workspace
        /// </summary>
        private void MoveSnapshotsToWorkspace()
        {
            ProgressMonitorDialog pmd = new ProgressMonitorDialog(parent, SCMUILibraryResources.SEARCHING_FOR_SNAPSHOTS_MESSAGE);
            OperationRunner<object, object> operationRunner = new OperationRunner<object, object>(pmd);
            // Blocking for the same reason: the caller returns moveSuccessful right after.
            operationRunner.IsBlocking = true;
            operationRunner.Run(delegate(object input, IProgressMonitor monitor) {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.SEARCHING_FOR_SNAPSHOTS_MESSAGE, 14);
                try
                {
                    MoveToWorkspace(orphanedSnapshots, moveToWorkspace, this.repository, monitor);
                    return null;
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }
            },
            new object(),
            MoveCompleted);
        }

        /// <summary>
        /// For each snapshot, posts a baseline-set update that names the target workspace as its
        /// promotion workspace, using one REST client fetched up front.
        /// </summary>
        public static void MoveToWorkspace(BaselineSetDTO[] snapshots, BasicWorkspaceDetails moveToWorkspace, ITeamRepository repository, IProgressMonitor monitor)
        {
            monitor.Worked(1);

            IFilesystemRestClient client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 2));

            // Null or empty snapshots post nothing, though the client is still obtained.
            if (snapshots != null && snapshots.Length > 0)
            {
                SubProgressMonitor subMonitor = new SubProgressMonitor(monitor, 8);
                SubProgressMonitor innerProgressMonitor = new SubProgressMonitor(subMonitor, snapshots.Length);
                for (int i = 0; i < snapshots.Length; i++)
                {                    
                    ParmsUpdateBaselineSet parms = new ParmsUpdateBaselineSet();
                    parms.baselineSet = new ParmsBaselineSet();
                    parms.baselineSet.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    parms.baselineSet.baselineSetItemId = snapshots[i].ItemId;
                    parms.promotionWorkspace = new ParmsWorkspace();
                    parms.promotionWorkspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
                    parms.promotionWorkspace.workspaceItemId = moveToWorkspace.ItemId;

                    monitor.Worked(1);
                    // Checks for cancellation before each post, so a cancel takes effect between
                    // snapshots, and those already posted are not rolled back here.
                    ProgressMonitorUtil.CheckCancel(monitor);                        
                    client.postUpdateBaselineSet(parms, new SubProgressMonitor(innerProgressMonitor, 2));
                }
            }
        }

        /// <summary>
        /// Completion callback shared by the search and the move. Any cancel or error sets
        /// moveSuccessful to false, and an error is also shown with delete-failed wording that
        /// names the workspace.
        /// </summary>
        private void MoveCompleted(object input, object result, bool isCanceled, Exception error)
        {
            if (isCanceled || error != null)
            {
                moveSuccessful = false;
                if (error != null)
                {
                    string title = SCMUILibraryResources.DELETE_WORKSPACE_FAILED_TITLE;
                    string msg = SCMUILibraryResources.DELETE_WORKSPACE_FAILED_MESSAGE;
                    // Stream targets switch to the stream wording.
                    if (workspace.Stream)
                    {
                        title = SCMUILibraryResources.DELETE_STREAM_FAILED_TITLE;
                        msg = SCMUILibraryResources.DELETE_STREAM_FAILED_MESSAGE;
                    }
                    ExceptionHandler.Handle(parent, title, String.Format(msg, workspace.Name), error);
                }
            }
            else
            {
                // A successful later run resets the flag, for example a completed move after the
                // search.
                moveSuccessful = true;
            }
        }
    }
}
