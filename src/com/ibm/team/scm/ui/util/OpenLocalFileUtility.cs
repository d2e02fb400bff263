/*
 * Opens the local copy of a file, given either a repository file item or a file name, as a
 * background operation behind a progress dialog. OpenLocalFile requires a current copy file area.
 * It maps a file item into that area with FindShareableInSandbox, or else uses the stored name. It
 * then resolves the result to an OS path and passes it, with the special flag, to the current
 * file-open utility. RunCompleted turns a missing local file or a missing default editor into info
 * dialogs and sends other errors to the generic handler.
 */
using com.ibm.team.filesystem.common.wrappers;
using System;
using System.IO;
using System.Windows;

using com.ibm.team.scm.common.exceptions;

using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.wrappers;

using com.ibm.team.filesystem.client;

namespace com.ibm.team.scm.ui.util
{
    /// <summary>
    /// Each constructor sets just one of fileItemWrapper and fileName, and the instance is then
    /// used through StartOpenLocalFileOperation.
    /// </summary>
    public class OpenLocalFileUtility
    {

        private DependencyObject parent;
        private FileItemWrapper fileItemWrapper;
        private String fileName;
        /// <summary>
        /// Set only by the file-name constructor and passed through to OpenFile.
        /// </summary>
        private bool special;

        public OpenLocalFileUtility(DependencyObject parent, FileItemWrapper fileItemWrapper)
        {
            this.parent = parent;
            this.fileItemWrapper = fileItemWrapper;
        }
        
        /// <summary>
        /// Here fileItemWrapper stays null, which makes OpenLocalFile use fileName instead of a
        /// sandbox lookup.
        /// </summary>
        public OpenLocalFileUtility(DependencyObject parent, String fileName, bool special = false)
        {
            this.parent = parent;
            this.fileName = fileName;
            this.special = special;
        }

        public void StartOpenLocalFileOperation()
        {
            var progressViewer = new ProgressMonitorDialog(parent, ScmUILibraryCommonMessages.OpeningLocalFile);

            try
            {
                var runner = new OperationRunner<FileItemWrapper, Object>(progressViewer);
                // fileItemWrapper is passed as the operation's input, and RunCompleted handles the
                // result. The catch covers only exceptions thrown while creating or starting the
                // runner.
                runner.Run(OpenLocalFile, fileItemWrapper, RunCompleted);
            }
            catch (Exception e)
            {
                // Can be caused by not being able to find sandbox or remote file etc.
                ExceptionHandler.Handle(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.GenericErrorOpeningFile, e);
            }
        }

        // Uses the in parm when run in the background
        private Object OpenLocalFile(FileItemWrapper fileItem, IProgressMonitor monitor)
        {
            // Use begin work to get proper indentation (if called within another operation)
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibraryCommonMessages.OpeningLocalFile, 50);

            try
            {
                // With no current copy file area, no lookup is attempted, and the user gets the
                // not-found info message.
                string copyFileArea = SyncCache.Instance.GetCopyFileArea();
                if (copyFileArea == null)
                {
                    // Local area does not exist as part of loaded repository
                    throw new LocalFileNotFoundException();
                }

                var filesystemClient = FilesystemClient.DefaultInstance;

                string localPath = null;
                if (fileItem != null)
                {
                    // Map file to the local file system
                    localPath = GetLocalFilePath(fileItem, copyFileArea, monitor);
                } else
                {
                    localPath = fileName;
                }
                // A null from the sandbox lookup means the area holds no copy of the item. A null
                // fileName ends up here too.
                if (localPath == null)
                {
                    // Local area does not contain a copy of the file
                    throw new LocalFileNotFoundException();
                }

                // The total work is 50: 25 for the sandbox lookup, when there is a file item, and
                // 25 here. With a file name, the lookup's 25 units are never used.
                string osPath = filesystemClient.GetOSPath(copyFileArea, localPath, new SubProgressMonitor(monitor, 25));
                // Checked after path resolution and before opening, so a cancel at this point
                // keeps the file from being opened.
                ProgressMonitorUtil.CheckCancel(monitor);

                if (File.Exists(osPath))
                {
                    // Open the local file
                    ScmClientUIEnvironment.CurrentFileOpenUtility.OpenFile(osPath, special);
                }
                else
                {
                    // A path that resolves but does not exist on disk is reported the same way as
                    // an unmapped item.
                    throw new LocalFileNotFoundException();
                }
            }

            finally
            {
                monitor.Done();
            }

            return null;
        }

        // Cleans up after running OpenLocalFile in the background
        private void RunCompleted(FileItemWrapper fileItem, Object result, bool cancelled, Exception error)
        {
            if (cancelled)
            {
                return;
            }

            // The specific exceptions are tested before the generic handler, so they appear as
            // info dialogs rather than error reports.
            if (error is LocalFileNotFoundException)
            {
                MessageDialog.Info(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.LocalFileNotFound);
                return;
            }
            if (error is DefaultEditorNotFoundException)
            {
                MessageDialog.Info(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.DefaultEditorNotFound);
                return;
            }
            if (error != null)
            {
                ExceptionHandler.Handle(ScmUILibraryCommonMessages.OpenFile, ScmUILibraryCommonMessages.GenericErrorOpeningFile, error);
            }
        }
        
        /// <summary>
        /// Asks the filesystem client to find the item's share inside the copy file area, using its
        /// repository, context, component and item ids with the "file" type. The caller treats a
        /// null result as not present locally.
        /// </summary>
        private string GetLocalFilePath(FileItemWrapper fileItem, String copyFileArea, IProgressMonitor monitor)
        {
            var filesystemClient = FilesystemClient.DefaultInstance;

            // Translate the remote path to a local path
            string localPath = filesystemClient.FindShareableInSandbox(copyFileArea, fileItem.RepositoryURL, fileItem.ContextTypeId, fileItem.ContextId, fileItem.ComponentId, fileItem.FileItemId, "file", new SubProgressMonitor(monitor, 25));
            return localPath;
        }
    }
}
