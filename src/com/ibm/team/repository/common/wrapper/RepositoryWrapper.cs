/*
 * Wraps a repository URL, which is passed to the base class's AssertNotNullOrEmpty before being
 * stored, and returns it unchanged through the RepositoryURL override.
 */
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.repository.common.wrapper
{
    public class RepositoryWrapper : Wrapper
    {
        private readonly string repoURL;

        public RepositoryWrapper(string repoURL)
        {
            AssertNotNullOrEmpty("Repository URL cannot be null or empty", repoURL);
            this.repoURL = repoURL;
        }

        override public string RepositoryURL
        {
            get { return repoURL; }
        }
    }
}
