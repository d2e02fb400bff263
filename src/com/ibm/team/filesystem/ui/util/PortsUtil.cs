using System;
using System.Collections.Generic;
using com.ibm.team.filesystem.client.registry;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui.handlers;
using com.ibm.team.foundation.ui.registry;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Ports (change sets being ported into a component, with their merge gaps) as the Pending
    /// Changes view shows them, from the ports cache.
    /// </summary>
    public static class PortsUtil
    {
        /// <summary>The environment variable that turns on the merge gaps in the Pending Changes view ("true").</summary>
        public const string ShowPortsInPcVariable = "RTC_NET_SHOW_PORTS_IN_PC";

        /// <summary>Whether the Pending Changes view shows merge gaps and their port actions.</summary>
        public static bool ShowMergeGapInPendingChanges { get; set; }

        /// <summary>True when the environment variable is "true" (any case); anything else is false.</summary>
        public static bool IsEnvVariableSetToShowPortsInPc()
        {
            try
            {
                bool show;
                return bool.TryParse(Environment.GetEnvironmentVariable(ShowPortsInPcVariable), out show) && show;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>True when the ports cache holds a current or pending port for the workspace's component.</summary>
        public static bool HasPorts(string repositoryUrl, string workspaceItemId, string componentItemId)
        {
            return PortsDataCache.Instance.HasPorts(repositoryUrl, workspaceItemId, componentItemId);
        }

        /// <summary>
        /// The port actions of one selected node: Open Port Editor for the component the node lies
        /// in, when merge gaps are shown and that component has ports; otherwise null.
        /// </summary>
        public static List<ContributedMenuItem> GetContributedMenuItems(PCTreeItemType type, List<PCTreeItem> selectedTreeItems,
            AbstractPendingChangesControl control)
        {
            if (!ShowMergeGapInPendingChanges || selectedTreeItems == null || selectedTreeItems.Count != 1)
            {
                return null;
            }
            PCTreeItem item = selectedTreeItems[0];
            WorkspaceSyncDTO workspace = item.FindHandleOfType<WorkspaceSyncDTO>();
            ComponentSyncDTO component = item.FindHandleOfType<ComponentSyncDTO>();
            if (workspace == null || component == null
                || !HasPorts(workspace.RepositoryUrl, workspace.WorkspaceItemId, component.ComponentItemId))
            {
                return null;
            }
            PortEditorInput input = new PortEditorInput(workspace.RepositoryUrl, workspace.WorkspaceItemId, workspace.WorkspaceName,
                component.ComponentItemId, component.ComponentName, item.CFA);
            OpenPortEditorHandler handler = new OpenPortEditorHandler(control,
                FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.OpenPortEditor, input);
            return new List<ContributedMenuItem> { handler.GetContributedMenuItem() };
        }
    }
}
