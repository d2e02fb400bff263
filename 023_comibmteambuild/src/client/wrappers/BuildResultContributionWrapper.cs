using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// One contribution of a build result (log, artifact, link, test or compile summary,
    /// workspace, snapshot...): its type, label, component, content and properties.
    /// </summary>
    public class BuildResultContributionWrapper
    {
        public BuildResultContributionWrapper(string repositoryURL)
        {
            RepositoryURL = repositoryURL;
            Properties = new Dictionary<string, string>();
        }

        public string RepositoryURL { get; set; }
        public string ExtendedContributionTypeId { get; set; }
        public string Label { get; set; }
        public string ComponentName { get; set; }
        public string ContentId { get; set; }
        public long ContentLength { get; set; }
        public string ItemId { get; set; }
        public Dictionary<string, string> Properties { get; private set; }
    }
}
