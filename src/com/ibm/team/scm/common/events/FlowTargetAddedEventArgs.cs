/*
 * Reports an added flow target, identifying the workspace only by its item id.
 */
using System;

namespace com.ibm.team.scm.common.events
{
    public class FlowTargetAddedEventArgs : EventArgs
    {
        public readonly string workspaceItemId;

        public FlowTargetAddedEventArgs(string workspaceItemId)
        {
            this.workspaceItemId = workspaceItemId;
        }
    }
}
