/*
 * A window that offers a choice of repository. The constructor binds the repositories known to the
 * team repository client to the repository combo box.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Client = com.ibm.team.scm.client;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.dialogs
{
    /// <summary>
    /// Interaction logic for SearchForDialog.xaml
    /// </summary>
    public partial class SearchForDialog : Window
    {
        private List<ITeamRepository> repoList;
        public SearchForDialog()
        {
            InitializeComponent();
            // Copied into a new list, so the combo box shows the repositories that were present at
            // construction.
            this.repoList = new List<ITeamRepository>(com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
            ComboBox_Repository.DataContext = this.repoList;
        }

        private void OnSearchDialogOK(object obj, RoutedEventArgs args)
        {
            
        }
    }
}
