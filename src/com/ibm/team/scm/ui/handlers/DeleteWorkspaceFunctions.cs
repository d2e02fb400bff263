/*
 * Deletes repository workspaces on behalf of a WPF tree view, along two paths. The single path
 * unloads a workspace from a local sandbox inside a blocking progress dialog. Its completion
 * callback then starts a second blocking operation that deletes the workspace on the server and
 * raises a deleted event. The multiple path builds one DeleteWorkspaceData record per workspace,
 * fetches each workspace's snapshots and asks the user where to move them, then in one progress
 * operation moves snapshots, unloads unless the delete is simple, and deletes each workspace.
 * Repository failures are collected per workspace and shown in one error report, and successful
 * deletes are announced through the SCM event mediator followed by a sync cache event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

using RC = com.ibm.team.RTC.NET.diagnostic;
using FC = com.ibm.team.filesystem.client;
using FRP = com.ibm.team.filesystem.client.rest.parameters;
using FRsC = com.ibm.team.filesystem.rest.client.sync;
using OROD = com.ibm.team.foundation.ui.operationrunner;
using OPRRUN = com.ibm.team.foundation.core.operationrunner;
using RCE = com.ibm.team.repository.common.exception;
using RPP = com.ibm.team.repository.client;
using SC = com.ibm.team.scm.common;
using SCE = com.ibm.team.scm.common.events;
using TFU = com.ibm.team.foundation.ui;
using TFUD = com.ibm.team.foundation.ui.dialogs;
using TFUW = com.ibm.team.foundation.ui.wpf;
using TR = com.ibm.team.repository;
using UU = com.ibm.team.scm.ui.util;
using SST = System.Text;
using System.Linq;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.util;
using System.Windows.Controls.Primitives;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.scm.ui.dialogs;
using System.Windows.Input;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Generic class to collect common functionality for deleting a workspace.
    /// 
    /// A delete workspace function is made up of the following:
    /// 
    /// 1.  Collect user input for deleting workspaces.
    /// 2.  Unloading the workspace from the local disk.
    /// 3.  Delete the workspace from the repository server.
    /// </summary>
    public class DeleteWorkspaceFunctions
    {
        /// <summary>
        /// Parent UI element, used as the owner of every progress and message dialog and as the
        /// sender of deleted-workspace events.
        /// </summary>
        protected System.Windows.DependencyObject hd;
        /// <summary>
        /// Read by ConfirmUnloadAndDeleteWorkspace to choose between the singular and plural
        /// confirmation text; nothing in this class changes it from its initial 0.
        /// </summary>
        protected int numberOfSelectedWorkspaces = 0;
        protected int numberOfWorkspacesPendingChanges = 0;
        protected int numberOfWorkspacesOutgoingChanges = 0;
        /// <summary>
        /// Starts true and is cleared only by the single-workspace DeleteWorkspace once the server
        /// delete has returned, which changes how DeleteComplete treats a cancellation.
        /// </summary>
        protected Boolean isCancellable = true;

        #region constructor

        /// <summary>
        /// The tree view becomes the dialog owner, and the text shown under the delete confirmation
        /// gets its default value; the protected setter lets derived classes replace it.
        /// </summary>
        public DeleteWorkspaceFunctions(TreeView parentUI)
        {
            hd = parentUI;
            DeleteLoadedWorkspaceMessage = SCMUILibraryResources.UNLOAD_DELETE_WORKSPACE_MESSAGE;
        }

        #endregion constructor

        #region Protected Properties

        /// <summary>
        /// A message explaining that the workspace will not be deleted
        /// from the repository as it is currently loaded. It can be
        /// unloaded and deleted by clicking.
        /// </summary>
        protected String DeleteLoadedWorkspaceMessage { get; set; }
        
        #endregion Protected Properties

        #region Unload and Delete Workspace

        /// <summary>
        /// Unload the workspace from the local sandbox.
        /// </summary>
        /// <param name="cfa">The local disk location the workspace will be removed from.</param>
        /// <param name="workspaceWC">The workspace to be unloaded.</param>
        protected void UnloadAndDeleteWorkspace(String cfa, SC.WorkspaceWorkingCopy workspaceWC)
        {
            OROD.ProgressMonitorDialog dialog =
                new OROD.ProgressMonitorDialog(hd as FrameworkElement, SCMUILibraryResources.UNLOAD_WORKSPACE_TITLE);
            OperationRunner<object, SC.WorkspaceWorkingCopy> runner = new OPRRUN.OperationRunner<object, SC.WorkspaceWorkingCopy>(dialog);
            // Blocking run; its completion goes to UnloadComplete, which is what chains the server
            // delete after a successful unload.
            runner.IsBlocking = true;

            runner.Run((object input, OPRRUN.IProgressMonitor monitor) =>
            {
                // Ten units in total: one before the repository lookup, eight for the unload
                // itself and one in the finally block, so the bar completes even when the unload
                // throws.
                monitor = OPRRUN.ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.UNLOAD_COMPONENT_TITLE, 10);
                try
                {
                    monitor.Worked(1);

                    var repository =
                        RPP.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWC.Parent.ConnectionInfo.RepositoryURI);

                    // The client must already know the workspace's repository; otherwise the
                    // operation fails with an exception that lists the known repositories, and
                    // UnloadComplete reports it.
                    if (repository == null)
                    {
                        throw new RCE.UnknownRepositoryException(workspaceWC.Parent.ConnectionInfo.RepositoryURI,
                            RPP.TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                    }

                    FC.FilesystemClient.DefaultInstance.UnloadComponents(cfa, repository, workspaceWC.DTO.ItemId,
                        null, true, new OPRRUN.SubProgressMonitor(monitor, 8));

                    // Cancellation is checked only after the unload call returns, so a cancelled
                    // run may already have unloaded the workspace; UnloadComplete then skips the
                    // server delete.
                    if (monitor.Canceled)
                    {
                        throw new OperationCanceledException();
                    }

                    // Handed to UnloadComplete as its workspaceWC argument.
                    return workspaceWC;
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }
            },
            workspaceWC,
            UnloadComplete);
        }

        /// <summary>
        /// When the unload workspaces completes, clean up and delete the workspace from the server.
        /// </summary>
        /// <param name="input">The operation input.</param>
        /// <param name="workspaceWC">The workspace that was unloaded.</param>
        /// <param name="isCancelled">The operation was cancelled.</param>
        /// <param name="error">The problem that caused the operation to fail.</param>
        private void UnloadComplete(Object input, SC.WorkspaceWorkingCopy workspaceWC,
            Boolean isCancelled, Exception error)
        {
            // An error takes precedence over cancellation; the message names the workspace through
            // the operation input, which is the same working copy passed to Run.
            if (error != null)
            {
                TFU.ExceptionHandler.Handle(hd, SCMUILibraryResources.UNLOAD_FAILED_TITLE,
                    String.Format(SCMUILibraryResources.UNLOAD_WORKSPACE_FAILED_MESSAGE, ((SC.WorkspaceWorkingCopy)input).DTO.Name),
                    error);
            }
            else if (!isCancelled)
            {
                // Only an unload that succeeded and was not cancelled leads to the server delete,
                // which runs as its own blocking operation with its own dialog.
                DeleteWorkspace(workspaceWC);
            }
        }

        #endregion Unload and Delete Workspace

        #region Delete Workspaces

        #region single

        protected void DeleteWorkspace(SC.WorkspaceWorkingCopy workspaceWC)
        {
            OROD.ProgressMonitorDialog dialog =
                new OROD.ProgressMonitorDialog(hd, SCMUILibraryResources.DELETE_WORKSPACE_TITLE);
            OperationRunner<object, SC.WorkspaceWorkingCopy> runner = new OPRRUN.OperationRunner<object, SC.WorkspaceWorkingCopy>(dialog);
            runner.IsBlocking = true;

            runner.Run((object input, OPRRUN.IProgressMonitor monitor) =>
            {
                // Twelve units: one before the lookup, ten for the server delete and one in the
                // finally block.
                monitor = OPRRUN.ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.DELETE_WORKSPACE_TITLE, 12);
                try
                {
                    monitor.Worked(1);
                    var repository =
                        RPP.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWC.Parent.ConnectionInfo.RepositoryURI);

                    if (repository == null)
                    {
                        throw new RCE.UnknownRepositoryException(workspaceWC.Parent.ConnectionInfo.RepositoryURI,
                            RPP.TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                    }

                    // Last point at which a cancel prevents the server delete; once the delete
                    // call starts it either completes or throws.
                    if (monitor.Canceled)
                    {
                        throw new OperationCanceledException();
                    }

                    FC.FilesystemClient.DefaultInstance.DeleteWorkspace(repository,
                        workspaceWC.DTO.ItemId, workspaceWC.DTO.Name,
                        false, new OPRRUN.SubProgressMonitor(monitor, 10));

                    // Records that the server delete returned, so DeleteComplete still announces
                    // the deletion even if the run is reported as cancelled.
                    isCancellable = false;

                    return workspaceWC;
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }
            },
            workspaceWC,
            DeleteComplete);
        }

        private void DeleteComplete(Object input, SC.WorkspaceWorkingCopy workspaceWC,
            Boolean isCancelled, Exception error)
        {
            try
            {
                // A cancel that arrives while isCancellable is still true ends silently; a cancel
                // reported after it was cleared falls through to the error or success handling
                // below.
                if (isCancelled && isCancellable)
                {
                    return;
                }

                if (error != null)
                {
                    TFU.ExceptionHandler.Handle(hd, SCMUILibraryResources.DELETE_WORKSPACE_FAILED_TITLE,
                        String.Format(SCMUILibraryResources.DELETE_WORKSPACE_FAILED_MESSAGE, ((SC.WorkspaceWorkingCopy)input).DTO.Name),
                        error);
                }
                else
                {
                    // The mediator takes a list, so the single workspace is wrapped in a
                    // one-element list before the deleted event is raised; the pending changes
                    // sync cache event follows.
                    List<SC.WorkspaceWorkingCopy> wpcl = new List<SC.WorkspaceWorkingCopy>();
                    wpcl.Add(workspaceWC);
                    SCE.ScmEventMediator.DefaultInstance.OnWorkspaceDeleted(hd, wpcl);
                    com.ibm.team.filesystem.client.PendingChangesSynchronizer.RaiseSyncCacheEvent();
                }
            }
            catch (Exception ex)
            {
                // Any failure while handling completion is traced as a warning and not rethrown.
                RC.RTCTrace.Msg(TraceLevel.Warning, "AbstractDeleteWorkspaceCommandHandler::DeleteComplete error " + ex );
            }
        }

        #endregion single

        #region multiple

        /// <summary>
        /// Delete one or more workspaces in the background.
        /// </summary>
        /// <param name="workspaces">A list of workspaces to delete.</param>
        /// <param name="sandbox">The local disk location the workspaces are unloaded from.</param>
        /// <param name="simpleDeleteFlagForWorkspaces">For each workspace, a flag to indicate a simple delete or a full delete.</param>
        protected void DeleteWorkspaces(List<SC.WorkspaceWorkingCopy> workspaces, string sandbox,
          List<bool> simpleDeleteFlagForWorkspaces)
        {
            // One record per workspace in input order, each taking the simple-delete flag at the
            // same index.
            List<DeleteWorkspaceData> dataset = InitializeData(workspaces, simpleDeleteFlagForWorkspaces);

            // 1. fetch all of the snapshot data
            Boolean success = FetchSnapshots(dataset);
            // False means the snapshot search did not run through every workspace, so nothing is
            // moved, unloaded or deleted; a search failure for a single workspace does not stop
            // it, that workspace is only marked cancelled.
            if (!success)
            {
                return;
            }

            // 2. check if orphaned snapshots need to be moved before deleting workspace.
            int i = 0;
            // Target picked with the "apply to all" option; once set, every later workspace with
            // snapshots reuses it without a warning or picker.
            SC.BasicWorkspaceDetails useForAllWorkspace = null;
            // Example: A has snapshots, B has none, C has snapshots; if the user picks W for A
            // with apply-to-all, C gets W without being asked, and B keeps a null target and is
            // deleted without any move.
            foreach (DeleteWorkspaceData data in dataset)
            {
                // Check if there are any snapshots associated with the workspace
                if (data.Snapshots != null && data.Snapshots.Length > 0)
                {
                    // Reuse the selected workspace if "apply to all" was selected
                    if (useForAllWorkspace != null)
                    {
                        // Reusing the target also clears IsCancelled, so the workspace is
                        // processed in the background step.
                        data.TargetWorkspace = useForAllWorkspace;
                        data.IsCancelled = false;
                        continue;
                    }

                    // Warns that the workspace has snapshots before asking where they should go.
                    TFU.MessageDialog.Warn(hd, SCMUILibraryResources.ORPHANED_SNAPSHOTS_TITLE,
                        String.Format(SCMUILibraryResources.ORPHANED_SNAPSHOTS_MESSAGE, workspaces[i].DTO.Name));

                    Boolean selectForAll;
                    Boolean isCancelled;
                    // A chosen target leaves IsCancelled false; closing or cancelling the picker
                    // leaves it true with a null target, so the background step skips that
                    // workspace entirely and it is not deleted.
                    data.TargetWorkspace = GetTargetWorkspace(workspaces[i], out selectForAll, out isCancelled);
                    data.IsCancelled = isCancelled;
                    if (selectForAll)
                    {
                        useForAllWorkspace = data.TargetWorkspace;
                    }
                }
                i++;
            }

            // 3. move orphaned snaphots, unload and delete the workspace
            DeleteWorkspacesInBackground(dataset, sandbox);
        }

        /// <summary>
        /// Fetch all of the snapshot references for the given workspaces to delete. The snapshots
        /// will be moved if required in another step.
        /// This could take a moment so display a status dialog.
        /// </summary>
        /// <param name="dataset">A dataset containing the objects involved in the delete.</param>
        /// <returns>True if the search ran through all of the workspaces.</returns>
        private Boolean FetchSnapshots(List<DeleteWorkspaceData> dataset)
        {
            // Stays false unless the loop over every record finishes; an exception other than
            // TeamRepositoryException escapes the lambda and leaves it false.
            Boolean success = false;

            OROD.ProgressMonitorDialog dialog =
                new OROD.ProgressMonitorDialog(hd, SCMUILibraryResources.SEARCHING_FOR_SNAPSHOTS_MESSAGE);
            // Keyed by workspace, so each workspace can be recorded once; filled inside the
            // operation and read after Run returns.
            Dictionary<SC.WorkspaceWorkingCopy, TR.TeamRepositoryException> errors =
                new Dictionary<SC.WorkspaceWorkingCopy, TR.TeamRepositoryException>();
            OperationRunner<object, List<SC.WorkspaceWorkingCopy>> runner =
                new OPRRUN.OperationRunner<object, List<SC.WorkspaceWorkingCopy>>(dialog);
            // Blocking, with no completion callback; success and errors are read directly after
            // Run, which relies on the operation having finished by then.
            runner.IsBlocking = true;

            runner.Run((object input, OPRRUN.IProgressMonitor monitor) =>
            {
                // One unit per workspace, ticked in the inner finally block whether the fetch
                // succeeded or failed.
                monitor.BeginWork(SCMUILibraryResources.SEARCHING_FOR_SNAPSHOTS_MESSAGE, dataset.Count);
                try
                {
                    SC.WorkspaceWorkingCopy curWorkspace = null;
                    foreach (DeleteWorkspaceData data in dataset)
                    {
                        try
                        {
                            curWorkspace = data.WorkspaceWC;
                            data.Snapshots = GetSnapshots(data.WorkspaceWC, monitor);
                            // A successful fetch clears the cancelled flag set by InitializeData,
                            // making the workspace eligible for the later steps.
                            data.IsCancelled = false;
                        }
                        catch (TR.TeamRepositoryException ex)
                        {
                            // Note that we have encountered an error and move on to the next workspace
                            data.IsCancelled = true;
                            // The failed workspace stays marked cancelled, so it is neither moved
                            // nor deleted, and its error appears in the summary report.
                            errors.Add(curWorkspace, ex);
                            continue;
                        }
                        finally
                        {
                            monitor.Worked(1);
                        }
                    }

                    success = true;
                }
                finally
                {
                    monitor.Done();
                }

                // The operation result is unused; all output goes into the dataset records, the
                // errors map and the success flag.
                return null;
            },
            new object(),
            null);

            // report summary of errors encountered
            ReportErrors(errors);

            // Errors have already been shown by this point; the return value only tells the caller
            // whether to continue.
            return success;
        }

        /// <summary>
        /// Move orphaned snapshots to the specified workspace then unload and delete the workspace.
        /// We can do this in a background thread as this could take a long time.
        /// </summary>
        /// <param name="dataset">A dataset containing the objects involved in the delete.</param>
        private Boolean DeleteWorkspacesInBackground(List<DeleteWorkspaceData> dataset, string sandbox)
        {
            OROD.ProgressMonitorDialog dialog =
                new OROD.ProgressMonitorDialog(hd, SCMUILibraryResources.DELETE_WORKSPACES_TITLE);
            Dictionary<SC.WorkspaceWorkingCopy, TR.TeamRepositoryException> errors =
                new Dictionary<SC.WorkspaceWorkingCopy, TR.TeamRepositoryException>();
            OperationRunner<object, List<SC.WorkspaceWorkingCopy>> runner =
                new OPRRUN.OperationRunner<object, List<SC.WorkspaceWorkingCopy>>(dialog);
            // Completion goes to DeleteWorkspacesComplete, which receives the list returned by the
            // lambda.
            runner.IsBlocking = true;

            runner.Run((object input, OPRRUN.IProgressMonitor monitor) =>
            {
                // Holds only workspaces whose server delete returned; it becomes the operation's
                // result.
                List<SC.WorkspaceWorkingCopy> deletedWorkspaces = new List<SC.WorkspaceWorkingCopy>();
                // One parent unit per record, each split by its sub-monitor into three steps: move
                // snapshots, unload, delete.
                monitor = OPRRUN.ProgressMonitorUtil.BeginWork(
                    monitor, SCMUILibraryResources.DELETE_WORKSPACES_TITLE, dataset.Count);
                try
                {
                    int i = 0;
                    SC.WorkspaceWorkingCopy curWorkspace = null;
                    foreach (DeleteWorkspaceData data in dataset)
                    {
                        // A cancel aborts every remaining workspace; because the lambda exits
                        // through the exception, deletedWorkspaces is not returned.
                        if (monitor.Canceled)
                        {
                            throw new OperationCanceledException();
                        }

                        SubProgressMonitor subMonitor = new OPRRUN.SubProgressMonitor(monitor, 1);
                        subMonitor.BeginWork(String.Format(SCMUILibraryResources.DELETE_WORKSPACE_MESSAGE,
                            data.WorkspaceWC.DTO.Name), 3);
                        try
                        {
                            // Records whose snapshot fetch failed or whose target picker was
                            // cancelled are skipped without any server call.
                            if (data.IsCancelled)
                            {
                                // The user cancelled the mini-wizard
                                i++;
                                subMonitor.Done();
                                continue;
                            }

                            // Set before any call that can throw, so a TeamRepositoryException
                            // below is recorded under this workspace.
                            curWorkspace = data.WorkspaceWC;

                            // Snapshots are moved only when a target was chosen; records without
                            // snapshots have a null target and only tick the step.
                            if (data.TargetWorkspace != null)
                            {
                                // 2. move snapshots
                                MoveOrphanedSnapshotUtil.MoveToWorkspace(data.Snapshots,
                                    data.TargetWorkspace, data.WorkspaceWC.Parent,
                                    subMonitor);
                            }
                            else
                            {
                                subMonitor.Worked(1);
                            }

                            // Cancellation is rechecked between steps, so a cancel can stop after
                            // snapshots were moved but before the unload, or after the unload but
                            // before the server delete.
                            if (monitor.Canceled)
                            {
                                throw new OperationCanceledException();
                            }

                            // A simple delete skips the local unload and goes straight to the
                            // server delete.
                            if (!data.SimpleDelete)
                            {
                                // 3. unload the workspace

                                UnloadWorkspace(data, sandbox,
                                   subMonitor);
                                
                            }
                            else
                            {
                                subMonitor.Worked(1);
                            }

                            if (monitor.Canceled)
                            {
                                throw new OperationCanceledException();
                            }

                            // 4. delete the workspace from the server
                            DeleteWorkspace(data.WorkspaceWC, subMonitor);
                            // Added only after the server delete returned, so the deleted event
                            // lists just the workspaces actually removed.
                            deletedWorkspaces.Add(data.WorkspaceWC);

                            subMonitor.Done();

                            i++;
                           
                        }
                        catch (TR.TeamRepositoryException ex)
                        {
                            // Note that we have encountered an error and move on to the next workspace
                            errors.Add(curWorkspace, ex);
                            // A repository failure in any step leaves this workspace out of
                            // deletedWorkspaces and moves on to the next; a failed snapshot move
                            // therefore also prevents its unload and delete.
                            continue;
                        }
                        finally
                        {
                            subMonitor.Done();
                        }
                    }
                    return deletedWorkspaces;
                }
                finally
                {
                    monitor.Done();
                }
            },
            new object(),
            DeleteWorkspacesComplete);

            // report summary of errors encountered
            ReportErrors(errors);
            // Always true; failures reach the user through the error summary and the completion
            // callback instead.
            return true;
        }
        private void ReportErrors(Dictionary<SC.WorkspaceWorkingCopy, TR.TeamRepositoryException> errors)
        {
            // Nothing is shown for a null or empty map.
            if (errors != null && errors.Count > 0)
            {
                Dictionary<String, Exception> errorDetails = new Dictionary<string, Exception>();
                foreach (KeyValuePair<SC.WorkspaceWorkingCopy, TR.TeamRepositoryException> kvp in errors)
                {
                    // Report details are keyed by workspace name.
                    errorDetails.Add(kvp.Key.DTO.Name, kvp.Value);
                }

                String errorMessage = SCMUILibraryResources.FAILED_TO_DELETE_WORKSPACES;
                // All failures appear together in one report under a single title and message.
                com.ibm.team.foundation.ui.dialogs.ErrorReport report = new TFUD.ErrorReport(SCMUILibraryResources.DELETE_WORKSPACE_FAILED_TITLE, errorMessage, errorDetails, hd);
                report.ShowReport();
            }
        }
        /// <summary>
        /// Delete multiple workspaces.
        /// </summary>
        /// <param name="input">The operation input.</param>
        /// <param name="deletedWorkspaces">The list of workspaces that were deleted.</param>
        /// <param name="isCancelled">The operation was cancelled.</param>
        /// <param name="error">The problem that caused the operation to fail.</param>
        protected void DeleteWorkspacesComplete(Object input, List<SC.WorkspaceWorkingCopy> deletedWorkspaces, Boolean isCancelled, Exception error)
        {
            // An exception from the operation as a whole is shown with a generic message, not
            // attributed to one workspace.
            if (error != null)
            {
                // let the user know that something went wrong
                TFU.ExceptionHandler.Handle(hd, SCMUILibraryResources.DELETE_WORKSPACE_FAILED_TITLE,
                    SCMUILibraryResources.DELETING_WORKSPACES_FAILED_MESSAGE,
                    error);
            }
            else
            {
                // notify other dialogs that the workspace has been deleted
                if (deletedWorkspaces != null && deletedWorkspaces.Count > 0)
                {
                    com.ibm.team.scm.common.events.ScmEventMediator mediator = com.ibm.team.scm.common.events.ScmEventMediator.DefaultInstance;
                    mediator.OnWorkspaceDeleted(hd, deletedWorkspaces);
                    com.ibm.team.filesystem.client.PendingChangesSynchronizer.RaiseSyncCacheEvent();
                }
            }
        }

        /// <summary>
        /// Asks the filesystem client for the workspace's snapshots, identified by workspace item
        /// id and repository URL.
        /// </summary>
        private BaselineSetDTO[] GetSnapshots(SC.WorkspaceWorkingCopy workspace, OPRRUN.IProgressMonitor monitor)
        {
            // use the FSC rest client to figure out what snapshots need dealing with
            FRP.ParmsWorkspace parms = new FRP.ParmsWorkspace();
            parms.workspaceItemId = workspace.DTO.ItemId;
            parms.repositoryUrl = workspace.Parent.ConnectionInfo.RepositoryURI;

            FRsC.GetBaselineSetsDTO getBaselineSetsDTO = FC.FilesystemClient.DefaultInstance.GetSnapshots(parms,
                new OPRRUN.SubProgressMonitor(monitor, 10));
            // A missing response and a missing list both give null, which DeleteWorkspaces treats
            // like an empty array: nothing needs moving.
            if (getBaselineSetsDTO == null || getBaselineSetsDTO.BaselineSets == null)
            {
                return null;
            }

            return getBaselineSetsDTO.BaselineSets;
        }

        private SC.BasicWorkspaceDetails GetTargetWorkspace(SC.WorkspaceWorkingCopy workspace,
            out bool useForAll, out bool isCancelled)
        {
            // Assume cancelled until the dialog returns true.
            isCancelled = true;

            WorkspaceStreamPickerDataContext sc = new WorkspaceStreamPickerDataContext(workspace.Parent);

            if (sc.TobeExcludedItemIds == null)
            {
                sc.TobeExcludedItemIds = new List<string>();
            }

            // The workspace being deleted is excluded from the picker, so its snapshots cannot be
            // moved onto itself.
            sc.TobeExcludedItemIds.Add(workspace.DTO.ItemId);

            TargetWorkspaceStreamPickerDialog dialog =
                new TargetWorkspaceStreamPickerDialog(hd, workspace.DTO.Name, sc);
            TFUW.WPFUtil.ShowModalDialogOverridableByChildren(dialog);

            // DialogResult is a nullable bool, so both false and null count as a cancel.
            if (dialog.DialogResult == true)
            {
                isCancelled = false;
                // Lets DeleteWorkspaces reuse this target for the remaining workspaces.
                useForAll = dialog.selectForAll;
                return dialog.SelectedWorkspace;
            }

            useForAll = false;
            return null;
        }
        private void UnloadWorkspace(DeleteWorkspaceData data, string sandbox, OPRRUN.IProgressMonitor monitor)
        {
            // Takes ten units of the caller's monitor, eight of which are passed to the unload
            // call.
            SubProgressMonitor subMonitor = new OPRRUN.SubProgressMonitor(monitor, 10);
            var repository =
                RPP.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(data.WorkspaceWC.Parent.ConnectionInfo.RepositoryURI);

            // Same repository lookup as the single-workspace path; an unknown repository throws
            // before anything is unloaded.
            if (repository == null)
            {
                throw new RCE.UnknownRepositoryException(data.WorkspaceWC.Parent.ConnectionInfo.RepositoryURI,
                    RPP.TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            }

            // Unloads from the one sandbox passed to DeleteWorkspaces, which is the same for every
            // workspace in the batch.
            FC.FilesystemClient.DefaultInstance.UnloadComponents(sandbox, repository, data.WorkspaceWC.DTO.ItemId,
                null, true, new OPRRUN.SubProgressMonitor(subMonitor, 8));

            subMonitor.Done();
          
        }

        /// <summary>
        /// Background-loop form of the server delete: it runs on the caller's monitor instead of
        /// opening its own dialog, and neither raises events nor touches isCancellable;
        /// DeleteWorkspacesComplete announces the results.
        /// </summary>
        private void DeleteWorkspace(SC.WorkspaceWorkingCopy workspaceWC, OPRRUN.IProgressMonitor monitor)
        {
            SubProgressMonitor subMonitor = new OPRRUN.SubProgressMonitor(monitor, 12);

            var repository =
                RPP.TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWC.Parent.ConnectionInfo.RepositoryURI);

            if (repository == null)
            {
                throw new RCE.UnknownRepositoryException(workspaceWC.Parent.ConnectionInfo.RepositoryURI,
                    RPP.TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            }

            // Checked on the caller's monitor, just before the server call.
            if (monitor.Canceled)
            {
                throw new OperationCanceledException();
            }

            // Twelve units: two ticked up front and ten for the delete call.
            subMonitor.Worked(2);
            FC.FilesystemClient.DefaultInstance.DeleteWorkspace(repository, workspaceWC.DTO.ItemId,
                workspaceWC.DTO.Name, false,
                new OPRRUN.SubProgressMonitor(subMonitor, 10));

            subMonitor.Done();
        }
       
        #endregion multiple

        #endregion Delete Workspaces

        #region Helper Functions

        /// <summary>
        /// True only when the cached sync view lists a workspace with the same item id; a missing
        /// view, a missing workspace list or a null workspace all give false.
        /// </summary>
        protected Boolean IsWorkspaceTracked(SC.WorkspaceWorkingCopy workspace)
        {
            FRsC.SyncViewDTO syncView = FC.SyncCache.Instance.GetSyncView();
            if (syncView == null)
            {
                return false;
            }

            FRsC.WorkspaceSyncDTO[] outgoingWorkspaces = syncView.Workspaces;
            if (outgoingWorkspaces == null || workspace == null)
            {
                return false;
            }
            else
            {
                // Array.Find returns null when no element matches, which yields false.
                return Array.Find<FRsC.WorkspaceSyncDTO>(outgoingWorkspaces, dto => dto.WorkspaceItemId == workspace.DTO.ItemId) != null;
            }
        }

        #endregion Helper Functions

        #region User Dialogs
        /// <summary>
        /// Builds the extra body shown under the confirmation question: one text block in a
        /// vertical stack panel, with long text wrapped.
        /// </summary>
        class DialogContent
        {
            public FrameworkElement CreateDialogContent(string text)
            {
                StackPanel panel = new StackPanel();
                panel.Orientation = System.Windows.Controls.Orientation.Vertical;
                TextBlock tl = new TextBlock();
                tl.Text = text;
                tl.TextWrapping = TextWrapping.WrapWithOverflow;
                panel.Children.Add(tl);
                return panel;
            }

        }
        protected Boolean ConfirmUnloadAndDeleteWorkspace(DependencyObject parentControl)
        {
            String messageString = SCMUILibraryResources.CONFIRM_DELETE_WORKSPACE_MESSAGE;
            // Example: with 3 selected, the plural message is formatted with 3; with 0 or 1 the
            // singular message is used.
            if (numberOfSelectedWorkspaces > 1)
            {
                messageString = String.Format(SCMUILibraryResources.CONFIRM_DELETE_WORKSPACES_MESSAGE, numberOfSelectedWorkspaces);
            }
            // Yes and No buttons, with No as the default.
            BasicMessageDialog messageDialog = new BasicMessageDialog(hd, SCMUILibraryResources.CONFIRM_DELETE_TITLE,
                messageString, System.Drawing.SystemIcons.Question, BasicMessageDialog.Yes_No, MessageBoxResult.No);
            DialogContent content = new DialogContent();
            // Places DeleteLoadedWorkspaceMessage beneath the main question.
            messageDialog.SetDialogContent(content.CreateDialogContent(DeleteLoadedWorkspaceMessage));
            TFUW.WPFUtil.ShowModalDialog(messageDialog);
            // Only an explicit Yes confirms; any other result returns false.
            return messageDialog.Result == MessageBoxResult.Yes;
        }
        protected Boolean ConfirmLoseUnresolvedChanges()
        {
            // Defaults to Cancel; only OK returns true.
            MessageBoxResult result =
                TFU.MessageDialog.OkCancel(UU.CommonScmMessages.CONFIRM_UNLOAD_TITLE,
                    SCMUILibraryResources.CONFIRM_DELETE_REPOSITORY_WORKSPACE_PENDING_CHANGES,
                    MessageBoxResult.Cancel);
            return result == MessageBoxResult.OK;
        }
        protected Boolean ConfirmLoseOutgoingChanges()
        {
            // Defaults to Cancel; only OK returns true.
            MessageBoxResult result =
                TFU.MessageDialog.OkCancel(SCMUILibraryResources.CONFIRM_DELETE_TITLE,
                    SCMUILibraryResources.CONFIRM_DELETE_WORKSPACE_OUTGOING_CHANGES_MESSAGE,
                    MessageBoxResult.Cancel);
            return result == MessageBoxResult.OK;
        }

      
        #endregion User Dialogs

        /// <summary>
        /// Helper class to hold state while we are removing workspaces.
        /// </summary>
        private class DeleteWorkspaceData
        {
            public SC.WorkspaceWorkingCopy WorkspaceWC { get; set; }
            /// <summary>
            /// True means the background step skips this workspace; it starts true and is cleared
            /// by a successful snapshot fetch, a chosen target or a reused apply-to-all target.
            /// </summary>
            public Boolean IsCancelled { get; set; }
            /// <summary>
            /// Null or empty means there are no snapshots to move.
            /// </summary>
            public BaselineSetDTO[] Snapshots { get; set; }
            /// <summary>
            /// Destination for the workspace's snapshots; null means nothing is moved.
            /// </summary>
            public SC.BasicWorkspaceDetails TargetWorkspace { get; set; }
            /// <summary>
            /// True skips the local unload before the server delete.
            /// </summary>
            public bool SimpleDelete { get; set; }
        }
        
        private List<DeleteWorkspaceData> InitializeData(List<SC.WorkspaceWorkingCopy> workspaces,
            List<bool> simpleDeleteFlagForWorkspaces)
        {
            List<DeleteWorkspaceData> dataset = new List<DeleteWorkspaceData>();
            int index = 0;
            foreach (SC.WorkspaceWorkingCopy workspace in workspaces)
            {
                DeleteWorkspaceData data = new DeleteWorkspaceData();
                data.WorkspaceWC = workspace;
                // Starts cancelled, so a workspace is processed only after FetchSnapshots succeeds
                // for it.
                data.IsCancelled = true;
                data.TargetWorkspace = null;
                data.Snapshots = null;
                // Flags are matched to workspaces by position; a shorter flag list makes the
                // indexer throw ArgumentOutOfRangeException. Example: workspaces [A, B] with flags
                // [true, false] delete A without unloading, and unload B before deleting it.
                data.SimpleDelete = simpleDeleteFlagForWorkspaces[index];
                index++;

                dataset.Add(data);
            }
            return dataset;
        }
    }
}
