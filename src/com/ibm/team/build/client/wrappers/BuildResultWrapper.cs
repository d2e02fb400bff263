/*
 * Carries one build result for the build views and sorts it by state. The constructor starts both
 * lists empty, so code that fills a wrapper can add contributions and properties at once. The
 * static checks compare BuildState with the state constants by ordinal, case-sensitive string
 * equality. A null wrapper, a null state or any other spelling gives false and never an exception.
 * Since each check tests different constants, a wrapper passes at most one of the pending, in
 * progress and completed checks.
 */
using System;
using System.Collections.Generic;

using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.build.client.wrappers
{
    /// <summary>
    /// A build result as the build views use it: ids, label, state and status, times (in
    /// milliseconds), the previous build and the contributions. Filled by BuildClient from the
    /// result records of the build service, or from the rows of a results list.
    /// </summary>
    public class BuildResultWrapper : Wrapper
    {
        public const string STATE_NOTSTARTED = "NOT_STARTED";
        public const string STATE_INPROGRESS = "IN_PROGRESS";
        public const string STATE_COMPLETED = "COMPLETED";
        public const string STATE_INCOMPLETE = "INCOMPLETE";
        public const string STATE_CANCELED = "CANCELED";

        /// <summary>
        /// The URL is fixed for the wrapper's life. The lists start empty, but their public setters
        /// let callers swap them for other lists later.
        /// </summary>
        public BuildResultWrapper(string repositoryURL)
        {
            this.repositoryURL = repositoryURL;
            BuildResultContributionWrappers = new List<BuildResultContributionWrapper>();
            BuildResultProperties = new List<BuildPropertyData>();
        }

        private readonly string repositoryURL;

        public override string RepositoryURL
        {
            get { return repositoryURL; }
        }
        public string ItemId { get; set; }
        public bool PersonalBuild { get; set; }
        public string BuildResultContributionsItemId { get; set; }
        public string BuildActivitiesItemId { get; set; }
        public string BuildDefinitonItemId { get; set; }
        public string BuildDefinitonId { get; set; }
        public string Label { get; set; }
        public string BuildState { get; set; }
        public string BuildStatus { get; set; }
        public string Tags { get; set; }
        public long StartTime { get; set; }
        public long Duration { get; set; }
        public long EstimatedCompletion { get; set; }
        public string OwningProjectAreaUUID { get; set; }
        public string PreviousBuild { get; set; }
        public string PreviousBuildResultContributionsItemId { get; set; }
        public string Requestor { get; set; }
        public int PercentComplete { get; set; }
        public bool IsScheduledBuild { get; set; }
        public int History { get; set; }
        public bool DeleteAllowed { get; set; }
        public string CurrentActivity { get; set; }
        public string BuildEngineId { get; set; }
        public List<BuildResultContributionWrapper> BuildResultContributionWrappers { get; set; }
        public List<BuildPropertyData> BuildResultProperties { get; set; }

        /// <summary>
        /// A build counts as completed in any of its three final states; for example 'CANCELED'
        /// gives true, while 'canceled' or null give false.
        /// </summary>
        public static bool IsCompleted(string state)
        {
            return STATE_COMPLETED.Equals(state) || STATE_INCOMPLETE.Equals(state) || STATE_CANCELED.Equals(state);
        }

        public static bool IsCompleted(BuildResultWrapper wrapper)
        {
            return wrapper != null && IsCompleted(wrapper.BuildState);
        }

        /// <summary>
        /// Pending means exactly NOT_STARTED, so a wrapper whose state was never set is neither
        /// pending, in progress nor completed.
        /// </summary>
        public static bool IsPending(BuildResultWrapper wrapper)
        {
            return wrapper != null && STATE_NOTSTARTED.Equals(wrapper.BuildState);
        }

        public static bool InProgress(BuildResultWrapper wrapper)
        {
            return wrapper != null && STATE_INPROGRESS.Equals(wrapper.BuildState);
        }
    }
}
