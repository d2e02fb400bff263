/*
 * Disconnects the selected share roots from the sandbox. PerformExecute turns the selected
 * wrappers into paths and packs them with the sandbox into DisconnectArguments. It then runs
 * DisconnectOperation through a blocking OperationRunner that shows a progress dialog over the
 * tree. DisconnectOperation reports progress while ShareDisconnectUtility does the work.
 * DisconnectCompleted then stops on cancel, shows any error, or otherwise raises
 * OnFoldersDisconnected on ScmEventMediator with the disconnected paths.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    /// <summary>
    /// Unshare a project area from a sandbox
    /// </summary>
    internal class DisconnectFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        private TreeView parent;
        private SandboxItemWrapper wrapper;
        private string sandbox;
        /// <summary>
        /// Set in the constructor only, from the tree selection at that moment, and read only by
        /// ErrorMessage.
        /// </summary>
        private System.IO.FileSystemInfo fileSystemInfo;

        public DisconnectFromSandboxCommandHandler(System.Windows.Controls.TreeView parentUI) : base(parentUI, SandboxExplorerCommands.DisconnectFromRepository)
        {
            parent = parentUI;
            // The selection is read in the constructor; fileSystemInfo is set only when a selected
            // TreeItem's handle is a wrapper.
            TreeItem sandboxItem = (TreeItem)parent.SelectedItem;
            if(sandboxItem != null && sandboxItem.Handle is SandboxItemWrapper) {
                wrapper = sandboxItem.Handle as SandboxItemWrapper;
                fileSystemInfo = wrapper.Handle;
            }

            // Copy file area captured once; it becomes DisconnectArguments.Sandbox and later the
            // sandbox of the disconnect event.
            sandbox = SyncCache.Instance.GetCopyFileArea();            
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            Object selected = e.Parameter;
            if (selected is com.ibm.team.foundation.ui.CustomTreeView)
            {
                List<Object> itemList = (selected as com.ibm.team.foundation.ui.CustomTreeView).GetSelectedItems();
                List<String> pathList = new List<string>();

                foreach (Object item in itemList)
                {
                    if (item is com.ibm.team.filesystem.ui.sandboxexplorer.SandboxTreeItem)
                    {
                        Object handle = (item as com.ibm.team.filesystem.ui.sandboxexplorer.SandboxTreeItem).Handle;
                        if (handle is SandboxItemWrapper)
                        {
                            SandboxItemWrapper wrapper = handle as SandboxItemWrapper;
                            String fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);
                            pathList.Add(fileOrFolderFullName);
                        }                        
                    }
                }
                
                DisconnectArguments argument = new DisconnectArguments();
                // Only the selected share roots are disconnected; IncludesSolution is set to
                // false.
                argument.IncludesSolution = false;
                argument.Sandbox = sandbox;
                // The same list is copied by DisconnectCompleted into the event, so the event
                // names exactly the roots that were passed in.
                argument.ShareRoots = pathList;

                // The runner receives DisconnectOperation as the work delegate, the argument
                // object, and DisconnectCompleted, which takes the arguments, the result, a cancel
                // flag and an exception.
                new OperationRunner<DisconnectArguments, Object>(new ProgressMonitorDialog(parent, SandboxExplorerResources.DISCONNECT_TITLE) ) { IsBlocking = true }.Run(new OperationRunner<DisconnectArguments, Object>.RunWithProgress(DisconnectOperation), argument, 
                    new OperationRunner<DisconnectArguments, Object>.RunCompleted(DisconnectCompleted));
            }
        }

        private Object DisconnectOperation(DisconnectArguments args, IProgressMonitor monitor) {
            try {
				// The work total is 100. 90 units go to the sub monitor given to Disconnect, and
				// the last 10 are reported in finally, so the monitor is advanced and marked done
				// even when Disconnect throws.
				monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.DISCONNECTING_PROJECTS, 100);
                return ShareDisconnectUtility.Disconnect(args, new SubProgressMonitor(monitor, 90));
            }
            finally {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        private void DisconnectCompleted(DisconnectArguments argument, Object result, Boolean iscanceled, System.Exception exception) {
            // Cancellation is checked first, so a canceled run reports neither an error nor an
            // event.
            if (iscanceled) {
                return;
            }

            if (exception != null) {
                // On failure the error is shown and no disconnect event is raised.
                com.ibm.team.foundation.ui.ExceptionHandler.Handle(SandboxExplorerResources.DISCONNECT_TITLE, SandboxExplorerResources.COULD_NOT_DISCONNECT, exception);
                return;
            }

            // ShareRoots is copied into a new List before it is handed to the mediator.
            List<string> pathList = new List<string>();
            pathList.AddRange(argument.ShareRoots);
            ScmEventMediator.DefaultInstance.OnFoldersDisconnected(argument.Sandbox, pathList);
        }
        
        public override string ActionTitle
        {
            get { return SandboxExplorerConstants.DISCONNECT_FROM_REPOSITORY_ACTION_NAME; }
        }

        protected override string ErrorMessage
        {
            // Relies on fileSystemInfo from the constructor. If no wrapper was selected then, it
            // is null, and reading FullName throws NullReferenceException.
            get { return String.Format(SandboxExplorerResources.DISCONNECT_FROM_REPOSITORY_FAILED_MESSAGE, new Object[] { fileSystemInfo.FullName }); }
        }
    }
}
