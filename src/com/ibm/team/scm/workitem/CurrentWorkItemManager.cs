using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.scm.workitem
{
    /// <summary>
    /// The work item the user currently works on, if any: new change sets are linked to it, and
    /// combine and duplicate offer it as the work item of their result.
    /// </summary>
    public class CurrentWorkItemManager
    {
        private static readonly CurrentWorkItemManager instance = new CurrentWorkItemManager();

        public static CurrentWorkItemManager DefaultInstance
        {
            get { return instance; }
        }

        /// <summary>
        /// Null when there is no current work item.
        /// </summary>
        public WorkItemHistoryWrapper CurrentWorkItem { get; set; }
    }
}
