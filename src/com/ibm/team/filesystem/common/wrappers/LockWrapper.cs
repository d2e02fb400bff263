using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// A lock held by a contributor on a file of a component in a stream.
    /// </summary>
    public class LockWrapper : Wrapper
    {
        private readonly string repositoryURL;

        public LockWrapper(string repositoryURL, string fileItemId, string name, string componentItemId, string streamItemId, string contributorItemId)
        {
            this.repositoryURL = repositoryURL;
            FileItemId = fileItemId;
            Name = name;
            ComponentItemId = componentItemId;
            StreamItemId = streamItemId;
            ContributorItemId = contributorItemId;
        }

        public override string RepositoryURL
        {
            get { return repositoryURL; }
        }

        public string FileItemId { get; private set; }

        /// <summary>The locked file's name; may be null.</summary>
        public string Name { get; private set; }

        public string ComponentItemId { get; private set; }

        public string StreamItemId { get; private set; }

        public string ContributorItemId { get; private set; }
    }
}
