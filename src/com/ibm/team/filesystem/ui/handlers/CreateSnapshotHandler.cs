/*
 * Asks the user for a snapshot name and builds a snapshot operation for the handler's workspace.
 * After the operation ends without error or cancellation, it starts a snapshot search through the
 * given search view provider. CreateOperation builds the work, and PostRun reacts to how the run
 * ended.
 */
using System.Windows;
using System.Windows.Input;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.ui.resources;
using com.ibm.team.foundation.core.operations;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.handlers;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Creates a snapshot of a workspace or stream under the name the user enters, then shows the
    /// workspace's snapshots.
    /// </summary>
    public class CreateSnapshotHandler : OperationCommandHandler
    {
        public static readonly RoutedCommand CreateSnapshotCommand = new RoutedCommand("CreateSnapshot", typeof(CreateSnapshotHandler));

        private readonly WorkspaceWrapper workspace;
        private readonly ISearchViewProvider searchViewProvider;

        public CreateSnapshotHandler(DependencyObject parent, WorkspaceWrapper workspace, ISearchViewProvider searchViewProvider)
            : base(parent, CreateSnapshotCommand)
        {
            this.workspace = workspace;
            this.searchViewProvider = searchViewProvider;
        }

        public override string ActionTitle
        {
            get { return FilesystemUIResources.NewSnapshot_Menu; }
        }

        protected override AbstractOperation CreateOperation(object sender, ExecutedRoutedEventArgs ea)
        {
            // Without a workspace, no dialog is shown and no operation is returned.
            if (workspace == null)
            {
                return null;
            }
            InputDialog dialog = new InputDialog(ParentControl, ActionTitle, FilesystemUIResources.NewSnapshotNamePrompt, string.Empty);
            // ShowModalDialog returns a nullable bool. Anything but true, such as cancel or
            // closing the window, stops here, and so does an empty name.
            if (WPFUtil.ShowModalDialog(dialog) != true || string.IsNullOrEmpty(dialog.Result))
            {
                return null;
            }
            // The entered name is the only user input; the other arguments are fixed at null and
            // false.
            return new CreateSnapshotOperation(workspace, null, dialog.Result, null, false);
        }

        public override bool PostRun(AbstractOperation operation, bool exceptionOrCancelled)
        {
            // The snapshot search runs only after success, so a failed or cancelled create leaves
            // the search view alone.
            if (!exceptionOrCancelled)
            {
                new ShowSnapshotsHandler(workspace, searchViewProvider).SearchSnapShots();
            }
            // The base class is consulted in every case, and its answer is returned.
            return base.PostRun(operation, exceptionOrCancelled);
        }
    }
}
