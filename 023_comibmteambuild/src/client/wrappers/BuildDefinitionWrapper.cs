namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// A build definition: its item id, its id (name), the project area and process area owning
    /// it, and the status of its last completed build.
    /// </summary>
    public class BuildDefinitionWrapper
    {
        public BuildDefinitionWrapper(string repositoryURL, string id, string itemId, string owningProjectArea)
        {
            RepositoryURL = repositoryURL;
            Id = id;
            ItemId = itemId;
            OwningProjectArea = owningProjectArea;
        }

        public string RepositoryURL { get; set; }
        public string ItemId { get; set; }
        public string Id { get; set; }
        public string LastStatus { get; set; }
        public string OwningProjectArea { get; set; }
        public string OwningProcessArea { get; set; }
    }
}
