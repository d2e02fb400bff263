/*
 * Handles the command that removes components from a workspace tree, unloading any that still need
 * it before deleting them. The can-execute handler enables the command only for a component
 * selection. The executed handler runs prechecks, classifies each selected component, asks for one
 * or more confirmations, then deletes. For each component whose parent is a workspace it asks
 * NeedToUnloadComponent and, where unloading is needed, counts outgoing and unresolved changes
 * through CheckLoadedComponentChangesUtility. The counters, confirmation dialogs and delete and
 * unload helpers come from RemoveComponentFunctions.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    public class SimpleRemoveComponentCommandHandler : RemoveComponentFunctions
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parentUI"></param>
        public SimpleRemoveComponentCommandHandler(TreeView parentUI) : base(parentUI)
        {
            // Replaces the inherited confirmation text with the simple-remove wording before any
            // command runs.
            RemoveLoadedComponentMessage = SCMUILibraryResources.SimpleRemoveLoadedComponentMessage;
        }

        public void CmdCanExecute_DeleteComponent(object sender, CanExecuteRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            // Only a TreeView parameter is inspected; any other parameter, including null, leaves
            // the command enabled.
            if (parameter is TreeView)
            {
                var view = (TreeView)parameter;
                var item = (TreeItem)view.SelectedItem;
                if (item == null || !(item.Handle is ComponentWorkingCopy))
                {
                    e.CanExecute = false;
                    return;
                }
            }
            e.CanExecute = true;
        }

        public void CmdExecuted_DeleteComponent(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            bool result = true;
            // Nothing happens unless the parameter is a CustomTreeView, since the multi-selection
            // is read from it; the early returns below also leave e.Handled unset.
            if (parameter is CustomTreeView)
            {
                var view = (CustomTreeView)parameter;
                var selectedItems = view.GetSelectedItems();
                var compWCList = new List<ComponentWorkingCopy>();
                var loadedComponentsList = new List<bool>();
                var unResolvedChangesList = new List<bool>();
                var incomingChangesList = new List<bool>();
                var deleteComponentsHelper = new DeleteComponentHelper(parent);
                bool selectionHasIllegalStates;
                List<ComponentWorkingCopy> unloadedComponents;
                var bPrecheckPassed = deleteComponentsHelper.RunPreChecks(selectedItems, out selectionHasIllegalStates, out unloadedComponents);
                if (!bPrecheckPassed)
                {
                    return;
                }
                // When the prechecks report illegal states, only the components they returned are
                // deleted, and the rest of the selection is dropped without further prompts.
                if (selectionHasIllegalStates)
                {
                    DeleteAllComponents(unloadedComponents);
                    return;
                }
                // compWCList and the three flag lists are filled in the same loop, so index i in
                // one matches index i in the others; the later split depends on this.
                compWCList.Clear();
                foreach (var item in selectedItems)
                {
                    if (item is ScmTreeItem)
                    {
                        ScmTreeItem treeItem = item as ScmTreeItem;
                        var comp = treeItem.Handle as ComponentWorkingCopy;
                        if (comp != null)
                        {
                            compWCList.Add(comp);
                            TreeItem parentTreeItem = treeItem.Parent;
                            var bLoadedComp = true;
                            var outgoingChanges = false;
                            var unResolvedChanges = false;

                            // Components not under a workspace node keep bLoadedComp true and are
                            // never checked for changes.
                            if (parentTreeItem.Handle is WorkspaceWorkingCopy)
                            {
                                // bLoadedComp is true when NeedToUnloadComponent returns false;
                                // only components that need unloading have their outgoing and
                                // unresolved changes counted.
                                bLoadedComp = !NeedToUnloadComponent(parentTreeItem.Handle as WorkspaceWorkingCopy, comp);
                                if (!bLoadedComp)
                                {
                                    outgoingChanges = CheckLoadedComponentChangesUtility.HasOutgoingChanges(comp);
                                    if (outgoingChanges)
                                    {
                                        ++numberOfComponentsOutgoingChanges;
                                    }
                                    unResolvedChanges = CheckLoadedComponentChangesUtility.HasUnresolvedChanges(comp);
                                    if (unResolvedChanges)
                                    {
                                        ++numberOfComponentsPendingChanges;
                                    }
                                }
                            }
                            loadedComponentsList.Add(bLoadedComp);
                            incomingChangesList.Add(outgoingChanges);
                            unResolvedChangesList.Add(unResolvedChanges);
                            // One component needing an unload is enough to switch the whole
                            // selection to the unload-and-delete confirmation.
                            if (!bLoadedComp)
                            {
                                result = false;
                            }
                        }
                    }
                }
                bool bResult = false;
                numberOfSelectedComponents = compWCList.Count;
                if (numberOfSelectedComponents == 0)
                {
                    return;
                }

                if (result)
                {
                    // The OK/Cancel dialog defaults to Cancel, so dismissing it does not delete
                    // anything.
                    String messageString = CreateComponentRemoveMessage(view);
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
                    bResult = ConfirmUnloadAndDeleteComponent(view);
                }
                if (bResult)
                {
                    // The change warnings are asked in order, unresolved first, and declining
                    // either one stops the whole removal.
                    if (numberOfComponentsPendingChanges > 0)
                    {
                        bResult = ConfirmLoseUnresolvedChanges();
                    }
                    if (bResult && numberOfComponentsOutgoingChanges > 0)
                    {
                        bResult = ConfirmLoseOutgoingChanges();
                    }
                }
                if (bResult)
                {
                    int i = 0;
                    // The current sandbox is read once before any unload, so every
                    // UnloadAndDeleteComponent call receives the same value.
                    string origSandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
                    var unloadedComponentsWCs = new List<ComponentWorkingCopy>();
                    var loadedComponentWCs = new List<ComponentWorkingCopy>();
                    // Example: with three components where only the second needs unloading,
                    // loadedComponentsList is true, false, true, so the first and third are
                    // deleted together and the second is unloaded and deleted on its own.
                    foreach (ComponentWorkingCopy comp in compWCList)
                    {
                        if (loadedComponentsList[i])
                        {
                            unloadedComponentsWCs.Add(comp);
                        }
                        else
                        {
                            loadedComponentWCs.Add(comp);
                        }
                        ++i;
                    }
                    DeleteAllComponents(unloadedComponentsWCs);

                    foreach (var comp in loadedComponentWCs)
                    {
                        UnloadAndDeleteComponent(origSandbox, comp);
                    }
                }
            }
            e.Handled = true;
        }
    }
}
