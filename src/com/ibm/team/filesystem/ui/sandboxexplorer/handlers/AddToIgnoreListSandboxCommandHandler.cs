/*
 * Adds the files and folders selected in the sandbox tree to the ignore list. The constructor
 * reads the copy file area from SyncCache once, and that value is reused for every execution and
 * for the error text. PerformExecute walks the selected items of the CustomTreeView passed as the
 * command parameter. It keeps only SandboxTreeItems whose handle is a SandboxItemWrapper and
 * resolves each to a path through the inherited GetSandboxItemPath. It then derives the share root
 * from the first path and hands the whole list to IgnoreUnignoreUtility.Ignore.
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
    /// Adds the selected sandbox items to the ignore list (called by Add to Ignore command handler)
    /// </summary>
    public class AddToIgnoreListSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        /// <summary>
        /// Captured at construction, so later changes to the SyncCache copy file area are not seen
        /// by this handler instance.
        /// </summary>
        private string sandbox;
        private TreeView parentTreeView;

        public AddToIgnoreListSandboxCommandHandler(System.Windows.Controls.TreeView parentUI) : base(parentUI, SandboxExplorerCommands.AddToIgnore)
        {
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            Object selected = e.Parameter;
            List<string> pathList = new List<string>();
            // Any other kind of parameter makes the command do nothing.
            if (selected is com.ibm.team.foundation.ui.CustomTreeView)
            {
                foreach (Object item in ((CustomTreeView)selected).GetSelectedItems())
                {
                    if (item is SandboxTreeItem)
                    {
                        Object handle = (item as SandboxTreeItem).Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                            // An item under a symlinked parent yields its canonical path rather
                            // than the wrapper's own FullName.
                            String fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);
                            pathList.Add(fileOrFolderFullName);
                        }
                    }
                }
                // The share root is taken from the first path only, so all selected paths are
                // handed to Ignore under that one root. If no selected item had a wrapper handle,
                // pathList is empty and indexing it throws ArgumentOutOfRangeException.
                string shareRoot = SandboxUtil.GetShareRoot(pathList[0]);            
                IgnoreUnignoreUtility.Ignore(sandbox, shareRoot, pathList);
            }
        }


        public override string ActionTitle
        {
            get { return SandboxExplorerConstants.ADD_TO_IGNORE_ACTION; }
        }

        protected override string ErrorMessage
        {
            // Formats the sandbox captured in the constructor into the failure message.
            get { return string.Format(SandboxExplorerResources.ADD_TO_IGNORE_FAILED_MESSAGE, new Object[] { sandbox }); }
        }
    }
}
