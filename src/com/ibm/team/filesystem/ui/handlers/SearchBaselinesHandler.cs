/*
 * Runs a baseline search from a Visual Studio menu command. CmdCanExecute always shows the command
 * but enables it only when the provider is a Jazz SCM search provider that reports itself active
 * and the team repository client has at least one repository. CmdExecute opens a modal
 * BaselineSearchDialog. If the dialog is accepted, DisplayResults puts a new baseline result page
 * in the search view and hands it the chosen repository and criteria.
 */
using System;
using System.ComponentModel.Design;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.searchdata;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.filesystem.ui.handlers
{
	public class SearchBaselinesHandler : AbstractSearchHandler
	{
		public SearchBaselinesHandler(IJazzScmSearchProvider searchViewProvider)
			: base(searchViewProvider)
		{
		}

		public override void CmdCanExecute(object sender, EventArgs e)
		{
			OleMenuCommand command = sender as OleMenuCommand;
			if (command != null)
			{
				command.Visible = true;
				// Visible is set in every case, so the entry stays on the menu even when it is
				// disabled.
				command.Enabled = IsScmActive() && ShouldExecute();
			}
		}

		private static Boolean ShouldExecute()
		{
			var reposArray = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
			return reposArray != null && reposArray.Length != 0;
		}

		private Boolean IsScmActive()
		{
			IJazzScmSearchProvider jazzScmSearchProvider = searchViewProvider as IJazzScmSearchProvider;
			return jazzScmSearchProvider != null
				&& jazzScmSearchProvider.IsJazzScmActive();
		}


		public override void CmdExecute(object sender, EventArgs args)
		{

			var searchDialog = new BaselineSearchDialog(null);
			var dialogResult = WPFUtil.ShowModalDialog(searchDialog);
			// Anything other than true, such as a cancelled or closed dialog, ends the command
			// without searching.
			if (dialogResult == true)
			{
				DisplayResults(searchDialog.SearchRepository, searchDialog.SearchCriteria);
			}
		}

		private void DisplayResults(com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.scm.service.rest.ParmsBaselineSearchCriteria searchCriteria)
		{
			var view = SearchView;
			if (view != null)
			{
				var resultListView = new BaselineResultListView(view);
				view.SetActivePage(resultListView);
				view.ShowResults(new BaselineSearchData(BaselineResultListView.ID, searchCriteria, repository));
			}
		}
	}
}
