using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to request a page of items from a larger result set
    ///@since 5.0
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsIndexedPageDescriptor")]
    public class ParmsIndexedPageDescriptor
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The page-owner, or null to request a new page
        /// </summary>
        public ParmsWorkspace workspace;

        /// <summary>
        /// The component id of the component being searched for baselines.
        /// </summary>
        public string componentId;

        /// <summary>
        /// the number of items desired. 0 lets the server chose a valid page size
        /// </summary>
        public Nullable<int> pageSize;

        /// <summary>
        /// the exact index from the beginning of the result set to start at. 0 is a valid value
        /// </summary>
        public Nullable<long> startingIndex;

        /// <summary>
        /// the (if known) total item count anticipated to be returned as part of the page.
        /// </summary>
        public Nullable<long> totalSize;

        /// <summary>
        /// If the page owner remains static for enough time for the page to expire, a new page will be requested.  This is the last time the page was actively refreshed
        /// </summary>
        public Nullable<long> syncTime;

    }
}
