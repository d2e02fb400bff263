/*
 * Handles lock searches in the search view, either from a menu command with a modal
 * LocksSearchDialog or from other code through the static DisplayFlowTargetLocks. Each constructor
 * call stores its provider in a static property shared by all instances. The static entry point
 * therefore works only after some instance exists, and it uses the provider from the most recent
 * construction. Unlike the file and baseline searches, the command needs only an active Jazz SCM
 * provider to be enabled, not a registered repository.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using com.ibm.team.filesystem.ui.searchui;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.handlers;
using com.ibm.team.foundation.ui.wpf;
using Microsoft.VisualStudio.Shell;

namespace com.ibm.team.filesystem.ui.handlers
{
    public class SearchLocksHandler : AbstractSearchHandler
    {
        /// <summary>
        /// Static, and overwritten by every constructor call, including the one
        /// DisplayFlowTargetLocks makes itself.
        /// </summary>
        private static ISearchViewProvider SearchViewProvider {get; set;}
        public SearchLocksHandler(ISearchViewProvider searchViewProvider)
            : base (searchViewProvider)
        {
            SearchViewProvider = searchViewProvider;
        }



		public override void CmdCanExecute(object sender,EventArgs e)
		{
			OleMenuCommand command = sender as OleMenuCommand;
			if (command != null)
			{
				command.Visible = true;
				command.Enabled = IsScmActive();
			}
		}
		public override void CmdExecute(object sender, EventArgs args)
        {
            var searchDialog = new LocksSearchDialog(null);
            var dialogResult = WPFUtil.ShowModalDialog(searchDialog);
            if (dialogResult == true)
            {
                DisplayResults(searchDialog.SearchRepository, searchDialog.SearchCriteria);
            }
        }
        
        private void DisplayResults(com.ibm.team.repository.common.ITeamRepository repository, com.ibm.team.scm.common.rest.ParmsLockSearchCriteria searchCriteria)
        {
            var view = SearchView;
            if (view != null)
            {
                var resultListView = new LocksResultsListView(view);
                view.SetActivePage(resultListView);
                view.ShowResults(new LocksSearchData(LocksResultsListView.ID, searchCriteria, repository));
            }
        }

		/// <summary>
		/// Builds a short-lived handler around the stored provider and shows the locks for the
		/// given stream-to-repository map. If no handler has been constructed yet, the call does
		/// nothing.
		/// </summary>
		public static void DisplayFlowTargetLocks(System.Collections.Generic.IDictionary<string,string> streamRepoMap)
		{
			if(SearchViewProvider != null )
			{
				new SearchLocksHandler(SearchViewProvider).Display(streamRepoMap);
			}
		}
		
		private void Display(System.Collections.Generic.IDictionary<string,string> streamRepoMap)
		{
			var view = SearchView;
			if (view != null)
			{
				var resultListView = new LocksResultsListView(view);
				view.SetActivePage(resultListView);
				view.ShowResults(new LocksSearchData(LocksResultsListView.ID, streamRepoMap));
			}
		}
		
		private bool IsScmActive()
		{
			com.ibm.team.scm.ui.IJazzScmSearchProvider jazzScmSearchProvider = searchViewProvider as com.ibm.team.scm.ui.IJazzScmSearchProvider;
			return jazzScmSearchProvider != null 
				&& jazzScmSearchProvider.IsJazzScmActive();
		}
    }
}
