/*
 * Holds the settings shared by deliver operations: the dilemma handlers sent with a deliver
 * request, the delivery result, and whether locks are released after delivery. The constructor
 * gives every handler a default, so a subclass can send a request without further setup. Callers
 * may replace any handler before running.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.dilemma;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.changeset;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.filesystem.client.resources;
using com.ibm.team.scm.client;

namespace com.ibm.team.filesystem.client.operations {
    public abstract class AbstractDeliverOperation : com.ibm.team.foundation.core.operations.AbstractOperation {

		public ParmsDeliverDilemmaHandler DeliverDilemmaHandler { get; set; }
		public PendingChangesDilemma PendingChangesDilemma { get; set; }
		public OutOfSyncDilemma OutOfSyncDilemma { get; set; }
		public ParmsDeliveryRequiresHistoryReorderingDilemmaHandler HistoryDilemmaHandler { get; set; }
		public UpdateSandboxDilemma UpdateSandboxDilemma { get; set; }

		public bool flagFlowToNonDefaultTarget;
		public bool flagComponentsToFlow;
		public bool flagConfigurationsWithUnCheckedInChanges;
		public bool flagHistoryReorderingRequired;

		public DeliverResultDTO Result { get; set; }
		public bool? AutoReleaseLocks { get; private set; }

        protected AbstractDeliverOperation() {
			DeliverDilemmaHandler = DeliverDilemma.DefaultInstance;
			PendingChangesDilemma = new com.ibm.team.filesystem.client.dilemma.PendingChangesDilemma();
			OutOfSyncDilemma = new com.ibm.team.filesystem.client.dilemma.OutOfSyncDilemma();
			UpdateSandboxDilemma = new com.ibm.team.filesystem.client.dilemma.UpdateSandboxDilemma();

			HistoryDilemmaHandler = new ParmsDeliveryRequiresHistoryReorderingDilemmaHandler();
			// Deliveries that would require reordering history are cancelled unless a caller
			// changes this value.
			HistoryDilemmaHandler.deliveryRequiresHistoryReordering = "cancel";

			var autoLockOptions = ScmClient.DefaultInstance.AutoLockOptions;
			// Derived once from the client's auto-lock options at construction, so later changes
			// to those options do not affect this operation.
			AutoReleaseLocks = AutoLockDilemma.GetAutoLockAction(autoLockOptions.DeliverLockedAction, true);
		}
	}
}
