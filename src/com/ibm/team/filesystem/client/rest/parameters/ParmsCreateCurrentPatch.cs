using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// Creates change sets (or a stashed change set) in a workspace based on flow targets or a give workspace
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateCurrentPatch")]
    public class ParmsCreateCurrentPatch
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// Provide the workspace to use currents from.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// The component to use currents from, ignored if workspace is provided.
        /// </summary>
        public string componentItemId;

        /// <summary>
        /// Provide the workspace to create the currents in, ignored if workspace and componentItemId are provided.
        /// </summary>
        public ParmsWorkspace sourceWorkspace;

        /// <summary>
        /// conflicts to resolve if required during update
        /// </summary>
        public ParmsConflictsToResolve[] conflicts;

        /// <summary>
        /// control the handling of out-of-sync conditions
        /// </summary>
        public ParmsOutOfSyncInstructions outOfSyncInstructions;

        /// <summary>
        /// Used to specify how to resolve pending changes if sandbox processing is necessary
        /// </summary>
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;

        /// <summary>
        /// control the handling of any destinations that haven't opted into unattended
        ///sandbox processing
        /// </summary>
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;

        /// <summary>
        /// Used to specify how to resolve any other dilemmas occur during a shared sandbox update
        /// </summary>
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;

        /// <summary>
        /// Used to specify how to pre-refresh files before continuing
        /// </summary>
        public ParmsPreOperationRefresh preoperationRefresh;

        /// <summary>
        /// The parameters to an external tool
        /// </summary>
        public ParmsExternalTool externalTool;

    }
}
