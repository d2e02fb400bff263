using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine general instructions for change set dropping and delivery to follow in case of encountering invalid properties.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsInvalidPropertiesDilemmaHandler")]
    public class ParmsInvalidPropertiesDilemmaHandler
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// Instructions for general handling of invalid properties encountered. Possible values are the ones defined in the selection class InvalidPropertyInstructions.
        /// </summary>
        public string generalInstruction;

    }
}
