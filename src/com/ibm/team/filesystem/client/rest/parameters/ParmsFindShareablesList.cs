using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// A list of Find Shareables entries.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsFindShareablesList")]
    public class ParmsFindShareablesList
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The entries to share.
        /// </summary>
        public ParmsFindShareable[] entries;

        /// <summary>
        /// An item in the share table.
        /// </summary>
        public class ParmsFindShareable
            : IParameterWrapper
        {
            /// <summary>
            /// The workspace from which the findShareable APIs will get the state information.
            ///@since 5.0
            /// </summary>
            public ParmsWorkspace workspace;

            /// <summary>
            /// The baseline from which the findShareable APIs will get the state information.
            ///@since 5.0
            /// </summary>
            public ParmsBaseline baseline;

            /// <summary>
            /// The repository URL for the items to be shared.
            ///not required under 'clientDefault server' mode.
            ///@since 5.0
            /// </summary>
            public string repositoryURL;

            /// <summary>
            /// The component associated with the item.
            /// </summary>
            public string componentItemId;

            /// <summary>
            /// The item id of the item to be shared
            /// </summary>
            public string versionableItemId;

            /// <summary>
            /// The item type of the item to be shared.
            /// </summary>
            public string versionableItemType;

        }
    }
}
