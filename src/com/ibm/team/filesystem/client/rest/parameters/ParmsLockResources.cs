using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to wrap a list of lock operations
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsLockResources")]
    public class ParmsLockResources
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The locks to modify.
        /// </summary>
        public ParmsLock[] locks;

        /// <summary>
        /// An instruction on how to deal with dilemmas.
        /// </summary>
        public ParmsLockDilemmaHandler lockDilemmaHandler;

    }
}
