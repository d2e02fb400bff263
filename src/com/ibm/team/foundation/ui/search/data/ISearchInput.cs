using System.Collections.ObjectModel;
using com.ibm.team.foundation.core.operationrunner;

namespace com.ibm.team.foundation.ui.search.data
{
    /// <summary>
    /// One search shown in the search view: Compute runs the query (in the background) and fills
    /// SearchEntries; Description names the search (the result page to use).
    /// </summary>
    public interface ISearchInput
    {
        string Description { get; }

        ObservableCollection<ISearchResultObject> SearchEntries { get; }

        void Compute(IProgressMonitor monitor);
    }
}
