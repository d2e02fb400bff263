using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the parameters for delivering to or from a workspace, component, or change sets and baselines.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliver")]
    public class ParmsDeliver
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// Deliver unlinked changes from any deliver workspaces present.
        /// </summary>
        public ParmsDeliverWorkspace[] deliverWorkspaces;

        /// <summary>
        /// Deliver unlinked changes from any deliver components present.
        /// </summary>
        public ParmsDeliverComponents[] deliverComponents;

        /// <summary>
        /// Deliver unlinked changes from any deliver change sets present.
        /// </summary>
        public ParmsDeliverChangeSetsOrBaselines[] deliverChangeSetsOrBaselines;

        /// <summary>
        /// Used to specify the choices to select for any dilemmas encountered along the way.
        /// </summary>
        public ParmsDeliverDilemmaHandler deliverDilemmaHandler;

        /// <summary>
        /// Used to specify how to resolve pending changes if needed.
        /// </summary>
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;

        /// <summary>
        /// control the handling of out-of-sync conditions
        /// </summary>
        public ParmsOutOfSyncInstructions outOfSyncInstructions;

        /// <summary>
        /// control the handling of any destinations that haven't opted into unattended
        ///sandbox load.
        /// </summary>
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;

        /// <summary>
        /// Used to specify how to resolve dilemmas that occur during a shared sandbox load.
        /// </summary>
        public ParmsUpdateDilemmaHandler updateDilemmaHandler;

        /// <summary>
        /// Used to specify the response data that is returned.
        /// </summary>
        public ParmsStructuredResultOptions structuredResultOptions;

        /// <summary>
        /// Used to specify how to pre-refresh files before making a delivery.
        /// </summary>
        public ParmsPreOperationRefresh preoperationRefresh;

        /// <summary>
        /// The dilemma handler for the delivery history reordering, only used if the targeted workspace component doesn't allow delivery history reordering.
        /// </summary>
        public ParmsDeliveryRequiresHistoryReorderingDilemmaHandler deliveryRequiresHistoryReorderingDilemmaHandler;

        /// <summary>
        /// True to auto release any lock, default behavior is to not automatically do this
        ///@since 6.0.1
        /// </summary>
        public Nullable<bool> autoReleaseLocks;

    }
}
