/*
 * Deletes the selected sandbox files and folders after a Yes/No question. PerformExecute gathers a
 * FileSystemInfo for each selected SandboxItemWrapper. It uses the inherited real-path helper, so
 * items under a symlinked parent point at their resolved location. Each entry is folded into the
 * list through AddPathToDeleteList, so that no entry lies inside another. The reduced list goes to
 * DeleteFromSandboxUtility along with ParentControl and the sandbox captured at construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    internal class DeleteFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        private string sandbox;
        private TreeView parentTreeView;

        public DeleteFromSandboxCommandHandler(System.Windows.Controls.TreeView parentUI) : base(parentUI, SandboxExplorerCommands.DeleteFromSandbox)
        {
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            MessageBoxResult  answer = MessageDialog.YesNo(parentTreeView, 
                SandboxExplorerResources.DELETE_QUESTION_TITLE, 
                SandboxExplorerResources.DELETE_QUESTION, 
                MessageBoxResult.No);
            
            // Only an explicit No result returns early; every other dialog result continues to the
            // delete.
            if (answer.Equals(MessageBoxResult.No))
            {
                return;
            }

            Object selected = e.Parameter;
            List<FileSystemInfo> fileSystemInfoList = new List<FileSystemInfo>();
            // The question is asked before the parameter type is checked, so a parameter that is
            // not a CustomTreeView still prompts and then does nothing.
            if (selected is com.ibm.team.foundation.ui.CustomTreeView)
            {
                foreach (Object item in ((CustomTreeView)selected).GetSelectedItems())
                {
                    if (item is SandboxTreeItem)
                    {
                        Object handle = (item as SandboxTreeItem).Handle;
                        if (handle is SandboxItemWrapper)
                        {

                            // For a symlinked item whose real path differs, this is a new FileInfo
                            // or DirectoryInfo for the resolved location; otherwise it is the
                            // wrapper's own handle.
                            FileSystemInfo fileSystemInfoWrapper = GetFileSystemInfoWrapperForRealPath(handle as SandboxItemWrapper, sandbox);
                            AddPathToDeleteList(ref fileSystemInfoList, fileSystemInfoWrapper);
                        }
                    }
                }
                // Called even when no selected item had a wrapper handle, in which case the list
                // is empty.
                com.ibm.team.filesystem.ui.util.DeleteFromSandboxUtility.DeleteFromSandbox(ParentControl, sandbox, fileSystemInfoList);
            }
        }

        /// <summary>
        /// Add the changed file/directory path to the list as follows
        /// 1. If changed Path is parent of a existing path, just add the path and remove from the existing path
        /// 1. If changed Path is sub path of existing path, do not add since the delete happens for parent itself
        /// 2. Sub path of selected path is already added.
        /// </summary>
        /// <param name="deleteList">list of file and directory paths to be deleted</param>
        /// <param name="path">New path to be added to the list</param>
        private void AddPathToDeleteList(ref List<FileSystemInfo> deleteList, FileSystemInfo path)
        {
            int count = 0;
            bool pathAdded = false;
            // The kept entries are collected in a separate list because entries are dropped while
            // deleteList is being enumerated. The result is copied back into deleteList at the
            // end.
            List<FileSystemInfo> tempList = new List<FileSystemInfo>();

            foreach (System.IO.FileSystemInfo inPath in deleteList)
            {
                // The existing entry equals the new path or lies under it. It is dropped, and the
                // new path takes the slot of the first such entry. Example: [C:\a\b, C:\c] plus
                // C:\a gives [C:\a, C:\c].
                if (IsSameOrSubPath(inPath.FullName, path.FullName))
                {
                    if (pathAdded == false)
                    {
                        pathAdded = true;
                        tempList.Add(path);
                    }
                }
                else if (!IsSameOrSubPath(path.FullName, inPath.FullName))
                {
                    // Neither path contains the other, so the existing entry stays as it is.
                    tempList.Add(inPath);
                }
                else
                {
                    // The new path lies under an existing entry, which already covers it. The
                    // entry stays, and pathAdded stops the new path from being appended. Example:
                    // [C:\a] plus C:\a\d stays [C:\a].
                    tempList.Add(inPath);
                    pathAdded = true;
                }

                count++;
            }

            // No entry was related to the new path, or the list was empty, so the new path is
            // appended at the end.
            if (pathAdded == false)
            {
                tempList.Add(path);
            }

            deleteList.Clear();
            deleteList.AddRange(tempList);
        }

        /// <summary>
        /// The comparison is case-insensitive through ToLower and ignores trailing separators. A
        /// child must continue with a separator after the parent. So C:\A\ matches C:\a, and C:\a\b
        /// is under C:\a, but C:\ab is not under C:\a.
        /// </summary>
        private static bool IsSameOrSubPath(string path, string parentPath)
        {
            string child = path.ToLower().TrimEnd(Path.DirectorySeparatorChar);
            string parent = parentPath.ToLower().TrimEnd(Path.DirectorySeparatorChar);
            return child == parent || child.StartsWith(parent + Path.DirectorySeparatorChar);
        }

        public override string ActionTitle
        {
            get { return "DeleteFromSandbox"; }
        }

        protected override string ErrorMessage
        {
            // Formats the sandbox captured in the constructor into the failure message.
            get { return String.Format(SandboxExplorerResources.DELETE_FROM_SANDBOX_FAILED_MESSAGE, new Object[] { sandbox }); }
        }
    }
}
