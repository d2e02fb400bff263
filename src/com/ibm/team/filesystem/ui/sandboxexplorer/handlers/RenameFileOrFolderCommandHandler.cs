/*
 * The handler renames one sandbox file or folder by taking the item under the tree selection and
 * passing its full path, the copy file area and a folder flag to RenameFilesUtility_VS. The
 * constructor fills wrapper and fileSystemInfo from the selection when the handler is built.
 * PerformExecute overwrites both from the selection when the command runs, so the item selected at
 * execution time is the one renamed. ErrorMessage then reads the same fileSystemInfo to name that
 * item in the failure text.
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
using System.IO;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// Renames the file or folder that is selected at execution time.
    /// </summary>
    class RenameFileOrFolderCommandHandler : SandboxAbstractCommandHandler
    {
        private TreeView parent;
        private com.ibm.team.filesystem.common.wrappers.SandboxItemWrapper wrapper;
        private String sandbox;
        private FileSystemInfo fileSystemInfo;
        private String newFileOrFolderName = String.Empty;


        /// <summary>
        /// The cast of SelectedItem is direct, so a selection that is not a TreeItem throws while
        /// the handler is being built.
        /// </summary>
        public RenameFileOrFolderCommandHandler(TreeView parentUI) :
            base(parentUI, SandboxExplorerCommands.RenameInRepository)
        {
            parent = parentUI;
            // A null SelectedItem leaves the item fields at their defaults.
            TreeItem selectedItem = (TreeItem)parent.SelectedItem;
            if (selectedItem != null && selectedItem.Handle is SandboxItemWrapper)
            {
                wrapper = selectedItem.Handle as SandboxItemWrapper;
                fileSystemInfo = wrapper.Handle;
            }
            // The copy file area is read once here, so a later change to it is not seen by
            // PerformExecute.
            sandbox = SyncCache.Instance.GetCopyFileArea();
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            object param = e.Parameter;

            // A parameter that is not a CustomTreeView, or a selection that is not a
            // SandboxTreeItem, ends the command without renaming anything.
            if (param is CustomTreeView)
            {
                CustomTreeView files = (CustomTreeView)param;
                SandboxTreeItem sandboxTreeItem = files.SelectedItem as SandboxTreeItem;
                if (sandboxTreeItem != null)
                {
                    Object handle = sandboxTreeItem.Handle;
                    // The path used afterwards is taken from the currently selected item.
                    if (handle is SandboxItemWrapper)
                    {
                        // Both fields are replaced here so that ErrorMessage names the item
                        // actually being renamed rather than the one selected at construction.
                        wrapper = handle as SandboxItemWrapper;
                        fileSystemInfo = wrapper.Handle;
                        // A wrapper with no FileSystemInfo handle is skipped silently and no
                        // rename call is made.
                        if (fileSystemInfo == null)
                        {
                            return;
                        }
                        // DirectoryInfo tells the utility whether it is renaming a folder or a
                        // file.
                        RenameFilesUtility_VS.RenameFileOrFolder(sandbox, fileSystemInfo.FullName, fileSystemInfo is DirectoryInfo);
                    }
                }
            }

        }


        public override string ActionTitle
        {
            get
            {
                return "RenameSandboxFileOrFolder";
            }
        }
        protected override String ErrorMessage
        {
            get
            {
                // newFileOrFolderName stays empty after its initialization, and fileSystemInfo
                // being null here throws.
                return String.Format(SandboxExplorerResources.RENAME_IN_REPOSITORY_FAILED_MESSAGE, fileSystemInfo.Name, newFileOrFolderName);
            }
        }

    }


}
