/*
 * Carries the parameters of a workspace query: the repository, the workspace id, and whether to
 * include components and flow targets.
 */
using System;
namespace com.ibm.team.filesystem.client
{
    public class QueryWorkspace
    {
        public String RepositoryUrl { get; set; }
        public String WorkspaceId { get; set; }
        public Boolean IncludeComponents { get; set; }
        public Boolean IncludeFlowTargets { get; set; }


        /// <summary>
        /// Stores the arguments as given, without checks, so null strings are accepted.
        /// </summary>
        public QueryWorkspace(String repositoryUrl, String workspaceId, Boolean includeComponents, Boolean includeFlowTargets)
        {
            this.RepositoryUrl = repositoryUrl;
            this.WorkspaceId = workspaceId;
            this.IncludeComponents = includeComponents;
            this.IncludeFlowTargets = includeFlowTargets;
        }
    }
}
