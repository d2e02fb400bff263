using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for ignoring resources from being tracked with .jazzignore lines.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsIgnoreRuleList")]
    public class ParmsIgnoreRuleList
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The workspace for which the patterns should apply, can be null.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// List of rules to apply.
        /// </summary>
        public ParmsJazzIgnoreRule[] rules;

    }
}
