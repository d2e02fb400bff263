/*
 * Removes sandbox files and folders from disk and then brings the views up to date. The first
 * DeleteFromSandbox runs the second in the background behind a progress dialog and reports only
 * failures, naming the items. The second deletes the items one by one, then refreshes the deleted
 * paths through FilesystemClient and raises a folder refresh for their parent directories through
 * the Sandbox Explorer mediator.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui.sandboxexplorer.events;
using com.ibm.team.filesystem.ui.sandboxexplorer.resources;
using com.ibm.team.foundation.core.io;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Deletes files and folders of a sandbox from the local disk (the repository is not touched),
    /// has the daemon refresh them and the Sandbox Explorer read their folders again.
    /// </summary>
    public static class DeleteFromSandboxUtility
    {
        public static void DeleteFromSandbox(DependencyObject parent, string sandbox, List<FileSystemInfo> items)
        {
            // A null or empty list opens no dialog and does nothing.
            if (items == null || items.Count == 0)
            {
                return;
            }
            OperationRunner<List<FileSystemInfo>, object> runner = new OperationRunner<List<FileSystemInfo>, object>(
                new ProgressMonitorDialog(parent, SandboxExplorerResources.DELETE_FROM_SANDBOX_FAILED_TITLE));
            runner.Run(delegate(List<FileSystemInfo> toDelete, IProgressMonitor monitor)
            {
                DeleteFromSandbox(parent, sandbox, toDelete, monitor);
                return null;
            }, items, delegate(List<FileSystemInfo> toDelete, object result, bool isCancelled, Exception error)
            {
                // Cancellation and success are silent; only an error is reported, with the item
                // names joined.
                if (error != null)
                {
                    ExceptionHandler.Handle(parent, SandboxExplorerResources.DELETE_FROM_SANDBOX_FAILED_TITLE,
                        String.Format(SandboxExplorerResources.DELETE_FROM_SANDBOX_FAILED_MESSAGE, Names(toDelete)), error);
                }
            });
        }

        /// <summary>
        /// Deletes each item (a folder with its contents; read-only files too), then refreshes what
        /// was deleted and the folders that held it.
        /// </summary>
        public static void DeleteFromSandbox(object sender, string sandbox, List<FileSystemInfo> items, IProgressMonitor monitor)
        {
            // One unit per item plus one for each of the two refresh steps: three items give five
            // units.
            monitor = ProgressMonitorUtil.BeginWork(monitor, SandboxExplorerResources.DELETE_FROM_SANDBOX_FAILED_TITLE, items.Count + 2);
            try
            {
                List<string> deleted = new List<string>();
                List<string> parents = new List<string>();
                foreach (FileSystemInfo item in items)
                {
                    // Checked before each item, so items deleted before a cancel stay deleted.
                    ProgressMonitorUtil.CheckCancel(monitor);
                    if (item is DirectoryInfo)
                    {
                        // Every file in the tree loses its read-only attribute first, because a
                        // recursive Directory.Delete fails on read-only files.
                        foreach (FileInfo file in ((DirectoryInfo)item).GetFiles("*", SearchOption.AllDirectories))
                        {
                            file.Attributes = FileAttributes.Normal;
                        }
                        Directory.Delete(item.FullName, true);
                    }
                    else if (File.Exists(item.FullName))
                    {
                        File.SetAttributes(item.FullName, FileAttributes.Normal);
                        File.Delete(item.FullName);
                    }
                    deleted.Add(item.FullName);
                    string parent = ResilientPath.GetDirectoryName(item.FullName);
                    // Parents are collected once each: a/x and a/y give the single parent a.
                    if (parent != null && !ResilientPath.Contains((IList<string>)parents, parent))
                    {
                        parents.Add(parent);
                    }
                    monitor.Worked(1);
                }
                if (sandbox != null)
                {
                    // The daemon refresh happens only when a sandbox is given; the folder refresh
                    // below uses the sync cache's current sandbox instead.
                    FilesystemClient.DefaultInstance.RefreshResources(sandbox, deleted.ToArray(), new SubProgressMonitor(monitor, 1));
                }
                SandboxExplorerEventMediator.DefaultInstance.OnRefreshFolders(sender, SyncCache.Instance.CurrentSandbox, parents, new SubProgressMonitor(monitor, 1));
            }
            finally
            {
                // In finally, so the monitor is closed even when a delete fails or the work is
                // cancelled.
                monitor.Done();
            }
        }

        private static string Names(List<FileSystemInfo> items)
        {
            List<string> names = new List<string>();
            foreach (FileSystemInfo item in items)
            {
                names.Add(item.Name);
            }
            // Example: items "a.txt" and "docs" give "a.txt, docs".
            return String.Join(", ", names.ToArray());
        }
    }
}
