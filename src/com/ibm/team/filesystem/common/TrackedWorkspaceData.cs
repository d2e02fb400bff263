namespace com.ibm.team.filesystem.common
{
    /// <summary>
    /// A workspace that a sandbox keeps track of, named by its repository and item id; kept in the
    /// sandbox history preferences.
    /// </summary>
    public class TrackedWorkspaceData
    {
        public TrackedWorkspaceData(string sandbox, string repositoryURI, string workspaceId)
        {
            Sandbox = sandbox;
            RepositoryURI = repositoryURI;
            WorkspaceId = workspaceId;
        }

        public string Sandbox { get; private set; }

        public string RepositoryURI { get; private set; }

        public string WorkspaceId { get; private set; }
    }
}
