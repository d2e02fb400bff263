/*
 * Refreshes either the whole active sandbox or a set of selected files and folders, then tells the
 * sandbox explorer to redraw them. The sandbox root is the copy file area cached in SyncCache,
 * read again on each execution. PerformExecute decides the scope: the toolbar button, or a
 * selection that includes the root, sets isSandboxIncludedInRefresh; otherwise the selected item
 * paths are gathered through AddPathToRefreshList, which removes nested paths. RunOperation runs
 * under a progress dialog, refreshes through FilesystemClient and raises an explore or
 * folder-refresh event, and RunCompleted reports any failure.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    class RefreshFileOrFolderCommandHandler : SandboxAbstractCommandHandler
    {
        /// <summary>
        /// Passed as the command parameter to tell the toolbar button apart from a context menu.
        /// </summary>
        public enum CommandSource { CONTEXTMENU, BUTTON }

        private string sandbox;
        /// <summary>
        /// Once true the refresh covers the whole sandbox and the collected item list is discarded.
        /// </summary>
        private bool isSandboxIncludedInRefresh;
        private TreeView parentTreeView;

        public override string ActionTitle
        {
            get { return "RefreshFileOrFolder"; }
        }

        protected override string ErrorMessage
        {
            get { return string.Format(SandboxExplorerResources.REFRESH_SANDBOX_FAILED_MESSAGE, sandbox); }
        }

        public RefreshFileOrFolderCommandHandler(TreeView parentUI) : 
            base(parentUI, SandboxExplorerCommands.Refresh)
        {
            // Read here so ErrorMessage has a value; PerformExecute reads it again because the
            // active area may change after construction.
            sandbox = SyncCache.Instance.GetCopyFileArea();
            parentTreeView = parentUI;
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            object param = args.Parameter;
            // Only the button is disabled, and only when no copy file area is cached (null or
            // empty); a context menu or any other parameter leaves the command enabled.
            if (param != null && param is CommandSource && (CommandSource)param == CommandSource.BUTTON && string.IsNullOrEmpty(SyncCache.Instance.GetCopyFileArea()))
            {
                return false;
            }

            return true;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            object parameter = e.Parameter;
            List<string> resourcesToRefresh = new List<string>();
            sandbox = SyncCache.Instance.GetCopyFileArea();

            // The button refreshes the whole sandbox and ignores the tree selection.
            if (parameter != null && parameter is CommandSource && (CommandSource)parameter == CommandSource.BUTTON)
            {
                isSandboxIncludedInRefresh = true;
            }
            else if (parameter is CustomTreeView)
            {
                CustomTreeView customTree = parameter as CustomTreeView;
                foreach (object selected in customTree.GetSelectedItems())
                {
                    if (selected is SandboxTreeItem)
                    {
                        SandboxTreeItem sti = selected as SandboxTreeItem;
                        object itemHandle = sti.Handle;
                        if (itemHandle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = itemHandle as SandboxItemWrapper;
                            Object handle = wrapper.Handle;
                            string path = GetSandboxItemPath(wrapper, sandbox);
                            // A selected item whose path equals the root, compared
                            // case-insensitively, turns this into a whole-sandbox refresh and
                            // stops the scan of the remaining selection.
                            if (string.Equals(sandbox, path, StringComparison.OrdinalIgnoreCase))
                            {
                                isSandboxIncludedInRefresh = true;
                                break;
                            }
                            else
                            {
                                AddPathToRefreshList(ref resourcesToRefresh, path);
                            }
                        }
                    }
                }
            }
            
            // Unlike the explore handler this runner is not set blocking; the array becomes the
            // argument handed to RunOperation.
            new OperationRunner<string[], object>(new ProgressMonitorDialog(ParentControl, ActionTitle)).Run(RunOperation, resourcesToRefresh.ToArray(), RunCompleted);
        }

        /*
         * Ensures that only the topmost parent folder is refreshed and not its sub folders that are selected as well.
         * Example: If a/b and a/b/c are selected, only a/b should be added to the list for refresh as refreshing a/b  
         * will refresh a/b/c as well.
         */
        private void AddPathToRefreshList(ref List<string> refreshList, string path)
        {
            int index = 0;
            bool included = false;
            List<string> temp = new List<string>();

            // Each existing entry is tested both ways against the new path; temp rebuilds the list
            // so entries can be dropped during the loop.
            foreach (string current in refreshList)
            {
                // A listed path that contains the new path is replaced by it, once only. The match
                // is case-insensitive and limited to the path itself or folders below it.
                if (ResilientPath.IsSameOrChildOf(current, path))
                {
                    // Several entries may pass the first test, but the new path is inserted only
                    // once, at the position of the first, and the others are dropped: with [p1,
                    // p2] both passing, adding q gives [q].
                    if (!included)
                    {
                        included = true;
                        temp.Add(path);
                    }
                }
                else if (!ResilientPath.IsSameOrChildOf(path, current))
                {
                    temp.Add(current);
                }
                else
                {
                    // Here the new path falls under an existing entry, so that entry is kept and
                    // setting included stops the new path from being appended.
                    temp.Add(current);
                    included = true;
                }

                index++;
            }
            // A path unrelated to every entry, or any path added to an empty list, goes at the
            // end.
            if (!included)
            {
                temp.Add(path);
            }

            refreshList.Clear();
            refreshList.AddRange(temp);
        }

        protected object RunOperation(string[] resourcesToRefresh, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SandboxExplorerResources.REFRESH_LOCAL_CHANGES_MESSAGE), 100);
            try
            {
                monitor.Worked(1);
                if (isSandboxIncludedInRefresh)
                {
                    // When the root is included, RefreshResources receives null instead of the
                    // item list.
                    resourcesToRefresh = null;
                }
                // Progress units: 1 at the start, 4 for the refresh, 4 for the event and 1 in
                // finally, so 10 of the 100 begun are reported.
                FilesystemClient.DefaultInstance.RefreshResources(sandbox, resourcesToRefresh, new SubProgressMonitor(monitor, 4));
                if (isSandboxIncludedInRefresh)
                {
                    // A whole-sandbox refresh re-explores the current sandbox instead of
                    // refreshing single folders.
                    SandboxExplorerEventMediator.DefaultInstance.OnExploreSandbox(parentTreeView, SyncCache.Instance.CurrentSandbox, new SubProgressMonitor(monitor, 4));
                }
                else
                {
                    List<string> refreshList = new List<string>();
                    // resourcesToRefresh is non-null here, because it is nulled only when the root
                    // is included.
                    refreshList.AddRange(resourcesToRefresh);
                    SandboxExplorerEventMediator.DefaultInstance.OnRefreshFolders(parentTreeView, SyncCache.Instance.CurrentSandbox, refreshList, new SubProgressMonitor(monitor, 4));
                }
                return null;
            }
            finally
            {
                // Runs even when the refresh throws, so the monitor is ended either way while the
                // exception still propagates.
                monitor.Worked(1);
                monitor.Done();
            }
        }

        protected void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {
            if (isCancelled || error != null)
            {
                // The message names the sandbox read in PerformExecute.
                ExceptionHandler.Handle(ParentControl, SandboxExplorerResources.REFRESH_LOCAL_CHANGES_FAILED_TITLE, ErrorMessage, error);
                return;
            }
        }
    }
}
