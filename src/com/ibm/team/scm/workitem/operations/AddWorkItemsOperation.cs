/*
 * Links every given work item to every given change set, making one
 * FilesystemWorkItemClient.DefaultInstance.AddWorkItem call per pair with the change set's
 * repository URL, workspace ID and change set ID plus the work item's item ID. The two lists are
 * fixed at construction and only read by Run, which reports one unit of progress and checks for
 * cancellation after each call.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.workitem.ui.explorer.attributes;

namespace com.ibm.team.scm.workitem.operations
{
    public class AddWorkItemsOperation : AbstractOperation
    {
        private readonly List<ChangeSetData> changeSetDataList;

        private readonly List<WorkItemSummary> workItemSummaryList;

        public AddWorkItemsOperation(List<ChangeSetData> changeSetDataList, List<WorkItemSummary> workItemSummaryList)
        {
            this.changeSetDataList = changeSetDataList;
            this.workItemSummaryList = workItemSummaryList;
        }

        public override bool Run(IProgressMonitor monitor)
        {
            // The monitor is sized at 100 units while each pair reports one, so 2 change sets and
            // 3 work items report 6 units before Done in the finally block completes it.
            monitor = ProgressMonitorUtil.BeginWork(monitor, FilesystemClientResourceUtil.AssociateWorkItems_process, 100);
            try
            {
                foreach (ChangeSetData changeSetData in changeSetDataList)
                {
                    foreach (WorkItemSummary workItemSummary in workItemSummaryList)
                    {
                        FilesystemWorkItemClient.DefaultInstance.AddWorkItem(changeSetData.RepositoryURL,
                                                                         changeSetData.WorkspaceItemID,
                                                                         changeSetData.ChangeSetItemID, workItemSummary.ItemId, monitor);
                        monitor.Worked(1);
                        // Cancellation is checked only between calls, so associations made before
                        // a cancel stay in place.
                        ProgressMonitorUtil.CheckCancel(monitor);
                    }
                }
                // Reached once all pairs are processed; an empty list on either side makes no
                // calls and still returns true.
                return true;
            }
            finally
            {
                monitor.Done();
            }
        }
    }
}
