/*
 * Offers three actions to start working when no connection is available: accept a team invitation,
 * connect to project areas, or create a repository connection. Each button handler hands this
 * control to the dialog or helper it opens.
 */
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.process.ui.teamartifacts
{
    public partial class TeamArtifactsNotConnected : UserControl
    {
        public TeamArtifactsNotConnected()
        {
            InitializeComponent();
        }

        private void OnAcceptTeamInvite(object sender, RoutedEventArgs e)
        {
            // The invite dialog gets this control, as the other two handlers pass it to their
            // helpers.
            com.ibm.team.process.ui.dialogs.AcceptTeamInviteDialog wizard = new com.ibm.team.process.ui.dialogs.AcceptTeamInviteDialog(this);
            // The call shows the dialog modally, so the user must deal with it before going back
            // to this control.
            WPFUtil.ShowModalDialogOverridableByChildren(wizard);
        }

        private void OnConnectToProjectArea(object sender, RoutedEventArgs e)
        {
            com.ibm.team.process.ui.wizards.ProcessWizardLauncher.ConnectToProjectAreas(this);
        }

        private void OnCreateRepositoryConnection(object sender, RoutedEventArgs e)
        {
            com.ibm.team.process.ui.authentication.RepositoryConnectionUtils.CreateNewRepositoryConnection(this);
        }
    }
}
