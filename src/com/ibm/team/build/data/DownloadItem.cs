using System;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// A downloadable item of a build result (log or artifact): file name, component
    /// (description), label, the repository content behind it and its size, when it was
    /// contributed, and its link (UrlItem).
    /// </summary>
    public class DownloadItem
    {
        public DownloadItem(string repositoryURL, string name, string description, string label, string contentId,
            long contentLength, long contributedTime, string url, URLType urlType)
        {
            RepositoryURL = repositoryURL;
            Name = name;
            Description = description;
            Label = label;
            ContentId = contentId;
            ContentLength = contentLength;
            ContributedTime = contributedTime;
            UrlItem = new URLItem(name, url, null, urlType);
        }

        public string RepositoryURL { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Label { get; private set; }
        public string ContentId { get; private set; }
        public long ContentLength { get; private set; }
        public long ContributedTime { get; private set; }
        public URLItem UrlItem { get; private set; }

        public string URL
        {
            get { return UrlItem.URL; }
        }

        /// <summary>The size in bytes, for sorting.</summary>
        public long SizeInternal
        {
            get { return ContentLength; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
