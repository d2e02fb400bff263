/*
 * Lets the user pick a connected repository and a project or team area for a new stream, writing
 * each choice into the shared NewStreamWizardData. The constructor fills the repository combo box,
 * subscribes to the process area picker and preselects a repository; Page_Loaded repeats that
 * preselection whenever the page is shown. Changing the repository clears any earlier area choice,
 * toggles the Login button by login state and points the picker at that one repository. Next turns
 * on once the picker reports a selection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.wizards;
using com.ibm.team.scm.ui.itemssources;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;
using com.ibm.team.process.common;
using com.ibm.team.scm.ui.wizards.newstream;
using com.ibm.team.process.ui.usercontrols.processareapicker;
using com.ibm.team.process.ui.authentication;

namespace com.ibm.team.scm.ui.wizards.newstream
{
	public partial class NewStream_Page1 : RTCPage
	{
                /// <summary>
                /// Backing list for the repository combo box; it holds one item per repository
                /// known to the team repository client, labelled with its connection display name.
                /// </summary>
                public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> _RepositoryListSource = new WorkerThreadObservableCollection<ComboBox_RepositorySourceItem>();

                public WorkerThreadObservableCollection<ComboBox_RepositorySourceItem> RepositoryListSource
                {
                       get
                       {
                               return _RepositoryListSource;
                       }
                }

		public NewStream_Page1( NewStreamWizardController controller ) : base( controller )
		{
			InitializeComponent();
			this.ButtonPanel.SetNavigationHandler( this );
			
			this.DataContext = this.Controller.WizardData as NewStreamWizardData;

			this.ComboBox_Repository.ItemsSource = this.RepositoryListSource;
			// The repositories are copied into a local list before they are wrapped as combo box
			// items.
			List<ITeamRepository> repos = new List<ITeamRepository>( TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories() );
			foreach ( ITeamRepository repo in repos )
			{
				String displayName = repo.ConnectionInfo.DisplayName;
				ComboBox_RepositorySourceItem item = new ComboBox_RepositorySourceItem( displayName, repo );
				this.RepositoryListSource.Add( item );
			}
			// With no repositories there is nothing to choose, so Next starts disabled; otherwise
			// it starts enabled.
			if ( this.RepositoryListSource.Count == 0 )
			{
				this.ButtonPanel.EnableNextButton = false;
			}
			else
			{
				this.ButtonPanel.EnableNextButton = true;
			}

			ProcessArea_Picker.ProcessAreaSelected += new EventHandler<ProcessAreaSelectedEventArgs>(ProcessAreaSelected);		

			InitializeProcessAreas();
			this.ComboBox_Repository.Focus();
		}

		/// <summary>
		/// Restores the combo box selection to match the wizard data. With no project area chosen
		/// yet, it selects the entry whose repository id matches SourceRepository. Otherwise it
		/// selects the entry equal to data.Repository under RepositoryComparer. SourceRepository
		/// must be set before this runs.
		/// </summary>
		private void InitializeProcessAreas() 
        {
			NewStreamWizardData data = this.Controller.WizardData as NewStreamWizardData;
	
			string myRepoId = data.SourceRepository.RepositoryId.ToString();

			if ( data.ProjectArea == null )
			{
				if ( this.RepositoryListSource.Count > 0 )
				{
					for ( int i = 0; i < this.RepositoryListSource.Count; ++i )
					{
						// Ids are compared as strings, and the first match wins.
						if ( myRepoId.Equals(
							this.RepositoryListSource[i].Handle.RepositoryId.ToString() ) )
						{
							data.Repository = this.RepositoryListSource[i].Handle;
							this.ComboBox_Repository.SelectedItem = this.RepositoryListSource[i];
							this.ComboBox_Repository.SelectedIndex = i;
							break;
						}
					}
				}
			}
			else
			{
				// Reset the selection of the current repository
				foreach ( ComboBox_RepositorySourceItem item in RepositoryListSource )
				{
					if ( new RepositoryComparer().Equals( item.Handle, data.Repository ) )
					{
						ComboBox_Repository.SelectedItem = item;
						break;
					}
				}
			}
		}


		public override void GoNext()
		{
			this.NavigationService.Navigate( this.Controller.CreateNextPage( this ) );
		}

		private void Repository_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			NewStreamWizardData data = this.Controller.WizardData as NewStreamWizardData;
			// The earlier team and project area belonged to the previously selected repository, so
			// both are cleared before the new one is used.
			data.TeamArea = null;
			data.ProjectArea = null;
			ComboBox_RepositorySourceItem item = this.ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
			if ( item != null )
			{
				data.Repository = item.Handle;
				if ( data.Repository != null )
				{
					// A repository that is not logged in must be logged into through Button_Login
					// before areas can be chosen, so Next is held off.
					if ( data.Repository.State != TeamRepositoryState.STATE_LOGGED_IN ) 
					{
						this.Button_Login.IsEnabled = true;
						this.ButtonPanel.EnableNextButton = false;
					}
					else
					{
						this.Button_Login.IsEnabled = false;
						// ProjectArea was cleared a few lines above, so Next stays off here until
						// ProcessAreaSelected turns it on.
						if ( data.ProjectArea != null )
						{
							this.ButtonPanel.EnableNextButton = true;
						}
                        else
                        {
							this.ButtonPanel.EnableNextButton = false;
						}
					}
					RefreshTeamAreas();
				}
			}
        }
	
		private void RefreshTeamAreas() 
		{
			NewStreamWizardData data = Controller.WizardData as NewStreamWizardData;

			// The picker is given a one-element list, so it only offers areas from the selected
			// repository.
			List<ITeamRepository> repositories = new List<ITeamRepository>();
			repositories.Add( data.Repository );
			ProcessArea_Picker.SetRepositories(repositories);
		}	

		private void OnRepositoryLogin( object sender, RoutedEventArgs e )
		{
			NewStreamWizardData data = Controller.WizardData as NewStreamWizardData;
			ComboBox_RepositorySourceItem item = this.ComboBox_Repository.SelectedItem as ComboBox_RepositorySourceItem;
			if (item != null) 
			{
				data.Repository = item.Handle;
				if (data.Repository != null) 
				{
					// After login, the picker is refreshed so it can list the areas of the
					// repository just logged into.
					CommonLoginUtils.Login( this, data.Repository );
					RefreshTeamAreas();
				}
			}
		}

		private void ProcessAreaSelected(object sender, ProcessAreaSelectedEventArgs e)
		{
			NewStreamWizardData data = Controller.WizardData as NewStreamWizardData;
			
			// null if project area was selected
			if (e.TeamArea != null) 
            {
				data.TeamArea = e.TeamArea;
				// When a team area is picked, the project area is taken from its parent, so both
				// fields stay consistent.
				data.ProjectArea = e.TeamArea.Parent;
				this.ButtonPanel.EnableNextButton = true;
			}
			else 
			{
				data.TeamArea = null;
				data.ProjectArea = e.ProjectArea;
				this.ButtonPanel.EnableNextButton = true;
			}
		}

		private void Page_Loaded( object sender, RoutedEventArgs e )
		{
			InitializeProcessAreas();
		}
	}
}
