/*
 * Holds what a build overview display binds to: one BuildResultViewObject, its contributions, and
 * localized state and status text with image URIs worked out from the result's internal constants.
 * UpdateData swaps in a new result and contribution collection, then derives the state and status
 * text and images from that result. The state step reads PersonalBuild from ResultViewObject, so
 * the result has to be assigned first. Every property setter raises PropertyChanged with its own
 * name, so bound views refresh on each assignment. Adding a contribution re-sorts the collection
 * by Name, while removing one leaves the order as it is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.resources;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.wrappers;

namespace com.ibm.team.build.data
{
    public class BuildOverviewViewObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Backs BuildStatus, which holds the display text chosen by SetStatusStringAndImage, not
        /// the raw constant kept in ResultViewObject.BuildStatusInternal.
        /// </summary>
        private String buildStatusInternal;
        private String buildStateInternal;
        /// <summary>
        /// Both image fields hold absolute URI strings from BuildImageCollection.GetImageUri; the
        /// status image is the empty string when the status is not recognized.
        /// </summary>
        private string buildStateImage;
        private string buildStatusImage;
        /// <summary>
        /// Nothing in this class derives this value; it changes only through the
        /// WorkItemsReportedAgainstBuild setter.
        /// </summary>
        private string workItemsReportedAgainstBuild;

        BuildResultViewObject resultviewobject;

        /// <summary>
        /// Because this is an ObservableCollection, in-place Add, Remove and Clear notify bound
        /// lists by themselves; replacing the whole collection goes through the property and raises
        /// PropertyChanged instead.
        /// </summary>
        private ObservableCollection<BuildContributionViewObject> contributionViewObjects;

        ///////////////////////////////////////////////////
        /// Setters and getters
        ///////////////////////////////////////////////////
        public String BuildStatus
        {
            get { return this.buildStatusInternal; }

            set
            {
                this.buildStatusInternal = value;
                OnPropertyChanged("BuildStatus");
            }
        }


        public String BuildState
        {
            get { return this.buildStateInternal; }

            set
            {
                this.buildStateInternal = value;
                OnPropertyChanged("BuildState");
            }
        }

        public String BuildStateImage
        {
            get { return this.buildStateImage; }
            set
            {
                this.buildStateImage = value;
                OnPropertyChanged("BuildStateImage");
            }
        }

        public String BuildStatusImage
        {
            get { return this.buildStatusImage; }
            set
            {
                this.buildStatusImage = value;
                OnPropertyChanged("BuildStatusImage");
            }
        }

        public String WorkItemsReportedAgainstBuild
        {
            get { return this.workItemsReportedAgainstBuild; }
            set
            {
                this.workItemsReportedAgainstBuild = value;
                OnPropertyChanged("WorkItemsReportedAgainstBuild");
            }
        }

        public BuildResultViewObject ResultViewObject
        {
            get { return resultviewobject; }
            set { resultviewobject = value; OnPropertyChanged("ResultViewObject"); }
        }

        public ObservableCollection<BuildContributionViewObject> ContributionViewObjects { 
            get { return this.contributionViewObjects; }
            set { this.contributionViewObjects = value; OnPropertyChanged("ContributionViewObjects"); }
        }

        /// <summary>
        /// Starting with an empty result and an empty collection lets
        /// AddBuildContributionViewObject work before any UpdateData call.
        /// </summary>
        public BuildOverviewViewObject()
        {
            this.ResultViewObject = new BuildResultViewObject();
            this.ContributionViewObjects = new ObservableCollection<BuildContributionViewObject>();
        }

        ///////////////////////////////////////////////////
        /// Methods
        ///////////////////////////////////////////////////
        /// <summary>
        /// Update the data for the build overview view object.
        /// </summary>
        /// <param name="brViewObject">The summary view object for the build result.</param>
        /// <param name="contribsList">The contributions associated with the build result.</param>
        public void UpdateData(BuildResultViewObject brViewObject, ObservableCollection<BuildContributionViewObject> contribsList)
        {
            // Both arguments are stored as references, not copies, so later changes the caller
            // makes to contribsList show up here, and the other way round.
            this.ResultViewObject = brViewObject;
            this.ContributionViewObjects = contribsList;

            // Both internal values must be non-null, since the two helpers call Equals on them
            // directly.
            SetStateStringAndImage(this.ResultViewObject.BuildStateInternal);
            SetStatusStringAndImage(this.ResultViewObject.BuildStatusInternal);
        }

        /// <summary>
        /// Every Add is followed by a full re-sort, so bound lists see the new item appended, then
        /// a Clear and one Add per item.
        /// </summary>
        public void AddBuildContributionViewObject(BuildContributionViewObject viewObj) {
            this.ContributionViewObjects.Add(viewObj);
            SortContributionViewObjects();
        }

        public void RemoveBuildContributionViewObject(BuildContributionViewObject viewObj) {
            // Removing an item keeps the remaining items in their sorted order, so no re-sort is
            // needed here.
            this.ContributionViewObjects.Remove(viewObj);
        }

        /// <summary>
        /// This method will sort the BuildContributionViewObject list alphabetically by name.
        /// </summary>
        private void SortContributionViewObjects() {
            // ObservableCollection has no Sort, so the items are sorted in a separate List. They
            // are then cleared and re-added into the same instance, which keeps existing bindings
            // attached without raising PropertyChanged. Example: with "b" present, adding "a"
            // yields "b","a", which is rebuilt as "a","b".
            List<BuildContributionViewObject> sortList = new List<BuildContributionViewObject>();
            sortList.AddRange(ContributionViewObjects);
            ContributionViewObjects.Clear();
            sortList.Sort(
                    new ContributionViewObjectSorter());
            foreach (BuildContributionViewObject obj in sortList) {
                ContributionViewObjects.Add(obj);
            }

        }

        /// <summary>
        /// The protected event is exposed only through an explicit INotifyPropertyChanged
        /// implementation, so outside subscribers such as data binding attach through the
        /// interface, while subclasses raise it via OnPropertyChanged.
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

        /// <summary>
        /// Matches only the exact, case-sensitive strings "OK", "WARNING" and "ERROR" to localized
        /// text and an image URI. Any other value, including "ok", is shown unchanged with an empty
        /// image string.
        /// </summary>
        private void SetStatusStringAndImage(String buildStatus)
        {
            if (buildStatus.Equals("OK"))
            {
                this.BuildStatus = BuildUIResources.BuildResultOK;
                this.BuildStatusImage = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_SUCCEEDED).AbsoluteUri;
            }
            else if (buildStatus.Equals("WARNING"))
            {
                this.BuildStatus = BuildUIResources.BuildResultWarning;
                this.BuildStatusImage = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_WARNING).AbsoluteUri;
            }
            else if (buildStatus.Equals("ERROR"))
            {
                this.BuildStatus = BuildUIResources.BuildResultError;
                this.BuildStatusImage = BuildImageCollection.GetImageUri(BuildImageCollection.BUILD_FAILED).AbsoluteUri;
            }
            else
            {
                this.BuildStatus = buildStatus;
                this.BuildStatusImage = string.Empty;
            }

        }

        /// <summary>
        /// Each known state picks a localized label and either the personal or the regular image
        /// name, based on ResultViewObject.PersonalBuild. For example, STATE_INPROGRESS on a
        /// personal build gives BuildResultInProgress with BUILD_RUNNING_PERSONAL. An unknown state
        /// is shown as its raw text with the generic builds icon.
        /// </summary>
        private void SetStateStringAndImage(String buildState)
        {
            bool isPers = ResultViewObject.PersonalBuild;
            String buildStateImageName = string.Empty;
            if (buildState.Equals(BuildResultWrapper.STATE_NOTSTARTED))
            {
                this.BuildState = BuildUIResources.BuildResultNotStarted;
                buildStateImageName = isPers ? BuildImageCollection.BUILD_PENDING_PERSONAL : BuildImageCollection.BUILD_PENDING;
            }
            else if (buildState.Equals(BuildResultWrapper.STATE_COMPLETED))
            {
                this.BuildState = BuildUIResources.BuildResultCompleted;
                buildStateImageName = isPers ? BuildImageCollection.BUILD_RESULT_PERSONAL : BuildImageCollection.BUILDS_ICON;
            }
            else if (buildState.Equals(BuildResultWrapper.STATE_INCOMPLETE))
            {
                this.BuildState = BuildUIResources.BuildResultInComplete;
                buildStateImageName = isPers ? BuildImageCollection.BUILD_INCOMPLETE_PERSONAL : BuildImageCollection.BUILD_INCOMPLETE;
            }
            else if (buildState.Equals(BuildResultWrapper.STATE_INPROGRESS))
            {
                this.BuildState = BuildUIResources.BuildResultInProgress;
                buildStateImageName = isPers ? BuildImageCollection.BUILD_RUNNING_PERSONAL : BuildImageCollection.BUILD_RUNNING;
            }
            else if (buildState.Equals(BuildResultWrapper.STATE_CANCELED))
            {
                this.BuildState = BuildUIResources.BuildResultCanceled;
                buildStateImageName = isPers ? BuildImageCollection.BUILD_CANCELED_PERSONAL : BuildImageCollection.BUILD_CANCELED;
            }
            else
            {
                this.BuildState = buildState;
                buildStateImageName = BuildImageCollection.BUILDS_ICON;
            }

            // Unlike the status image, a state image URI is always set, because every branch above
            // picks an image name.
            this.BuildStateImage = BuildImageCollection.GetImageUri(buildStateImageName).AbsoluteUri;
        }
    }

    /// <summary>
    /// This class is used to sort the BuildContributionViewObjects in the Contributions table
    /// alphabetically by the Name field.
    /// </summary>
    class ContributionViewObjectSorter : IComparer<BuildContributionViewObject>
    {
        /// <summary>
        /// Uses culture-sensitive string.CompareTo. A null y.Name sorts before any non-null x.Name,
        /// and a null x.Name throws.
        /// </summary>
        public int Compare(BuildContributionViewObject x, BuildContributionViewObject y)
        {
            return x.Name.CompareTo(y.Name);
        }
    }
}
