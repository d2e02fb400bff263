using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui
{
    /// <summary>
    /// The Pending Changes tool window the source control package provides (ProvideToolWindow,
    /// tabbed with the Task List): a pane hosting one PendingChangesControl, handed out by
    /// JazzSccProvider.GetPendingChangesView. Its GUID is the persistence slot that
    /// JazzSccProvider.QueryShowTool keeps hidden in full-screen mode.
    /// </summary>
    [System.Runtime.InteropServices.Guid("58219067-9764-401e-9172-9e7fc40abc1a")]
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
