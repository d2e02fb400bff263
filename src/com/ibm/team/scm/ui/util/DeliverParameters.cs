/*
 * Input carried through both deliver phases: the sandbox and chosen files, the dilemma handlers
 * sent with the deliver, and preferences whose change set picker may narrow the delivery.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.scm.ui.operationparms;

namespace com.ibm.team.scm.ui.util {
    public class DeliverParameters {
        public string sandbox;
        public string[] versionables;
        public ParmsDeliverDilemmaHandler deliverDilemmaHandler;
        public ParmsPendingChangesDilemmaHandler pendingChangesDilemmaHandler;
        public ParmsOutOfSyncInstructions outOfSyncInstructions;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsDeliveryRequiresHistoryReorderingDilemmaHandler deliveryRequiresHistoryReorderingDilemmaHandler;
        public DeliverScmPreferences options;
    }
}
