/*
 * Collects the application's log files and saves them into a zip archive the user chooses.
 * SaveLogs first runs FindLogFiles under a progress viewer, which fills the static pathsToZip list
 * from Logger.DefaultInstance. It then shows a save dialog and, if the user confirms, runs
 * ZipLogFiles with the chosen name; postZipLogs empties the list afterwards. Because pathsToZip is
 * static and shared by every call, the search must finish before the zip step reads it, and both
 * runners have IsBlocking set.
 */
using System;
using System.IO;
using System.Collections.Generic;
using com.ibm.team.RTC.NET.diagnostic;
using System.IO.Packaging;
using System.Collections;
using com.ibm.team.foundation.core.tracing;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using com.ibm.team.foundation.ui.resources;
using System.Diagnostics;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;

namespace com.ibm.team.foundation.ui.util
{
    public class SaveLogFiles
    {
        static List<string> pathsToZip = new List<string>();

        /// <summary>
        /// sender is used as the owner of the progress viewers. bUseStatusViewer chooses between a
        /// ProgressMonitorDialog and the client's status viewer. e is only handed on to
        /// FindLogFiles, which does not read it.
        /// </summary>
        public static void SaveLogs(object sender, RoutedEventArgs e, bool bUseStatusViewer)
        {
            // Clear out any previous paths in case this is called multiple
            // times
            pathsToZip.Clear();

            // Get the client UI provider for the status viewer.
            IClientUIProvider client = ClientUIEnvironment.CurrentClientUIProvider;

            IProgressViewer viewer;

            if (!bUseStatusViewer)
                viewer = new ProgressMonitorDialog(sender as DependencyObject, UiUtilsResources.LookingForLogs);
            else
                viewer = client.GetStatusViewer(sender as DependencyObject, UiUtilsResources.LookingForLogs);

            OperationRunner<object[], bool> op = new OperationRunner<object[], bool>(viewer);
            op.IsBlocking = true;

            // The search result lives only in pathsToZip. onAfterFindFiles just traces an error,
            // so the save dialog still opens and zips whatever paths were found.
            op.Run(new OperationRunner<object[], bool>.RunWithProgress(FindLogFiles), new object[] { sender, e }, new OperationRunner<object[], bool>.RunCompleted(onAfterFindFiles));

            // Save Dialog
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Zip Files (.zip)|*.zip";
            dlg.DefaultExt = ".zip";
            // Suggested name; with DefaultExt set, the dialog offers RTCNetLogs.zip and asks
            // before overwriting an existing file.
            dlg.FileName = "RTCNetLogs";
            dlg.OverwritePrompt = true;

            // Display SaveFileDialog by calling ShowDialog method 
            Nullable<bool> result = dlg.ShowDialog();
           
            // Zip the logs into the selected file
            if (result == true)
            {
                IProgressViewer viewer1;
                if (!bUseStatusViewer)
                    viewer1 = new ProgressMonitorDialog(sender as DependencyObject, string.Format(UiUtilsResources.SavingLogs, "..."));
                else
                    viewer1 = client.GetStatusViewer(sender as DependencyObject, string.Format(UiUtilsResources.SavingLogs, "..."));
                
                OperationRunner<string, bool> op1 = new OperationRunner<string, bool>(viewer1);
                op1.IsBlocking = true;
                op1.Run(new OperationRunner<string, bool>.RunWithProgress(ZipLogFiles), dlg.FileName,
                    new OperationRunner<string, bool>.RunCompleted(postZipLogs));
            }
        }

        private static bool FindLogFiles(object[] senderInfo, IProgressMonitor monitor)
        {
            // Replaces the shared list instead of adding to it.
            pathsToZip = Logger.DefaultInstance.FindLogFiles(UiUtilsResources.LookingForLogs, monitor);
            return true;
        }

        private static void onAfterFindFiles(object[] senderInfo, bool result, bool canceled, Exception error)
        {
            if (error != null)
            {
                RTCTrace.Msg(TraceLevel.Error, "Error finding contributors to save logs: " + error.Message);
            }
        }

        private static void postZipLogs(String fileName, bool result, bool canceled, Exception error)
        {
            // Empties the shared list once the zip run has completed.
            pathsToZip.Clear();
        }

