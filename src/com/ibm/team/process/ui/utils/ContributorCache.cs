/*
 * Keeps a process-wide cache of contributors per repository, keyed by the repository URI string.
 * The single instance is created lazily by DefaultInstance. Its constructor subscribes to the
 * repository logout event, so a repository's list is dropped when that repository logs out.
 * AddContributor creates a repository's list on first use and skips contributors whose ItemId is
 * already present. GetContributors hands back an array copy, or null for an unknown or null URL.
 */
using System.Collections.Generic;
using com.ibm.team.process.common.wrapper;
using com.ibm.team.repository.common;
using com.ibm.team.repository.client;

namespace com.ibm.team.process.ui.utils
{
    public class ContributorCache
    {
        /// <summary>
        /// Created on first access to DefaultInstance, with lockClass held, and then reused.
        /// </summary>
        private static ContributorCache instance;
        private static readonly object lockClass = new object();
        /// <summary>
        /// Guards contributorMap in AddContributor and in the logout handler.
        /// </summary>
        private readonly object lockInstance = new object();

        // Stores a list of contributors for a repo
        private IDictionary<string, List<ContributorWrapper>> contributorMap;

        private ContributorCache()
        {
            // Starts with room for one repository and grows as other URLs are added.
            contributorMap = new Dictionary<string, List<ContributorWrapper>>(1);
            // register for when a repository is being logged out. At that time, clear the cache entry for that repo
            TeamPlatform.GetTeamRepositoryEventMediator().RepositoryLoggedOut += ContributorCache_RepositoryLoggedOut;
        }
        
        /// <summary>
        /// Runs when the team platform raises RepositoryLoggedOut. It drops that repository's whole
        /// list, so GetContributors returns null for the URI until contributors are added again. A
        /// null or empty URI is skipped, because Dictionary.Remove throws on a null key.
        /// </summary>
        private void ContributorCache_RepositoryLoggedOut(object sender, RepositoryOperationEventArgs e)
        {
            lock (lockInstance)
            {
                // remove the entry for the repo that's being logged out
                if (!string.IsNullOrEmpty(e.repository.ConnectionInfo.RepositoryURI))
                {
                    contributorMap.Remove(e.repository.ConnectionInfo.RepositoryURI);
                }
            }
        }

        public static ContributorCache DefaultInstance
        {
            get
            {
                // The lock is taken on every read, so two threads racing on first access still end
                // up sharing one instance.
                lock (lockClass)
                {
                    if (instance == null)
                    {
                        instance = new ContributorCache();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// A null URL or contributor is ignored. For example, adding the same user twice under one
        /// URL leaves a single entry, because duplicates are matched by ItemId. A list is only
        /// created while a contributor is being added to it, so stored lists are never empty.
        /// </summary>
        public void AddContributor(string repoURL, ContributorWrapper contributor)
        {
            if (repoURL != null && contributor != null)
            {
                lock (lockInstance)
                {
                    List<ContributorWrapper> contributors;
                    if (!contributorMap.ContainsKey(repoURL))
                    {
                        contributors = new List<ContributorWrapper>(1);
                        contributorMap[repoURL] = contributors;
                    }
                    else
                    {
                        contributors = contributorMap[repoURL];
                    }
                    if (contributors != null && NotContain(contributors, contributor))
                    {
                        contributors.Add(contributor);
                    }
                }
            }
        }

        public ContributorWrapper[] GetContributors(string repoURL)
        {
            if (repoURL != null && contributorMap.ContainsKey(repoURL))
            {
                List<ContributorWrapper> contributors = contributorMap[repoURL];
                // Returns a copy, so callers can change the array without touching the cached
                // list.
                return contributors.ToArray();
            }
            // Null, not an empty array, means nothing was cached for this URL.
            return null;
        }

        /// <summary>
        /// Linear scan that compares ItemId with Equals. It returns true when nothing matches,
        /// including for an empty list.
        /// </summary>
        private static bool NotContain(IEnumerable<ContributorWrapper> contributors, ContributorWrapper contributor)
        {
            foreach (ContributorWrapper wrapper in contributors)
            {
                if (wrapper.ItemId.Equals(contributor.ItemId))
                {
                    return false;
                }
            }
            
            return true;
        }
    }
}
