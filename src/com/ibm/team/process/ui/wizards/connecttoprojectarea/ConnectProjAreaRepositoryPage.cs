using System.Windows.Controls;
using com.ibm.team.foundation.ui.usercontrols;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.wizards.connecttoprojectarea
{
    /// <summary>
    /// First page of the connect-to-project-areas wizard when no repository was given: the
    /// logged-in repository connections, one of which is chosen before Next.
    /// </summary>
    public class ConnectProjAreaRepositoryPage : RTCPage
    {
        private readonly ListBox repositories = new ListBox();
        private readonly WizardButtonPanel buttonPanel = new WizardButtonPanel();

        public ConnectProjAreaRepositoryPage(WizardController controller)
            : base(controller)
        {
            ConnectToProjectAreaWizardData data = (ConnectToProjectAreaWizardData)controller.WizardData;
            foreach (ITeamRepository repository in TeamPlatform.GetTeamRepositoryClient().GetConnectedTeamRepositories())
            {
                if (repository.State == TeamRepositoryState.LOGGED_IN)
                {
                    repositories.Items.Add(new ConnectToProjectAreaWizardData.RepositoryItem(repository));
                }
            }
            repositories.SelectionChanged += (sender, e) =>
            {
                data.SelectedRepository = repositories.SelectedItem as ConnectToProjectAreaWizardData.RepositoryItem;
                buttonPanel.EnableNextButton = data.SelectedRepository != null;
            };

            buttonPanel.EnableBackButton = false;
            buttonPanel.EnableFinishButton = false;
            buttonPanel.EnableNextButton = false;
            buttonPanel.SetNavigationHandler(this);

            DockPanel panel = new DockPanel();
            DockPanel.SetDock(buttonPanel, Dock.Bottom);
            panel.Children.Add(buttonPanel);
            panel.Children.Add(repositories);
            Content = panel;
        }
    }
}