        /// <summary>
        /// Reports 100 units of work in total, split evenly over the found paths; the archive is
        /// created, or overwritten, before any path is read.
        /// </summary>
        private static bool ZipLogFiles(string fileName, IProgressMonitor monitor)
        {

            monitor = ProgressMonitorUtil.BeginWork(monitor, String.Format(UiUtilsResources.SavingLogs, fileName), 100);

            ZipPackage package = Package.Open(fileName, FileMode.Create) as ZipPackage;

            // Each path gets an integer share of the work. Example: 3 paths give 33 each, so the
            // monitor reaches 99; 0 paths give 100 with nothing to zip.
            int count = pathsToZip.Count > 0 ? 100 / pathsToZip.Count : 100;

            foreach (string path in pathsToZip)
            {
                if (Directory.Exists(path))
                {
                    DirectoryInfo di = new DirectoryInfo(path);
                    ArrayList contentsToZip = new ArrayList();
                    GetFilesToZip(di, ref contentsToZip);


                    // A directory reports 20% of its share after listing its files and spreads the
                    // other 80% over them. Example: a share of 33 reports 6 for the listing, and
                    // with 10 files each file reports (int)2.64 = 2.
                    monitor.Worked((int)(0.2 * count));
                    float fileCount = (float)(0.8 * count / (float)contentsToZip.Count);

                    foreach (string file in contentsToZip)
                    {
                        // Entry names keep the folder structure below the directory. Example:
                        // C:\logs\sub\a.log under C:\logs becomes sub\a.log.
                        string relativePath = file.Remove(0, di.FullName.Length);
                        relativePath = relativePath.TrimStart('\\');
                        addFileToPackage(file, relativePath, package);

                        monitor.Worked((int)fileCount);
                    }
                }
                else if (File.Exists(path))
                {
                    // A single file is stored under its bare name at the root of the archive.
                    string relativePath = Path.GetFileName(path);

                    addFileToPackage(path, relativePath, package);
                    monitor.Worked(count);
                }
            }

            monitor.Done();

            package.Close();
            return true;
        }

        /// <summary>
        /// Adds one archive entry for path under relativePath with maximum compression. The entry
        /// is created before the file is opened, so an entry is created even when the file no
        /// longer exists.
        /// </summary>
        private static void addFileToPackage(string path, string relativePath, ZipPackage package)
        {
            // The relative name becomes a part URI rooted at the package root.
            Uri uri = PackUriHelper.CreatePartUri(new Uri(relativePath,
                UriKind.Relative));
            PackagePart part = package.CreatePart(uri, "",
                CompressionOption.Maximum);
            FileStream sourceStream = null;

            // open file normally; if it can't be opened normally
            // it is in use, so copy it to a temp file and read
            // that copy instead.
            try
            {
                if (File.Exists(path))
                {
                    sourceStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                }
            }
            catch (IOException)
            {
                // If the file cannot be opened for reading, it is copied to a new temp file and
                // the copy is read instead.
                string tempFileName = Path.GetTempFileName();
                if (File.Exists(path))
                {
                    File.Copy(path, tempFileName, true);
                }
                sourceStream = new FileStream(tempFileName, FileMode.Open, FileAccess.Read);
            }

            if (null != sourceStream)
            {
                CopyStream(sourceStream, part.GetStream());
                sourceStream.Close();
                // A stream name that differs from path marks the temp copy, which is deleted once
                // its contents are written.
                if (sourceStream.Name != path)
                {
                    File.Delete(sourceStream.Name);
                }
                part.GetStream().Close();
            }
        }

        private static void CopyStream(Stream source, Stream target)
        {
            // Copies in 4096-byte chunks until Read returns 0 at the end of the stream.
            byte[] buf = new byte[4096];
            int len = 0;
            while ((len = source.Read(buf, 0, 4096)) > 0)
            {
                target.Write(buf, 0, len);
            }
        }

        /// <summary>
        /// Collects the full path of every file in the tree, depth first, with each directory's own
        /// files listed before those of its subdirectories.
        /// </summary>
        private static void GetFilesToZip(DirectoryInfo dirInfo, ref ArrayList contentsToZip)
        {
            foreach (FileInfo file in dirInfo.GetFiles())
            {
                contentsToZip.Add(file.FullName);
            }

            foreach (DirectoryInfo dir in dirInfo.GetDirectories())
            {
                GetFilesToZip(dir, ref contentsToZip);
            }
        }


    }
}
