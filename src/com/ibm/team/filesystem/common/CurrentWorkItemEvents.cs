using System;
using com.ibm.team.workitem.ui.wrappers;

namespace com.ibm.team.filesystem.common.@internal.events
{
    /// <summary>
    /// The state current work can be put in.
    /// </summary>
    public enum CurrentWorkItemState
    {
        ACIVATED,
        PAUSED,
    }

    /// <summary>
    /// The current work item changed from OldCurrentWorkItem to NewCurrentWorkItem (either may be
    /// null: none before, or none now).
    /// </summary>
    public class CurrentWorkItemEventArgs : EventArgs
    {
        public CurrentWorkItemEventArgs(WorkItemHistoryWrapper oldCurrentWorkItem, WorkItemHistoryWrapper newCurrentWorkItem)
        {
            OldCurrentWorkItem = oldCurrentWorkItem;
            NewCurrentWorkItem = newCurrentWorkItem;
        }

        public WorkItemHistoryWrapper OldCurrentWorkItem { get; private set; }

        public WorkItemHistoryWrapper NewCurrentWorkItem { get; private set; }
    }

    /// <summary>
    /// Work on the current work item was paused or activated.
    /// </summary>
    public class CurrentWorkItemStatusChangedEventArgs : EventArgs
    {
        public CurrentWorkItemStatusChangedEventArgs(WorkItemHistoryWrapper currentWorkItem, CurrentWorkItemState state)
        {
            CurrentWorkItem = currentWorkItem;
            CurrentWorkItemState = state;
        }

        public WorkItemHistoryWrapper CurrentWorkItem { get; private set; }

        public CurrentWorkItemState CurrentWorkItemState { get; private set; }
    }
}
