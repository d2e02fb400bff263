/*
 * Adds a settable RepositoryUrl to the hierarchy node DTO; the constructor adds no other setup.
 */
using com.ibm.team.filesystem.workitems.hierarchy;

namespace com.ibm.team.scm.workitem.wizards
{
    public class WorkItemHierarchyNodeData : WorkItemHierarchyNodeDTO
    {
        public string RepositoryUrl { get; set; }
        public WorkItemHierarchyNodeData()
        {
        }
    }
}
