/*
 * Code-behind for a wizard page that lists the load problems handed in by the caller and lets the
 * user choose whether to overwrite local changes. That choice is written straight into the shared
 * LoadWizardData. The Finish button starts disabled, Next does nothing, Back navigates back, and
 * Cancel reports a Canceled result through data.OnReturn.
 */
using com.ibm.team.foundation.ui.wizards;
using System.Windows;
using System.Windows.Controls;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.ui.usercontrols;
using com.ibm.team.scm.ui.wizards.loadrepositoryworkspace;
using System.Collections.Generic;

namespace com.ibm.team.scm.ui.wizards.loadrepositoryworkspace
{
	public partial class LoadRepositoryOverlapLoadPage : Page
	{
		public readonly LoadWizardData data;
	
		public bool Result { get; private set; }

		public LoadRepositoryOverlapLoadPage(LoadWizardData data, List<LoadProblem> problems)
		{
			this.data = data;

			this.InitializeComponent();

			OverWriteContent._List.ItemsSource = problems;
			OverWriteContent._Title.Content = SCMUILibraryResources.LoadRepositoryConflictPage_problem_dialog_title;
			OverWriteContent._Description.Content = SCMUILibraryResources.LoadRepositoryOverlapLoadPage_problem_dialog_description;
			_Button_Finish.IsEnabled = false;
			// The checkbox shows the inverse of PreserveLocalChanges, since checked means
			// overwrite.
			this._OverwriteLocal.IsChecked = !data.PreserveLocalChanges;
		}

		 
		#region Events
		private void OnClickNextButton(object sender, RoutedEventArgs e)
		{
			// Do nothing
		}
		
		private void OnClickBackButton(object sender, RoutedEventArgs e)
			{

			this.NavigationService.GoBack();
				}

		private void OnClickCancelButton(object sender, RoutedEventArgs a)
				{
			data.OnReturn(this, new WizardReturnEventArgs(WizardResult.Canceled, data));
				}
 
		/// <summary>
		/// Checked and Unchecked keep PreserveLocalChanges the inverse of the checkbox.
		/// </summary>
		private void OverwriteLocal_Checked(object sender, RoutedEventArgs e)
		{
			data.PreserveLocalChanges = false;
		}

		private void OverwriteLocal_Unchecked(object sender, RoutedEventArgs e)
		{
			data.PreserveLocalChanges = true;
		}
		#endregion Events
	}
}
