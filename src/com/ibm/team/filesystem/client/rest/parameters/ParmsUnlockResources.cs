/*
 * Parameter object batching several ParmsUnlock entries under one lock dilemma handler.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUnlockResources")]
    public class ParmsUnlockResources : IValidatingParameterWrapper
    {
        public ParmsUnlock[] locks;
        public ParmsLockDilemmaHandler lockDilemmaHandler;
    }
}
