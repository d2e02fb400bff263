using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// A build definition: its item id, its id (name), the project area and process area owning
    /// it, and the status of its last completed build.
    /// </summary>
    public class BuildDefinitionWrapper : Wrapper
    {
        public BuildDefinitionWrapper(string repositoryURL, string id, string itemId, string owningProjectArea)
        {
            this.repositoryURL = repositoryURL;
            Id = id;
            ItemId = itemId;
            OwningProjectArea = owningProjectArea;
        }

        private readonly string repositoryURL;

        public override string RepositoryURL
        {
            get { return repositoryURL; }
        }
        public string ItemId { get; set; }
        public string Id { get; set; }
        public string LastStatus { get; set; }
        public string OwningProjectArea { get; set; }
        public string OwningProcessArea { get; set; }
    }
}
