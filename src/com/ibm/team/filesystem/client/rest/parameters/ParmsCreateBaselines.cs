using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// The parameters for creating baselines.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselines")]
    public class ParmsCreateBaselines
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// Used to specify how to pre-refresh files before creating the baselines.
        /// </summary>
        public ParmsPreOperationRefresh preoperationRefresh;

        /// <summary>
        /// Used to specify how to resolve pending changes if sandbox load is necessary.
        /// </summary>
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;

        /// <summary>
        /// control the handling of out-of-sync conditions
        /// </summary>
        public ParmsOutOfSyncInstructions outOfSyncInstructions;

        /// <summary>
        /// control the handling of any destinations that haven't opted into unattended
        ///sandbox update.
        /// </summary>
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;

        /// <summary>
        /// Used to specify how to resolve dilemmas that occur during a shared sandbox load.
        /// </summary>
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;

        /// <summary>
        /// Used to resolve possible dilemmas.
        /// </summary>
        public ParmsCreateBaselineDilemmaHandler createBaselineDilemmaHandler;

        /// <summary>
        /// The requests for the different baselines to create.
        /// </summary>
        public ParmsCreateBaselineRequest[] requests;

    }
}
