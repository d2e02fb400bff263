/*
 * Runs source-control actions for a sandbox from the UI: check-in, check-in to a chosen change
 * set, undo, editing outgoing change-set comments, checking in all unresolved changes, and
 * symbolic-link warnings. Check-in and undo first fetch the resource properties of the share
 * directory on an OperationRunner bound to a progress dialog. Their completion callback then stops
 * on cancel or error, requires a shared resource and a logged-in repository, and only then calls
 * the FilesystemUtil progress operations. Comment editing logs in first, then loads outgoing
 * change-set info before asking for the new comment.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows;
using System.Diagnostics;
using com.ibm.team.scm.common;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.process.ui.authentication;
using Dispatcher = System.Windows.Threading.Dispatcher;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.filesystem.common.exceptions;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.filesystem.ui;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Holds no state; each public method builds its own dialog and runner per call, so separate
    /// calls share no progress or results.
    /// </summary>
    public class CheckinUndoUtility
    {
        /// <summary>
        /// Wraps checkin call to filesystem client
        /// </summary>
        public static void CheckIn(string sandbox, string shareDir, IList<String> files, bool shouldSetChangeSetComment, string newChangesetComment)
        {
            // get resource DTO
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);

            // The fetch runs through DoGetResourceProperties, and its result, cancel flag and
            // error all reach the RunCompleted delegate below, where every decision is made.
            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> runner = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(dialog);

            FilesystemUtil.GetResourcePropertiesArgs executeArgs = new FilesystemUtil.GetResourcePropertiesArgs(sandbox, shareDir);
            runner.Run(new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>.RunWithProgress(FilesystemUtil.DoGetResourceProperties), 
                executeArgs, new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>.RunCompleted(delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties, bool isCancelled, Exception error)
                {
                    // A cancelled fetch ends the whole check-in silently, with no message.
                    if (isCancelled)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        // Out-of-sync workspaces get their own warning instead of the generic
                        // error dialog; in both cases the return below means nothing is checked
                        // in.
                        if (error is WorkspaceOutofSyncException)
                        {
                            FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                        }
                        else
                        {
                            ExceptionHandler.Handle(SCMUILibraryResources.CHECKIN_TITLE, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
                        }
                        return;
                    }
                    // An unshared resource has no repository to target, so the callback ends
                    // without a message.
                    if (properties.Shared)
                    {
                        string repoUri = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                        // login validation
                        ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repoUri);
                        // Check-in runs only when the validated repository reports a login;
                        // otherwise the callback ends without any message.
                        if (CommonLoginUtils.IsRepoLoggedIn(repo))
                        {
                            // The commented path also takes shareDir and the new comment; the
                            // plain path needs only the sandbox and the files.
                            if (shouldSetChangeSetComment)
                            {
                                FilesystemUtil.CheckInChangesAndCommentWithProgress(sandbox, shareDir, files, newChangesetComment);
                            }
                            else 
                            { 
                                FilesystemUtil.CheckInChangesWithProgress(sandbox, files); 
                            }
                        }
                    }
                }));
        }

        /// <summary>
        /// Uses the same property fetch and login gate as CheckIn, but the files go into the change
        /// set named by changeSetItemId, or into a new one when createNew is true, with
        /// checkInComment.
        /// </summary>
        public static void CheckinToAChangeset(string sandbox, string shareDir, IList<String> files, string changeSetItemId, bool createNew, string checkInComment)
        {
            // get resource DTO
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);

            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> runner = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(dialog);

            FilesystemUtil.GetResourcePropertiesArgs executeArgs = new FilesystemUtil.GetResourcePropertiesArgs(sandbox, shareDir);
            runner.Run(new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>.RunWithProgress(FilesystemUtil.DoGetResourceProperties), 
                executeArgs, new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>.RunCompleted(delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO dto, bool isCancelled, Exception e)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    if (e != null)
                    {
                        if (e is WorkspaceOutofSyncException)
                        {
                            FilesystemUtil.WarnOutOfSyncWorkspaces(e as WorkspaceOutofSyncException);
                        }
                        else
                        {
                            ExceptionHandler.Handle(SCMUILibraryResources.CHECKIN_TITLE, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, e);
                        }
                        return;
                    }
                    if (dto.Shared)
                    {
                        string repoUri = FilesystemClient.DefaultInstance.GetRepositoryUrl(dto.Share.RepositoryId);
                        // login validation
                        ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repoUri);
                        // Only a logged-in repository reaches the check-in; an unshared resource
                        // or missing login ends the callback silently.
                        if (CommonLoginUtils.IsRepoLoggedIn(repo))
                        {
                            // do the actual checkin
                            FilesystemUtil.CheckInChangesToChangesetWithProgress(sandbox, files, changeSetItemId, createNew, checkInComment);
                        }
                    }
                }));
        }
       
        /// <summary>
        /// Uses the same property fetch as CheckIn, then undoes the local changes identified by
        /// undoLocalVersionableIds after an optional warning about additions under localPaths.
        /// </summary>
        public static void Undo(string sandbox, string shareDir, IList<String> localPaths, IList<String> undoLocalVersionableIds)
        {
            // get resource DTO
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.UNDO_TITLE);

            OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO> runner = new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>(dialog);

            FilesystemUtil.GetResourcePropertiesArgs executeArgs = new FilesystemUtil.GetResourcePropertiesArgs(sandbox, shareDir);
            runner.Run(new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>.RunWithProgress(FilesystemUtil.DoGetResourceProperties),
                executeArgs, new OperationRunner<FilesystemUtil.GetResourcePropertiesArgs, ResourcePropertiesDTO>.RunCompleted(delegate(FilesystemUtil.GetResourcePropertiesArgs args, ResourcePropertiesDTO properties, bool isCancelled, Exception error)
                {
                    if (isCancelled)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        if (error is WorkspaceOutofSyncException)
                        {
                            FilesystemUtil.WarnOutOfSyncWorkspaces(error as WorkspaceOutofSyncException);
                        }
                        else
                        {
                            ExceptionHandler.Handle(SCMUILibraryResources.UNDO_TITLE, SCMUILibraryResources.ERROR_RESOURCE_PROPERTIES, error);
                        }
                    }
                    // Any exception in the undo flow is written to the trace as a warning instead
                    // of being shown to the user.
                    try
                    {
                        if (properties.Shared)
                        {
                            string repoUri = FilesystemClient.DefaultInstance.GetRepositoryUrl(properties.Share.RepositoryId);
                            string scmItemId = properties.Share.ComponentItemId;

                            // Only shares whose context is a workspace go on; the context item id
                            // is then used as the workspace UUID for the undo.
                            if (properties.Share.IsWorkspaceContext)
                            {
                                string workspaceUUID = properties.Share.ContextItemId;

                                // login validation
                                ITeamRepository repo = RepositoryConnectionUtils.ValidateRepositoryConnection(Dispatcher.CurrentDispatcher, repoUri);
                                if (CommonLoginUtils.IsRepoLoggedIn(repo))
                                {
                                    // check if additions are being undone, and warn the user appropriately
                                    bool showAdditionsWarning = false;
                                    // A null localPaths skips the additions check, so no warning
                                    // is shown.
                                    if (localPaths != null)
                                    {
                                        // Stops at the first path that needs a warning; for
                                        // example, with paths [a, b], where a has no additions but
                                        // b's sync status is an addition, the loop sets the flag
                                        // on b.
                                        foreach (string localPath in localPaths)
                                        {
                                            // A NullProgressMonitor is passed, so this per-path
                                            // check reports no progress to the dialog.
                                            bool folderTreeHasAdditions = SyncCache.Instance.AreThereAdditionsUnderFolderPath(localPath, new NullProgressMonitor());
                                            if (folderTreeHasAdditions)
                                            {
                                                showAdditionsWarning = true;
                                                break;
                                            }

                                            // check if sync possibilities contain additions
                                            SyncInfo info = SyncCache.Instance.GetSyncStatus(localPath);
                                            if (info.Addition)
                                            {
                                                showAdditionsWarning = true;
                                                break;
                                            }
                                        }
                                    }
                                    
                                    // warning user if needed
                                    if (showAdditionsWarning)
                                    {
                                        // Cancel is the default button; choosing it abandons the
                                        // whole undo, while OK goes on to undo.
                                        MessageBoxResult result = MessageDialog.OkCancel(SCMUILibraryResources.UNDO_TITLE, SCMUILibraryResources.UNDO_WARNING, MessageBoxResult.Cancel);
                                        if (result == MessageBoxResult.Cancel)
                                        {
                                            return;
                                        }
                                    }

                                    // do the actual undo
                                    if(undoLocalVersionableIds.Count != 0)
                                    {
                                        // Runs only when the id list is non-empty; with an empty
                                        // list the flow ends quietly, even after the user
                                        // confirmed the warning.
                                        FilesystemUtil.UndoLocalChangesWithProgress(repo, workspaceUUID, scmItemId, undoLocalVersionableIds, sandbox);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // The exception text is appended to the trace message.
                        RTCTrace.Msg(TraceLevel.Warning, "Error undoing changes " + e);
                    }
                }));
        }

        public static void EditOutgoingChangeSetComment(string sandbox, IList<string> versionables)
        {
            // The edit runs inside the login operation's callback, so outgoing info is only read
            // after login handling completes.
            FilesystemUtil.DoLoginOperation(sandbox, versionables, SCMUILibraryResources.EDIT_COMMENT, () =>
            {
                EditOutgoingChangeSetCommentPostLogin(sandbox, versionables);
            }, true);
        }

        /// <summary>
        /// A blocking, cancellable runner loads outgoing change-set info for the versionables, then
        /// the completion callback asks for a comment and applies it.
        /// </summary>
        private static void EditOutgoingChangeSetCommentPostLogin(string sandbox, IList<string> versionables)
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.EDIT_COMMENT);
            OperationRunner<IList<string>, OutgoingFileSyncInformation[]> progressRunner = new OperationRunner<IList<string>, OutgoingFileSyncInformation[]>(dialog)
            {
                IsBlocking = true,
                CanCancel = true
            };

            progressRunner.Run(new OperationRunner<IList<string>, OutgoingFileSyncInformation[]>.RunWithProgress((input, monitor) =>
            {
                try
                {
                    // All 100 work units are handed to the sub-monitor for the outgoing info
                    // query.
                    monitor = ProgressMonitorUtil.BeginWork(monitor, com.ibm.team.foundation.ui.util.CommonMessages.OPERATION_PROGRESS_MESSAGE, 100);
                    OutgoingFileSyncInformation[] outgoingInfos = FilesystemUtil.GetActiveOutgoingChangeSetInfo(new SubProgressMonitor(monitor, 100), versionables, sandbox);
                    return outgoingInfos;
                }
                finally
                {
                    // Done runs in finally, so the monitor is closed even when the query throws.
                    monitor.Done();
                }
            }), versionables, new OperationRunner<IList<string>, OutgoingFileSyncInformation[]>.RunCompleted(delegate(IList<string> input, OutgoingFileSyncInformation[] outgoingSyncInfos, bool cancelled, Exception error)
            {
                if (cancelled) return;
                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.EDIT_COMMENT, SCMUILibraryResources.ERROR_GETTING_CHANGESET_INFORMATION, error);
                    return;
                }
                // A null result ends silently, while an empty array also leaves a warning trace.
                if (outgoingSyncInfos == null) return;
                if (outgoingSyncInfos.Length == 0)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "OutgoingChangeSetInfo is of zero length");
                    return;
                }

                string origComment = string.Empty;
                // The prompt is prefilled only for exactly one change set; with two or more,
                // origComment stays empty so no single comment is implied for all of them.
                if (outgoingSyncInfos.Length == 1) origComment = outgoingSyncInfos[0].changeSetComment;

                String changeSetComment;
                // When no comment is set, nothing is changed; otherwise the entered comment goes
                // to every outgoing change set.
                bool commentSet = FilesystemUtil.GetChangeSetComment(origComment, out changeSetComment);
                if (commentSet)
                {
                    FilesystemUtil.SetChangesetCommentWithProgress(outgoingSyncInfos, changeSetComment);
                }
            }));
        }

        /// <summary>
        /// Builds one message per broken link, noting whether it is also non-interoperable, then
        /// optionally one per remaining non-interoperable link, and shows them in a single modal
        /// dialog.
        /// </summary>
        public static void GiveSymbolicLinkRelatedWarning(IList<SymlinkWarningDTO> brokenLinks, IList<SymlinkWarningDTO> nonInterOperableLinks)
        {
            // The never-prompt preference suppresses every symlink warning, broken or not.
            if (ScmPreferences.Instance.NeverPromptForBrokenLinks)
            {
                return;
            }

            // A null list counts as zero, so either argument may be null.
            int brokenCount = brokenLinks != null ? brokenLinks.Count : 0;
            int nonInteroperableCount = nonInterOperableLinks != null ? nonInterOperableLinks.Count : 0;

            // With nothing in either list, no dialog is shown.
            if (brokenCount + nonInteroperableCount <= 0)
            {
                return;
            }

            // The copy is what RemoveElement shrinks, so the caller's list is left as passed in.
            List<SymlinkWarningDTO> nonInteroperableList = nonInteroperableCount > 0
                ? new List<SymlinkWarningDTO>(nonInterOperableLinks)
                    : new List<SymlinkWarningDTO>(0);

            List<string> allErrors = new List<string>(brokenCount + nonInteroperableCount);

            if (brokenCount > 0)
            {
                // Each broken link is matched by Location against the remaining non-interoperable
                // links; a match is removed so the same link is not reported again in the second
                // loop.
                foreach (SymlinkWarningDTO link in brokenLinks)
                {
                    // is broken link non interoperable too
                    bool isNonInteroperable = nonInteroperableCount > 0
                        ? RemoveElement(nonInteroperableList, link)
                        : false;

                    // for all broken links, show whether they are interoperable or non interoperable
                    string symlinkNote = link.Location + " " + SCMUILibraryResources.Symlink_BrokenLink + " ";
                    // For example, a link that is both broken and non-interoperable gets the note
                    // Location, broken-link text, then non-interoperable text.
                    symlinkNote += isNonInteroperable ?
                        SCMUILibraryResources.Symlink_NonInteroperable :
                        SCMUILibraryResources.Symlink_Interoperable + " ";
                    // The format receives the note, target, type and sandbox location in that
                    // order.
                    allErrors.Add(string.Format(SCMUIConstants.SYMBOLIC_LINK_DETAILED_WARNING_MESSAGE,
                        symlinkNote, link.Target, link.Type, link.SandboxLocation));
                }
            }

            // show remaining non-interoperable symbolic links in addition
            if (ScmPreferences.Instance.ShowWarningForNonInteroperableLinks)
            {
                // Only non-interoperable links not already reported as broken are left here, and
                // the whole block depends on its own preference, while broken links are always
                // listed.
                foreach (SymlinkWarningDTO link in nonInteroperableList)
                {
                    string symlinkNote = link.Location + " " + SCMUILibraryResources.Symlink_NotBrokenLink + " ";
                    symlinkNote += SCMUILibraryResources.Symlink_NonInteroperable + " ";
                    allErrors.Add(string.Format(SCMUIConstants.SYMBOLIC_LINK_DETAILED_WARNING_MESSAGE,
                        symlinkNote, link.Target, link.Type, link.SandboxLocation));
                }

            }

            // show symlink warning dialog
            if (allErrors.Count > 0)
            {
                // The dialog appears only when some message was built; for example, with the
                // preference off and only non-interoperable links, allErrors stays empty and
                // nothing is shown.
                SymlinkWarning dialog = new SymlinkWarning(allErrors);
                // The WPF dialog is parented to the Win32 window before being shown modally.
                WPFUtil.ParentToWin32Window(dialog);
                WPFUtil.ShowModalDialog(dialog);
            }
        }

        /// <summary>
        /// Removes the first element whose Location equals that of elementToRemove and returns
        /// true, or returns false when none matches.
        /// </summary>
        private static bool RemoveElement(IList<SymlinkWarningDTO> list, SymlinkWarningDTO elementToRemove)
        {
            foreach (SymlinkWarningDTO element in list)
            {
                if (element.Location.Equals(elementToRemove.Location))
                {
                    // Returning right after Remove keeps the foreach from moving on over the
                    // modified list.
                    list.Remove(element);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks in every unresolved change in the sandbox on a progress runner; the bool result
        /// is ignored, and only errors are reported.
        /// </summary>
        public static void CheckInAll(string sandbox)
        {
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(null, SCMUILibraryResources.CHECKIN_TITLE);
            OperationRunner<string, bool> runner = new OperationRunner<string, bool>(dialog);
            runner.Run(new OperationRunner<string, bool>.RunWithProgress(CheckInAllUnresolved), sandbox,
                       new OperationRunner<string, bool>.RunCompleted(delegate(string arg, bool result, bool isCancelled, Exception error)
            {
                if (isCancelled)
                {
                    return;
                }
                if (error != null)
                {
                    ExceptionHandler.Handle(SCMUILibraryResources.CHECKIN_TITLE, SCMUILibraryResources.ERROR_CHECKIN_LOCAL_CHANGES, error);
                }
            }));
        }

        /// <summary>
        /// Reads the sandbox sync view, collects every component that has unresolved items, and
        /// checks them all in with one CheckInOperation.
        /// </summary>
        public static bool CheckInAllUnresolved(string sandbox, IProgressMonitor monitor)
        {
            try
            {
                // The 20 units split into 5 for the sync view, 5 marked worked right after, and 10
                // for the check-in.
                monitor = ProgressMonitorUtil.BeginWork(monitor, SCMUILibraryResources.CHECKING_IN, 20);
                SyncViewDTO dto = FilesystemClient.DefaultInstance.GetSyncView(sandbox, new SubProgressMonitor(monitor, 5));
                monitor.Worked(5);
                //build a component artifact list
                List<ComponentArtifact> compArts = new List<ComponentArtifact>();
                // A null view or null workspace list skips all work, and the method still returns
                // true.
                if (dto != null && dto.Workspaces != null)
                {
                    foreach (WorkspaceSyncDTO wsync in dto.Workspaces)
                    {
                        if (wsync.Components != null)
                        {
                            // create a workspace artifact that corresponds to this workspace sync
                            WorkspaceArtifact wArtifact = new WorkspaceArtifact(sandbox, wsync);
                            // One WorkspaceArtifact is shared by all component artifacts from this
                            // workspace.
                            foreach (ComponentSyncDTO csync in wsync.Components)
                            {
                                // check if component has any unresolved items
                                if (csync.Unresolved != null && csync.Unresolved.Length != 0)
                                {
                                    // Only components with a non-empty Unresolved array are added;
                                    // components with nothing unresolved are skipped.
                                    compArts.Add(new ComponentArtifact(wArtifact, csync));
                                }
                            }
                        }
                    }
                    // When no component has unresolved items, no operation runs, yet the method
                    // returns true.
                    if (compArts.Count > 0)
                    {
                        // A single operation covers every collected component across all
                        // workspaces.
                        AbstractOperation op = new CheckInOperation(null, compArts, null, null);
                        op.Run(new SubProgressMonitor(monitor, 10));
                    }
                }
                return true;
            }
            finally
            {
                // Done in finally closes the monitor even when the sync view or check-in throws.
                monitor.Done();
            }
        }
    }
}
