/*
 * Refreshes one embedded section control on command. The command is enabled exactly when a control
 * was supplied, and Execute does nothing without one.
 */
using System.Windows.Input;
using com.ibm.team.foundation.ui.usercontrols.expander;

namespace com.ibm.team.feeds.handlers
{
    public class RefreshSectionCommandHandler
    {
        private readonly IExpanderEmbeddedControl control;

        public RefreshSectionCommandHandler(IExpanderEmbeddedControl control)
        {
            this.control = control;
        }

        public void CmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (this.control != null)
            {
                this.control.Refresh();
            }
        }

        public void CmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.control == null ? false : true;
        }
    }
}
