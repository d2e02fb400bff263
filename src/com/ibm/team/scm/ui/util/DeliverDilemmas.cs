/*
 * Builds the set of dilemma handlers that a deliver passes on, with a factory for the defaults
 * used when the caller supplies none.
 */
using com.ibm.team.filesystem.client.rest.parameters;

namespace com.ibm.team.scm.ui.util {
    public class DeliverDilemmas {
        public ParmsDeliverDilemmaHandler deliverDilemmaHandler;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsDeliveryRequiresHistoryReorderingDilemmaHandler deliveryRequiresHistoryReorderingDilemmaHandler;

        /// <summary>
        /// The defaults let the deliver go on through component flows, non-default flow targets and
        /// needed history reordering, and answer "no" to the pending-changes question. The
        /// out-of-sync and sandbox-update instructions come from fresh dilemma objects.
        /// </summary>
        public static DeliverDilemmas GetDefaultDeliverDilemmas() {
            var dilemmas = new DeliverDilemmas();
            dilemmas.deliverDilemmaHandler = new ParmsDeliverDilemmaHandler { flowComponents = "continue", flowToNonDefault = "continue" };
            dilemmas.pendingChangesDilemmaHandler = new ParmsPendingChangesDilemmaHandler { pendingChangesInstruction = "no" };
            dilemmas.outOfSyncInstructions = new com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma().Instruction;
            dilemmas.sandboxUpdateDilemmaHandler = new com.ibm.team.filesystem.client.dilemma.UpdateSandboxDilemma().Instruction;
            dilemmas.deliveryRequiresHistoryReorderingDilemmaHandler = new ParmsDeliveryRequiresHistoryReorderingDilemmaHandler { deliveryRequiresHistoryReordering = "continue" };
            return dilemmas;
        }
    }
}
