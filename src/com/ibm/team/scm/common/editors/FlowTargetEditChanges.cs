using System.Collections.Generic;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;

namespace com.ibm.team.scm.common.editors
{
    /// <summary>
    /// Collects the pending flow target edits from an editor. The four target properties stay null
    /// when unchanged, and the three lists start empty and are never replaced, so callers add to
    /// them in place.
    /// </summary>
    public class FlowTargetEditChanges
    {
		public FlowTargetWorkingCopy         NewDefaultIncomingFlowTarget { get; set; } // indicates non-null if there is a new default incoming target to set
        public FlowTargetWorkingCopy         NewDefaultOutgoingFlowTarget { get; set; } // indicates non-null if there is a new default outgoing target to set
		public FlowTargetWorkingCopy         NewCurrentIncomingFlowTarget { get; set; } // indicates non-null if there is a new current incoming target to set
        public FlowTargetWorkingCopy         NewCurrentOutgoingFlowTarget { get; set; } // indicates non-null if there is a new current outgoing target to set
        private List<FlowTargetWorkingCopy>  flowTargetsToRemove      = new List<FlowTargetWorkingCopy>();      // indicates non-empty if there are targets to remove
        private List<FlowTargetWorkingCopy>  flowTargetScopeChanges   = new List<FlowTargetWorkingCopy>();      // indicates non-empty if there are scope changes to targets
        private List<FlowTargetWorkingCopy>  flowTargetDirectionChanges = new List<FlowTargetWorkingCopy>();     // indicates non-empty if there are direction changes to targets
        
        public  List<FlowTargetWorkingCopy>  FlowTargetsToRemove
        {
            get { return flowTargetsToRemove; }
        }
        
        public List<FlowTargetWorkingCopy>  FlowTargetScopeChanges
        {
            get { return flowTargetScopeChanges; }
        }
        
        public List<FlowTargetWorkingCopy>  FlowTargetDirectionChanges
        {
            get { return flowTargetDirectionChanges; }
        }
        
        /// <summary>
        /// Set separately from the properties and lists, so it has to be kept consistent with them
        /// by whoever fills this object.
        /// </summary>
        public bool                          FlowTargetChangesPresent { get; set; } // Flag to indicate whether any flow target changes have been made at all in the editor
    }
}
