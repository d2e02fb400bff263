/*
 * Builds the flow-target search results: matches among the active workspace's current flow targets
 * come first, then a separator row, then repository workspaces and streams that match the text.
 * Repository hits already found locally are dropped by item id. GetStream and GetWorkspace split a
 * merged list into stream and non-stream entries and keep the separator in both.
 */
using System.Collections.Generic;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.common;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.ui.resources;

namespace com.ibm.team.scm.ui.wizards.changeflowtarget
{
    internal class FlowTargetDataHandler
    {
        private ScmClient scmclient = ScmClient.DefaultInstance;

        public List<WorkspaceViewModel> PerformSearch(string searchText, ITeamRepository repository,
            WorkspaceDTO workspaceDto, IProgressMonitor monitor)
        {
            var localMatches = new List<WorkspaceViewModel>();
            var repositoryMatches = new List<WorkspaceViewModel>();

            // Local matching needs the workspace DTO; without it only the repository results are
            // used.
            if (workspaceDto != null)
            {
                PerformLocalSearch(searchText, workspaceDto, localMatches);
            }

            // Empty or null text skips the repository query entirely, so the result then holds
            // only local matches.
            if (!string.IsNullOrEmpty(searchText))
            {
                PerformRepositorySearch(searchText, repository, repositoryMatches, monitor);
            }

            // Remove those found locally to avoid duplicates
            repositoryMatches.RemoveAll(new Predicate(localMatches).condition);

            // Concatenate the local and repository matches
            return MergeSearchResults(localMatches, repositoryMatches);
        }

        private List<WorkspaceViewModel> PerformLocalSearch(string searchText, WorkspaceDTO workspaceDto,
            List<WorkspaceViewModel> localMatches)
        {
            searchText = searchText ?? string.Empty;
            // Wildcards only matter to the repository query, so they are removed before the name
            // and owner test on existing flow targets.
            searchText = searchText.Replace("?", string.Empty).Replace("*", string.Empty);
            Workspace[] flowTargets = workspaceDto.FlowTargets;
            // A workspace with no flow targets yields an empty local list.
            if (flowTargets == null)
            {
                return localMatches;
            }

            foreach (Workspace w in flowTargets)
            {
                var wvm = new WorkspaceViewModel(w);
                if (wvm.NameContainsText(searchText) || wvm.OwnerContainsText(searchText))
                {
                    localMatches.Add(wvm);
                }
            }

            return localMatches;
        }

        private List<WorkspaceViewModel> PerformRepositorySearch(string searchText, ITeamRepository repository,
            List<WorkspaceViewModel> repositoryMatches, IProgressMonitor monitor)
        {
            searchText = searchText ?? string.Empty;
            // The text becomes a prefix pattern, e.g. "dev" becomes "dev*"; "dev*" is left
            // unchanged.
            if (!searchText.EndsWith("*"))
            {
                searchText = searchText + "*";
            }

            var list = scmclient.GetWorkspacesAndStreamsBasedOnCriteria(repository, searchText, 100, monitor);

            /* 
             * The Workspaces dropdown list User should have the option to see the 100 
             * entries workspaces/streams match based on search criteria. 
             */
            if (list != null)
            {
                // A null response or null item array leaves the repository list empty.
                if (list.Items == null)
                {
                    return repositoryMatches;
                }

                foreach (WorkspaceListItemDTO item in list.Items)
                {
                    repositoryMatches.Add(new WorkspaceViewModel(item.Workspace));
                }
            }

            return repositoryMatches;
        }

        private List<WorkspaceViewModel> MergeSearchResults(List<WorkspaceViewModel> localMatches,
            List<WorkspaceViewModel> repositoryMatches)
        {
            WorkspaceViewModel dummyWorkspace = ChangeFlowTargetConstants.DUMMY_WORKSPACE;
            // The separator is added only when repository rows exist, so a result with only local
            // matches has no separator.
            if (repositoryMatches.Count > 0)
            {
                repositoryMatches.Insert(0, dummyWorkspace);
                // Each local match is inserted at index 0, which reverses their order: local [A,
                // B] with repository [X] gives [B, A, separator, X].
                foreach (WorkspaceViewModel w in localMatches)
                {
                    repositoryMatches.Insert(0, w);
                }


                return repositoryMatches;
            }

            return localMatches;
        }

        private class Predicate
        {
            private List<WorkspaceViewModel> sublist;

            public Predicate(List<WorkspaceViewModel> sublist)
            {
                this.sublist = sublist;
            }

            /// <summary>
            /// True when any list entry has the same workspace item id; RemoveAll calls this once
            /// per repository match.
            /// </summary>
            public bool condition(WorkspaceViewModel match)
            {
                foreach (WorkspaceViewModel part in sublist)
                {
                    if (part.Workspace.ItemId.Equals(match.Workspace.ItemId))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public List<WorkspaceViewModel> GetStream(List<WorkspaceViewModel> itemsCollection,
            List<WorkspaceViewModel> allStreams)
        {
            WorkspaceViewModel dummyWorkspace = ChangeFlowTargetConstants.DUMMY_WORKSPACE;
            if (itemsCollection != null)
            {
                foreach (WorkspaceViewModel wvm in itemsCollection)
                {
                    // The separator is kept by reference in the stream list even though it is not
                    // a stream entry.
                    if (wvm.Workspace.Stream || wvm == dummyWorkspace)
                    {
                        allStreams.Add(wvm);
                    }
                }
            }
            return allStreams;
        }

        public List<WorkspaceViewModel> GetWorkspace(List<WorkspaceViewModel> itemsCollection,
            List<WorkspaceViewModel> allWorkspaces)
        {
            WorkspaceViewModel dummyWorkspace = ChangeFlowTargetConstants.DUMMY_WORKSPACE;
            // A null source list returns the supplied list unchanged, which is empty when
            // FilterItemsToDisplay passes a new one.
            if (itemsCollection != null)
            {
                foreach (WorkspaceViewModel wvm in itemsCollection)
                {
                    if (!wvm.Workspace.Stream || wvm == dummyWorkspace)
                    {
                        allWorkspaces.Add(wvm);
                    }
                }
            }
            return allWorkspaces;
        }
    }
}
