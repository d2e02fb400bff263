/*
 * Shares selected sandbox items into the repository. When the share type is NEW, executing the
 * command first asks the user to confirm. It then collects the full paths of the selected sandbox
 * items as share roots and shows a share wizard seeded with them. If the wizard is accepted, its
 * output is wrapped in share arguments and run by a blocking operation runner under a progress
 * dialog. ShareOperation performs the share and records, through out parameters, whether a
 * workspace or component was created. ShareCompleted reads those fields to raise the matching
 * refresh event, reports errors or overlaps, and announces the shared roots, so the fields carry
 * state from the operation to its completion callback.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.core.operationrunner;
using System.IO;
using System.Collections.Generic;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using EventMediator = com.ibm.team.scm.common.events.ScmEventMediator;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    class ShareFromSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        private TreeView parent;
        private String sandbox;
        private System.IO.FileSystemInfo fileSystemInfo;
        private bool newComponentCreated;
        private bool newWorkspaceCreated;
        private com.ibm.team.scm.common.WorkspaceWorkingCopy shareToNewComponentWorkspace;

        private ShareTypes shareType = ShareTypes.NEW;

        public ShareFromSandboxCommandHandler(TreeView parentUI, ShareTypes shareType) :
            base(parentUI, SandboxExplorerCommands.ShareInRepository)
        {
            parent = parentUI;
            // Unlike the other handlers, the sandbox here comes from the filesystem client's
            // current sandbox, not from the sync cache's copy file area.
            sandbox = FilesystemClient.DefaultInstance.CurrentSandbox;
            this.shareType = shareType;
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            if (shareType == ShareTypes.NEW)
            {
                // The default answer is Yes; any result other than Yes ends the command before the
                // selection is read.
                MessageBoxResult messageBoxResult = MessageDialog.YesNo(SandboxExplorerResources.SHARE_TITLE,
                    SandboxExplorerResources.SHARE_FROM_SANDBOX_WARNING, MessageBoxResult.Yes);

                if (messageBoxResult != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            object param = e.Parameter;

            if (param is CustomTreeView)
            {
                List<String> shareRoots = new List<String>();
                List<Object> tempList = ((CustomTreeView)param).GetSelectedItems();
                // Handed to the wizard as an empty list.
                List<Pattern> defaultIgnoreList = new List<Pattern>();

                foreach (Object item in tempList)
                {
                    if (item is SandboxTreeItem)
                    {
                        Object handle = (item as SandboxTreeItem).Handle;
                        if (handle is com.ibm.team.filesystem.common.wrappers.SandboxItemWrapper)
                        {
                            SandboxItemWrapper sandboxItemWrapper = (com.ibm.team.filesystem.common.wrappers.SandboxItemWrapper)handle;
                            // Overwritten for each item, so after the loop it holds the last
                            // selected item's entry; ErrorMessage reads it.
                            fileSystemInfo = sandboxItemWrapper.Handle;
                            String sandboxItemPath = GetSandboxItemPath(sandboxItemWrapper, sandbox);
                            shareRoots.Add(sandboxItemPath);
                        }
                    }
                }

                ShareWizardInput shareWizardInput = new ShareWizardInput();
                shareWizardInput.Sandbox = sandbox;
                shareWizardInput.ShareRoots = shareRoots;
                shareWizardInput.SelectedShareRoots = shareRoots;
                // Ignores are put up for review only when no share roots were collected.
                shareWizardInput.ReviewIgnores = shareRoots.Count == 0;
                shareWizardInput.DefaultIgnoreList = defaultIgnoreList;
                shareWizardInput.ShareType = shareType;
                WizardDialogBox sharePage = new WizardDialogBox(null, shareWizardInput);
                bool result = sharePage.ShowModalDialog().Value;
                var shareOutput = sharePage.WizardOutput;
                // Only an accepted wizard continues; the output is read before this check but used
                // only after it.
                if (!result)
                {
                    return;
                }

                ShareArguments arguments = new ShareArguments();
                arguments.Output = shareOutput;
                arguments.Sandbox = sandbox;
                arguments.ShareSolution = false;
                // The roots come from the wizard output, which may differ from the roots collected
                // above; solution sharing is turned off.
                arguments.ShareRoots = shareOutput.ShareRoots;

                // IsBlocking is set in the initializer before Run is called; ShareOperation does
                // the work and ShareCompleted receives its result.
                new OperationRunner<ShareArguments, com.ibm.team.filesystem.rest.client.share.ShareResultDTO>(
                    new ProgressMonitorDialog(parent, SandboxExplorerResources.SHARE_TITLE))
                {
                    IsBlocking = true
                }.Run(ShareOperation, arguments, ShareCompleted);
            }
        }

        /// <summary>
        /// Progress is counted out of 100 units: 90 for the share through the sub-monitor and 10 in
        /// the finally block.
        /// </summary>
        private com.ibm.team.filesystem.rest.client.share.ShareResultDTO ShareOperation(ShareArguments args, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.SHARING_SELECTED, 100);

                // The out parameters write the handler's own fields, which ShareCompleted reads
                // afterwards.
                return com.ibm.team.scm.ui.util.ShareDisconnectUtility.Share(args, out newComponentCreated, out newWorkspaceCreated,
                    out shareToNewComponentWorkspace, new SubProgressMonitor(monitor, 90));
            }
            finally
            {
                monitor.Worked(10);
                monitor.Done();
            }
        }

        private void ShareCompleted(ShareArguments args, com.ibm.team.filesystem.rest.client.share.ShareResultDTO result, bool isCancelled, Exception error)
        {
            // A new workspace triggers a refresh of all workspace groups, and in that case the
            // single-workspace refresh for a new component is skipped.
            if (newWorkspaceCreated)
            {
                RefreshMyWorkspaces();
            }
            else if (newComponentCreated)
            {
                RefreshWorkspaceWithNewComponent(shareToNewComponentWorkspace);
            }

            // Only an actual error is shown to the user. A cancellation, or a null result when
            // wizard output exists, passes without a message, and the steps below still run.
            if (isCancelled || (args.Output != null && result == null) || error != null)
            {
                if (error != null)
                {
                    ExceptionHandler.Handle(SandboxExplorerResources.SHARE_TITLE, SandboxExplorerResources.ERROR_SHARING, error);
                }
            }

            // Overlaps are reported as an error message even though the share returned a result.
            if (result != null && result.ShareOverlaps != null && result.ShareOverlaps.Length > 0)
            {
                MessageDialog.SimpleErrorMessage(null, SandboxExplorerResources.SHARE_TITLE, SandboxExplorerResources.OVERLAPS_DETECTED);
            }

            // The roots are copied into a new list, and the shared-folders event is raised for
            // every outcome, including failure and cancellation.
            List<String> shares = new List<String>();
            shares.AddRange(args.ShareRoots);
            EventMediator.DefaultInstance.OnFoldersShared(args.Sandbox, shares);
        }

        private void RefreshWorkspaceWithNewComponent(WorkspaceWorkingCopy shareToNewComponentWorkspace)
        {
            EventMediator.DefaultInstance.OnWorkspaceRefreshed(shareToNewComponentWorkspace);
        }

        private void RefreshMyWorkspaces()
        {
            EventMediator.DefaultInstance.OnWorkspaceGroupsRefreshed();
        }

        public override string ActionTitle
        {
            get
            {
                return "ShareSandboxFileOrFolder";
            }
        }
        protected override String ErrorMessage
        {
            get
            {
                return String.Format(SandboxExplorerResources.SHARE_IN_REPOSITORY_FAILED_MESSAGE, fileSystemInfo.FullName);
            }
        }
    }
}
