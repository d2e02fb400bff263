/*
 * Carries a list of change set ids for one repository URL, optionally with a context type and a
 * context item id. The id list is kept by reference.
 */
using System;
using System.Collections.Generic;

namespace com.ibm.team.scm.common.events
{
    public class ChangeSetOperationEventArgs : EventArgs
    {
        public List<string> ChangeSetIdList { get; private set; }
        public string RepositoryURL { get; private set; }
        public string ContextType { get; private set; }
        public string ContextItemId { get; private set; }

        /// <summary>
        /// Passes null for both context values, so handlers must allow ContextType and
        /// ContextItemId to be null.
        /// </summary>
        public ChangeSetOperationEventArgs(String repositoryURL, List<string> changeSetIdList)
            :this(repositoryURL,changeSetIdList,null,null)
        {}

        public ChangeSetOperationEventArgs(String repositoryURL, List<string> changeSetIdList,String contextType, String contextItemId)
        {
            RepositoryURL = repositoryURL;
            ChangeSetIdList = changeSetIdList;
            ContextType = contextType;
            ContextItemId = contextItemId;
        }
    }
}
