using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for retrieving a workspace's information.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetWorkspace")]
    public class ParmsGetWorkspace
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The workspace
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// Refresh the workspace before returning the results.
        /// </summary>
        public Nullable<bool> refresh;

        /// <summary>
        /// True to include the components associated with the workspace in the result.  Expensive for flow target workspaces with many components.
        /// </summary>
        public Nullable<bool> includeComponents;

        /// <summary>
        /// True to include the flow targets of the workspace.
        /// </summary>
        public Nullable<bool> includeFlowTargets;

        /// <summary>
        /// True to include the owners of the components associated with the workspace.  Expensive if too many components in flow target workspaces.
        /// </summary>
        public Nullable<bool> includeComponentOwner;

        /// <summary>
        /// True to include the read scope relationship of the components in the workspace.  Expensive for workspaces with many components.
        /// </summary>
        public Nullable<bool> includeComponentReadScope;

        /// <summary>
        /// True to include the component hierarchy.
        /// </summary>
        public Nullable<bool> includeComponentHierarchy;

        /// <summary>
        /// True to include the write scope subfolders of the components in the workspace.  Expensive for workspaces with many components.
        /// </summary>
        public Nullable<bool> includeSandboxSubfolder;

    }
}
