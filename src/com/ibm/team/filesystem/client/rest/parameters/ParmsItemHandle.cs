using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// A handle on a jazz item
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsItemHandle")]
    public class ParmsItemHandle
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The jazz item id.
        /// </summary>
        public string itemId;

        /// <summary>
        /// The name of the jazz item's type.
        /// </summary>
        public string itemTypeName;

        /// <summary>
        /// The namespace URI of the jazz item's type.
        /// </summary>
        public string itemTypeNamespace;

    }
}
