using System;
using System.Collections.Generic;
using System.Windows;

namespace com.ibm.team.filesystem.ui.events
{
    /// <summary>
    /// Work item links dropped from outside onto a change set of the pending changes view: the
    /// view raises the drop, the work item layer associates the work items.
    /// </summary>
    public class ChangeSetWorkItemEventMediator
    {
        private static readonly ChangeSetWorkItemEventMediator instance = new ChangeSetWorkItemEventMediator();

        public static ChangeSetWorkItemEventMediator DefaultInstance
        {
            get { return instance; }
        }

        public event EventHandler<PCExternalDropToChangesetArgs> PCExternalDropToChangesetEvent;

        public void RaisePCExternalDropToChangesetEvent(object sender, PCExternalDropToChangesetArgs args)
        {
            EventHandler<PCExternalDropToChangesetArgs> handler = PCExternalDropToChangesetEvent;
            if (handler != null)
            {
                handler(sender, args);
            }
        }
    }

    /// <summary>
    /// The dropped data and the change set it was dropped on, with the work items already linked
    /// to that change set.
    /// </summary>
    public class PCExternalDropToChangesetArgs : EventArgs
    {
        public IDataObject dataObj;
        public string repoURL;
        public string workspaceId;
        public string changeSetId;
        public List<string> associatedWorkItemIds;
    }
}
