/*
 * Carries search state: the repository, the repository to search, the selection type derived from
 * the streams-only and workspaces-only flags, and cached workspace and stream targets. The two
 * cached properties return only the entries whose repository URL equals SearchRepository's URI, so
 * changing SearchRepository changes what they return.
 */
using System.Collections.Generic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.ui.usercontrols.workspacestreampicker
{
    /// <summary>
    /// Used to pass state around from the main workspace picker to the workspace chooser dialog, 
    /// and from main screen to the workspace-comapre screen.
    /// </summary>
    class SearchInputData
    {
        /// <summary>
        /// Unfiltered lists as passed to the constructor, held by reference; the properties below
        /// read them on every get.
        /// </summary>
        List<BasicWorkspaceDetails> cachedWorkspaceTargetMap;
        List<BasicWorkspaceDetails> cachedStreamTargetMap;

        public ITeamRepository Repository { get; set; }
        public ITeamRepository SearchRepository { get; set; }

        /// <summary>
        /// Builds a new list on each get, so edits to the result don't reach the cache; a null
        /// cache or SearchRepository throws here.
        /// </summary>
        public List<BasicWorkspaceDetails> CachedWorkspaceTargets {
            get
            {
                List<BasicWorkspaceDetails> matchingWorkspaceTargets = new List<BasicWorkspaceDetails>();
                foreach (BasicWorkspaceDetails ws in cachedWorkspaceTargetMap)
                {
                    // Exact, case-sensitive string match, so a URL that differs only by a trailing
                    // slash is left out.
                    if (ws.repositoryUrl == SearchRepository.ConnectionInfo.RepositoryURI)
                    {
                        matchingWorkspaceTargets.Add(ws);
                    }
                }
                return matchingWorkspaceTargets;
            }
        }

        public List<BasicWorkspaceDetails> CachedStreamTargets
        {
            get
            {
                List<BasicWorkspaceDetails> matchingStreamTargets = new List<BasicWorkspaceDetails>();
                foreach (BasicWorkspaceDetails ws in cachedStreamTargetMap)
                {
                    if (ws.repositoryUrl == SearchRepository.ConnectionInfo.RepositoryURI)
                    {
                        matchingStreamTargets.Add(ws);
                    }
                }
                return matchingStreamTargets;
            }
        }

        public bool StreamsOnly { get; set; }
        public bool WorkspacesOnly { get; set; }
        public SelectionType SelectionType { get; set; }

        public SearchInputData(ITeamRepository repository,
            List<BasicWorkspaceDetails> cachedWorkspaceTargets, List<BasicWorkspaceDetails> cachedStreamTargets)
            : this(repository, false, false, cachedWorkspaceTargets, cachedStreamTargets)
        {
        }

        /// <summary>
        /// streamsOnly wins when both flags are true, giving STREAM; neither flag gives COMMON.
        /// </summary>
        public SearchInputData(ITeamRepository repository, bool streamsOnly, bool workspacesOnly,
            List<BasicWorkspaceDetails> cachedWorkspaceTargets, List<BasicWorkspaceDetails> cachedStreamTargets)
        {
            Repository = repository;
            // Starts equal to Repository, so the cached properties first filter by the main
            // repository.
            SearchRepository = repository;
            StreamsOnly = streamsOnly;
            WorkspacesOnly = workspacesOnly;
            if (streamsOnly)
            {
                this.SelectionType = SelectionType.STREAM;
            }
            else if (workspacesOnly)
            {
                this.SelectionType = SelectionType.WORKSPACE;
            }
            else
            {
                this.SelectionType = SelectionType.COMMON;
            }
            cachedWorkspaceTargetMap = cachedWorkspaceTargets;
            cachedStreamTargetMap = cachedStreamTargets;
        }

    }

}
