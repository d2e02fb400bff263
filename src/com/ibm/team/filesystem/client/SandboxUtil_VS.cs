/*
 * Unsets the current copy file area in SyncCache and then closes the Visual Studio solution,
 * reporting both steps on one progress monitor.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.scm.common;

namespace com.ibm.team.filesystem.client
{
    public class SandboxUtil_VS
    {
        /**
		 * Closes all sandboxes, i.e. file areas, known to FilesystemClient,
		 * and closes the solution afterwards.
		 */
        public static void CloseFileAreasAndSolution(IProgressMonitor monitor, String dialogTitle)
        {
            // Two units of work: one goes to the sub-monitor that unsets the file area, and the
            // other covers closing the solution; Done runs in finally even if a step throws.
            monitor = ProgressMonitorUtil.BeginWork(monitor, dialogTitle, 2);
            try
            {
                SyncCache.Instance.UnsetCurrentCopyFileArea(new SubProgressMonitor(monitor, 1));
                monitor.Subtask = FilesystemClient_VSResources.Task_close_solution;
                ScmUtil.CloseSolution();
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
