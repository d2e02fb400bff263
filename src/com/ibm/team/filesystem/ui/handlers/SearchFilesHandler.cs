/*
 * Runs a file search from a Visual Studio menu command in the same way as the baseline search. The
 * command is always shown and is enabled only if the Jazz SCM search provider is active and at
 * least one team repository is registered. Execution opens a modal FileSearchDialog. Accepted
 * criteria and the chosen repository are wrapped in FileSearchData and shown on a fresh
 * FileResultListView page.
 */
using System;
using System.ComponentModel.Design;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.scm.ui;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.ui.usercontrols.filesearch;
using Microsoft.VisualStudio.Shell;
using com.ibm.team.foundation.ui.wpf;

namespace com.ibm.team.filesystem.ui.handlers
{
	public class SearchFilesHandler : AbstractSearchHandler
	{
		public SearchFilesHandler(IJazzScmSearchProvider searchViewProvider)
			: base (searchViewProvider)
		{
		}

		public override void CmdCanExecute(object sender, EventArgs e)
		{
			OleMenuCommand command = sender as OleMenuCommand;
			if (command != null)
			{
				command.Visible = true;
				command.Enabled = IsScmActive() && ShouldExecute();
			}			
		}

		private static Boolean ShouldExecute()
		{
			var reposArray = com.ibm.team.repository.client.TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories();
			// A null repository array and an empty one both count as having no repositories, and
			// either one disables the command.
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

			var searchDialog = new FileSearchDialog(null);
			var dialogResult = WPFUtil.ShowModalDialog(searchDialog);
			if (dialogResult == true)
			{
				DisplayResults(searchDialog.SearchRepository, searchDialog.SearchCriteria);
			}
		}
		
		private void DisplayResults(com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.scm.service.rest.ParmsFileSearchCriteria searchCriteria)
		{
			var view = SearchView;
			// With no search view available, an accepted search is dropped without any message.
			if (view != null)
			{
				var resultListView = new FileResultListView(view);
				view.SetActivePage(resultListView);
				view.ShowResults(new FileSearchData(FileResultListView.ID, searchCriteria, repository));
			}
		}

		
	}
}
