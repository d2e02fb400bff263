/*
 * Downloads one repository content item to a file the user picks. StartDownload gets a file name,
 * prompting for one when the item has none, then asks for a folder. It asks before replacing an
 * existing file, and it stops quietly if any of these steps is cancelled. The transfer then runs
 * as a cancelable, non-blocking operation that streams the content through a ContentDownloader
 * into a new FileStream. A completion callback reports both operation failures and write failures
 * that ContentDownloader captured.
 */
using System.Windows;

using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.teamartifact;
using com.ibm.team.foundation.core.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.util
{
    internal sealed class RepositoryContentDownloader
    {
        private readonly DownloadItem _downloadItem;
        private readonly DependencyObject _parent;

        public RepositoryContentDownloader(DependencyObject parent, DownloadItem item)
        {
            _downloadItem = item;
            _parent = parent;
        }

        public void StartDownload()
        {
            string fileName = _downloadItem.Name;
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = SaveFileToDiskUtils.GetFileName(_parent);
            }
            string filePath = SaveFileToDiskUtils.GetSaveFilePath(fileName);
            // An empty path means a dialog was cancelled or the name reduced to nothing usable.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            var operationRunner = new OperationRunner<object, object>(new ProgressMonitorDialog(_parent, BuildUIResources.DownloadFileTitle));
            // Allow the long running operation to be canceled from the progress monitor
            operationRunner.CanCancel = true;
            // Monitor is without blocking UI flags
            operationRunner.IsBlocking = false;

            var doesFileExist = false;
            // DoesFileExist only treats a missing file as false; other open errors land here, are
            // reported, and abort the download.
            try
            {
                doesFileExist = SaveFileToDiskUtils.DoesFileExist(filePath);
            }
            catch (System.Exception e)
            {
                RTCTrace.Exception(e);
                ExceptionHandler.Handle(BuildUIResources.DownloadFileTitle, BuildUIResources.OpenFileForSaveError, e);
                return;
            }
            if(doesFileExist == true && (SaveFileToDiskUtils.CanOverwriteFile(filePath) == false))
            {
                return;
            }

            // Declared outside the lambdas so the completion callback can read cdl.StreamException
            // after the work finishes.
            System.IO.Stream streamToSave = null;
            ContentDownloader cdl = null;
            operationRunner.Run((object obj, IProgressMonitor monitor) =>
                    {
                        try
                        {
                            // 100 units in all; 80 of them go to the sub-monitor that
                            // ContentDownloader advances by percentage.
                            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.DownloadContentProgress, 100);
                            ITeamRepository repo = TeamRepositoryClient.DefaultInstance.GetTeamRepository(_downloadItem.RepositoryURL);
                            var getContentMonitor = new SubProgressMonitor(monitor, 80);
                            // FileMode.Create truncates a file the user agreed to overwrite.
                            streamToSave = new System.IO.FileStream(filePath, System.IO.FileMode.Create);
                            cdl = new ContentDownloader(_downloadItem.ContentLength, streamToSave, getContentMonitor);

                            BuildClient.DefaultInstance.GetContent(repo, _downloadItem.ContentId, getContentMonitor,
                                            cdl);
                        }
                        finally
                        {
                            // Runs whether GetContent succeeds or throws, so the file handle is
                            // released and the monitor finished in both cases.
                            if (streamToSave != null)
                            {
                                streamToSave.Close();
                            }
                            monitor.Done();
                        }
                        return null;
                    }, null, (obj1, obj2, isCancelled, exp1) =>
                    {
                        // exp1 carries failures thrown by the operation; write errors are caught
                        // inside ContentDownloader and only surface through the check below.
                        if (exp1 != null)
                        {
                            ExceptionHandler.HandleException(BuildUIResources.DownloadFileTitle,
                                            BuildUIResources.DownloadFileError, exp1);
                        }
                        if (cdl != null && cdl.StreamException != null)
                        {
                            ExceptionHandler.HandleException(BuildUIResources.DownloadFileTitle,
                                            BuildUIResources.SaveFileError,
                                            cdl.StreamException);
                        }
                        
                    });
        }
    }
}
