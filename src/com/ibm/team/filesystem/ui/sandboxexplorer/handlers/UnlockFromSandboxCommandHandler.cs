/*
 * Unlocks the sandbox items selected in the explorer tree, in the same way the lock handler locks
 * them. Each selected sandbox tree item that wraps a sandbox item is resolved to its full path
 * under the sandbox root, and the list goes to the shared unlock utility in a single call. The
 * sandbox root is read once from the sync cache when the handler is built and is reused for the
 * failure message. A command parameter that is not the custom tree view makes execution do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using System.Windows.Controls;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.common.wrappers;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    class UnlockFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        private String sandbox;
        private TreeView parentTreeView;

        public UnlockFromSandboxCommandHandler(TreeView parentUI) :
            base(parentUI, SandboxExplorerCommands.Unlock)
        {
            sandbox = com.ibm.team.filesystem.client.SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            object param = e.Parameter;
            List<string> lockList = new List<string>();

            // The type check guards the cast, so any other parameter makes the command a no-op.
            if (param is CustomTreeView)
            {
                CustomTreeView files = (CustomTreeView)param;
                List<Object> tempList = files.GetSelectedItems();

                foreach (Object item in tempList)
                {
                    if (item is SandboxTreeItem)
                    {
                        Object handle = (item as SandboxTreeItem).Handle;

                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper siw = (SandboxItemWrapper)handle;

                            // Full paths under the sandbox are collected, not sandbox-relative
                            // ones.
                            string filePath = GetSandboxItemPath(siw, sandbox);
                            
                            lockList.Add(filePath);

                        }
                    }
                }

                // An empty list is still passed when nothing usable was selected.
                com.ibm.team.scm.ui.util.LockUnlockUtility.UnlockResources(lockList);
            }
        }

        public override string ActionTitle
        {
            get
            {
                return "UnlockSandboxItem";
            }
        }

        protected override String ErrorMessage
        {
            get
            {
                // Uses the sandbox root fixed at construction.
                return string.Format(SandboxExplorerResources.UNLOCK_FAILED_MESSAGE, sandbox);
            }
        }
    }
}
