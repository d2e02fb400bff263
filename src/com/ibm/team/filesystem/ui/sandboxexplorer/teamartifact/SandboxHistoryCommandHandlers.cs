/*
 * Builds the command bindings for the sandbox list's menus and holds the handlers behind them.
 * Every factory creates a handler on the given tree and returns its Binding. The set, new and
 * remove handlers read the selection through GetSelectedSandboxes and ask ISandboxHelper whether
 * the change may go ahead. They then run the helper's work in a blocking OperationRunner under a
 * progress dialog. The worker updates SandboxHistoryManager, and the completion callback either
 * reports errors or finishes the change. The helper is read once per execution and captured by
 * both delegates, so the worker and the completion use the same instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.handlers;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact
{
    /// <summary>
    /// The command bindings of the sandbox list's menus, each on a handler that acts on the tree's
    /// selected sandboxes.
    /// </summary>
    public static class SandboxHistoryCommandHandlers
    {
        /// <summary>
        /// Each call makes a new handler, and its binding is the only thing these factories hand
        /// back.
        /// </summary>
        public static CommandBinding CreateNewSandboxCommandBinding(CustomTreeView treeView)
        {
            return new NewSandboxCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateSetSandboxCommandBinding(CustomTreeView treeView)
        {
            return new SetSandboxCommandHandler(treeView, SandboxHistoryCommonCommands.SetCurrentSandbox).Binding;
        }

        public static CommandBinding CreateRemoveSandboxCommandBinding(CustomTreeView treeView)
        {
            return new RemoveSandboxCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateCopySandboxLocationCommandBinding(CustomTreeView treeView)
        {
            return new CopySandboxLocationCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateOpenInWindowsExplorerCommandBinding(CustomTreeView treeView)
        {
            // This handler reads args.Parameter, not the selection of this tree. Nothing opens
            // unless the menu item passes either the tree itself or a CommandSource.
            return new OpenInWindowsExplorerCommandHandler(treeView, SandboxHistoryCommonCommands.OpenInWindowsExplorer).Binding;
        }

        public static CommandBinding CreateExploreSandboxCommandBinding(CustomTreeView treeView)
        {
            return new ExploreSandboxCommandHandler(treeView).Binding;
        }

        public static CommandBinding CreateOpenSolutionOrProjectCommandBinding(CustomTreeView treeView)
        {
            return new OpenProjectOrSolutionCommandHandler(treeView, SandboxHistoryCommands.OpenSolutionOrProjectInSandbox).Binding;
        }

        public static CommandBinding CreateLoadRuleCommandBinding(CustomTreeView treeView)
        {
            // CreateLoadRuleCommandHandler ignores the selection and always works on SyncCache's
            // current sandbox.
            return new CreateLoadRuleCommandHandler(treeView, SandboxHistoryCommands.CreateLoadRule).Binding;
        }

        /// <summary>The sandboxes of the tree's selected items.</summary>
        internal static List<SandboxWorkingCopy> GetSelectedSandboxes(TreeView treeView)
        {
            List<SandboxWorkingCopy> result = new List<SandboxWorkingCopy>();
            CustomTreeView customTreeView = treeView as CustomTreeView;
            // Only a CustomTreeView offers several selected items. A plain TreeView contributes
            // its single SelectedItem, which may be null.
            IEnumerable<object> selected = customTreeView != null ? customTreeView.GetSelectedItems() : new object[] { treeView.SelectedItem };
            foreach (object item in selected)
            {
                // Items that are not TreeItems, or whose handle is not a SandboxWorkingCopy, are
                // dropped, so the list can be empty.
                SandboxWorkingCopy sandbox = item is TreeItem ? ((TreeItem)item).Handle as SandboxWorkingCopy : null;
                if (sandbox != null)
                {
                    result.Add(sandbox);
                }
            }
            return result;
        }
    }

    /// <summary>Makes the selected sandbox the current one (asking first when another is set) and records it in the sandbox history.</summary>
    public class SetSandboxCommandHandler : com.ibm.team.foundation.ui.handlers.CommandHandler
    {
        private readonly TreeView treeView;
        /// <summary>
        /// Display name of the sandbox being switched to, kept so that ErrorMessage can name it.
        /// </summary>
        private string sandbox;

        public SetSandboxCommandHandler(TreeView treeView, ICommand command)
            : base(treeView, command)
        {
            this.treeView = treeView;
        }

        public override string ActionTitle
        {
            get { return SandboxExplorerResources.SANDBOX_SET_CURRENT_MENU; }
        }

        protected override string ErrorMessage
        {
            get { return String.Format(SandboxExplorerResources.EXPLORE_SANDBOX_FAILED_MESSAGE, sandbox); }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            List<SandboxWorkingCopy> sandboxes = SandboxHistoryCommandHandlers.GetSelectedSandboxes(treeView);
            // The switch needs exactly one sandbox; an empty or multiple selection does nothing.
            if (sandboxes.Count != 1)
            {
                return;
            }
            SandboxWorkingCopy selected = sandboxes[0];
            sandbox = selected.DisplayName;
            string current = SyncCache.Instance.GetCopyFileArea();
            ISandboxHelper helper = FilesystemClientUIEnvironment.CurrentSandboxHelper;
            // When the helper declines, nothing changes and no progress dialog appears.
            if (!helper.CanSwitchSandbox(treeView, current, sandbox))
            {
                return;
            }
            // closeAll is true only when another sandbox is current. The comparison ignores case,
            // so C:\SB and c:\sb count as the same sandbox and give false. With no current
            // sandbox, closeAll is false too.
            bool closeAll = current != null && !String.Equals(current, sandbox, StringComparison.OrdinalIgnoreCase);
            OperationRunner<SandboxWorkingCopy, object> runner = new OperationRunner<SandboxWorkingCopy, object>(
                new ProgressMonitorDialog(treeView, SandboxExplorerResources.SET_SANDBOX_DIALOG_TITLE));
            runner.IsBlocking = true;
            runner.Run(delegate(SandboxWorkingCopy target, IProgressMonitor monitor)
            {
                helper.SwitchSandbox(target.DisplayName, closeAll, monitor);
                // The history entry is added only after SwitchSandbox returns without throwing.
                SandboxHistoryManager.DefaultInstance.AddHistoryEntry(target);
                return null;
            }, selected, delegate(SandboxWorkingCopy target, object result, bool isCancelled, Exception error)
            {
                if (error != null)
                {
                    ExceptionHandler.Handle(treeView, SandboxExplorerResources.SET_SANDBOX_DIALOG_TITLE, ErrorMessage, error);
                }
                else if (!isCancelled)
                {
                    helper.SwitchSandboxCompleted(target.DisplayName);
                }
            });
        }
    }

    /// <summary>
    /// Removes the selected sandboxes from the sandbox list. Removing the current sandbox first
    /// disconnects it (after asking), and the Sandbox Explorer's tree is cleared.
    /// </summary>
    public class RemoveSandboxCommandHandler : com.ibm.team.foundation.ui.handlers.CommandHandler
    {
        private readonly TreeView treeView;

        public RemoveSandboxCommandHandler(TreeView treeView)
            : base(treeView, SandboxHistoryCommonCommands.RemoveSandbox)
        {
            this.treeView = treeView;
        }

        public override string ActionTitle
        {
            get { return SandboxExplorerResources.REMOVE_SANDBOX_DIALOG_TITLE; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            List<SandboxWorkingCopy> sandboxes = SandboxHistoryCommandHandlers.GetSelectedSandboxes(treeView);
            // Only the first selected sandbox that is current is found. The rest are removed from
            // the history without any question.
            SandboxWorkingCopy current = sandboxes.Find(s => SandboxUtil.IsCurrentSandbox(s.DisplayName));
            if (current == null)
            {
                // With no current sandbox in the selection, the entries are removed at once, with
                // no helper call and no progress dialog.
                RemoveEntries(sandboxes);
                return;
            }
            ISandboxHelper helper = FilesystemClientUIEnvironment.CurrentSandboxHelper;
            bool closeAll;
            // CanDeleteSandbox supplies closeAll. When it returns false, none of the selected
            // entries is removed, not even the ones that are not current.
            if (!helper.CanDeleteSandbox(treeView, out closeAll))
            {
                return;
            }
            OperationRunner<object, object> runner = new OperationRunner<object, object>(
                new ProgressMonitorDialog(treeView, SandboxExplorerResources.REMOVE_SANDBOX_DIALOG_TITLE));
            // The worker only disconnects; the history is changed afterwards, in the completion
            // callback.
            runner.IsBlocking = true;
            runner.Run(delegate(object arg, IProgressMonitor monitor)
            {
                helper.DeleteSandbox(closeAll, monitor);
                return null;
            }, null, delegate(object arg, object result, bool isCancelled, Exception error)
            {
                if (error != null)
                {
                    ExceptionHandler.Handle(treeView, SandboxExplorerResources.REMOVE_SANDBOX_DIALOG_TITLE, SandboxExplorerResources.Operation_disconnecting_sandbox, error);
                    // After a failed disconnect, the history is left untouched.
                    return;
                }
                if (!isCancelled)
                {
                    // The mediator is told before the entries are removed, and a cancelled run
                    // does neither.
                    SandboxCommonEventsMediator.DefaultInstance.OnRemoveCurrentSandbox(this);
                    RemoveEntries(sandboxes);
                }
            });
        }

        /// <summary>
        /// Removes each given entry from the history one at a time, in selection order.
        /// </summary>
        private static void RemoveEntries(List<SandboxWorkingCopy> sandboxes)
        {
            foreach (SandboxWorkingCopy sandbox in sandboxes)
            {
                SandboxHistoryManager.DefaultInstance.RemoveHistoryEntry(sandbox);
            }
        }
    }

    /// <summary>Puts the selected sandbox's path on the clipboard.</summary>
    public class CopySandboxLocationCommandHandler : com.ibm.team.foundation.ui.handlers.CommandHandler
    {
        private readonly TreeView treeView;
        /// <summary>
        /// The path last copied, used only to fill ErrorMessage.
        /// </summary>
        private string location;

        public CopySandboxLocationCommandHandler(TreeView treeView)
            : base(treeView, SandboxHistoryCommonCommands.CopySandboxLocation)
        {
            this.treeView = treeView;
        }

        public override string ActionTitle
        {
            get { return SandboxExplorerResources.SANDBOX_COPY_SANDBOX_LOCATION_MENU; }
        }

        protected override string ErrorMessage
        {
            get { return String.Format(SandboxExplorerResources.COPY_SANDBOX_LOCATON_FAILED_MESSAGE, location); }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            List<SandboxWorkingCopy> sandboxes = SandboxHistoryCommandHandlers.GetSelectedSandboxes(treeView);
            // Exactly one selected sandbox is copied; any other count does nothing.
            if (sandboxes.Count == 1)
            {
                location = sandboxes[0].DisplayName;
                // Clipboard.SetText replaces whatever text the clipboard held.
                Clipboard.SetText(location);
            }
        }
    }

    /// <summary>Asks for a folder and makes it the current sandbox, adding it to the sandbox list.</summary>
    public class NewSandboxCommandHandler : com.ibm.team.foundation.ui.handlers.CommandHandler
    {
        private readonly TreeView treeView;

        public NewSandboxCommandHandler(TreeView treeView)
            : base(treeView, SandboxHistoryCommonCommands.NewSandbox)
        {
            this.treeView = treeView;
        }

        public override string ActionTitle
        {
            get { return SandboxExplorerResources.NEW_SANDBOX_MENU; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // The user may create the sandbox folder from within the dialog.
                dialog.ShowNewFolderButton = true;
                // Cancel, or OK with no path, ends the command before the helper is asked.
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || String.IsNullOrEmpty(dialog.SelectedPath))
                {
                    return;
                }
                string sandbox = dialog.SelectedPath;
                string current = SyncCache.Instance.GetCopyFileArea();
                ISandboxHelper helper = FilesystemClientUIEnvironment.CurrentSandboxHelper;
                if (!helper.CanSwitchSandbox(treeView, current, sandbox))
                {
                    return;
                }
                // Same rule as in SetSandboxCommandHandler: closeAll is true only when a different
                // sandbox is current, compared case-insensitively.
                bool closeAll = current != null && !String.Equals(current, sandbox, StringComparison.OrdinalIgnoreCase);
                OperationRunner<string, object> runner = new OperationRunner<string, object>(
                    new ProgressMonitorDialog(treeView, SandboxExplorerResources.SET_SANDBOX_DIALOG_TITLE));
                runner.IsBlocking = true;
                runner.Run(delegate(string path, IProgressMonitor monitor)
                {
                    helper.SwitchSandbox(path, closeAll, monitor);
                    // The picked path becomes a new history entry, and only once the switch has
                    // returned without throwing.
                    SandboxHistoryManager.DefaultInstance.AddHistoryEntry(new SandboxWorkingCopy(path));
                    return null;
                }, sandbox, delegate(string path, object result, bool isCancelled, Exception error)
                {
                    if (error != null)
                    {
                        // The failure message names the chosen folder, using the same text as the
                        // set-sandbox failure.
                        ExceptionHandler.Handle(treeView, SandboxExplorerResources.SET_SANDBOX_DIALOG_TITLE, String.Format(SandboxExplorerResources.EXPLORE_SANDBOX_FAILED_MESSAGE, path), error);
                    }
                    else if (!isCancelled)
                    {
                        helper.SwitchSandboxCompleted(path);
                    }
                });
            }
        }
    }
}
