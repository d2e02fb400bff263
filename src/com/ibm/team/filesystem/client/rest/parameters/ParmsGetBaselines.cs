using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    /// <summary>
    /// An object used to determine the pass-in parameters for getting baseline information.
    /// </summary>
    [RestServiceNameAttribute("com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines")]
    public class ParmsGetBaselines
        : IValidatingParameterWrapper,
            IParameterWrapper
    {
        /// <summary>
        /// The repository url.
        /// </summary>
        public string repositoryUrl;

        /// <summary>
        /// The requested baselineItemIds.
        /// </summary>
        public string[] baselineItemIds;

        /// <summary>
        /// The component the requested baselines were made from.
        /// </summary>
        public string componentItemId;

        /// <summary>
        /// The workspace the requested baselines were made from.
        /// </summary>
        public string workspaceItemId;

        /// <summary>
        /// The one-based index of the first baseline to return in the page.
        /// </summary>
        public Nullable<long> start;

        /// <summary>
        /// The maximum number of baselines to return.
        /// </summary>
        public Nullable<int> max;

        /// <summary>
        /// Refresh the workspace before returning the details.
        /// </summary>
        public bool refresh;

        /// <summary>
        /// The baseline name to find.
        /// </summary>
        public string baselineNameFilter;

        /// <summary>
        /// True if baseline name is case insensitive.
        /// </summary>
        public bool baselineNameIgnoreCase;

        /// <summary>
        /// The lower limit (inclusive) of the baseline creation timestamp.
        /// </summary>
        public Nullable<long> createdAfterTimestamp;

        /// <summary>
        /// The upper limit (inclusive) of the baseline creation timestamp.
        /// </summary>
        public Nullable<long> createdBeforeTimestamp;

        /// <summary>
        /// The baseline author contributor item id to find.
        /// </summary>
        public string authorContributorItemId;

    }
}
