/*
 * Parameter object wrapping ParmsUndoLocalChangesRequest entries, each with its own workspace and
 * sandbox path, under shared out-of-sync, sandbox and update dilemma handlers and a nullable
 * lock-release flag.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUndoLocalChanges")]
    public class ParmsUndoLocalChanges : IValidatingParameterWrapper
    { 
        public ParmsUndoLocalChangesRequest[] undoRequests;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public Boolean? autoReleaseLocks;
    }
}
