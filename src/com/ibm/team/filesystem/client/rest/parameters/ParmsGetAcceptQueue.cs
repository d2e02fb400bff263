using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for getting a page of the accept queue for a stream's component
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetAcceptQueue")]
    public class ParmsGetAcceptQueue
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The workspace to retrieve the accept queue for.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// The item id of the component to get the accept queue for.
        /// </summary>
        public string componentItemId;

        /// <summary>
        /// The page request, or null if no page has been requested yet.
        /// </summary>
        public ParmsIndexedPageDescriptor acceptQueuePageDescriptor;

    }
}
