/*
 * Adds existing components as subcomponents of a component the user picked in an SCM tree. Command
 * evaluation allows only a single selection. CreateOperation then checks the selection, gathers
 * three lists from the tree and the workspace registry (other components, ancestor names and
 * current subcomponent IDs) and shows a modal picker. It builds an AddSubcomponentOperation from
 * the chosen components. After that operation succeeds, PostRun announces the new hierarchy
 * through ScmEventMediator. PostRun uses the repository and workspace that CreateOperation stored,
 * so CreateOperation must run first on the same instance.
 */
using com.ibm.team.scm.ui.util;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.common;

using com.ibm.team.foundation.ui.handlers;
using System.Collections.Generic;

using System.Diagnostics;
using System.Windows;
using com.ibm.team.foundation.ui.wpf;
using System.Windows.Input;
using com.ibm.team.foundation.ui;
using System;
using com.ibm.team.scm.ui.resources;
using System.Windows.Controls;
using System.Linq;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.foundation.core.client;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.repository.service;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Handler for the Add Subcomponent command
    /// </summary>
    public class AddSubcomponentHandler : OperationCommandHandler
    {
        /// <summary>
        /// Set by CreateOperation from the selected component and read back in PostRun; both stay
        /// null until a valid component has been selected once.
        /// </summary>
        private ITeamRepository repository = null;
        private Workspace workspace = null;

        public AddSubcomponentHandler(TreeView parentUI) : base(parentUI, SCMUILibraryCommands.AddSubcomponent)
        {
        }

        public override string ActionTitle
        {
            get { return SCMUILibraryResources.ADD_SUBCOMPONENT_ACTION; }
        }

        protected override string ErrorMessage
        {
            get
            {
                return SCMUILibraryResources.AddSubcomponent_FailedMessage;
            }
        }

        /// <summary>
        /// Returns null without showing anything unless the parameter is a CustomTreeView with
        /// exactly one ScmTreeItem selected whose Handle is a HierarchicalComponentWorkingCopy. It
        /// also returns null when the dialog is dismissed or nothing is chosen.
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            AddSubcomponentOperation subcomponentOperation = null;

            object obj = ea.Parameter;
            if (obj is CustomTreeView)
            {
                CustomTreeView view = obj as CustomTreeView;
                var selectedItems = view.GetSelectedItems();
                // EvaluateCanExecute already blocks other counts, so this branch only traces and
                // gives up.
                if (selectedItems.Count != 1)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "Add Subcomponent command should be enabled for only single selection. Can not proceed with operation.");
                    return null;
                }
                var comp = selectedItems[0];

                if (comp is ScmTreeItem)
                {
                    var node = comp as ScmTreeItem;
                    // The selection count was the only thing checked earlier, so the item type is
                    // checked here; any other node type falls through and yields null.
                    if (node.Handle is HierarchicalComponentWorkingCopy)
                    {                        
                        var component = node.Handle as HierarchicalComponentWorkingCopy;
                        this.repository = component.Repository;
                        this.workspace = component.Parent;

                        // All three lists are built before the dialog opens: the candidates
                        // exclude the component itself, the ancestors come from every place the
                        // component occurs in the hierarchy, and the subcomponents are its current
                        // direct children.
                        List<ComponentWorkingCopy> components = FindAllComponents(node);
                        List<string> ancestorNodes = FindAncestorNodes(node, component);
                        List<string> subcomponents = FindSubcomponents(component);

                        AddSubcomponentDialog dialog = new AddSubcomponentDialog(component, components, ancestorNodes, subcomponents);

                        dialog.Initialize();
                        WPFUtil.ShowModalDialog(dialog);
                        // DialogResult is a nullable bool, so a closed or cancelled dialog (null
                        // or false) yields no operation, and so does an empty selection.
                        if (dialog.DialogResult == true && dialog.SelectedComponents != null && dialog.SelectedComponents.Count > 0)
                        {
                            List<ComponentWorkingCopy> selectedComponents = dialog.SelectedComponents;
                            subcomponentOperation = new AddSubcomponentOperation(repository, workspace, component, selectedComponents);
                        }                        
                    }
                }
            }
            return subcomponentOperation;
        }

        /// <summary>
        /// Publishes the operation's resulting working copies only when the run neither failed nor
        /// was cancelled, and always returns true.
        /// </summary>
        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {

            if (!exceptionOrCancelled)
            {
                if ((operation) is AddSubcomponentOperation)
                {
                    AddSubcomponentOperation subOp = (AddSubcomponentOperation)operation;
                    List<IHierarchicalComponentWorkingCopy> wcList = subOp.Result;
                    ScmEventMediator.DefaultInstance.OnComponentHierarchyChanged(this, repository, this.workspace, wcList);                    
                }
            }
            return true;
        }

        /// <summary>
        /// Checks only that exactly one item is selected; the node type is verified later, when the
        /// operation is created.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            object obj = args.Parameter;
            if (obj is CustomTreeView)
            {
                CustomTreeView view = obj as CustomTreeView;
                var selectedItems = view.GetSelectedItems();
                return selectedItems.Count == 1;
            }
            return false;
        }

        /// <summary>
        /// Reads the workspace's components from the registry cache via the nearest workspace
        /// ancestor. If there is no such ancestor or its handle is not a WorkspaceWorkingCopy, the
        /// list stays empty.
        /// </summary>
        private List<ComponentWorkingCopy> FindAllComponents(ScmTreeItem componentNode)
        {
            ScmTreeItem workspaceNode = componentNode.FindParentOfType(ScmTreeItemType.WORKSPACE);
            List<ComponentWorkingCopy> allComponents = new List<ComponentWorkingCopy>();
            if (workspaceNode != null)
            {
                if (workspaceNode.Handle is WorkspaceWorkingCopy)
                {
                    WorkspaceWorkingCopy workspace = workspaceNode.Handle as WorkspaceWorkingCopy;
                    allComponents.AddRange(WorkspaceRegistry.DefaultInstance.GetComponentsForWorkspaceFromCache(workspace));
                }
            }
            ComponentWorkingCopy component = componentNode.Handle as ComponentWorkingCopy;
            // The cached objects need not be the same instances as the node's handle, so the
            // selected component is found by ItemId before it is removed.
            ComponentWorkingCopy matchingComponent = FindMatchingComponentInList(allComponents, component);
            if (allComponents.Count > 0 && matchingComponent != null)
            {
                allComponents.Remove(matchingComponent);
            }
            // Ordinal comparison puts uppercase before lowercase: the names "b", "A", "a" sort as
            // "A", "a", "b".
            allComponents.Sort(delegate (ComponentWorkingCopy comp1, ComponentWorkingCopy comp2)
                {
                    return String.Compare(comp1.Name, comp2.Name, StringComparison.Ordinal);
                });
            return allComponents;
        }

        /// <summary>
        /// Collects the ancestor names of every occurrence of the component. For occurrences with
        /// paths [A, B] and [A, C], the result is [A, B, C]: first-seen order, no duplicates.
        /// </summary>
        private List<string> FindAncestorNodes(ScmTreeItem componentNode, HierarchicalComponentWorkingCopy component)
        {
            List<string> ancestors = new List<string>();
            ScmTreeItem workspaceNode = componentNode.FindParentOfType(ScmTreeItemType.WORKSPACE);
            if (workspaceNode != null)
            {
                WorkspaceWorkingCopy workspace = workspaceNode.Handle as WorkspaceWorkingCopy;                
                // The hierarchy is fetched with a NullProgressMonitor, so this call reports no
                // progress to the user.
                List<IHierarchicalComponentWorkingCopy> toplevelNodesWC = com.ibm.team.filesystem.client.registry.WorkspaceRegistry.DefaultInstance.GetComponentHierarchyForWorkspace(workspace, false, new com.ibm.team.foundation.core.operationrunner.NullProgressMonitor());
                if (toplevelNodesWC != null)
                {
                    List<IHierarchicalComponentWorkingCopy> allOccurences = com.ibm.team.filesystem.client.SubcomponentsUtil.FindAllOccurencesOfSubcomponent(toplevelNodesWC, component);
                    foreach (IHierarchicalComponentWorkingCopy parentNode in allOccurences)
                    {
                        string[] parentNodePath = parentNode.AncestorPath;
                        
                        // An occurrence with no AncestorPath adds no names.
                        if(parentNodePath != null)
                        {
                            foreach (string name in parentNodePath)
                            {
                                if (!ancestors.Contains(name))
                                {
                                    ancestors.Add(name);
                                }
                            }
                        }
                    }
                }
            }
            return ancestors;
        }

        /// <summary>
        /// Returns the ItemIds of the component's direct children that are themselves components.
        /// Other sub-item types are skipped, and a null SubItems gives an empty list.
        /// </summary>
        private List<string> FindSubcomponents(HierarchicalComponentWorkingCopy component)
        {
            int count = component.SubItems != null ? component.SubItems.Count : 0;
            List<String> subcomponents = new List<String>(count);
            if (component.SubItems != null)
            {
                foreach (IHierarchicalWorkingCopy subItem in component.SubItems)
                {
                    if (subItem is HierarchicalComponentWorkingCopy)
                    {
                        subcomponents.Add((subItem as HierarchicalComponentWorkingCopy).ItemId);
                    }
                }
            }
            return subcomponents;
        }

        /// <summary>
        /// Matches by ItemId and returns the first hit, or null when the list is null, empty or has
        /// no match.
        /// </summary>
        private ComponentWorkingCopy FindMatchingComponentInList(IList<ComponentWorkingCopy> list, ComponentWorkingCopy toMatch)
        {
            if (list != null && list.Count > 0)
            {
                foreach (ComponentWorkingCopy comp in list)
                {
                    if (comp.ItemId.Equals(toMatch.ItemId))
                    {
                        return comp;
                    }
                }
            }
            return null;
        }
    }
}
