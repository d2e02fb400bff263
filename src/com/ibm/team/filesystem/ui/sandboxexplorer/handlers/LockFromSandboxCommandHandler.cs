/*
 * Locks the sandbox items selected in the explorer tree. When the command runs, each selected
 * sandbox tree item that wraps a sandbox item is resolved to its full path under the sandbox root,
 * and the collected paths go to the shared lock utility in a single call. The sandbox root is read
 * from the sync cache once, in the constructor, and is also used to build the failure message.
 * Nothing happens when the command parameter is not the custom tree view.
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
    class LockFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        private String sandbox;
        private TreeView parentTreeView;

        public LockFromSandboxCommandHandler(TreeView parentUI) :
            base(parentUI, SandboxExplorerCommands.Lock)
        {
            // Fixed for the handler's lifetime; both path resolution and ErrorMessage depend on
            // it.
            sandbox = com.ibm.team.filesystem.client.SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            object param = e.Parameter;
            List<string> lockList = new List<string>();

            // The type check guards the cast, so any other parameter type makes the command do
            // nothing instead of throwing.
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
                                                        
                            // Full paths under the sandbox are collected here, not the
                            // sandbox-relative paths that the delete handler builds.
                            string filePath = GetSandboxItemPath(siw, sandbox);

                            lockList.Add(filePath);
                        }
                    }
                }
                
                // Runs even if the selection held no usable items, in which case an empty list is
                // passed.
                com.ibm.team.scm.ui.util.LockUnlockUtility.LockResources(lockList);
            }
        }

        public override string ActionTitle
        {
            get
            {
                return "LockSandboxItem";
            }
        }

        protected override String ErrorMessage
        {
            get
            {
                return String.Format(SandboxExplorerResources.LOCK_FAILED_MESSAGE, sandbox);
            }
        }

    }
}
