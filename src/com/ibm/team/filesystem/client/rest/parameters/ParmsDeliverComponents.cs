using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// A list of components's item id to deliver.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverComponents")]
    public class ParmsDeliverComponents
        : IParameterWrapper
    {
        /// <summary>
        /// The source workspace.
        /// </summary>
        public ParmsWorkspace sourceWorkspace;

        /// <summary>
        /// The target workspace.
        /// </summary>
        public ParmsWorkspace targetWorkspace;

        /// <summary>
        /// A list of components's item id to deliver.
        /// </summary>
        public string[] componentItemIds;

        /// <summary>
        /// True to do a hierarchical deliver, false otherwise.
        /// </summary>
        public bool hierarchicalDeliver;

        /// <summary>
        /// True to say the source workspace explicitly includes the given component, but in the current workspace it may either not be included or the current flow target point at something else.
        /// </summary>
        public bool sourceWorkspaceExplicit;

        /// <summary>
        /// Set to true to report the cross component information.
        /// </summary>
        public bool reportComponentOps;

    }
}
