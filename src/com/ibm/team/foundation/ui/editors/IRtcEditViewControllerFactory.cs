using System.Windows;

namespace com.ibm.team.foundation.ui.editors
{
    /// <summary>
    /// Creates the controller of one kind of editor, for RtcEditorManager.
    /// </summary>
    public interface IRtcEditViewControllerFactory
    {
        RtcEditViewController CreateController(DependencyObject parent, string uniqueFileName, uint documentId, bool newArtifact);
    }
}
