using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.scm.ui.util;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Moves sandbox files or folders into another folder of the sandbox: the repositories are
    /// logged in first, the user picks the destination folder, then the daemon moves the items
    /// (on disk and as pending moves).
    /// </summary>
    public static class MoveFilesUtility
    {
        private static string Title
        {
            get { return FilesystemClientResources.FilesystemClient_operation_moving_resources; }
        }

        /// <summary>
        /// Logs in to the repositories of the items, asks for the destination and moves them.
        /// Nothing happens for an empty list or when no destination is picked.
        /// </summary>
        public static void MoveFilesOrFolders(string sandbox, IList<string> oldFileOrFolderFullNames)
        {
            if (oldFileOrFolderFullNames == null || oldFileOrFolderFullNames.Count == 0)
            {
                return;
            }
            FilesystemUtil.DoLoginOperation(sandbox, oldFileOrFolderFullNames, Title, new ThreadStart(() =>
            {
                string destinationFolder = GetDestinationFolder(sandbox, oldFileOrFolderFullNames);
                if (!string.IsNullOrEmpty(destinationFolder))
                {
                    MoveFilesOrFoldersPostLogin(sandbox, oldFileOrFolderFullNames, destinationFolder);
                }
            }), true);
        }

        /// <summary>
        /// Asks for the folder to move the items into, starting at the folder of the first item;
        /// null when the user cancels.
        /// </summary>
        public static string GetDestinationFolder(string sandbox, IList<string> oldFileOrFolderFullNames)
        {
            using (System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                dialog.Description = Title;
                dialog.ShowNewFolderButton = true;
                string start = null;
                if (oldFileOrFolderFullNames != null && oldFileOrFolderFullNames.Count > 0)
                {
                    start = Path.GetDirectoryName(oldFileOrFolderFullNames[0]);
                }
                dialog.SelectedPath = start ?? sandbox;
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return null;
                }
                return dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Moves each item under destinationFolder, keeping its name, in one request run in the
        /// background; failures are reported to the user.
        /// </summary>
        public static void MoveFilesOrFoldersPostLogin(string sandbox, IList<string> oldFileOrFolderFullNames, string destinationFolder)
        {
            string[] oldNames = new string[oldFileOrFolderFullNames.Count];
            string[] newNames = new string[oldFileOrFolderFullNames.Count];
            for (int i = 0; i < oldNames.Length; i++)
            {
                string oldName = oldFileOrFolderFullNames[i].TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                oldNames[i] = oldName;
                newNames[i] = Path.Combine(destinationFolder, Path.GetFileName(oldName));
            }

            OperationRunner<object, object> runner = new OperationRunner<object, object>(new ProgressMonitorDialog(null, Title));
            runner.IsBlocking = true;
            runner.Run(
                delegate(object input, IProgressMonitor monitor)
                {
                    FilesystemClient.DefaultInstance.Move(sandbox, oldNames, newNames, monitor);
                    return null;
                },
                null,
                delegate(object input, object result, bool isCancelled, Exception error)
                {
                    if (!isCancelled && error != null)
                    {
                        ExceptionHandler.Handle(Title, CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE, error);
                    }
                });
        }
    }
}
