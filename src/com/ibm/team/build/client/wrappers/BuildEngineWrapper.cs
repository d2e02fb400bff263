using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// A build engine: item id, id (name), the project area it belongs to and its status.
    /// </summary>
    public class BuildEngineWrapper : Wrapper
    {
        public BuildEngineWrapper(string repositoryURL)
        {
            this.repositoryURL = repositoryURL;
        }

        private readonly string repositoryURL;

        public override string RepositoryURL
        {
            get { return repositoryURL; }
        }
        public string ItemId { get; set; }
        public string Id { get; set; }
        public BuildEngineStatusType EngineStatus { get; set; }
        public string OwningProcessArea { get; set; }
        public string OwningProjectArea { get; set; }
    }
}
