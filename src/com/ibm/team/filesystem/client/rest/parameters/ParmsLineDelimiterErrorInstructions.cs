using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine instructions for change set dropping and delivery to follow in case of an encounting error related to line delimiter use.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLineDelimiterErrorInstructions")]
    public class ParmsLineDelimiterErrorInstructions
        : IParameterWrapper
    {
        /// <summary>
        /// The sandbox path of the file in which line delimiters should be changed.
        /// </summary>
        public string sandboxPath;

        /// <summary>
        /// The sandbox-relative path of the file in which line delimiters should be changed.
        /// </summary>
        public string filePath;

        /// <summary>
        /// True to rewrite the file so it uses one line delimiter throughout. Null leaves the
        /// choice to the general line delimiter instruction of the owning dilemma handler.
        /// </summary>
        public Nullable<bool> forceConsistentDelimiters;

    }
}
