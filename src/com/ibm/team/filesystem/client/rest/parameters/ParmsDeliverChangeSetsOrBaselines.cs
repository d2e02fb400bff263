using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// A list of change set or baseline uuids to deliver.
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsDeliverChangeSetsOrBaselines")]
    public class ParmsDeliverChangeSetsOrBaselines
        : IParameterWrapper
    {
        /// <summary>
        /// The source workspace.
        /// </summary>
        public ParmsWorkspace sourceWorkspace;

        /// <summary>
        /// The target workspace.
        /// </summary>
        public ParmsWorkspace targetWorkspace;

        /// <summary>
        /// A list of change set's item id to deliver.
        /// </summary>
        public string[] changeSetItemIds;

        /// <summary>
        /// A list of baseline's item id to deliver.
        /// </summary>
        public string[] baselineItemIds;

    }
}
