/*
 * Parameter object naming one workspace and a list of ParmsUndoChanges entries, plus out-of-sync,
 * sandbox and update dilemma handlers and a nullable lock-release flag.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsUndoCheckedInChanges")]
    public class ParmsUndoCheckedInChanges : IValidatingParameterWrapper
    { 
        public ParmsWorkspace workspace;
        public ParmsUndoChanges[] changesToUndo;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public Boolean? autoReleaseLocks;
    }
}
