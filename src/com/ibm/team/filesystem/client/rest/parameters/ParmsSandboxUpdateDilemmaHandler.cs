/*
 * Groups a backup dilemma handler with a deleted content dilemma handler; many request types here
 * embed it as sandboxUpdateDilemmaHandler.
 */
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxUpdateDilemmaHandler")]
    public class ParmsSandboxUpdateDilemmaHandler : IValidatingParameterWrapper
    {
        public ParmsBackupDilemmaHandler backupDilemmaHandler;
        public ParmsDeletedContentDilemmaHandler deletedContentDilemmaHandler;
    }
}
