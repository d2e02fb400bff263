using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// The parameters for creating baseline set.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsCreateBaselineSet")]
    public class ParmsCreateBaselineSet
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// Used to specify how to pre-refresh files before creating the baseline set.
        /// </summary>
        public ParmsPreOperationRefresh preoperationRefresh;

        /// <summary>
        /// Used to specify how to resolve pending changes if sandbox load is necessary.
        /// </summary>
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;

        /// <summary>
        /// Provide the workspace to create the baseline set, ignored if componentItemId is provided.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// Provide the components to create a baseline set for. If isComponentIncludesList is false then the specify list is excluded from the set instead.
        /// </summary>
        public string[] componentItemIds;

        /// <summary>
        /// True to include the specified components, false to exclude the specified components.
        /// </summary>
        public bool isComponentIncludesList;

        /// <summary>
        /// The name to give to the created baselines.
        /// </summary>
        public string name;

        /// <summary>
        /// The comment to attach to the created baselines.
        /// </summary>
        public string comment;

        /// <summary>
        /// Indicates whether  baselines should be made for components unchaged since last snapshot could be reused from the last snapshot.
        /// </summary>
        public Nullable<bool> createNewBaselines;

        /// <summary>
        /// Indicates whether  baselines should be created unconditionally.
        /// </summary>
        public Nullable<bool> forceBaselineCreation;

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
        /// Used to resolve possible dilemmas in the create baseline part of the operation.
        /// </summary>
        public ParmsCreateBaselineSetDilemmaHandler createBaselineSetDilemmaHandler;

    }
}
