using System.Windows.Input;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The commands of the Pending Changes view that handlers of other parts bind to; the host
    /// provides them.
    /// </summary>
    public interface IPendingChangesCommandsProvider
    {
        RoutedCommand AcceptCommand { get; }

        RoutedCommand DeliverCommand { get; }

        RoutedCommand SuspendChangeSetsCommand { get; }

        RoutedCommand LoadWorkspaceCommand { get; }

        RoutedCommand UnloadWorkspaceCommand { get; }

        RoutedCommand FindLocksCommand { get; }

        RoutedCommand DeleteSnapshotCommand { get; }

        RoutedCommand PromoteSnapshotCommand { get; }

        RoutedCommand NewStreamFromSnapshotCommand { get; }

        RoutedCommand NewWorksapceFromSnapshotCommand { get; }

        RoutedCommand OpenPortEditor { get; }

        RoutedCommand OpenChangeRequestCommand { get; }

        RoutedCommand AssociateChangeRequestCommand { get; }

        RoutedCommand RemoveChangeRequestCommand { get; }
    }
}
