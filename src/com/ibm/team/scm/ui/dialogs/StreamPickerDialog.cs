/*
 * Lets the user pick one workspace or stream in an embedded picker and exposes the pick as
 * Selection once the action is performed. The picker is set up for the given repository and lists
 * workspaces, offering repository selection only when asked to. Selecting or clearing an entry
 * enables or disables the action button, and a double-click performs the action directly.
 */
using com.ibm.team.foundation.ui.dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using com.ibm.team.foundation.ui;

using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.client;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.dialogs
{
	/// <summary>
	/// Interaction logic for StreamPickerDialog.xaml
	/// </summary>
	public partial class StreamPickerDialog : RTCDialog
	{
		private string repositoryUrl;

		/// <summary>
		/// Hides repository selection by default.
		/// </summary>
		public StreamPickerDialog(string repositoryUrl)
			:this(repositoryUrl, false)
		{
		}

		public StreamPickerDialog(string repositoryUrl, bool showRepositorySel)
		{
			InitializeComponent();

            this.repositoryUrl = repositoryUrl;

            ButtonPanel.SetActionHandler(this);

			TeamRepositoryClient client = TeamRepositoryClient.DefaultInstance;
			ITeamRepository repo = client.GetTeamRepository(repositoryUrl);
			

			// With showRepositorySel true the user may pick from another repository;
			// LockResourcesDialog passes true and reads the repository URL back from the chosen
			// details.
			WorkspaceStreamPickerDataContext dc = new WorkspaceStreamPickerDataContext(repo, showRepositorySel /*repository selection*/, true/*workspaces*/, false/*streams of workspaces*/);
			Picker.InitPicker(dc);

			Picker.WorkspaceStreamDoubleClicked += Picker_WorkspaceStreamDoubleClicked;
			Picker.WorkspaceStreamSelected += Picker_WorkspaceStreamSelected;
			Picker.WorkspaceStreamUnselected += Picker_WorkspaceStreamUnselected;
		}

		void Picker_WorkspaceStreamDoubleClicked(object sender, EventArgs e)
		{
			PerformAction();
		}

		void Picker_WorkspaceStreamSelected(object sender, EventArgs e)
		{
			ButtonPanel.EnableActionButton = true;
		}

        public BasicWorkspaceDetails Selection { get; private set; }

        void Picker_WorkspaceStreamUnselected(object sender, EventArgs e)
		{
			ButtonPanel.EnableActionButton = false;
		}

		public override void PerformAction()
		{
			// Selection is captured before the base class handles the action, so a caller checking
			// DialogResult afterwards can read the picked entry.
			Selection = Picker.GetSelectedWorkspaceStream();

			base.PerformAction();
		}
	}
}
