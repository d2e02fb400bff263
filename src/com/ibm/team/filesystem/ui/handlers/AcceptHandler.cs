using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Accepts into the Pending Changes view's workspaces: from its toolbar every workspace, else
    /// the selected workspaces, components (or their Incoming groups), incoming baselines and change
    /// sets; in the host's operation context, which is handed the nodes. The hierarchical variant
    /// accepts a component with its subcomponents.
    /// </summary>
    public class AcceptHandler : WorkspaceUpdateByAcceptHandler
    {
        /// <summary>Where the command comes from: the view's toolbar acts on every workspace.</summary>
        public enum CommandSource
        {
            PendingChangesGlobalHandler
        }

        private readonly bool hierarchical;

        public AcceptHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager contextManager)
            : this(control, contextManager, false)
        {
        }

        public AcceptHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager contextManager, bool hierarchical)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.AcceptCommand, contextManager)
        {
            this.hierarchical = hierarchical;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.Accept_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            List<PCTreeItem> items = TargetItems(ea);
            List<WorkspaceArtifact> workspaces = new List<WorkspaceArtifact>();
            List<ComponentArtifact> components = new List<ComponentArtifact>();
            List<BaselineArtifact> baselines = new List<BaselineArtifact>();
            List<ChangeSetArtifact> changeSets = new List<ChangeSetArtifact>();
            CollectArtifacts(items, ArtifactStatus.Incoming, workspaces, components, baselines, changeSets);
            return workspaces.Count + components.Count + baselines.Count + changeSets.Count == 0 ? null
                : InContext(items, new WorkspaceUpdateByAcceptOperation(hierarchical, workspaces, components, baselines, changeSets));
        }
    }
}
