/*
 * Identifies a workspace and carries edits to it: name, description, read scope, owner, flow
 * targets to add or remove, default and current incoming and outgoing flow targets, configuration
 * and component hierarchy changes, and lock patterns.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsPutWorkspace")]
    public class ParmsPutWorkspace : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String name;
        public String description;
        public ParmsReadScope readScope;
        public String newOwnerItemId;
        public String newOwnerItemType;
        /// <summary>
        /// flowTargetsToRemove is an array of ParmsWorkspace, while flowTargets uses
        /// ParmsFlowTargetChange entries.
        /// </summary>
        public ParmsWorkspace[] flowTargetsToRemove;
        public ParmsFlowTargetChange[] flowTargets;
        public ParmsWorkspace defaultIncomingFlowTarget;
        public ParmsWorkspace defaultOutgoingFlowTarget;
        public ParmsWorkspace currentIncomingFlowTarget;
        public ParmsWorkspace currentOutgoingFlowTarget;
        public ParmsConfigurationChanges configurationChanges;
        public String exclusiveFileLockPatterns;
        public ParmsComponentHierarchyChange componentHierarchyChanges;
    }
}
