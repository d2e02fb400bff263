/*
 * Answers yes-or-no questions about one workspace from the cached sync view: whether it has
 * active, unresolved, outgoing, incoming or suspended changes. Each public query gets the sync
 * view from SyncCache and returns false when the view or its workspace list is missing. It then
 * finds the entry whose WorkspaceItemId equals the workspace DTO's item id and scans that entry's
 * components until one has the content asked for. The two private helpers hold the shared array
 * tests.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Common utils for delete and rename workspace operations
    /// </summary>
    public class WorkspaceOperationHandlerUtils
    {

        /// <summary>
        /// A change set counts as active when it is flagged IsActive in the outgoing list after the
        /// basis, or failing that, in the incoming list. For example, a component with only
        /// inactive outgoing sets and one active incoming set gives true.
        /// </summary>
        public static bool HasActiveChangeSets(WorkspaceWorkingCopy workspace)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            // A missing view or workspace list counts as no changes rather than an error.
            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }
            foreach (WorkspaceSyncDTO workspaceSync in syncView.Workspaces)
            {
                if (workspaceSync.WorkspaceItemId.Equals(workspace.DTO.ItemId))
                {
                    // A matching entry without components ends the search with false at once, so
                    // later entries with the same id are never examined.
                    if (workspaceSync.Components == null)
                    {
                        return false;
                    }
                    foreach (ComponentSyncDTO component in workspaceSync.Components)
                    {
                        ChangeSetSyncDTO[] dtos = component.OutgoingChangeSetsAfterBasis;
                        bool hasActive = AreThereActiveChangeSets(dtos);

                        if (!hasActive)
                        {
                            dtos = component.IncomingChangeSetsAfterBasis;
                            hasActive = AreThereActiveChangeSets(dtos);
                        }
                        if (hasActive)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Null and empty arrays count as none; otherwise the first IsActive entry decides.
        /// </summary>
        private static bool AreThereActiveChangeSets(ChangeSetSyncDTO[] dtos)
        {
            if (dtos == null || dtos.Length == 0)
            {
                return false;
            }
            foreach (ChangeSetSyncDTO changeset in dtos)
            {
                if (changeset.IsActive)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True as soon as any component of the matching workspace has a non-empty Unresolved
        /// array.
        /// </summary>
        public static bool HasUnresolvedChanges(WorkspaceWorkingCopy workspace)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }
            foreach (WorkspaceSyncDTO workspaceSync in syncView.Workspaces)
            {
                if (workspaceSync.WorkspaceItemId.Equals(workspace.DTO.ItemId))
                {
                    if (workspaceSync.Components == null)
                    {
                        return false;
                    }
                    foreach (ComponentSyncDTO component in workspaceSync.Components)
                    {
                        if (ContainsElements(component.Unresolved))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts outgoing change sets after the basis whatever their active flag, unlike
        /// HasActiveChangeSets.
        /// </summary>
        public static bool HasOutgoingChanges(WorkspaceWorkingCopy workspace)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }
            foreach (WorkspaceSyncDTO workspaceSync in syncView.Workspaces)
            {
                if (workspaceSync.WorkspaceItemId.Equals(workspace.DTO.ItemId))
                {
                    if (workspaceSync.Components == null)
                    {
                        return false;
                    }
                    foreach (ComponentSyncDTO component in workspaceSync.Components)
                    {
                        if (ContainsElements(component.OutgoingChangeSetsAfterBasis))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same scan as HasOutgoingChanges, over the incoming list after the basis.
        /// </summary>
        public static bool HasIncomingChanges(WorkspaceWorkingCopy workspace)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }
            foreach (WorkspaceSyncDTO workspaceSync in syncView.Workspaces)
            {
                if (workspaceSync.WorkspaceItemId.Equals(workspace.DTO.ItemId))
                {
                    if (workspaceSync.Components == null)
                    {
                        return false;
                    }
                    foreach (ComponentSyncDTO component in workspaceSync.Components)
                    {
                        if (ContainsElements(component.IncomingChangeSetsAfterBasis))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True as soon as any component of the matching workspace has a non-empty Suspended array.
        /// </summary>
        public static bool HasSuspendedChanges(WorkspaceWorkingCopy workspace)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }
            foreach (WorkspaceSyncDTO workspaceSync in syncView.Workspaces)
            {
                if (workspaceSync.WorkspaceItemId.Equals(workspace.DTO.ItemId))
                {
                    if (workspaceSync.Components == null)
                    {
                        return false;
                    }
                    foreach (ComponentSyncDTO component in workspaceSync.Components)
                    {
                        if (ContainsElements(component.Suspended))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Takes object[] so that typed arrays of reference elements, such as ChangeSetSyncDTO[],
        /// pass by array covariance; null and zero length both mean empty.
        /// </summary>
        private static bool ContainsElements(object[] elements)
        {
            return elements != null && elements.Length != 0;
        }
    }
}
