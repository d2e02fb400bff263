/*
 * Takes the sandbox items selected in a CustomTreeView off the ignore list. PerformExecute keeps
 * only SandboxTreeItems whose handle is a SandboxItemWrapper and resolves each one to a path in
 * the copy-file area read once by the constructor. It then passes the whole list with a single
 * share root to IgnoreUnignoreUtility.Unignore. ActionTitle and ErrorMessage override the base
 * class's title and failure text.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.common.util;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    public class RemoveFromIgnoreListSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        private string sandbox;
        private TreeView parentTreeView;

        public RemoveFromIgnoreListSandboxCommandHandler(System.Windows.Controls.TreeView parentUI)
            : base(parentUI, SandboxExplorerCommands.RemoveFromIgnore)
        {
            // Read once here, so every execution uses the copy-file area current when the handler
            // was built, both to resolve paths and as the unignore target.
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        /// <summary>
        /// Mirrors the add-to-ignore handler. The resolved paths of the selection are taken off the
        /// ignore list.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            Object selected = e.Parameter;
            List<string> pathList = new List<string>();
            // Any other parameter makes the command do nothing and show no message.
            if (selected is com.ibm.team.foundation.ui.CustomTreeView)
            {
                foreach (Object item in ((CustomTreeView)selected).GetSelectedItems())
                {
                    // Items that are not SandboxTreeItems, or whose handle is not a
                    // SandboxItemWrapper, are skipped, so only the sandbox items of a mixed
                    // selection are unignored.
                    if (item is SandboxTreeItem)
                    {
                        Object handle = (item as SandboxTreeItem).Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                            String fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);
                            pathList.Add(fileOrFolderFullName);
                        }
                    }
                }
                // The first path's share root is used for all paths. An empty selection throws
                // here.
                string shareRoot = SandboxUtil.GetShareRoot(pathList[0]);
                // The list goes over in selection order with no de-duplication, together with the
                // sandbox and the first path's share root.
                IgnoreUnignoreUtility.Unignore(sandbox, shareRoot, pathList);

            }
        }

        public override string ActionTitle
        {
            get { return SandboxExplorerConstants.REMOVE_FROM_IGNORE_ACTION; }
        }

        protected override string ErrorMessage
        {
            // The failure message names the sandbox, not the individual items.
            get { return string.Format(SandboxExplorerResources.REMOVE_FROM_IGNORE_FAILED_MESSAGE, new Object[] { sandbox }); }
        }
    }
}
