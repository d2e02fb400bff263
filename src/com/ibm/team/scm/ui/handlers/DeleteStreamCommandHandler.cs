/*
 * Deletes the stream selected in a tree after a chain of user confirmations, then tells the rest
 * of the UI that it is gone. PerformExecute asks for confirmation and lets
 * MoveOrphanedSnapshotUtil move the stream's orphaned snapshots. Only if that succeeds does
 * DeleteStream ask about a peer workspace and run the delete in a blocking OperationRunner.
 * DeleteComplete then reports the error, or raises the stream-deleted and sync-cache events. The
 * stream, repository and tree come from the selection captured when the handler is constructed.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.ui;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;

using System.Windows.Input;
using System.Windows.Controls;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.ui.util;
using com.ibm.team.repository.common;
using System.Windows;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.client;
using System.Diagnostics;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.handlers
{
    public class DeleteStreamCommandHandler : CommandHandler
    {
        /// <summary>
        /// Captured in the constructor from the tree's selection at that moment. The stream and
        /// repository stay null when the selected handle is not a StreamWorkingCopy.
        /// </summary>
        TreeView parent = null;
        /// <summary>
        /// Holds the stream being deleted.
        /// </summary>
        StreamWorkingCopy stream = null;
        ITeamRepository repository = null;
        /// <summary>
        /// Starts true and is cleared once the server delete returns, so DeleteComplete can tell a
        /// cancel that came too late.
        /// </summary>
        bool isCancellable = true;
        
        public DeleteStreamCommandHandler(TreeView parentUI) : base(parentUI, SCMUILibraryCommands.DeleteStream)
        {            
            this.parent = parentUI;
            var item = (TreeItem)parent.SelectedItem;
            var obj = item.Handle;
            if (obj is StreamWorkingCopy)
            {
                this.stream = obj as StreamWorkingCopy;
                this.repository = stream.Repository;
            }
        }

        public override string ActionTitle
        {
            get { return SCMUIConstants.DELETE_STREAM_ACTION_NAME; }
        }

        protected override string ErrorMessage
        {
            get { return string.Format(SCMUILibraryResources.DELETE_STREAM_FAILED_MESSAGE, stream.DTO.Name); }
        }

        /// <summary>
        /// The OK/Cancel prompt defaults to Cancel. Deletion goes ahead only on OK and only when
        /// the orphaned snapshots were moved successfully.
        /// </summary>
        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            MessageBoxResult result = MessageDialog.OkCancel(SCMUILibraryResources.CONFIRM_DELETE_TITLE,
                    string.Format(SCMUILibraryResources.CONFIRM_DELETE_STREAM_MESSAGE, stream.DTO.Name), MessageBoxResult.Cancel);

            if( result == MessageBoxResult.OK )
            {
                MoveOrphanedSnapshotUtil moveOrphSnapUtil = new MoveOrphanedSnapshotUtil(parent, repository, stream.DTO);
                bool success = moveOrphSnapUtil.MoveOrphanedSnapshots();
                if(success)
                {
                    DeleteStream();
                }
            }
        }
        /// <summary>
        /// On Yes, the user must pick a peer workspace; cancelling that picker abandons the whole
        /// delete. On No, peerWorkspaceId stays empty and the delete runs without one.
        /// </summary>
        private void DeleteStream()
        {
            MessageBoxResult result = MessageDialog.YesNo(SCMUILibraryResources.SAFELY_DELETE_STREAM_TITLE,
                   SCMUILibraryResources.SAFELY_DELETE_STREAM_MESSAGE, MessageBoxResult.Yes);
            string peerWorkspaceId = string.Empty;
            if (result == MessageBoxResult.Yes)
            {

                WorkspaceStreamPickerDataContext context = new WorkspaceStreamPickerDataContext(repository);
                WorkspaceStreamPickerDialog dlg = new WorkspaceStreamPickerDialog(parent, context);
                WPFUtil.ShowModalDialog(dlg);
                if (dlg.DialogResult == true)
                {
                    peerWorkspaceId = dlg.SelectedWorkspace.ItemId;
                    if (peerWorkspaceId == stream.DTO.ItemId)
                    {
                        peerWorkspaceId = string.Empty; //dlg return a default value when there is no peerworkspace so its ok to set it to empty as it will reset the desired stream
                    }
                }
                else
                {
                    return;
                }
            }


            ProgressMonitorDialog progressViewer = new ProgressMonitorDialog(parent, SCMUILibraryResources.DELETE_STREAM_TITLE);
            OperationRunner<StreamWorkingCopy, object> runner = new OperationRunner<StreamWorkingCopy, object>(progressViewer);
            runner.IsBlocking = true;  //since we have a progress monitor dialog we need to isBlocking = true
            runner.Run(delegate(StreamWorkingCopy streamWorkingCopy, IProgressMonitor monitor)
            {
                // Work total of 12: 1 before the cancel check, 10 delegated to DeleteWorkspace, 1
                // in finally.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.DELETE_STREAM_TITLE, 12);
                try
                {
                    monitor.Worked(1);
                    // Cancellation is honoured only before the server call; once DeleteWorkspace
                    // starts, it runs to completion.
                    if (monitor.Canceled)
                    {
                        throw new OperationCanceledException();
                    }
                    FilesystemClient.DefaultInstance.DeleteWorkspace(repository, stream.DTO.ItemId, stream.DTO.Name,
                        peerWorkspaceId, true, new SubProgressMonitor(monitor, 10));  

                    isCancellable = false; //This is to make sure that if user selects cancel right after
                    //delete is complete operation doesn't go unnotified
                    return stream;
                }
                finally
                {
                    monitor.Worked(1);
                    monitor.Done();
                }
            }, stream, DeleteComplete);
        }

        //The delete operation has completed.
        private void DeleteComplete(StreamWorkingCopy streamWC, object result, bool isCancelled, Exception error)
        {
            try
            {
                if (isCancelled && isCancellable)
                {
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.Handle(parent, SCMUILibraryResources.DELETE_STREAM_FAILED_TITLE,
                   string.Format(SCMUILibraryResources.DELETE_STREAM_FAILED_MESSAGE, streamWC.DTO.Name), error);
                }
                else
                {
                    // OnStreamDeleted takes a list, so the single stream is wrapped in one.
                    List<StreamWorkingCopy> streamWCs = new List<StreamWorkingCopy>();
                    streamWCs.Add(streamWC);
                    ScmEventMediator.DefaultInstance.OnStreamDeleted(parent, streamWCs);
                    PendingChangesSynchronizer.RaiseSyncCacheEvent();                  
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "DeleteStreamCommandHandler::DeleteComplete error " + e);
            }          
        }

    }
}
