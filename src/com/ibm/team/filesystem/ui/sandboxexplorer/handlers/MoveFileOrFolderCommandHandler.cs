/*
 * Sends the sandbox items selected in the explorer tree to a move utility. Each selected sandbox
 * tree item that wraps a sandbox item is resolved to its full path under the sandbox root, and the
 * whole list is handed over in one call together with that root. The sandbox root is taken from
 * the sync cache when the handler is built. The failure message is formatted from the name and
 * destination fields.
 */
using System;
using com.ibm.team.filesystem.client;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.foundation.ui;
using com.ibm.team.repository.client;
using com.ibm.team.foundation.core.operationrunner;
using System.Collections.Generic;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    class MoveFileOrFolderCommandHandler : SandboxAbstractCommandHandler
    {
        private TreeView parent;
        private com.ibm.team.filesystem.common.wrappers.SandboxItemWrapper wrapper;
        private String sandbox;
        private String fileOrFolderName;
        private String fileOrFolderFullName;
        private String moveDestination = String.Empty;

        public MoveFileOrFolderCommandHandler(TreeView parentUI) :
           base(parentUI, SandboxExplorerCommands.MoveInRepository)
        {
            parent = parentUI;
            // Casts the tree's current selection during construction; a null selection passes, but
            // a selected object that is not a TreeItem makes the constructor throw.
            TreeItem selectedItem = (TreeItem)parent.SelectedItem;
            sandbox = SyncCache.Instance.GetCopyFileArea();
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // The command parameter is cast directly, so anything other than the custom tree view
            // throws here rather than being ignored.
            List<Object> selectedItems = ((CustomTreeView)args.Parameter).GetSelectedItems();
            List<String> moveFilesOrFoldersList = new List<string>();

            foreach (Object item in selectedItems)
            {
                if (item is SandboxTreeItem)
                {
                    Object handle = (item as SandboxTreeItem).Handle;

                    if (handle is SandboxItemWrapper)
                    {
                        SandboxItemWrapper siw = (SandboxItemWrapper)handle;
                        // Full paths are kept here, matching what the lock handler collects, not
                        // the relative form used for delete.
                        String sandboxItemPath = GetSandboxItemPath(siw, sandbox);

                        moveFilesOrFoldersList.Add(sandboxItemPath);
                    }
                }
            }
            // Called with the list even when it is empty.
            MoveFilesUtility.MoveFilesOrFolders(sandbox,moveFilesOrFoldersList);
        }


        public override string ActionTitle
        {
            get
            {
                return "MoveSandboxFileOrFolder";
            }
        }
        protected override String ErrorMessage
        {
            get
            {
                // Formats the move-failure resource with the item name first and the destination
                // second.
                return String.Format(SandboxExplorerResources.MOVE_IN_REPOSITORY_FAILED_MESSAGE, fileOrFolderFullName, moveDestination);
            }
        }

    }


}
