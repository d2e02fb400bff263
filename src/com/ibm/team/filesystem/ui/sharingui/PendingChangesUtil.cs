using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.filesystem.ui.sharingui
{
    /// <summary>
    /// Questions about the pending changes of the loaded workspaces, answered from the sync cache.
    /// </summary>
    public static class PendingChangesUtil
    {
        /// <summary>
        /// True when some unresolved (local) change of a loaded workspace lies in the component.
        /// </summary>
        public static bool ComponentHasUnresolvedChanges(string componentItemId)
        {
            UnresolvedFileSyncInfo[] unresolved;
            SyncCache.Instance.GetUnresolvedChangesDataForLoadedWorkspaces(out unresolved, new NullProgressMonitor());
            if (unresolved != null)
            {
                foreach (UnresolvedFileSyncInfo info in unresolved)
                {
                    if (info != null && string.Equals(info.componentItemId, componentItemId, StringComparison.Ordinal))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
