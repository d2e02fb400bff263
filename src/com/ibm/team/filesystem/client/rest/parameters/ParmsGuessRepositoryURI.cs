using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for retrieving the repository URI that the repository is known with using the current connections.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGuessRepositoryURI")]
    public class ParmsGuessRepositoryURI
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The repository id of the repository to which a connection should be found.
        /// </summary>
        public string repositoryId;

    }
}
