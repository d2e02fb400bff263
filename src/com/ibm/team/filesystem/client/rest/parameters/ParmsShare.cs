/*
 * Batches share requests with nullable overwrite and check-in flags, a multiple sandbox
 * instruction string, and sandbox update and commit dilemma handlers.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsShare")]
    public class ParmsShare : IValidatingParameterWrapper
    {
        public ParmsShareRequest[] shareRequests;
        public Boolean? overwrite;
        public Boolean? checkInNewShareChildren;
        public String multipleSandboxInstruction;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsCommitDilemmaHandler commitDilemmaHandler;
    }
}
