/*
 * Identifies a project area by repository URL and item id, and can optionally carry the matching
 * working copy.
 */
namespace com.ibm.team.process.common.wrapper
{
    using com.ibm.team.foundation.core.wrappers;
    using System;

    public class ProjectAreaWrapper :Wrapper
    {
        private readonly string repositoryURL;

        public string ItemId
        {
            get;
            private set;
        }

        public ProjectAreaWorkingCopy PaCopy
        {
            get;
            private set;
        }

        /// <summary>
        /// Runs the base class's AssertNotNullOrEmpty on the URL and the item id before storing
        /// anything. paCopy is stored without a check and may be null.
        /// </summary>
        public ProjectAreaWrapper(String repoURL, String itemId, ProjectAreaWorkingCopy paCopy)
        {
            AssertNotNullOrEmpty("Repository URL should not be null or empty", repoURL);
            AssertNotNullOrEmpty("ItemId should be null or empty", itemId);
            this.repositoryURL = repoURL;
            this.ItemId = itemId;
            this.PaCopy = paCopy;
        }


        /// <summary>
        /// Returns the URL exactly as it was passed to the constructor.
        /// </summary>
        public override string RepositoryURL
        {
            get
            {
                return this.repositoryURL;
            }
        }
    }
}
