/*
 * Keeps pending-changes data current when work items change. Each instance subscribes to the work
 * item modified event in its constructor. The handler checks whether any modified work item is
 * linked to incoming or outgoing change sets in the current pending changes view and raises at
 * most one sync cache event. It then refreshes every modified work item in the sync cache, using
 * the first item's repository.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.foundation.core.operationrunner;
using System;
using System.Collections.Generic;
using com.ibm.team.workitem.common.wrapper;
using com.ibm.team.workitem.ui.wrappers;
using com.ibm.team.workitem.ui.events;

namespace com.ibm.team.scm.workitem.handlers
{
    public class UpdateWorkItemChangeSet
    {
        public UpdateWorkItemChangeSet()
        {
            WorkItemEventMediator.DefaultInstance.OnWorkItemModified += new EventHandler(DefaultInstance_OnWorkItemModified);
        }

        /// <summary>
        /// sender carries the modified work items; nothing happens without it or without an open
        /// pending changes view.
        /// </summary>
        public void DefaultInstance_OnWorkItemModified(object sender, EventArgs e)
        {
            if (sender == null || PendingChangesView == null)
            {
                return;
            }

            WorkItemHistoryWrapper[] wis = sender as WorkItemHistoryWrapper[];
            List<String> wiIds = new List<string>();
            bool syncRaised = false;
            //Raise SyncCacheEvent in case any changeset or component has associated modified workitem in PCV 
            foreach (WorkItemWrapper wi in wis)
            {
                wiIds.Add(wi.WorkItemItemID);
                // Once a sync event has been raised, the remaining work items are only collected,
                // not searched.
                if (syncRaised)
                {
                    continue;
                }
                // Incoming change sets on observed components are checked first; a match skips the
                // outgoing lookup for that work item.
                List<PCTreeItem> changeSets = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(wi.WorkItemItemID, PCTreeItemType.INCOMING_CHANGE_SET__FOR_OBSERVED_COMPONENT);
                if (changeSets != null && changeSets.Count > 0)
                {
                    PendingChangesSynchronizer.RaiseSyncCacheEvent();
                    syncRaised = true;
                    continue;
                }
                List<PCTreeItem> outgoingChangeSets = PendingChangesView.GetChangeSetsAssociatedWithWorkitem(wi.WorkItemItemID, PCTreeItemType.OUTGOING_CHANGESET);
                if (outgoingChangeSets != null && outgoingChangeSets.Count > 0)
                {
                    PendingChangesSynchronizer.RaiseSyncCacheEvent();
                    syncRaised = true;
                }
            }
            if(wiIds.Count > 0)
            {
                // All collected IDs are refreshed against the first work item's repository URL.
                String repoUrl = wis[0].RepositoryURL;
                FilesystemWorkItemClient.DefaultInstance.RefreshWorkitemInSyncCache(repoUrl, wiIds.ToArray(), new NullProgressMonitor());
            }
        }
        private AbstractPendingChangesControl PendingChangesView
        {
            get
            {
                return FilesystemClientUIEnvironment.CurrentPendingChangesView;
            }
        }

    }

}
