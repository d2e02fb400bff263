/*
 * Carries the identifiers of one change set (repository URL, workspace item ID, change set item
 * ID) and its work items, with every property set only by a constructor. The two-argument
 * constructor leaves WorkspaceItemID null and starts with an empty work item list.
 */
using System.Collections.Generic;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.scm.workitem.operations
{
    public class ChangeSetData
    {
        public string RepositoryURL { get; private set; }

        public string WorkspaceItemID { get; private set; }

        public string ChangeSetItemID { get; private set; }

        public List<WorkItemDataInChangeset> WorkItems { get; private set; }

        public ChangeSetData(string repositoryURL, string workspaceItemID, string changeSetItemID, List<WorkItemDataInChangeset> workItems)
        {
            RepositoryURL = repositoryURL;
            ChangeSetItemID = changeSetItemID;
            WorkspaceItemID = workspaceItemID;
            WorkItems = workItems;
        }

        public ChangeSetData(string repositoryURL, string changeSetItemID)
        {
            RepositoryURL = repositoryURL;
            ChangeSetItemID = changeSetItemID;
            WorkItems = new List<WorkItemDataInChangeset>();
        }

        /// <summary>
        /// True only for a non-null, non-empty list; the four-argument constructor may store a null
        /// list, which reads as false here.
        /// </summary>
        public bool HasWorkItems
        {
            get
            {
                return WorkItems != null && WorkItems.Count > 0;
            }
        }
    }
}
