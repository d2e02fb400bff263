using System;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.workitem.ui.events
{
    /// <summary>
    /// Tells the recent work item history that a work item was used (added to it) or changed
    /// (its entry updated). The sender is the work item's history wrapper.
    /// </summary>
    public class WorkItemEventMediator
    {
        private static readonly WorkItemEventMediator instance = new WorkItemEventMediator();

        public static WorkItemEventMediator DefaultInstance
        {
            get { return instance; }
        }

        public event EventHandler<EventArgs> OnAddtoWorkItemHistoryEvent;

        public event EventHandler<EventArgs> OnUpdateWorkItemHistoryEvent;

        /// <summary>
        /// Work items were saved; the sender is the array of their history wrappers.
        /// </summary>
        public event EventHandler OnWorkItemModified;

        public void RaiseOnWorkItemModified(WorkItemHistoryWrapper[] workItems)
        {
            EventHandler handler = OnWorkItemModified;
            if (handler != null)
            {
                handler(workItems, EventArgs.Empty);
            }
        }

        public void RaiseOnAddtoWorkItemHistoryEvent(object sender, EventArgs args)
        {
            EventHandler<EventArgs> handler = OnAddtoWorkItemHistoryEvent;
            if (handler != null)
            {
                handler(sender, args);
            }
        }

        public void RaiseOnUpdateWorkItemHistoryEvent(object sender, EventArgs args)
        {
            EventHandler<EventArgs> handler = OnUpdateWorkItemHistoryEvent;
            if (handler != null)
            {
                handler(sender, args);
            }
        }
    }
}
