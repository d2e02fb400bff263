/*
 * Shows build results, the build queue or build activity for one repository in a list with column
 * filters, context menus, drag-out and live updates. One of four public Load methods stores a
 * BuildSearchArgs in searchArgs and calls Load, which starts an OperationRunner with a fetch
 * method and a completion callback. Definition and engine searches run in two phases: result ids
 * are fetched first, then fetched again in blocking batches of ten whose rows are appended as they
 * arrive. Queue and activity searches fetch everything in one call. searchArgs stays shared state,
 * read again by refresh, tag filtering, captions and single-result updates raised by
 * BuildsEventMediator.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;

using com.ibm.team.build.client;
using com.ibm.team.build.client.wrappers;
using com.ibm.team.build.data;
using com.ibm.team.build.resources;
using com.ibm.team.build.events;
using com.ibm.team.build.commands;
using com.ibm.team.build.util;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.usercontrols.filter;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.build.ui
{
    /// <summary>
    /// Interaction logic for BuildResultsListView.xaml
    /// </summary>
    public partial class BuildResultsListView : UserControl
    {
        #region Member variables

        /// <summary>
        /// Describes one fetch: which repository, what to search for, the optional tag filter and,
        /// for batch or single-result fetches, the exact result ids to load.
        /// </summary>
        private class BuildSearchArgs
        {
            /// <summary>
            /// The first four values select which server call is made; CANCELLED is not a search
            /// kind but a marker that the completion callbacks write into a batch's args when the
            /// user cancels, so that the batch loop can stop.
            /// </summary>
            public enum SearchTypes
            {
                DEFINITION_RESULTS,
                ENGINE_RESULTS,
                QUEUE,
                ACTIVITY,
                CANCELLED
            };

            /// <summary>
            /// The repository lookup key passed to GetTeamRepository; an empty value makes IsValid
            /// fail, so nothing is loaded.
            /// </summary>
            public String RepositoryURL { get; set; }

            /// <summary>
            /// Optional tag; when it is set, only results whose Tags text contains it as a
            /// substring are kept, and the caption mentions it.
            /// </summary>
            public String Tag { get; set; }

            /// <summary>
            /// Item id of the build definition or engine, or the project area UUID for a QUEUE
            /// search.
            /// </summary>
            public String SearchKey { get; set; }

            /// <summary>
            /// Text for captions and progress labels; it is null for QUEUE searches, whose caption
            /// format takes only the count.
            /// </summary>
            public String DisplayText { get; set; }

            public SearchTypes SearchType { get; set; }

            /// <summary>
            /// Set only for id-based fetches through GetResults: one batch of up to ten ids, or a
            /// single id for an update.
            /// </summary>
            public string[] BuildResultIds { get; set; }

            /// <summary>
            /// Checks if the Arguments are valid
            /// </summary>
            /// <returns>True- If arguments are valid</returns>
            public bool IsValid()
            {
                // Tag, DisplayText and BuildResultIds are not checked, so a queue search with a
                // null DisplayText is still valid.
                return !String.IsNullOrEmpty(RepositoryURL) && !String.IsNullOrEmpty(SearchKey);
            }

            /// <summary>
            /// Creates a copy of the argument passed
            /// </summary>
            /// <param name="oldArg">BuildSearchArgs</param>
            /// <returns>Copy of BuildSearchArgs</returns>
            public static BuildSearchArgs GetNewArgs(BuildSearchArgs oldArg)
            {
                // A null oldArg yields empty args, which fail IsValid because URL and SearchKey
                // are null.
                BuildSearchArgs args = new BuildSearchArgs();
                if (oldArg != null)
                {
                    // Only the array reference is copied, so callers that need different ids
                    // assign a new array, as UpdateBuildResult does, instead of writing into this
                    // one.
                    args.BuildResultIds = oldArg.BuildResultIds;
                    args.DisplayText = oldArg.DisplayText;
                    args.RepositoryURL = oldArg.RepositoryURL;
                    args.SearchKey = oldArg.SearchKey;
                    args.SearchType = oldArg.SearchType;
                    args.Tag = oldArg.Tag;
                }
                return args;
            }
        }

        /// <summary>
        /// The last search started through a Load method; it stays null until one is called, and
        /// while it is null RefreshView only empties the list.
        /// </summary>
        private BuildSearchArgs searchArgs = null;

        /// <summary>
        /// Backing collection for the rows; it is also the DataContext, and its default collection
        /// view carries the column filter predicate.
        /// </summary>
        ObservableCollection<BuildResultViewObject> itemsSource = new ObservableCollection<BuildResultViewObject>();

        /// <summary>
        /// Lower bound, in device-independent units, enforced on a column's width while its header
        /// gripper is dragged.
        /// </summary>
        private static readonly double MIN_WIDTH = 25;

        /// <summary>
        /// Raised with the window title, alone or followed by " - " and a status message, whenever
        /// SetLabelContent runs.
        /// </summary>
        public event EventHandler<CaptionArgs> CaptionSet;

        /// <summary>
        /// Each id-based fetch (one batch or one live update) replaces this field with a new
        /// runner, so only the latest one can be cancelled.
        /// </summary>
        private OperationRunner<BuildSearchArgs, List<BuildResultWrapper>> getBuildResultsByIdRunner;
        /// <summary>
        /// Runner for the first phase of definition and engine searches, which fetches only result
        /// ids.
        /// </summary>
        private OperationRunner<BuildSearchArgs, List<BuildResultWrapper>> getBuildResultsIncRunner;
        /// <summary>
        /// Runner for the single-call fetch used by queue and activity searches.
        /// </summary>
        private OperationRunner<BuildSearchArgs, List<BuildResultWrapper>> getBuildResultsRunner;

        /// <summary>
        /// Indicates that the view is busy processing build results.
        /// </summary>
        public static bool UnderProcessing { get; private set; }

        /// <summary>
        /// Checked when rows are added; personal builds that were filtered out are never fetched
        /// again unless the view is reloaded.
        /// </summary>
        private bool showPersonalBuilds;

        /// <summary>
        /// At most one entry per column; AddFilter replaces an existing entry, and every entry must
        /// match for a row to stay visible.
        /// </summary>
        private List<FilterData> AppliedFilters = null;

        /// <summary>
        /// Flag indicating whether the filtering is enabled.
        /// </summary>
        public bool IsFilterEnabled { get; private set; }

        /// <summary>
        /// Initializes the static processing flag.
        /// </summary>
        static BuildResultsListView()
        {
            BuildResultsListView.UnderProcessing = false;
        }

        #endregion

        #region Initializers

        /// <summary>
        /// Brings together wrapper generation, XAML parsing, child-control instantiation and property setting.
        /// </summary>
        public BuildResultsListView()
        {
            // The XAML controls must exist before the headers, buttons and handlers below are set
            // up.
            InitializeComponent();

            // Runs before IsFilterEnabled is ever set, so every dropdown header is created in the
            // disabled state (false).
            AssignColumnHeaders();

            // Cancel is enabled only while Load's runners are working and is disabled again by the
            // completion callbacks.
            Button_Cancel.IsEnabled = false;

            // Bind the ResultsList with the ObservableCollection
            this.DataContext = itemsSource;

            // Clear Search Arguments
            searchArgs = null;

            // Initialize Filters
            this.AppliedFilters = new List<FilterData>(3);

            helpBtnImage.Source = ProductHelpUtil.HelpIcon;

            helpButton.ToolTip = ProductHelpUtil.HelpToolTip;

            Button_Refresh.ToolTip = BuildUIResources.RefreshToolTip;

            Button_Cancel.ToolTip = BuildUIResources.CancelRetrievingBuilds;

            Button_ShowPB.ToolTip = BuildUIResources.ShowPersonalBuildsToolTip;

            // Personal builds are shown by default; the button and the field start in agreement so
            // the first toggle reads a consistent state.
            Button_ShowPB.IsChecked = showPersonalBuilds = true;

            // handledEventsToo is true, so the width clamp in Thumb_DragDelta runs even after the
            // column header has already handled the drag.
            buildResultsListView.AddHandler(Thumb.DragDeltaEvent, new DragDeltaEventHandler(Thumb_DragDelta), true);

            // Register for notification about changes
            BuildsEventMediator.DefaultInstance.UpdateBuildResult += UpdateBuildResult;
        }
        #endregion

        #region Input Event Handlers
        /// <summary>
        /// Opens the product help page for builds.
        /// </summary>
        private void helpButton_Click(object sender, RoutedEventArgs e)
        {
            ProductHelpUtil.ShowRTCHelp(ProductHelpUtil.HelpPage.BUILD);
        }
        /// <summary>
        /// Sets headers to the list columns.
        /// </summary>
        private void AssignColumnHeaders()
        {
            // Columns with a dropdown header can be filtered; the estimated completion, start,
            // duration and completion time columns get plain text headers and so take no filter.
            buildStateColumn.Header = CreateDropDownHeader(buildStateColumn, BuildUIResources.BuildState);
            buildStatusColumn.Header = CreateDropDownHeader(buildStatusColumn, BuildUIResources.BuildStatus);
            labelColumn.Header = CreateDropDownHeader(labelColumn, BuildUIResources.LabelLabel);
            progressColumn.Header = CreateDropDownHeader(progressColumn, BuildUIResources.ProgressLabel); ;
            estimatedCompletionColumn.Header = BuildUIResources.EstimatedCompletionLabel;
            startTimeColumn.Header = BuildUIResources.StartTimeLabel;
            durationColumn.Header = BuildUIResources.DurationLabel;
            buildColumn.Header = CreateDropDownHeader(buildColumn, BuildUIResources.BuildLabel);
            buildEngineColumn.Header = CreateDropDownHeader(buildEngineColumn, BuildUIResources.BuildEngineLabel);
            tagesColumn.Header = CreateDropDownHeader(tagesColumn, BuildUIResources.TagesLabel);
            completionTimeColumn.Header = BuildUIResources.CompletionTimeLabel;
            requestorColumn.Header = CreateDropDownHeader(requestorColumn, BuildUIResources.RequesterLabel);
        }

        /// <summary>
        /// Creates Dropdown header for the given GridView Column with the passed label name.
        /// </summary>
        /// <param name="column">GridView column</param>
        /// <param name="label">Text</param>
        /// <returns>DropdownWithHeader</returns>
        private DropdownWithHeader CreateDropDownHeader(GridViewColumn column, String label)
        {
            // The column is stored in the search box's Tag because ApplyFilterAction receives only
            // the search box as sender and reads the column back from it.
            return new DropdownWithSearchbox(label, // header
                                            this.IsFilterEnabled, // status
                                            new DropdownWithSearchbox.PerformSearchActionHandler(ApplyFilterAction), // search
                                            new DropdownWithSearchbox.ClearSearchActionHandler(ClearFilterAction) // clear
                                            )
            {
                Tag = column
            }.Dropdown; // Set Tag for back reference
        }

        /// <summary>
        /// Handles the ContextMenuEventArgs.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">ContextMenuEventArgs</param>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The context menu is rebuilt from the current selection every time it opens, and it
            // is created on first use if the XAML gave the element none.
            FrameworkElement element = sender as FrameworkElement;
            if (element == null) return;

            ContextMenu contextMenu = element.ContextMenu;
            if (null == contextMenu)
            {
                contextMenu = new ContextMenu();
                element.ContextMenu = contextMenu;
            }

            Selection buildItemWrapper;
            // When nothing is selected the wrapper stays null and ContributeItemsToContextMenu
            // receives null.
            GetWrappers(out buildItemWrapper);

            ContextMenuHelper.ContributeItemsToContextMenu(buildItemWrapper, contextMenu);
        }

        /// <summary>
        /// Gets the Wrappers.
        /// </summary>
        /// <param name="buildItemWrapper">Selection</param>
        private void GetWrappers(out Selection buildItemWrapper)
        {
            // Copies each selected row into a BuildResultWrapper and hands them over as a
            // Selection; non-row selected items are skipped.
            buildItemWrapper = null;

            if (this.buildResultsListView.SelectedItems.Count <= 0)
            {
                return;
            }

            // All items, ordered by the build result comparator.
            List<BuildResultViewObject> orderedItems = new List<BuildResultViewObject>(this.itemsSource.Count);
            // All rows, visible or not, are sorted so that GetPreviousBuild can look for a
            // predecessor even among rows hidden by a column filter.
            orderedItems.AddRange(this.itemsSource);
            orderedItems.Sort(new BuildResultViewObjComparator());

            // Capacity is only a hint; rows that are not BuildResultViewObject add nothing.
            List<BuildResultWrapper> result = new List<BuildResultWrapper>(this.buildResultsListView.SelectedItems.Count);

            foreach (object o in this.buildResultsListView.SelectedItems)
            {
                BuildResultViewObject def = o as BuildResultViewObject;
                if (def == null) continue;

                // Field by field copy of the row into a new wrapper; a field added to the view
                // object will not reach context-menu actions unless it is copied here.
                BuildResultWrapper wrapper = new BuildResultWrapper(def.RepositoryURL);
                wrapper.BuildDefinitonItemId = def.BuildDefItemId;
                wrapper.BuildDefinitonId = def.BuildDefId;
                wrapper.Label = def.Label;
                wrapper.ItemId = def.ItemId;
                wrapper.BuildResultContributionsItemId = def.BuildResultContributionsItemId;
                wrapper.PersonalBuild = def.PersonalBuild;
                wrapper.OwningProjectAreaUUID = def.OwningProjectAreaUUID;
                wrapper.BuildState = def.BuildStateInternal;
                wrapper.Tags = def.Tags;

                // Handling for previous build
                if (!def.PersonalBuild && BuildResultWrapper.IsCompleted(def.BuildStateInternal))
                {
                    // Only a completed non-personal build gets a predecessor, which the context
                    // menu actions can use to compare the two results.
                    BuildResultViewObject previous = BuildResultsListView.GetPreviousBuild(def, orderedItems);
                    if (previous != null)
                    {
                        wrapper.PreviousBuild = previous.ItemId;
                        wrapper.PreviousBuildResultContributionsItemId = previous.BuildResultContributionsItemId;
                    }
                }

                result.Add(wrapper);
            }

            // The Selection records this view as its source along with the wrappers.
            buildItemWrapper = Selection.Create<BuildResultWrapper>(this, result);
        }

        // Returns the last completed non-personal build that precedes the given build in the ordered list.
        private static BuildResultViewObject GetPreviousBuild(BuildResultViewObject obj, IEnumerable<BuildResultViewObject> objects)
        {
            // Walks the list in comparator order and remembers the last completed non-personal
            // build seen before obj. Example: with the order A (completed), B (personal,
            // completed), C (in progress), obj, the result is A. Null is returned when obj comes
            // first or is not found.
            BuildResultViewObject previous = null;
            foreach (BuildResultViewObject o in objects)
            {
                // Matching is by ItemId, not by reference, so an equal-id copy of a row is also
                // found.
                if (obj.ItemId.Equals(o.ItemId))
                {
                    // Save the previous one and return
                    return previous;
                }
                else if (!o.PersonalBuild && BuildResultWrapper.IsCompleted(o.BuildStateInternal))
                {
                    // This is a completed build, so save the previous one.
                    previous = o;
                }
            }
            // Did not find the build - return null. (Should not reach here.)
            return null;
        }

        /// <summary>
        /// Handles the Refresh Button Event.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnRefresh_Button(object sender, RoutedEventArgs e)
        {
            // Reloads the stored search; see RefreshView.
            RefreshView();
        }

        /// <summary>
        /// Handles the Cancel Button Event.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnCancel_Button(object sender, RoutedEventArgs e)
        {
            // Any runner that is still busy is cancelled; the batch runner's completion then marks
            // its args CANCELLED, which ends the batch loop in ProcessAllTopLevelResults.
            if (getBuildResultsRunner != null && getBuildResultsRunner.IsBusy)
            {
                getBuildResultsRunner.Cancel();
            }

            if (getBuildResultsIncRunner != null && getBuildResultsIncRunner.IsBusy)
            {
                getBuildResultsIncRunner.Cancel();
            }

            if (getBuildResultsByIdRunner != null && getBuildResultsByIdRunner.IsBusy)
            {
                getBuildResultsByIdRunner.Cancel();
            }
        }

        /// <summary>
        /// Handles the Personnel Build Button Event.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">RoutedEventArgs</param>
        private void OnButton_Click_ShowPB(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate state counts as unchecked.
            showPersonalBuilds = (Button_ShowPB.IsChecked == true);

            if (showPersonalBuilds)
            {
                // We might get both - personal and non personal builds from server
                // So refresh the view
                RefreshView();
            }
            else
            {
                // personal builds are not to be displayed
                // so remove from the view list directly
                RemovePersonalBuildsFromView();
            }
        }

        /// <summary>
        /// Refreshes the view
        /// </summary>
        public void RefreshView()
        {
            // The list is emptied before the validity check, so a refresh with no valid search
            // leaves an empty view.
            itemsSource.Clear();

            if (searchArgs == null || !searchArgs.IsValid())
            {
                return;
            }

            Load(searchArgs);
        }

        /// <summary>
        /// Set the current "Title" of the document of this editor.
        /// </summary>
        /// <param name="message">The text to append to the BuildResultsListView</param>
        public void SetLabelContent(String message)
        {
            // Null or empty gives the bare window title; any other text gives "Title - message".
            // GetCaptionString returns null for a CANCELLED search type, which also gives the bare
            // title.
            if (String.IsNullOrEmpty(message))
            {
                if (CaptionSet != null)
                {
                    CaptionSet(this, new CaptionArgs(BuildUIResources.ToolWindowTitle));
                }
            }
            else
            {
                if (CaptionSet != null)
                {
                    CaptionSet(this, new CaptionArgs(String.Format("{0} - {1}", BuildUIResources.ToolWindowTitle, message)));
                }
            }
        }

        /// <summary>
        /// Removes the personal builds from view.
        /// </summary>
        private void RemovePersonalBuildsFromView()
        {
            // Removal happens in two passes because an ObservableCollection cannot be changed
            // while a foreach is enumerating it; personal rows are collected first and then
            // removed.
            if (itemsSource == null)
            {
                return;
            }

            lock (itemsSource)
            {
                // UnderProcessing is static, so the flag is shared by every instance of this view.
                BuildResultsListView.UnderProcessing = true;

                List<BuildResultViewObject> personalBuilds = new List<BuildResultViewObject>();

                foreach (BuildResultViewObject item in itemsSource)
                {
                    if (item.PersonalBuild)
                    {
                        personalBuilds.Add(item);
                    }
                }

                foreach (BuildResultViewObject item in personalBuilds)
                {
                    itemsSource.Remove(item);
                }

                // The caption count is recalculated from the remaining rows. Example: 12 rows with
                // 3 personal builds leave a caption count of 9.
                SetLabelContent(GetCaptionString(itemsSource.Count));

                BuildResultsListView.UnderProcessing = false;
            }
        }

        #endregion

        #region UI Launchers

        /// <summary>
        /// Loads the current activity of a build engine; the engine's Id becomes the caption text.
        /// </summary>
        public void LoadActivity(BuildEngineWrapper wrapper)
        {
            searchArgs = new BuildSearchArgs()
            {
                RepositoryURL = wrapper.RepositoryURL,
                Tag = null,
                SearchKey = wrapper.ItemId,
                DisplayText = wrapper.Id,
                SearchType = BuildSearchArgs.SearchTypes.ACTIVITY
            };

            Load(searchArgs);
        }

        /// <summary>
        /// Loads the build queue of a project area; the caption shows only the count because
        /// DisplayText is null.
        /// </summary>
        public void LoadQueue(string repositoryURL, string projectAreaUUID)
        {
            searchArgs = new BuildSearchArgs()
            {
                RepositoryURL = repositoryURL,
                Tag = null,
                SearchKey = projectAreaUUID,
                DisplayText = null,
                SearchType = BuildSearchArgs.SearchTypes.QUEUE
            };

            Load(searchArgs);
        }

        /// <summary>
        /// Loads the results of a build definition, optionally limited to one tag, through the
        /// two-phase batched fetch.
        /// </summary>
        public void LoadResults(BuildDefinitionWrapper wrapper, string searchTag)
        {
            searchArgs = new BuildSearchArgs()
            {
                RepositoryURL = wrapper.RepositoryURL,
                Tag = searchTag,
                SearchKey = wrapper.ItemId,
                DisplayText = wrapper.Id,
                SearchType = BuildSearchArgs.SearchTypes.DEFINITION_RESULTS
            };

            Load(searchArgs);
        }

        /// <summary>
        /// Loads the results of a build engine, optionally limited to one tag, through the
        /// two-phase batched fetch.
        /// </summary>
        public void LoadResults(BuildEngineWrapper wrapper, string searchTag)
        {
            searchArgs = new BuildSearchArgs()
            {
                RepositoryURL = wrapper.RepositoryURL,
                Tag = searchTag,
                SearchKey = wrapper.ItemId,
                DisplayText = wrapper.Id,
                SearchType = BuildSearchArgs.SearchTypes.ENGINE_RESULTS
            };

            Load(searchArgs);
        }

        #endregion

        #region Load

        /// <summary>
        /// Starts a fetch and locks Refresh and Show Personal Builds until the matching completion
        /// callback turns them back on in its finally block.
        /// </summary>
        private void Load(BuildSearchArgs argument)
        {
            // Invalid arguments return before any button state changes, so the view is not left
            // locked.
            if (argument == null || !argument.IsValid())
            {
                return;
            }

            BuildResultsListView.UnderProcessing = true;
            Button_Cancel.IsEnabled = true;
            Button_Refresh.IsEnabled = false;
            Button_ShowPB.IsEnabled = false;

            // The caption is reset to the bare title while the fetch runs; status messages are set
            // later from the fetch and batch steps.
            SetLabelContent(null);

            // Clear view items
            itemsSource.Clear();

            // Definition and engine searches go through GetAllTopLevelResults and
            // ProcessAllTopLevelResults; activity and queue searches go through WorkerRun and
            // WorkerCompleted.
            if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.DEFINITION_RESULTS ||
                searchArgs.SearchType == BuildSearchArgs.SearchTypes.ENGINE_RESULTS)
            {
                // Progress monitor for flash-light searching.
                IProgressViewer progressViewer = new VsStatusbarProgressViewer(this, BuildUIResources.FetchingBuildResults);

                // create operation runners
                getBuildResultsIncRunner = new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>(progressViewer);

                // Run the runner
                getBuildResultsIncRunner.Run(
                    new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunWithProgress(GetAllTopLevelResults),
                    argument,
                    new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunCompleted(ProcessAllTopLevelResults)
                );
            }
            else
            {
                // Progress monitor
                IProgressViewer progressViewer = new VsStatusbarProgressViewer(this, BuildUIResources.FetchingBuildResultsTitle);

                // create operation runners
                getBuildResultsRunner = new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>(progressViewer);

                // Run the runner
                getBuildResultsRunner.Run(
                    new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunWithProgress(WorkerRun),
                    argument,
                    new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunCompleted(this.WorkerCompleted)
                );
            }
        }

        /// <summary>
        /// First phase for definition and engine searches: it returns wrappers of which only ItemId
        /// is used by the batch loop. The boolean argument chooses the definition lookup (true) or
        /// the engine lookup (false).
        /// </summary>
        private List<BuildResultWrapper> GetAllTopLevelResults(BuildSearchArgs argument, IProgressMonitor monitor)
        {
            // Spend 1/3 of work, to retrieving outer results ids
            monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildResults, 50);

            try
            {
                // Spend 2/3 of work to retrieving inner results
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildResults, 110);

                // A null repository, or a search type other than definition or engine, gives null,
                // which ProcessAllTopLevelResults treats as no results.
                ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                if (teamRepository != null)
                {
                    SetLabelContent(String.Format(BuildUIResources.RetrievingBuild, argument.DisplayText));

                    if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.DEFINITION_RESULTS)
                    {
                        return BuildClient.DefaultInstance.GetBuildResultItemIds(teamRepository, argument.SearchKey, true);
                    }
                    else if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.ENGINE_RESULTS)
                    {
                        return BuildClient.DefaultInstance.GetBuildResultItemIds(teamRepository, argument.SearchKey, false);
                    }
                }

                // Reached only when nothing was returned above, so cancellation is checked only on
                // that path.
                ProgressMonitorUtil.CheckCancel(monitor);

                return null;
            }
            finally
            {
                // Done runs on every exit path, including early returns and exceptions from the
                // build client.
                monitor.Done();
            }
        }

        /// <summary>
        /// Second phase: splits the ids into batches of ten and fetches each batch by id with a
        /// blocking runner, appending rows after each batch. currentCount counts ids handed out so
        /// far across all batches.
        /// </summary>
        private void ProcessAllTopLevelResults(BuildSearchArgs argument, List<BuildResultWrapper> result, bool isCanceled, Exception exception)
        {
            // Declared outside the try so the loop below can keep counting across batches.
            int currentCount = 0;
            try
            {
                // A cancelled or failed first phase still passes through the finally block, which
                // restores the buttons.
                if (isCanceled)
                {
                    return;
                }

                // Handle exception.
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);
                    return;
                }

                if (result != null && result.Count > 0)
                {
                    const int BATCH_SIZE = 10;

                    // The loop also ends when the repository is no longer in the Connected state,
                    // leaving the rows fetched so far.
                    ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                    List<String> allUUIDs = new List<string>(BATCH_SIZE);

                    // Example with 25 ids: batches hold ids 0–9, 10–19 and 20–24, with
                    // currentCount becoming 10, 20 and 25.
                    while (currentCount < result.Count && teamRepository.State == TeamRepositoryState.Connected)
                    {
                        allUUIDs.Clear();

                        // Fills at most BATCH_SIZE ids, stopping early at the end of the result
                        // list.
                        for (int inner = 0; currentCount < result.Count && inner < BATCH_SIZE; inner++, currentCount++)
                        {
                            allUUIDs.Add(result[currentCount].ItemId);
                        }

                        if (allUUIDs.Count > 0)
                        {
                            // Progress shown as loaded/total: with 25 ids the captions read 10/25,
                            // 20/25 and 25/25; with 4 ids, Max gives 10 and Min caps it to 4,
                            // giving 4/4.
                            SetLabelContent(String.Format(BuildUIResources.RetrievingBuildResults, Math.Min(Math.Max(BATCH_SIZE, currentCount), result.Count), result.Count));

                            // Each batch sets these again, so the view stays locked while any
                            // batch is running.
                            BuildResultsListView.UnderProcessing = true;
                            Button_Refresh.IsEnabled = false;
                            Button_ShowPB.IsEnabled = false;

                            // Argument
                            BuildSearchArgs args = new BuildSearchArgs()
                            {
                                BuildResultIds = allUUIDs.ToArray(),
                                DisplayText = argument.DisplayText,
                                RepositoryURL = argument.RepositoryURL,
                                SearchKey = argument.SearchKey,
                                SearchType = argument.SearchType,
                                Tag = argument.Tag
                            };

                            // Progress monitor
                            IProgressViewer progressViewer = new VsStatusbarProgressViewer(this, BuildUIResources.FetchingBuildResults);

                            // create operation runners
                            getBuildResultsByIdRunner = new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>(progressViewer);

                            // Use base thread for blocking instead of line queued execution
                            getBuildResultsByIdRunner.IsBlocking = true;
                            // The CANCELLED check right after Run reads the flag that
                            // ProcessResults sets, so it relies on the blocking run having called
                            // ProcessResults before Run returns.
                            getBuildResultsByIdRunner.Run(
                                new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunWithProgress(GetResults),
                                args,
                                new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunCompleted(ProcessResults)
                                );

                            // if cancel, terminate the load
                            if (args.SearchType == BuildSearchArgs.SearchTypes.CANCELLED)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception that escapes the batch loop is traced and ends loading; the rows
                // already added stay in the view.
                RTCTrace.Msg(TraceLevel.Error, "Error fetching build results " + ex.Message);
                SetLabelContent(null);
            }
            finally
            {
                // Select first row always
                buildResultsListView.SetValue(Selector.SelectedIndexProperty, 0);

                // Runs after the catch, so the caption always ends with the row count, replacing
                // the bare title set in the catch.
                SetLabelContent(GetCaptionString(itemsSource.Count));

                // Restores the state set by Load and by each batch, on success, cancellation,
                // failure or an empty result alike.
                BuildResultsListView.UnderProcessing = false;
                Button_Refresh.IsEnabled = true;
                Button_ShowPB.IsEnabled = true;
                Button_Cancel.IsEnabled = false;
            }
        }

        /// <summary>
        /// Fetches the listed result ids; definition searches call the overload without a flag, and
        /// every other type passes false. It is used for both batch loads and single-result
        /// updates.
        /// </summary>
        private static List<BuildResultWrapper> GetResults(BuildSearchArgs argument, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildResults, 50);

                ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);
                // Cancellation is checked once, after the repository lookup and before the server
                // call.
                ProgressMonitorUtil.CheckCancel(monitor);

                if (teamRepository != null)
                {
                    if (argument.SearchType == BuildSearchArgs.SearchTypes.DEFINITION_RESULTS)
                    {
                        return BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(teamRepository, argument.SearchKey, argument.BuildResultIds);
                    }
                    else
                    {
                        return BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(teamRepository, argument.SearchKey, argument.BuildResultIds, false);
                    }
                }

                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for one batch: marks the args CANCELLED on cancel, reports and rethrows an
        /// error, otherwise appends the rows that pass IncludeBuildResult.
        /// </summary>
        private void ProcessResults(BuildSearchArgs argument, List<BuildResultWrapper> result, bool isCanceled, Exception exception)
        {
            // if cancel, terminate the load
            if (isCanceled)
            {
                // This mutates the batch's own args object, the one that ProcessAllTopLevelResults
                // inspects after Run returns.
                argument.SearchType = BuildSearchArgs.SearchTypes.CANCELLED;
                return;
            }

            // Handle exception.
            if (exception != null)
            {
                ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);

                // Throw the exception up to stop further processing
                // This will be an infrastructure exception so stop
                throw exception;
            }

            // Rows are added only when CheckAccess is true, that is, on this control's dispatcher
            // thread; otherwise the batch's rows are dropped without a message.
            if (itemsSource != null && result != null && CheckAccess())
            {
                foreach (BuildResultWrapper wrapper in result)
                {
                    if (IncludeBuildResult(wrapper))
                    {
                        itemsSource.Add(GetBuildResultViewObject(wrapper));
                    }
                }
            }
        }

        /// <summary>
        /// Single-call fetch for every search type; the work total is 110, with 50 counted once the
        /// repository has been looked up.
        /// </summary>
        private List<BuildResultWrapper> WorkerRun(BuildSearchArgs argument, IProgressMonitor monitor)
        {
            try
            {
                monitor = ProgressMonitorUtil.BeginWork(monitor, BuildUIResources.FetchingBuildResults, 110);

                ITeamRepository teamRepository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(argument.RepositoryURL);

                monitor.Worked(50);

                if (teamRepository != null)
                {
                    // A CANCELLED type matches none of the branches and falls through to the
                    // cancel check and a null result.
                    if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.DEFINITION_RESULTS)
                    {
                        return BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(teamRepository, argument.SearchKey, true);
                    }
                    else if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.ENGINE_RESULTS)
                    {
                        return BuildClient.DefaultInstance.GetBuildResultsWithReducedProfile(teamRepository, argument.SearchKey, false);
                    }
                    else if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.ACTIVITY)
                    {
                        return BuildClient.DefaultInstance.GetBuildActivity(teamRepository, argument.SearchKey);
                    }
                    else if (searchArgs.SearchType == BuildSearchArgs.SearchTypes.QUEUE)
                    {
                        return BuildClient.DefaultInstance.GetBuildQueue(teamRepository, argument.SearchKey);
                    }
                }

                // Cancel if requested
                ProgressMonitorUtil.CheckCancel(monitor);
                return null;
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// Completion for the single-call fetch: replaces all rows with the filtered result,
        /// selects the first row and sets the count caption.
        /// </summary>
        private void WorkerCompleted(BuildSearchArgs argument, List<BuildResultWrapper> result, bool isCanceled, Exception exception)
        {
            try
            {
                // if cancel, terminate the load
                if (isCanceled)
                {
                    // Writing CANCELLED here has no reader, since this path runs no batch loop;
                    // the finally still restores the buttons.
                    argument.SearchType = BuildSearchArgs.SearchTypes.CANCELLED;
                    return;
                }

                // Handle exception.
                if (exception != null)
                {
                    ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);
                    return;
                }

                // Display the given result
                if (itemsSource != null)
                {
                    // Cleared before the checks below, so a null result or a wrong thread leaves
                    // an empty list with a zero-count caption.
                    itemsSource.Clear();

                    if (result != null && CheckAccess())
                    {
                        foreach (BuildResultWrapper wrapper in result)
                        {
                            if (IncludeBuildResult(wrapper))
                            {
                                itemsSource.Add(GetBuildResultViewObject(wrapper));
                            }
                        }

                        // Select first row always
                        this.SetValue(Selector.SelectedIndexProperty, 0);
                    }

                    SetLabelContent(GetCaptionString(itemsSource.Count));
                }
            }
            catch (Exception ex)
            {
                // An error while building rows empties the list and resets the title, so no
                // half-built result stays on screen.
                ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, ex);

                if (itemsSource != null)
                {
                    itemsSource.Clear();
                }

                SetLabelContent(null);
            }
            finally
            {
                // Show regular arrow cursor after processing.
                this.Cursor = null;

                // Allow button operations now.
                BuildResultsListView.UnderProcessing = false;
                // Unlocks the buttons that Load disabled, on every exit path.
                Button_Refresh.IsEnabled = true;
                Button_ShowPB.IsEnabled = true;
                Button_Cancel.IsEnabled = false;
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Builds a fresh row by filling a new view object from the wrapper; UpdateResults uses the
        /// same helper on an existing row instead.
        /// </summary>
        private static BuildResultViewObject GetBuildResultViewObject(BuildResultWrapper wrapper)
        {
            return BuildResultViewObject.UpdateBuildResultViewObject(wrapper, new BuildResultViewObject());
        }

        /// <summary>
        /// Applies the tag filter first, then the personal-build setting. Example: Tag "rel" keeps
        /// a result whose Tags is "release,nightly", because the check is a case-sensitive
        /// substring match, and rejects one with empty Tags.
        /// </summary>
        private bool IncludeBuildResult(BuildResultWrapper wrapper)
        {
            bool include = true;

            // Reads the shared searchArgs, not the batch args, so it applies the current search's
            // tag.
            if (!String.IsNullOrEmpty(searchArgs.Tag))
            {
                // Only builds carrying the searched tag are included.
                if (!String.IsNullOrEmpty(wrapper.Tags))
                {
                    include = wrapper.Tags.Contains(searchArgs.Tag);
                }
                else
                {
                    include = false;
                }
            }

            if (include)
            {
                include = IncludePersonalBuild(wrapper);
            }

            return include;
        }

        /// <summary>
        /// Non-personal builds are always kept; personal builds follow the Show Personal Builds
        /// button.
        /// </summary>
        private bool IncludePersonalBuild(BuildResultWrapper wrapper)
        {
            bool include = true;

            if (wrapper.PersonalBuild)
            {
                include = this.showPersonalBuilds;
            }

            return include;
        }

        /// <summary>
        /// Builds the status text from the current search type and a row count; it returns null
        /// when there is no search or the type is CANCELLED, which SetLabelContent turns into the
        /// bare title.
        /// </summary>
        private String GetCaptionString(int count)
        {
            String message = null;
            if (searchArgs != null)
            {
                switch (searchArgs.SearchType)
                {
                    case BuildSearchArgs.SearchTypes.DEFINITION_RESULTS:
                    case BuildSearchArgs.SearchTypes.ENGINE_RESULTS:
                        if (!String.IsNullOrEmpty(searchArgs.Tag))
                        {
                            // Example: definition "nightly", tag "rc1" and 7 rows fill the tag
                            // format's three placeholders with those values.
                            message = String.Format(BuildUIResources.BuildResultsForTagPrefix, searchArgs.DisplayText, searchArgs.Tag, count);
                        }
                        else
                        {
                            message = String.Format(BuildUIResources.BuildResultsPrefix, searchArgs.DisplayText, count);
                        }

                        break;

                    case BuildSearchArgs.SearchTypes.ACTIVITY:
                        message = String.Format(BuildUIResources.BuildActivityPrefix, searchArgs.DisplayText, count);
                        break;

                    case BuildSearchArgs.SearchTypes.QUEUE:
                        // Queue captions take only the count because queue searches carry no
                        // DisplayText.
                        message = String.Format(BuildUIResources.BuildQueuePrefix, count);
                        break;
                }
            }

            return message;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Handles double click event on a result.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">MouseButtonEventArgs</param>
        private void BuildResultsListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The editor opens only when the double click lands inside a list row.
            if (!(sender is FrameworkElement)) return;

            // Open only when its on an item, not empty space.
            DependencyObject originalSource = e.OriginalSource as DependencyObject;
            // Walks up the visual tree from the clicked element; reaching the root without meeting
            // a ListViewItem means blank space or a header was clicked.
            while (null != originalSource)
            {
                if (originalSource is ListViewItem) break;
                originalSource = VisualTreeHelper.GetParent(originalSource);
            }

            // Null in case of empty space
            if (null == originalSource) return;

            // Not empty space
            OpenBuildResultEditor();
        }

        /// <summary>
        /// Handles the KeyDown event on the result.
        /// </summary>
        /// <param name="sender">object sender</param>
        /// <param name="e">KeyEventArgs</param>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter opens the selected results; any other key is left for the list's default
            // handling.
            if (!(sender is FrameworkElement)) return;

            // Open only when Enter key is pressed.
            if (e.Key != Key.Return) return;
            OpenBuildResultEditor();
            // Marked handled so that the Enter key press does not go on to other handlers.
            e.Handled = true;
        }

        /// <summary>
        /// Acts only when the checkbox really changes state, so repeated events with the same value
        /// do nothing.
        /// </summary>
        private void FilterChecked(object sender, RoutedEventArgs e)
        {
            bool oldFilterState = this.IsFilterEnabled;
            bool newFilterState = (filterCheckBox.IsChecked == true);

            if (oldFilterState != newFilterState)
            {
                // set filter state
                EnableFilter(newFilterState);
                // Cache new state and set the tool tip
                this.IsFilterEnabled = newFilterState;
                // The tooltip names the action the next click will perform.
                filterCheckBox.ToolTip = newFilterState ? CommonMessages.DISABLE_FILTER_TEXT : CommonMessages.ENABLE_FILTER_TEXT;
            }
        }
        #endregion

        #region Helper methods
        /// <summary>
        /// Opens build editor for the selected builds.
        /// </summary>
        private void OpenBuildResultEditor()
        {
            // Opens one editor per selected row, using the row's own wrapper conversion.
            if (this.buildResultsListView.SelectedItems.Count <= 0)
            {
                return;
            }

            if (this.buildResultsListView.SelectedItems.Count > 0)
            {
                foreach (object result in this.buildResultsListView.SelectedItems)
                {
                    if (result is BuildResultViewObject)
                    {
                        BuildUICommandHandlers.OpenBuildResult(((BuildResultViewObject)result).GetBuildResultWrapper());
                    }
                }
            }
        }
        #endregion

        #region New RTC Work item UI
        /// <summary>
        /// Clamps a column that was dragged narrower than MIN_WIDTH back to MIN_WIDTH, so a column
        /// cannot shrink out of reach.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (e.OriginalSource is Thumb)
            {
                Thumb thumb = (Thumb)e.OriginalSource;
                if (thumb.TemplatedParent is GridViewColumnHeader)
                {
                    GridViewColumnHeader header = (GridViewColumnHeader)thumb.TemplatedParent;
                    // ActualWidth is the rendered width; setting Width fixes the column at the
                    // minimum until it is resized again.
                    if (header.Column.ActualWidth < MIN_WIDTH)
                    {
                        header.Column.Width = MIN_WIDTH;
                    }
                }
            }

            // Every DragDelta reaching this handler is marked handled, whether or not a header was
            // involved.
            e.Handled = true;
        }
        #endregion

        #region New RTC DnD interface
        /// <summary>
        /// Starts a copy drag when the left button is held over a row's text or border, packing the
        /// result in several formats so that different drop targets can read it.
        /// </summary>
        private void buildResultsListView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ListBox source = sender as ListBox;
            if ((source != null) && (e != null) && (e.LeftButton == MouseButtonState.Pressed))
            {
                Object objSelected = DragDropUtils.GetObjectAtMousePosition(source, e.GetPosition(source));
                if (objSelected is BuildResultViewObject)
                {
                    // Only presses on a TextBlock or Border start a drag; other elements under the
                    // pointer in the same row are ignored.
                    if (e.OriginalSource is TextBlock || e.OriginalSource is Border)
                    {
                        BuildResultViewObject viewObject = objSelected as BuildResultViewObject;
                        try
                        {
                            BuildResultDragObject rtcDragObject = new BuildResultDragObject(viewObject.ItemId, viewObject.BuildDefItemId, viewObject.RepositoryURL, viewObject.Label)
                            {
                                ProjectAreaItemId = viewObject.OwningProjectAreaUUID
                            };

                            // The link is the repository URL, then the presentation path, then the
                            // result's item id.
                            String htmlBuildResultUrl = String.Format("{0}{1}{2}", viewObject.RepositoryURL, BuildUIConstants.BUILD_PRESENTATION_URI, viewObject.ItemId);
                            String htmlBuildResultLabel = String.Format("{0} {1}", viewObject.BuildDefId, viewObject.Label);

                            String clipboardHtmlResult = ClipboardUtils.StringToHtmlObjectConverter(htmlBuildResultLabel, htmlBuildResultUrl);
                            String clipboardRtfResult = ClipboardUtils.StringToRtfObjectConverter(htmlBuildResultLabel, htmlBuildResultUrl);

                            DataObject dragObject = new DataObject();

                            // The custom format carries ids for drop targets in the same product;
                            // HTML and plain text carry the link for other applications.
                            dragObject.SetData("RTCDragDataFormat", rtcDragObject);
                            dragObject.SetData(DataFormats.Html, clipboardHtmlResult);
                            dragObject.SetData(DataFormats.Text, htmlBuildResultUrl);

                            // copy additionally as Rtf in case of Outlook
                            if (!string.IsNullOrEmpty(clipboardRtfResult))
                            {
                                dragObject.SetData(DataFormats.Rtf, clipboardRtfResult);
                            };

                            e.Handled = true;
                            // DoDragDrop blocks until the drop ends; any exception is traced as a
                            // warning and no drag is left pending.
                            DragDrop.DoDragDrop(source, dragObject, DragDropEffects.Copy);
                        }
                        catch (Exception ex)
                        {
                            RTCTrace.Msg(TraceLevel.Warning, "Error responding to DropEvent :buildResultsListView_PreviewMouseLeftButtonDown " + ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes the drag's continue/cancel query to the shared drag-drop service so other
        /// components can take part.
        /// </summary>
        private void buildResultsListView_PreviewQueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            DragDropServiceUtil.DefaultInstance.RaiseOnRTCQueryContinueDragEvent(sender, e);
        }

        /// <summary>
        /// Passes cursor feedback for the drag to the shared drag-drop service.
        /// </summary>
        private void buildResultsListView_PreviewGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            DragDropServiceUtil.DefaultInstance.RaiseOnRTCGiveFeedbackDragEvent(sender, e);
        }
        #endregion

        #region Notification Management

        /// <summary>
        /// Notification of update build result - usually a result of modification
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateBuildResult(object sender, BuildResultUpdateEventArgument e)
        {
            // Ignores updates for results that are not currently shown; a delete removes the row,
            // and any other change refetches that one result.
            if (e.Wrapper != null)
            {
                // Only process if the ID is in the collection currently
                BuildResultViewObject viewObject = GetViewObject(e.Wrapper.ItemId);
                if (viewObject == null)
                {
                    return;
                }

                // If its a delete, remove from view
                if (e.IsDeleteResult)
                {
                    DeleteResultFromView(viewObject);
                    return;
                }

                UpdateBuildResult(e.Wrapper);
            }
        }

        /// <summary>
        /// Compares the id of the passed objects and removes from the list view if found
        /// </summary>
        /// <param name="viewObject">BuildViewObject</param>
        private void DeleteResultFromView(BuildResultViewObject viewObject)
        {
            // Removal uses the reference found by GetViewObject, so the exact shown row is
            // removed.
            if (viewObject != null && itemsSource != null && itemsSource.Contains(viewObject))
            {
                itemsSource.Remove(viewObject);
            }
        }

        /// <summary>
        /// Update the corresponding build result
        /// </summary>
        /// <param name="buildResultWrapper"></param>
        private void UpdateBuildResult(BuildResultWrapper buildResultWrapper)
        {
            // Progress monitor
            IProgressViewer progressViewer = new VsStatusbarProgressViewer(this, BuildUIResources.FetchingBuildResults);

            // create operation runners
            getBuildResultsByIdRunner = new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>(progressViewer);

            // Use base thread for blocking instead of line queued execution
            getBuildResultsByIdRunner.IsBlocking = true;

            // Copies the current search so GetResults picks the same definition or engine call,
            // then swaps in a new single-id array, leaving the shared searchArgs untouched.
            BuildSearchArgs args = BuildSearchArgs.GetNewArgs(searchArgs);
            args.BuildResultIds = new String[] { buildResultWrapper.ItemId };

            // Replaces getBuildResultsByIdRunner, so Cancel then targets this update rather than
            // an earlier batch runner.
            getBuildResultsByIdRunner.Run(
                new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunWithProgress(GetResults),
                args,
                new OperationRunner<BuildSearchArgs, List<BuildResultWrapper>>.RunCompleted(UpdateResults)
            );
        }

        /// <summary>
        /// Completion for a single-result update: each returned wrapper refreshes its existing row
        /// in place; nothing is added, so results no longer shown are skipped.
        /// </summary>
        private void UpdateResults(BuildSearchArgs argument, List<BuildResultWrapper> result, bool isCanceled, Exception exception)
        {
            // if cancel, terminate the load
            if (isCanceled)
            {
                argument.SearchType = BuildSearchArgs.SearchTypes.CANCELLED;
                return;
            }

            // Handle exception.
            if (exception != null)
            {
                ExceptionHandler.Handle(BuildUIResources.FetchingBuildResultsTitle, BuildUIResources.ErrorFetchingBuildData, exception);

                // Throw the exception up to stop further processing
                // This will be an infrastructure exception so stop
                throw exception;
            }

            if (itemsSource != null && result != null && CheckAccess())
            {
                foreach (BuildResultWrapper wrapper in result)
                {
                    BuildResultViewObject obj = GetViewObject(wrapper.ItemId);
                    if (obj != null)
                    {
                        // Updates the existing object instead of replacing it, so the row keeps
                        // its position in the collection.
                        BuildResultViewObject.UpdateBuildResultViewObject(wrapper, obj);
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by ItemId that returns the first match, or null when the list is empty or
        /// holds no such id.
        /// </summary>
        private BuildResultViewObject GetViewObject(String resultID)
        {
            if (itemsSource != null)
            {
                foreach (BuildResultViewObject viewObject in itemsSource)
                {
                    if (viewObject.ItemId.Equals(resultID))
                    {
                        return viewObject;
                    }
                }
            }

            // The ID does not exist
            return null;
        }
        #endregion

        #region Search Filter Action Handlers
        /// <summary>
        /// Callback handler to perform filtering
        /// </summary> 
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <param name="searchText"></param>
        private void ApplyFilterAction(object sender, EventArgs args, String searchText)
        {
            // The sender is the search box whose Tag was set to its column in
            // CreateDropDownHeader; other senders, or a missing column, are ignored.
            if (sender is DropdownWithSearchbox)
            {
                GridViewColumn column = (sender as DropdownWithSearchbox).Tag as GridViewColumn;
                if (column != null)
                {
                    // The search text goes through AddFilter, so empty text removes the column's
                    // filter instead of adding one.
                    AddFilter(new FilterData(column, searchText));
                }
            }
        }

        /// <summary>
        /// Callback handler to clear the filter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearFilterAction(object sender, EventArgs e)
        {
            // The actual filtration will be invoked in the ApplyFilterAction
            // The applied filters will be removed in the ApplyFilterAction
            // Don't do anything here
        }

        /// <summary>
        /// Sets the new state to the column header.
        /// </summary>        
        /// <param name="enable">the new state</param>
        public void EnableFilter(bool enable)
        {
            if (buildResultsListView != null)
            {
                if (!enable)
                {
                    // Remove applied filters (if any)
                    ClearAllFilters();
                }

                foreach (GridViewColumn column in BuildResultSectionGrid.Columns)
                {
                    Object header = column.Header;
                    if (header is DropdownWithHeader)
                    {
                        (header as DropdownWithHeader).ShowDropDown(enable);
                    }
                }
            }
        }

        /// <summary>
        /// Filters the builds containing the AppliedFilters.
        /// </summary>
        private void ApplyMultiLevelFilter()
        {
            // A row stays visible only if every applied filter matches its cell value. Cells that
            // yield null skip their filter; values that are neither string nor int are compared as
            // empty text. Matching is case-insensitive and done by WildcardSearchUtil.
            Predicate<Object> predicate =
                target =>
                {
                    if (target is BuildResultViewObject)
                    {
                        BuildResultViewObject row = target as BuildResultViewObject;

                        foreach (FilterData filter in this.AppliedFilters)
                        {
                            GridViewColumn column = filter.Column;

                            // Obtain value
                            Object foundAt = ObtainValueInCell(row, column);

                            if (foundAt != null)
                            {
                                String value = String.Empty;

                                if (foundAt is String)
                                {
                                    value = foundAt as String;
                                }
                                else if (foundAt is int)
                                {
                                    value = foundAt.ToString();
                                }

                                if (filter.IsTextSearchFilter && !String.IsNullOrEmpty(filter.FilterText) && !WildcardSearchUtil.IsMatch(value, filter.FilterText, RegexOptions.IgnoreCase))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    return true;
                };

            // The predicate reads AppliedFilters each time it runs, so it reflects the list as it
            // stands when the view is re-evaluated.
            Filter(predicate);
        }

        /// <summary>
        /// Enables to find out value of any searchable object in grid
        /// </summary>
        /// <param name="gridRow"></param>
        /// <param name="gridColumn"></param>
        /// <returns></returns>
        public Object ObtainValueInCell(BuildResultViewObject gridRow, GridViewColumn gridColumn)
        {
            // The cell value is read by reflection from the row property named by the column's
            // sort property name, and only for columns with a dropdown header; otherwise the
            // result is null.
            String sortPropertyName = SortableListView.GetSortPropertyName(gridColumn);
            DropdownWithHeader header = null;

            if ((!String.IsNullOrEmpty(sortPropertyName)))
            {
                if (gridColumn.Header is DropdownWithHeader)
                {
                    header = gridColumn.Header as DropdownWithHeader;
                }

                if (gridRow != null && header != null)
                {
                    PropertyInfo propInfo = gridRow.GetType().GetProperty(sortPropertyName);

                    if (propInfo != null)
                    {
                        return propInfo.GetValue(gridRow, null);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps the support filter method
        /// </summary>
        /// <param name="predicate"></param>
        private void Filter(Predicate<Object> predicate)
        {
            // The default view is shared by bindings to the same collection, so the filter applies
            // wherever itemsSource is shown through it.
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(this.itemsSource);

            if (collectionView != null && collectionView.CanFilter)
            {
                collectionView.Filter = predicate;
            }
        }

        /// <summary>
        /// Clears the all filters on all the columns
        /// </summary>
        public void ClearAllFilters()
        {
            // Clears the search box of each column that has an applied filter; columns without a
            // filter are not touched.
            if (Grid_BuildResultsView != null && AppliedFilters != null)
            {
                foreach (FilterData filter in this.AppliedFilters)
                {
                    GridViewColumn column = filter.Column;
                    if (column.Header is DropdownWithHeader)
                    {
                        Control ctl = (column.Header as DropdownWithHeader).DropDownMenuControl;
                        if (ctl is SearchBoxFilter)
                        {
                            (ctl as SearchBoxFilter).ClearSearch(null, EventArgs.Empty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a search filter, or modifies an existing filter. 
        /// Check for existing filter on the column to modify if exist.
        /// </summary>
        /// <param name="filter"></param>
        private void AddFilter(FilterData filter)
        {
            // At most one filter per column: the old one is dropped first, and the new one is kept
            // only if it has non-empty text.
            FilterData oldFilter = FindFilter(filter.Column);

            if (oldFilter != null)
            {
                this.AppliedFilters.Remove(oldFilter);
            }

            if (!String.IsNullOrEmpty(filter.FilterText))
            {
                this.AppliedFilters.Add(filter);
            }

            // The predicate is set again even when the list is now empty, which makes the view
            // re-evaluate and show the rows that had been hidden.
            ApplyMultiLevelFilter();
        }

        /// <summary>
        /// Finds the filter for that column.
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        private FilterData FindFilter(GridViewColumn column)
        {

            // Columns are matched with Equals on the GridViewColumn object.
            foreach (FilterData filter in this.AppliedFilters)
            {
                if (column.Equals(filter.Column))
                {
                    return filter;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes a search filter if it exists.
        /// </summary>
        /// <param name="filter"></param>
        private void RemoveFilter(FilterData filter)
        {
            // Removes by reference; nothing happens when the filter is not in the list.
            this.AppliedFilters.Remove(filter);
        }

        /// <summary>
        /// One column's filter value; FilterText is used for matching and is set only for text
        /// filters whose value is a string, otherwise it stays null and the filter matches
        /// everything.
        /// </summary>
        private class FilterData
        {
            public GridViewColumn Column { get; private set; }
            public String FilterText { get; private set; }
            public Object FilterValue { get; private set; }
            public bool IsTextSearchFilter { get; private set; }

            /// <summary>
            /// The two-argument form always creates a text-search filter.
            /// </summary>
            public FilterData(GridViewColumn column, Object filterValue)
                : this(column, filterValue, true)
            {
            }

            public FilterData(GridViewColumn column, Object filterValue, bool isTextSearchFilter)
            {
                Column = column;
                FilterValue = filterValue;
                IsTextSearchFilter = isTextSearchFilter;

                if (isTextSearchFilter && filterValue != null && filterValue is String)
                {
                    FilterText = filterValue as String;
                }

            }
        }
        #endregion
    }
}
