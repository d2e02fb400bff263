/*
 * Carries a workspace or stream's id, repository URL, name, stream flag and owner handle. Id and
 * URL are fixed at construction, name and stream flag change only through the two setter methods,
 * and Owner has a public setter.
 */
using com.ibm.team.repository;

namespace com.ibm.team.scm.common
{
    public class BasicWorkspaceDetails
    {
        /// <summary>
        /// Leaves id, URL, name and owner null and the stream flag false.
        /// </summary>
        public BasicWorkspaceDetails() : this(null, null, null, false, null)
        {
        }

        public BasicWorkspaceDetails(string workspaceId, string repositoryUrl, string workspaceName, bool isStream, IAuditableHandle Owner)
        {
            ItemId = workspaceId;
            this.repositoryUrl = repositoryUrl;
            Name = workspaceName;
            Stream = isStream;
            this.Owner = Owner;
        }

        public string ItemId { get; private set; }
        public string repositoryUrl { get; private set; }
        public string Name { get; private set; }
        /// <summary>
        /// False unless set to true through the constructor or setStream.
        /// </summary>
        public bool Stream { get; private set; }
        public IAuditableHandle Owner { get; set; }

        /// <summary>
        ///     Set the workspace name
        /// </summary>
        /// <param name="workspaceName">new workspace name</param>
        public void setWorkspaceName(string workspaceName)
        {
            Name = workspaceName;
        }

        /// <summary>
        ///     Set stream flag
        /// </summary>
        /// <param name="isStream">true to set the stream flag</param>
        public void setStream(bool isStream)
        {
            Stream = isStream;
        }
    }
}
