/*
 * Opens a repository file item taken from the server. CmdExecuted builds a FileBrowserArguments
 * from the wrapper, using the wrapper's context hint to choose which version state to fetch. It
 * then runs OpenRemoteFile through an OperationRunner with a progress dialog as the viewer, and
 * RunCompleted reports the outcome. OpenRemoteFile resolves the repository by its URL, gets a
 * local file path from the filesystem client and opens that path. The command is enabled only for
 * regular files whose item id and state id are both non-empty.
 */
using com.ibm.team.filesystem.common.wrappers;
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Input;

using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.common.exceptions;
using com.ibm.team.scm.ui.events;

using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.filesystem.rest.client.sync;
using System.Diagnostics;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.filemenu.handlers {
    public class FileItemOpenRemoteHandler {
        private readonly FileItemWrapper fileItemWrapper;
        private DependencyObject parent;
        private readonly bool isRegularFile;

        public FileItemOpenRemoteHandler(FileItemWrapper fileItemWrapper, DependencyObject parent, bool isRegularFile) {
            this.fileItemWrapper = fileItemWrapper;
            this.parent = parent;
            this.isRegularFile = isRegularFile;
        }

        public void CmdExecuted(Object sender, ExecutedRoutedEventArgs args) {

            FileBrowserArguments arg = GetRemoteFileArgument();
            // GetRemoteFileArgument always returns an object, so areArgsValid is the check that
            // matters. With invalid arguments nothing runs and the event is left unhandled.
            if (arg == null || !arg.areArgsValid()) {
                return;
            }
            IProgressViewer viewer = new ProgressMonitorDialog(parent, ScmUILibraryCommonMessages.OpeningRemoteFile);
            try {
                OperationRunner<FileBrowserArguments, Object> runner = new OperationRunner<FileBrowserArguments, Object>(viewer);
                // The catch covers only exceptions thrown out of Run itself. RunCompleted deals
                // with the error value it is given.
                runner.Run(OpenRemoteFile, arg, RunCompleted);
            } catch (Exception exception) {

                ExceptionHandler.Handle(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.GenericErrorOpeningFile, exception);
            }
            args.Handled = true;
        }

        private FileBrowserArguments GetRemoteFileArgument() {

            FileBrowserArguments arg = new FileBrowserArguments();
            arg.repositoryURL = fileItemWrapper.RepositoryURL;
            arg.contextID = fileItemWrapper.ContextId;
            arg.componentID = fileItemWrapper.ComponentId;
            arg.fileItemID = fileItemWrapper.FileItemId;
            arg.fileName = fileItemWrapper.Name;
            // The hint chooses which state id of the describing DTO is opened. With no hint, or
            // with a hint not listed below, the wrapper's own FileItemStateId is used.
            WrapperContext? contextHint = fileItemWrapper.ContextHint;
            if (contextHint != null) {
                switch (contextHint.GetValueOrDefault()) {
                    case WrapperContext.PendingIncoming:
                        // The hint must match the DTO's actual type, because each as-cast result
                        // is dereferenced without a null check.
                        LocalChangeSyncDTO pendingIncommingChange = fileItemWrapper.DescribingDTO as LocalChangeSyncDTO;
                        arg.stateID = pendingIncommingChange.TargetVersionableStateId;
                        break;
                    case WrapperContext.IncomingConflict:
                        ConflictSyncDTO incommingConflict = fileItemWrapper.DescribingDTO as ConflictSyncDTO;
                        arg.stateID = incommingConflict.ProposedContributorVersionableStateId;

                        break;
                    case WrapperContext.LocalConflict:
                        LocalConflictSyncDTO incommingLocalConflict = fileItemWrapper.DescribingDTO as LocalConflictSyncDTO;
                        arg.stateID = incommingLocalConflict.ProposedContributorVersionableStateId;
                        break;
                    case WrapperContext.SynchIncoming:
                        ChangeSyncDTO incommingSyncChange = fileItemWrapper.DescribingDTO as ChangeSyncDTO;
                        // The last merge state is preferred. For example, when LastMergeState is
                        // null, BeforeStateId is opened instead.
                        if (incommingSyncChange.LastMergeState == null) {
                            arg.stateID = incommingSyncChange.BeforeStateId;
                        }
                        else {
                            arg.stateID = incommingSyncChange.LastMergeState;
                        }
                        break;
                    // Submitted and outgoing changes both open the state after the change.
                    case WrapperContext.PendingSubmitted:
                    case WrapperContext.OutgoingChanges:
                        ChangeSyncDTO outgoingChangesOrSynchSubmittedChange = fileItemWrapper.DescribingDTO as ChangeSyncDTO;
                        arg.stateID = outgoingChangesOrSynchSubmittedChange.AfterStateId;
                        break;
                    default:
                        arg.stateID = fileItemWrapper.FileItemStateId;
                        break;
                }
            }
            else {
                arg.stateID = fileItemWrapper.FileItemStateId;
            }
            
            return arg;
        }

        public void CmdCanExecute(Object sender, CanExecuteRoutedEventArgs e) {

            // The wrapper is dereferenced only after isRegularFile is true, because &&
            // short-circuits. Once that flag is set, the wrapper must be non-null.
            if (isRegularFile && !string.IsNullOrEmpty(fileItemWrapper.FileItemId) && !string.IsNullOrEmpty(fileItemWrapper.FileItemStateId)) {
                e.CanExecute = true;
                return;
            }
            RTCTrace.Msg(TraceLevel.Warning, "FileItemOpenRemoteHandler.CmdCanExecute(): Disabling because either is not a regular file, or invalid item id or state id");
            e.CanExecute = false;
        }
        
        public static Object OpenRemoteFile(FileBrowserArguments arg, IProgressMonitor monitor) {

            // Starts the monitor with 2 total units. One unit is reported after the repository
            // lookup, and the fetch gets a SubProgressMonitor sized 2.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.OpeningRemoteFile, 2);
            try {

                FilesystemClient client = FilesystemClient.DefaultInstance;

                string repositoryURL = arg.repositoryURL;

                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                monitor.Worked(1);

                // Checks for cancellation before the fetch, and again below before the file is
                // opened.
                ProgressMonitorUtil.CheckCancel(monitor);

                // A non-null context id goes to GetRemoteFile. Otherwise
                // GetRemoteFileWithContextUnknown is called, and it still receives the null
                // context id along with the other ids.
                string filePath = arg.contextID !=null ? client.GetRemoteFile(repository, arg.contextID, arg.componentID, arg.fileItemID,
                                                              arg.stateID, arg.fileName,
                                                              new SubProgressMonitor(monitor, 2)) : 
                                                         client.GetRemoteFileWithContextUnknown(repository, arg.contextID, arg.componentID, 
                                                                 arg.fileItemID, arg.stateID, arg.fileName, new SubProgressMonitor(monitor, 2));

                ProgressMonitorUtil.CheckCancel(monitor);

                // Hands the fetched local path to the environment's current file-open utility.
                ScmClientUIEnvironment.CurrentFileOpenUtility.OpenFile(filePath, false);

            } finally {
                // The finally block closes the monitor even when a step throws.
                monitor.Done();
            }

            // There is no result to return, so RunCompleted receives null.
            return null;
        }

        private void RunCompleted(FileBrowserArguments arg, Object result, Boolean cancelled, Exception error) {

            // A cancelled run shows nothing, even if an error is also set, because this check
            // comes first.
            if (cancelled) {
                return;
            }

            // A missing default editor gets an informational message. Any other non-null error
            // goes to the generic exception handler.
            if (error is DefaultEditorNotFoundException) {

                MessageDialog.Info(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.DefaultEditorNotFound);

            } else if (error != null) {
                ExceptionHandler.Handle(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.GenericErrorOpeningFile, error);
            }
        }
    }
}
