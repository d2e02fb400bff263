namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// A folder of build definitions: item id, name and the project area it belongs to.
    /// </summary>
    public class BuildFolderWrapper
    {
        public BuildFolderWrapper(string repositoryURL, string name, string itemId, string owningProjectArea)
        {
            RepositoryURL = repositoryURL;
            Name = name;
            ItemId = itemId;
            OwningProjectArea = owningProjectArea;
        }

        public string RepositoryURL { get; set; }
        public string ItemId { get; set; }
        public string Name { get; set; }
        public string OwningProjectArea { get; set; }
    }
}
