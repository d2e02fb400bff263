/*
 * Checks in the sandbox items selected in a CustomTreeView passed as the command parameter.
 * PerformExecute keeps only SandboxTreeItems whose handle is a SandboxItemWrapper. It resolves
 * each one to a path inside the copy-file area read by the constructor, then hands the whole list
 * with one share root to CheckinUndoUtility. ActionTitle and ErrorMessage override the base
 * class's title and failure text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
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
    /// Check in selected sandbox changes into repository workspace (called by Check In command handler)
    /// </summary>
    internal class CheckInFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        /// <summary>
        /// The copy-file area is read once from SyncCache when the handler is built. It is used
        /// both to resolve item paths and as the check-in target.
        /// </summary>
        private string sandbox;
        private TreeView parentTreeView;

        public CheckInFromSandboxCommandHandler(System.Windows.Controls.TreeView parentUI) : base(parentUI, SandboxExplorerCommands.CheckIn)
        {
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            Object selected = e.Parameter;
            List<string> pathList = new List<string>();
            // Any parameter other than a CustomTreeView makes the command return without checking
            // anything in or showing a message.
            if (selected is com.ibm.team.foundation.ui.CustomTreeView)
            {
                foreach (Object item in ((CustomTreeView)selected).GetSelectedItems())
                {
                    // Items that are not SandboxTreeItems, or whose handle is not a
                    // SandboxItemWrapper, are skipped, so a mixed selection checks in only its
                    // sandbox items.
                    if (item is SandboxTreeItem)
                    {
                        Object handle = (item as SandboxTreeItem).Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                            String fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);
                            // Paths keep selection order and are not de-duplicated, and the array
                            // passed to CheckIn follows this order.
                            pathList.Add(fileOrFolderFullName);
                        }
                    }
                }
                string shareRoot = SandboxUtil.GetShareRoot(pathList[0]);
               // The share root comes from the first selected path, and an empty selection throws
               // on pathList[0]. The remaining arguments are passed as false and null.
               CheckinUndoUtility.CheckIn(sandbox, shareRoot, pathList.ToArray(), false, null);
            }
        }


        public override string ActionTitle
        {
            // This title is a fixed string, not a localized constant.
            get { return "CheckInSandboxItem"; }
        }

        /// <summary>
        /// Unlike the ignore handlers, the failure text is the generic operation error and names
        /// neither the sandbox nor the items.
        /// </summary>
        protected override string ErrorMessage
        {
            get { return string.Format(CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE); }
        }
    }
}
