using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Checks in every local change: from the view's toolbar those of all workspaces, else those
    /// of the selected workspaces and components (or their Unresolved groups).
    /// </summary>
    public class CheckInAllHandler : CheckInAbstractHandler
    {
        /// <summary>Where the command comes from: the view's toolbar acts on every workspace.</summary>
        public enum CommandSource
        {
            PendingChangesGlobalHandler
        }

        public static readonly RoutedCommand CheckInAllCommand = new RoutedCommand("CheckInAll", typeof(CheckInAllHandler));

        public CheckInAllHandler(AbstractPendingChangesControl control)
            : base(control, CheckInAllCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.CheckInAll_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<WorkspaceArtifact> workspaces = new List<WorkspaceArtifact>();
            List<ComponentArtifact> components = new List<ComponentArtifact>();
            CollectArtifacts(TargetItems(ea), ArtifactStatus.Outgoing, workspaces, components, new List<BaselineArtifact>(), new List<ChangeSetArtifact>());
            if (workspaces.Count == 0 && components.Count == 0)
            {
                return null;
            }
            return new CheckInOperation(workspaces, components, null, null);
        }
    }

    /// <summary>
    /// Checks in the selected local changes (files, or the changes of a folder) of one component
    /// into its current change set.
    /// </summary>
    public class CheckInHandler : CheckInAbstractHandler
    {
        public static readonly RoutedCommand CheckInCommand = new RoutedCommand("CheckIn", typeof(CheckInHandler));

        public CheckInHandler(AbstractPendingChangesControl control)
            : base(control, CheckInCommand)
        {
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.CheckIn_Menu; }
        }

        protected override bool EvaluateCanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            List<PCTreeItem> items = PCControl == null ? null : PCControl.GetSelectedItems();
            return items != null && items.Count > 0 && TreeItemsUtil.AreUnderOneComponent(items);
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            CheckInArtifact artifact = TreeItemsToArtifactsUtil.TreeItemToCheckInArtifact(TargetItems(ea), null, false);
            return artifact == null ? null : new CheckInOperation(null, null, artifact, null);
        }
    }
}
