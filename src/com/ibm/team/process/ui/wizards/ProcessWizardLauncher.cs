using System.Windows;
using com.ibm.team.process.ui.teamartifacts.resources;
using com.ibm.team.process.ui.wizards.connecttoprojectarea;
using com.ibm.team.repository.common;

namespace com.ibm.team.process.ui.wizards
{
    /// <summary>
    /// Opens the process wizards.
    /// </summary>
    public static class ProcessWizardLauncher
    {
        /// <summary>
        /// Lets the user pick a logged-in repository, then the project areas to connect.
        /// </summary>
        public static void ConnectToProjectAreas(DependencyObject parent)
        {
            ConnectToProjectAreas(parent, null);
        }

        /// <summary>
        /// Opens the wizard at the project areas of the given repository (or at the repository
        /// choice when it is null).
        /// </summary>
        public static void ConnectToProjectAreas(DependencyObject parent, ITeamRepository repository)
        {
            ConnectToProjectAreaWizardData data = new ConnectToProjectAreaWizardData();
            if (repository != null)
            {
                data.SelectedRepository = new ConnectToProjectAreaWizardData.RepositoryItem(repository);
                data.IsPreSelectedRepository = true;
            }
            new ConnectToProjectAreaWizardController(parent, TeamArtifactsResources.CONNECT_TO_PROJECT_AREA, data).Show();
        }
    }
}
