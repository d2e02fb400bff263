/*
 * Renames a sandbox file or folder, either locally or in the repository. RenameFileOrFolder asks
 * for a new name and blocks top-level folders while a solution is open. It then runs RunOperation
 * on a background runner with a progress dialog, and RunCompleted reports any failure. Top-level
 * folders and files are renamed in the repository after checking that their sharing component has
 * no unresolved changes, and then the sandbox view is refreshed. Any other item is renamed to a
 * path built from its parent directory. RunCompleted maps failures to a check-in prompt, a dialog
 * listing the server's detail messages, or the generic exception handler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.json;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.ui.sharingui;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.resource;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.util
{
    public class RenameFilesUtility_VS
    {
        /// <summary>
        /// path is the full path of the item. The dialog is pre-filled with its current file name.
        /// An empty result, including a cancelled dialog, ends the call with no rename.
        /// </summary>
        public static void RenameFileOrFolder(string sandbox, string path, bool isFolder)
        {
            string title = isFolder ? FileSystemUILibraryConstants.RenameFolderTitle : FileSystemUILibraryConstants.RenameFileTitle;
            string oldName = ResilientPath.GetFileName(path);

            InputDialog newNameDialog = new InputDialog(null, title, FileSystemUILibraryConstants.NewNameMessage, oldName);
            WPFUtil.ShowModalDialog(newNameDialog);
            if (!string.IsNullOrEmpty(newNameDialog.Result))
            {
                string newName = newNameDialog.Result;
                // The solution check applies only to top-level folders and happens after the user
                // has entered a name. Top-level files are not blocked here.
                if (SandboxUtil.IsTopLevelFolder(path) && !string.IsNullOrEmpty(ScmUtil.GetSolutionFile()))
                {
                    MessageDialog.Info(FileSystemUILibraryConstants.RenameInRepository, FileSystemUILibraryConstants.CloseSolutionMessage);
                    return;
                }

                OperationRunner<RenameFileParms, object> runner = new OperationRunner<RenameFileParms, object>(new ProgressMonitorDialog(null,
                    string.Format(FileSystemUILibraryConstants.RenameInRepositoryMessage, oldName, newName)));
                RenameFileParms parms = new RenameFileParms();
                parms.Sandbox = sandbox;
                parms.NewName = newNameDialog.Result;
                parms.OldFullPath = path;
                runner.Run(RunOperation, parms, RunCompleted);
            }
        }

        /// <summary>
        /// Progress is split over 100 units: 10 at the start and 10 in the finally block. The
        /// top-level branch uses 20 + 46 + 4 and the other branch uses 70, so both reach 100.
        /// </summary>
        public static object RunOperation(RenameFileParms parms, IProgressMonitor monitor)
        {
            try
            {
                string oldName = ResilientPath.GetFileName(parms.OldFullPath);
                monitor = ProgressMonitorUtil.BeginWork(monitor,
                                    string.Format(FileSystemUILibraryConstants.RenameInRepositoryMessage, oldName, parms.NewName), 100);
                monitor.Worked(10);

                string newFullPath = ResilientPath.Combine(Directory.GetParent(parms.OldFullPath).FullName, parms.NewName);
                if (SandboxUtil.IsTopLevelFolder(parms.OldFullPath) || SandboxUtil.IsTopLevelFile(parms.OldFullPath))
                {
                    ResourcePropertiesDTO resourceDto = FilesystemClient.DefaultInstance.GetResourceProperties(parms.Sandbox,
                        parms.OldFullPath, false,
                        new SubProgressMonitor(monitor, 20));

                    // RunCompleted recognizes this exception type and shows a check-in prompt
                    // instead of the generic failure message.
                    if (SharingComponentHasUnresolvedChanges(resourceDto))
                    {
                        throw new UnresolvedChangesInFolderToRenameException();
                    }

                    FilesystemClient.DefaultInstance.RenameInRepository(parms.Sandbox, resourceDto, parms.NewName, oldName,
                        new SubProgressMonitor(monitor, 46));
                    //Refresh Sandbox View after renaming a top-level folder because changing the component name
                    //changes mapping
                    SandboxExplorerEventMediator.DefaultInstance.OnExploreSandbox(null, SyncCache.Instance.CurrentSandbox, new SubProgressMonitor(monitor, 4));
                }
                else
                {
                    FilesystemClient.DefaultInstance.Rename(parms.Sandbox, parms.OldFullPath, newFullPath,
                        new SubProgressMonitor(monitor, 70));
                }
            }
            finally
            {
                // The finally block reports the last 10 units and calls Done even when a step
                // above throws.
                monitor.Worked(10);
                monitor.Done();
            }
            return null;
        }

        /// <summary>
        /// Does nothing on success. For errors it checks in order: unresolved changes, then a
        /// repository exception carrying detail messages, and otherwise falls through to the
        /// generic handler with a formatted old-path/new-name message.
        /// </summary>
        private static void RunCompleted(RenameFileParms parms, object result, bool isCancelled, Exception error)
        {
            if (isCancelled || error != null)
            {
                if (error != null)
                {
                    RTCTrace.Msg(System.Diagnostics.TraceLevel.Warning, "Error renaming file or folder " + error);

                    if (error is UnresolvedChangesInFolderToRenameException)
                    {
                        RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "The top level folder being renamed has unresolved changes. Prompt the user to checkin.");

                        MessageDialog.Info(FileSystemUILibraryConstants.RenameInRepository, FileSystemUILibraryConstants.PromptForCheckin);
                        return;
                    }
                    else if (error is TeamRepositoryException)
                    {
                        // If the error data gives no details, control falls through to the generic
                        // handler below.
                        RenameExceptionDetails details = ParseExceptionForDetails((error as TeamRepositoryException).ErrorStatusData);
                        if (details != null)
                        {
                            WPFUtil.ShowModalDialog(new DetailedMultipleMessageDialog(null, FileSystemUILibraryConstants.RenameInRepositoryFailedTitle,
                                    error.Message, details.Details.ToArray(), System.Drawing.SystemIcons.Error,
                                    BasicMessageDialog.OK_Cancel, System.Windows.MessageBoxResult.OK));
                            return;
                        }
                    }
                }
                string msg = string.Format(FileSystemUILibraryConstants.RenameInRepositoryFailedMessage, parms.OldFullPath, parms.NewName);
                ExceptionHandler.Handle(null, FileSystemUILibraryConstants.RenameInRepositoryFailedTitle, msg, error);
            }
        }

        /// <summary>
        /// Returns false when the resource is null, not shared, has no share, or the share has an
        /// empty component item id. Otherwise PendingChangesUtil decides.
        /// </summary>
        private static bool SharingComponentHasUnresolvedChanges(ResourcePropertiesDTO resourceDto)
        {
            if (resourceDto != null && resourceDto.Shared && resourceDto.Share != null)
            {
                String itemId = resourceDto.Share.ComponentItemId;
                if (string.IsNullOrEmpty(itemId))
                {
                    return false;
                }
                return PendingChangesUtil.ComponentHasUnresolvedChanges(itemId);
            }
            return false;
        }

        /// <summary>
        /// Reads a "-children" array of objects and collects each non-empty "-message". Children
        /// without a message are skipped, so a non-empty array can still produce an empty detail
        /// list. It returns null for null data or a missing or empty array. Any exception, such as
        /// a child that is not a JSONObject failing the foreach cast, is traced and also gives
        /// null.
        /// </summary>
        private static RenameExceptionDetails ParseExceptionForDetails(JSONObject errorData)
        {
            try
            {
                if (errorData != null)
                {
                    JSONArray children = errorData.Get("-children") as JSONArray;
                    if (children != null && children.Count > 0)
                    {
                        List<string> details = new List<string>(children.Count);
                        foreach (JSONObject child in children)
                        {
                            if (child != null)
                            {
                                string message = child.Get("-message") as string;
                                if (!string.IsNullOrEmpty(message))
                                {
                                    details.Add(message);
                                }
                            }
                        }

                        return new RenameExceptionDetails(details);
                    }
                }
            }
            catch (Exception e)
            {
                RTCTrace.Msg(System.Diagnostics.TraceLevel.Info, "Failed to parse rename in repository exception. Won't be able to show any detailed information: " + e);
            }
            return null;
        }

        /// <summary>
        /// Carries the request from RenameFileOrFolder to RunOperation and RunCompleted. NewName is
        /// a bare name, while OldFullPath is a full path.
        /// </summary>
        public class RenameFileParms
        {
            public String Sandbox { get; set; }
            public String NewName { get; set; }
            public String OldFullPath { get; set; }
        }

        /// <summary>
        /// Thrown only by RunOperation to signal the unresolved-changes case to RunCompleted.
        /// </summary>
        private class UnresolvedChangesInFolderToRenameException : Exception
        {
        }

        private class RenameExceptionDetails
        {
            public List<string> Details { get; private set; }

            public RenameExceptionDetails(List<string> details)
            {
                Details = details;
            }
        }
    }
}
