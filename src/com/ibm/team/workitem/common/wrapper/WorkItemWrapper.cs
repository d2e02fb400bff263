using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.workitem.common.wrapper
{
    /// <summary>
    /// A work item named by its repository and by its item id, its number, or both; the summary
    /// is known only when the creator had it. Menus are contributed for it by type.
    /// </summary>
    public class WorkItemWrapper : Wrapper
    {
        private readonly string repositoryURL;

        public WorkItemWrapper(string repositoryURL, string workItemItemID, string summary, int workItemID)
        {
            this.repositoryURL = repositoryURL;
            WorkItemItemID = workItemItemID;
            Summary = summary;
            WorkItemID = workItemID;
        }

        public WorkItemWrapper(string repositoryURL, string workItemItemID, int workItemID)
            : this(repositoryURL, workItemItemID, null, workItemID)
        {
        }

        public override string RepositoryURL
        {
            get { return repositoryURL; }
        }

        public string WorkItemItemID { get; private set; }

        /// <summary>
        /// The work item's number; 0 when it is not known.
        /// </summary>
        public int WorkItemID { get; private set; }

        public string Summary { get; private set; }
    }
}
