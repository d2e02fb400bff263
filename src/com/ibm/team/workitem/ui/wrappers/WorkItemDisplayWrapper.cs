using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.workitem.ui.wrappers
{
    /// <summary>
    /// A work item wrapper made for showing the work item (menus, opening it), with the summary
    /// and number its creator already had.
    /// </summary>
    public class WorkItemDisplayWrapper : WorkItemWrapper
    {
        public WorkItemDisplayWrapper(string repositoryURL, string workItemItemID, string summary, int workItemID)
            : base(repositoryURL, workItemItemID, summary, workItemID)
        {
        }
    }
}
