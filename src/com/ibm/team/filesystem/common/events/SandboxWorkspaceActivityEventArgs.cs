using System;

namespace com.ibm.team.filesystem.common.events
{
    /// <summary>
    /// Event Args that will be sent over to File System Explorer to manage Sandbox/Tracked Workspace Persitence
    /// </summary>
    public class SandboxWorkspaceActivityEventArgs : EventArgs
    {
        /// <summary>
        /// Only one of the two fields is set, depending on the constructor used; the other is null.
        /// </summary>
        public readonly TrackedWorkspaceData trackedWorkspace;
        public readonly FilterStorageData filterData;

        /// <summary>
        /// Constructor used for Tracked workspace events
        /// </summary>
        /// <param name="repositoryURI"></param>
        /// <param name="sandbox"></param>
        /// <param name="workspaceId"></param>
        public SandboxWorkspaceActivityEventArgs(string repositoryURI, string sandbox, string workspaceId)
        {
            this.trackedWorkspace = new TrackedWorkspaceData(sandbox, repositoryURI, workspaceId);
        }

        /// <summary>
        /// Constructor used for Sandbox filter persistence events
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="components"></param>
        /// <param name="filter"></param>
        public SandboxWorkspaceActivityEventArgs(string sandbox, string[] components, int filter)
        {
            // Filter events set only filterData.
            this.filterData = new FilterStorageData(sandbox, components, filter);
        }
    }
}
