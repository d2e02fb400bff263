/*
 * Names a sandbox path, workspace and component, with load rule serialization instructions,
 * out-of-sync instructions and a sandbox update dilemma handler for the same request.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsSandboxLoadRules")]
    public class ParmsSandboxLoadRules : IValidatingParameterWrapper
    {
        public String sandboxPath;
        public ParmsWorkspace workspace;
        public String componentItemId;
        public ParmsLoadRuleSerializationInstructions serializationInstructions;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
    }
}
