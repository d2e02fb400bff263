/*
 * Holds only the repository URI and project area UUID for the reports area of one project, and
 * exposes the URI through the RepositoryURL override that Wrapper requires.
 */
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.reports.client.wrappers
{
    public class ReportsDomainWrapper : Wrapper
    {

        private readonly string repoURL;

        public ReportsDomainWrapper(string repoURL, string projectAreaUUID)
        {
            this.repoURL = repoURL;
            this.ProjectAreaUUID = projectAreaUUID;
        }

        public override string RepositoryURL
        {
            get
            {
                return repoURL;
            }
        }

        public string ProjectAreaUUID { get; private set; }
    }
}
