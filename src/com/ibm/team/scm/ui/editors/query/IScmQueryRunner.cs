using com.ibm.team.repository.common;
using com.ibm.team.scm.ui.searchdata;

namespace com.ibm.team.scm.ui.editors.query
{
    /// <summary>
    /// Runs an SCM query (workspace, snapshot or baseline criteria) against a repository and
    /// shows its results; the query editors are handed one to run the query being edited.
    /// </summary>
    public interface IScmQueryRunner
    {
        void RunQuery(ITeamRepository repository, AbstractSearchCriteria searchCriteria);
    }
}
