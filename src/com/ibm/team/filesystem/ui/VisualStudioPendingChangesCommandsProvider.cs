/*
 * Each command is created once in a static field, named after its action and owned by this
 * provider type. Every property returns that shared command, so all instances of the provider hand
 * out the same RoutedCommand objects. A binding made against one instance's command therefore also
 * fires for commands obtained from any other instance.
 */
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The Pending Changes view's commands in Visual Studio: one routed command each, made once.
    /// </summary>
    public class VisualStudioPendingChangesCommandsProvider : IPendingChangesCommandsProvider
    {
        /// <summary>
        /// The name is the command's identity text, and the owner type is this provider for every
        /// command.
        /// </summary>
        private static RoutedCommand Create(string name)
        {
            return new RoutedCommand(name, typeof(VisualStudioPendingChangesCommandsProvider));
        }

        /// <summary>
        /// These are static readonly fields, so each command exists once per process. Property
        /// getters never create new commands, which keeps command bindings and command sources
        /// pointing at the same object.
        /// </summary>
        private static readonly RoutedCommand accept = Create("Accept");
        private static readonly RoutedCommand deliver = Create("Deliver");
        private static readonly RoutedCommand suspendChangeSets = Create("SuspendChangeSets");
        private static readonly RoutedCommand loadWorkspace = Create("LoadWorkspace");
        private static readonly RoutedCommand unloadWorkspace = Create("UnloadWorkspace");
        private static readonly RoutedCommand findLocks = Create("FindLocks");
        private static readonly RoutedCommand deleteSnapshot = Create("DeleteSnapshot");
        private static readonly RoutedCommand promoteSnapshot = Create("PromoteSnapshot");
        private static readonly RoutedCommand newStreamFromSnapshot = Create("NewStreamFromSnapshot");
        private static readonly RoutedCommand newWorkspaceFromSnapshot = Create("NewWorkspaceFromSnapshot");
        private static readonly RoutedCommand openPortEditor = Create("OpenPortEditor");
        private static readonly RoutedCommand openChangeRequest = Create("OpenChangeRequest");
        private static readonly RoutedCommand associateChangeRequest = Create("AssociateChangeRequest");
        private static readonly RoutedCommand removeChangeRequest = Create("RemoveChangeRequest");

        public RoutedCommand AcceptCommand { get { return accept; } }

        public RoutedCommand DeliverCommand { get { return deliver; } }

        public RoutedCommand SuspendChangeSetsCommand { get { return suspendChangeSets; } }

        public RoutedCommand LoadWorkspaceCommand { get { return loadWorkspace; } }

        public RoutedCommand UnloadWorkspaceCommand { get { return unloadWorkspace; } }

        public RoutedCommand FindLocksCommand { get { return findLocks; } }

        public RoutedCommand DeleteSnapshotCommand { get { return deleteSnapshot; } }

        public RoutedCommand PromoteSnapshotCommand { get { return promoteSnapshot; } }

        public RoutedCommand NewStreamFromSnapshotCommand { get { return newStreamFromSnapshot; } }

        public RoutedCommand NewWorksapceFromSnapshotCommand { get { return newWorkspaceFromSnapshot; } }

        public RoutedCommand OpenPortEditor { get { return openPortEditor; } }

        public RoutedCommand OpenChangeRequestCommand { get { return openChangeRequest; } }

        public RoutedCommand AssociateChangeRequestCommand { get { return associateChangeRequest; } }

        public RoutedCommand RemoveChangeRequestCommand { get { return removeChangeRequest; } }
    }
}
