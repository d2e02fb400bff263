namespace com.ibm.team.foundation.ui.search
{
    /// <summary>
    /// Gives the search handlers the search view to show their results in (the IDE opens its tool
    /// window).
    /// </summary>
    public interface ISearchViewProvider
    {
        SearchView GetSearchView();
    }
}
