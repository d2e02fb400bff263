/*
 * Holds one build result editor's fetched result and the view objects its tabs bind to.
 * InitializeBuildResultWrapper must run first: every other method except GetBuildLabel and
 * RunSaveOperation dereferences the stored wrapper without a null check. SetTabData then builds
 * the contribution view objects, and the per-tab setters refresh those objects from the same
 * wrapper. Fetching runs on the calling thread with a progress monitor, while most updates to
 * bound objects go through the given Dispatcher. Refetching a result returns a new wrapper without
 * storing it; SetWorkItemContributionData stores it and rebuilds the two work item objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.client.wrappers.compilation;
using com.ibm.team.build.client.wrappers.tests;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;

namespace com.ibm.team.build.ui.editors.buildresult
{
    /// <summary>
    /// The data of one build result editor: the result (with its contributions and properties),
    /// fetched in the background, and the view objects each tab binds to, filled from it. The
    /// overview lists one row per kind of contribution the result has; a row's click brings its
    /// tab forward.
    /// </summary>
    internal sealed class BuildResultEditorData
    {
        private readonly BuildResultEditViewController controller;
        /// <summary>
        /// Null until InitializeBuildResultWrapper runs, and replaced by
        /// SetWorkItemContributionData.
        /// </summary>
        private BuildResultWrapper wrapper;

        public BuildResultEditorData(BuildResultEditViewController controller)
        {
            this.controller = controller;
            BrOverviewViewOject = new BuildOverviewViewObject();
            BuildResultPropertyViewObj = new BuildPropertyViewObject();
            BrActivityViewObject = new BuildActivityViewObject();
        }

        public BuildOverviewViewObject BrOverviewViewOject { get; private set; }
        public BuildPropertyViewObject BuildResultPropertyViewObj { get; private set; }
        public BuildActivityViewObject BrActivityViewObject { get; private set; }
        public LogContributionViewObject LogViewObject { get; private set; }
        public ExternalLinkContributionViewObject ExternalLinkViewObject { get; private set; }
        public ArtifactContributionViewObject ArtifactViewObject { get; private set; }
        public WorkItemViewObject WorkItemIncludedViewObj { get; private set; }
        public WorkItemViewObject WorkItemReportedViewObj { get; private set; }
        public TestsContributionViewObject TestsViewObject { get; private set; }
        public CompileContributionViewObject CompileViewObject { get; private set; }

        public BuildResultEditViewController GetController()
        {
            return controller;
        }

        public BuildResultWrapper GetBuildResultWrapper()
        {
            return wrapper;
        }

        public string GetBuildLabel()
        {
            // Null-safe, so callers can ask for a label before the fetch has finished.
            return wrapper == null ? null : wrapper.Label;
        }

        private ITeamRepository Repository()
        {
            // Looks the repository up again by the wrapper's URL each time rather than caching it;
            // throws if the wrapper is not set yet.
            return TeamRepositoryClient.DefaultInstance.GetTeamRepository(wrapper.RepositoryURL);
        }

        private List<BuildResultContributionWrapper> Contributions(string type)
        {
            // Selects the wrapper's contributions of one type; the overview rows and the log, link
            // and artifact tab setters all use this filter, so they see the same lists.
            return BuildClient.DefaultInstance.FilterBuildResultContributions(wrapper.BuildResultContributionWrappers, type, null);
        }

        /// <summary>Fetches the result with its contributions; the tabs are filled from it.</summary>
        public void InitializeBuildResultWrapper(string repositoryUrl, string resultItemId, IProgressMonitor monitor)
        {
            ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryUrl);
            // Replaces any earlier wrapper; the view objects are only refreshed by later calls to
            // the setters.
            wrapper = BuildClient.DefaultInstance.GetBuildResultWrapperWithContributions(repository, resultItemId, monitor);
        }

        /// <summary>The result fetched again (after a work item was linked to it).</summary>
        public BuildResultWrapper RefetchBuildResultWrapper(IProgressMonitor monitor)
        {
            // The new wrapper is only returned, not stored; passing it to
            // SetWorkItemContributionData makes it current.
            return BuildClient.DefaultInstance.GetBuildResultWrapperWithContributions(Repository(), wrapper.ItemId, monitor);
        }

        private ClickHandler FocusTab(string key)
        {
            // The closure captures the tab key, so each row's click brings forward its own tab.
            return delegate { controller.FocusTabItem(key); };
        }

        /// <summary>
        /// Fills the overview: the result's summary and a row for each kind of contribution it has
        /// (logs, links, downloads, work items).
        /// </summary>
        public void SetTabData(Dispatcher dispatcher, IProgressMonitor monitor)
        {
            // Only the exact status "ERROR" counts as failure; a null or any other status gives
            // success = true for the log row.
            bool success = !"ERROR".Equals(wrapper.BuildStatus);
            List<BuildResultContributionWrapper> logs = Contributions(BuildResultContributionType.Log);
            List<BuildResultContributionWrapper> links = Contributions(BuildResultContributionType.Externallink);
            List<BuildResultContributionWrapper> artifacts = Contributions(BuildResultContributionType.Artifact);
            // A view object is left null when its kind has no contributions; SetTabData skips it
            // as a row, and the tab setters check for null and do nothing.
            LogViewObject = logs.Count > 0 ? new LogContributionViewObject(logs, success, FocusTab(BuildUIResources.LogsTab)) : null;
            ExternalLinkViewObject = links.Count > 0 ? new ExternalLinkContributionViewObject(links, FocusTab(BuildUIResources.ExternalLinksTab)) : null;
            ArtifactViewObject = artifacts.Count > 0 ? new ArtifactContributionViewObject(artifacts, FocusTab(BuildUIResources.ArtifactsTab)) : null;
            // Sets the two work item view objects before the row list below reads them.
            FillWorkItems(wrapper);

            ObservableCollection<BuildContributionViewObject> rows = new ObservableCollection<BuildContributionViewObject>();
            // Fixed row order: logs, external links, artifacts, included work items, reported work
            // items. For example, a result with two logs and one reported work item gives two
            // rows, logs then reported.
            foreach (BuildContributionViewObject row in new BuildContributionViewObject[] { LogViewObject, ExternalLinkViewObject, ArtifactViewObject, WorkItemIncludedViewObj, WorkItemReportedViewObj })
            {
                if (row != null)
                {
                    rows.Add(row);
                }
            }
            // The summary is built on the calling thread; only the hand-off to the bound overview
            // runs on the dispatcher.
            BuildResultViewObject summary = BuildResultViewObject.UpdateBuildResultViewObject(wrapper, new BuildResultViewObject());
            // Invoke blocks until the UI thread has applied the update, so Worked is reported only
            // after the overview shows the data.
            dispatcher.Invoke(new Action(delegate { BrOverviewViewOject.UpdateData(summary, rows); }));
            monitor.Worked(100);
        }

        private void FillWorkItems(BuildResultWrapper result)
        {
            // Same filter as Contributions, but on the passed result, so it also works on a
            // refetched wrapper.
            List<BuildResultContributionWrapper> included = BuildClient.DefaultInstance.FilterBuildResultContributions(result.BuildResultContributionWrappers, BuildResultContributionType.WorkItemIncluded, null);
            List<BuildResultContributionWrapper> reported = BuildClient.DefaultInstance.FilterBuildResultContributions(result.BuildResultContributionWrappers, BuildResultContributionType.WorkItemReported, null);
            // The count text is the number of contributions, e.g. three included work items give
            // "3".
            WorkItemIncludedViewObj = included.Count > 0 ? new WorkItemViewObject(BuildUIResources.WorkItemsContribName, included.Count.ToString(),
                BuildResultContributionType.WorkItemIncluded, included, FocusTab(BuildUIResources.WorkItemsContribName)) : null;
            WorkItemReportedViewObj = reported.Count > 0 ? new WorkItemViewObject(BuildUIResources.WorkItemsContribName, reported.Count.ToString(),
                BuildResultContributionType.WorkItemReported, reported, FocusTab(BuildUIResources.WorkItemsContribName)) : null;
        }

        /// <summary>Takes the result fetched again and fills the work item lists from it.</summary>
        public void SetWorkItemContributionData(Dispatcher dispatcher, BuildResultWrapper result)
        {
            // Stores the refetched result so later tab setters and saves use it.
            wrapper = result;
            FillWorkItems(result);
        }

        public void SetPropertiesTabData(IProgressMonitor monitor)
        {
            // Unlike the other tab setters, this updates the bound object on the calling thread,
            // without the dispatcher.
            BuildResultPropertyViewObj.UpdateData(wrapper.BuildResultProperties);
            monitor.Worked(100);
        }

        public void SetActivitiesTabData(Dispatcher dispatcher, IProgressMonitor monitor)
        {
            // The activities are fetched on the calling thread by their own item id, then handed
            // to the UI.
            List<BuildActivityWrapper> activities = BuildClient.DefaultInstance.GetBuildActivities(Repository(), wrapper.BuildActivitiesItemId, monitor);
            // The completion state is read here so the activity view can tell a finished build
            // from one still running.
            bool complete = BuildResultWrapper.IsCompleted(wrapper);
            dispatcher.Invoke(new Action(delegate { BrActivityViewObject.UpdateData(activities, complete); }));
        }

        public void SetLogContributorTabData(Dispatcher dispatcher, IProgressMonitor monitor)
        {
            // A local copy is captured so the delegate updates this object even if SetTabData
            // replaces the property before the dispatcher runs it.
            LogContributionViewObject logs = LogViewObject;
            if (logs != null)
            {
                // The list is filtered again from the current wrapper, so it reflects a result
                // stored after SetTabData ran.
                List<BuildResultContributionWrapper> wrappers = Contributions(BuildResultContributionType.Log);
                dispatcher.Invoke(new Action(delegate { logs.UpdateData(wrappers); }));
            }
        }

        public void SetExternalLinksTabData(Dispatcher dispatcher, IProgressMonitor monitor)
        {
            // Captured locally for the same reason as the log view object above.
            ExternalLinkContributionViewObject links = ExternalLinkViewObject;
            if (links != null)
            {
                List<BuildResultContributionWrapper> wrappers = Contributions(BuildResultContributionType.Externallink);
                dispatcher.Invoke(new Action(delegate { links.UpdateData(wrappers); }));
            }
        }

        public void SetArtifactContributorTabData(Dispatcher dispatcher, IProgressMonitor monitor)
        {
            // Captured locally for the same reason as the log view object above.
            ArtifactContributionViewObject artifacts = ArtifactViewObject;
            if (artifacts != null)
            {
                List<BuildResultContributionWrapper> wrappers = Contributions(BuildResultContributionType.Artifact);
                dispatcher.Invoke(new Action(delegate { artifacts.UpdateData(wrappers); }));
            }
        }

        public List<JUnitTestComponentWrapper> GetTestContributionData(IProgressMonitor monitor)
        {
            // Fetch step for the tests tab; its result is passed to SetTestContributorData.
            return BuildClient.DefaultInstance.GetBuildResultJUnitComponents(Repository(), wrapper, monitor);
        }

        public void SetTestContributorData(Dispatcher dispatcher, List<JUnitTestComponentWrapper> components)
        {
            // Each call builds a new view object, replacing the one from an earlier call.
            TestsViewObject = new TestsContributionViewObject(components);
        }

        public List<CompileComponentWrapper> GetCompileContributionData(IProgressMonitor monitor)
        {
            // Fetch step for the compile tab; its result is passed to SetCompileContributorData.
            return BuildClient.DefaultInstance.GetBuildResultCompileContributions(Repository(), wrapper, monitor);
        }

        public void SetCompileContributorData(Dispatcher dispatcher, List<CompileComponentWrapper> components)
        {
            // Each call builds a new view object, replacing the one from an earlier call.
            CompileViewObject = new CompileContributionViewObject(components);
        }

        /// <summary>Adds a row another part contributes (workspace, snapshot...) to the overview.</summary>
        public void AddBuildContributionViewObject(Dispatcher dispatcher, BuildContributionViewObject obj)
        {
            // BeginInvoke queues the add and returns at once, so the row may not be present yet
            // when this method returns.
            dispatcher.BeginInvoke(new Action(delegate { BrOverviewViewOject.AddBuildContributionViewObject(obj); }));
        }

        /// <summary>Saves the overview's edits: the result's tags.</summary>
        public void RunSaveOperation()
        {
            // Nothing is saved before the result has been fetched.
            if (wrapper == null)
            {
                return;
            }
            // Sends the tags currently in the overview's result view object to the server, keyed
            // by the result's item id.
            BuildClient.DefaultInstance.TagBuildResult(Repository(), wrapper.ItemId, BrOverviewViewOject.ResultViewObject.Tags);
        }
    }
}
