/*
 * Turns saved favorite entries with type id "stream" or "workspace" into icons, workspace
 * wrappers, drag objects and an open action, and returns null or does nothing for any other type
 * id. Stream and workspace entries differ only in the boolean flag passed to the wrapper and the
 * drag object. UpdateTreeItems walks the favorites tree and, for each item whose repository is
 * connected, starts a background fetch of that workspace with a hidden progress viewer. WorkerRun
 * loads the workspace on the worker, and WorkerCompleted renames the tree item when the server
 * name differs, re-sorts it under its parent and notifies the registry.
 */
using System;
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.process.ui.favorites;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui
{
    public class ScmFavoritesObjectsResolver : IFavoriteObjectResolver
    {
        #region IFavoriteObjectResolver Members

        /// <summary>
        /// Any type id other than the two known ones gives null, so the caller gets no icon.
        /// </summary>
        public Uri GetIconUri(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                case "stream":
                    return ImagePool.GetImageUri("stream_obj.gif");
                case "workspace":
                    return ImagePool.GetImageUri("workspace_obj.gif");
                default:
                    return null;
            }
        }

        public Wrapper GetWrapperObject(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                case "stream":
                    // The final true marks the wrapper as a stream, and the workspace case passes
                    // false; the two null arguments are the same for both.
                    return new WorkspaceWrapper(wrapperData.RepoURL, wrapperData.ItemId, wrapperData.Name, null, null, true);
                case "workspace":
                    return new WorkspaceWrapper(wrapperData.RepoURL, wrapperData.ItemId, wrapperData.Name, null, null, false);
                default: 
                    return null;
            }
        }

        public RTCDragObject GetDragObject(WrapperData wrapperData)
        {
            switch (wrapperData.TypeId)
            {
                case "stream":
                    return new WorkspaceStreamDragObject(wrapperData.ItemId, wrapperData.RepoURL, wrapperData.Name, true);
                case "workspace":
                    return new WorkspaceStreamDragObject(wrapperData.ItemId, wrapperData.RepoURL, wrapperData.Name, false);
                default:
                    return null;
            }
        }

        public void ExecuteDblClickAction(WrapperData wrapperData)
        {
            // An unknown type id gives null, so the as-cast leaves wrapper null and nothing is
            // opened.
            var wrapper = GetWrapperObject(wrapperData) as WorkspaceWrapper;
            if (wrapper != null)
            {
                new OpenWorkspaceCommandHandler(wrapper, null).ExecuteCommandExplicitly(wrapper);
            }
        }

        public void UpdateTreeItems(List<TreeItem> tList)
        {
            if (tList != null)
            {
                foreach (TreeItem workspaceItem in tList)
                {
                    WorkspaceWrapper wrapper = GetWrapperObject(workspaceItem.Handle as WrapperData) as WorkspaceWrapper;
                    if (wrapper != null)
                    {
                        ITeamRepository repostory = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                        // Unknown or disconnected repositories are skipped, so no server call is
                        // queued for their items.
                        if (repostory != null && repostory.State == TeamRepositoryState.Connected)
                        {
                            RefreshWorkspaceOperation(workspaceItem);
                        }
                    }
                }
            }
        }
        #endregion


        private void RefreshWorkspaceOperation(TreeItem treeItem)
        {
            // Each item gets its own runner, and the hidden viewer means the refresh shows no
            // visible progress.
            OperationRunner<TreeItem, WorkspaceDTO> runner = new OperationRunner<TreeItem, WorkspaceDTO>(new HiddenProgressViewer());
            runner.Run(WorkerRun, treeItem, WorkerCompleted);
        }

        private WorkspaceDTO WorkerRun(TreeItem argument, IProgressMonitor monitor)
        {
            // The task has 100 units, of which 90 are handed to GetWorkspace.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ScmUILibrary_VSResources.WORKSPACE, 100);
            try
            {
                WorkspaceWrapper wrapper = GetWrapperObject(argument.Handle as WrapperData) as WorkspaceWrapper;
                if (wrapper != null)
                {
                    // Connection state is checked again on the worker because it can change after
                    // UpdateTreeItems queued the item.
                    ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
                    if (repository != null && repository.State == TeamRepositoryState.Connected)
                    {
                        return ScmClient.DefaultInstance.GetWorkspace(repository, wrapper.ItemId, new SubProgressMonitor(monitor, 90));
                    }
                }
                // A null result makes WorkerCompleted leave the item untouched.
                return null;
            }
            finally
            {
                // Runs even if GetWorkspace throws, so the monitor is always marked done.
                ProgressMonitorUtil.Done(monitor);
            }
        }

        private void WorkerCompleted(TreeItem argument, WorkspaceDTO result, bool iscanceled, Exception exception)
        {
            // Renames only after a run that was not cancelled, had no error and found a different
            // name, e.g. a favorite saved as "Dev" that the server now calls "Dev2".
            if (!iscanceled && exception == null && result != null && result.Workspace != null && argument != null && argument.Name != result.Workspace.Name)
            {
                //rename in the tree
                TreeItem parent = argument.Parent;
                if (parent != null)
                {
                    argument.Name = result.Workspace.Name;
                    // Moves the renamed item to its place by the parent's sort attribute, passing
                    // its current index.
                    parent.MoveBySortAttribute(argument, parent.IndexOf(argument));
                    // The registry hears of a rename only when an item was actually changed; items
                    // without a parent keep their old name.
                    FavoritesObjectResolverRegistry.DefaultInstance.WorkspaceRenamed();
                }
            }
        }
    }
}
