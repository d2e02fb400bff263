/*
 * Binds the delete-from-repository command of a sandbox tree to a handler that collects the paths
 * of the selected sandbox items and passes them, in one batch, to a utility that deletes them with
 * progress shown over the parent tree. The sandbox root is read once, when the handler is built.
 * It is reused both for resolving each item's path and for the failure message, so an existing
 * handler does not see a later change of sandbox in the cache. Selected entries that are not
 * sandbox tree items wrapping a sandbox item are skipped.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using System.Windows;

using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.common.wrappers;
using System.Windows.Documents;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.scm.workitem.util;
using com.ibm.team.foundation.core.io;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    class DeleteTopLevelFolderCommandHandler : SandboxAbstractCommandHandler
    {
        private TreeView parent;
        private String sandbox;

        public DeleteTopLevelFolderCommandHandler(TreeView parentUI) :
            base(parentUI, SandboxExplorerCommands.DeleteFromRepository)
        {
            parent = parentUI;
            // Captured once at construction; PerformExecute and ErrorMessage both read this same
            // value.
            sandbox = SyncCache.Instance.GetCopyFileArea();
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // The command parameter must be the tree itself; a parameter of any other type makes
            // this cast throw.
            CustomTreeView treeview = (CustomTreeView)args.Parameter;
            List<Object> selectedItems = treeview.GetSelectedItems();
            List<String> pathsToDelete = new List<string>();
            foreach (Object item in selectedItems)
            {
                if (item is SandboxTreeItem)
                {
                    Object handle = (item as SandboxTreeItem).Handle;

                    if (handle is SandboxItemWrapper)
                    {
                        SandboxItemWrapper siw = (SandboxItemWrapper)handle;
                        string pathToDelete = GetSandboxItemPath(siw, sandbox);
                        // Unlike the lock, unlock and move handlers, each path is made relative to
                        // the sandbox root before it is collected, and that relative form is what
                        // the delete utility receives.
                        string sharePathToDelete = ResilientPath.GetRelativePath(pathToDelete, sandbox);
                        pathsToDelete.Add(sharePathToDelete);
                    }
                }
            }
            // Called even when nothing usable was selected, so an empty list can reach the
            // utility.
            DeleteTopLevelFolderUtility.DeleteTopLevelFolderFromSandboxWithProgress(parent, sandbox, pathsToDelete);
        }

        public override string ActionTitle
        {
            get
            {
                return "DeleteSandboxFileOrFolder";
            }
        }

        protected override String ErrorMessage
        {
            get
            {
                // Formats the failure message with the sandbox root captured at construction, not
                // the current one.
                return String.Format(SandboxExplorerResources.DELETE_FROM_REPOSITORY_FAILED_MESSAGE, sandbox);
            }
        }

    }
}
