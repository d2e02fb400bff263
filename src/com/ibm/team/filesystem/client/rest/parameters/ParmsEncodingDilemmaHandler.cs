using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine general and specific instructions for change set dropping and delivery to follow in case of an encoding error.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsEncodingDilemmaHandler")]
    public class ParmsEncodingDilemmaHandler
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// Instructions for general handling of encoding errors encountered. Possible values are the ones defined in the selection class EncodingErrorInstructions.
        /// </summary>
        public string generalEncodingErrorInstruction;

        /// <summary>
        /// Use the default handling for encoding errors. Default value is true.
        /// </summary>
        public Nullable<bool> performDefaultHandling;

        /// <summary>
        /// Instructions for individual encoding errors encountered. Leave blank to apply the same instruction to all encoding errors.
        /// </summary>
        public ParmsEncodingErrorInstructions[] encodingErrorInstructions;

    }
}
