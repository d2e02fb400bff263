/*
 * Registers a contribution for ISearchResultObject selections, but its CreateMenuItems leaves the
 * result untouched, so it adds no items. Its Searchview property fetches the search view from the
 * source control provider service.
 */
using com.ibm.team.foundation.ui.contributionloader;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.search;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.ui;
using System.Collections.Generic;


namespace com.ibm.team.scm.workitem.menucontributions
{
    class SearchResultWorkItemMenuContribution : MenuContributionExtension
    {
        private const string ID = "ChangeSet";

        public SearchResultWorkItemMenuContribution()
            : base(typeof(ISearchResultObject))
        {
        }

        /// <summary>
        /// Asks the Visual Studio global service provider for the SccProviderService and returns
        /// its search view, or null when the service cannot be obtained.
        /// </summary>
        private SearchView Searchview
        {
            get
            {
                // The as cast turns a missing service into null instead of throwing.
                var service = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SccProviderService)) as SccProviderService;
                if (service != null)
                {
                    return service.GetSearchView();
                }

                return null;
            }
        }


        /// <summary>
        /// Build the collection of menu items contributed by this extension.
        /// </summary>
        public override void CreateMenuItems(Selection selection, /*out*/ ICollection<ContributedMenuItem> result)
        {
        }
    }
}
