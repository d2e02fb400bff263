using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for deleting a given workspace, excluding any dependent jazz-based entities, such as streams.
    ///Will fail if any depending peer workspaces are provided or any unknown dependents are discovered on the workspace.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeleteWorkspace")]
    public class ParmsDeleteWorkspace
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The workspace to delete, excluding dependents. Must not be share'd. Optionally specified alongside peerWorkspace.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// Specifies the name of the <code>peerWorkspace</code> associated with the <code>workspace</code>. Will fail if other dependents are discovered.
        /// </summary>
        public ParmsWorkspace peerWorkspace;

    }
}
