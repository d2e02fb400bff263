/*
 * Handles the ExpandChildren command for a ChangeSetBaseControl by expanding each currently
 * selected tree item. The command is enabled only while the selection is non-empty. Execution
 * checks the selection again, reports any failure through the shared exception handler, and always
 * marks the routed event handled.
 */
namespace com.ibm.team.filesystem.changeset.handler
{
    using com.ibm.team.filesystem.ui.commands;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Input;
    using com.ibm.team.filesystem.changeset.resources;
    using com.ibm.team.filesystem.ui.data;
    using com.ibm.team.foundation.ui.handlers;
    using com.ibm.team.filesystem.ui.usercontrols;

    public class ExpandChildrenHandler: CommandHandler
    {
        private readonly ChangeSetBaseControl control;

        public ExpandChildrenHandler(ChangeSetBaseControl parentControl)
            : base(parentControl, ChangeSetExplorerCommands.ExpandChildren)
        {
            this.control = parentControl;
        }

        public override string ActionTitle
        {
            get
            {
                return ChangeSetExplorerResources.ExpandChildrenMenu;
            }
        }

        protected override string ErrorMessage
        {
            get { return ChangeSetExplorerResources.ErrorFilesOperation; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                List<ChangesetTreeItem> items = control.GetSelectedItems();
                // The selection is read again at execution time, because it may have changed since
                // CanExecute was last evaluated.
                if ((items == null) || (items.Count == 0))
                {
                    return;
                }

                foreach (ChangesetTreeItem item in items)
                {
                    // Items are expanded one after another, and an exception on one item skips the
                    // rest.
                    control.ExpandChildren(item, false);
                }
            }
            catch (Exception exception)
            {
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(ChangeSetExplorerResources.Expand,
                    ChangeSetExplorerResources.ProblemRefreshChangeSets, exception);
            }
            // This is set after the catch so routing stops whether expansion succeeded or failed.
            args.Handled = true;
        }

        /// <summary>
        /// A null selection and an empty selection both disable the command.
        /// </summary>
        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<ChangesetTreeItem> items = control.GetSelectedItems();
            return ((items != null) && (items.Count != 0));
        }
    }
}
