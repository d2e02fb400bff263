/*
 * Switches the active sandbox to the one selected in a tree view and then opens it in the sandbox
 * explorer tool window. PerformExecute compares the selection with the copy file area cached in
 * SyncCache and asks for confirmation before leaving a different active area. It records in two
 * flags whether a switch is needed and whether the current area must be closed first. RunOperation
 * reads those flags on a blocking operation runner, and RunCompleted either reports a failure or
 * asks the tool window provider for the explorer control of the chosen sandbox. The flags are set
 * only in PerformExecute, so it must run before RunOperation.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.exception;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.status;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using com.ibm.team.RTC.NET.diagnostic;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.filesystem.ui.sandboxexplorer;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    class ExploreSandboxCommandHandler : SandboxAbstractCommandHandler
    {
        public override string ActionTitle
        {
            get { return "ExploreCurrentSandbox"; }
        }

        protected override string ErrorMessage
        {
            // Formats the failure text with the selected sandbox's display name, so it relies on
            // the constructor having found a SandboxWorkingCopy.
            get { return string.Format(SandboxExplorerResources.EXPLORE_SANDBOX_FAILED_MESSAGE, sandbox.DisplayName); }
        }

        private TreeView parent;
        private SandboxWorkingCopy sandbox;
        /// <summary>
        /// Set when no copy file area is cached or the cached one differs from the selected
        /// sandbox; RunOperation does nothing while it is false.
        /// </summary>
        private bool needToChangeSandbox;
        /// <summary>
        /// Set only when a different area is already active, so RunOperation closes that area and
        /// the solution before switching.
        /// </summary>
        private bool closeFileAreasAndSolution;

        public ExploreSandboxCommandHandler(TreeView parentUI)
            : base(parentUI, SandboxHistoryCommands.ExploreCurrentSandbox)
        {
            parent = parentUI;
            // The selected item is cast directly, so the tree must have a TreeItem selected;
            // sandbox stays null when its handle is not a working copy.
            TreeItem selectedItem = (TreeItem)parent.SelectedItem;
            if (selectedItem.Handle is SandboxWorkingCopy)
            {
                sandbox = selectedItem.Handle as SandboxWorkingCopy;
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            String localFileArea = SyncCache.Instance.GetCopyFileArea();
            // Names are compared case-insensitively: a cached "C:\Work" and a display name
            // "c:\work" count as the same area, so no switch happens and RunOperation returns at
            // once.
            if (localFileArea == null || !String.Equals(localFileArea, sandbox.DisplayName, StringComparison.OrdinalIgnoreCase))
                needToChangeSandbox = true;

            // Confirmation is asked only when another area is active; with none cached the switch
            // goes ahead without a dialog.
            if (localFileArea != null && !String.Equals(localFileArea, sandbox.DisplayName, StringComparison.OrdinalIgnoreCase))
            {
                // The message chosen depends on whether ScmUtil reports an empty solution
                // directory.
                string message =
                    ScmUtil.GetSolutionDirectory() == String.Empty ?
                    SandboxExplorerResources.Disonnect_cfa_dialog_message :
                    SandboxExplorerResources.Disconnect_dialog_message;

                // Cancel is the default button, and any answer other than OK abandons the command
                // before closeFileAreasAndSolution is set or any work starts.
                MessageBoxResult operationResult = MessageDialog.OkCancel(parent, SandboxExplorerResources.SET_SANDBOX_DIALOG_TITLE,
                                                                          message, MessageBoxResult.Cancel);

                if (operationResult != MessageBoxResult.OK)
                {
                    return;
                }
            }

            if (localFileArea != null && needToChangeSandbox)
                closeFileAreasAndSolution = true;

            OperationRunner<object, object> runner = new OperationRunner<Object, Object>(
                new ProgressMonitorDialog(parent, SandboxExplorerResources.SET_SANDBOX_DIALOG_TITLE));
            runner.IsBlocking = true;
            // RunOperation is the work and RunCompleted the follow-up; the null argument is
            // ignored by RunOperation.
            runner.Run(RunOperation, null, RunCompleted);
        }

        protected object RunOperation(object arg, IProgressMonitor monitor)
        {
            if (needToChangeSandbox)
            {
                try
                {
                    // Progress is split 20/30/10 out of 100 among closing, setting the path and
                    // caching the area; the close share is skipped when nothing was active.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, string.Format(SandboxExplorerResources.SET_SANDBOX_MESSAGE,
                                     sandbox.DisplayName), 100);

                    if (closeFileAreasAndSolution)
                    {
                        SandboxUtil_VS.CloseFileAreasAndSolution(new SubProgressMonitor(monitor, 20),
                                                                 SandboxExplorerResources.Operation_disconnecting_sandbox);
                    }

                    // The display name serves as the directory path, and the folder is created
                    // before the client is pointed at it.
                    Directory.CreateDirectory(sandbox.DisplayName);
                    FilesystemClient.DefaultInstance.SetSandboxPath(sandbox.DisplayName, new SubProgressMonitor(monitor, 30));
                    
                    SandboxExplorerEventMediator.DefaultInstance.OnUserInitiatedExplore(ParentControl, sandbox.DisplayName);
                    // The cache is updated last, so if any earlier step throws, SyncCache still
                    // names the previous area.
                    SyncCache.Instance.SetCurrentCopyFileArea(sandbox.DisplayName, new SubProgressMonitor(monitor, 10));
                    return null;
                }
                catch (Exception e)
                {
                    // Any failure is logged and rethrown as a CoreException carrying the
                    // daemon-start error text, with the original kept as the inner exception.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Error, "Error exploring sandbox " + e);
                    throw new CoreException(
                        new com.ibm.team.foundation.core.status.Status(Severity.ERROR, SandboxExplorerResources.Error_can_not_start_daemon), e);
                }
                finally
                {
                    monitor.Done();
                }
            }
            return null;
        }

        protected void RunCompleted(object arg, object result, bool isCancelled, Exception error)
        {
            if (isCancelled || error != null)
            {
                // Cancellation and errors share one path; on cancellation error may be null.
                ExceptionHandler.Handle(ParentControl, SandboxExplorerResources.EXPLORE_SANDBOX_FAILED_TITLE, ErrorMessage, error);
                return;
            }
            else
            {
                // If the provider service is not available, nothing is opened and no error is
                // raised.
                ISandboxToolWindowProvider sandboxToolWindowProvider = Package.GetGlobalService(typeof(SSandboxToolWindowProvider))
                                                                        as ISandboxToolWindowProvider;

                if (sandboxToolWindowProvider != null)
                    sandboxToolWindowProvider.GetSandboxExplorerToolWindow().GetSandboxExplorerUserControl(sandbox);
            }
        }
    }
}
