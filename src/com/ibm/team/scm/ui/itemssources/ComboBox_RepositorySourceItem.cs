/*
 * Pairs a display name with an ITeamRepository for one combo box entry. Both values are set once
 * in the constructor and are read-only afterwards, and no change notification is raised.
 */
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.itemssources
{
    public class ComboBox_RepositorySourceItem
    {
        #region Constructors
        public ComboBox_RepositorySourceItem(string name, ITeamRepository handle)
        {
            this.name = name;
            this.handle = handle;
        }

        #endregion

        #region Properties
        private string name;
        private ITeamRepository handle;


        public string Name
        {
            get { return name; }
        }

        public ITeamRepository Handle
        {
            get { return handle; }
        }
        #endregion
    }
}
