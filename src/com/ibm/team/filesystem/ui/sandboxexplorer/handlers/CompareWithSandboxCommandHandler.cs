using System;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// Base for the compare handlers, resolves the path of the selected sandbox item
    /// </summary>
    internal abstract class CompareWithSandboxICommandHandler : SandboxAbstractCommandHandler
    {
        private string sandbox;
        private TreeView parent;
        private SandboxItemWrapper wrapper;
        /// <summary>
        /// This stays null when the selected handle is not a SandboxItemWrapper, and the subclasses
        /// then do nothing.
        /// </summary>
        protected readonly string fileOrFolderFullName;

        public CompareWithSandboxICommandHandler(System.Windows.Controls.TreeView parentUI, ICommand command) : base(parentUI, command)
        {
            parent = parentUI;
            // The selection is read when the handler is built, as each context menu opening builds
            // one; a null selection leaves the path null.
            TreeItem sandboxItem = (TreeItem)parent.SelectedItem;
            sandbox = SyncCache.Instance.GetCopyFileArea();
            if (sandboxItem != null && sandboxItem.Handle is SandboxItemWrapper)
            {
                wrapper = sandboxItem.Handle as SandboxItemWrapper;
                fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);
            }
        }
    }

    /// <summary>
    /// Compare with previous version handling (command handler called by Compare with Previous Version command)
    /// </summary>
    internal class CompareWithPreviousInSandboxICommandHandler : CompareWithSandboxICommandHandler
    {
        public CompareWithPreviousInSandboxICommandHandler(System.Windows.Controls.TreeView parentUI) : base(parentUI, SandboxExplorerCommands.CompareWithPrevious)
        {
        }

        public override string ActionTitle
        {
            get { return "CompareWithPreviousSandboxItem"; }
        }

        protected override string ErrorMessage
        {
            get { return CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE; }
        }
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Skipped when construction found no sandbox item wrapper.
            if (fileOrFolderFullName != null)
            {
                CompareWithUtility.Compare(fileOrFolderFullName);
            }

        }
    }
}
