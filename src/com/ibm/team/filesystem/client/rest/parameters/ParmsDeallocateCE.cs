using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the parameters for releasing the encoding dilemma handler.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeallocateCE")]
    public class ParmsDeallocateCE
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The id resulting from a previous CE allocation via fsn_fc_allocate_CE.
        /// </summary>
        public string inputID;

    }
}
