/*
 * Wraps a link as a repository URL, link type, item id and web URI, all fixed at construction. The
 * repository URL and link type must be non-empty, or Wrapper throws ArgumentNullException. Item id
 * and web URI may be null.
 */
using System;

namespace com.ibm.team.foundation.core.wrappers
{
    public class LinkElementWrapper : Wrapper
    {
        private readonly String repoURL;

        public String LinkType { get; private set; }

        public String ItemId { get; private set; }

        public Uri WebUri { get; private set; }

        public LinkElementWrapper(String repoURL, String linkType, String itemId, Uri webUri)
        {
            AssertNotNullOrEmpty("Repository Url", repoURL); //$NON-NLS-1$
            AssertNotNullOrEmpty("Link Type", linkType); //$NON-NLS-1$
            this.repoURL = repoURL;
            LinkType = linkType;
            ItemId = itemId;
            WebUri = webUri;
        }

        public override String RepositoryURL
        {
            get { return this.repoURL; }
        }
    }
}
