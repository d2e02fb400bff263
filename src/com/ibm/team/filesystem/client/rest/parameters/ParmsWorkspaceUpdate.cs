using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// One workspace update can carry several kinds of operations, each as an array; the handlers
    /// and options below apply to all of them.
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceUpdate")]
    public class ParmsWorkspaceUpdate : IValidatingParameterWrapper
    { 
        public ParmsWorkspaceAcceptDetailed[] workspaceAcceptDetailed; // list of workspaces to update with source and what baselines to include/exclude 
        public ParmsAcceptChangeSets[] acceptChangeSets; // list of change sets to accept and the list of workspaces to accept the change sets into
        public ParmsWorkspaceAccept[] workspaceAccept;  // list of workspaces to update with all configuration data from the source workspace (regardless of snapshot, component intersection)
        public ParmsWorkspaceReplaceWithWorkspace[] workspaceReplaceWithWorkspace; // list of workspaces to replace the specified components with the source workspace components
        public ParmsWorkspaceReplaceWithHistory[] workspaceReplaceWithHistory; // list of workspaces to replace there current configuration with a known valid static configuration (like one captured by the snapshot event) (used for undo)
        public ParmsWorkspaceReplaceWithSnapshot[] workspaceReplaceWithSnapshot; // list of workspaces to replace there components with the baseline set in the specified baselines
        public ParmsWorkspaceComponentReplaceWithBaseline[] workspaceReplaceWithBaseline; // list of workspaces and baselines to replace in the specified workspace (used for undo for revert)
        public Boolean? evaluateRequestOnly; // if evaluateRequest == true then the update is queried but not actually changed.  This is used to figure out what changes will happen in the details dialog
        public ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDilemmaHandler;
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsStructuredResultOptions structuredResultOptions;
        public ParmsPreOperationRefresh preoperationRefresh;
        /// <summary>
        /// Nullable flags distinguish unset from false.
        /// </summary>
        public Boolean? autoAcquireLocks;
        public Boolean? autoResolve;
        /// <summary>
        /// Plain bools, false unless set.
        /// </summary>
        public bool hierarchicalOperation = false;
        public bool reportDeleteDeleteConflicts = false;
    }
}
