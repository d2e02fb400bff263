/*
 * Provides shared helpers for removing components from a workspace or stream: building
 * confirmation dialogs, checking whether a component is loaded, and running blocking unload and
 * delete operations with progress dialogs. The single-component path is a chain of callbacks.
 * UnloadAndDeleteComponent unloads, its completion UnloadComplete calls DeleteComponent, and
 * DeleteComplete raises a component-deleted event and a sync-cache refresh. DeleteAllComponents
 * deletes several components in one operation, and DeleteAllComplete sends one refresh per
 * distinct repository and workspace pair. The protected count fields drive the confirmation
 * wording, so they must hold the current selection's counts before those dialogs are shown.
 */
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.commands;
using com.ibm.team.scm.ui.operations;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.util;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using core=com.ibm.team.foundation.core;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.scm.ui.handlers
{
    // Inside the namespace, so that it is found before the namespace com.ibm.team.filesystem.
    using filesystem=com.ibm.team.filesystem.client;

    /// <summary>
    /// State is limited to the dialog owner, the selection counts read by the message builders, and
    /// the extra text shown in the unload-and-delete confirmation.
    /// </summary>
    public class RemoveComponentFunctions
    {
        /// <summary>
        /// Stored as a DependencyObject; UnloadAndDeleteComponent converts it with 'as
        /// FrameworkElement' for its progress dialog.
        /// </summary>
        protected DependencyObject parent;
        /// <summary>
        /// Read by CreateComponentRemoveMessage, ConfirmLoseUnresolvedChanges and
        /// ConfirmLoseOutgoingChanges to choose between singular, plural and partial wording. They
        /// are not assigned anywhere in this class.
        /// </summary>
        protected int numberOfSelectedComponents;
        protected int numberOfComponentsPendingChanges;
        protected int numberOfComponentsOutgoingChanges;
        /// <summary>
        /// Defaults to the common unload-and-remove message in the constructor.
        /// ConfirmUnloadAndDeleteComponent shows it below the main question, and subclasses can
        /// replace it.
        /// </summary>
        protected string RemoveLoadedComponentMessage { get; set; }

        public RemoveComponentFunctions(TreeView parentUI)
        {
            parent = parentUI;
            RemoveLoadedComponentMessage = CommonScmMessages.UNLOAD_REMOVE_COMPONENT_MESSAGE;
        }

        #region Support functions
        /// <summary>
        /// The message for the component removal dialog, depending on the number of components and
        /// the parent workspace name
        /// </summary>
        protected string CreateComponentRemoveMessage(CustomTreeView tree)
        {
            // This generic message is kept when no component is selected, or when a single
            // selection has no component handle or parent name.
            string message = SCMUILibraryResources.CONFIRM_REMOVE_COMPONENT_MESSAGE;
            // The single-component wording uses tree.SelectedItem, not the multi-selection list.
            // It names both the component and its parent stream or workspace, taking the parent's
            // name from its DTO.
            if (numberOfSelectedComponents == 1)
            {
                string parentName = string.Empty;
                TreeItem selected = tree.SelectedItem as TreeItem;
                if (null != selected)
                {
                    ComponentWorkingCopy componentWC = selected.Handle as ComponentWorkingCopy;
                    if (null != componentWC)
                    {
                        TreeItem parent = selected.Parent;
                        // This will always be a workspace or stream
                        if (parent.Handle is StreamWorkingCopy)
                        {
                            parentName = ((StreamWorkingCopy)parent.Handle).DTO.Name;
                        }
                        else if (parent.Handle is WorkspaceWorkingCopy)
                        {
                            parentName = ((WorkspaceWorkingCopy)parent.Handle).DTO.Name;
                        }
                        if (!string.IsNullOrEmpty(parentName))
                        {
                            message = string.
                                Format(SCMUILibraryResources.CONFIRM_REMOVE_COMPONENT_FROM_WS_MESSAGE, 
                                       componentWC.Name, parentName);
                        }
                    }
                }
            }
            // Plural wording overrides any earlier choice. For example, three selected components
            // produce the delete-components message formatted with 3.
            if (numberOfSelectedComponents > 1)
            {
                message = string.Format(SCMUILibraryResources.CONFIRM_DELETE_COMPONENTS_MESSAGE, 
                    numberOfSelectedComponents);
            }
            return message;
        }

        /// <summary>
        /// Unloads and deletes the specified component
        /// </summary>
        protected void UnloadAndDeleteComponent(string cfa, ComponentWorkingCopy componentWC)
        {
            // The workspace is captured before the runner starts, and the lambda uses its ItemId
            // for the unload call.
            Workspace workspace = componentWC.Parent;
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(parent as FrameworkElement,
                                                                     SCMUILibraryResources.UNLOAD_COMPONENT_TITLE);
            OperationRunner<Object, ComponentWorkingCopy> opRunner =
                    new OperationRunner<Object, ComponentWorkingCopy>(dialog);
            // Blocking mode is set before Run, so the progress dialog drives the work and the
            // completion callback follows it.
            opRunner.IsBlocking = true;
            opRunner.Run(
                (Object input, core.operationrunner.IProgressMonitor monitor) =>
                {
                    // The monitor has 10 units: 1 before the repository lookup, 8 given to the
                    // unload sub-monitor, and 1 in the finally block.
                    monitor = 
                        core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, 
                        string.Format(SCMUILibraryResources.UNLOAD_COMPONENT_MESSAGE, componentWC.Name), 10);
                    try
                    {
                        monitor.Worked(1);
                        ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(
                            componentWC.Repository.ConnectionInfo.RepositoryURI);
                        // The live repository is found by the working copy's repository URI. If
                        // none is connected, UnknownRepositoryException is thrown, lists the known
                        // repositories, and reaches UnloadComplete as its error.
                        if (repository == null)
                        {
                            throw new UnknownRepositoryException(componentWC.Repository.ConnectionInfo.RepositoryURI,
                                TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                        }

                        filesystem.FilesystemClient.DefaultInstance.UnloadComponents(cfa, repository, 
                            workspace.ItemId, new string[] { componentWC.ItemId },
                            true, new core.operationrunner.SubProgressMonitor(monitor, 8));                        
                        // The returned working copy becomes the componentWC argument of
                        // UnloadComplete.
                        return componentWC;
                    }
                    finally
                    {
                        // This runs on both success and failure, so the monitor always reaches its
                        // total and is marked done.
                        monitor.Worked(1);
                        monitor.Done();
                    }
                },
                componentWC, new OperationRunner<Object, ComponentWorkingCopy>.RunCompleted(UnloadComplete));
        }

        /// <summary>
        /// Run when unload is complete
        /// </summary>
        private void UnloadComplete(Object input, ComponentWorkingCopy componentWC,
            Boolean isCancelled, Exception error)
        {
            // A cancelled unload stops the chain, so nothing is deleted.
            if (isCancelled)
            {
                return;
            }
            if (error != null)
            {
                // The name in the failure message is taken from the input argument, which is the
                // same working copy passed to Run.
                ExceptionHandler.Handle(parent, 
                    SCMUILibraryResources.UNLOAD_FAILED_TITLE,
                    string.Format(SCMUILibraryResources.UNLOAD_COMPONENT_FAILED_MESSAGE, ((ComponentWorkingCopy)input).Name), error);
                return;
            }
            // Deletion starts only after the unload finished without cancellation or error.
            DeleteComponent(componentWC);
        }


        /// <summary>
        /// Deletes the specified component
        /// </summary>
        private void DeleteComponent(ComponentWorkingCopy componentWC)
        {
            //Get title
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(parent,
                                                                     SCMUILibraryResources.REMOVE_COMPONENT_TITLE);
            //Run 
            OperationRunner<ComponentWorkingCopy, List<IHierarchicalComponentWorkingCopy>> opRunner = 
                new OperationRunner<ComponentWorkingCopy, List<IHierarchicalComponentWorkingCopy>>(dialog);
            opRunner.IsBlocking = true;
            opRunner.Run(
                (ComponentWorkingCopy input, core.operationrunner.IProgressMonitor monitor) =>
                {
                    // The monitor has 20 units: 5 up front, 10 for the delete sub-monitor, and 5
                    // in the finally block.
                    monitor = core.operationrunner.ProgressMonitorUtil.BeginWork(monitor, 
                        SCMUILibraryResources.REMOVE_COMPONENT_TITLE, 20);
                    try
                    {
                        monitor.Worked(5);

                        ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(
                            componentWC.Repository.ConnectionInfo.RepositoryURI);
                        if (repository == null)
                        {
                            throw new UnknownRepositoryException(componentWC.Repository.ConnectionInfo.RepositoryURI, 
                                TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                        }

                        // The list returned by the server call becomes DeleteComplete's result and
                        // is passed on in the component-deleted event.
                        return filesystem.FilesystemClient.DefaultInstance.DeleteComponentFromWorkspace
                            (repository, componentWC.Parent, componentWC.ItemId,
                              new core.operationrunner.SubProgressMonitor(monitor, 10));
                    }
                    finally
                    {
                        monitor.Worked(5);
                        monitor.Done();
                    }
                },
                componentWC, new OperationRunner<ComponentWorkingCopy, List<IHierarchicalComponentWorkingCopy>>.RunCompleted(DeleteComplete));
        }

        /// <summary>
        /// Run when component delete operation is done
        /// </summary>
        private void DeleteComplete(ComponentWorkingCopy componentWC, List<IHierarchicalComponentWorkingCopy> result,
            Boolean isCancelled, Exception error)
        {
            //Do nothing if cancelled
            if (isCancelled)
            {
                // A cancelled delete raises no events and shows no message.
                return;
            }
            //Show error if any
            if (error != null)
            {
                ExceptionHandler.Handle(parent, 
                    SCMUILibraryResources.REMOVE_COMPONENT_FAILED_TITLE,
                    string.Format(SCMUILibraryResources.REMOVE_COMPONENT_FAILED_MESSSAGE,
                    componentWC.Name), error);
                return;
            }
            //Fire events
            try
            {
                List<ComponentWorkingCopy> componentWCs = new List<ComponentWorkingCopy>();
                componentWCs.Add(componentWC);

                // Listeners receive the repository and parent workspace of the deleted component
                // together with the hierarchical components returned by the delete call.
                ScmEventMediator.DefaultInstance.OnComponentDeleted(parent, componentWC.Repository,
                    componentWC.Parent, result);
               
                // A sync-cache event is raised after the delete so that views built on the sync
                // cache can refresh.
                filesystem.PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
            catch (Exception e)
            {
                // Failures while notifying listeners are only traced, because the delete itself
                // finished without error.
                RTCTrace.Msg(TraceLevel.Warning, "DeleteComponentCommandHandler::DeleteComplete: error " + e);
            }
        }

        /// <summary>
        /// Deletes all of the given components
        /// </summary>
        protected void DeleteAllComponents(List<ComponentWorkingCopy> componentWCs)
        {
            //Return immediately if there are no components to delete
            if (componentWCs.Count <= 0)
            {
                return;
            }
            //Get title
            ProgressMonitorDialog dialog = new ProgressMonitorDialog(parent,
                                                                     SCMUILibraryResources.REMOVE_COMPONENT_TITLE);
            //Run 
            OperationRunner<List<ComponentWorkingCopy>, List<IHierarchicalComponentWorkingCopy>> opRunner = 
                new OperationRunner<List<ComponentWorkingCopy>, List<IHierarchicalComponentWorkingCopy>>(dialog);
            opRunner.IsBlocking = true;
            opRunner.Run(
                (List<ComponentWorkingCopy> input, core.operationrunner.IProgressMonitor monitor) =>
                {
                    // The total is the component count plus 10. For three components that is 13
                    // units: 5 up front, 1 per component through its sub-monitor, and 5 in the
                    // finally block.
                    monitor = core.operationrunner.ProgressMonitorUtil.BeginWork(monitor,
                        SCMUILibraryResources.REMOVE_COMPONENT_TITLE,
                        componentWCs.Count + 10);
                    try
                    {
                        monitor.Worked(5);
                        // Components are deleted one after another. The first exception, including
                        // an unknown repository, ends the loop, so later components are not
                        // attempted and the error goes to DeleteAllComplete.
                        foreach (ComponentWorkingCopy componentWC in componentWCs)
                        {
                            ITeamRepository repository =TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(
                                componentWC.Repository.ConnectionInfo.RepositoryURI);
                            if (repository == null)
                            {
                                throw new UnknownRepositoryException(componentWC.Repository.ConnectionInfo.RepositoryURI, 
                                    TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                            }

                            filesystem.FilesystemClient.DefaultInstance.DeleteComponentFromWorkspace
                                (repository, componentWC.Parent, componentWC.ItemId, 
                                  new core.operationrunner.SubProgressMonitor(monitor, 1));
                        }
                        // The batch returns null, so DeleteAllComplete's result argument is always
                        // null and is not used.
                        return null;
                    }
                    finally
                    {
                        monitor.Worked(5);
                        monitor.Done();
                    }
                },
                componentWCs, new OperationRunner<List<ComponentWorkingCopy>, List<IHierarchicalComponentWorkingCopy>>.RunCompleted(DeleteAllComplete));
        }

        /// <summary>
        /// Method that runs when all operations are done
        /// </summary>
        private void DeleteAllComplete(List<ComponentWorkingCopy> componentWCs, List<IHierarchicalComponentWorkingCopy> result,
            Boolean isCancelled, Exception error)
        {
            //Return immediately if there are no components to delete
            if (componentWCs.Count <= 0)
            {
                return;
            }
            //Return if cancelled
            if (isCancelled)
            {
                return;
            }
            //Show error if any
            if (error != null)
            {
                // Batch failures show a generic operation error rather than naming a component.
                ExceptionHandler.Handle(parent, 
                    SCMUILibraryResources.REMOVE_COMPONENT_FAILED_TITLE,
                    string.Format(CommonMessages.ERROR_EXECUTING_OPERATION_MESSAGE), error);
                return;
            }
            //Fire events
            try
            {
                // Collects the repository and workspace pairs already refreshed. List.Contains
                // uses the tuple's Equals, so several components from the same workspace trigger a
                // single refresh.
                List<RepositoryWorkspaceTuple> tuples = new List<RepositoryWorkspaceTuple>();
                foreach (ComponentWorkingCopy componentWC in componentWCs)
                {
                    ITeamRepository repository = componentWC.Repository;
                    Workspace workspace = componentWC.Parent;
                    if (repository != null && workspace != null)
                    {
                        RepositoryWorkspaceTuple tuple = new RepositoryWorkspaceTuple(repository, workspace);
                        if (!tuples.Contains(tuple))
                        {
                            // For a stream, the matching StreamWorkingCopy is looked up among the
                            // registry's cached streams by item id. If it is not cached, no
                            // refresh event is sent for it.
                            if (workspace.Stream)
                            {
                                // Find the stream for this workspace, and send a refresh message.  This will 
                                // update the flows dialog if it is open on this stream
                                StreamWorkingCopy streamWC = null;
                                List<StreamWorkingCopy> streams = filesystem.registry.WorkspaceRegistry.DefaultInstance.GetCachedStreamsInRepository(repository);
                                foreach (StreamWorkingCopy stream in streams)
                                {
                                    if (workspace.ItemId.Equals(stream.DTO.ItemId))
                                    {
                                        streamWC = stream;
                                        break;
                                    }
                                }
                                if (streamWC != null)
                                {
                                    ScmEventMediator.DefaultInstance.OnRefreshComponentsForStream(this, streamWC);
                                }
                            }
                            else
                            {
                                // Find the workspace for this component, and send a refresh message.  This will
                                // update the components under the selected workspace by calling GetWorkspaceWithComponents.
                                WorkspaceWorkingCopy workspaceWC = filesystem.registry.WorkspaceRegistry.DefaultInstance.
                                        GetWorkspace(repository, workspace);
                                if (workspaceWC != null)
                                {
                                    ScmEventMediator.DefaultInstance.OnRefreshComponentsForWorkspace(this, workspaceWC);
                                }
                            }
                            // The pair is recorded even when no working copy was found, so it is
                            // not looked up again for later components.
                            tuples.Add(tuple);
                        }
                    }
                }
                // One sync-cache event is raised after all the refresh messages, not one per
                // component.
                filesystem.PendingChangesSynchronizer.RaiseSyncCacheEvent();
            }
            catch (Exception e)
            {
                RTCTrace.Msg(TraceLevel.Warning, "DeleteComponentCommandHandler::DeleteComplete: error " + e);
            }
        }

        /// <summary>
        /// Returns true if the component needs to be unloaded, false otherwise
        /// </summary>
        protected Boolean NeedToUnloadComponent(WorkspaceWorkingCopy workspace,
            ComponentWorkingCopy component)
        {
            // A component counts as loaded only when a sync-cache entry matches both its item id
            // and the workspace's DTO item id. The loop returns true at the first such entry.
            List<filesystem.LoadedComponent> loadedComponents =
                filesystem.SyncCache.Instance.GetLoadedComponents();
            foreach (filesystem.LoadedComponent lc in loadedComponents)
            {
                if (component.ItemId.Equals(lc.componentItemId) &&
                    workspace.DTO.ItemId.Equals(lc.workspaceItemId))
                {
                    return true;
                }
            }
            return false;
        }

        protected Boolean ConfirmLoseUnresolvedChanges()
        {
            // The singular message is used for zero or one selected component. With several
            // selected, the "some" variant is chosen when fewer components have pending changes
            // than are selected; for example, 3 selected and 1 pending picks the "some" variant.
            string message = SCMUILibraryResources.CONFIRM_DELETE_COMPONENT_PENDING_CHANEGS;
            if (numberOfSelectedComponents > 1)
            {
                message = numberOfComponentsPendingChanges < numberOfSelectedComponents
                    ? SCMUILibraryResources.CONFIRM_DELETE_SOME_COMPONENTS_PENDING_CHANGES
                    : SCMUILibraryResources.CONFIRM_DELETE_COMPONENTS_PENDING_CHANGES;
            }
            // Cancel is the default button, and only OK lets the caller continue.
            MessageBoxResult dlgResult = MessageDialog.OkCancel(
                CommonScmMessages.CONFIRM_UNLOAD_TITLE,
                message, MessageBoxResult.Cancel);

            return dlgResult == MessageBoxResult.OK;
        }

        protected Boolean ConfirmLoseOutgoingChanges()
        {
            string message = SCMUILibraryResources.CONFIRM_DELETE_COMPONENT_OUTGOING_CHANGES;
            if (numberOfSelectedComponents > 1)
            {
                // As in ConfirmLoseUnresolvedChanges, the partial-versus-all choice compares
                // numberOfComponentsPendingChanges with numberOfSelectedComponents.
                message = numberOfComponentsPendingChanges < numberOfSelectedComponents
                    ? SCMUILibraryResources.CONFIRM_DELETE_SOME_COMPONENTS_OUTGOING_CHANGES
                    : SCMUILibraryResources.CONFIRM_DELETE_COMPONENTS_OUTGOING_CHANGES;
            }
            MessageBoxResult dlgResult = MessageDialog.OkCancel(
                SCMUILibraryResources.CONFIRM_DELETE_TITLE,
                message, MessageBoxResult.Cancel);

            return dlgResult == MessageBoxResult.OK;
        }

        protected Boolean ConfirmUnloadAndDeleteComponent(CustomTreeView parentControl)
        {
            // The question text depends on the selection counts and the tree's current selection
            // through CreateComponentRemoveMessage.
            string confirmMessage = CreateComponentRemoveMessage(parentControl);

            // No is the default button, so dismissing the dialog without choosing Yes returns
            // false.
            BasicMessageDialog dlg = new BasicMessageDialog(
                parentControl,
                SCMUILibraryResources.CONFIRM_DELETE_TITLE,
                confirmMessage,
                SystemIcons.Question,
                BasicMessageDialog.Yes_No,
                MessageBoxResult.No );

            DialogContent dlgCtx = new DialogContent();
            // RemoveLoadedComponentMessage is shown as wrapped text under the main question.
            dlg.SetDialogContent(dlgCtx.CreateDialogContent(RemoveLoadedComponentMessage));
            WPFUtil.ShowModalDialog( dlg );
            return dlg.Result == MessageBoxResult.Yes;
        }
     
        /// <summary>
        /// Wraps a string in a vertical StackPanel with a wrapping TextBlock, so long text fits the
        /// dialog width.
        /// </summary>
        private class DialogContent
        {
            public FrameworkElement CreateDialogContent(String text)
            {
                StackPanel buf = new StackPanel();
                buf.Orientation = Orientation.Vertical;

                TextBlock tb = new TextBlock();
                tb.Text = text;
                tb.TextWrapping = TextWrapping.Wrap;
                buf.Children.Add(tb);
                return buf;
            }
        }
        #endregion
        /// <summary>
        /// Identifies a repository and workspace pair by value: the repository URI and the
        /// workspace item id, not object identity. DeleteAllComplete uses it to deduplicate
        /// refreshes.
        /// </summary>
        class RepositoryWorkspaceTuple
        {
            public ITeamRepository Repository { get; private set; }

            public Workspace Workspace { get; private set; }

            public RepositoryWorkspaceTuple(
                ITeamRepository repository, Workspace workspace)
            {
                Repository = repository;
                Workspace = workspace;
            }

            public override bool Equals(object obj)
            {
                if (obj is RepositoryWorkspaceTuple)
                {
                    RepositoryWorkspaceTuple that =
                        obj as RepositoryWorkspaceTuple;
                    // A null repository or workspace on either side makes the tuples unequal, even
                    // when compared with itself. DeleteAllComplete only builds tuples where both
                    // are non-null.
                    bool repositoriesMatch =
                        this.Repository != null
                        && that.Repository != null
                        && this.Repository.ConnectionInfo.RepositoryURI.Equals(
                            that.Repository.ConnectionInfo.RepositoryURI);
                    bool workspacesMatch =
                        this.Workspace != null
                        && that.Workspace != null
                        && this.Workspace.ItemId.Equals(that.Workspace.ItemId);
                    return repositoriesMatch && workspacesMatch;
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Tuples that are equal share the same URI and item id, so they produce the same
                // hash. The hash reads both properties, so it cannot be computed when either one
                // is null.
                return Repository.ConnectionInfo.RepositoryURI.GetHashCode()
                    * Workspace.ItemId.GetHashCode();
            }
        }
    }
}
