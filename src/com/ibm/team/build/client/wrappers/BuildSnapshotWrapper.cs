using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// The snapshot (baseline set) a build took of its workspace: its item id, the label the
    /// build's contribution gives it, its name and the workspace that owns it.
    /// </summary>
    public class BuildSnapshotWrapper : Wrapper
    {
        private readonly string repositoryURL;

        public BuildSnapshotWrapper(string repositoryURL)
        {
            this.repositoryURL = repositoryURL;
        }

        public override string RepositoryURL
        {
            get { return repositoryURL; }
        }

        public string ItemId { get; set; }
        public string Label { get; set; }
        public string Name { get; set; }
        public string OwningWorkspaceItemId { get; set; }
    }
}
