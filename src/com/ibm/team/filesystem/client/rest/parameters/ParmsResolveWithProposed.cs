/*
 * Shares its shape with ParmsResolveAsMerged but uses ParmsConflictsToResolveWithProposed entries
 * and omits the pending changes handler, the unmerged changes handler and the pre-operation
 * refresh.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsResolveWithProposed")]
    public class ParmsResolveWithProposed : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public ParmsConflictsToResolveWithProposed[] conflictsToResolve;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public String missingRequiredChangesDilemmaHandler;
    }
}
