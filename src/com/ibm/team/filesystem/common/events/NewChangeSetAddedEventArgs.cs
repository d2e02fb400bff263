using System;

namespace com.ibm.team.filesystem.common.events
{
    /// <summary>
    /// Event Args that will be sent over to File System Explorer
    /// This event will be fired as soon as a new ChangeSet is added.
    /// </summary>
    public class NewChangeSetAddedEventArgs : EventArgs
    {
        /// <summary>
        /// ChangeSet Id
        /// </summary>
        public string ChangeSetId
        {
            get; private set;
        }
        /// <summary>
        /// ComponentId for which the changeset is added.
        /// </summary>
        public string ComponentId
        {
            get; private set;
        }
        /// <summary>
        /// Workspace Id for which the Component of the changeset is added
        /// </summary>
        public string WorkspaceId
        {
            get; private set;
        }
        /// <summary>
        /// RepositoryURL for which the changeset is added
        /// </summary>
        public string RepoURL
        {
            get; private set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="csId"></param>
        /// <param name="compId"></param>
        /// <param name="workspaceId"></param>
        /// <param name="repoURL"></param>
        public NewChangeSetAddedEventArgs(string csId, string compId, string workspaceId, string repoURL)
        {
            this.ChangeSetId = csId;
            this.ComponentId = compId;
            this.WorkspaceId = workspaceId;
            this.RepoURL = repoURL;
        }
    }   
}
