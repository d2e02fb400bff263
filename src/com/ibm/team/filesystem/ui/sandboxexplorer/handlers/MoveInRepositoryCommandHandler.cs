/*
 * Moves a sandbox folder in the repository. Executing the command passes the full name of the
 * selected item's file-system entry, as the root folder, to a move utility together with the
 * sandbox root. The constructor also records the item selected at build time, its path under the
 * sandbox and whether it is a top-level folder. RunOperation uses that recorded path as the move
 * source: it looks up the source and destination properties, moves the source under the
 * destination's shared folder and asks for both folders to be refreshed. RunCompleted reports a
 * cancelled or failed run. RunOperation acts on the item selected at construction, not on a later
 * selection.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.filesystem.ui.sandboxexplorer.commands;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.repository;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.foundation.core.io;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui;
using com.ibm.team.filesystem.ui.util;

namespace com.ibm.team.filesystem.ui.sandboxexplorer.handlers
{
    class MoveInRepositoryCommandHandler : SandboxAbstractCommandHandler
    {
        private TreeView parent;
        private com.ibm.team.filesystem.common.wrappers.SandboxItemWrapper wrapper;
        private String sandbox;
        private String fileOrFolderFullName;
        private bool isTopLevelFolder;
        private String moveDestination = String.Empty;

        public MoveInRepositoryCommandHandler(TreeView parentUI) :
            base(parentUI, SandboxExplorerCommands.MoveTopLevelInRepository)
        {
            parent = parentUI;
            // Casts the current selection while the handler is being built; a null selection
            // leaves the item fields at their defaults.
            TreeItem selectedItem = (TreeItem) parent.SelectedItem;
            // Read before the selection is inspected because GetSandboxItemPath needs the sandbox
            // root.
            sandbox = SyncCache.Instance.GetCopyFileArea();
            if (selectedItem != null && selectedItem.Handle is SandboxItemWrapper)
            {
                wrapper = selectedItem.Handle as SandboxItemWrapper;
                fileOrFolderFullName = GetSandboxItemPath(wrapper, sandbox);
                isTopLevelFolder = SandboxUtil.IsTopLevelFolder(wrapper.Handle);
            }
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs e)
        {
            object param = e.Parameter;

            if (param is CustomTreeView)
            {
                CustomTreeView files = (CustomTreeView)param;
                // Only the single focused item is used, not the whole multi-selection; a selected
                // object that is not a sandbox tree item makes the command do nothing.
                SandboxTreeItem sandboxTreeItem = files.SelectedItem as SandboxTreeItem;
                if (sandboxTreeItem != null)
                {
                    Object handle = sandboxTreeItem.Handle;
                    if (handle is SandboxItemWrapper)
                    {
                        // The wrapped entry's own full name is passed, not the path built by
                        // GetSandboxItemPath.
                        string rootFolder = ((SandboxItemWrapper)handle).Handle.FullName;
                        MoveInRepositoryUtility.MoveResourcesInRepository(sandbox, rootFolder);
                    }
                }
            }
        }

        /// <summary>
        /// Progress is counted out of 100 units: 10 at the start, 20 for each of the two property
        /// lookups, 20 for the move, 20 for the refresh and 10 in the finally block, which totals
        /// 100 on success. If the destination is not shared, only 10+20+20 are reported before the
        /// throw, then the finally block adds its 10 and ends the monitor.
        /// </summary>
        protected ResourcePropertiesDTO RunOperation(string destinatinFolder, IProgressMonitor monitor)
        {
            int totalWork = 100;

            try
            {
                // The monitor returned by BeginWork replaces the parameter, so every later step
                // and the finally block report to the same one.
                monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(SandboxExplorerResources.MOVE_IN_REPOSITORY_MESSAGE,
                     fileOrFolderFullName, destinatinFolder), totalWork);
                monitor.Worked(10);
                FilesystemClient client = FilesystemClient.DefaultInstance;
                ResourcePropertiesDTO sourceProperties = client.GetResourceProperties(sandbox, fileOrFolderFullName, false, new SubProgressMonitor(monitor, 20));
                // The source is registered as a prospective move, by item id and path, before the
                // destination is looked up, so it stays registered even when the destination check
                // below fails.
                SandboxInformatonCache.DefaultInstance.AddProspectiveMoveVictims(sourceProperties.ItemId, fileOrFolderFullName);
                ResourcePropertiesDTO destinationProperties = client.GetResourceProperties(sandbox, destinatinFolder, false, new SubProgressMonitor(monitor, 20));
                // Only a destination inside a share supplies the component and folder ids that the
                // move needs; otherwise the method throws and no move is made.
                if (destinationProperties.Share != null)
                {
                    String sharedComponentItemId = destinationProperties.Share.ComponentItemId;
                    String sharedComponentName = destinationProperties.Share.ComponentName;
                    String sharedFolderItemId = destinationProperties.ItemId;
                    // Fresh dilemma instances supply the instructions; the move call takes them in
                    // the order pending changes, out of sync, update sandbox, which differs from
                    // the order they are created here.
                    var outofsyncDilemmaInstruct = new com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma().Instruction;
                    var pendingChangesDilemmaInstruct = new com.ibm.team.filesystem.client.dilemma.PendingChangesDilemma().Instruction;
                    var updateSandboxDilemmaInstruct = new com.ibm.team.filesystem.client.dilemma.UpdateSandboxDilemma().Instruction;
                    client.MoveInRepository(sandbox, sourceProperties, sharedComponentItemId, sharedComponentName,
                        sharedFolderItemId, pendingChangesDilemmaInstruct, outofsyncDilemmaInstruct, updateSandboxDilemmaInstruct,
                        new SubProgressMonitor(monitor, 20));
                    // Both the destination and the source's previous location are refreshed, on
                    // the sync cache's current sandbox.
                    List<String> toBeRefreshed = new List<string>();
                    toBeRefreshed.Add(destinatinFolder);
                    toBeRefreshed.Add(fileOrFolderFullName);
                    SandboxExplorerEventMediator.DefaultInstance.OnRefreshFolders(parent, SyncCache.Instance.CurrentSandbox,
                        toBeRefreshed, new SubProgressMonitor(monitor, 20));
                    // Returns the source properties read before the move, not a fresh lookup.
                    return sourceProperties;
                }
                else
                {
                    throw new TeamRepositoryException(String.Format(SandboxExplorerResources.MOVE_IN_REPO_FAILED_DEST_FOLDER_NOT_SHARED, destinatinFolder));
                }
            }
            finally
            {
                // Runs whether the move succeeded or threw, so the monitor is closed in both
                // cases.
                monitor.Worked(10);
                monitor.Done();
            }
        }

        /// <summary>
        /// A successful run needs no action here. A cancelled run goes to the exception handler
        /// even without an error, and in that case the error passed on is null.
        /// </summary>
        protected void RunCompleted(String destinationFolder, ResourcePropertiesDTO sourceProperties, bool isCancelled, Exception error)
        {
            if (isCancelled || error != null)
            {
                if (error != null)
                {
                    // Only an actual error is traced; a plain cancellation skips the trace but is
                    // still reported below.
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error moving folder " + error);
                }
                ExceptionHandler.HandleException(ParentControl, SandboxExplorerResources.MOVE_IN_REPOSITORY_FAILED_TITLE, ErrorMessage, error);
                return;
            }
        }

        public override string ActionTitle
        {
            get
            {
                return "MoveSandboxFileOrFolder";
            }
        }
        protected override String ErrorMessage
        {
            get
            {
                return String.Format(SandboxExplorerResources.MOVE_IN_REPOSITORY_FAILED_MESSAGE, fileOrFolderFullName, moveDestination);
            }
        }

    }
}
