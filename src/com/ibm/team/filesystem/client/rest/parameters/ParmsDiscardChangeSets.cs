using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the parameters for discarding a change set or change sets in a stream or workspace
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDiscardChangeSets")]
    public class ParmsDiscardChangeSets
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The workspace to discard change sets and to be updated.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// the item ids of the change sets to be discarded.
        /// </summary>
        public string[] changeSetItemIds;

        /// <summary>
        /// control the handling of out-of-sync conditions
        /// </summary>
        public ParmsOutOfSyncInstructions outOfSyncInstructions;

        /// <summary>
        /// Used to specify how to resolve pending changes if discard change sets is necessary.
        /// </summary>
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;

        /// <summary>
        /// control the handling of any destinations that haven't opted into unattended
        ///sandbox update.
        /// </summary>
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;

        /// <summary>
        /// Used to specify how to resolve dilemmas that occur during a shared sandbox update.
        /// </summary>
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;

        /// <summary>
        /// Used to specify how to pre-refresh files before discarding change sets.
        /// </summary>
        public ParmsPreOperationRefresh preoperationRefresh;

        /// <summary>
        /// Remove the work item link after discarding the change set. (default is true).
        /// </summary>
        public Nullable<bool> removeWorkItemLinks;

        /// <summary>
        /// True to auto release any lock, default behavior is to not automatically do this
        ///@since 6.0.1
        /// </summary>
        public Nullable<bool> autoReleaseLocks;

    }
}
