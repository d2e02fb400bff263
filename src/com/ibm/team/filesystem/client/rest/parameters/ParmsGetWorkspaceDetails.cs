using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the keys used to get workspace details
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetWorkspaceDetails")]
    public class ParmsGetWorkspaceDetails
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The list of workspaces to get details for.
        /// </summary>
        public ParmsGetWorkspace[] workspaces;

    }
}
