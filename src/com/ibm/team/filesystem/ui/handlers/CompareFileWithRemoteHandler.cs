/*
 * Lets the user compare selected Pending Changes files, as they are in the sandbox, with a
 * repository state, without blocking the UI. The enablement check and the run both call Targets.
 * Targets filters the control's selection down to file changes and conflicts that sit under a
 * workspace node and have a sandbox. PerformExecute hands that list to an OperationRunner, which
 * calls Compare with a progress monitor. For each item, Compare works out the repository, sandbox,
 * item id, state id and local path, then opens one compare editor, advancing the monitor by one
 * unit.
 */
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Compares the file of a change or conflict of the Pending Changes view, as it is in the
    /// sandbox, with its state in the repository: a change's after state, a conflict's proposed
    /// state.
    /// </summary>
    public class CompareFileWithRemoteHandler : CommandHandler
    {
        /// <summary>
        /// Routed command this handler is bound to through the base constructor; menu items use it
        /// to reach PerformExecute.
        /// </summary>
        public static readonly RoutedCommand CompareFileWithRemoteCommand = new RoutedCommand("CompareFileWithRemote", typeof(CompareFileWithRemoteHandler));

        private readonly AbstractPendingChangesControl control;

        public CompareFileWithRemoteHandler(AbstractPendingChangesControl control)
            : base(control, CompareFileWithRemoteCommand)
        {
            this.control = control;
        }

        public override string ActionTitle
        {
            get { return resources.FilesystemUIResources.CompareFileWithRemote_Menu; }
        }

        public ContributedMenuItem GetContributedMenuItem()
        {
            ContributedMenuItem item = new ContributedMenuItem();
            item.Header = ActionTitle;
            item.Command = Command;
            item.CommandBindings.Add(Binding);
            item.MenuGroup = MenuGroup.OPEN;
            return item;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            // The command is enabled only while at least one selected node passes the Targets
            // filter. Folders, nodes outside a workspace and nodes without a sandbox leave it
            // disabled.
            return Targets().Count > 0;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            List<PCTreeItem> targets = Targets();
            // The selection is filtered again here because it may have changed since the last
            // CanExecute. An empty list returns before any status viewer is created.
            if (targets.Count == 0)
            {
                return;
            }
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(ParentControl, ActionTitle);
            // Compare always returns null, so the runner's result carries nothing.
            new OperationRunner<List<PCTreeItem>, object>(viewer).Run(Compare, targets, null);
        }

        /// <summary>The selected files (changes or conflicts) of a workspace with a sandbox.</summary>
        private List<PCTreeItem> Targets()
        {
            // A null control gives an empty list, which keeps the command disabled. The selection
            // is copied into a new list before it is filtered.
            List<PCTreeItem> items = control == null ? new List<PCTreeItem>() : new List<PCTreeItem>(control.GetSelectedItems());
            // Changes qualify only when their item type is a file, while conflicts qualify
            // whatever their item type. Requiring a workspace ancestor and a non-empty sandbox
            // guarantees that Compare later finds both.
            return items.FindAll(item => (IsFile(item.Handle as ChangeSyncDTO) || item.Handle is ConflictSyncDTO)
                && item.FindHandleOfType<WorkspaceSyncDTO>() != null && !string.IsNullOrEmpty(item.GetSandbox()));
        }

        private static bool IsFile(ChangeSyncDTO change)
        {
            // A handle that is not a ChangeSyncDTO reaches here as null and yields false.
            return change != null && "file".Equals(change.VersionableItemType);
        }

        private object Compare(List<PCTreeItem> items, IProgressMonitor monitor)
        {
            // One unit of work per item, and each compare gets a one-unit sub-monitor. With 3
            // items, the bar advances a third per opened compare.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ActionTitle, items.Count);
            try
            {
                foreach (PCTreeItem item in items)
                {
                    string repositoryUrl = item.FindHandleOfType<WorkspaceSyncDTO>().RepositoryUrl;
                    string cfa = item.GetSandbox();
                    string itemId, stateId, path;
                    ChangeSyncDTO change = item.Handle as ChangeSyncDTO;
                    if (change != null)
                    {
                        itemId = change.VersionableItemId;
                        stateId = change.AfterStateId;
                        // A moved or renamed file carries NewPathHint; without one, the original
                        // path hint is used.
                        path = change.NewPathHint ?? change.PathHint;
                    }
                    else
                    {
                        // Targets admits only changes and conflicts, so a handle that is not a
                        // change is a conflict and this cast holds.
                        ConflictSyncDTO conflict = (ConflictSyncDTO)item.Handle;
                        itemId = conflict.VersionableItemId;
                        stateId = conflict.ProposedContributorVersionableStateId;
                        path = conflict.NewPathHint ?? conflict.PathHint;
                    }
                    // Turns the sandbox-relative path hint into an operating-system path inside
                    // the sandbox given by cfa.
                    string localPath = FilesystemClient.DefaultInstance.GetOSPath(cfa, path, null);
                    OpenCompareEditor.OpenOnChangeAndLocal(repositoryUrl, cfa, itemId, stateId, localPath, false, new SubProgressMonitor(monitor, 1));
                }
            }
            finally
            {
                // Done runs even when opening an editor throws, so the monitor is always finished.
                // The exception still propagates, and the remaining items are not compared.
                monitor.Done();
            }
            return null;
        }
    }
}
