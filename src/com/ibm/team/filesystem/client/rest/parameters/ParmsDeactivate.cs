using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for making a component inactive in a workspace
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeactivate")]
    public class ParmsDeactivate
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The workspace in which to make the component inactive, along with the specified component item ids.
        /// </summary>
        public ParmsWorkspace[] workspaces;

    }
}
