using System.Collections.Generic;
using System.IO;
using System.Windows;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;

namespace com.ibm.team.scm.workitem.util
{
    /// <summary>
    /// Deletes top-level folders of a sandbox from disk; the deletions then show as pending
    /// changes to check in and deliver.
    /// </summary>
    public static class DeleteTopLevelFolderUtility
    {
        /// <summary>
        /// The folders are paths relative to the sandbox root; the parent is the window any prompt
        /// would sit over.
        /// </summary>
        public class DeleteParameters
        {
            public DependencyObject _parent;
            public List<string> _topLevelFolders;
            public string _sandbox;
        }

        /// <summary>
        /// Runs the delete under a blocking progress dialog over the parent; a failure is thrown
        /// back to the caller.
        /// </summary>
        public static void DeleteTopLevelFolderFromSandboxWithProgress(DependencyObject parent, string sandbox, List<string> topLevelFolders)
        {
            DeleteParameters param = new DeleteParameters { _parent = parent, _sandbox = sandbox, _topLevelFolders = topLevelFolders };
            OperationRunner<DeleteParameters, object> runner = new OperationRunner<DeleteParameters, object>(new ProgressMonitorDialog(parent, string.Empty));
            runner.IsBlocking = true;
            runner.ThrowExceptions = true;
            runner.Run(delegate(DeleteParameters p, IProgressMonitor monitor)
            {
                DeleteTopLevelFolderFromSandbox(p, monitor);
                return null;
            }, param, null);
        }

        /// <summary>
        /// Deletes each folder with all it holds; a folder that is no longer there is skipped.
        /// Stops between folders when cancelled.
        /// </summary>
        public static void DeleteTopLevelFolderFromSandbox(DeleteParameters param, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, string.Empty, param._topLevelFolders.Count);
            try
            {
                foreach (string folder in param._topLevelFolders)
                {
                    ProgressMonitorUtil.CheckCancel(monitor);
                    string path = Path.Combine(param._sandbox, folder.TrimStart('/', '\\'));
                    if (Directory.Exists(path))
                    {
                        Directory.Delete(path, true);
                    }
                    monitor.Worked(1);
                }
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
