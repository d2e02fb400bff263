/*
 * Deletes the repository workspaces selected in the SCM tree, asking first and unloading as
 * needed. Each selected workspace is classified by whether it can go without unloading, which
 * depends on the current sandbox, on whether it has components in the open solution, and on
 * base-class tracking. Workspaces that need unloading are checked for outgoing and unresolved
 * changes. The user confirms through up to three dialogs, the solution is closed once when
 * required, and the base class deletes the workspaces using the per-workspace load flags.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.scm.ui.handlers
{
    class DeleteRepositoryWorkspaceCommandHandler : DeleteWorkspaceFunctions
    {

        public DeleteRepositoryWorkspaceCommandHandler(TreeView parentUI) :
           base(parentUI)
        {
        }

        /// <summary>
        /// The command is enabled only when the parameter is a tree view whose selected item is a
        /// workspace. Anything else disables it.
        /// </summary>
        public void CmdCanExecute_DeleteWorkspace(object sender, CanExecuteRoutedEventArgs e)
        {
            Object target = e.Parameter;
            if (target is TreeView)
            {
                object selectedItem = ((TreeView)target).SelectedItem;
                if (selectedItem != null && ((TreeItem)selectedItem).Handle is WorkspaceWorkingCopy)
                {                    
                        e.CanExecute = true;
                        return;
                }
            }
            
            e.CanExecute = false;
            
        }

        public void CmdExecuted_DeleteWorkspace(object sender, ExecutedRoutedEventArgs e)
        {
            Object target = e.Parameter;
            bool theyAllHaveNoChanges = true;
            bool isSolution = false;
            string currentSandBox = FilesystemClient.DefaultInstance.CurrentSandbox;

            if (target is CustomTreeView)
            {
                CustomTreeView customTreeView = (CustomTreeView)target;

                /*
                 * Get only the selected Workspaces and their respective loaded status
                 */
                List<object> itemsSelected = customTreeView.GetSelectedItems();
                List<WorkspaceWorkingCopy> workspacesSelected = new List<WorkspaceWorkingCopy>();
                List<bool> isLoadedList = new List<bool>();
                List<bool> hasOutgoingChangesList = new List<bool>();
                List<bool> hasUnresolvedChangesList = new List<bool>();

                foreach (Object item in itemsSelected)
                {
                    if (item is ScmTreeItem)
                    {
                        ScmTreeItem mySelected = (ScmTreeItem)item;
                        WorkspaceWorkingCopy theWksp = mySelected.Handle as WorkspaceWorkingCopy;

                        if (theWksp != null)
                        {
                            workspacesSelected.Add(theWksp);

                            bool isLoaded = true;
                            bool hasOutgoingChanges = false;
                            bool hasUnresolvedChanges = false;

                            bool isSelectionContainsLoadedWorkspaceOrSubComponent = SelectionContainsOpenProjects(theWksp);

                            // Here isLoaded true means the workspace can be deleted without
                            // unloading: there is no current sandbox, or it has no component in
                            // the open solution and is not tracked. Example: with a sandbox set
                            // and the workspace tracked, isLoaded is false, so its changes are
                            // checked.
                            isLoaded = (currentSandBox == null || (!isSelectionContainsLoadedWorkspaceOrSubComponent && !base.IsWorkspaceTracked(theWksp)));

                            if (!isLoaded)
                            {
                                hasOutgoingChanges = WorkspaceOperationHandlerUtils.HasOutgoingChanges(theWksp);
                                if (hasOutgoingChanges)
                                {
                                    numberOfWorkspacesOutgoingChanges++;
                                }
                                hasUnresolvedChanges = WorkspaceOperationHandlerUtils.HasUnresolvedChanges(theWksp);
                                if (hasUnresolvedChanges)
                                {
                                    numberOfWorkspacesPendingChanges++;
                                }
                            }

                            isLoadedList.Add(isLoaded);
                            hasOutgoingChangesList.Add(hasOutgoingChanges);
                            hasUnresolvedChangesList.Add(hasUnresolvedChanges);

                            // This becomes true if any selected workspace has components loaded in
                            // the open solution.
                            isSolution = isSolution || isSelectionContainsLoadedWorkspaceOrSubComponent;

                            if (!isLoaded)
                            {
                                theyAllHaveNoChanges = false;
                            }
                        }
                    }
                }

                bool doit = false;
                numberOfSelectedWorkspaces = workspacesSelected.Count;
                if (numberOfSelectedWorkspaces == 0)
                    return;

                /*
                 * Display confirm delete dialog
                 */
                if (theyAllHaveNoChanges)
                {
                    string msg = ScmUILibrary_VSResources.CONFIRM_DELETE_WORKSPACE_MESSAGE;
                    // With more than one workspace, the plural message is formatted with the
                    // count, for example 3.
                    if (numberOfSelectedWorkspaces > 1)
                        msg = String.Format(ScmUILibrary_VSResources.CONFIRM_DELETE_WORKSPACES_MESSAGE,
                           numberOfSelectedWorkspaces);

                    if (MessageDialog.OkCancel(
                       ScmUILibrary_VSResources.CONFIRM_DELETE_TITLE,
                       msg,
                       MessageBoxResult.Cancel) == MessageBoxResult.OK)
                    {
                        doit = true;
                    }
                }
                else
                {
                    doit = base.ConfirmUnloadAndDeleteWorkspace(customTreeView);
                }

                /*
               * Confirm on pending changes
               */
                if (doit)
                {
                    // Unresolved changes are confirmed before outgoing ones, and declining either
                    // dialog leaves doit false.
                    if (numberOfWorkspacesPendingChanges > 0)
                    {
                        doit = base.ConfirmLoseUnresolvedChanges();
                    }

                    if (doit)
                    {
                        if (numberOfWorkspacesOutgoingChanges > 0)
                        {
                            doit = base.ConfirmLoseOutgoingChanges();
                        }
                    }
                }

                if (doit)
                {
                    int index = 0;
                    bool closedSln = false;
                    foreach (WorkspaceWorkingCopy theWksp in workspacesSelected)
                    {
                        // The solution is closed once, and only when some workspace needs
                        // unloading and a selected workspace has components in the open solution.
                        // The loop still runs to the end but does nothing more after that.
                        if (isLoadedList[index] == false)
                            if (isSolution && closedSln == false)
                            {
                                ScmUtil.CloseSolution();
                                closedSln = true;
                            }
                        index++;
                    }

                    // isLoadedList is passed parallel to workspacesSelected, so the base class can
                    // tell which entries need unloading.
                    base.DeleteWorkspaces(workspacesSelected, currentSandBox, isLoadedList);
                }
            }
            e.Handled = true;
        }

        private bool SelectionContainsOpenProjects(WorkspaceWorkingCopy workspace)
        {
            // This returns true only when a solution is open, its directory lies in a copy file
            // area, and the sync cache lists a loaded component whose workspace item ID equals
            // this workspace's. The match uses the workspace ID alone.
            string cwd = ScmUtil.GetSolutionDirectory();

            if (string.IsNullOrEmpty(cwd))
            {
                return false;
            }

            if (string.IsNullOrEmpty(FilesystemClient.DefaultInstance.GetCopyFileArea(cwd)))
            {
                return false;
            }

            List<LoadedComponent> loadedComponents = SyncCache.Instance.GetLoadedComponents();

            foreach (LoadedComponent loadedComponent in loadedComponents)
            {
                if (workspace.DTO.ItemId.Equals(loadedComponent.workspaceItemId))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
