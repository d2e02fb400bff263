/*
 * Binds a refresh command to a Pending Changes control. Running it asks that control to refresh,
 * computing local changes.
 */
using System.Windows.Input;
using com.ibm.team.foundation.ui.handlers;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Scans the sandbox for local changes again and rebuilds the Pending Changes view.
    /// </summary>
    public class RefreshLocalChangesHandler : CommandHandler
    {
        public static readonly RoutedCommand RefreshLocalChangesCommand = new RoutedCommand("RefreshLocalChanges", typeof(RefreshLocalChangesHandler));

        public RefreshLocalChangesHandler(AbstractPendingChangesControl control)
            : base(control, RefreshLocalChangesCommand)
        {
        }

        protected override void PerformExecute(object sender, ExecutedRoutedEventArgs args)
        {
            // When the parent is not a pending changes control, executing does nothing.
            AbstractPendingChangesControl control = ParentControl as AbstractPendingChangesControl;
            if (control != null)
            {
                // The refresh input carries the control's current view data context and requests
                // the LOCAL_CHANGES computation, with false as its last argument.
                control.Refresh(new PendingChangesRefreshInput(control.ViewDataContext, ComputeChanges.LOCAL_CHANGES, false));
            }
        }
    }
}
