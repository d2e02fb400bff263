/*
 * Holds one row of build result data: raw values copied from a BuildResultWrapper plus display
 * strings derived from them. UpdateBuildResultViewObject fills a row by calling CopyData for the
 * raw fields, then derives progress text, state and status icon paths, completion times, duration
 * text and the build label. GetBuildResultWrapper goes the other way, building a new wrapper from
 * only some of the stored fields. Most setters raise PropertyChanged, but the auto-properties and
 * DeleteAllowed do not, so bound views are not refreshed when only those change.
 */
using System;
using System.ComponentModel;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.ui.labels;

namespace com.ibm.team.build.data
{
    /// <summary>
    /// The object that is used to store/populate the build results table
    /// </summary>
    public class BuildResultViewObject : INotifyPropertyChanged
    {
        /// <summary>
        /// The icon fields hold relative paths made of "../images/" plus an image name, not
        /// absolute URIs. statusIcon stays null when GetStatusIcon finds no match.
        /// </summary>
        private String statusIcon;
        private String buildStatusInternal;
        private String stateIcon;
        private String buildStateInternal;
        private String label;
        private String progress;
        /// <summary>
        /// For these long time fields, long.MinValue means no value: CopyData and
        /// UpdateBuildResultViewObject store it when a start, completion or estimate does not
        /// apply.
        /// </summary>
        private long estimatedCompletion;
        private long startTime;
        private String duration;
        private String build;
        private String buildDefId;
        private String buildEngine;

        /// <summary>
        /// CopyData writes this field directly, so a change here never raises PropertyChanged.
        /// </summary>
        private Boolean deleteAllowed;
        private int history;
        private String tags;
        private long completionTime;
        private String requestor;
        private String fontStyle;

        public String OwningProjectAreaUUID { get; set; }
        public Boolean PersonalBuild { get; set; }

        public String RepositoryURL { get; set; }

        public String StatusIcon
        {
            get { return this.statusIcon; }
            set { this.statusIcon = value; OnPropertyChanged("StatusIcon"); }
        }

        /// <summary>
        /// Neither this property nor BuildState is set by any method in this class, and neither
        /// raises PropertyChanged.
        /// </summary>
        public String BuildStatus { get; set; }// localized build status

        public String BuildStatusInternal
        {
            get { return this.buildStatusInternal; }
            set { this.buildStatusInternal = value; OnPropertyChanged("BuildStatusInternal"); } // internal build status constant as in BuildResultWrapper
        }

        public String StateIcon
        {
            get { return this.stateIcon; }
            set { this.stateIcon = value; OnPropertyChanged("StateIcon"); }
        }

        public String BuildState { get; set; } // localized build state

        public String BuildStateInternal
        {
            get { return this.buildStateInternal; }
            set { this.buildStateInternal = value; OnPropertyChanged("BuildStateInternal"); } // internal build state constant as in BuildResultWrapper
        }

        public String Label
        {
            get { return this.label; }
            set { this.label = value; OnPropertyChanged("Label"); }
    
        }

        public String Progress
        {
            get { return this.progress; }
            set { this.progress = value; OnPropertyChanged("Progress"); }
    
        }

        public long EstimatedCompletion
        {
            get { return this.estimatedCompletion; }
            set { this.estimatedCompletion = value; OnPropertyChanged("EstimatedCompletion"); }
        }

        public long StartTime
        {
            get { return this.startTime; }
            set { this.startTime = value; OnPropertyChanged("StartTime"); }
        }

        public String Duration
        {
            get { return this.duration; }
            set { this.duration = value; OnPropertyChanged("Duration"); }
    
        }

        /// <summary>
        /// Holds the raw wrapper Duration, which UpdateBuildResultViewObject treats as
        /// milliseconds, while Duration holds the formatted text.
        /// </summary>
        public long DurationTimeStamp { get; set; }

        /// <summary>
        /// The build + requestor if this a personal build.
        /// </summary>
        public String Build
        {
            get { return this.build; }
            set { this.build = value; OnPropertyChanged("Build"); }
        }

        public String BuildDefItemId { get; set; }

        public String BuildDefId
        {
            get { return this.buildDefId; }
            set { this.buildDefId = value; OnPropertyChanged("BuildDefId"); }
        }

        public String BuildEngine
        {
            get { return this.buildEngine; }
            set { this.buildEngine = value; OnPropertyChanged("BuildEngine"); }
    
        }

        /// <summary>
        /// This is the one backed property whose setter raises no PropertyChanged.
        /// </summary>
        public Boolean DeleteAllowed
        {
            set { this.deleteAllowed = value; }
            get { return this.deleteAllowed; }
        }

        public int History
        {
            get { return this.history; }
            set { this.history = value; OnPropertyChanged("History"); }
        }

        public String Tags
        {
            get { return this.tags; }
            set { this.tags = value; OnPropertyChanged("Tags"); }
        }

        public long CompletionTime
        {
            get { return this.completionTime; }
            set { this.completionTime = value; OnPropertyChanged("CompletionTime"); }
        }

        public String TimeInQueue { get; set; }

