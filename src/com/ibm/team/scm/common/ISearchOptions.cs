/*
 * Search settings, holding only the number of entries to show.
 */
namespace com.ibm.team.scm.common
{
    public interface ISearchOptions
    {
        int EntriesToShow
        {
            get;
            set;
        }
    }
}
