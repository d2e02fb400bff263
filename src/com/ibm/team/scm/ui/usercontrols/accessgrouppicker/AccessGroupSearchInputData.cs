/*
 * Carries the repository an access group picker starts from, plus a list of previously known
 * access groups. It exposes only those cached groups that belong to the repository currently being
 * searched.
 */
using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.usercontrols.accessgrouppicker
{
    class AccessGroupSearchInputData
    {

        private List<BasicAccessGroupDetails> cachedAccessGroupTargetMap;


        public AccessGroupSearchInputData(ITeamRepository repository, List<BasicAccessGroupDetails> cachedAccessGroupTargets)
        {
            this.Repository = repository;
            // Both repositories start as the same one. SearchRepository can later be changed on
            // its own, which changes what CachedAccessGroupTargets returns.
            this.SearchRepository = repository;
            this.cachedAccessGroupTargetMap = cachedAccessGroupTargets;
        }

        public ITeamRepository Repository
        {
            get;
            set;
        }

        public ITeamRepository SearchRepository
        {
            get;
            set;
        }

        public List<BasicAccessGroupDetails> CachedAccessGroupTargets
        {
            // Builds a new list on every read, keeping the entries whose repositoryUrl equals the
            // search repository's URI. The list given to the constructor must not be null.
            get
            {
                List<BasicAccessGroupDetails> cachedTargets = new List<BasicAccessGroupDetails>();
                foreach (BasicAccessGroupDetails accessGroup in this.cachedAccessGroupTargetMap)
                {
                    if (accessGroup.repositoryUrl == this.SearchRepository.ConnectionInfo.RepositoryURI)
                    {
                        cachedTargets.Add(accessGroup);
                    }
                }
                return cachedTargets;
            }
        }
    }
}
