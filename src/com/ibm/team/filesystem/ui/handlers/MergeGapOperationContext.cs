using System.Windows;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// The merge-gap context of the Pending Changes view: a merge gap found elsewhere (the Open
    /// Port Editor action on a component) opens the port editor of that workspace's component,
    /// named as the sync cache of the view names them, in the view's sandbox.
    /// </summary>
    public class MergeGapOperationContext : IMergeGapOperationContext
    {
        private readonly AbstractPendingChangesControl control;

        public MergeGapOperationContext(AbstractPendingChangesControl control)
        {
            this.control = control;
        }

        public void OpenPortEditor(DependencyObject parent, ComponentWrapper component)
        {
            if (component == null)
            {
                return;
            }
            string workspaceName = component.WorkspaceWrapper != null ? component.WorkspaceWrapper.Name : null;
            string componentName = component.ComponentName;
            SyncViewDTO syncView = SyncCache.Instance.GetSyncView();
            if (syncView != null && syncView.Workspaces != null)
            {
                foreach (WorkspaceSyncDTO workspace in syncView.Workspaces)
                {
                    if (workspace.WorkspaceItemId == component.WorkspaceId)
                    {
                        workspaceName = workspace.WorkspaceName;
                    }
                }
            }
            PortEditorInput input = new PortEditorInput(component.RepositoryURL, component.WorkspaceId, workspaceName,
                component.ComponentId, componentName, SyncCache.Instance.GetCopyFileArea());
            OpenPortEditorHandler.Open(input);
        }

    }
}
