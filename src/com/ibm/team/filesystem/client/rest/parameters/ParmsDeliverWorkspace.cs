using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// A deliver between two workspaces.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverWorkspace")]
    public class ParmsDeliverWorkspace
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

    }
}
