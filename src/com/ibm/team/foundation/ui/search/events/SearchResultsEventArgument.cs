/*
 * Carries the repository URL and the list of result objects handed to subscribers when a search
 * result is double-clicked; both are set once in the constructor.
 */
using com.ibm.team.foundation.ui.search.data;
using System;
using System.Collections.Generic;
namespace com.ibm.team.foundation.ui.search.events
{
    public class SearchResultsEventArgument : EventArgs
    {
        public List<ISearchResultObject> ObjectList { get; private set; }

        public string RepositoryURL { get; private set; }

        public SearchResultsEventArgument(string repositoryURL, List<ISearchResultObject> objectList)
        {
            ObjectList = objectList;
            RepositoryURL = repositoryURL;
        }
    }
}
