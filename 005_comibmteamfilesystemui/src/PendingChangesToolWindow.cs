using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The Pending Changes tool window the source control package provides (ProvideToolWindow,
    /// tabbed with the Task List): a pane hosting one PendingChangesControl, handed out by
    /// JazzSccProvider.GetPendingChangesView.
    /// </summary>
    public class PendingChangesToolWindow : WpfToolWindowPane
    {
        private readonly PendingChangesControl control;

        public PendingChangesToolWindow()
            : base(null)
        {
            control = new PendingChangesControl();
            Content = control;
        }

        public AbstractPendingChangesControl PendingChangesView
        {
            get { return control; }
        }
    }
}
