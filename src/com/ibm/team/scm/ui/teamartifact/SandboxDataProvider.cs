using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.ui.sandboxexplorer.teamartifact;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.scm.ui.teamartifact
{
    /// <summary>
    /// Computes the children of the Team Artifacts "Sandboxes" node: one sandbox node per entry of
    /// the sandbox history, most recently used first (the day groups of
    /// SandboxHistoryManager.GetMapOnDays, in order), each holding its SandboxWorkingCopy.
    /// </summary>
    class SandboxDataProvider
    {
        private TreeItem sandboxRoot;

        /// <summary>The node the computed sandbox nodes are parented to.</summary>
        public void SetSandboxRoot(TreeItem root)
        {
            sandboxRoot = root;
        }

        public List<TreeItem> PopulateSandboxHistoryTree(IProgressMonitor monitor)
        {
            List<TreeItem> result = new List<TreeItem>();
            monitor = ProgressMonitorUtil.BeginWork(monitor, null, 10);
            try
            {
                Dictionary<int, List<SandboxWorkingCopy>> map = SandboxHistoryManager.DefaultInstance.GetMapOnDays();
                monitor.Worked(5);
                List<int> days = new List<int>(map.Keys);
                days.Sort();
                foreach (int day in days)
                {
                    foreach (SandboxWorkingCopy sandbox in map[day])
                    {
                        result.Add(new SandboxHistoryTreeItem(sandbox.DisplayName, SandboxHistoryTreeItemType.SANDBOX, sandboxRoot, sandbox));
                    }
                }
                monitor.Worked(5);
            }
            finally
            {
                ProgressMonitorUtil.Done(monitor);
            }
            return result;
        }
    }
}
