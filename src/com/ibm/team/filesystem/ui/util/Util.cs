using com.ibm.team.filesystem.changeset.resources;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Picking the workspace, stream or snapshot that a compare runs against.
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

        /// <summary>
        /// Shows the snapshot selection wizard on the repository of the given item and returns the
        /// snapshot chosen, wrapped with the workspace or stream that owns it, or null when the
        /// wizard is not finished with a snapshot.
        /// </summary>
        public static SnapshotWrapper GetSelectedSnapshot(Wrapper wrapper)
        {
            SnapshotSelectionWizardController dialog = new SnapshotSelectionWizardController(
                null,
                ChangeSetExplorerResources.CompareWithSnapshotTittle,
                ChangeSetExplorerResources.CompareWithSnapshotTittle,
                ChangeSetExplorerResources.SelectSnapshotForCompare,
                wrapper.RepositoryURL);
            dialog.Show();
            SnapshotSelectionWizardData data = dialog.WizardData as SnapshotSelectionWizardData;
            if (data == null || !data.IsFinished || data.SelectedSnapshot == null)
            {
                return null;
            }
            ScmSnapshot snapshot = data.SelectedSnapshot.BaselineSet;
            ScmWorkspace owner = snapshot.Owner;
            WorkspaceWrapper ownerWrapper = new WorkspaceWrapper(data.SelectedSnapshot.RepositoryURL,
                owner.ItemId, owner.Name ?? string.Empty, null, owner, owner.Stream);
            return new SnapshotWrapper(data.SelectedSnapshot.RepositoryURL, ownerWrapper, snapshot);
        }
    }
}
