using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Picking the workspace or stream that a compare runs against.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// Shows the workspace/stream picker on the repository of the given item and returns the
        /// workspace or stream chosen, or null when the user cancels or chooses nothing. With
        /// showRepositoryPicker the user may also switch to another repository; the details
        /// returned then carry that repository's URL.
        /// </summary>
        public static BasicWorkspaceDetails GetSelectedWorkspaceOrStream(Wrapper wrapper, bool showRepositoryPicker)
        {
            ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(wrapper.RepositoryURL);
            WorkspaceStreamPickerDataContext context = new WorkspaceStreamPickerDataContext(repository, showRepositoryPicker);
            WorkspaceStreamPickerDialog dialog = new WorkspaceStreamPickerDialog(null, context);
            WPFUtil.ShowModalDialog(dialog);
            if (dialog.DialogResult != true)
            {
                return null;
            }
            return dialog.SelectedWorkspace;
        }
    }
}
