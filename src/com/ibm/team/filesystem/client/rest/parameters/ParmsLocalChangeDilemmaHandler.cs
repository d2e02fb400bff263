using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the parameters used by the load operation on local conflict errors
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLocalChangeDilemmaHandler")]
    public class ParmsLocalChangeDilemmaHandler
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// Instructions for general handling of local changes encountered. Possible values are the ones defined in the selection class LocalChangeInstructions.
        /// </summary>
        public string localChangeDirection;

    }
}
