namespace com.ibm.team.scm.ui.util
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text;
    using System.Windows;
    using com.ibm.team.filesystem.client.registry;
    using com.ibm.team.foundation.core.operationrunner;
    using com.ibm.team.foundation.ui;
    using com.ibm.team.foundation.ui.dialogs;
    using com.ibm.team.foundation.ui.operationrunner;
    using com.ibm.team.foundation.ui.wpf;
    using com.ibm.team.scm.common;
    using com.ibm.team.scm.ui.resources;

    /// <summary>
    /// This class runs the checks needed before components are deleted.
    /// </summary>
    public class DeleteComponentHelper
    {
        private readonly DependencyObject parent;

        public DeleteComponentHelper(DependencyObject parent)
        {
            this.parent = parent;
        }

        /// <summary>
        /// Returns false when the user cancels or deletion is refused. allComponentsToDelete is
        /// filled only when extra subcomponents were confirmed. When the selection needs no
        /// expansion it stays empty while the method still returns true.
        /// </summary>
        public bool RunPreChecks(List<object> selection, out bool hasAdditionalSubcomponentsToDelete,
            out List<ComponentWorkingCopy> allComponentsToDelete)
        {
            // Components that are going to be deleted
            List<ComponentWorkingCopy> componentsToDelete = new List<ComponentWorkingCopy>();

            // Selected components that are in a Stream or in a Workspace
            List<ScmTreeItem> treeItems = new List<ScmTreeItem>(selection.Count);

            hasAdditionalSubcomponentsToDelete = false;
            allComponentsToDelete = new List<ComponentWorkingCopy>();

            foreach (object selectedItem in selection)
            {
                // Selected items that are not tree items with a component handle are ignored.
                if (selectedItem is ScmTreeItem)
                {
                    ScmTreeItem component = selectedItem as ScmTreeItem;
                    // Only include Components in the deletion. Resilient to unknown item types.
                    if (component.Handle is ComponentWorkingCopy)
                    {
                        componentsToDelete.Add(component.Handle as ComponentWorkingCopy);
                        treeItems.Add(component);
                    }
                }
            }

            // Group treeItems, for which we need to perform the necessary refreshes
            IDictionary<ScmTreeItem, List<ComponentWorkingCopy>> containerPlusCompItemsToDeleteMap =
                new Dictionary<ScmTreeItem, List<ComponentWorkingCopy>>();

            foreach (ScmTreeItem treeItem in treeItems)
            {
                // The workspace ancestor is preferred over the stream ancestor. Components with
                // neither are left out of the hierarchy checks.
                ScmTreeItem container = treeItem.FindParentOfType(ScmTreeItemType.WORKSPACE) ?? treeItem.FindParentOfType(ScmTreeItemType.STREAM);

                if (container != null)
                {
                    if (containerPlusCompItemsToDeleteMap.ContainsKey(container))
                    {
                        containerPlusCompItemsToDeleteMap[container].Add(treeItem.Handle as ComponentWorkingCopy);
                    }
                    else
                    {
                        containerPlusCompItemsToDeleteMap.Add(container,
                            new List<ComponentWorkingCopy> { treeItem.Handle as ComponentWorkingCopy });
                    }
                }
            }

            var hierarchicalComponentsWithAllSubcomponentsMarkedForDeletion =
                new List<HierarchicalComponentWorkingCopy>();

            var someSubcomponentsMarkedForDeletionWithoutParents = false;
            foreach (ScmTreeItem containerTreeItem in containerPlusCompItemsToDeleteMap.Keys)
            {
                var isStreamTreeItem = containerTreeItem.Type == ScmTreeItemType.STREAM;

                ScmTreeItem containerTreeItem2 = containerTreeItem;

                List<ComponentWorkingCopy> componentsToDelete2 = containerPlusCompItemsToDeleteMap[containerTreeItem];
                List<IHierarchicalComponentWorkingCopy> allComponentsInHierarchy =
                    new List<IHierarchicalComponentWorkingCopy>();

                //retrieve hierarchy of all components in the stream or workspace that the components to be deleted are in
                if (isStreamTreeItem)
                {
                    StreamWorkingCopy streamWc = containerTreeItem2.Handle as StreamWorkingCopy;
                    if (streamWc != null)
                    {
                        allComponentsInHierarchy.AddRange(
                            WorkspaceRegistry.DefaultInstance.GetComponentHierarchyForStream(
                                streamWc.ParentProjectArea, streamWc, false, new NullProgressMonitor()));
                    }
                }
                else
                {
                    WorkspaceWorkingCopy workspaceWc = containerTreeItem2.Handle as WorkspaceWorkingCopy;
                    if (workspaceWc != null)
                    {
                        allComponentsInHierarchy.AddRange(
                            WorkspaceRegistry.DefaultInstance.GetComponentHierarchyForWorkspace(workspaceWc, false,
                                new NullProgressMonitor()));
                    }
                }

                // Should any subcomponents also be deleted if their parents are selected for deletion?
                //     E.g, if parent A has child components B and C, and a user selects A for deletion,
                //               should we also delete B and C?
                List<HierarchicalComponentWorkingCopy> hierarchyComponnentsMarkedForDelete =
                    RemoveHierarchicalComponentUtil.ExpandSelectionToIncludeSubcomponents(componentsToDelete2);
                // Expansion found subcomponents beyond this container's selection, so the selected
                // parents have children not chosen by the user.
                if (hierarchyComponnentsMarkedForDelete.Count > componentsToDelete2.Count)
                {
                    someSubcomponentsMarkedForDeletionWithoutParents = true;
                    HierarchicalComponentWorkingCopy componentHierarchyMarkedForDeleteWithoutParentFound;
                    // The check is given componentsToDelete, the selection from every container,
                    // not just this container's part.
                    bool isSubcomponentMarkedForDeletionWithoutParent = RemoveHierarchicalComponentUtil.IsSubcomponentBeingDeletedWithoutParent(componentsToDelete,
                            hierarchyComponnentsMarkedForDelete,
                            out componentHierarchyMarkedForDeleteWithoutParentFound);

                    // Option 1: Error out if a parent component is not also selected for deletion with its 
                    //           subcomponents.
                    //     Note: This will prevent an empty Baselines entry in the delivery stream that comes with deleting 
                    //           a subcomponent without its parent.
                    if (isSubcomponentMarkedForDeletionWithoutParent && componentHierarchyMarkedForDeleteWithoutParentFound != null &&
                        componentHierarchyMarkedForDeleteWithoutParentFound.Parent != null)
                    {
                        String subcomponentBeingDeleted = string.Format(
                                SCMUILibraryResources.SubcomponentDeletionWithoutParentMessage,
                                componentHierarchyMarkedForDeleteWithoutParentFound.Name,
                                componentHierarchyMarkedForDeleteWithoutParentFound.Parent.Name);
                        // Deleting a subcomponent without its parent is refused outright. No
                        // further containers are examined.
                        MessageDialog.Error(parent, SCMUILibraryResources.CanNoDeleteComponent_Title,
                            new MessageDetails(subcomponentBeingDeleted));
                        return false;
                    }

                    // Option 2: Delete all selected subcomponents even if their parent subcomponents are not 
                    //           also selected for deletion
                    //     Note: This will result in some deliver / accept differences and in an empty Baselines 
                    //           section in the stream.

                    RemoveHierarchicalComponentUtil.ExcludeSubcomponentsThatCantBeDeleted(allComponentsInHierarchy,
                        hierarchyComponnentsMarkedForDelete);
                    hierarchicalComponentsWithAllSubcomponentsMarkedForDeletion.AddRange(
                        hierarchyComponnentsMarkedForDelete);
                }
            }

            if (someSubcomponentsMarkedForDeletionWithoutParents)
            {
                // Asked once for all containers, after the loop, and only when some expansion
                // happened.
                var choice = this.ShowMessageForComponentRemoveWithoutBackup();
                if (!choice)
                {
                    return false;
                }
            }

            // The expanded list gathers every container while componentsToDelete holds the whole
            // selection. Extra subcomponents are looked for whenever the expanded list has entries.
            if (hierarchicalComponentsWithAllSubcomponentsMarkedForDeletion.Count > 0)
            {
                //look at components to delete list, and find out which ones are subs of other components
                List<ComponentWorkingCopy> additionalSubComponentsSelected = new List<ComponentWorkingCopy>();

                foreach (HierarchicalComponentWorkingCopy item in
                    hierarchicalComponentsWithAllSubcomponentsMarkedForDeletion)
                {
                    if (!componentsToDelete.Contains(item))
                    {
                        additionalSubComponentsSelected.Add(item);
                    }
                }

                if (additionalSubComponentsSelected.Count > 0)
                {
                    //ask user if they really want to delete the children that the hierarchy will delete
                    String componentRootOfHierarchyName = componentsToDelete[0].Name;
                    String dialogMessageToUser = CreateConfirmationMessageWithComponentsBeingDeleted(
                            componentRootOfHierarchyName, componentsToDelete.Count,
                            additionalSubComponentsSelected);

                    var result = MessageDialog.YesNo(parent, SCMUILibraryResources.CONFIRM_DELETE_TITLE,
                        dialogMessageToUser, MessageBoxResult.No);

                    if (result == MessageBoxResult.Yes)
                    {
                        // Confirmed subcomponents are merged into the selection and handed out
                        // through allComponentsToDelete.
                        componentsToDelete.AddRange(additionalSubComponentsSelected);
                        hasAdditionalSubcomponentsToDelete = true;
                        allComponentsToDelete.AddRange(componentsToDelete);
                    }
                    else
                    {
                        //user said no, return false to indicate user canceled the operation 
                        return false;
                    }
                }
            }


            // Clears only the local list; allComponentsToDelete is a separate list and keeps its
            // contents.
            componentsToDelete.Clear();
            return true;
        }

        private bool ShowMessageForComponentRemoveWithoutBackup()
        {
            // Create the dialog with the custom text.
            var noBackupsDialog = new BasicMessageDialog(parent,
                SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForRemoveDialogTitle,
                SCMUILibraryResources.WarnWorkspaceUpdate_NoBackupBaselineForRemoveDialogMessagePlural,
                SystemIcons.Warning, BasicMessageDialog.Yes_No, MessageBoxResult.No);

            // Show the dialog.
            WPFUtil.ShowModalDialog(noBackupsDialog);
            // Only an explicit Yes proceeds. Closing the dialog counts as No.
            return noBackupsDialog.Result == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Generates the confirmation message that is displayed when components are being deleted.
        /// </summary>
        /// <param name="componentName">Name of the component.</param>
        /// <param name="countOfSelectedComponents">The count of selected subcomponents.</param>
        /// <param name="subcomponentsToRemove">The subcomponents to remove.</param>
        private string CreateConfirmationMessageWithComponentsBeingDeleted(String componentName,
            int countOfSelectedComponents,
            List<ComponentWorkingCopy> subcomponentsToRemove)
        {
            StringBuilder confirmationMessage = new StringBuilder();

            // With one selected component, the text depends on the number of children: one child
            // is named, several are counted. An empty child list produces no text.
            if (countOfSelectedComponents == 1)
            {
                //one parent subcomponent is being removed
                if (subcomponentsToRemove.Count == 1)
                {
                    //only one child subcomponent is being removed as well as the parent subcomponent
                    string childSubcomponentName = subcomponentsToRemove[0].Name;
                    confirmationMessage.AppendLine(string.Format(
                        SCMUILibraryResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage1,
                        componentName, childSubcomponentName));
                }
                else if (subcomponentsToRemove.Count > 1)
                {
                    //more than one child subcomponent is being removed along with parent subcomponent
                    confirmationMessage.AppendLine(string.Format(
                            SCMUILibraryResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage2,
                            subcomponentsToRemove.Count));
                }
            }
            else
            {
                //more than one parent component is being removed, i.e removing a component that is in a hierarchy of components
                confirmationMessage.AppendLine(string.Format(
                        SCMUILibraryResources.RemoveComponentsConfirmation_RemoveComponentHierarchyDialogMessage3,
                        countOfSelectedComponents));
            }


            // A trailing blank line separates the text from whatever the dialog shows below it. An
            // empty message stays empty.
            if (confirmationMessage.Length > 0)
            {
                confirmationMessage.AppendLine();
            }

            return confirmationMessage.ToString();
        }
    }
}
