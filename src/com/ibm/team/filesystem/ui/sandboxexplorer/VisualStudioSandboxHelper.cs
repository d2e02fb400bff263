/*
 * Runs the Visual Studio sandbox actions as confirmation methods, which show a dialog and return
 * the user's answer, and work methods, which run under a progress monitor. CanSwitchSandbox gates
 * SwitchSandbox, after which SwitchSandboxCompleted may offer to open a solution. CanDeleteSandbox
 * passes the closeAll flag out to DeleteSandbox. Each work method starts a 100-unit task, gives
 * slices of it to sub-monitors, and calls Done in a finally block even when a step throws.
 */
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common.preferences;
using System.IO;
using System;

namespace com.ibm.team.filesystem.ui.sandboxexplorer
{
    public class VisualStudioSandboxHelper : ISandboxHelper
    {

        public bool CanSwitchSandbox(DependencyObject parent, string currentSandbox, string newSandbox)
        {
            // A null current sandbox, or a new path equal to it ignoring case, needs no
            // confirmation and returns true; for example C:\Work and c:\work count as the same
            // sandbox.
            if (currentSandbox != null && !currentSandbox.Equals(newSandbox, StringComparison.OrdinalIgnoreCase))
            {
                // An empty solution directory selects the cfa message resource; any other value,
                // null included, selects the standard disconnect message.
                string message = (ScmUtil.GetSolutionDirectory() == String.Empty) ? SandboxExplorerResources.Disonnect_cfa_dialog_message : SandboxExplorerResources.Disconnect_dialog_message;
                // Cancel is the default result, so any answer other than OK blocks the switch.
                if (MessageDialog.OkCancel(parent, SandboxExplorerResources.SET_SANDBOX_DIALOG_TITLE, message, MessageBoxResult.Cancel) != MessageBoxResult.OK)
                {
                    return false;
                }
            }
            return true;
        }

        public void SwitchSandbox(string sandbox, bool closeAll, IProgressMonitor monitor)
        {
            try
            {
                // BeginWork returns the monitor used from here on; the later steps take 20, 50 and
                // 2 of its 100 units through sub-monitors.
                monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SandboxExplorerResources.SET_SANDBOX_MESSAGE, sandbox), 100);
                if (closeAll)
                {
                    // File areas and the solution are closed before the new path is set, and only
                    // when the caller asks for it.
                    SandboxUtil_VS.CloseFileAreasAndSolution(new SubProgressMonitor(monitor, 20), SandboxExplorerResources.Operation_disconnecting_sandbox);
                }
                // If the new Sandbox Path, does not exist, then we need to
                // ensure that it exists before it is set.
                Directory.CreateDirectory(sandbox);
                FilesystemClient.DefaultInstance.SetSandboxPath(sandbox, new SubProgressMonitor(monitor, 50));
                SyncCache.Instance.SetCurrentCopyFileArea(sandbox, new SubProgressMonitor(monitor, 2));
            }
            finally
            {
                monitor.Done();
            }
        }

        public void SwitchSandboxCompleted(string sandbox)
        {
            if (ScmPreferences.Instance.PromptUserForSolutionOpen)
            {
                string title = SandboxExplorerResources.OPEN_SOLUTION_PROJECT_TITLE;
                string message = SandboxExplorerResources.open_multiple_solution_dialog_message;
                // Yes is the default answer; when the preference is off, no dialog is shown at
                // all.
                if (MessageDialog.YesNo(title, message, MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    ScmUtil.OpenSolutionAndProjectDialog(sandbox);
                }
            }
        }

        public bool CanDeleteSandbox(DependencyObject parent, out bool closeAll)
        {
            closeAll = false;
            string message = (ScmUtil.GetSolutionDirectory() == String.Empty) ? SandboxExplorerResources.Remove_cfa_dialog_message : SandboxExplorerResources.Remove_dialog_message;
            if (MessageDialog.OkCancel(parent, SandboxExplorerResources.REMOVE_SANDBOX_DIALOG_TITLE, message, MessageBoxResult.Cancel) != MessageBoxResult.OK)
            {
                return false;
            }
            // closeAll is raised only after OK and only for a non-null, non-empty solution
            // directory, so DeleteSandbox closes the solution instead of just unsetting the
            // sandbox.
            if (!String.IsNullOrEmpty(ScmUtil.GetSolutionDirectory()))
            {
                closeAll = true;
            }
            return true;
        }

        public void DeleteSandbox(bool closeAll, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.Operation_disconnecting_sandbox, 100);
                // The branches are exclusive: closing file areas and the solution replaces the
                // plain unset rather than adding to it.
                if (closeAll)
                {
                    SandboxUtil_VS.CloseFileAreasAndSolution(new SubProgressMonitor(monitor, 20), SandboxExplorerResources.Operation_disconnecting_sandbox);
                }
                else
                {
                    SandboxUtil.UnsetSandbox(new SubProgressMonitor(monitor, 20), SandboxExplorerResources.Operation_disconnecting_sandbox);
                }
            }
            finally
            {
                monitor.Done();
            }
        }

        public bool CanDisconnectSandbox(DependencyObject parent)
        {
            string title = SandboxExplorerResources.UNSET_SANDBOX_DIALOG_TITLE;
            string message = SandboxExplorerResources.Unset_sandbox_dialog_message;
            return MessageDialog.OkCancel(parent, title, message, MessageBoxResult.Cancel) == MessageBoxResult.OK;
        }

        public void UnsetSandbox(IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.Operation_disconnecting_sandbox, 100);
                SandboxUtil.UnsetSandbox(new SubProgressMonitor(monitor, 20), SandboxExplorerResources.Operation_disconnecting_sandbox);
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
