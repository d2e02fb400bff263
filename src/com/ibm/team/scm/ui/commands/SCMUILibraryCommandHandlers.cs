/*
 * Builds WPF CommandBindings for the source-control tree: workspaces, streams, components,
 * containers, SCM queries and suspended change sets. Some factories pair a command from
 * SCMUILibraryCommands with a private static CanExecute/Executed pair here. Others construct a
 * handler object from a tree view or wrapper and return the binding it owns. The handlers read
 * e.Parameter, usually a TreeView, CustomTreeView or WorkspaceWrapper, and decide from the
 * selected ScmTreeItem's Type or Handle. Remote work runs through an OperationRunner whose
 * completion callback gets the input, result, cancel flag and exception, then logs, shows an error
 * dialog or updates tree nodes. Some completions start a further run.
 */
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.editors;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.process.common;
using com.ibm.team.process.ui;
using com.ibm.team.process.ui.internalimpl;
using com.ibm.team.repository;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.editors.component;
using com.ibm.team.scm.ui.editors.workspace;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.teamartifact.changeset;
using com.ibm.team.scm.ui.teamartifact.container;
using com.ibm.team.scm.ui.teamartifact.scmQuery;
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.ui.wizards.newrepositoryworkspace;
using com.ibm.team.scm.ui.wizards.newstream;
using RTCDiagClient = com.ibm.team.RTC.NET.diagnostic.RTCTrace;
using System;
using com.ibm.team.foundation.core;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace com.ibm.team.scm.ui.commands
{
    /// <summary>
    /// Stateless holder of binding factories and their handlers. Each factory returns a fresh
    /// CommandBinding, so callers attach it to whichever element's CommandBindings should handle
    /// the command. All state a handler needs comes from the event parameter or from the handler
    /// object captured by the binding.
    /// </summary>
    public static class SCMUILibraryCommandHandlers
    {
        /// <summary>
        /// Binds NewRepositoryWorkspace to handlers that accept either a tree view selection or a
        /// WorkspaceWrapper. The CanExecute half enables the command unconditionally.
        /// </summary>
        public static CommandBinding CreateNewWorkspaceCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.NewRepositoryWorkspace,
                                                        CmdExecuted_NewRepositoryWorkspace,
                                                        CmdCanExecute_NewRepositoryWorkspace);
            return binding;
        }



        /// <summary>
        /// Binds NewComponent. The Executed half takes a workspace either from the selected tree
        /// node or by fetching it remotely for a WorkspaceWrapper parameter.
        /// </summary>
        public static CommandBinding CreateNewComponentCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.NewComponent,
                                                        CmdExecuted_NewComponent,
                                                        CmdCanExecute_NewComponent);
            return binding;
        }

        /// <summary>
        /// The handler object is built around one wrapper and parent, so the binding it returns
        /// acts only for that workspace. Callers need a new binding per wrapper.
        /// </summary>
        public static CommandBinding CreateDuplicateWorkspaceCommandBinding(WorkspaceWrapper wrapper, DependencyObject parent)
        {
	        DuplicateWorkspaceCommandHandler handler = new DuplicateWorkspaceCommandHandler(wrapper, parent);
            return handler.Binding;
        }

        /// <summary>
        /// Copy-URL binding for a workspace wrapper. The overload below does the same for a
        /// snapshot wrapper, and the handler object decides what is copied.
        /// </summary>
        public static CommandBinding CreateCopyUrlCommandBinding(WorkspaceWrapper wrapper, DependencyObject parent)
        {
            CopyUrlCommandHandler handler = new CopyUrlCommandHandler(wrapper, parent);
            return handler.Binding;
        }

        /// <summary>
        /// Snapshot overload of the copy-URL factory. It differs from the workspace version only in
        /// the wrapper type handed to the handler's constructor.
        /// </summary>
        public static CommandBinding CreateCopyUrlCommandBinding(SnapshotWrapper wrapper, DependencyObject parent)
        {
            CopyUrlCommandHandler handler = new CopyUrlCommandHandler(wrapper, parent);
            return handler.Binding;
        }

        /// <summary>
        /// Binds RefreshStream, which raises a stream-refresh event for every selected stream node
        /// rather than reloading data itself.
        /// </summary>
        public static CommandBinding CreateRefreshStreamCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.RefreshStream,
                                                        CmdExecuted_RefreshStream,
                                                        CmdCanExecute_RefreshStream);
            return binding;
        }

        /// <summary>
        /// Binds RefreshStreams, which refreshes the streams of a project area reached from a
        /// streams placeholder node.
        /// </summary>
        public static CommandBinding CreateRefreshStreamsCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.RefreshStreams,
                                                        CmdExecuted_RefreshStreams,
                                                        CmdCanExecute_RefreshStreams);
            return binding;
        }

        /// <summary>
        /// Binds RefreshWorkspace, which raises a refresh event for every selected workspace node.
        /// </summary>
        public static CommandBinding CreateRefreshWorkspaceCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.RefreshWorkspace,
                                                        CmdExecuted_RefreshWorkspace,
                                                        CmdCanExecute_RefreshWorkspace);
            return binding;
        }


        /// <summary>
        /// Unlike the wrapper-based factories, this one builds the binding itself from the
        /// handler's instance methods. The handler stays alive through those delegates, together
        /// with the tree view it was given.
        /// </summary>
        public static CommandBinding CreateDeleteWorkspaceCommandBinding(TreeView selectedTreeView)
        {
            DeleteRepositoryWorkspaceCommandHandler handler = new DeleteRepositoryWorkspaceCommandHandler(selectedTreeView);
            CommandBinding deleteWorkspaceCommandBinding = new CommandBinding(SCMUILibraryCommands.DeleteWorkspace, handler.CmdExecuted_DeleteWorkspace, handler.CmdCanExecute_DeleteWorkspace);
            return deleteWorkspaceCommandBinding;
        }

        /// <summary>
        /// Binds RefreshWorkspaces to the workspace-group refresh handlers, which act on a node
        /// whose handle is a repository.
        /// </summary>
        public static CommandBinding CreateRefreshWorkspaceGroupCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.RefreshWorkspaces,
                                                        CmdExecuted_RefreshWorkspaceGroup,
                                                        CmdCanExecute_RefreshWorkspaceGroup);
            return binding;
        }

        /// <summary>
        /// Binds RefreshContainer. Execution reloads the selected container's children through
        /// ContainerDataProvider in the background.
        /// </summary>
        public static CommandBinding CreateRefreshContainerCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.RefreshContainer,
                                            CmdExecuted_RefreshContainer,
                                            CmdCanExecute_RefreshContainer);
            return binding;
        }

        /// <summary>
        /// Evaluates if the refresh command can be executed.
        /// </summary>
        /// <param name="sender">The object invoking this method.</param>
        /// <param name="e">The parameters that apply to this method.</param>
        private static void CmdCanExecute_RefreshContainer(object sender, CanExecuteRoutedEventArgs e)
        {
            // The tree view arrives as the command parameter, not as the sender. So the command
            // source must pass its TreeView through CommandParameter for this check to succeed.
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                // The cast assumes every tree item is a TreeItem. An unselected tree gives null,
                // which then fails the ScmTreeItem test and falls through to disabled.
                TreeItem container = (TreeItem)((TreeView)routedCommandSource).SelectedItem;
                if (container is ScmTreeItem && (container as ScmTreeItem).Type == ScmTreeItemType.CONTAINER)
                {
                    e.CanExecute = true;
                    return;
                }
            }
            // Reached for any parameter that is not a TreeView, and for any selection that is not
            // a container node.
            e.CanExecute = false;
        }

        /// <summary>
        /// Refreshes the selected container.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CmdExecuted_RefreshContainer(object sender, ExecutedRoutedEventArgs e)
        {
            // Repeats the CanExecute checks, because Executed can be raised directly without a
            // prior CanExecute query.
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                TreeView treeView = (TreeView)routedCommandSource;
                TreeItem container = (TreeItem)treeView.SelectedItem;
                if (container is ScmTreeItem && (container as ScmTreeItem).Type == ScmTreeItemType.CONTAINER)
                {
                    // The runner has no completion callback. The refresh result and any failure
                    // are not reported back by this handler.
                    OperationRunner<object, object> runner = new OperationRunner<object, object>(new HiddenProgressViewer());
                    runner.Run((obj, monitor) =>
                    {
                        // Runs on the runner's worker with the captured container node. The
                        // lambda's input argument is ignored because null is passed as the input.
                        ContainerDataProvider.DefaultInstance.refresh_container(container, monitor);
                        return null;
                    }, null, null);
                }
            }
        }


        /// <summary>
        /// Binds NewContainer, which prompts for a folder name and then creates the container under
        /// the selected node.
        /// </summary>
        public static CommandBinding CreateNewContainerCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.NewContainer,
                                            CmdExecuted_NewContainer,
                                            CmdCanExecute_NewContainer);
            return binding;
        }

        /// <summary>
        /// Evaluates if the New Container command can be executed.
        /// The command should be enabled for the Streams node, a repository node or a container.
        /// once it is clicked a new container is created with default name "Untitled Folder", further that can be renamed.
        /// </summary>
        /// <param name="sender">The object invoking this method.</param>
        /// <param name="e">The parameters that apply to this method.</param>
        private static void CmdCanExecute_NewContainer(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled for three kinds of selection. These are the streams placeholder node, a
            // workspace-group node whose handle is a repository, and an existing container. Any
            // other ScmTreeItem type disables the command.
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                TreeItem selectedItem = (TreeItem)((TreeView)routedCommandSource).SelectedItem;
                if (selectedItem is ScmTreeItem)
                {
                    ScmTreeItem temp = selectedItem as ScmTreeItem;
                    switch (temp.Type)
                    {
                        case ScmTreeItemType.STREAMS:
                            // STREAMS-typed nodes count only when they carry the shared
                            // StreamsDummyHandle. Other STREAMS nodes break out leaving CanExecute
                            // at its default.
                            if (temp.Handle != ScmTreeItem.StreamsDummyHandle)
                            {
                                break;
                            } 
                            e.CanExecute = true;
                            break;
                        case ScmTreeItemType.WORKSPACE_GROUP:
                            // A workspace-group node qualifies only if its handle is an
                            // ITeamRepository. Groups with other handles stay disabled.
                            e.CanExecute = temp.Handle is ITeamRepository;
                            break;
                        case ScmTreeItemType.CONTAINER:
                            e.CanExecute = true;
                            break;
                        default:
                            e.CanExecute = false;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Adding a new container with default name "Untitled Folder" and allow user to rename the container.
        /// Container can contain sub content on its parent (Streams, container or component).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CmdExecuted_NewContainer(object sender, ExecutedRoutedEventArgs e)
        {
            // No ScmTreeItem type check here beyond the cast with as. The selection is trusted to
            // be one that CanExecute accepted.
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                TreeView treeView = (TreeView)routedCommandSource;
                ScmTreeItem item = treeView.SelectedItem as ScmTreeItem;
             
                // A repository node whose repository is not logged in cannot hold a new container.
                // The user gets an error dialog and nothing is created.
                if (item.Handle is ITeamRepository &&
                     (item.Handle as ITeamRepository).State != TeamRepositoryState.STATE_LOGGED_IN)
                {
                    WPFUtil.ShowModalDialog(new ErrorDialog(sender as DependencyObject, ScmUILibraryCommonMessages.Create_Container_Error_Title,
                                                                new com.ibm.team.foundation.core.status.Status(Severity.ERROR, ScmUILibraryCommonMessages.Create_Container_Error_Message)));
                    return;
                }

                // The input dialog is prefilled with the UNTITLED_FOLDER resource, so accepting
                // without typing creates a container with that default name.
                InputDialog dialog = new InputDialog(sender as DependencyObject, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CREATE_NEW_FOLDER,
                com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.ENTER_FOLDER_NAME, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.UNTITLED_FOLDER);

                WPFUtil.ShowModalDialog(dialog);
                // Trims the result, and treats a null or empty result as no input. Example: "
                // Docs  " becomes "Docs", while "   " trims to "" and the next check skips
                // creation.
                String userInput = (String.IsNullOrEmpty(dialog.Result)) ? null : dialog.Result.Trim();
                if (!String.IsNullOrEmpty(userInput))
                {
                    // The selected node is the runner's input, so NewContainerCompleted receives
                    // it as its first argument and can refresh that node afterwards.
                    OperationRunner<TreeItem, object> runner = new OperationRunner<TreeItem, object>(new HiddenProgressViewer());
                    runner.Run((node, monitor) =>
                    {
                        // The name is wrapped in a one-element array inside
                        // ContainerOperationEventArgs, together with the parent node that receives
                        // the new container.
                        ContainerDataProvider.DefaultInstance.AddContainer(sender, new ContainerOperationEventArgs(item, new string[] { userInput }), monitor);
                        return null;
                    }, item, NewContainerCompleted);

                }
            }
        }

        /// <summary>
        /// Completion for NewContainer. Here result is the parent node passed as the runner input,
        /// not a value computed by the operation. On success that parent is reloaded so the new
        /// container appears.
        /// </summary>
        private static void NewContainerCompleted(TreeItem result, object obj, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.NewFolderCompleted operation cancelled.");
            }
            else if (exception != null)
            {
                RTCDiagClient.Msg(TraceLevel.Error, exception);
                // The error text is the exception message. The dialog owner is the node's handle
                // only when that handle is itself a DependencyObject; otherwise as yields null.
                WPFUtil.ShowModalDialog(new ErrorDialog(result.Handle as DependencyObject, ScmUILibraryCommonMessages.Create_Container_Error_Title, new com.ibm.team.foundation.core.status.Status(Severity.ERROR, exception.Message)));
            }
            else
            {
                // A second background run refreshes the parent container rather than inserting a
                // node locally, so the tree shows the server's view including the new folder.
                OperationRunner<Object, TreeItem> runner = new OperationRunner<Object, TreeItem>(new HiddenProgressViewer());
                runner.Run((ob, monitor) =>
                {
                    ContainerDataProvider.DefaultInstance.refresh_container(result, monitor);
                    return null;
                }, null, null);
            }
        }



        /// <summary>
        /// The handler receives the tree view and the item handles to add. The handles list is
        /// captured at binding creation, not read from the selection at execution time.
        /// </summary>
        public static CommandBinding CreateAddToContainerCommandBinding(DependencyObject selectedTreeView, List<object> handles)
        {
            AddToContainerCommandHandler handler = new AddToContainerCommandHandler(selectedTreeView, handles);
            return handler.Binding;
        }

        /// <summary>
        /// Binds RenameContainer. Execution prompts for a new name prefilled with the current one.
        /// </summary>
        public static CommandBinding CreateRenameContainerCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.RenameContainer,
                                            CmdExecuted_RenameContainer,
                                            CmdCanExecute_RenameContainer);
            return binding;
        }

        /// <summary>
        /// Evaluates if the rename command can be executed.
        /// </summary>
        /// <param name="sender">The object invoking this method.</param>
        /// <param name="e">The parameters that apply to this method.</param>
        private static void CmdCanExecute_RenameContainer(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only for a selected container node inside a TreeView parameter, mirroring
            // the refresh-container check.
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                TreeItem selectedItem = (TreeItem)((TreeView)routedCommandSource).SelectedItem;
                if (selectedItem is ScmTreeItem && (selectedItem as ScmTreeItem).Type == ScmTreeItemType.CONTAINER)
                {
                    e.CanExecute = true;
                    return;
                }
            }
            e.CanExecute = false;
        }


        /// <summary>
        /// Renames the selected container
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CmdExecuted_RenameContainer(object sender, ExecutedRoutedEventArgs e)
        {
            // The direct cast to ScmTreeItem throws if the selection is another TreeItem subtype.
            // CanExecute is relied on to have rejected such selections.
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                ScmTreeItem selectedItem = (ScmTreeItem)((TreeView)routedCommandSource).SelectedItem;
                if (selectedItem.Type == ScmTreeItemType.CONTAINER)
                {
                    // Prefilled with the container's current Name so the user edits rather than
                    // retypes.
                    InputDialog dialog = new InputDialog(sender as DependencyObject, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.RENAME_FOLDER_TITLE,
                       com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.RENAME_FOLDER, selectedItem.Name);

                    WPFUtil.ShowModalDialog(dialog);
                    // Same trim rule as new-container. An input that is empty after trimming
                    // cancels the rename without any server call.
                    String userInput = (String.IsNullOrEmpty(dialog.Result)) ? null : dialog.Result.Trim();
                    if (!String.IsNullOrEmpty(userInput))
                    {
                        // The runner returns userInput as its result, so RenameContainerCompleted
                        // gets the new name without it being stored elsewhere.
                        OperationRunner<ScmTreeItem, String> runner = new OperationRunner<ScmTreeItem, String>(new HiddenProgressViewer());
                        runner.Run((selectedNode, monitor) =>
                        {
                            ContainerDataProvider.DefaultInstance.renameContainer(selectedNode, userInput, monitor);
                            return userInput;
                        }, selectedItem, RenameContainerCompleted);
                    }
                }
            }
        }

        /// <summary>
        /// Completion for rename. On success the node is taken out of its parent, renamed, given a
        /// new tooltip and reinserted. That way its position follows the sort order for the new
        /// name.
        /// </summary>
        private static void RenameContainerCompleted(ScmTreeItem selectedItem, String userInput, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.RenameContainerCompleted operation cancelled.");
            }
            else if (exception != null)
            {
                RTCDiagClient.Msg(TraceLevel.Error, exception);
                WPFUtil.ShowModalDialog(new ErrorDialog(selectedItem.Handle as DependencyObject, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.Error_Title,
                                                        new com.ibm.team.foundation.core.status.Status(Severity.ERROR, exception.Message)));
            }
            else
            {
                // Assumes the renamed container's parent is an ScmTreeItem. The parent is read
                // before removal because Remove may detach the node.
                ScmTreeItem parent = selectedItem.Parent as ScmTreeItem;
                parent.Remove(selectedItem);
                selectedItem.Name = userInput;
                selectedItem.SetTooltip();
                // InsertBySortAttribute places the node by its updated name. Example: renaming
                // "Zeta" to "Alpha" moves it ahead of siblings such as "Beta".
                parent.InsertBySortAttribute(selectedItem);
            }
        }

        /// <summary>
        /// Binds MoveToContainer. Execution lets the user pick a destination folder and moves all
        /// selected items from their shared parent.
        /// </summary>
        public static CommandBinding CreateMoveToContainerCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.MoveToContainer,
                                            CmdExecuted_MoveToContainer,
                                            CmdCanExecute_MoveToContainer);
            return binding;
        }


        /// <summary>
        /// Move to container is enabled when focused selected Items are from same TreeItem.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CmdCanExecute_MoveToContainer(object sender, CanExecuteRoutedEventArgs e)
        {
            // Two tests combine. The focused item's type must be one of the movable kinds, and
            // every selected item must share that item's parent.
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                TreeView treeView = (TreeView)routedCommandSource;
                TreeItem selectedItem = (TreeItem)treeView.SelectedItem;
                // Casts with as and calls GetSelectedItems, so the parameter is expected to be a
                // CustomTreeView supporting multi-selection.
                List<object> selectedItems = (treeView as CustomTreeView).GetSelectedItems();
                object selectedItemParent = selectedItem != null ? selectedItem.Parent : null;

                // Enables the command for components, containers, streams, workspaces,
                // query-managed items and the all-components and all-workspaces nodes. Other
                // ScmTreeItem types disable it.
                if (selectedItem is ScmTreeItem)
                {
                    switch ((selectedItem as ScmTreeItem).Type)
                    {
                        case ScmTreeItemType.ALLCOMPONENTS:
                        case ScmTreeItemType.COMPONENT:
                        case ScmTreeItemType.CONTAINER:
                        case ScmTreeItemType.QUERYMANAGED_ATTRIBUTES:
                        case ScmTreeItemType.QUERYMANAGED_ITEM:
                        case ScmTreeItemType.STREAM:
                        case ScmTreeItemType.WORKSPACE:
                        case ScmTreeItemType.ALLWORKSPACES:
                            e.CanExecute = true;
                            break;
                        default:
                            e.CanExecute = false;
                            break;
                    }
                }

                // Move To Container need all the selected items from same container.
                if (selectedItemParent != null)
                {
                    // Parent equality check. Example: two components under folder F both have
                    // parent F and pass. Adding a stream whose parent is the streams node sets
                    // CanExecute false and returns immediately.
                    foreach (object obj in selectedItems)
                    {
                        if (!selectedItemParent.Equals((obj as TreeItem).Parent))
                        {
                            e.CanExecute = false;
                            return;
                        }
                    }
                }
                else
                {
                    // An unselected tree or a parentless root item leaves no parent to compare
                    // against, so the command is disabled.
                    e.CanExecute = false;
                }
            }
        }


        /// <summary>
        /// Requires a CustomTreeView parameter because the whole multi-selection is moved, not just
        /// the focused item.
        /// </summary>
        private static void CmdExecuted_MoveToContainer(object sender, ExecutedRoutedEventArgs e)
        {
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)routedCommandSource;
                List<object> items = treeView.GetSelectedItems();
                // The first selected item decides the source parent. CanExecute has checked that
                // all selected items share that parent.
                if (items[0] is ScmTreeItem)
                {
                    ScmTreeItem selectedItem = items[0] as ScmTreeItem;
                    ScmTreeItem parentNode = (selectedItem.Parent as ScmTreeItem);
                    // The dialog is given the handles of the items being moved, not the tree items
                    // themselves.
                    List<object> selectedItemHandles = new List<object>();

                    // only showing containers on dialog, if containers are not existed then nothing to add.
                    foreach (object selItem in items)
                    {
                        selectedItemHandles.Add((selItem as ScmTreeItem).Handle);
                    }
                    // The true argument and the handle list are passed to AddToContainerDialog,
                    // which supplies the destination choice read below.
                    AddToContainerDialog moveToFolderDialog = new AddToContainerDialog(selectedItemHandles, true);
                    moveToFolderDialog.ShowDialog();

                    // DialogResult is a nullable bool. Value is read directly, so the dialog is
                    // expected to have set it before closing.
                    if (moveToFolderDialog.DialogResult.Value)
                    {
                        ScmTreeItem destinationFolder = moveToFolderDialog.getDestinationFolder() as ScmTreeItem;
                        // The destination folder is the runner input and the moved items are its
                        // result. MoveToContainerCompleted receives both and can insert the items
                        // under the destination.
                        OperationRunner<ScmTreeItem, List<object>> runner = new OperationRunner<ScmTreeItem, List<object>>(new HiddenProgressViewer());
                        runner.Run((targetFolder, monitor) =>
                        {
                            // The server move happens first. The items are detached from the old
                            // parent only if moveToContainer returns without throwing.
                            ContainerDataProvider.DefaultInstance.moveToContainer(parentNode, destinationFolder, items, monitor);
                            foreach (object item in items)
                            {
                                parentNode.Remove(item as TreeItem);
                            }
                            return items;
                        }, destinationFolder, MoveToContainerCompleted);
                    }
                }
            }
        }

        /// <summary>
        /// Completion for move. On success the moved nodes are attached to the destination folder
        /// in sort order.
        /// </summary>
        private static void MoveToContainerCompleted(ScmTreeItem destinationFolder, List<object> items, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.MoveToFolderCompleted operation cancelled.");
            }
            else if (exception != null)
            {
                RTCDiagClient.Msg(TraceLevel.Error, exception);
                WPFUtil.ShowModalDialog(new ErrorDialog(destinationFolder.Handle as DependencyObject, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.Error_Title,
                                                            new com.ibm.team.foundation.core.status.Status(Severity.ERROR, exception.Message)));
            }
            else
            {
                // Items are inserted only when the destination has no unresolved children.
                // Otherwise the nodes are already detached from the old parent and are not added
                // locally.
                if (!PendingChildrenComputer.HasUnresolvedChildren(destinationFolder))
                {
                    foreach (object item in items)
                    {
                        if (item is ScmTreeItem)
                        {
                            (item as ScmTreeItem).Parent = destinationFolder;
                            // The Parent is reassigned before insertion so the node's parent link
                            // matches its new position.
                            destinationFolder.InsertBySortAttribute(item as ScmTreeItem);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds RemoveFromContainer. Execution confirms with the user and then removes the
        /// selected items from their shared parent.
        /// </summary>
        public static CommandBinding CreateRemoveFromContainerCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.RemoveFromContainer,
                                            CmdExecuted_RemoveFromContainer,
                                            CmdCanExecute_RemoveFromContainer);
            return binding;
        }

        /// <summary>
        /// Remove from container is enabled when selected items from same TreeNode.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CmdCanExecute_RemoveFromContainer(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same type list and same-parent rule as move. Here the parent comparison runs only
            // when the focused item is an ScmTreeItem.
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                TreeView treeView = (TreeView)routedCommandSource;
                TreeItem selectedItem = (TreeItem)treeView.SelectedItem;
                List<object> selectedItems = (treeView as CustomTreeView).GetSelectedItems();
                object selectedItemParent = selectedItem != null ? selectedItem.Parent : null;

                if (selectedItem is ScmTreeItem)
                {
                    switch ((selectedItem as ScmTreeItem).Type)
                    {
                        case ScmTreeItemType.ALLCOMPONENTS:
                        case ScmTreeItemType.COMPONENT:
                        case ScmTreeItemType.CONTAINER:
                        case ScmTreeItemType.QUERYMANAGED_ATTRIBUTES:
                        case ScmTreeItemType.QUERYMANAGED_ITEM:
                        case ScmTreeItemType.STREAM:
                        case ScmTreeItemType.WORKSPACE:
                        case ScmTreeItemType.ALLWORKSPACES:
                            e.CanExecute = true;
                            break;
                        default:
                            e.CanExecute = false;
                            break;
                    }

                    // Remove From Container needs all the selected items from same container.
                    if (selectedItemParent != null)
                    {
                        foreach (object obj in selectedItems)
                        {
                            // Example: with three items selected under container C, each parent
                            // equals C and the command stays enabled. One item under a different
                            // node disables it.
                            if (selectedItemParent != null && !selectedItemParent.Equals((obj as TreeItem).Parent))
                            {
                                e.CanExecute = false;
                                return;
                            }
                        }
                    }
                    else
                    {
                        e.CanExecute = false;
                    }
                }
            }
        }


        /// <summary>
        /// Requires a CustomTreeView because every selected item is removed, with the first
        /// selected item standing for the group.
        /// </summary>
        private static void CmdExecuted_RemoveFromContainer(object sender, ExecutedRoutedEventArgs e)
        {
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)routedCommandSource;
                List<object> items = treeView.GetSelectedItems();
                // The first item's parent is taken as the parent of all selected items, which
                // CanExecute enforced.
                ScmTreeItem selectedItem = items[0] as ScmTreeItem;
                ScmTreeItem parentNode = selectedItem.Parent as ScmTreeItem;

                // Removal is allowed only from a container, a repository node or the streams
                // placeholder. Any other parent shows an error and stops before any confirmation.
                if (parentNode.Type != ScmTreeItemType.CONTAINER && !(parentNode.Handle is ITeamRepository)
                    && parentNode.Handle != ScmTreeItem.StreamsDummyHandle)
                {

                    WPFUtil.ShowModalDialog(new ErrorDialog(parentNode.Handle as DependencyObject, ScmUILibraryCommonMessages.Remove_From_Container_Error_Title,
                                                                new com.ibm.team.foundation.core.status.Status(Severity.ERROR, ScmUILibraryCommonMessages.Remove_From_Container_Error_Message)));
                    return;
                }

                String confirmationDlgTitle = null;
                String confirmationDlgMessage = null;

                // The confirmation wording depends on the first item only. A container selection
                // is worded as a delete of folders, anything else as a removal from a folder.
                if (selectedItem.Handle is ContainerWrapper)
                {
                    confirmationDlgTitle = com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_DELETE_TITLE;
                    confirmationDlgMessage = com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_DELETE_FOLDERS_MESSAGE;
                }
                else
                {
                    confirmationDlgTitle = com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_REMOVE_TITLE;
                    confirmationDlgMessage = com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_REMOVE_FROM_FOLDER_MESSAGE;
                }

                // The Yes/No dialog defaults to No, so dismissing it without choosing leaves the
                // items in place.
                BasicMessageDialog dialog = new BasicMessageDialog(
                   selectedItem.Handle as DependencyObject,
                   confirmationDlgTitle,
                   confirmationDlgMessage,
                   SystemIcons.Warning,
                   new MessageBoxResult[] { MessageBoxResult.Yes, MessageBoxResult.No }, MessageBoxResult.No);

                WPFUtil.ShowModalDialog(dialog);

                if (dialog.Result == MessageBoxResult.Yes)
                {
                    // The parent and the item list are packed into a one-entry dictionary as the
                    // runner input, so the completion can recover both from its first argument.
                    OperationRunner<Dictionary<ScmTreeItem, List<object>>, object> runner = new OperationRunner<Dictionary<ScmTreeItem, List<Object>>, object>(new HiddenProgressViewer());
                    runner.Run(((selectedItems, monitor) =>
                    {
                        // The third argument 0 is the first attempt. The completion retries with 1
                        // when the server reports that a container still has children.
                        ContainerDataProvider.DefaultInstance.removeFromContainer(parentNode, items, 0, monitor);
                        return null;
                    }), new Dictionary<ScmTreeItem, List<object>>() { { parentNode, items } }, RemoveFromContainerCompleted);
                }
            }
        }


        /// <summary>
        /// Completion for the first removal attempt. On a children-present error it asks whether to
        /// retry with the deep flag; on success it removes the nodes from the tree.
        /// </summary>
        private static void RemoveFromContainerCompleted(Dictionary<ScmTreeItem, List<object>> parentToSelectedItems, object obj, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.RemoveFromContainerCompleted operation cancelled.");
            }
            else
            {
                // The dictionary always holds exactly one entry, built in
                // CmdExecuted_RemoveFromContainer, so First().Key is the parent node.
                ScmTreeItem parentNode = parentToSelectedItems.First().Key;
                List<object> selectedItems = parentToSelectedItems[parentNode];

                if (exception != null)
                {
                    // Only repository exceptions are examined for the server-side exception type.
                    // Other exceptions are just logged.
                    if (exception is TeamRepositoryException)
                    {
                        TeamRepositoryException teamRepositoryException = exception as TeamRepositoryException;
                        // If deep flag is required, show another message to the user and handle it.
                        if (teamRepositoryException.RemoteExceptionType.Equals("com.ibm.team.containers.common.ItemContainerHasChildrenException"))
                        {
                            // Second confirmation, again defaulting to No, shown only for
                            // ItemContainerHasChildrenException.
                            BasicMessageDialog dialog = new BasicMessageDialog(
                                parentNode.Handle as DependencyObject,
                                ScmUILibraryCommonMessages.Remove_From_Container_Confirm_Title,
                                ScmUILibraryCommonMessages.Remove_From_Container_Confirm_Message,
                                SystemIcons.Warning,
                                new MessageBoxResult[] { MessageBoxResult.Yes, MessageBoxResult.No }, MessageBoxResult.No);

                            WPFUtil.ShowModalDialog(dialog);

                            if (dialog.Result == MessageBoxResult.Yes)
                            {
                                // Retries with the deep flag set to 1 on the same parent and
                                // items. The result goes to
                                // RemoveFromContainerWithDeepFlagCompleted, which updates the tree
                                // on success.
                                OperationRunner<Dictionary<ScmTreeItem, List<object>>, object> runner = new OperationRunner<Dictionary<ScmTreeItem, List<Object>>, object>(new HiddenProgressViewer());
                                runner.Run(((items, monitor) =>
                                {
                                    // Here we have to remove with deep flag set.
                                    ContainerDataProvider.DefaultInstance.removeFromContainer(parentNode, selectedItems, 1, monitor);
                                    return null;
                                }), parentToSelectedItems, RemoveFromContainerWithDeepFlagCompleted);
                            }
                            else
                            {
                                // Declining the deep removal ends here. The tree keeps the items,
                                // and the success block below is not reached.
                                return;
                            }
                        }
                        else
                        {
                            // Any other repository error is shown with its message and logged, and
                            // the nodes stay in the tree.
                            WPFUtil.ShowModalDialog(new ErrorDialog(parentNode.Handle as DependencyObject, ScmUILibraryCommonMessages.Remove_From_Container_Error_Title,
                                                                        new com.ibm.team.foundation.core.status.Status(Severity.ERROR, teamRepositoryException.Message)));
                            RTCDiagClient.Msg(TraceLevel.Error, teamRepositoryException);
                        }
                    }
                    else
                    {
                        RTCDiagClient.Msg(TraceLevel.Error, exception);
                    }
                }

                // Reached with a null exception only after a successful first attempt. The retry
                // path updates the tree in its own completion instead.
                if (exception == null)
                {
                    // success
                   foreach (object item in selectedItems)
                    {
                        parentNode.Remove(item as TreeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Completion for the deep-flag retry. Any failure is logged and shown. On success every
        /// selected node is removed from the parent.
        /// </summary>
        private static void RemoveFromContainerWithDeepFlagCompleted(Dictionary<ScmTreeItem, List<object>> parentToSelectedItems, object obj, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.RemoveFromContainerWithDeepFlagCompleted operation cancelled.");
            }
            else
            {
                ScmTreeItem parentNode = parentToSelectedItems.First().Key;
                List<object> selectedItems = parentToSelectedItems[parentNode];

                if (exception != null)
                {
                    RTCDiagClient.Msg(TraceLevel.Error, exception);
                    WPFUtil.ShowModalDialog(new ErrorDialog(parentNode.Handle as DependencyObject, ScmUILibraryCommonMessages.Remove_From_Container_Error_Title,
                                                                new com.ibm.team.foundation.core.status.Status(Severity.ERROR, exception.Message)));
                }
                else
                {
                    // success                    
                    foreach (object item in selectedItems)
                    {
                        parentNode.Remove(item as TreeItem);
                    }
                }
            }
        }

        /// <summary>
        /// Binds RefreshAllScmQueries. Execution rebuilds the children of the all-queries or
        /// my-queries folder.
        /// </summary>
        public static CommandBinding CreateRefreshAllScmQueriesCommandBinding()
        {
            CommandBinding bindings = new CommandBinding(SCMUILibraryCommands.RefreshAllScmQueries,
                                                       CmdExecuted_RefreshAllScmQueries,
                                                       CmdCanExecute_RefreshAllScmQueries);
            return bindings;
        }

        /// <summary>
        /// Evaluates if the refresh all queries command can be executed.
        /// </summary>
        /// <param name="sender">The object invoking this method.</param>
        /// <param name="e">The parameters that apply to this method.</param>
        private static void CmdCanExecute_RefreshAllScmQueries(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only when the selected node carries one of the two query-folder dummy
            // handles, AllScmQueriesContainerDummyHandle or MyScmQueriesContainerDummyHandle.
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                TreeItem selItem = (TreeItem)((TreeView)routedCommandSource).SelectedItem;
                if (selItem is ScmTreeItem)
                {
                   ScmTreeItem allScmQueriesTreeItem = selItem as ScmTreeItem;
                    if (allScmQueriesTreeItem.Handle == ScmTreeItem.AllScmQueriesContainerDummyHandle ||
                        allScmQueriesTreeItem.Handle == ScmTreeItem.MyScmQueriesContainerDummyHandle)
                    {
                        e.CanExecute = true;
                        return;
                    }
                }
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// Assumes the selection is an ScmTreeItem, which CanExecute ensured through the
        /// dummy-handle check.
        /// </summary>
        private static void CmdExecuted_RefreshAllScmQueries(object sender, ExecutedRoutedEventArgs e)
        {
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                ScmTreeItem queryNode = ((TreeView)routedCommandSource).SelectedItem as ScmTreeItem;

                // The old children are cleared and a placeholder is added before the fetch, so the
                // folder shows pending content while the runner works.
                queryNode.Clear();
                queryNode.Add(new UnresolvedChildrenPlaceholderItem(queryNode));
                // The runner returns the list of new query nodes. RefreshAllScmQueriesCompleted
                // inserts them into the same folder node passed as input.
                OperationRunner<ScmTreeItem, List<TreeItem>> runner = new OperationRunner<ScmTreeItem, List<TreeItem>>(new HiddenProgressViewer());
                runner.Run((allQueriesNode, monitor) =>
                {
                    return ScmQueryDataProvider.DefaultInstance.populateAllSourceControlQueriesFolder(allQueriesNode, monitor);
                }, queryNode, RefreshAllScmQueriesCompleted);
            }
        }


        /// <summary>
        /// Completion for refreshing a query folder. On failure only a log entry is written, and
        /// the placeholder added before the fetch stays in the folder.
        /// </summary>
        private static void RefreshAllScmQueriesCompleted(ScmTreeItem allQueriesNode, List<TreeItem> result, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.RefreshAllScmQueriesCompleted operation cancelled.");
            }
            else if (exception != null)
            {
                RTCDiagClient.Msg(TraceLevel.Error, exception);
            }
            else
            {
                // Clears again to drop the placeholder before the fetched queries are inserted in
                // sort order.
                allQueriesNode.Clear();
                foreach (TreeItem query in result)
                {
                    allQueriesNode.InsertBySortAttribute(query);
                }
            }
        }


        /// <summary>
        /// Binds RefreshScmQuery for a single query node.
        /// </summary>
        public static CommandBinding CreateRefreshScmQueryCommandBinding()
        {
            CommandBinding bindings = new CommandBinding(SCMUILibraryCommands.RefreshScmQuery,
                                                       CmdExecuted_RefreshScmQuery,
                                                       CmdCanExecute_RefreshScmQuery);
            return bindings;
        }

        /// <summary>
        /// Enabled when the selected node's handle is an ScmQueryItemWrapper, the same test used by
        /// rename and delete.
        /// </summary>
        private static void CmdCanExecute_RefreshScmQuery(object sender, CanExecuteRoutedEventArgs e)
        {
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                TreeItem selItem = (TreeItem)((TreeView)routedCommandSource).SelectedItem;
                if (selItem is ScmTreeItem && (selItem as ScmTreeItem).Handle is ScmQueryItemWrapper)
                {
                    e.CanExecute = true;
                    return;
                }
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// The provider refreshes the query node itself. The completion only reports failures and
        /// makes no tree change.
        /// </summary>
        private static void CmdExecuted_RefreshScmQuery(object sender, ExecutedRoutedEventArgs e)
        {
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                var selectedNode = ((TreeView)routedCommandSource).SelectedItem as ScmTreeItem;
                OperationRunner<ScmTreeItem, object> runner = new OperationRunner<ScmTreeItem, object>(new HiddenProgressViewer());
                runner.Run((queryNode, monitor) =>
                {
                    ScmQueryDataProvider.DefaultInstance.Refresh_ScmQuery(queryNode, monitor);
                    return null;
                }, selectedNode, Refresh_ScmQueryCompleted);
            }
        }

        /// <summary>
        /// Logs and shows an error on failure. Success needs no further step here.
        /// </summary>
        private static void Refresh_ScmQueryCompleted(ScmTreeItem queryNode, object result, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.Refresh_ScmQueryCompleted operation cancelled.");
            }
            else if (exception != null)
            {
                RTCDiagClient.Msg(TraceLevel.Error, exception);
                WPFUtil.ShowModalDialog(new ErrorDialog(queryNode.Handle as DependencyObject, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.Error_Title,
                                                            new com.ibm.team.foundation.core.status.Status(Severity.ERROR, exception.Message)));
            }
        }

        /// <summary>
        /// Binds RenameScmQuery. Execution prompts for a new name and sends it through
        /// ScmQueryDataProvider.
        /// </summary>
        public static CommandBinding CreateRenameScmQueryCommandBinding()
        {
            CommandBinding bindings = new CommandBinding(SCMUILibraryCommands.RenameScmQuery,
                                                       CmdExecuted_RenameScmQuery,
                                                       CmdCanExecute_RenameScmQuery);
            return bindings;
        }


        /// <summary>
        /// Evaluates if the rename scmquery command is enabled
        /// </summary>
        /// <param name="sender">The object invoking this method.</param>
        /// <param name="e">The parameters that apply to this method.</param>
        private static void CmdCanExecute_RenameScmQuery(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same enablement rule as refresh: the selected node's handle must be an
            // ScmQueryItemWrapper.
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                TreeItem selItem = (TreeItem)((TreeView)routedCommandSource).SelectedItem;
                if (selItem is ScmTreeItem && (selItem as ScmTreeItem).Handle is ScmQueryItemWrapper)
                {
                    e.CanExecute = true;
                    return;
                }
            }
            e.CanExecute = false;
        }

        private static void CmdExecuted_RenameScmQuery(object sender, ExecutedRoutedEventArgs e)
        {
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                var selectedItem = ((TreeView)routedCommandSource).SelectedItem as ScmTreeItem;
                // The prefilled name falls back to an empty string when there is no selection, no
                // handle, a non-query handle or a null query name.
                String name = ((selectedItem != null) && (selectedItem.Handle != null) && (selectedItem.Handle is ScmQueryItemWrapper) && ((selectedItem.Handle as ScmQueryItemWrapper).Name != null)) ? (selectedItem.Handle as ScmQueryItemWrapper).Name : String.Empty;
                InputDialog dialog = new InputDialog(sender as DependencyObject, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.RENAME_SCM_QUERY_TITLE,
                    com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.RENAME_SCM_QUERY, name);

                WPFUtil.ShowModalDialog(dialog);
                // Trims the input. An input that is empty after trimming skips the rename.
                String userInput = (String.IsNullOrEmpty(dialog.Result)) ? null : dialog.Result.Trim();
                if (!String.IsNullOrEmpty(userInput))
                {
                    // The runner returns the renamed ScmQueryItem, which the completion needs to
                    // update the view.
                    OperationRunner<ScmTreeItem, com.ibm.team.scm.rich.rest.dto.ScmQueryItem> runner = new OperationRunner<ScmTreeItem, com.ibm.team.scm.rich.rest.dto.ScmQueryItem>(new HiddenProgressViewer());
                    runner.Run((queryNode, monitor) =>
                    {
                        return ScmQueryDataProvider.DefaultInstance.Rename_ScmQuery(queryNode, userInput, monitor);
                    }, selectedItem, RenameScmQueryCompleted);
                }
            }
        }

        /// <summary>
        /// Completion for renaming a query. On success a further background run updates the tree
        /// for the renamed query.
        /// </summary>
        private static void RenameScmQueryCompleted(ScmTreeItem selectedItem, com.ibm.team.scm.rich.rest.dto.ScmQueryItem result, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.RenameScmQueryCompleted operation cancelled.");
            }
            else if (exception != null)
            {
                RTCDiagClient.Msg(TraceLevel.Error, exception);
                WPFUtil.ShowModalDialog(new ErrorDialog(selectedItem.Handle as DependencyObject, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.Error_Title,
                                                        new com.ibm.team.foundation.core.status.Status(Severity.ERROR, exception.Message)));
            }
            else
            {
                // The view update runs as its own operation with no completion, so failures in it
                // are not reported here. The false argument is passed through to
                // UpdateTANViewAfterEditOrRenameQuery.
                OperationRunner<Object, Object> runner = new OperationRunner<Object, Object>(new HiddenProgressViewer());
                runner.Run((obj, monitor) =>
                {
                    ScmQueryDataProvider.DefaultInstance.UpdateTANViewAfterEditOrRenameQuery(selectedItem, result, false, monitor);
                    return null;
                }, null, null);
                
            }
        }


        /// <summary>
        /// Binds DeleteScmQuery. Execution confirms and then deletes every selected query.
        /// </summary>
        public static CommandBinding CreateDeleteScmQueryCommandBinding()
        {
            CommandBinding bindings = new CommandBinding(SCMUILibraryCommands.DeleteScmQuery,
                                                       CmdExecuted_DeleteScmQuery,
                                                       CmdCanExecute_DeleteScmQuery);
            return bindings;
        }

        /// <summary>
        /// Enablement looks only at the focused item. The execution path deletes the whole
        /// multi-selection.
        /// </summary>
        private static void CmdCanExecute_DeleteScmQuery(object sender, CanExecuteRoutedEventArgs e)
        {
            object routedCommandSource = e.Parameter;
             if (routedCommandSource is TreeView)
            {
                TreeItem selItem = (TreeItem)((TreeView)routedCommandSource).SelectedItem;
                if (selItem is ScmTreeItem && (selItem as ScmTreeItem).Handle is ScmQueryItemWrapper)
                {
                    e.CanExecute = true;
                    return;
                }
            }
            e.CanExecute = false;
        }

        /// <summary>
        /// Requires a CustomTreeView. Every selected item is treated as a query node without a
        /// per-item type check.
        /// </summary>
        private static void CmdExecuted_DeleteScmQuery(object sender, ExecutedRoutedEventArgs e)
        {
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is CustomTreeView)
            {
                var items = (routedCommandSource as CustomTreeView).GetSelectedItems();

                String confirmationDlgMsg = null;
                // One selected item names the query in the message, several use the count.
                // Example: three selected queries format CONFIRM_DELETE_SCM_QUERIES with 3.
                if (items.Count == 1)
                {
                    confirmationDlgMsg = String.Format(com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_DELETE_SINGLE_SCM_QUERY, (items[0] as ScmTreeItem).Name);
                }
                else
                {
                    confirmationDlgMsg = String.Format(com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_DELETE_SCM_QUERIES, items.Count);
                }

                // The dialog owner comes from the first item's handle and is null unless that
                // handle is a DependencyObject. The default button is No.
                BasicMessageDialog dialog = new BasicMessageDialog(
                    (items[0] as ScmTreeItem).Handle as DependencyObject, 
                    com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_DELETE_TITLE, 
                    confirmationDlgMsg,
                    SystemIcons.Warning,
                    new MessageBoxResult[] { MessageBoxResult.Yes, MessageBoxResult.No }, MessageBoxResult.No);

                WPFUtil.ShowModalDialog(dialog);

                if (dialog.Result == MessageBoxResult.Yes)
                {
                    // The selected-items list itself is the runner input, so the completion
                    // receives the same list to update the view.
                    OperationRunner<List<object>, object> runner = new OperationRunner<List<Object>, object>(new HiddenProgressViewer());
                    runner.Run(((selectedItems, monitor) =>
                    {
                        ScmQueryDataProvider.DefaultInstance.deleteQueryItems(selectedItems, monitor);
                        return null;
                    }), items, DeleteScmQueryCompleted);
                }
            }
        }

        /// <summary>
        /// Completion for deletion. On success the list is copied into a typed ScmTreeItem list for
        /// UpdateTANViewAfterDeleteQuery; any non-ScmTreeItem entry becomes null through as.
        /// </summary>
        private static void DeleteScmQueryCompleted(List<object> selectedItems, object obj, bool isCanceled, Exception exception)
        {
            if (isCanceled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.DeleteScmQueryCompleted operation cancelled.");
            }
            else if (exception != null)
            {
                RTCDiagClient.Msg(TraceLevel.Error, exception);
                // No owner is available here, so the error dialog is created with a null owner.
                WPFUtil.ShowModalDialog(new ErrorDialog(null, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.Error_Title, new com.ibm.team.foundation.core.status.Status(Severity.ERROR, exception.Message)));
            }
            else
            {
                List<ScmTreeItem> selectedItemsCopy = new List<ScmTreeItem>();
                foreach (object item in selectedItems)
                {
                    selectedItemsCopy.Add(item as ScmTreeItem);
                }
                ScmQueryDataProvider.DefaultInstance.UpdateTANViewAfterDeleteQuery(selectedItemsCopy);
            }
        }


        /// <summary>
        /// Binds RefreshMySuspendedChangesets to the "My Suspended Change Sets" folder node.
        /// </summary>
        public static CommandBinding CreateRefreshMySuspendedCSFolderNodeCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.RefreshMySuspendedChangesets,
                                                        CmdExecuted_RefreshMySuspendedCSFolderNode,
                                                        CmdCanExecute_RefreshMySuspendedCSFolderNode);
            return binding;
        }

        
        /// <summary>
        /// Checking whether the refresh "My Suspended Change Sets" folder command can be executed.
        /// </summary>
        /// <param name="sender">The object invoking this method.</param>
        /// <param name="e">The parameters that apply to this method.</param>
        private static void CmdCanExecute_RefreshMySuspendedCSFolderNode(object sender, CanExecuteRoutedEventArgs e)
        {
            object routedCommandSource = e.Parameter;
            if (routedCommandSource is TreeView)
            {
                TreeItem selectedItem = (TreeItem)((TreeView)routedCommandSource).SelectedItem;
                // Only sets CanExecute true. For any other selection or parameter, CanExecute
                // stays at the event's default.
                if (selectedItem != null && selectedItem.Handle == ScmTreeItem.MySuspendedChangeSetsDummyHandle)
                {
                    e.CanExecute = true;
                }
            }
        }

        private static void CmdExecuted_RefreshMySuspendedCSFolderNode(object sender, ExecutedRoutedEventArgs e)
        {
            // No type checks. The parameter is assumed to be a TreeView whose selection is the
            // suspended-change-sets folder, as CanExecute required.
            ScmTreeItem treeItem = (e.Parameter as TreeView).SelectedItem as ScmTreeItem;
            ChangeSetDataProvider.DefaultInstance.RefreshMySuspendedCSFolder(treeItem);
        }

        
        /// <summary>
        /// Binds RefreshAllRepoWorkspaces. The handler acts only on the node carrying
        /// AllWorkspacesDummyHandle.
        /// </summary>
        public static CommandBinding CreateRefreshAllRepoWorkspacesNodeCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.RefreshAllRepoWorkspaces,
                                                        CmdExecuted_RefreshAllRepoWorkspacesNode,
                                                        CmdCanExecute_RefreshAllRepoWorkspacesNode);
            return binding;
        }


        /// <summary>
        /// Binds RefreshWorkspaceGroups. The handler acts on a node whose handle is a DummyHandle.
        /// </summary>
        public static CommandBinding CreateRefreshWorkspaceGroupsCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.RefreshWorkspaceGroups,
                                                        CmdExecuted_RefreshWorkspaceGroups,
                                                        CmdCanExecute_RefreshWorkspaceGroups);
            return binding;
        }


        /// <summary>
        /// Like the delete-workspace factory, the binding is built here from the handler's instance
        /// methods for the given tree view.
        /// </summary>
        public static CommandBinding CreateDeleteComponentCommandBinding(TreeView selectedTreeView)
        {
            DeleteComponentCommandHandler handler = new DeleteComponentCommandHandler(selectedTreeView);
            CommandBinding deleteComponentCommandBinding = new CommandBinding(SCMUILibraryCommands.DeleteComponent, handler.CmdExecuted_DeleteComponent, handler.CmdCanExecute_DeleteComponent);
            return deleteComponentCommandBinding;
        }



        /// <summary>
        /// The binding is created from NewComponentBaselineCommandHandler's methods, which receive
        /// the tree view at construction.
        /// </summary>
        public static CommandBinding CreateNewBaselineCommandBinding(TreeView selectedTreeView)
        {
            NewComponentBaselineCommandHandler handler = new NewComponentBaselineCommandHandler(selectedTreeView);
            CommandBinding newComponentBaselineCommandBinding = new CommandBinding(SCMUILibraryCommands.NewComponentBaseline, handler.CmdExecuted_NewComponentBaseline, handler.CmdCanExecute_NewComponentBaseline);
            return newComponentBaselineCommandBinding;
        }

        /// <summary>
        /// Bound to one baseline wrapper and parent; the handler's own binding is returned.
        /// </summary>
        public static CommandBinding CreateOpenBaselineCommandBinding(BaselineWrapper wrapper, DependencyObject parent)
        {
            OpenBaselineCommandHandler handler = new OpenBaselineCommandHandler(wrapper, parent);
            return handler.Binding;
        }

        /// <summary>
        /// The rename handler builds its own binding around the tree view, unlike the container
        /// rename above, which is handled in this class.
        /// </summary>
        public static CommandBinding CreateRenameComponentCommandBinding(TreeView selectedTreeView)
        {
            RenameComponentCommandHandler handler = new RenameComponentCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Opens the component editor for the captured component wrapper, with obj as the parent
        /// element passed to the handler.
        /// </summary>
        public static CommandBinding CreateOpenComponentEditorCommandBinding(ComponentWrapper compWrapper, DependencyObject obj)
        {
            OpenComponentCommandHandler handler = new OpenComponentCommandHandler(compWrapper, obj);
            return handler.Binding;
        }

        /// <summary>
        /// Owner and access changes take a CustomTreeView, the multi-selection tree type, rather
        /// than a plain TreeView.
        /// </summary>
        public static CommandBinding CreateChangeComponentOwnerCommandBinding(CustomTreeView selectedTreeView)
        {
            ChangeComponentOwnerCommandHandler handler = new ChangeComponentOwnerCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateChangeComponentAccessCommandBinding(CustomTreeView selectedTreeView)
        {
            ChangeComponentAccessCommandHandler handler = new ChangeComponentAccessCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Stream deletion is handled entirely by DeleteStreamCommandHandler; this factory returns
        /// its binding.
        /// </summary>
        public static CommandBinding CreateDeleteStreamCommandBinding(TreeView selectedTreeView)
        {
            DeleteStreamCommandHandler handler = new DeleteStreamCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        
		/// <summary>
		/// The lock and unlock factories that follow each wrap a dedicated handler class around the
		/// tree view and return that handler's binding. They cover streams, a workspace's stream,
		/// components and component hierarchies.
		/// </summary>
		public static CommandBinding CreateLockStreamCommandBinding(TreeView selectedTreeView)
        {
            LockStreamCommandHandler handler = new LockStreamCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateUnlockStreamCommandBinding(TreeView selectedTreeView)
        {
            UnlockStreamCommandHandler handler = new UnlockStreamCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Workspace-side lock variant, handled by LockStreamOfWorkspaceCommandHandler for the
        /// given tree view.
        /// </summary>
        public static CommandBinding CreateLockStreamOfWorkspaceCommandBinding(TreeView selectedTreeView)
        {
            LockStreamOfWorkspaceCommandHandler handler = new LockStreamOfWorkspaceCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateUnlockStreamOfWorkspaceCommandBinding(TreeView selectedTreeView)
        {
            UnlockStreamOfWorkspaceCommandHandler handler = new UnlockStreamOfWorkspaceCommandHandler(selectedTreeView);
            return handler.Binding;
        }
        
        public static CommandBinding CreateLockComponentCommandBinding(TreeView selectedTreeView)
        {
            LockComponentCommandHandler handler = new LockComponentCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateUnlockComponentCommandBinding(TreeView selectedTreeView)
        {
            UnlockComponentCommandHandler handler = new UnlockComponentCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Hierarchy variants use separate handler classes from the single-component lock and
        /// unlock above.
        /// </summary>
        public static CommandBinding CreateLockComponentHierarchyCommandBinding(TreeView selectedTreeView)
        {
            LockComponentHierarchyCommandHandler handler = new LockComponentHierarchyCommandHandler(selectedTreeView);
            return handler.Binding;
        }
        
		public static CommandBinding CreateUnlockComponentHierarchyCommandBinding(TreeView selectedTreeView)
        {
            UnlockComponentHierarchyCommandHandler handler = new UnlockComponentHierarchyCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Workspace rename binding, owned by RenameWorkspaceCommandHandler.
        /// </summary>
        public static CommandBinding CreateRenameWorkspaceCommandBinding(TreeView selectedTreeView)
        {
            RenameWorkspaceCommandHandler handler = new RenameWorkspaceCommandHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Opens the editor for one captured workspace wrapper.
        /// </summary>
        public static CommandBinding CreateOpenWorkspaceCommandBinding(WorkspaceWrapper wrapper, DependencyObject parent)
        {
            OpenWorkspaceCommandHandler handler = new OpenWorkspaceCommandHandler(wrapper, parent);
            return handler.Binding;
        }

        /// <summary>
        /// Opens the snapshot editor for one captured snapshot wrapper.
        /// </summary>
        public static CommandBinding CreateOpenSnapshotCommandBinding(SnapshotWrapper wrapper, DependencyObject parent)
        {
            OpenSnapshotCommandHandler handler = new OpenSnapshotCommandHandler(wrapper, parent);
            return handler.Binding;
        }

        /// <summary>
        /// Subcomponent add and remove each use a handler built around the tree view.
        /// </summary>
        public static CommandBinding CreateAddSubcomponentCommandBinding(TreeView selectedTreeView)
        {
            AddSubcomponentHandler handler = new AddSubcomponentHandler(selectedTreeView);
            return handler.Binding;
        }

        public static CommandBinding CreateRemoveAsSubcomponentCommandBinding(TreeView selectedTreeView)
        {
            RemoveAsSubcomponentHandler handler = new RemoveAsSubcomponentHandler(selectedTreeView);
            return handler.Binding;
        }

        /// <summary>
        /// Builds a WorkspaceWrapper from a node whose handle is a workspace or stream working
        /// copy. It returns null for any other handle, or when the workspace DTO or repository URI
        /// is missing.
        /// </summary>
        private static WorkspaceWrapper GetWorkspaceWrapper(TreeItem treeItem)
        {
            Object handle = treeItem.Handle;
            com.ibm.team.scm.Workspace workspace = null;
            String repoURL = null;
            WorkspaceWrapper result = null;

            // Workspaces take the repository URI from their Parent's connection info, and streams
            // from their Repository's. The DTO is read the same way for both.
            if (handle is WorkspaceWorkingCopy)
            {
                WorkspaceWorkingCopy workspaceWorkingCopy = handle as WorkspaceWorkingCopy;
                repoURL = workspaceWorkingCopy.Parent.ConnectionInfo.RepositoryURI;
                workspace = workspaceWorkingCopy.DTO;
            }
            else if (handle is StreamWorkingCopy)
            {
                StreamWorkingCopy streamWorkingCopy = handle as StreamWorkingCopy;
                repoURL = streamWorkingCopy.Repository.ConnectionInfo.RepositoryURI;
                workspace = streamWorkingCopy.DTO;
            }
            // Both the DTO and a non-empty repository URL are needed. Example: a stream copy with
            // an empty RepositoryURI yields null instead of a wrapper.
            if (workspace != null && !String.IsNullOrEmpty(repoURL))
            {
                // Item id and name come from the DTO. The final argument is the DTO's own Stream
                // flag, so the wrapper records whether it is a stream.
                result = new WorkspaceWrapper(repoURL, workspace.ItemId, workspace.Name, workspace, null, workspace.Stream);
            }

            return result;
        }

        /// <summary>
        /// Stream rename binding, owned by RenameStreamCommandHandler.
        /// </summary>
        public static CommandBinding CreateRenameStreamCommandBinding(TreeView selectedTreeView)
        {
            RenameStreamCommandHandler handler = new RenameStreamCommandHandler(selectedTreeView);
            return handler.Binding;
        }


        /// <summary>
        /// Handles the new repository workspace command when it is executed.
        /// </summary>
        /// <param name="sender">The sender (node) that invoked this method.</param>
        /// <param name="e">The parameters that apply to this method.</param>
        private static void CmdExecuted_NewRepositoryWorkspace(Object sender, ExecutedRoutedEventArgs e)
        {
            // Accepts two parameter kinds. A TreeView opens the wizard directly, while a
            // WorkspaceWrapper first fetches the stream in the background.
            Object param = e.Parameter;

            // The parameter can be a Wrapper or a selected node
            if (param is TreeView)
            {
                TreeView treeView = (TreeView)param;
                TreeItem selectedTreeItem = (TreeItem)treeView.SelectedItem;
                // A selected stream becomes the wizard's initial stream. Any other selection opens
                // the wizard with only the tree view.
                if (selectedTreeItem.Handle is StreamWorkingCopy)
                {
                    StreamWorkingCopy selectedStream = selectedTreeItem.Handle as StreamWorkingCopy;
                    NewRepositoryWorkspaceWizardController wizard = new NewRepositoryWorkspaceWizardController(treeView, selectedStream);
                    wizard.Show();
                }
                else
                {
                    NewRepositoryWorkspaceWizardController wizard = new NewRepositoryWorkspaceWizardController(treeView);
                    wizard.Show();
                }
            }
            else if (param is WorkspaceWrapper)
            {
                WorkspaceWrapper workspaceWrapper = param as WorkspaceWrapper;
                // Only stream wrappers are handled. A wrapper for a plain workspace does nothing.
                if (workspaceWrapper.IsStream)
                {
                    // Progress shows in the status bar with the FETCHING_STREAM text.
                    // CreateNewRepositoryWorkspace receives the fetched StreamWorkingCopy and
                    // opens the wizard.
                    OperationRunner<WorkspaceWrapper, StreamWorkingCopy> run = new OperationRunner<WorkspaceWrapper, StreamWorkingCopy>(new VsStatusbarProgressViewer(sender as DependencyObject, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.FETCHING_STREAM));
                    run.Run((thiswrapper, monitor) => { return WorkspaceEditorUtil.GetStreamWorkingCopy(thiswrapper, monitor); }, workspaceWrapper, CreateNewRepositoryWorkspace);
                }
            }
        }


        /// <summary>
        /// Create a new repository workspace, this method will run after the operation running to get the stream.
        /// </summary>
        /// <param name="sender">The workspace wrapper the operation ran on.</param>
        /// <param name="stream">The stream</param>
        /// <param name="isCancelled">if the operation if cancelled</param>
        /// <param name="error">The error of operation</param>
        private static void CreateNewRepositoryWorkspace(Object sender, StreamWorkingCopy stream, bool isCancelled, Exception error)
        {
            // Cancellation and errors are only logged. The wizard opens only when the fetch
            // returned a stream, and a null stream is logged as a warning.
            if (isCancelled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.CreateNewRepositoryWorkspace operation cancelled. ");
            }
            else if (error != null)
            {
                RTCDiagClient.Msg(TraceLevel.Warning, error);
            }
            else
            {
                if (stream != null)
                {
                    NewRepositoryWorkspaceWizardController wizard = new NewRepositoryWorkspaceWizardController(sender as DependencyObject, stream);
                    wizard.Show();
                }
                else
                {
                    RTCDiagClient.Msg(TraceLevel.Warning, "SCMUILibraryCommandHandlers.CmdExecuted_NewRepositoryWorkspace StreamWorkingCopy is null");
                }

            }

        }


        /// <summary>
        /// Evaluates if the New Repository workspace command can be executed
        /// </summary>
        /// <param name="sender">The object invoking this method.</param>
        /// <param name="e">The parameters that apply to this method.</param>
        private static void CmdCanExecute_NewRepositoryWorkspace(Object sender, CanExecuteRoutedEventArgs e)
        {
            // Unconditionally enabled. The Executed handler decides per parameter whether anything
            // happens.
            e.CanExecute = true;
        }


        /// <summary>
        /// With a TreeView the selected node must hold a WorkspaceWorkingCopy. With a
        /// WorkspaceWrapper the workspace is fetched remotely before the dialog opens.
        /// </summary>
        private static void CmdExecuted_NewComponent(Object sender, ExecutedRoutedEventArgs e)
        {
            Object param = e.Parameter;
            if (param is TreeView)
            {
                TreeView treeView = (TreeView)param;
                // Selections without a workspace working copy make the as cast yield null, and the
                // command then does nothing.
                WorkspaceWorkingCopy workspaceWorkingCopy = (((TreeItem)treeView.SelectedItem).Handle as WorkspaceWorkingCopy);
                if (workspaceWorkingCopy != null)
                {
                    // The dialog gets the tree view and false, then the repository and workspace
                    // DTO taken from the working copy.
                    CreateNewComponentDialog createPageBlock = new CreateNewComponentDialog(treeView, false);
                    createPageBlock.CreateNewComponent(workspaceWorkingCopy.Parent, workspaceWorkingCopy.DTO);
                }
            }
            else if (param is WorkspaceWrapper)
            {
                // The catch covers building and starting the runner. Failures inside the fetch are
                // handled through the error argument of CreateNewComponent.
                try
                {
                    WorkspaceWrapper workspaceWrapper = param as WorkspaceWrapper;

                    OperationRunner<WorkspaceWrapper, WorkspaceWrapper> run = new OperationRunner<WorkspaceWrapper, WorkspaceWrapper>(new VsStatusbarProgressViewer(sender as DependencyObject, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.FETCHING_WORKSPACE));
                    // The fetched Workspace replaces the wrapper's workspace. Repository URL, id,
                    // name, describing DTO and stream flag are copied into a new wrapper.
                    run.Run((thiswrapper, monitor) =>
                      {
                          Workspace workspace = WorkspaceEditorUtil.GetWorkspace(thiswrapper, monitor);
                          return (new WorkspaceWrapper(thiswrapper.RepositoryURL, thiswrapper.ItemId, thiswrapper.Name, workspace, thiswrapper.DescribingDTO, thiswrapper.IsStream));
                      }
                    , workspaceWrapper, CreateNewComponent); ;
                }
                catch (Exception ex)
                {
                    RTCDiagClient.Msg(TraceLevel.Warning, ex.Message);
                }
            }
        }


        /// <summary>
        /// Completion for fetching a workspace before creating a component. It resolves the
        /// repository from the wrapper's URL and opens CreateNewComponentDialog for the fetched
        /// workspace.
        /// </summary>
        private static void CreateNewComponent(Object sender, WorkspaceWrapper workspaceWrapper, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.CreateNewComponent operation cancelled.");
            }
            else if (error != null)
            {
                RTCDiagClient.Msg(TraceLevel.Error, error);
            }
            else
            {

                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWrapper.RepositoryURL);
                CreateNewComponentDialog createPageBlock = new CreateNewComponentDialog((sender as DependencyObject), false);
                createPageBlock.CreateNewComponent(repository, workspaceWrapper.Workspace);
            }
        }

        /// <summary>
        /// Enabled for any TreeView, and for a WorkspaceWrapper unless its ViewHint is
        /// SelectionViewContext. Every other parameter disables it.
        /// </summary>
        private static void CmdCanExecute_NewComponent(Object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is TreeView)
            {
                e.CanExecute = true;
            }
            else if (e.Parameter is WorkspaceWrapper && !(e.Parameter as WorkspaceWrapper).ViewHint.Equals(WrapperViewContext.SelectionViewContext))
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Binds NewStream. The handler either opens a blank stream editor or starts the new-stream
        /// wizard from a workspace.
        /// </summary>
        public static CommandBinding CreateNewStreamCommandBinding()
        {
            CommandBinding binding = new CommandBinding(SCMUILibraryCommands.NewStream,
                                                        CmdExecuted_NewStream,
                                                        CmdCanExecute_NewStream);
            return binding;
        }

        /// <summary>
        /// Enabled for TreeView and WorkspaceWrapper parameters; the Executed handler filters
        /// further by the selected node.
        /// </summary>
        private static void CmdCanExecute_NewStream(Object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Parameter is TreeView || e.Parameter is WorkspaceWrapper)
            {
                e.CanExecute = true;
            }
            else
            {
                e.CanExecute = false;
            }
        }

        private static void CmdExecuted_NewStream(Object sender, ExecutedRoutedEventArgs e)
        {
            Object param = e.Parameter;
            if (param is TreeView)
            {
                TreeView treeview = param as TreeView;
                TreeItem selected = (TreeItem)treeview.SelectedItem;
                // Streams placeholders and containers open a new, empty stream editor. A workspace
                // node instead creates a stream from that workspace after its checks.
                if (selected.Handle == ScmTreeItem.StreamsDummyHandle || selected.Handle == ScmTreeItem.AllStreamsDummyHandle || selected.Handle is ContainerWrapper)
                {
                    // The editor data is given to the controller before the initial repository is
                    // chosen below. The repository is assigned on the same editor data object.
                    WorkspaceEditorData editorData = new WorkspaceEditorData(true);
                    RtcEditViewController controller = RtcEditorManager.DefaultInstance.GetControllerForNew(treeview, WorkspaceEditViewControllerFactory.DefaultInstance);
                    controller.SetEditorData(editorData);

                    // SetInitialRepositoryForNewStream
                    if (selected.Parent.Handle is ProjectAreaWorkingCopy)
                    {
                        // The repository is taken from the parent's project area, then from the
                        // grandparent's, then from a container's repository URL. If none match, no
                        // initial repository is set.
                        editorData.InitialRepositoryForNewStream = (selected.Parent.Handle as ProjectAreaWorkingCopy).Parent;
                    }
                    else if (selected.Parent.Parent.Handle is ProjectAreaWorkingCopy)
                    {
                        editorData.InitialRepositoryForNewStream = (selected.Parent.Parent.Handle as ProjectAreaWorkingCopy).Parent;
                    }
                    else if (selected.Handle is ContainerWrapper)
                    {
                        editorData.InitialRepositoryForNewStream = TeamRepositoryClient.DefaultInstance.GetTeamRepository((selected.Handle as ContainerWrapper).RepositoryURL);
                    }    
               
                    // Opens the tabbed editor with the stream caption and icon.
                    controller.CreateTabbedEditor(com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.STREAM_CAPTION, SCMImageCollection.GetImageUri("stream_obj.gif"), null);
                }
                else if (selected.Handle is WorkspaceWorkingCopy)
                {
                    // The working copy and its DTO go to the shared CreateNewStream checks, with
                    // the tree view as dialog owner.
                    WorkspaceWorkingCopy wc = selected.Handle as WorkspaceWorkingCopy;
                    Workspace workspace = wc.DTO;
                    CreateNewStream(wc, workspace, treeview);
                }
            }
            else if (param is WorkspaceWrapper)
            {
                try
                {
                    WorkspaceWrapper workspaceWrapper = param as WorkspaceWrapper;
                    // Same fetch-then-wrap pattern as NewComponent, with CreateNewStream as the
                    // completion.
                    OperationRunner<WorkspaceWrapper, WorkspaceWrapper> run = new OperationRunner<WorkspaceWrapper, WorkspaceWrapper>(new VsStatusbarProgressViewer(sender as DependencyObject, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.FETCHING_WORKSPACE));
                    run.Run((thiswrapper, monitor) =>
                    {
                        Workspace workspace = WorkspaceEditorUtil.GetWorkspace(thiswrapper, monitor);
                        return (new WorkspaceWrapper(thiswrapper.RepositoryURL, thiswrapper.ItemId, thiswrapper.Name, workspace, thiswrapper.DescribingDTO, thiswrapper.IsStream));
                    }
                     , workspaceWrapper, CreateNewStream); ;
                }
                catch (Exception ex)
                {
                    RTCDiagClient.Msg(TraceLevel.Warning, ex.Message);
                }
            }
        }

        /// <summary>
        /// Completion for fetching a workspace before creating a stream. On success it rebuilds a
        /// WorkspaceWorkingCopy from the repository and fetched workspace and runs the shared
        /// checks.
        /// </summary>
        private static void CreateNewStream(Object sender, WorkspaceWrapper workspaceWrapper, bool isCancelled, Exception error)
        {
            if (isCancelled)
            {
                RTCDiagClient.Msg(TraceLevel.Info, "SCMUILibraryCommandHandlers.CreateNewStream operation cancelled.");
            }
            else if (error != null)
            {
                RTCDiagClient.Msg(TraceLevel.Error, error);
            }
            else
            {
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(workspaceWrapper.RepositoryURL);
                // A fetch that returned no workspace ends quietly without opening anything.
                if (workspaceWrapper.Workspace != null)
                {
                    CreateNewStream(new WorkspaceWorkingCopy(repository, workspaceWrapper.Workspace), workspaceWrapper.Workspace, (sender as DependencyObject));
                }
            }
        }

        /// <summary>
        /// Checks run in order before the wizard opens. Active change sets block creation with an
        /// error. Incoming or unresolved changes need one OK, and outgoing changes need another.
        /// Example: a workspace with incoming and outgoing changes shows two confirmations, and
        /// cancelling either stops.
        /// </summary>
        private static void CreateNewStream(WorkspaceWorkingCopy wc, Workspace workspace, DependencyObject tree)
        {
            if (WorkspaceOperationHandlerUtils.HasActiveChangeSets(wc))
            {
                com.ibm.team.foundation.ui.MessageDetails details = new com.ibm.team.foundation.ui.MessageDetails(com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.UNABLE_TO_CREATE_STREAM_WORKSPACE_HAS_ACTIVE_CHANGESETS, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.UNABLE_TO_CREATE_STREAM_WORKSPACE_HAS_ACTIVE_CHANGESETS_MessageId, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.UNABLE_TO_CREATE_STREAM_WORKSPACE_HAS_ACTIVE_CHANGESETS_UserAction, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.UNABLE_TO_CREATE_STREAM_WORKSPACE_HAS_ACTIVE_CHANGESETS_UserExplanation);
                com.ibm.team.foundation.ui.MessageDialog.Error(tree, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.UNABLE_TO_CREATE_STREAM_TITLE, details);
                return;
            }
            // MessageDialog.OkCancel defaults to OK; anything other than OK returns without
            // opening the wizard.
            if ((WorkspaceOperationHandlerUtils.HasIncomingChanges(wc) || WorkspaceOperationHandlerUtils.HasUnresolvedChanges(wc))
                && MessageBoxResult.OK != com.ibm.team.foundation.ui.MessageDialog.OkCancel(tree, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_CREATE_STREAM_TITLE, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_CREATE_STREAM_WORKSPACE_HAS_PENDING_CHANGES, MessageBoxResult.OK))
            {
                return;
            }
            if (WorkspaceOperationHandlerUtils.HasOutgoingChanges(wc)
                && MessageBoxResult.OK != com.ibm.team.foundation.ui.MessageDialog.OkCancel(tree, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_CREATE_STREAM_TITLE, com.ibm.team.scm.ui.resources.ScmUILibrary_VSResources.CONFIRM_CREATE_STREAM_WORKSPACE_HAS_UNDELIVERED_CHANGES, MessageBoxResult.OK))
            {
                return;
            }
            // The wizard gets the workspace DTO, the working copy's repository from Parent, and
            // false.
            NewStreamWizardController controller = new NewStreamWizardController(tree, workspace, wc.Parent, false);
            controller.Show();
        }


        /// <summary>
        /// Unconditionally enabled. Non-stream selections are skipped during execution.
        /// </summary>
        private static void CmdCanExecute_RefreshStream(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// For a CustomTreeView, each selected node whose handle is a StreamWorkingCopy raises
        /// OnStreamRefreshed on ScmEventMediator. Other nodes are skipped.
        /// </summary>
        private static void CmdExecuted_RefreshStream(Object sender, ExecutedRoutedEventArgs e)
        {
            Object param = e.Parameter;

            if (param is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)param;

                List<Object> selectedItems = treeView.GetSelectedItems();
                foreach (Object node in selectedItems)
                {
                    if (node is TreeItem)
                    {
                        TreeItem treeNode = node as TreeItem;
                        if (treeNode.Handle is StreamWorkingCopy)
                        {
                            ScmEventMediator.DefaultInstance.OnStreamRefreshed(treeView, treeNode.Handle as StreamWorkingCopy);
                        }
                    }
                }
            }
        }


        private static void CmdCanExecute_RefreshStreams(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Refreshes the streams of a project area through ScmEventMediator. The project area is
        /// found from the selected placeholder node.
        /// </summary>
        private static void CmdExecuted_RefreshStreams(Object sender, ExecutedRoutedEventArgs e)
        {
            Object param = e.Parameter;

            if (param is TreeView)
            {
                TreeView treeView = (TreeView)param;
                TreeItem streamsDummyTreeItem = (TreeItem)treeView.SelectedItem;
                // The streams placeholder sits directly under its project-area node, so the
                // parent's handle is checked.
                if (streamsDummyTreeItem.Handle == ScmTreeItem.StreamsDummyHandle)
                {
                    TreeItem parentOfSelectedNode = streamsDummyTreeItem.Parent;
                    if (parentOfSelectedNode.Handle is ProjectAreaWorkingCopy)
                    {
                        ScmEventMediator.DefaultInstance.OnStreamsRefreshed(treeView, parentOfSelectedNode.Handle as ProjectAreaWorkingCopy);
                    }
                }

                // For the "all streams" node, refresh the streams of its project area
                else if (streamsDummyTreeItem.Handle == ScmTreeItem.AllStreamsDummyHandle)
                {

                    // The all-streams placeholder is two levels below the project area, so the
                    // grandparent is checked instead.
                    TreeItem projectAreaNode = (streamsDummyTreeItem).Parent.Parent;

        
                    if (projectAreaNode.Handle is ProjectAreaWorkingCopy)
                    {
                        ScmEventMediator.DefaultInstance.OnStreamsRefreshed(treeView, projectAreaNode.Handle as ProjectAreaWorkingCopy);                        
                    }

                }


            }
        }


        /// <summary>
        /// Unconditionally enabled. Only workspace nodes are acted on.
        /// </summary>
        private static void CmdCanExecute_RefreshWorkspace(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }


        /// <summary>
        /// For a CustomTreeView, each selected node whose handle is a WorkspaceWorkingCopy raises
        /// OnWorkspaceRefreshed. Other nodes are skipped.
        /// </summary>
        private static void CmdExecuted_RefreshWorkspace(Object sender, ExecutedRoutedEventArgs e)
        {
            Object param = e.Parameter;

            if (param is CustomTreeView)
            {
                CustomTreeView treeView = (CustomTreeView)param;

                List<Object> selectedItems = treeView.GetSelectedItems();
                foreach (Object node in selectedItems)
                {
                    if (node is TreeItem)
                    {
                        TreeItem treeNode = node as TreeItem;
                        if (treeNode.Handle is WorkspaceWorkingCopy)
                        {
                            ScmEventMediator.DefaultInstance.OnWorkspaceRefreshed(treeView, treeNode.Handle as WorkspaceWorkingCopy);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unconditionally enabled. The handler ignores selections other than the all-workspaces
        /// node.
        /// </summary>
        private static void CmdCanExecute_RefreshAllRepoWorkspacesNode(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Acts only when the selected node carries AllWorkspacesDummyHandle, and passes that node
        /// to OnAllRepoWorkspacesNodeRefreshed.
        /// </summary>
        private static void CmdExecuted_RefreshAllRepoWorkspacesNode(Object sender, ExecutedRoutedEventArgs e)
        {
            Object param = e.Parameter;

            if (param is TreeView)
            {
                TreeView treeView = (TreeView)param;

                TreeItem selectedNode = (TreeItem)treeView.SelectedItem;

                if (selectedNode.Handle == ScmTreeItem.AllWorkspacesDummyHandle)
                {
                    ScmEventMediator.DefaultInstance.OnAllRepoWorkspacesNodeRefreshed(selectedNode);
                }

            }
        }


        /// <summary>
        /// Unconditionally enabled. The handler checks for a repository handle.
        /// </summary>
        private static void CmdCanExecute_RefreshWorkspaceGroup(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Raises OnWorkspaceGroupRefreshed with the repository held by the selected node. Other
        /// selections do nothing.
        /// </summary>
        private static void CmdExecuted_RefreshWorkspaceGroup(Object sender, ExecutedRoutedEventArgs e)
        {
            Object param = e.Parameter;

            if (param is TreeView)
            {
                TreeView treeView = (TreeView)param;

                TreeItem selectedNode = (TreeItem)treeView.SelectedItem;

                if (selectedNode.Handle is ITeamRepository)
                {
                    ScmEventMediator.DefaultInstance.OnWorkspaceGroupRefreshed(treeView, selectedNode.Handle as ITeamRepository);
                }

            }
        }


        /// <summary>
        /// Unconditionally enabled. The handler checks for a DummyHandle.
        /// </summary>
        private static void CmdCanExecute_RefreshWorkspaceGroups(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Raises OnWorkspaceGroupsRefreshed for the whole tree view when the selected node's
        /// handle is any DummyHandle.
        /// </summary>
        private static void CmdExecuted_RefreshWorkspaceGroups(Object sender, ExecutedRoutedEventArgs e)
        {
            Object param = e.Parameter;

            if (param is TreeView)
            {
                TreeView treeView = (TreeView)param;

                TreeItem selectedNode = (TreeItem)treeView.SelectedItem;

                if (selectedNode.Handle is DummyHandle)
                {
                    ScmEventMediator.DefaultInstance.OnWorkspaceGroupsRefreshed(treeView);
                }

            }
        }
    }
}
