using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for getting share(s) of a component
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetShares")]
    public class ParmsGetShares
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The sandbox.
        /// </summary>
        public string sandboxPath;

        /// <summary>
        /// The workspace to get the shares for.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// The item id of the component to get the shares for.
        /// </summary>
        public string componentItemId;

    }
}
