/*
 * Holds what PreDeliverChanges gathers for the chosen files and DeliverWithDilemmas later
 * consumes.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.resource;

namespace com.ibm.team.scm.ui.util {
    public class DeliverData {
        public ResourcePropertiesDTO[] resourceProperties;
        public OutgoingFileSyncInformation[] outgoingChangeSetInformation;
        public bool AffectsMoreThanInput;
    }
}
