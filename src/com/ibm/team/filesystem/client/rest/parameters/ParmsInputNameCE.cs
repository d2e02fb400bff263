using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for retrieving the name of a compare editor input.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsInputNameCE")]
    public class ParmsInputNameCE
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The input id which resulted from a call to fsn_fc_allocate_CE, must not be null.
        /// </summary>
        public string inputID;

    }
}
