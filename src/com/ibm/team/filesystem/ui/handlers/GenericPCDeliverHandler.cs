using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// A deliver started from the Pending Changes view: before the operation is made the host's
    /// deliver context checks the selection (process errors, workspace and file analysis) and
    /// becomes the operation's context (partial check-in warning).
    /// </summary>
    public abstract class GenericPCDeliverHandler : AbstractDeliverHandler
    {
        protected GenericPCDeliverHandler(AbstractPendingChangesControl control, ICommand command)
            : base(control, command)
        {
        }

        /// <summary>
        /// Runs the host's pre-deliver checks on the selected nodes; false stops the deliver. When
        /// the process configuration of a target can't be read the error is reported and the
        /// preconditions are skipped (the deliver goes on).
        /// </summary>
        protected bool RunPreDeliverCheck(object sender, ExecutedRoutedEventArgs ea, List<PCTreeItem> treeItems)
        {
            IDeliverContext context = FilesystemClientUIEnvironment.CurrentDeliverContext;
            if (context == null)
            {
                return true;
            }
            context.UIContext = ParentControl;
            OperationContext = context.DeliverOperationContext;
            if (OperationContext != null)
            {
                OperationContext.SetContext(treeItems);
            }

            List<FlowTargetData> targets = context.GetTargetsToAnalyze(treeItems);
            if (context.HasProcessErrors(targets))
            {
                return true;
            }
            AbstractPendingChangesControl control = ParentControl as AbstractPendingChangesControl;
            return context.AnalyzeWorkspace(targets, control) && context.AnalyzeFiles(targets, control);
        }

        /// <summary>
        /// Asks whether to deliver change sets that have no comment; true to go on.
        /// </summary>
        protected bool ConfirmChangeSetWithNoComment()
        {
            return MessageDialog.YesNo(ParentControl, ActionTitle ?? FilesystemUIResources.DeliverChanges,
                FilesystemUIResources.DeliverChangeSetsWithNoCommentQuestion, MessageBoxResult.No) == MessageBoxResult.Yes;
        }
    }
}
