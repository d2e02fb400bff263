using System;
using com.ibm.team.workitem.ui.events;
using com.ibm.team.workitem.ui.explorer.attributes;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui.dialogs.workitemselection
{
    /// <summary>
    /// The work items picked or created recently: they go to the work item history through the
    /// mediator's add-to-history event.
    /// </summary>
    public static class WorkItemSelector
    {
        /// <summary>
        /// A work item without a project area (or its repository) has no history to go to and is
        /// skipped.
        /// </summary>
        public static void AddToHistory(WorkItemSummary workItem)
        {
            if (workItem == null || workItem.ProjectArea == null || workItem.ProjectArea.Parent == null)
            {
                return;
            }
            var repository = workItem.ProjectArea.Parent;
            WorkItemHistoryWrapper wrapper = new WorkItemHistoryWrapper(repository.ConnectionInfo.RepositoryURI, workItem.ItemId, workItem.Summary, workItem.Id, repository)
            {
                ProjectArea = workItem.ProjectArea,
                ProjectAreaItemId = workItem.ProjectArea.DTO != null ? workItem.ProjectArea.DTO.ItemId : null,
                OwnerItemId = workItem.OwnerItemId,
                Type = workItem.Type,
                State = workItem.State,
                Resolution = workItem.Resolution,
            };
            WorkItemEventMediator.DefaultInstance.RaiseOnAddtoWorkItemHistoryEvent(wrapper, EventArgs.Empty);
        }
    }
}
