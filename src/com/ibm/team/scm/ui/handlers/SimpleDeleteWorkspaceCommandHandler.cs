/*
 * Handles the delete-workspace command for a tree view. The can-execute check enables it only when
 * the selected tree item wraps a workspace. The execute handler collects each selected workspace,
 * decides whether it is loaded in the current sandbox, and for loaded ones checks for outgoing and
 * unresolved changes. Inherited counters then decide which prompts appear: first the delete or
 * unload-and-delete confirmation, then the unresolved-changes warning, then the outgoing-changes
 * warning. Only when all of them are accepted is the inherited DeleteWorkspaces called.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Delete-workspace handler that uses the simple loaded-workspace message.
    /// </summary>
    public class SimpleDeleteWorkspaceCommandHandler : DeleteWorkspaceFunctions
    {
        private DependencyObject parent;

        public SimpleDeleteWorkspaceCommandHandler(TreeView parentUI) : base(parentUI)
        {
            DeleteLoadedWorkspaceMessage = SCMUILibraryResources.SimpleDeleteLoadedWorkspaceMessage;
        }


        /// <summary>
        /// Delete is enabled only for a TreeView whose selected item is a workspace.
        /// </summary>
        public void CmdCanExecute_DeleteWorkspace(Object sender, CanExecuteRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            if (parameter is TreeView)
            {
                var view = (TreeView) parameter;
                // This is a direct cast, so a selected object that is not a TreeItem throws
                // instead of leaving the command disabled.
                var item = (TreeItem) view.SelectedItem;
                if (item != null && item.Handle is WorkspaceWorkingCopy)
                {
                    e.CanExecute = true;
                    return;
                }
            }
            e.CanExecute = false;
        }

        public void CmdExecuted_DeleteWorkspace(Object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            // Stays true only while no selected workspace is loaded; a single loaded workspace
            // switches to the unload-and-delete confirmation.
            var loadEqualsCanDelete = true;

            // Read once before any deletion and passed to DeleteWorkspaces, so every deletion
            // starts from the same sandbox value.
            String origSandbox = FilesystemClient.DefaultInstance.CurrentSandbox;

            // Logic to do the delete workspace     
            if (parameter is CustomTreeView)
            {
                var view = (CustomTreeView) parameter;
                var selectedItems = view.GetSelectedItems();
                var workspaceWCList = new List<WorkspaceWorkingCopy>();
                var loadedWSList = new List<bool>();
                var unResolvedChangesList = new List<bool>();
                var outGoingChangesList = new List<bool>();
                // Items that are not ScmTreeItem, or whose handle is not a workspace, are skipped
                // and add no entry to any list.
                foreach (var item in selectedItems)
                {
                    if (item is ScmTreeItem)
                    {
                        ScmTreeItem treeItem = item as ScmTreeItem;
                        var ws = treeItem.Handle as WorkspaceWorkingCopy;
                        if (ws != null)
                        {
                            workspaceWCList.Add(ws);
                            var bLoadedWS = true;
                            var outgoingChanges = false;
                            var unResolvedChanges = false;
                            // With no current sandbox, or when the workspace is not tracked, it
                            // counts as not loaded and can be deleted with no change checks.
                            bLoadedWS = (origSandbox == null || !IsWorkspaceTracked(ws));
                            if(!bLoadedWS)
                            {
                                // Change checks run only for loaded workspaces. For example, if
                                // three workspaces are selected and two loaded ones have outgoing
                                // changes, the counter rises by 2 and the outgoing warning is
                                // still shown only once.
                                outgoingChanges = WorkspaceOperationHandlerUtils.HasOutgoingChanges(ws);
                                if (outgoingChanges)
                                {
                                    ++this.numberOfWorkspacesOutgoingChanges;
                                }
                                unResolvedChanges = WorkspaceOperationHandlerUtils.HasUnresolvedChanges(ws);
                                if(unResolvedChanges)
                                {
                                    ++this.numberOfWorkspacesPendingChanges;
                                }
                            }
                            // These lists stay parallel to workspaceWCList by index.
                            // DeleteWorkspaces receives the loaded flags in the same order.
                            loadedWSList.Add(bLoadedWS);
                            outGoingChangesList.Add(outgoingChanges);
                            unResolvedChangesList.Add(unResolvedChanges);
                            if (!bLoadedWS)
                            {
                                loadEqualsCanDelete = false;
                            }
                        }
                    }
                }
                bool bResult = false;
                // Counts the workspaces found, not all selected items. Selecting two workspaces
                // and one component gives 2, which picks the plural message.
                this.numberOfSelectedWorkspaces = workspaceWCList.Count;
                // An empty selection returns before any prompt, so e.Handled stays unset.
                if(this.numberOfSelectedWorkspaces == 0)
                {
                    return;
                }
                if (loadEqualsCanDelete)
                {
                    String messageString = SCMUILibraryResources.CONFIRM_DELETE_WORKSPACE_MESSAGE;
                    // More than one workspace switches to the plural message, which is formatted
                    // with the count.
                    if(this.numberOfSelectedWorkspaces > 1)
                    {
                        messageString = string.Format(SCMUILibraryResources.CONFIRM_DELETE_WORKSPACES_MESSAGE, this.numberOfSelectedWorkspaces);
                    }
                    // Cancel is passed as the default result, so the dialog starts on Cancel
                    // rather than OK.
                    MessageBoxResult messageResult = MessageDialog.OkCancel(
                        SCMUILibraryResources.CONFIRM_DELETE_TITLE,
                        messageString, MessageBoxResult.Cancel);

                    if (messageResult == MessageBoxResult.OK)
                    {
                        bResult = true;
                    }
                }
                else
                {
                    // Used when at least one selected workspace is loaded; it is the only
                    // confirmation that mentions unloading before the delete.
                    bResult = ConfirmUnloadAndDeleteWorkspace(view);
                }
                // Warnings about unresolved changes come before warnings about outgoing changes.
                // Declining either one cancels the whole delete.
                if (bResult)
                {
                    if(this.numberOfWorkspacesPendingChanges > 0)
                    {
                        bResult = ConfirmLoseUnresolvedChanges();
                    }
                    if(bResult && this.numberOfWorkspacesOutgoingChanges > 0)
                    {
                        bResult = ConfirmLoseOutgoingChanges();
                    }
                }
                if (bResult)
                {
                    DeleteWorkspaces(workspaceWCList, origSandbox, loadedWSList);
                }
            }
            // Set both when the user cancels a prompt and when the parameter is not a
            // CustomTreeView, so the command counts as handled even though nothing was deleted.
            e.Handled = true;
        }
    }
}
