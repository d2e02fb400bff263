/*
 * Shows four version-identifier display options from an IVersionIdentifierOptions object as check
 * boxes. InitializeOptions copies the model into the boxes, and UpdateSource copies them back and
 * announces the change through ScmEventMediator. VersionIdentifierOptions must be set before
 * either call.
 */
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.events;
using System.Windows.Controls;


namespace com.ibm.team.scm.ui.usercontrols
{
	/// <summary>
	/// Interaction logic for VersionIdOptionsControl.xaml
	/// </summary>
	public partial class VersionIdOptionsControl : UserControl
	{
		public VersionIdOptionsControl()
		{
			InitializeComponent();
		}

		public IVersionIdentifierOptions VersionIdentifierOptions { get; set; }

		public void InitializeOptions()
		{
			Checkbox_FileHistory.IsChecked = VersionIdentifierOptions.ShowVersionInHistory;
			Checkbox_IntermediateHistory.IsChecked = VersionIdentifierOptions.ShowVersionInIntermediateHistory;
			Checkbox_RepositoryBrowser.IsChecked = VersionIdentifierOptions.ShowVersionInRepositoryBrowser;
			Checkbox_LongVersionIds.IsChecked = VersionIdentifierOptions.ShowFullVersionId;
		}

		/// <summary>
		/// A null check state counts as false. The method always returns true because check boxes
		/// need no validation.
		/// </summary>
		public bool UpdateSource()
		{
			VersionIdentifierOptions.ShowVersionInHistory = Checkbox_FileHistory.IsChecked == true;
			VersionIdentifierOptions.ShowVersionInIntermediateHistory = Checkbox_IntermediateHistory.IsChecked == true;
			VersionIdentifierOptions.ShowVersionInRepositoryBrowser = Checkbox_RepositoryBrowser.IsChecked == true;
			VersionIdentifierOptions.ShowFullVersionId = Checkbox_LongVersionIds.IsChecked == true;

			// Raised only after all four values are written, so listeners read the new settings.
			RaiseVersionPreferencesChangedEvent();

			return true;
		}

		private void RaiseVersionPreferencesChangedEvent()
		{
			// The default mediator instance is used, with this control as sender and null event
			// arguments.
			ScmEventMediator.DefaultInstance.OnVersionIdPreferencesChangedEvent(this, null);
		}
	}
}
