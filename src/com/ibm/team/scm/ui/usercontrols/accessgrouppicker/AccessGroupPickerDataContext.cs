using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    /// <summary>
    /// What the access group picker searches: the repository whose access groups it lists.
    /// </summary>
    public class AccessGroupPickerDataContext
    {
        public AccessGroupPickerDataContext(ITeamRepository repository)
        {
            Repository = repository;
        }

        public ITeamRepository Repository { get; private set; }
    }
}
