/*
 * Holds, as public fields, the request for duplicating change sets: the workspace, the change set
 * item ids, a work item, a comment and out-of-sync instructions. The class has no logic, and unset
 * reference fields stay null.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.workitems.rest.parameters
{
    /// <summary>
    /// Duplicates change sets; isRemoveOldChangeSets defaults to false, isDiscardOldChangeSets to
    /// false as a plain bool.
    /// </summary>
    [RestServiceName("com.ibm.team.filesystem.client.workitems.rest.parameters.ParmsDuplicateChangeSet")]
    public class ParmsDuplicateChangeSet : com.ibm.team.foundation.dtos.IValidatingParameterWrapper
    { 
        public com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspace workspace;
        public String[] changeSetItemIds;
        /// <summary>
        /// A single ParmsWorkItem, so one work item named by id and repository URI.
        /// </summary>
        public ParmsWorkItem workItem;
        public bool isDiscardOldChangeSets;
        public bool isRemoveOldChangeSets = false;
        public String comment;
        public com.ibm.team.filesystem.client.rest.parameters.ParmsOutOfSyncInstructions outOfSyncInstructions;
    }
}
