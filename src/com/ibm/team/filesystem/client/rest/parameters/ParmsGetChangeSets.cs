using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for resolving a change set.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetChangeSets")]
    public class ParmsGetChangeSets
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The repository url.
        /// </summary>
        public string repositoryUrl;

        /// <summary>
        /// The item ids of the change sets to resolve.
        /// </summary>
        public string[] changeSetItemIds;

        /// <summary>
        /// The resolve settings and resulting data.
        /// </summary>
        public ParmsResolveChangeSet settings;

        /// <summary>
        /// Also include compute all the changed or related items that were changed as part of a workspace change set.
        /// </summary>
        public bool includeLinked;

    }
}
