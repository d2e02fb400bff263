/*
 * Base type for search criteria that turn themselves into an array of criterion strings.
 */
namespace com.ibm.team.scm.ui.searchdata
{
    public abstract class AbstractSearchCriteria
    {
        public abstract string[] GetCriteriaString();
    }
}
