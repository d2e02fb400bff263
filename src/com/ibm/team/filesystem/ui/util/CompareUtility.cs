using com.ibm.team.filesystem.client.operations;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Tells the user why the external compare tool could not be started (its settings are
    /// missing or incomplete), with the title and message the compare operation gave.
    /// </summary>
    public static class CompareUtility
    {
        public static void HandleExternalCompareFailure(OpenCompareEditor.ExternalCompareOptionsError error)
        {
            if (error == null)
            {
                return;
            }
            MessageDialog.Warn(error.ErrorTitle, error.ErrorMessage);
        }
    }
}
