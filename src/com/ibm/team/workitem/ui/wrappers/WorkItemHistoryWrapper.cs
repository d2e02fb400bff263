using com.ibm.team.process.common;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.wrapper;

namespace com.ibm.team.workitem.ui.wrappers
{
    /// <summary>
    /// A work item as the recent work item history keeps it: the repository it lives in, its item
    /// id, number and summary, and the attributes copied from its summary when it is updated.
    /// </summary>
    public class WorkItemHistoryWrapper : WorkItemWrapper
    {
        public WorkItemHistoryWrapper(string repositoryURL, string itemId, string summary, int id, ITeamRepository repository)
            : base(repositoryURL, itemId, summary, id)
        {
            Repository = repository;
        }

        /// <summary>
        /// The repository URL is taken from the repository's connection.
        /// </summary>
        public WorkItemHistoryWrapper(string itemId, string summary, int id, ITeamRepository repository)
            : this(repository != null && repository.ConnectionInfo != null ? repository.ConnectionInfo.RepositoryURI : null, itemId, summary, id, repository)
        {
        }

        public string ItemId
        {
            get { return WorkItemItemID; }
        }

        public int Id
        {
            get { return WorkItemID; }
        }

        public ITeamRepository Repository { get; private set; }

        public string ProjectAreaItemId { get; set; }

        public ProjectAreaWorkingCopy ProjectArea { get; set; }

        public string OwnerItemId { get; set; }

        public string Type { get; set; }

        public string State { get; set; }

        public string Resolution { get; set; }
    }
}
