/*
 * Names a workspace and the conflicts to resolve as merged, with out-of-sync instructions, dilemma
 * handlers and pre-operation refresh; the missing-required-changes and unmerged-changes handlers
 * are plain strings, not nested objects.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsResolveAsMerged")]
    public class ParmsResolveAsMerged : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public ParmsConflictsToResolve[] conflictsToResolve;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public String missingRequiredChangesDilemmaHandler;
        public String unmergedChangesDilemmaHandler;
        public ParmsPreOperationRefresh preoperationRefresh;
    }
}
