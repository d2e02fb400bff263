using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// A request to create a baseline.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselineRequest")]
    public class ParmsCreateBaselineRequest
        : IParameterWrapper
    {
        /// <summary>
        /// Provide the workspace to create the baseline, ignored if componentItemId is provided.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// The component's item id.
        /// </summary>
        public string componentItemId;

        /// <summary>
        /// The name to give to the created baseline.
        /// </summary>
        public string name;

        /// <summary>
        /// The comment to attach to the created baseline.
        /// </summary>
        public string comment;

    }
}
