/*
 * Reuses the lock dialog for unlocking. The constructor passes its arguments to the base and then
 * sets the window title and top panel texts. ErrorMessage is overridden to return the unlock
 * message for a missing target.
 */
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Since unlock and lock are virtually identical, simply inherit from/override the lock dialog.
    /// </summary>
    public class UnlockResourcesDialog : LockResourcesDialog
    {
        public UnlockResourcesDialog(string repositoryUrl, string workspaceId ) :
        base(repositoryUrl, workspaceId)
        {
            // Set after the base constructor has run, so these texts replace any that the base
            // set.
            this.Title = SCMUILibraryResources.UNLOCK_RESOURCES_TITLE;
            this.TopPanel.PanelName = SCMUILibraryResources.UNLOCK_RESOURCES_TITLE;
            this.TopPanel.PanelSummary = SCMUILibraryResources.UNLOCK_RESOURCES_MESSAGE;
        }

        protected override string ErrorMessage
        {
            get
            {
                return SCMUILibraryResources.UNLOCK_TARGET_REQUIRED;
            }
        }
    }
}
