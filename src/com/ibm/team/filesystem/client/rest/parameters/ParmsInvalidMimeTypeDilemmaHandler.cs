using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine general instructions for change set dropping and delivery to follow in case of encountering invalid MIME types.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsInvalidMimeTypeDilemmaHandler")]
    public class ParmsInvalidMimeTypeDilemmaHandler
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// Instructions for general handling of invalid MIME types encountered. Possible values are the ones defined in the selection class InvalidMimeTypeInstructions.
        /// </summary>
        public string generalInstruction;

    }
}
