using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// Used to specify what state to take when a local change is found for a versionable in a
    /// sandbox
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLocalConflictToResolve")]
    public class ParmsLocalConflictToResolve
        : IParameterWrapper
    {
        /// <summary>
        /// The item ID of the component that contains the conflicted resource.
        /// </summary>
        public string componentItemId;

        /// <summary>
        /// Item ID of the conflicted resource.
        /// </summary>
        public string versionableItemId;

    }
}
