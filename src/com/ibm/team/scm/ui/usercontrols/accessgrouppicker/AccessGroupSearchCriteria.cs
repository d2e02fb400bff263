/*
 * Holds the inputs for one access group search: the text to match, the repository to query and the
 * progress monitor to report to. The constructor sets all three, and each can be replaced
 * afterwards.
 */
using System;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    public class AccessGroupSearchCriteria
    {
        public AccessGroupSearchCriteria(string searchCriteria, ITeamRepository repository, IProgressMonitor monitor)
        {
            this.Repository = repository;
            this.SearchString = searchCriteria;
            this.Monitor = monitor;
        }

        public String SearchString
        {
            get;
            set;
        }

        public IProgressMonitor Monitor
        {
            get;
            set;
        }

        public ITeamRepository Repository
        {
            get;
            set;
        }
    }
}