        public String Requestor
        {
            get { return this.requestor; }
            set { this.requestor = value; OnPropertyChanged("Requestor"); }
        }

        public String ItemId { get; set; }

        public String BuildResultContributionsItemId { get; set; }

        /// <summary>
        /// Holds "Normal" or "Bold"; CopyData resets it to "Normal" and UpdateBuildResultViewObject
        /// sets "Bold" for builds in progress.
        /// </summary>
        public String FontStyle
        {
            get { return fontStyle; }
            set { this.fontStyle = value; OnPropertyChanged("FontStyle");  }
        }

        /// <summary>
        /// Copy properties from a build result wrapper into an existing BuildResultViewObject.
        /// </summary>
        /// <param name="vObj"></param>
        /// <param name="wrapper"></param>
        public static void CopyData(BuildResultViewObject vObj, BuildResultWrapper wrapper)
        {
            // Overwrites each field it copies, so a reused object keeps no stale values for these
            // fields. Progress, icons, completion times, duration and Build are left alone and are
            // only set by UpdateBuildResultViewObject.
            vObj.RepositoryURL = wrapper.RepositoryURL;
            vObj.ItemId = wrapper.ItemId;
            vObj.BuildDefItemId = wrapper.BuildDefinitonItemId;
            vObj.BuildDefId = wrapper.BuildDefinitonId;
            // Only a null label is replaced with the localized unlabeled text; an empty label is
            // kept as it is.
            vObj.Label = (wrapper.Label == null ? BuildUIResources.Unlabeled : wrapper.Label);
            vObj.BuildStateInternal = wrapper.BuildState;
            vObj.BuildStatusInternal = wrapper.BuildStatus;
            // A start time of -1 becomes long.MinValue, the same no-value marker used for the
            // completion fields.
            vObj.StartTime = (wrapper.StartTime == -1L) ? long.MinValue : wrapper.StartTime;
            vObj.Tags = wrapper.Tags;
            vObj.BuildEngine = wrapper.BuildEngineId;
            vObj.BuildResultContributionsItemId = wrapper.BuildResultContributionsItemId;
            // Scheduled builds show the localized scheduled-build text in parentheses instead of
            // the requestor.
            vObj.Requestor = (wrapper.IsScheduledBuild) ? String.Format("({0})", BuildUIResources.ScheduledBuild) : wrapper.Requestor;
            vObj.PersonalBuild = wrapper.PersonalBuild;
            // Resetting to "Normal" on every copy means a row that was bold goes back to normal
            // once the build is no longer in progress.
            vObj.FontStyle = "Normal";
            vObj.deleteAllowed = wrapper.DeleteAllowed;
            vObj.History = wrapper.History;
        }

