/*
 * Runs lock and unlock requests, for a stream or for a component in a stream, through the
 * filesystem client as a background operation with a status viewer. Lock and Unlock each build a
 * one-element request whose workspace is the stream, and Run hands the call to an OperationRunner.
 * Errors go to the exception handler, a cancel ends quietly, and only success reaches Announce,
 * which sends a component or stream event and then calls done. Unlock first refuses to remove
 * other users' locks; on the user's OK it runs itself again with that allowed. SelectedHandle,
 * DeliverStreamId and StreamOf help handlers find their targets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.locks;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.handlers
{
    /// <summary>
    /// Locks and unlocks of a stream, or of a component (with or without its hierarchy) in a
    /// stream, run in the background under the handler's title. An unlock first keeps other
    /// users' locks; when some were held by others it asks, and on OK unlocks them too. Component
    /// lock changes are announced (ComponentLockStatusChanged), stream ones refresh the stream.
    /// </summary>
    internal static class StreamLocks
    {
        /// <summary>
        /// The handle of the tree's selected node, if it is a T.
        /// </summary>
        public static T SelectedHandle<T>(DependencyObject tree) where T : class
        {
            // Null when the tree is not a TreeView, nothing is selected, the selection is not a
            // TreeItem, or its handle is of another type.
            TreeView view = tree as TreeView;
            TreeItem item = view == null ? null : view.SelectedItem as TreeItem;
            return item == null ? null : item.Handle as T;
        }

        /// <summary>
        /// The stream a workspace delivers to (its current deliver flow, else its default one).
        /// </summary>
        public static string DeliverStreamId(Workspace workspace)
        {
            if (workspace == null || workspace.CurrentFlows == null)
            {
                return null;
            }
            // The current deliver flow wins. For example, a null current flow with default S gives
            // S. The result is null when the workspace or its flows are missing.
            return workspace.CurrentFlows.CurrentDeliverFlow ?? workspace.CurrentFlows.DefaultDeliverFlow;
        }

        /// <summary>
        /// The stream a component is locked in: its parent when that is a stream, else the
        /// parent workspace's deliver stream (the workspace then is the lock's source).
        /// </summary>
        public static void StreamOf(ComponentWorkingCopy component, out string streamId, out string sourceWorkspaceId)
        {
            // component.Parent must be non-null. When the parent is a workspace with no deliver
            // flow, streamId comes out null.
            if (component.Parent.Stream)
            {
                streamId = component.Parent.ItemId;
                sourceWorkspaceId = null;
            }
            else
            {
                streamId = DeliverStreamId(component.Parent);
                sourceWorkspaceId = component.Parent.ItemId;
            }
        }

        public static void Lock(DependencyObject parent, string title, ITeamRepository repository, string streamId, string componentId,
            bool hierarchy, string sourceWorkspaceId, Action done)
        {
            ParmsLock parmsLock = new ParmsLock();
            // The stream id goes into the request's workspace field, so streams and workspaces are
            // addressed the same way.
            parmsLock.workspace = Workspace(repository, streamId);
            parmsLock.componentItemId = componentId;
            parmsLock.lockComponentHierarchy = hierarchy;
            // The source workspace is set only when one is given.
            parmsLock.sourceWorkspace = sourceWorkspaceId == null ? null : Workspace(repository, sourceWorkspaceId);
            ParmsLockResources parms = new ParmsLockResources();
            parms.locks = new ParmsLock[] { parmsLock };
            // Completion runs only on success, and the lock result is not inspected.
            Run<ParmsLockResources, LockResourcesResultDTO>(parent, title, parms,
                (p, monitor) => FilesystemClient.DefaultInstance.LockResources(p, monitor),
                result => Announce(repository, streamId, componentId, done));
        }

        public static void Unlock(DependencyObject parent, string title, ITeamRepository repository, string streamId, string componentId,
            bool hierarchy, string sourceWorkspaceId, bool unlockLocksOfOthers, Action done)
        {
            ParmsUnlock unlock = new ParmsUnlock();
            unlock.workspace = Workspace(repository, streamId);
            unlock.componentItemId = componentId;
            unlock.unlockComponentHierarchy = hierarchy;
            unlock.sourceWorkspace = sourceWorkspaceId == null ? null : Workspace(repository, sourceWorkspaceId);
            ParmsUnlockResources parms = new ParmsUnlockResources();
            parms.locks = new ParmsUnlock[] { unlock };
            parms.lockDilemmaHandler = new ParmsLockDilemmaHandler();
            // The first pass sends cancel, so the request stops instead of removing a lock the
            // current user does not own. continue is sent only after the user has agreed.
            parms.lockDilemmaHandler.currentUserDoesntOwnLock = unlockLocksOfOthers ? "continue" : "cancel";
            Run<ParmsUnlockResources, UnlockResourcesResultDTO>(parent, title, parms,
                (p, monitor) => FilesystemClient.DefaultInstance.UnlockResources(null, p, monitor),
                result =>
                {
                    // Only a cancelled result that lists locks the user does not own takes this
                    // branch. Other results, including a null one, fall through to Announce.
                    if (result != null && result.Cancelled && result.CurrentUserDoesntOwnLocks != null && result.CurrentUserDoesntOwnLocks.Length > 0)
                    {
                        // The question is asked only on the first pass. On the second pass
                        // unlockLocksOfOthers is true, so the recursion runs at most once.
                        if (!unlockLocksOfOthers && MessageDialog.OkCancel(parent, SCMUILibraryResources.ForceUnlock_TITLE,
                            SCMUILibraryResources.ForceUnlockMessage, MessageBoxResult.OK) == MessageBoxResult.OK)
                        {
                            Unlock(parent, title, repository, streamId, componentId, hierarchy, sourceWorkspaceId, true, done);
                        }
                        // Returns without Announce or done when the user declines, and also after
                        // starting the second pass, whose own completion announces.
                        return;
                    }
                    Announce(repository, streamId, componentId, done);
                });
        }

        private static void Announce(ITeamRepository repository, string streamId, string componentId, Action done)
        {
            // A component id means a component lock change; otherwise the stream is refreshed.
            // done runs after either event.
            if (componentId != null)
            {
                ScmEventMediator.DefaultInstance.OnComponentLockedOrUnlocked(null, repository, streamId, componentId);
            }
            else
            {
                ScmEventMediator.DefaultInstance.OnStreamRefreshed(repository, streamId);
            }
            if (done != null)
            {
                done();
            }
        }

        private static ParmsWorkspace Workspace(ITeamRepository repository, string id)
        {
            ParmsWorkspace workspace = new ParmsWorkspace();
            // Every request uses the given repository's URI, so the stream and the source
            // workspace must belong to that repository.
            workspace.repositoryUrl = repository.ConnectionInfo.RepositoryURI;
            workspace.workspaceItemId = id;
            return workspace;
        }

        private static void Run<TArg, TResult>(DependencyObject parent, string title, TArg arg,
            Func<TArg, IProgressMonitor, TResult> work, Action<TResult> completed) where TArg : class where TResult : class
        {
            // The status viewer comes from the current client UI provider, parented to the
            // handler's control.
            IProgressViewer viewer = ClientUIEnvironment.CurrentClientUIProvider.GetStatusViewer(parent, title);
            new OperationRunner<TArg, TResult>(viewer).Run((a, monitor) => work(a, monitor), arg,
                (a, result, cancelled, error) =>
                {
                    // On cancel, neither completed nor done runs.
                    if (cancelled)
                    {
                        return;
                    }
                    if (error != null)
                    {
                        // Errors are shown under the handler's title, and completed and done are
                        // skipped.
                        ExceptionHandler.HandleException(parent, title, null, error);
                        return;
                    }
                    completed(result);
                });
        }
    }
}
