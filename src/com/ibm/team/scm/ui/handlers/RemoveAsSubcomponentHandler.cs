/*
 * Implements the command that detaches one selected hierarchical component from its parent
 * component. CreateOperation takes the selection from the CustomTreeView passed as the command
 * parameter, asks the user to confirm, and returns a RemoveAsSubcomponentOperation, or null when
 * the selection is unusable or the user declines. CreateOperation also stores the repository and
 * workspace in fields, which PostRun later reads to publish a hierarchy-changed event with the
 * operation's result. PostRun therefore depends on CreateOperation having run first for the same
 * operation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using com.ibm.team.foundation.ui.util;

namespace com.ibm.team.scm.ui.handlers
{
    public class RemoveAsSubcomponentHandler : OperationCommandHandler
    {
        private readonly TreeView parent;
        /// <summary>
        /// Both fields are written by CreateOperation and read by PostRun, so they describe the
        /// most recent CreateOperation call on this handler.
        /// </summary>
        private ITeamRepository repository;
        private Workspace workspace;

        public RemoveAsSubcomponentHandler(TreeView parentUI)
            : base(parentUI, SCMUILibraryCommands.RemoveAsSubcomponent)
        {            
            parent = parentUI;
        }

        public override String ActionTitle
        {
            get { return SCMUILibraryResources.REMOVE_AS_SUBCOMPONENT_ACTION; }
        }

        protected override String ErrorMessage
        {
            get { return SCMUILibraryResources.RemoveAsSubcomponent_FailedMessage; }
        }

        /// <summary>
        /// Presents a confirmation dialog to the user for the selected Subcomponent removal
        /// </summary>
        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            Object o = ea.Parameter;
            if (o is CustomTreeView)
            {
                CustomTreeView tree = o as CustomTreeView;
                List<Object> items = tree.GetSelectedItems();
                // The single-selection rule is checked again here even though EvaluateCanExecute
                // enforces it, and a mismatch is only traced before returning null.
                if (items.Count != 1)
                {
                    RTCTrace.Msg(TraceLevel.Verbose, "Remove as Subcomponent command should be enabled for only single selection. Can not proceed with operation.");
                    return null;
                }

                Object item = items[0];
                // Only an ScmTreeItem whose handle is an IHierarchicalComponentWorkingCopy is
                // handled; any other selected item falls through to the final null.
                if ((item is ScmTreeItem) && (((ScmTreeItem)item).Handle is IHierarchicalComponentWorkingCopy))
                {
                    ScmTreeItem scmTreeItem = item as ScmTreeItem;
                    IHierarchicalComponentWorkingCopy selectedComponent = scmTreeItem.Handle as IHierarchicalComponentWorkingCopy;

                    // The fields are assigned before the null check, so a rejected selection still
                    // overwrites the values a later PostRun would use.
                    repository = selectedComponent.Repository;
                    workspace = selectedComponent.Parent;
                    IHierarchicalComponentWorkingCopy parentComponent = selectedComponent.ParentItem as IHierarchicalComponentWorkingCopy;

                    // A component whose ParentItem is not a hierarchical component, for example
                    // one sitting directly under a workspace, returns null without showing a
                    // dialog.
                    if (parentComponent == null || repository == null || workspace == null)
                    {
                        return null;
                    }

                    bool confirm = ConfirmWithUser(selectedComponent, parentComponent);
                    if (confirm)
                    {
                        return new RemoveAsSubcomponentOperation(repository, workspace, parentComponent, selectedComponent);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Post run of operation
        /// </summary>
        public override bool PostRun(AbstractOperation operation, Boolean exceptionOrCancelled)
        {
            // The hierarchy-changed event is raised only for a successful
            // RemoveAsSubcomponentOperation. The list of updated subcomponents it passes comes
            // from the operation's Result.
            if (!exceptionOrCancelled && (operation is RemoveAsSubcomponentOperation))
            {
                RemoveAsSubcomponentOperation removeAsSubcomponentOperation = (RemoveAsSubcomponentOperation)operation;
                List<IHierarchicalComponentWorkingCopy> updatedWorkspaceSubComps = removeAsSubcomponentOperation.Result;
                ScmEventMediator.DefaultInstance.OnComponentHierarchyChanged(this, repository, workspace, updatedWorkspaceSubComps);
            }
            // Returns true whether or not an event was raised.
            return true;
        }

        protected override Boolean EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            Object o = args.Parameter;
            if (o is CustomTreeView)
            {
                CustomTreeView tree = o as CustomTreeView;
                List<Object> items = tree.GetSelectedItems();
                // Only the selection count is checked here; the item type and its parent are
                // validated later in CreateOperation.
                return (items.Count == 1);
            }
            return false;
        }

        private Boolean ConfirmWithUser(IHierarchicalComponentWorkingCopy toRemove, IHierarchicalComponentWorkingCopy parentComponent)
        {
            // A missing subcomponent has no usable name, so its message is formatted with the
            // parent's name only. The normal message takes both the component name and the parent
            // name.
            Boolean isMissingSubComp = (toRemove is MissingComponentWorkingCopy);
            string confirmMessage = isMissingSubComp ?
                    string.Format(SCMUILibraryResources.RemoveAsSubcomponent_ConfirmationForMissingSubcomponent, parentComponent.Name) :
                    string.Format(SCMUILibraryResources.RemoveAsSubcomponent_ConfirmationMessage, toRemove.Name, parentComponent.Name);
            // Yes is the dialog's default button, and only a Yes answer lets the removal proceed.
            MessageBoxResult result = MessageDialog.YesNo(parent, SCMUILibraryResources.RemoveAsSubcomponent_DialogTitle, confirmMessage, MessageBoxResult.Yes);

            return result == MessageBoxResult.Yes;
        }
    }
}
