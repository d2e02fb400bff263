/*
 * Base for search command handlers: subclasses supply the can-execute and execute logic, and reach
 * the current SearchView through the injected provider, which the SearchView property queries on
 * every access instead of caching.
 */
using System;

namespace com.ibm.team.foundation.ui.search.handlers
{
    public abstract class AbstractSearchHandler
    {
        protected readonly ISearchViewProvider searchViewProvider;
        public abstract void CmdCanExecute(object sender, EventArgs e);
        public abstract void CmdExecute(object sender, EventArgs args);

        protected AbstractSearchHandler(ISearchViewProvider searchViewProvider)
        {
            this.searchViewProvider = searchViewProvider;
        }

        protected SearchView SearchView
        {
            get { return searchViewProvider.GetSearchView(); }
        }
    }
}
