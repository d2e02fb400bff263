/*
 * Lets a WPF element report the tool window pane hosting it.
 */
namespace com.ibm.team.foundation.ui.wpf
{
    using Microsoft.VisualStudio.Shell;

    public interface IEmbeddedWPFControl
    {
        ToolWindowPane ParentToolWindowPane { get; set; }
    }
}
