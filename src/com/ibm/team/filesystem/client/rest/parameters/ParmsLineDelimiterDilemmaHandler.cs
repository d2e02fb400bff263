using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine general and specific instructions for change set dropping and delivery to follow in case of an error related to line delimiter use.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLineDelimiterDilemmaHandler")]
    public class ParmsLineDelimiterDilemmaHandler
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// Instructions for general handling of line delimiter errors encountered. Possible values are the ones defined in the selection class LineDelimiterErrorInstructions.
        /// </summary>
        public string generalLineDelimiterErrorInstruction;

        /// <summary>
        /// Instructions for individual line delimiter errors encountered. Leave blank to apply the same instruction to all line delimiter errors.
        /// </summary>
        public ParmsLineDelimiterErrorInstructions[] lineDelimiterErrorInstructions;

    }
}