        /// <summary>
        /// This method will return the appropriate string that represents
        /// the build progress indicator.
        /// </summary>
        /// <param name="buildState"></param>
        /// <param name="percentageComplete"></param>
        /// <param name="currentActivity"></param>
        /// <returns></returns>
        public static String GetBuildProgress(String buildState, Int64 percentageComplete, String currentActivity)
        {
            String progressStr = string.Empty;

            if (!String.IsNullOrEmpty(buildState))
            {
                if (buildState.Equals(BuildResultWrapper.STATE_NOTSTARTED))
                {
                    progressStr = BuildUIResources.BuildPending;
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_COMPLETED))
                {
                    progressStr = BuildUIResources.BuildCompleted;
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_INCOMPLETE))
                {
                    progressStr = BuildUIResources.BuildAbandoned;
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_INPROGRESS))
                {
                    progressStr = string.Format("{0}%", percentageComplete);

                    if (!String.IsNullOrEmpty(currentActivity))
                    {
                        progressStr = string.Format("{0} ({1})", progressStr, currentActivity);
                    }
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_CANCELED))
                {
                    progressStr = BuildUIResources.BuildCanceled;
                }
            }
            return progressStr;
        }

        /// <summary>
        /// This method will update the data for the BuildResultViewObject using the wrapper provided.
        /// </summary>
        /// <param name="wrapper">The data to put into the BuildResultViewObject.</param>
        /// <param name="vObj">The object to be populated.</param>
        /// <returns></returns>
        public static BuildResultViewObject UpdateBuildResultViewObject(BuildResultWrapper wrapper, BuildResultViewObject vObj)
        {
            // CopyData has to run before the bold check below, because it resets FontStyle to
            // "Normal". Returns the same object it was given.
            CopyData(vObj, wrapper);

            vObj.Progress = GetBuildProgress(wrapper.BuildState, wrapper.PercentComplete, wrapper.CurrentActivity);

            vObj.StateIcon = GetStateIcon(wrapper.BuildState, wrapper.PersonalBuild);
            vObj.StatusIcon = GetStatusIcon(wrapper.BuildStatus, wrapper.BuildState);

            // Completion time and estimated completion time
            if (wrapper.BuildState.Equals(BuildResultWrapper.STATE_NOTSTARTED))
            {
                vObj.CompletionTime = vObj.EstimatedCompletion = Int64.MinValue;
            }
            else if (wrapper.BuildState.Equals(BuildResultWrapper.STATE_INPROGRESS))
            {
                vObj.CompletionTime = vObj.EstimatedCompletion = wrapper.StartTime + wrapper.EstimatedCompletion;
            }
            else
            {
                vObj.CompletionTime = wrapper.StartTime + wrapper.Duration;
                vObj.EstimatedCompletion = Int64.MinValue;
            }

            // Duration is an integral value, so dividing by 1000 truncates before formatting:
            // 61999 becomes 61 seconds.
            vObj.Duration = DateLabelProvider.GetTimeString(TimeSpan.FromSeconds(wrapper.Duration/1000));
            vObj.DurationTimeStamp = wrapper.Duration;
            // A personal build gets its definition id followed by the localized personal-build
            // text, formatted with the requestor, in parentheses.
            vObj.Build = (wrapper.PersonalBuild) ? wrapper.BuildDefinitonId + " (" + String.Format(BuildUIResources.PersonalBuild, wrapper.Requestor) + ")" : wrapper.BuildDefinitonId;

            vObj.OwningProjectAreaUUID = wrapper.OwningProjectAreaUUID;

            // If the build is 'in progress' then the results should appear bold.
            if (BuildResultWrapper.InProgress(wrapper))
            {
                vObj.FontStyle = "Bold";
            }

            return vObj;
        }

        /// <summary>
        /// A status icon is returned only for a completed build whose status is exactly "OK",
        /// "WARNING" or "ERROR"; in every other case the result is null, so unfinished builds show
        /// no status icon.
        /// </summary>
        private static String GetStatusIcon(String buildStatus, String buildState)
        {
            String statusImage = null;
            if (!(String.IsNullOrEmpty(buildStatus)) && (BuildResultWrapper.STATE_COMPLETED.Equals(buildState)))
            {
                if (buildStatus.Equals("OK"))
                {
                    statusImage = "../images/" + @BuildImageCollection.BUILD_SUCCEEDED;
                }
                else if (buildStatus.Equals("WARNING"))
                {
                    statusImage = "../images/" + @BuildImageCollection.BUILD_WARNING;
                }
                else if (buildStatus.Equals("ERROR"))
                {
                    statusImage = "../images/" + @BuildImageCollection.BUILD_FAILED;
                }
            }

            return statusImage;
        }

        /// <summary>
        /// Starts from the generic builds icon, which remains the result for a null, empty or
        /// unrecognized state.
        /// </summary>
        private static String GetStateIcon(String buildState, Boolean personalBuild)
        {
            String stateImage = "../images/" + @BuildImageCollection.BUILDS_ICON;
            if (!(String.IsNullOrEmpty(buildState)))
            {
                if (buildState.Equals(BuildResultWrapper.STATE_NOTSTARTED))
                {
                    stateImage = (personalBuild) ? "../images/" + @BuildImageCollection.BUILD_PENDING_PERSONAL : "../images/" + @BuildImageCollection.BUILD_PENDING;
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_COMPLETED))
                {
                    stateImage = (personalBuild) ? "../images/" + @BuildImageCollection.BUILD_RESULT_PERSONAL : "../images/" + @BuildImageCollection.BUILDS_ICON;
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_INCOMPLETE))
                {
                    stateImage = (personalBuild) ? "../images/" + @BuildImageCollection.BUILD_INCOMPLETE_PERSONAL : "../images/" + @BuildImageCollection.BUILD_INCOMPLETE;
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_INPROGRESS))
                {
                    stateImage = (personalBuild) ? "../images/" + @BuildImageCollection.BUILD_RUNNING_PERSONAL : "../images/" + @BuildImageCollection.BUILD_RUNNING;
                }
                else if (buildState.Equals(BuildResultWrapper.STATE_CANCELED))
                {
                    stateImage = (personalBuild) ? "../images/" + @BuildImageCollection.BUILD_CANCELED_PERSONAL : "../images/" + @BuildImageCollection.BUILD_CANCELED;
                }
            }
            return stateImage;
        }

        /// <summary>
        /// Only these fields go back into the new wrapper. Status, times, requestor, engine,
        /// history and DeleteAllowed are not carried over, so it does not reverse everything
        /// CopyData copied.
        /// </summary>
        public BuildResultWrapper GetBuildResultWrapper()
        {
            BuildResultWrapper wrapper = new BuildResultWrapper(RepositoryURL);
            wrapper.BuildDefinitonItemId = BuildDefItemId;
            wrapper.BuildDefinitonId = BuildDefId;
            wrapper.Label = Label;
            wrapper.ItemId = ItemId;
            wrapper.BuildResultContributionsItemId = BuildResultContributionsItemId;
            wrapper.PersonalBuild = PersonalBuild;
            wrapper.OwningProjectAreaUUID = OwningProjectAreaUUID;
            wrapper.BuildState = BuildStateInternal;
            wrapper.Tags = Tags;

            return wrapper;
        }

        /// <summary>
        /// Same pattern as the other view objects: subscribers attach through
        /// INotifyPropertyChanged, and OnPropertyChanged raises nothing when no handler is
        /// attached.
        /// </summary>
        protected event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add { PropertyChanged += value; }
            remove { PropertyChanged -= value; }
        }
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
