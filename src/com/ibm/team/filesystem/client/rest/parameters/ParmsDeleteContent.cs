using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for deleting a versionable's content.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeleteContent")]
    public class ParmsDeleteContent
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The repository url.
        /// </summary>
        public string repositoryUrl;

        /// <summary>
        /// The item's id.
        /// </summary>
        public string itemId;

        /// <summary>
        /// The item's state id whose content is to be deleted.
        /// </summary>
        public string stateId;

        /// <summary>
        /// If true then force the deletion of the state's content.
        /// </summary>
        public bool force;

    }
}
