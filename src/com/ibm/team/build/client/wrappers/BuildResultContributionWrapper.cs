using System;
using System.Collections.Generic;

namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// One contribution of a build result (log, artifact, link, test or compile summary,
    /// workspace, snapshot...): its type, label, component, content and properties.
    /// </summary>
    public class BuildResultContributionWrapper
    {
        /// <summary>The property names the editor reads off a contribution.</summary>
        public const string PROPERTY_URL = "url";
        public const string PROPERTY_FILE_NAME = "fileName";
        public const string PROPERTY_SIZE = "size";
        public const string PROPERTY_CONTRIBUTED_TIME = "contributedTime";

        /// <summary>Where the repository serves a content by its id.</summary>
        public const string CONTENT_RESOURCE = "resource/content/";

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
        public string Status { get; set; }
        public long TimeTaken { get; set; }
        public Dictionary<string, string> Properties { get; private set; }

        private string Property(string name)
        {
            string value;
            return Properties.TryGetValue(name, out value) && value != null ? value : string.Empty;
        }

        private long LongProperty(string name)
        {
            long value;
            return long.TryParse(Property(name), out value) ? value : 0;
        }

        /// <summary>The contribution's URL (links, work items, artifacts kept elsewhere), or "".</summary>
        public string GetUrlPropVal()
        {
            return Property(PROPERTY_URL);
        }

        public string GetFileNamePropVal()
        {
            return Property(PROPERTY_FILE_NAME);
        }

        public long GetSizePropVal()
        {
            return LongProperty(PROPERTY_SIZE);
        }

        /// <summary>When the contribution was added (milliseconds), or 0.</summary>
        public long GetContributedTimePropVal()
        {
            return LongProperty(PROPERTY_CONTRIBUTED_TIME);
        }

        /// <summary>The URL of the contribution's content in the repository, or "" when it has none.</summary>
        public string GetContentUri()
        {
            if (string.IsNullOrEmpty(ContentId))
            {
                return string.Empty;
            }
            string repository = RepositoryURL ?? string.Empty;
            if (!repository.EndsWith("/", StringComparison.Ordinal))
            {
                repository += "/";
            }
            return repository + CONTENT_RESOURCE + Uri.EscapeDataString(ContentId);
        }
    }
}
