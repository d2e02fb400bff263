/*
 * Compares the selected sandbox item with its remote version. The path is not read from the
 * command parameter. The base CompareWithSandboxICommandHandler resolves it from the tree's
 * current selection when the handler is constructed. PerformExecute therefore only calls
 * CompareWithUtility.CompareWithRemote when that stored path exists.
 */
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// Compare with remote version handling (command handler called by Compare with Remote command)
    /// </summary>
    internal class CompareWithRemoteSandboxICommandHandler : CompareWithSandboxICommandHandler
    {
        public CompareWithRemoteSandboxICommandHandler(System.Windows.Controls.TreeView parentUI) : base(parentUI, SandboxExplorerCommands.CompareWithRemote)
        {
        }

        public override string ActionTitle
        {
            get { return "CompareWithRemoteSandboxItem"; }
        }

        protected override string ErrorMessage
        {
            get { return CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE; }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // The path is null when, at construction, the tree had no selection or the selected
            // handle was not a SandboxItemWrapper; the command then silently does nothing.
            if (fileOrFolderFullName != null)
            {
                CompareWithUtility.CompareWithRemote(fileOrFolderFullName);
            }
        }

    }
}
