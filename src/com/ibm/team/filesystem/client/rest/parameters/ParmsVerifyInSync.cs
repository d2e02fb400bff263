/*
 * Parameter object naming a workspace and the component ids to check, with out-of-sync
 * instructions and a sandbox update dilemma handler.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsVerifyInSync")]
    public class ParmsVerifyInSync : IValidatingParameterWrapper
    {
	    public ParmsWorkspace workspace;
        public String[] componentItemIds;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
    }
}
