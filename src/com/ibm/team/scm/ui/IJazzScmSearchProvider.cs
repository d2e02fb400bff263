/*
 * Search view provider that also reports whether Jazz SCM is active.
 */
using com.ibm.team.foundation.ui.search;

namespace com.ibm.team.scm.ui
{
    public interface IJazzScmSearchProvider : ISearchViewProvider
    {
        bool IsJazzScmActive();
    }
}
