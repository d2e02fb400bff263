/*
 * Answers, for one loaded component, whether the cached synchronization view shows unresolved,
 * outgoing, conflicting or incoming changes. Each public check reads the current view from
 * SyncCache. It then finds the workspace entry whose item ID equals the component's parent ID, and
 * within it the component entry with the component's own ID. Finally it inspects one or more
 * arrays on that entry. No check contacts the server itself, and a missing view, workspace list or
 * component list yields false rather than an error. ContainsElements is the shared null-or-empty
 * test.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.handlers
{
    public class CheckLoadedComponentChangesUtility
    {
        /// <summary>
        /// Returns true only when the matching component entry has at least one unresolved folder;
        /// a found component with a null or empty Unresolved array returns false at once without
        /// scanning further.
        /// </summary>
        public static bool HasUnresolvedChanges(ComponentWorkingCopy compWC)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            // A cache with no view yet, or a view with no workspaces, is treated as having nothing
            // pending.
            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }
            foreach (WorkspaceSyncDTO workspaceSync in syncView.Workspaces)
            {
                // Workspace entries are matched by item ID against the component's parent, so the
                // component is looked up only within its own workspace.
                if (workspaceSync.WorkspaceItemId.Equals(compWC.Parent.ItemId))
                {
                    // Once the workspace matches, a null component list ends the search with false
                    // instead of checking later workspace entries.
                    if (workspaceSync.Components == null)
                    {
                        return false;
                    }
                    foreach (ComponentSyncDTO componentSync in workspaceSync.Components)
                    {
                        if (componentSync.ComponentItemId.Equals(compWC.ItemId))
                        {
                            if (ContainsElements(componentSync.Unresolved))
                            {
                                return true;
                            }
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same lookup as HasUnresolvedChanges, but tests the outgoing change sets after the basis;
        /// any such change set, whatever it contains, counts as outgoing.
        /// </summary>
        public static bool HasOutgoingChanges(ComponentWorkingCopy compWC)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }
            foreach (WorkspaceSyncDTO workspaceSync in syncView.Workspaces)
            {
                if (workspaceSync.WorkspaceItemId.Equals(compWC.Parent.ItemId))
                {
                    if (workspaceSync.Components == null)
                    {
                        return false;
                    }
                    foreach (ComponentSyncDTO componentSync in workspaceSync.Components)
                    {
                        if (componentSync.ComponentItemId.Equals(compWC.ItemId))
                        {
                            if (ContainsElements(componentSync.OutgoingChangeSetsAfterBasis))
                            {
                                return true;
                            }
                            return false;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reports a conflict in two ways. The first is an outgoing change flagged
        /// PotentialConflict, found by walking change set, then change folder, then change, and
        /// skipping null Changes arrays at each level. The second is any unresolved folder whose
        /// Conflicts array is not null. For example, one outgoing change set holding a folder with
        /// a change whose PotentialConflict is true returns true before Unresolved is looked at.
        /// </summary>
        public static bool HasConflictingChanges(ComponentWorkingCopy compWC)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }
            foreach (WorkspaceSyncDTO workspaceSync in syncView.Workspaces)
            {
                if (workspaceSync.WorkspaceItemId.Equals(compWC.Parent.ItemId))
                {
                    if (workspaceSync.Components == null)
                    {
                        return false;
                    }
                    foreach (ComponentSyncDTO componentSync in workspaceSync.Components)
                    {
                        if (componentSync.ComponentItemId.Equals(compWC.ItemId))
                        {
                            if (ContainsElements(componentSync.OutgoingChangeSetsAfterBasis))
                            {
                                foreach (ChangeSetSyncDTO changeSet in componentSync.OutgoingChangeSetsAfterBasis)
                                {
                                    if (changeSet.Changes != null)
                                    {
                                        foreach (ChangeFolderSyncDTO changeFolder in changeSet.Changes)
                                        {
                                            if (changeFolder.Changes != null)
                                            {
                                                foreach (ChangeSyncDTO change in changeFolder.Changes)
                                                {
                                                    if (change.PotentialConflict)
                                                    {
                                                        return true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // An empty Unresolved array returns false here; a non-empty one whose
                            // folders all have null Conflicts does not return, so the loops move
                            // on through the remaining entries before the final false.
                            if (ContainsElements(componentSync.Unresolved))
                            {
                                foreach (UnresolvedFolderSyncDTO unresolvedFolder in componentSync.Unresolved)
                                {
                                    // Only nullness is tested, so a folder with an empty Conflicts
                                    // array still counts as conflicting.
                                    if (unresolvedFolder.Conflicts != null)
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the other checks, once the parent workspace matches, a missing component entry
        /// returns false at once instead of scanning later workspace entries.
        /// </summary>
        public static bool HasIncomingChanges(ComponentWorkingCopy compWC)
        {
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }
            foreach (WorkspaceSyncDTO workspaceSync in syncView.Workspaces)
            {
                if (workspaceSync.WorkspaceItemId.Equals(compWC.Parent.ItemId))
                {
                    if (workspaceSync.Components == null)
                    {
                        return false;
                    }
                    foreach (ComponentSyncDTO componentSync in workspaceSync.Components)
                    {
                        if (componentSync.ComponentItemId.Equals(compWC.ItemId))
                        {
                            if (componentSync.IncomingChangeSetsAfterBasis != null && componentSync.IncomingChangeSetsAfterBasis.Length != 0)
                            {
                                return true;
                            }
                            return false;
                        }
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false for both null and zero-length arrays, so callers need no separate null
        /// check; typed DTO arrays pass in through array covariance.
        /// </summary>
        private static bool ContainsElements(Object[] elements)
        {
            if (elements != null && elements.Length != 0)
            {
                return true;
            }
            return false;
        }
    }
}
