namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// A build engine: item id, id (name), the project area it belongs to and its status.
    /// </summary>
    public class BuildEngineWrapper
    {
        public BuildEngineWrapper(string repositoryURL)
        {
            RepositoryURL = repositoryURL;
        }

        public string RepositoryURL { get; set; }
        public string ItemId { get; set; }
        public string Id { get; set; }
        public string EngineStatus { get; set; }
        public string OwningProjectArea { get; set; }
    }
}
