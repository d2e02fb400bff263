using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.client.internalimpl;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.query.rest.dto;
using com.ibm.team.workitem.rest.dto;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui.utils
{
    /// <summary>
    /// Reads a work item from its repository into the wrappers the menus and the work item
    /// history hold. A work item that is not found gives null.
    /// </summary>
    public static class WorkItemWrapperUtil
    {
        private static readonly string[] Attributes = { "summary" };

        /// <summary>
        /// The work item with this number.
        /// </summary>
        public static WorkItemWrapper GetWorkItemWrapperById(ITeamRepository repository, string workItemId, IProgressMonitor monitor)
        {
            WorkItemDTO workItem = WorkItemClient.DefaultInstance.GetWorkItemAttributes(null, workItemId, repository, Attributes, monitor);
            return workItem == null ? null : new WorkItemWrapper(repository.ConnectionInfo.RepositoryURI, workItem.ItemId, Summary(workItem), workItem.Id);
        }

        /// <summary>
        /// The work item with this item id, as the history keeps it.
        /// </summary>
        public static WorkItemHistoryWrapper GetWorkItemHistoryWrapper(ITeamRepository repository, string workItemItemId, IProgressMonitor monitor)
        {
            WorkItemDTO workItem = WorkItemClient.DefaultInstance.GetWorkItemAttributes(workItemItemId, null, repository, Attributes, monitor);
            return workItem == null ? null : new WorkItemHistoryWrapper(workItem.ItemId, Summary(workItem), workItem.Id, repository);
        }

        private static string Summary(WorkItemDTO workItem)
        {
            if (workItem.Attributes != null)
            {
                foreach (AttributeEntry entry in workItem.Attributes)
                {
                    UIItemDTO value = entry.Value as UIItemDTO;
                    if (entry.Key == "summary" && value != null)
                    {
                        return value.Label;
                    }
                }
            }
            return null;
        }
    }
}
