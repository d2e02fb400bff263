using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for adjusting the flow direction and/or scoping of a workspace flow target.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsFlowTargetChange")]
    public class ParmsFlowTargetChange
        : IParameterWrapper
    {
        /// <summary>
        /// The workspace.
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// Expected values are: Outgoing, Incoming or OutgoingAndIncoming.
        /// </summary>
        public string flowDirection;

        /// <summary>
        /// The a list of component's item id to be included for a flow target. Provide an empty array to include all.
        /// </summary>
        public string[] scopedComponentItemIds;

    }
}
