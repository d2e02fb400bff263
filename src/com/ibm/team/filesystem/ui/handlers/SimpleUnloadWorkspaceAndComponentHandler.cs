/*
 * Builds the operation that unloads a workspace, or some of its components, from the sandbox,
 * after asking the user to confirm. CreateOperation first needs the copy file area from the
 * SyncCache singleton. For anything other than a stream it then builds the warning text: the first
 * sentence depends on whether componentItemIds is null, has one entry or has several;
 * IsTrackedOrLoaded adds the folder sentence and HasUnresolvedChanges adds the unresolved line.
 * Both helpers read the same SyncCache state and narrow it by the same componentItemIds field. A
 * null result stands for "no sandbox" or "user declined".
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Unloads a workspace (componentItemIds null) or some of its components from the current
    /// sandbox, deleting their content, after the user confirms; the warning names what is unloaded,
    /// whether folders are deleted and whether unresolved changes are lost.
    /// </summary>
    public class SimpleUnloadWorkspaceAndComponentHandler : OperationCommandHandler
    {
        protected readonly WorkspaceWrapper wrapper;
        /// <summary>
        /// Null means the whole workspace; otherwise these ids choose the warning wording and limit
        /// both helper checks to these components.
        /// </summary>
        protected readonly List<string> componentItemIds;

        public SimpleUnloadWorkspaceAndComponentHandler(DependencyObject parent, WorkspaceWrapper wrapper, List<string> componentItemIds, ICommand command)
            : base(parent, command)
        {
            this.wrapper = wrapper;
            this.componentItemIds = componentItemIds;
        }

        public override string ActionTitle
        {
            get { return SCMUILibraryResources.UNLOAD_WORKSPACE_TITLE; }
        }

        protected override string ErrorMessage
        {
            get { return SCMUILibraryResources.UNLOAD_WORKSPACE_FAILED_MESSAGE; }
        }

        /// <summary>
        /// Each warning getter reads FilesystemUIResources on every access, so the text follows
        /// whatever Culture that class currently has.
        /// </summary>
        protected string UnloadWorkspaceWarning
        {
            get { return FilesystemUIResources.UnloadWorkspaceWarning; }
        }

        protected string UnloadWorkspaceAndComponentHandler_UnloadComponentWarning
        {
            get { return FilesystemUIResources.UnloadWorkspaceAndComponentHandler_UnloadComponentWarning; }
        }

        protected string UnloadWorkspaceAndComponentHandler_UnloadComponentsWarning
        {
            get { return FilesystemUIResources.UnloadWorkspaceAndComponentHandler_UnloadComponentsWarning; }
        }

        protected string UnloadWorkspaceAndComponentHandler_DeleteFolderWarning
        {
            get { return FilesystemUIResources.UnloadWorkspaceAndComponentHandler_DeleteFolderWarning; }
        }

        protected string UnloadWorkspaceAndComponentHandler_UnresolvedChangesWarning
        {
            get { return FilesystemUIResources.UnloadWorkspaceAndComponentHandler_UnresolvedChangesWarning; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Without a copy file area there is nothing to unload from, so the method returns null
            // before any dialog is shown.
            string cfa = SyncCache.Instance.GetCopyFileArea();
            if (cfa == null)
            {
                return null;
            }
            // IsTrackedOrLoaded yields null when there is no current sync cache; comparing with
            // true turns that null into false, so no folder sentence is added.
            bool isLoaded = IsTrackedOrLoaded() == true;
            // Streams skip the dialog entirely and go straight to building the operation.
            if (!wrapper.IsStream)
            {
                StringBuilder message = new StringBuilder();
                // Examples: null gives the workspace warning, ["a"] the single-component warning
                // and ["a","b"] the plural one; an empty list also lands in the plural branch.
                if (componentItemIds == null)
                {
                    message.Append(UnloadWorkspaceWarning);
                }
                else if (componentItemIds.Count == 1)
                {
                    message.Append(UnloadWorkspaceAndComponentHandler_UnloadComponentWarning);
                }
                else
                {
                    message.Append(UnloadWorkspaceAndComponentHandler_UnloadComponentsWarning);
                }
                if (isLoaded)
                {
                    // The folder sentence is joined with a space onto the first sentence, while
                    // the unresolved-changes sentence below starts a new line.
                    message.Append(' ').Append(UnloadWorkspaceAndComponentHandler_DeleteFolderWarning);
                }
                if (HasUnresolvedChanges())
                {
                    message.Append(System.Environment.NewLine).Append(UnloadWorkspaceAndComponentHandler_UnresolvedChangesWarning);
                }
                // Any answer other than Yes cancels, and no operation is created.
                if (MessageDialog.YesNo(ParentControl, ActionTitle, message.ToString(), MessageBoxResult.Yes, MessageBoxResult.No) != MessageBoxResult.Yes)
                {
                    return null;
                }
            }
            // A null list stays null in the array argument, which keeps the whole-workspace
            // meaning for the operation.
            return new UnloadComponentsOperation(cfa, wrapper, componentItemIds != null ? componentItemIds.ToArray() : null, true);
        }

        /// <summary>
        /// Whether the workspace (or one of the components) is loaded or tracked in the sandbox;
        /// null when there is no sandbox to ask.
        /// </summary>
        protected bool? IsTrackedOrLoaded()
        {
            SyncCache cache = SyncCache.Instance;
            // There is no sync cache to ask, so the answer is unknown rather than false.
            if (cache.CurrentSyncCache == null)
            {
                return null;
            }
            if (componentItemIds == null)
            {
                // The whole workspace counts as present when it is loaded or only partly loaded;
                // an empty component list goes in as the third argument.
                return cache.IsWorkspaceLoaded(wrapper.RepositoryURL, wrapper.ItemId)
                    || cache.IsWorkspacePartiallyLoaded(wrapper.RepositoryURL, wrapper.ItemId, new List<string>());
            }
            // The first component found is enough and the loop returns at once; an empty list
            // loops zero times and gives false.
            foreach (string componentItemId in componentItemIds)
            {
                if (cache.IsLoadedComponent(wrapper.RepositoryURL, wrapper.ItemId, componentItemId))
                {
                    return true;
                }
                // Besides being loaded, a component counts when its tracking map has this
                // workspace's item id as a key; a null map is passed over.
                Dictionary<string, string> tracked = cache.GetTrackedWorkspacesForComponent(wrapper.RepositoryURL, componentItemId);
                if (tracked != null && tracked.ContainsKey(wrapper.ItemId))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whether the sync view lists local changes or conflicts not checked in for the workspace
        /// (only the given components when there are some).
        /// </summary>
        protected bool HasUnresolvedChanges()
        {
            SyncCache cache = SyncCache.Instance;
            // Without a current sync cache the view is never requested, so the method gives false
            // and the dialog omits the unresolved line.
            SyncViewDTO syncView = cache.CurrentSyncCache == null ? null : cache.GetSyncView();
            if (syncView == null || syncView.Workspaces == null)
            {
                return false;
            }
            foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
            {
                // Only the sync entry whose item id equals this workspace's is checked; entries
                // with no component list are skipped.
                if (workspace.WorkspaceItemId != wrapper.ItemId || workspace.Components == null)
                {
                    continue;
                }
                foreach (ComponentSyncDTO component in workspace.Components)
                {
                    // With a component filter, components outside it are ignored; with a null
                    // filter, every component of the workspace is checked.
                    if (componentItemIds != null && !componentItemIds.Contains(component.ComponentItemId))
                    {
                        continue;
                    }
                    if (component.Unresolved == null)
                    {
                        continue;
                    }
                    foreach (UnresolvedFolderSyncDTO folder in component.Unresolved)
                    {
                        // A folder counts when any of its three arrays is non-empty; null arrays
                        // count as empty, and the first such folder ends the search with true.
                        if ((folder.LocalChanges != null && folder.LocalChanges.Length > 0)
                            || (folder.Conflicts != null && folder.Conflicts.Length > 0)
                            || (folder.LocalConflicts != null && folder.LocalConflicts.Length > 0))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }
}
