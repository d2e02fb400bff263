/*
 * Suspends or resumes change sets shown in the Pending Changes view. Both handlers follow the same
 * path: use the change-set list fixed at construction, or otherwise read the control's selection
 * when the command runs. That list is converted with ToChangeSetArtifacts and the operation is
 * wrapped with InContext. Suspend takes its command from the current pending-changes commands
 * provider, while resume declares its own static RoutedCommand.
 */
using System.Collections.Generic;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Suspends change sets of the Pending Changes view: the given ones, or else the selected
    /// change set nodes; runs in the host's operation context.
    /// </summary>
    public class SuspendChangeSetHandler : WorkspaceUpdateByAcceptHandler
    {
        /// <summary>
        /// Null when the two-argument constructor is used, so the selection is read on each
        /// execution instead.
        /// </summary>
        private readonly List<PCTreeItem> changeSets;

        public SuspendChangeSetHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager contextManager)
            : this(control, null, contextManager)
        {
        }

        public SuspendChangeSetHandler(AbstractPendingChangesControl control, List<PCTreeItem> changeSets, FilesystemOperationContextManager contextManager)
            : base(control, FilesystemClientUIEnvironment.CurrentPendingChangesCommandsProvider.SuspendChangeSetsCommand, contextManager)
        {
            this.changeSets = changeSets;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.Suspend_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // A list given at construction wins over the current selection; with neither a list
            // nor a control, items is null.
            List<PCTreeItem> items = changeSets ?? (PCControl == null ? null : PCControl.GetSelectedItems());
            List<ChangeSetArtifact> artifacts = ToChangeSetArtifacts(items);
            // When no change set artifacts come out of the items, null is returned and no
            // operation is built.
            return artifacts.Count == 0 ? null : InContext(items, new SuspendOperation(artifacts));
        }
    }

    /// <summary>
    /// Resumes suspended change sets of the Pending Changes view: the given ones, or else the
    /// selected change set nodes; runs in the host's operation context.
    /// </summary>
    public class ResumeChangeSetHandler : WorkspaceUpdateByAcceptHandler
    {
        /// <summary>
        /// Static, so every ResumeChangeSetHandler instance shares this one command object.
        /// </summary>
        public static readonly RoutedCommand ResumeChangeSetsCommand = new RoutedCommand("ResumeChangeSets", typeof(ResumeChangeSetHandler));

        private readonly List<PCTreeItem> changeSets;

        public ResumeChangeSetHandler(AbstractPendingChangesControl control, FilesystemOperationContextManager contextManager)
            : this(control, null, contextManager)
        {
        }

        public ResumeChangeSetHandler(AbstractPendingChangesControl control, List<PCTreeItem> changeSets, FilesystemOperationContextManager contextManager)
            : base(control, ResumeChangeSetsCommand, contextManager)
        {
            this.changeSets = changeSets;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.Resume_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Same precedence as in suspend: the constructor list first, then the control's
            // selection.
            List<PCTreeItem> items = changeSets ?? (PCControl == null ? null : PCControl.GetSelectedItems());
            List<ChangeSetArtifact> artifacts = ToChangeSetArtifacts(items);
            // An empty artifact list gives null; otherwise the resume operation is wrapped in the
            // context of the same items.
            return artifacts.Count == 0 ? null : InContext(items, new ResumeOperation(artifacts));
        }
    }
}
