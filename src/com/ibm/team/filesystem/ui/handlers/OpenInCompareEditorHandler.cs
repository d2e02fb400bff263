/*
 * Opens compares for Pending Changes nodes, in the built-in editor or, through the subclass, in an
 * external tool; the two differ only in command, title and the externalTool flag. CanExecute and
 * Execute both get their targets from the command parameter, falling back to the parent control's
 * selection. Only change or local-change nodes under a workspace with a repository URL are kept.
 * Execution runs Open through an OperationRunner with a status viewer, and Open asks each tree
 * item to open its own compare with a one-unit sub-monitor.
 */
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Opens the compare of a change of the Pending Changes view (the node given to the command,
    /// else the selected ones): a checked-in change against its before state, a local change (not
    /// checked in) against its state in the workspace.
    /// </summary>
    public class OpenInCompareEditorHandler : CommandHandler
    {
        public static readonly RoutedCommand OpenInCompareEditorCommand = new RoutedCommand("OpenInCompareEditor", typeof(OpenInCompareEditorHandler));

        /// <summary>
        /// Forwarded to each item's OpenCompare. It is true in the external-tool subclass and false
        /// for the plain command.
        /// </summary>
        private readonly bool externalTool;

        public OpenInCompareEditorHandler(AbstractPendingChangesControl control)
            : this(control, OpenInCompareEditorCommand, false)
        {
        }

        /// <summary>
        /// Lets a subclass supply its own routed command and the externalTool flag.
        /// </summary>
        protected OpenInCompareEditorHandler(AbstractPendingChangesControl control, ICommand command, bool externalTool)
            : base(control, command)
        {
            this.externalTool = externalTool;
        }

        public override string ActionTitle
        {
            get { return resources.FilesystemUIResources.OpenInCompareEditor_Menu; }
        }

        public foundation.ui.registry.ContributedMenuItem GetContributedMenuItem()
        {
            foundation.ui.registry.ContributedMenuItem item = new foundation.ui.registry.ContributedMenuItem();
            item.Header = ActionTitle;
            item.Command = Command;
            item.CommandBindings.Add(Binding);
            item.MenuGroup = foundation.ui.registry.MenuGroup.OPEN;
            return item;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // When a node is passed as the command parameter, it alone decides enablement, and the
            // current selection is not looked at.
            return Targets(args.Parameter).Count > 0;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            List<PCTreeItem> targets = Targets(args.Parameter);
            // Targets are computed again at run time; an empty list returns before any viewer is
            // created.
            if (targets.Count == 0)
            {
                return;
            }
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(ParentControl, ActionTitle);
            new OperationRunner<List<PCTreeItem>, object>(viewer).Run(Open, targets, null);
        }

        /// <summary>The node given, else the selected nodes, that are changes with a repository.</summary>
        private List<PCTreeItem> Targets(object parameter)
        {
            List<PCTreeItem> items = new List<PCTreeItem>();
            // A parameter that is not a PCTreeItem, including null, falls back to the selection.
            PCTreeItem given = parameter as PCTreeItem;
            if (given != null)
            {
                items.Add(given);
            }
            else
            {
                // The control is read from ParentControl on each call; a parent of another type
                // yields no targets.
                AbstractPendingChangesControl control = ParentControl as AbstractPendingChangesControl;
                if (control != null)
                {
                    items.AddRange(control.GetSelectedItems());
                }
            }
            // Only checked-in and local changes qualify; conflicts and container nodes are
            // dropped. Nodes whose workspace ancestor is missing or has a null URL are also
            // dropped.
            return items.FindAll(item => (item.Handle is ChangeSyncDTO || item.Handle is LocalChangeSyncDTO) && RepositoryOf(item) != null);
        }

        private static string RepositoryOf(PCTreeItem item)
        {
            WorkspaceSyncDTO workspace = item.FindHandleOfType<WorkspaceSyncDTO>();
            // Null both when there is no workspace ancestor and when its URL is null; Targets
            // treats the two the same.
            return workspace == null ? null : workspace.RepositoryUrl;
        }

        private object Open(List<PCTreeItem> items, IProgressMonitor monitor)
        {
            // One unit per item, matching the one-unit sub-monitor given to each compare below.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ActionTitle, items.Count);
            try
            {
                foreach (PCTreeItem item in items)
                {
                    // The item chooses what to compare from its own handle, and the flag selects
                    // the editor or the external tool.
                    item.OpenCompare(externalTool, new SubProgressMonitor(monitor, 1));
                }
            }
            finally
            {
                // Finishes the monitor even if an item's compare throws; items after the failing
                // one are not opened.
                monitor.Done();
            }
            return null;
        }
    }

    /// <summary>The same compare, in the external compare tool the options name.</summary>
    public class OpenInExternalCompareToolHandler : OpenInCompareEditorHandler
    {
        /// <summary>
        /// A separate routed command, so both menu entries can be bound side by side to the same
        /// control.
        /// </summary>
        public static readonly RoutedCommand OpenInExternalCompareToolCommand = new RoutedCommand("OpenInExternalCompareTool", typeof(OpenInExternalCompareToolHandler));

        public OpenInExternalCompareToolHandler(AbstractPendingChangesControl control)
            : base(control, OpenInExternalCompareToolCommand, true)
        {
        }

        public override string ActionTitle
        {
            get { return resources.FilesystemUIResources.OpenInExternalCompareTool_Menu; }
        }
    }
}
