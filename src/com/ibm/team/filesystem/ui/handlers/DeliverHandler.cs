using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Delivers from the Pending Changes view: from its toolbar every workspace, else the selected
    /// workspaces, components (or their Outgoing groups), outgoing baselines and change sets; after
    /// the host's pre-deliver checks. The hierarchical variant delivers a component with its
    /// subcomponents.
    /// </summary>
    public class DeliverHandler : GenericPCDeliverHandler
    {
        /// <summary>Where the command comes from: the view's toolbar acts on every workspace.</summary>
        public enum CommandSource
        {
            PENDING_CHANGES_VIEW
        }

        private readonly bool hierarchical;

        public DeliverHandler(AbstractPendingChangesControl control)
            : this(control, false)
        {
        }

        public DeliverHandler(AbstractPendingChangesControl control, bool hierarchical)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.DeliverCommand)
        {
            this.hierarchical = hierarchical;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.Deliver_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> items = TargetItems(ea);
            if (items.Count == 0 || !RunPreDeliverCheck(sender, ea, items))
            {
                return null;
            }
            List<WorkspaceArtifact> workspaces = new List<WorkspaceArtifact>();
            List<ComponentArtifact> components = new List<ComponentArtifact>();
            List<BaselineArtifact> baselines = new List<BaselineArtifact>();
            List<ChangeSetArtifact> changeSets = new List<ChangeSetArtifact>();
            CollectArtifacts(items, ArtifactStatus.Outgoing, workspaces, components, baselines, changeSets);
            if (workspaces.Count + components.Count + baselines.Count + changeSets.Count == 0)
            {
                return null;
            }
            return new DeliverOperation(hierarchical, workspaces, components, baselines, changeSets);
        }

        protected override string GetFailingComponentName(AbstractDeliverOperation abstractOperation, string componentId)
        {
            DeliverOperation operation = abstractOperation as DeliverOperation;
            return operation == null ? string.Empty : operation.GetFailingComponentName(componentId);
        }
    }
}
