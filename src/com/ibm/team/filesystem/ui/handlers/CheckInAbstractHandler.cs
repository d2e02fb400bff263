using System.Windows;
using System.Windows.Input;

namespace com.ibm.team.filesystem.ui.handlers
{
    /// <summary>
    /// Base of the check-in handlers of the Pending Changes view (operation from CreateOperation,
    /// vetoed by PreRun).
    /// </summary>
    public abstract class CheckInAbstractHandler : AbstractPendingChangesHandler
    {
        protected CheckInAbstractHandler(DependencyObject parentControl, ICommand command)
            : base(parentControl, command)
        {
        }
    }
}
