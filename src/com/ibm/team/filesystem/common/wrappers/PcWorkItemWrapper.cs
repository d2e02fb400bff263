using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// A work item node under a change set in the pending changes view: the work item as the sync
    /// information names it, the change set it is linked to and the workspace holding that change
    /// set.
    /// </summary>
    public class PcWorkItemWrapper : Wrapper
    {
        private readonly string repositoryURL;

        public PcWorkItemWrapper(string repositoryURL, string workspaceItemID, ChangeSetWrapper changeSetWrapper, WorkItemSyncDTO workItemSyncDTO)
        {
            this.repositoryURL = repositoryURL;
            WorkspaceItemID = workspaceItemID;
            ChangeSetWrapper = changeSetWrapper;
            WorkItemSyncDTO = workItemSyncDTO;
        }

        public override string RepositoryURL
        {
            get { return repositoryURL; }
        }

        public string WorkspaceItemID { get; private set; }

        public ChangeSetWrapper ChangeSetWrapper { get; private set; }

        public WorkItemSyncDTO WorkItemSyncDTO { get; private set; }
    }
}
