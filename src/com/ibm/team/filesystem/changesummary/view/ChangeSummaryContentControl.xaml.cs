using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.changesummary.commands;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.handler;
using com.ibm.team.filesystem.changesummary.merges;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.ui.menu;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.common.wrappers;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.core;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui;
using com.ibm.team.foundation.ui.dialogs;
using com.ibm.team.foundation.ui.dialogs.preferences;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.foundation.ui.registry;
using com.ibm.team.foundation.ui.wpf;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.preferences;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.dialogs;
using com.ibm.team.scm.ui.handlers;
using com.ibm.team.scm.ui.usercontrols.workspacestreampicker;
using diagnostics = com.ibm.team.RTC.NET.diagnostic.RTCTrace;

namespace com.ibm.team.filesystem.changesummary.view
{
    /// <summary>
    /// Interaction logic for ChangeSummaryContentControl.xaml
    /// </summary>
    public partial class ChangeSummaryContentControl : UserControl
    {
        /** State of this object that can be processing or done, triggers event. */
        internal enum State { READY, COMPUTING_CONSOLIDATED_CHANGES};

        /// <summary>
        /// Event fired when the consolidated changes are computed (either successfully or unsuccessfully).
        /// </summary>
        /// <seealso cref="ConsolidatedChangesComputationCompleteArgs"/>
        internal event EventHandler<ConsolidatedChangesComputationCompleteArgs> ConsolidatedChangesComputationComplete;

        /// <summary>
        /// The ChangeSummaryView that owns this ContentControl.
        /// </summary>
        private readonly ChangeSummaryView m_csView;

        /// <summary>
        /// The collection of tree items; to be used for showing the Change Summary in the tree view.
        /// </summary>
        private ChangeSummaryTreeItems m_treeItemsCollection;

        /// <summary>
        /// The data model to use for this view; it allows the UI to bind to the data directly.
        /// </summary>
        private readonly ChangeSummaryViewModel m_dataModel;

        /// <summary>
        /// The set of root-level entries (of the tree view) that might be ChangeSummaryParentEntry or ChangeSummaryComponentEntry objects.
        /// </summary>
        private List<object> m_rootEntries = new List<object>();

        /// <summary>
        /// The array of change sets for which the Change Summary UI is being computed.
        /// </summary>
        private ChangeSetWrapper[] m_currentInputChangeSets;

        /// <summary>
        /// The current context details DTO object, which is cached for quick access of the details for the subcomponents at the root level.
        /// </summary>
        private WorkspaceDTO m_workspaceDTO;

        /// <summary>
        /// Tells whether the toaster bar is currently showing messages.
        /// </summary>
        private bool m_showingToaster;

        /// <summary>
        /// The toaster bar message for unresolved paths.
        /// </summary>
        private FrameworkElement m_unresolvedPathToasterMessage;

        /// <summary>
        /// The toaster bar message for too many items (with paging ability).
        /// </summary>
        private FrameworkElement m_tooManyItemsToasterMessage_1;

        /// <summary>
        /// The toaster bar message for too many items (opening the Change Explorer).
        /// </summary>
        private FrameworkElement m_tooManyItemsToasterMessage_2;

        /// <summary>
        /// Represents the current state of this object (READY or COMPUTING_CONSOLIDATED_CHANGES).
        /// </summary>
        private State m_state;

        /// <summary>
        /// Tells whether "Show all changes" is active.
        /// </summary>
        private bool m_showAll;

        /// <summary>
        /// The dictionary of subcomponent nodes (ChangeSummaryComponentEntry[]) mapped against their direct parent component ItemIds.
        /// </summary>
        private IDictionary<String, ChangeSummaryComponentEntry[]> m_parentComponentIdToSubComponentNodes;

        /// <summary>
        /// The ChangeSummaryComponentEntry-type nodes to append to the tree view at the root-level.
        /// </summary>
        private ChangeSummaryComponentEntry[] m_subComponentNodesToAppendAtRoot;

        /// <summary>
        /// The name of the file holding the subcomponent information.
        /// </summary>
        private readonly string SUB_COMPONENT_INFO_FILE = ".subcomponent_info";

        /// <summary>
        /// The comparator class for sorting the subcomponent nodes; nodes are sorted alphabetically with the grouping order
        /// being - addition, removal.
        /// </summary>
        private sealed class SubComponentComparer : IComparer
        {
            public int Compare(object subCompX, object subCompY)
            {
                // Both arguments must be ChangeSummaryComponentEntry instances, since a failed
                // cast leaves null and the property reads below would throw.
                ChangeSummaryComponentEntry x = subCompX as ChangeSummaryComponentEntry;
                ChangeSummaryComponentEntry y = subCompY as ChangeSummaryComponentEntry;
                // Change type is compared first, so additions always sort before removals. Because
                // there are only two change types, a difference means that exactly one side is an
                // Addition.
                if (!x.SubcomponentChangeType.Equals(y.SubcomponentChangeType)) {
                    return handleGroupingBasedOnChangeType(x, y);
                }

                // Within a change type, inaccessible nodes sort last. Two inaccessible nodes are
                // ordered by ItemId, because their Name stays null when the name lookup fails.
                if (!x.IsInaccessible && !y.IsInaccessible) {
                    // The XOR is true only when exactly one of the two is missing from the
                    // context. In that case the missing one goes after the present one. Otherwise
                    // both are ordered by name.
                    if (x.IsMissingFromWorkspaceOrStream ^ y.IsMissingFromWorkspaceOrStream) {
                        return handleComponentNotInWorkspaceOrStream(x.IsMissingFromWorkspaceOrStream);
                    }

                    return x.Name.CompareTo(y.Name);
                } else if (x.IsInaccessible) {
                    return 1;
                } else if (y.IsInaccessible) {
                    return -1;
                }

                return x.ItemId.CompareTo(y.ItemId);
            }

            /// <summary>
            /// Groups the <see cref="ChangeSummaryComponentEntry"/> nodes based on their subcomponent change type - addition or removal.
            /// </summary>
            /// <remarks>
            /// Grouping order is - addition, removal
            /// </remarks>
            /// <param name="x">a <see cref="ChangeSummaryComponentEntry"/> node</param>
            /// <param name="y">a <see cref="ChangeSummaryComponentEntry"/> node</param>
            /// <returns>
            /// -1, if x's change type is Addition; 
            ///  1, if y's change type is Addition.
            /// </returns>
            private int handleGroupingBasedOnChangeType(ChangeSummaryComponentEntry x, ChangeSummaryComponentEntry y)
            {
                if (x.SubcomponentChangeType.Equals(ChangeSummaryComponentEntry.ChangeType.Addition)) {
                    return -1;
                }

                return 1;
            }

            /// <summary>
            /// Moves the subcomponent to the bottom of the list if it is not part of the current context workspace or stream.
            /// </summary>
            /// <param name="isXNotInWorkspaceOrStream">a <see cref="Boolean"/> that determines whether this subcomponent is in context</param>
            /// <returns>
            /// -1, when this subcomponent is in current context;
            ///  1, when this subcomponent is not in current context
            /// </returns>
            private int handleComponentNotInWorkspaceOrStream(bool isXNotInWorkspaceOrStream)
            {
                if (isXNotInWorkspaceOrStream) {
                    return 1;
                }

                return -1;
            }
        }

        /// <summary>
        /// Constructor for the ContentControl.
        /// </summary>
        /// <param name="csView">the ChangeSummaryView that owns this ContentControl</param>
        public ChangeSummaryContentControl(ChangeSummaryView csView)
        {
            InitializeComponent();

            m_csView = csView;

            m_dataModel = csView.DataModel;
            m_detailsPane.DataContext = m_dataModel.DetailsPaneItemsCollection;

            // The three reusable toaster messages are built once per control and added by
            // reference. ChangeWorkspace relies on this identity when it calls Contains and Remove
            // on the current toaster list.
            m_unresolvedPathToasterMessage = CreateUnresolvedPathsToasterMessage();
            m_tooManyItemsToasterMessage_1 = CreateTooManyItemsToasterMessage_1();
            m_tooManyItemsToasterMessage_2 = CreateTooManyItemsToasterMessage_2();
        }

        /// <summary>
        /// Refreshes the ChangeSummaryTreeItem node(recursively) according to the updated underlying handle object (ChangeSummaryParentEntry or
        /// ChangeSummaryComponentEntry).
        /// </summary>
        private void RefreshChangeSummaryTreeNode(ChangeSummaryTreeItem treeItem)
        {
            if (treeItem == null || treeItem.Handle == null) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, "ChangeSummaryContentControl.RefreshChangeSummaryTreeNode(): Invalid tree item or its handle");
                return;
            }

            if (treeItem.Handle is ChangeSummaryComponentEntry) {
                ChangeSummaryComponentEntry componentHandle = treeItem.Handle as ChangeSummaryComponentEntry;
                List<ChangeSummaryParentEntry> children = componentHandle.Children;
                // The item is cleared and rebuilt from its handle each time. Calling this again
                // after the model changes does not duplicate children.
                treeItem.Clear();

                // Here too the subcomponent nodes are inserted before the folder children, so they
                // appear first under their parent component. Components without a map entry get no
                // subcomponent nodes.
                if (m_parentComponentIdToSubComponentNodes != null && m_parentComponentIdToSubComponentNodes.Keys != null && m_parentComponentIdToSubComponentNodes.Keys.Contains(componentHandle.ItemId)) {
                    HandleSubComponentAdditions(treeItem, false, m_parentComponentIdToSubComponentNodes[componentHandle.ItemId]);
                }

                foreach (ChangeSummaryParentEntry childHandle in children) {
                    ChangeSummaryTreeItem childTreeItem = new ChangeSummaryTreeItem(treeItem, childHandle);
                    treeItem.Add(childTreeItem);
                    RefreshChangeSummaryTreeNode(childTreeItem);
                }
            } else if (treeItem.Handle is ChangeSummaryParentEntry) {
                // A parent entry's children are leaves (files and folders), so no recursion is
                // needed below this level.
                List<ChangeSummaryItemEntry> children = (treeItem.Handle as ChangeSummaryParentEntry).Children;
                treeItem.Clear();

                foreach (ChangeSummaryItemEntry childHandle in children) {
                    ChangeSummaryTreeItem childTreeItem = new ChangeSummaryTreeItem(treeItem, childHandle);
                    treeItem.Add(childTreeItem);
                }
            }
        }

        /// <summary>
        /// Refreshes the ChangeSummaryTreeItem tree root nodes according to the updated underlying list of rootEntries.
        /// </summary>      
        private void RefreshChangeSummaryTreeNode(List<object> rootEntries)
        {
            // A fresh, empty collection is bound before anything else. Even the early return for
            // no root entries then leaves an empty tree rather than the previous result.
            m_changeSummaryTreeView.DataContext = m_treeItemsCollection = new ChangeSummaryTreeItems();
            ClearToasterBarMessages();
            ClearDetailsPane();

            // This parent has no handle and is never bound to the view. It only gives the root
            // nodes a common parent, while m_treeItemsCollection is what the tree view displays.
            ChangeSummaryTreeItem changeSummaryRootItem = new ChangeSummaryTreeItem(null, null);
            changeSummaryRootItem.Clear();

            if (rootEntries == null || rootEntries.Count <= 0) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, "ChangeSummaryContentControl.RefreshChangeSummaryTreeNode(): No root entries");
                return;
            }

            // The subcomponent nodes go in before the root entries, so added and removed
            // subcomponents always show at the top of the tree.
            if (m_subComponentNodesToAppendAtRoot != null && m_subComponentNodesToAppendAtRoot.Length > 0) {
                HandleSubComponentAdditions(changeSummaryRootItem, true, m_subComponentNodesToAppendAtRoot);
            }

            foreach (object rootEntry in rootEntries) {
                if (rootEntry is ChangeSummaryParentEntry || rootEntry is ChangeSummaryComponentEntry) {
                    ChangeSummaryTreeItem item = new ChangeSummaryTreeItem(changeSummaryRootItem, rootEntry);

                    changeSummaryRootItem.Add(item);
                    m_treeItemsCollection.Add(item);
                    RefreshChangeSummaryTreeNode(item);
                }
            }

            m_changeSummaryTreeView.DataContext = m_treeItemsCollection;
        }

        /// <summary>
        /// Adds the subcomponent nodes either at subcomponent parent's node level or root-level(in case of top-level components) to display the subcomponent
        /// additions or removals.
        /// </summary>
        /// <param name="parentItem">the parent <see cref="ChangeSummaryTreeItem"/> of the subcomponent node to be appended</param>
        /// <param name="isRootLevelAddition"><see cref="bool"/> determining whether to append the subcomponent node at root level or at the current level</param>
        /// <param name="subComponentNodesToAppend">the subcomponent nodes to append to the tree</param>
        private void HandleSubComponentAdditions(ChangeSummaryTreeItem parentItem, bool isRootLevelAddition, ChangeSummaryComponentEntry[] subComponentNodesToAppend)
        {
            if (subComponentNodesToAppend == null || subComponentNodesToAppend.Length < 1) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, "ChangeSummaryContentControl.HandleSubComponentAdditions(): No subcomponent nodes available to display.");
                return;
            }

            if (parentItem == null) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, "ChangeSummaryContentControl.HandleSubComponentAdditions(): Parent item missing, hence skipping subcomponent node additions.");
                return;
            }

            foreach (ChangeSummaryComponentEntry subComponentNode in subComponentNodesToAppend) {
                ChangeSummaryTreeItem item = new ChangeSummaryTreeItem(parentItem, subComponentNode);

                // Add the overlay icon for subcomponents, denoting if it's an addition(+) or removal(-)in the subcomponent
                if (ChangeSummaryComponentEntry.ChangeType.Addition.Equals(subComponentNode.SubcomponentChangeType)) {
                    item.Overlay1 = ImagePool.GetImageUri("overlay_change_add.gif");
                } else {
                    item.Overlay1 = ImagePool.GetImageUri("overlay_change_delete.gif");
                }

                parentItem.Add(item);
                // Only root-level nodes are added to the bound collection. Nested nodes become
                // visible through their parent item.
                if (isRootLevelAddition) {
                    m_treeItemsCollection.Add(item);
                }
            }
        }

        /// <summary>
        /// Shows the Change Summary (aggregate changes) for the given set of change sets.
        /// </summary>
        /// <param name="inputChangeSets"><see cref="ChangeSetWrapper"/> containing change sets for which a change summary has to be computed.</param>
        /// <param name="bRefresh">the refresh flag to check whether a call is generated for refresh or not</param>
        /// <returns>true, the success of the call</returns>
        /// <seealso cref="OperationRunner"/>
        /// <seealso cref="ExceptionHandler"/>
        /// <seealso cref="ChangeSummaryViewResources"/>  
        public bool ShowChangeSummary(ChangeSetWrapper[] inputChangeSets, bool bRefresh)
        {
            if (inputChangeSets == null || inputChangeSets.Length == 0) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ShowChangeSummary(): Null or invalid input");
                return false;
            }

            // The input is parsed into the data model before the state check, so this call always
            // updates the model, even when the request is then turned down as busy.
            if (!m_dataModel.ParseInputChangeSets(inputChangeSets)) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ShowChangeSummary(): Error parsing input change set wrappers");
                return false;
            }

            // Only one computation may run at a time. The state returns to READY at the early
            // exits of the validation checks below, or else inside the UI-thread block that
            // ValidateConsolidateChanges runs in its finally. That block runs on success, failure,
            // cancellation and "nothing affected" alike, so a request can never leave the control
            // stuck in COMPUTING_CONSOLIDATED_CHANGES.
            if (m_state != State.READY) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, "ChangeSummaryContentControl.ShowChangeSummary(): State is not READY yet; ignoring the request");
                return false;
            }

            m_csView.Cursor = Cursors.Wait;
            m_state = State.COMPUTING_CONSOLIDATED_CHANGES;

            // Clear the toaster bar and details pane, if the currently shown information is being refreshed
            ClearToasterBarMessages();
            ClearDetailsPane();

            UpdateViewStatus(String.Empty);

            // Clear the older cache of input change sets and context, only if it's a new request
            if (!bRefresh) {
                m_currentInputChangeSets = inputChangeSets;
                m_dataModel.ContextTypeId = String.Empty;
                m_dataModel.ContextId = String.Empty;
                m_dataModel.ContextName = String.Empty;
            }

            // The previous results are always cleared, even on refresh, so a failed run cannot
            // leave old data that ValidateConsolidateChanges would accept.
            m_dataModel.ConsolidatedChangesReport = null;
            m_dataModel.ConsolidatedChangeSetsParseResult = null;
            m_dataModel.ConsolidatedChangesPathReports.Clear();
            m_rootEntries.Clear();
            m_showAll = false;

            // Validation checks
            {
                if (String.IsNullOrEmpty(m_dataModel.RepositoryURI)) {
                    diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ShowChangeSummary(): Invalid input or null repository");
                    m_state = State.READY;
                    m_csView.Cursor = null;
                    return false;
                }

                ITeamRepository repository = null;
                if (!ChangeSummaryUtil.ValidateRepositoryConnection(Dispatcher, m_dataModel.RepositoryURI, out repository)) //Early exit, if validation fails.
                {
                    diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ShowChangeSummary(): Error validating repository");
                    m_state = State.READY;
                    m_csView.Cursor = null;
                    return false;
                }

                // Run the long running tasks within the operation runner (to avoid UI thread clogging)
                ChangeSummaryUtil.DoOperation<ITeamRepository, bool?>(Dispatcher,
                                                                       ChangeSummaryViewResources.ComputingChangeSummary,
                                                                       false, // this operation should not block the UI as some access will lead to deadlock
                                                                       repository,
                                                                       ConsolidateChanges,
                                                                       ValidateConsolidateChanges);
                return true;
            }
        }

        /// <summary>
        /// Service method that actually performs the whole aggregate changes computation.
        /// </summary>
        /// <seealso cref="IProgressMonitor"/>
        /// <seealso cref="ChangeSummaryViewResources"/>        
        private bool? ConsolidateChanges(ITeamRepository repository, IProgressMonitor monitor)
        {
            List<FrameworkElement> toasterBarMessages = new List<FrameworkElement>(4); // there are 4 "expected" toaster messages
            // The progress budget is 100 units. It is split as 20 for the report, 20 for parsing
            // it, 20 for the path report, 20 for parsing the paths, 10 for the workspace cache and
            // 10 for the subcomponent nodes. Paths that skip a step simply report less.
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.ComputingChangeSummary, 100);
            try {
                ParmsGetConsolidatedChangesReport param = new ParmsGetConsolidatedChangesReport(m_dataModel, repository);
                ScmConsolidatedChangesReport consolidatedReport = null;
                // The "show all changes" link sets m_showAll before this method is called again.
                // Only in that case is the complete, unpaged report fetched.
                if (m_showAll) {
                    consolidatedReport = ChangeSummaryUtil.GetCompleteConsolidatedChangesReport(param, monitor);
                } else {
                    consolidatedReport = ChangeSummaryUtil.GetConsolidatedChangesReport(param, monitor);
                }
                monitor.Worked(20);

                if (consolidatedReport == null) {
                    diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ConsolidateChanges(): Error while getting consolidated changes report");
                    return false;
                }
                m_dataModel.ConsolidatedChangesReport = consolidatedReport;

                // Determine summary of inaccessible components
                if (consolidatedReport.InaccessibleComponentCount > 0) {
                    diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("ChangeSummaryContentControl.ConsolidateChanges(): {0} inaccessible components found", consolidatedReport.InaccessibleComponentCount));
                    ChangeSummaryUtil.RunInUIThread(Dispatcher, false, delegate()
                            {
                                toasterBarMessages.Add(CreateToasterMessageForInaccessibleComponents(consolidatedReport.InaccessibleComponentCount));
                            });
                }

                if (consolidatedReport.Reports != null && consolidatedReport.Reports.Length > 0) {
                    // Determine summary of inaccessible files
                    ChangeSummaryUtil.RunInUIThread(Dispatcher, false, delegate()
                            {
                                FrameworkElement control = CreateAggregateToasterMessageForInaccessibleFiles(consolidatedReport.Reports);
                                if (control != null) {
                                    diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, "ChangeSummaryContentControl.ConsolidateChanges(): Inaccessible files found");
                                    toasterBarMessages.Add(control);
                                }
                                // Determine paging information
                                foreach (ScmConsolidatedChangesComponentReport componentReport in consolidatedReport.Reports) {
                                    // The paging warning is added at most once. The loop stops at
                                    // the first component whose report spans more pages, and it is
                                    // skipped entirely when the complete report was requested.
                                    if (componentReport != null && componentReport.NextPageDescriptor > 0 && !m_showAll) {
                                        diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("ChangeSummaryContentControl.ConsolidateChanges(): {0} changes spans across multiple pages.", componentReport.ComponentName));
                                        // When paging is possible, the link reruns the computation
                                        // with every page. Otherwise the link opens the Change
                                        // Explorer for the input change sets.
                                        if (m_dataModel.PagingPossible) {
                                            toasterBarMessages.Add(m_tooManyItemsToasterMessage_1);
                                        } else {
                                            toasterBarMessages.Add(m_tooManyItemsToasterMessage_2);
                                        }
                                        break;
                                    }
                                }
                            });

                    ConsolidatedChangeSetsParseResult result =
                            ChangeSummaryUtil.ParseConsolidatedChangesReport(new ParmsParseConsolidatedChangesReport(m_dataModel), monitor);
                    monitor.Worked(20);

                    if (result == null) {
                        diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ConsolidateChanges(): Error parsing the consolidated changes report");
                        return false;
                    }
                    m_dataModel.ConsolidatedChangeSetsParseResult = result;

                    string contextTypeId = m_dataModel.ContextTypeId;
                    string contextId = m_dataModel.ContextId;
                    string contextName = m_dataModel.ContextName;

                    // It's a new context request
                    if (String.IsNullOrEmpty(contextId)) {
                        // Check the component wrappers for active baseline details
                        if (m_currentInputChangeSets.Length > 0 && m_currentInputChangeSets[0].ComponentWrapper != null) {
                            ComponentWrapper componentWrapper = m_currentInputChangeSets[0].ComponentWrapper;
                            contextTypeId = componentWrapper.GetContextTypeId();
                            if (ScmCommonConstants.MapContextTypeId(contextTypeId) == "Baseline") {
                                contextId = componentWrapper.BaselineId;

                                List<string> baselineItemIds = new List<string> { contextId };
                                var param2 = new com.ibm.team.filesystem.client.rest.parameters.ParmsGetBaselines {
                                    repositoryUrl = componentWrapper.RepositoryURL,
                                    baselineItemIds = baselineItemIds.ToArray()
                                };

                                GetBaselinesDTO baselineDTO = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(monitor).postGetBaselines(param2, monitor);

                                // If the server returns no baseline, the context name keeps
                                // whatever value it had before. Otherwise the name is formatted
                                // from the baseline id and the baseline name.
                                if (baselineDTO.BaselinesInRepository.Length > 0 && baselineDTO.BaselinesInRepository[0] != null) {
                                    BaselineDTO baseline = baselineDTO.BaselinesInRepository[0];
                                    contextName = string.Format(ChangeSummaryViewResources.ChangeSummaryContentControl_BaselineIdAndName, baseline.Id, baseline.Name);
                                }
                            }
                        }

                        // Not a baseline?
                        if (ScmCommonConstants.MapContextTypeId(contextTypeId) != "Baseline") {
                            // Default to workspace context
                            contextTypeId = "Workspace";

                            // Try to get the workspace info(warning - "URL in input change sets" may be different from what the model actually has!)
                            bool workspaceLocationMightBeOutdated;
                            contextId = ChangeSummaryUtil.GetWorkspaceInfoFromChangeSets(m_currentInputChangeSets, out workspaceLocationMightBeOutdated, out contextName);

                            // validation check - in case the URL from the input change sets is outdated!
                            if (String.IsNullOrEmpty(contextId) || workspaceLocationMightBeOutdated) {
                                List<String> subCompIds = new List<String>();
                                subCompIds.AddRange(m_dataModel.ConsolidatedChangeSetsParseResult.ComponentId2ConsolidatedChangesComponentReportMap.Keys);
                                contextId = ChangeSummaryUtil.GetDefaultWorkspaceInfo(repository, subCompIds, out contextName);
                            }
                        }
                    }

                    // With no context id, the path report is skipped and the tree is built without
                    // resolved paths. The context that was found, even if empty, is still stored
                    // below.
                    if (!String.IsNullOrEmpty(contextId)) {
                        List<ScmConsolidatedChangeSetsPathReport> pathReports =
                                ChangeSummaryUtil.GetConsolidatedChangesPathReport(new ParmsGetConsolidatedChangesPathReport(m_dataModel, repository, contextTypeId, contextId, contextName), monitor);
                        monitor.Worked(20);

                        if (pathReports == null) {
                            diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ConsolidateChanges(): Error while getting path reports");
                            return false;
                        }

                        m_dataModel.ConsolidatedChangesPathReports.Clear();
                        m_dataModel.ConsolidatedChangesPathReports.AddRange(pathReports);

                        if (!ChangeSummaryUtil.ParseConsolidatedChangesPathReport(new ParmsParseConsolidatedChangesPathReport(m_dataModel), monitor)) {
                            diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ConsolidateChanges(): Error while parsing path reports");
                            return false;
                        }
                        monitor.Worked(20);
                    }

                    // Update the view's status/caption area
                    m_dataModel.ContextTypeId = contextTypeId;
                    m_dataModel.ContextId = contextId;
                    m_dataModel.ContextName = contextName;
                    ChangeSummaryUtil.RunInUIThread(Dispatcher, true, delegate()
                            {
                                UpdateViewStatus(contextName);
                            });

                    // Check for unresolved parents
                    if (result.UnresolvedParentIds.Count > 0) {
                        diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, String.Format("ChangeSummaryContentControl.ConsolidateChanges(): {0} unresolved paths found", result.UnresolvedParentIds.Count));
                        toasterBarMessages.Add(m_unresolvedPathToasterMessage);
                    }

                    // Build the data model
                    if (!ChangeSummaryUtil.BuildChangeSummaryDataModel(m_dataModel, m_rootEntries)) {
                        diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryViewContentControl.ConsolidateChanges(): Error building data model");
                        return false;
                    }
                }

                // Handle "no affected items" scenario
                if (m_rootEntries.Count == 0 && toasterBarMessages.Count <= 0) {
                    diagnostics.Msg(System.Diagnostics.TraceLevel.Info, "ChangeSummaryContentControl.ConsolidateChanges(): No affected items found; returning null");
                    return null;
                }

                // The workspace cache must be refreshed before the subcomponent nodes are
                // recomputed. CreateSubComponentTreeNodes reads m_workspaceDTO through
                // GetComponentsOfContextWorkspace to decide whether each subcomponent is missing
                // from the context. With the order reversed, the labels and the missing flags
                // would describe the previous workspace.
                ResetContextWorkspaceDTOCache(new SubProgressMonitor(monitor, 10));

                RecomputeSubComponentNodes(m_rootEntries, new SubProgressMonitor(monitor, 10));

                ChangeSummaryUtil.RunInUIThread(Dispatcher, false, delegate()
                        {
                            // Refresh the tree view data
                            RefreshChangeSummaryTreeNode(m_rootEntries);

                            // If there were any toaster messages to be shown to the user, show them
                            if (toasterBarMessages.Count > 0) {
                                ShowToasterMessages(toasterBarMessages);
                            } else if (m_showingToaster) {
                                HideToasterMessages();
                            }
                        });
            } finally {
                // The "show all" mode lasts for one computation only. Clearing it here means the
                // next refresh goes back to the paged report, unless the user clicks the paging
                // link again.
                monitor.Done();
                m_showAll = false;
            }
            return true;
        }

        /// <summary>
        /// Resets the cached (<seealso cref="WorkspaceDTO"/>) workspace details according to the current context. 
        /// </summary>
        /// <param name="monitor">the progress monitor for the long-running operation</param>
        private void ResetContextWorkspaceDTOCache(IProgressMonitor monitor)
        {
            // Clear the <WorkspaceDTO> cache; will be re-populated based on the new context (if required)
            if (m_dataModel.ContextTypeId == "Workspace" && m_dataModel.ContextId != null) {
                // The workspace details are fetched again only when the context workspace differs
                // from the cached one. For any other context type the cache is dropped.
                if (m_workspaceDTO == null || !m_workspaceDTO.Workspace.ItemId.Equals(m_dataModel.ContextId)) {
                    ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(m_dataModel.RepositoryURI);
                    m_workspaceDTO = ChangeSummaryUtil.GetWorkspaceById(repository, m_dataModel.ContextId, new SubProgressMonitor(monitor, 100));
                }
            } else {
                m_workspaceDTO = null;
            }
            monitor.Done();
        }

        /// <summary>
        /// Returns the subcomponent ItemIds of the current context workspace or stream and whether its a stream.
        /// </summary>
        /// <param name="isContextStream">a flag that tells whether the current context is a stream</param>
        /// <returns>the subcomponent ItemIds of the current context workspace or stream</returns>
        private List<String> GetComponentsOfContextWorkspace(out bool isContextStream)
        {
            List<String> wsCompIds = null;
            isContextStream = false;
            // For any context other than a workspace, or when the workspace details could not be
            // fetched, the result is null. The label code takes null as "unknown" and never marks
            // a subcomponent as missing.
            if (m_dataModel.ContextTypeId == "Workspace" && m_workspaceDTO != null) {
                isContextStream = m_workspaceDTO.Workspace.Stream;
                wsCompIds = new List<String>();
                com.ibm.team.scm.Component[] comps = m_workspaceDTO.Components;
                if (comps != null) {
                    foreach (com.ibm.team.scm.Component comp in comps) {
                        wsCompIds.Add(comp.ItemId);
                    }
                }
            }

            return wsCompIds;
        }

        /// <summary>
        /// Returns the subcomponent node name by applying the appropriate label.
        /// </summary>
        /// <param name="isSubComponentInaccessible">a flag that tells whether the subcomponent is inaccessible</param>
        /// <param name="isSubComponentAddition">a flag that tells whether the subcomponent is added or removed</param>
        /// <param name="compId">the Id of the subcomponent</param>
        /// <param name="isContextStream">a flag that tells whether the current context is a stream</param>
        /// <param name="wsCompIds">the subcomponent ItemIds of the current context workspace or stream</param>
        /// <param name="isMissingFromWorkspaceOrStream">a flag inidcating whether the subcomponent is missing from the current workspace or stream</param>
        /// <param name="skipContextSpecificMenuActions">a flag indicating whether the context specific menu options are to be skipped for this subcomponent</param>
        /// <returns>the appropriate label for the subcomponent node</returns>
        private string getSubcomponentItemEntryInfo(bool isSubComponentInaccessible, bool isSubComponentAddition, string compId, bool isContextStream, List<String> wsCompIds, out bool isMissingFromWorkspaceOrStream, out bool skipContextSpecificMenuActions)
        {
            isMissingFromWorkspaceOrStream = false;
            skipContextSpecificMenuActions = false;
            string infoStr = "";

            // An inaccessible subcomponent gets the id-based label and is never flagged as
            // missing. An accessible one gets an empty prefix, so only the added or removed
            // decorator is shown.
            if (isSubComponentInaccessible) {
                infoStr = String.Format(ChangeSummaryViewResources.InaccessibleSubcomponentLabel, compId);
            } else if (wsCompIds != null && !wsCompIds.Contains(compId)) {
                //this component is not in the context
                isMissingFromWorkspaceOrStream = true;
                skipContextSpecificMenuActions = true;
            }

            infoStr += isSubComponentAddition ? ChangeSummaryViewResources.DecoratorText_SubcomponentAdded : ChangeSummaryViewResources.DecoratorText_SubcomponentRemoved;
            return infoStr;
        }

        /// <summary>
        /// Creates the subcomponent tree nodes by fetching subcomponent info. using the subcomponent info. DTO.
        /// </summary>
        /// <param name="subCompDTO">the subcomponent info. DTO</param>
        /// <param name="monitor">the progress monitor for the long-running operation</param>
        /// <returns>the created subcomponent nodes</returns>
        private ChangeSummaryComponentEntry[] CreateSubComponentTreeNodes(SubComponentInfoDTO subCompDTO, IProgressMonitor monitor)
        {
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.FetchingSubComponents, 100);
            ChangeSummaryComponentEntry[] subComponentNodes = null;

            bool isContextStream;
            List<String> wsCompIds = GetComponentsOfContextWorkspace(out isContextStream);

            string[] compsAdded = subCompDTO.SubComponentsAdded;
            string[] compsRemoved = subCompDTO.SubComponentsRemoved;

            // A null list from the server counts as zero entries. If both lists are empty, the
            // method returns null rather than an empty array.
            int compsAddedCount = compsAdded == null ? 0 : compsAdded.Length;
            int compsRemovedCount = compsRemoved == null ? 0 : compsRemoved.Length;

            if (compsAddedCount + compsRemovedCount > 0) {
                // Added ids come first and removed ids follow, in one array. For example, two
                // additions and one removal give indices 0–1 for additions and index 2 for the
                // removal.
                string[] compIds = new string[compsAddedCount + compsRemovedCount];
                if (compsAddedCount > 0) {
                    Array.Copy(compsAdded, compIds, compsAdded.Length);
                }
                if (compsRemovedCount > 0) {
                    Array.Copy(compsRemoved, 0, compIds, compsAddedCount, compsRemoved.Length);
                }

                subComponentNodes = new ChangeSummaryComponentEntry[compIds.Length];
                IDictionary<String, String> compNames = ChangeSummaryUtil.GetComponentNames(m_dataModel.RepositoryURI, compIds, true, true, new SubProgressMonitor(monitor, 100));

                for (int i = 0; i < compIds.Length; i++) {
                    String compName;
                    String compId = compIds[i];
                    bool isInaccessible = false;
                    // A component whose name could not be fetched is treated as inaccessible, and
                    // compName stays null for the node.
                    if (!compNames.TryGetValue(compId, out compName)) {
                        isInaccessible = true;
                    }

                    // Subcomponent addition/removal check
                    bool isSubComponentAddition = (compsAdded != null) && compsAdded.Contains(compId);

                    // Get the subcomponent node name
                    bool isMissingFromWorkspaceOrStream;
                    bool skipContextSpecificMenuActions;
                    string infoStr = getSubcomponentItemEntryInfo(isInaccessible, isSubComponentAddition, compId, isContextStream, wsCompIds, out isMissingFromWorkspaceOrStream, out skipContextSpecificMenuActions);

                    // Assign the appropriate context
                    string componentContextId = null;
                    // Subcomponent nodes are tied to a context only when that context is a
                    // workspace. For a baseline the context id stays null.
                    if (m_dataModel.ContextTypeId == "Workspace") {
                        componentContextId = m_dataModel.ContextId;
                    }

                    ChangeSummaryComponentEntry subComponentNode = new ChangeSummaryComponentEntry(compName, compId, componentContextId, 0L, isInaccessible, true, isSubComponentAddition ? ChangeSummaryComponentEntry.ChangeType.Addition : ChangeSummaryComponentEntry.ChangeType.Removal, isMissingFromWorkspaceOrStream, skipContextSpecificMenuActions);
                    subComponentNode.SetDisplayText(infoStr);
                    subComponentNodes[i] = subComponentNode;
                }

                // Group the subcomponents based on change type(addition or removal) and also factor "inaccessible" check(to move inaccessible subcomponents
                // to the bottom of the grouping for easy identification
                if (subComponentNodes.Length > 1) {
                    Array.Sort(subComponentNodes, new SubComponentComparer());
                }
            }
            return subComponentNodes;
        }

        /// <summary>
        /// Creates the subcomponent tree nodes using the subcomponent ItemEntry node.
        /// </summary>
        /// <param name="itemEntry">the subcomponent ItemEntry node</param>
        /// <param name="monitor">the progress monitor for the long-running operation</param>
        /// <returns>the created subcomponent nodes</returns>
        private ChangeSummaryComponentEntry[] CreateSubComponentTreeNodes(ChangeSummaryItemEntry itemEntry, IProgressMonitor monitor)
        {
            ChangeSummaryComponentEntry[] subComponentNodes = null;
            if (itemEntry == null) {
                return subComponentNodes;
            }

            // An incomparable ".subcomponent_info" entry yields no subcomponent nodes. Its
            // component then gets no map entry and shows only its folders.
            if (!itemEntry.IsComparable) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, "ChangeSummaryContentControl.CreateSubComponentTreeNodes(): \".subcomponent.info\" file is not comparable, hence subcomponent nodes could not be displayed.");
                return subComponentNodes;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.FetchingSubComponents, 100);

            string initStateId = itemEntry.EstimatedInitialState;

            // let the aggregated initial state for ".subcomponent.info" file take precedence
            if (itemEntry.ReviewEntries != null && itemEntry.ReviewEntries.Length == 1) {
                ChangeSummaryReviewEntry reviewEntry = itemEntry.ReviewEntries[0];
                if (reviewEntry.MergeStates != null && reviewEntry.MergeStates.Length > 0) {
                    initStateId = reviewEntry.MergeStates[reviewEntry.MergeStates.Length - 1].StateId;
                }
            }

            string finalStateId = itemEntry.EstimatedFinalState;

            // Fetch the comparable initial or final version of the ".subcomponent.info" file
            SubComponentInfoDTO subCompDTO = ChangeSummaryUtil.GetSubComponentInfo(itemEntry.ItemId, initStateId, finalStateId, m_dataModel.RepositoryURI, new SubProgressMonitor(monitor, 50));
            // The budget is split into 50 units for fetching and 50 for building. When nothing is
            // fetched, the monitor is finished here so the caller's share is still used up.
            if (subCompDTO != null) {
                subComponentNodes = CreateSubComponentTreeNodes(subCompDTO, new SubProgressMonitor(monitor, 50));
            } else {
                monitor.Done();
            }

            return subComponentNodes;
        }

        /// <summary>
        /// Returns the <see cref="ChangeSummaryItemEntry"/> for the ".subcomponent.info" file.
        /// </summary>
        /// <param name="affectedItems">the collection of affectedItems</param>
        /// <returns>the <see cref="ChangeSummaryItemEntry"/> for the ".subcomponent.info" file</returns>
        private ChangeSummaryItemEntry GetSubComponentInfoFileItemEntry(ICollection<ChangeSummaryItemEntry> affectedItems)
        {
            ChangeSummaryItemEntry itemEntry = null;
            foreach (ChangeSummaryItemEntry changeSummaryItemEntry in affectedItems) {
                // The match is exact and case-sensitive, and the first matching entry wins.
                if (SUB_COMPONENT_INFO_FILE.Equals(changeSummaryItemEntry.Name)) {
                    itemEntry = changeSummaryItemEntry;
                    break;

                }
            }
            return itemEntry;
        }

        /// <summary>
        /// Recomputes the list of subcomponent nodes according to the list of rootEntries.
        /// </summary>
        /// <param name="rootEntries">the list of root-level entries</param>
        /// <param name="monitor">the progress monitor for the long-running operation</param>
        private void RecomputeSubComponentNodes(List<object> rootEntries, IProgressMonitor monitor)
        {

            // Both caches are reset before the early return. Stale subcomponent nodes from an
            // earlier computation can never reappear.
            m_subComponentNodesToAppendAtRoot = null;
            m_parentComponentIdToSubComponentNodes = null;

            if (rootEntries == null || rootEntries.Count <= 0) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, "ChangeSummaryContentControl.RecomputeSubComponentNodes(): No root entries");
                return;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.FetchingSubComponents, rootEntries.Count);

            ChangeSummaryItemEntry subComponenInfoItem = null;
            bool isTopLevelComponents = false;

            // Check for subcomponent changes, if we're dealing with top-level components
            foreach (object rootEntry in rootEntries) {
                if (rootEntry is ChangeSummaryParentEntry) {
                    isTopLevelComponents = true;
                    ICollection<ChangeSummaryItemEntry> affectedItems = (rootEntry as ChangeSummaryParentEntry).Children;
                    if (subComponenInfoItem == null) {
                        subComponenInfoItem = GetSubComponentInfoFileItemEntry(affectedItems);
                        if (subComponenInfoItem != null) {
                            break;
                        }
                    }
                }
            }

            if (isTopLevelComponents) {
                if (subComponenInfoItem != null) {
                    m_subComponentNodesToAppendAtRoot = CreateSubComponentTreeNodes(subComponenInfoItem, new SubProgressMonitor(monitor, rootEntries.Count));
                } else {
                    monitor.Worked(rootEntries.Count);
                }
                return;
            }

            // Otherwise each root component gets its own subcomponent nodes, keyed by its ItemId,
            // for RefreshChangeSummaryTreeNode to insert beneath it.
            m_parentComponentIdToSubComponentNodes = new Dictionary<string, ChangeSummaryComponentEntry[]>();
            foreach (object rootEntry in rootEntries) {
                subComponenInfoItem = null;
                if (rootEntry is ChangeSummaryComponentEntry) {
                    ChangeSummaryComponentEntry componentEntry = rootEntry as ChangeSummaryComponentEntry;
                    foreach (ChangeSummaryParentEntry parentEntry in (rootEntry as ChangeSummaryComponentEntry).Children) {
                        ICollection<ChangeSummaryItemEntry> affectedItems = parentEntry.Children;
                        // Check for subcomponent changes, in case this parent is a component parent(top-level component doesn't have it!)
                        if (subComponenInfoItem == null) {
                            subComponenInfoItem = GetSubComponentInfoFileItemEntry(affectedItems);
                            if (subComponenInfoItem != null) {
                                // This only leaves the folder loop for this component. The outer
                                // loop goes on with the next root entry.
                                break;
                            }
                        }
                    }
                    if (subComponenInfoItem != null) {
                        ChangeSummaryComponentEntry[] subComponentNodes = CreateSubComponentTreeNodes(subComponenInfoItem, new SubProgressMonitor(monitor, 1));
                        // Add it only if we actually get any non-null(therefore non-empty) set of nodes(since there could be scenarios where we cannot get
                        // this information)
                        if (subComponentNodes != null) {
                            m_parentComponentIdToSubComponentNodes[componentEntry.ItemId] = subComponentNodes;
                        }
                    }
                }
                // Every root entry uses exactly one progress unit. It is taken either by
                // CreateSubComponentTreeNodes or here when there was nothing to fetch.
                if (subComponenInfoItem == null) {
                    monitor.Worked(1);
                }
            }
            monitor.Done();
        }

        /// <summary>
        /// Callback for the actual work of computing the Change Summary from the given ChangeSetWrappers.
        /// </summary>
        private void ValidateConsolidateChanges(object param, bool? result, bool isCancelled, Exception error)
        {
            // The status starts as false, so every early return below reports failure. A null
            // result ("no affected items") passes through unchanged to the completion event.
            bool? status = false;

            try {
                if (isCancelled) {
                    diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, "ChangeSummaryContentControl.ValidateConsolidateChanges(): Operation Cancelled");
                    return;
                }

                if (error != null) {
                    diagnostics.Msg(System.Diagnostics.TraceLevel.Error, String.Format("ChangeSummaryContentControl.ValidateConsolidateChanges(): Exception while getting consolidated change set report; Message: {0}", error.Message));
                    ExceptionHandler.Handle(ChangeSummaryViewResources.Caption,
                                            ChangeSummaryViewResources.ErrorFetchingConsolidatedChangesReport, error);
                    return;
                }

                if (m_dataModel.ConsolidatedChangesReport == null) {
                    diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ValidateConsolidateChanges(): Error while getting consolidated change set report");
                    return;
                }

                // The report might be empty
                if (m_dataModel.ConsolidatedChangeSetsParseResult == null && m_dataModel.ConsolidatedChangesReport.Reports != null) {
                    diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ValidateConsolidateChanges(): Error while parsing consolidated change set report");
                    return;
                }

                // The path report might be empty
                if (m_dataModel.ConsolidatedChangesPathReports == null) {
                    diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ValidateConsolidateChanges(): Error while getting consolidated change set path report");
                }

                // The result is a nullable bool. Null means the computation found nothing to show,
                // and it is passed on as is rather than being turned into success or failure.
                status = result;

                if (status == false) {
                    diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ValidateConsolidateChanges(): Operation failed");
                    return;
                }
            } finally {
                // The completion event, the READY state and the cursor reset all happen in this
                // finally, on the UI thread, whatever path the checks above took. Listeners always
                // hear back once per computation started by ShowChangeSummary or ShowAllChanges.
                ChangeSummaryUtil.RunInUIThread(Dispatcher, true, delegate()
                        {
                            // Fire an event denoting that the changes are computed
                            if (ConsolidatedChangesComputationComplete != null) {
                                ConsolidatedChangesComputationComplete(this, new ConsolidatedChangesComputationCompleteArgs(m_currentInputChangeSets, status));
                            }

                            m_state = State.READY;
                            m_csView.Cursor = null;
                        });
            }
        }

        /// <summary>
        /// Event handler for opening the "Change Explorer".
        /// </summary>
        /// <param name="sender">the sender of event</param>
        /// <param name="args"><see cref="RoutedEventArgs"/></param>
        /// <seealso cref="ChangeSummaryViewResources"/>
        private void OpenInChangeExplorer(object sender, RoutedEventArgs args)
        {
            if (m_currentInputChangeSets == null || m_currentInputChangeSets.Length == 0) {
                return;
            }

            IChangeSetExplorerViewProvider provider = ChangeSummaryUtil.GetChangeExplorerViewProvider();
            if (provider != null) {
                List<String> ids = new List<String>();
                // The ids come from the parsed input, and the current context id is passed along.
                // It may be empty when no context was resolved.
                ids.AddRange(m_dataModel.CsId2CsWrapperMap.Keys);
                ChangeSetExplorerView.ShowChangeSets(ids.ToArray(), m_dataModel.RepositoryURI, m_dataModel.ContextId, provider.GetChangeSetExplorerView());
            } else {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.OpenInChangeExplorer(): Provider is not available; Cannot open the Change Explorer");
            }
        }

        /// <summary>
        /// Event handler for showing all the changes.
        /// </summary>
        /// <param name="sender">the sender of event</param>
        /// <param name="args"><see cref="RoutedEventArgs"/></param>
        /// <seealso cref="ChangeSummaryViewResources"/>
        private void ShowAllChanges(object sender, RoutedEventArgs args)
        {
            // A second click while a show-all run is pending is ignored. The flag is cleared again
            // at the end of ConsolidateChanges.
            if (m_showAll) {
                return;
            }
            m_showAll = true;
            ITeamRepository repository = null;
            if (!ChangeSummaryUtil.ValidateRepositoryConnection(Dispatcher, m_dataModel.RepositoryURI, out repository)) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ShowAllChanges(): Error validating repository");
                m_showAll = false;
                return;
            }

            ChangeSummaryUtil.DoOperation<ITeamRepository, bool?>(Dispatcher, ChangeSummaryViewResources.ComputingChangeSummary, false, repository, ConsolidateChanges, ValidateConsolidateChanges);
        }

        /// <summary>
        /// Event handler for changing the workspace.
        /// </summary>
        /// <param name="sender">the sender of event</param>
        /// <param name="args"><see cref="RoutedEventArgs"/></param>
        /// <seealso cref="ChangeSummaryViewResources"/>
        internal void ChangeWorkspace(object sender, RoutedEventArgs args)
        {
            ITeamRepository repository = null;
            if (!ChangeSummaryUtil.ValidateRepositoryConnection(Dispatcher, m_dataModel.RepositoryURI, out repository)) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ChangeWorkspace(): Error validating repository connection");
                return;
            }

            WorkspaceStreamPickerDataContext context = new WorkspaceStreamPickerDataContext(repository);
            WorkspaceStreamPickerDialog dialogBox = new WorkspaceStreamPickerDialog(this, context);
            WPFUtil.ShowModalDialog(dialogBox);

            // Cancelling the dialog, or closing it without a selection, leaves the current context
            // unchanged.
            if (dialogBox.DialogResult != true || dialogBox.SelectedWorkspace == null) {
                return;
            }

            // There was a selection; validate the workspace and use it as any other change set
            BasicWorkspaceDetails selectedWorkspace = dialogBox.SelectedWorkspace;
            diagnostics.Msg(System.Diagnostics.TraceLevel.Verbose, String.Format("ChangeSummaryContentControl.ChangeWorkspace(): Selected Workspace is {0}", selectedWorkspace.Name));

            ParmsGetConsolidatedChangesPathReport param = new ParmsGetConsolidatedChangesPathReport(m_dataModel,
                                                                                           repository,
                                                                                           "Workspace",
                                                                                           selectedWorkspace.ItemId,
                                                                                           selectedWorkspace.Name);

            ChangeSummaryUtil.DoOperation<ParmsGetConsolidatedChangesPathReport, bool>(Dispatcher, ChangeSummaryViewResources.ComputingChangeSummary, false, param, ChangeWorkspace, ValidateChangeWorkspace);
        }

        /// <summary>
        /// Worker method to change the workspace context.
        /// </summary>
        private bool ChangeWorkspace(ParmsGetConsolidatedChangesPathReport param, IProgressMonitor monitor)
        {
            if (param == null || param.Model == null) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ChangeWorkspace(): Invalid input");
                return false;
            }

            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.ChangingWorkspace, 100);

            // The messages on screen now are taken as the starting point. A workspace change only
            // toggles the unresolved-path warning and leaves the inaccessible and paging warnings
            // as they were.
            var toasterBarMessages = (List<FrameworkElement>)null;

            // Get the currently shown toaster bar messages
            ChangeSummaryUtil.RunInUIThread(Dispatcher, false, () => { toasterBarMessages = GetCurrentToasterMessages(); });

            List<ScmConsolidatedChangeSetsPathReport> convChangesPathReportList =
                ChangeSummaryUtil.GetConsolidatedChangesPathReport(param, new SubProgressMonitor(monitor, 30));

            if (convChangesPathReportList == null) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryViewContentControl.ChangeWorkspace(): Error while doing GetConsolidatedChangesPathReport operation");
                monitor.Done();
                return false;
            }

            m_dataModel.ConsolidatedChangesPathReports.Clear();
            m_dataModel.ConsolidatedChangesPathReports.AddRange(convChangesPathReportList);

            if (!ChangeSummaryUtil.ParseConsolidatedChangesPathReport(new ParmsParseConsolidatedChangesPathReport(m_dataModel), new SubProgressMonitor(monitor, 30))) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryViewContentControl.ChangeWorkspace(): Error while doing ParseConsolidatedChangesPathReport operation");
                monitor.Done();
                return false;
            }

            // Update the view's status/caption area
            m_dataModel.ContextTypeId = param.ContextTypeId;
            m_dataModel.ContextId = param.ContextId;
            m_dataModel.ContextName = param.ContextName;
            ChangeSummaryUtil.RunInUIThread(Dispatcher, true, delegate()
                    {
                        UpdateViewStatus(param.ContextName);
                    });

            // Toggle the unresolved parent toaster bar message based on the result
            if (m_dataModel.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Count > 0) {
                if (!toasterBarMessages.Contains(m_unresolvedPathToasterMessage)) {
                    toasterBarMessages.Add(m_unresolvedPathToasterMessage);
                }
            } else if (toasterBarMessages.Contains(m_unresolvedPathToasterMessage)) {
                toasterBarMessages.Remove(m_unresolvedPathToasterMessage);
            }

            // Build the data model
            if (!ChangeSummaryUtil.BuildChangeSummaryDataModel(m_dataModel, m_rootEntries)) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryViewContentControl.ChangeWorkspace(): Error building data model");
                monitor.Done();
                return false;
            }

            ResetContextWorkspaceDTOCache(new SubProgressMonitor(monitor, 30));

            // With no root entries the tree and the toaster bar are left untouched. The method
            // still reports success.
            if (m_rootEntries.Count > 0) {
                // This runs after ResetContextWorkspaceDTOCache, so the component list used for
                // the labels belongs to the newly picked workspace. Only labels and flags change
                // here: the subcomponent nodes are not refetched, and they keep their position and
                // change type.
                UpdateSubComponentContextInfo();

                ChangeSummaryUtil.RunInUIThread(Dispatcher, false, delegate()
                        {
                            // Refresh the tree view data
                            RefreshChangeSummaryTreeNode(m_rootEntries);

                            // If there were any toaster messages to be shown to the user, show them
                            if (toasterBarMessages.Count > 0) {
                                ShowToasterMessages(toasterBarMessages);
                            } else if (m_showingToaster) {
                                HideToasterMessages();
                            }
                        });
            }

            monitor.Done();
            return true;
        }

        /// <summary>
        /// Updates the current subcomponent nodes with the current context workspace or stream info.
        /// </summary>
        private void UpdateSubComponentContextInfo()
        {
            bool isContextStream;
            List<string> wsCompIds = GetComponentsOfContextWorkspace(out isContextStream);
            RecomputeSubComponentContextInfo(m_subComponentNodesToAppendAtRoot, wsCompIds, isContextStream);
            if (m_parentComponentIdToSubComponentNodes != null) {
                foreach (ChangeSummaryComponentEntry[] subComponentNodesToUpdate in m_parentComponentIdToSubComponentNodes.Values) {
                    RecomputeSubComponentContextInfo(subComponentNodesToUpdate, wsCompIds, isContextStream);
                }
            }
        }

        /// <summary>
        /// Updates the info. in subcomponent nodes according to the workspace or stream.
        /// </summary>
        /// <param name="subComponentNodesToUpdate">the subcomponent nodes to be updated</param>
        /// <param name="wsCompIds">the list of subcomponent Ids of context workspace or stream</param>
        /// <param name="isContextStream">a flag that tells wether the context is a stream or not</param>
        private void RecomputeSubComponentContextInfo(ChangeSummaryComponentEntry[] subComponentNodesToUpdate, List<string> wsCompIds, bool isContextStream)
        {
            if (subComponentNodesToUpdate == null || subComponentNodesToUpdate.Length < 1) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, "ChangeSummaryContentControl.RecomputeSubComponentContextInfo(): There are no subcomponent node to update on switching of context.");
                return;
            }

            for (int i = 0; i < subComponentNodesToUpdate.Length; i++) {
                ChangeSummaryComponentEntry subComponentNode = subComponentNodesToUpdate[i];
                bool isSubComponentAddition = ChangeSummaryComponentEntry.ChangeType.Addition.Equals(subComponentNode.SubcomponentChangeType);
                bool isMissingFromWorkspaceOrStream;
                bool skipContextSpecificMenuActions;
                string infoStr = getSubcomponentItemEntryInfo(subComponentNode.IsInaccessible, isSubComponentAddition, subComponentNode.ItemId, isContextStream, wsCompIds, out isMissingFromWorkspaceOrStream, out skipContextSpecificMenuActions);
                subComponentNode.SetDisplayText(infoStr);
                subComponentNode.IsMissingFromWorkspaceOrStream = isMissingFromWorkspaceOrStream;
                subComponentNode.SkipContextSpecificMenuActions = skipContextSpecificMenuActions;
            }
        }

        /// <summary>
        /// Callback on the result of fetching the paths to compute it's validity using <see cref="ParmsGetConsolidatedChangesPathReport"/> input.
        /// </summary>
        /// <param name="param">is the input that actually contains the change set(to be fetched) informations</param>
        /// <param name="result">is the consolidated change sets path report</param>
        /// <param name="isCancelled">a flag to check whether the operation is being cancelled</param>
        /// <param name="e">represents error that might arise while operation</param>
        /// <seealso cref="ChangeSummaryViewResources"/>
        /// <seealso cref="ExceptionHandler"/>
        private void ValidateChangeWorkspace(ParmsGetConsolidatedChangesPathReport param, bool result, bool isCancelled, Exception e)
        {
            if (isCancelled) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Warning, "ChangeSummaryContentControl.ValidateChangeWorkspace(): Operation Cancelled");
                return;
            }

            if (e != null) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, String.Format("ChangeSummaryContentControl.ValidateChangeWorkspace(): Exception while getting consolidated change set report; Message: {0}", e.Message));
                ExceptionHandler.Handle(ChangeSummaryViewResources.Caption,
                                        ChangeSummaryViewResources.ErrorFetchingConsolidatedChangesReport, e);
                return;
            }

            if (param.Model.ConsolidatedChangesPathReports == null) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ValidateChangeWorkspace(): Error while getting consolidated change set path report");
                return;
            }

            if (!result) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ValidateChangeWorkspace(): Operation failed");
            }
        }

        /// <summary>
        /// Updates the views status/caption area.
        /// </summary>
        /// <param name="workspaceName">the context name (or the workspace name)</param>
        /// <seealso cref="ChangeSummaryViewResources"/>
        private void UpdateViewStatus(String workspaceName)
        {
            string caption = ChangeSummaryViewResources.Caption;
            // Before any input, only the plain caption is shown.
            if (m_currentInputChangeSets == null || m_currentInputChangeSets.Length == 0) {
                m_csView.OnCaptionSet(caption);
                return;
            }

            String str = String.Empty;
            if (String.IsNullOrEmpty(workspaceName)) {
                // With no context the caption only counts the change sets, for example three sets
                // give the plural form with 3. With a context, its name is added. The caption then
                // becomes "Caption - detail".
                str = m_currentInputChangeSets.Length == 1 ? ChangeSummaryViewResources.ViewStatus_ShowingChangeSet : String.Format(ChangeSummaryViewResources.ViewStatus_ShowingChangeSets, m_currentInputChangeSets.Length);
            } else {
                str = m_currentInputChangeSets.Length == 1 ? String.Format(ChangeSummaryViewResources.ViewStatus_ShowingChangeSetWithContext, workspaceName) : String.Format(ChangeSummaryViewResources.ViewStatus_ShowingChangeSetsWithContext, m_currentInputChangeSets.Length, workspaceName);
            }

            if (!String.IsNullOrEmpty(str)) {
                caption = string.Format("{0} - {1}", caption, str);
                m_csView.OnCaptionSet(caption);
            }
        }

        /// <summary>
        /// Returns the currently shown toaster bar messages.
        /// </summary>
        /// <returns>the currently shown toaster bar messages</returns>
        private List<FrameworkElement> GetCurrentToasterMessages()
        {
            var toasterBarMessages = new List<FrameworkElement>();
            if (m_ToasterPanel.Children.Count > 0) {
                foreach (UIElement element in m_ToasterPanel.Children) {
                    toasterBarMessages.Add(element as FrameworkElement);
                }
            }
            return toasterBarMessages;
        }

        /// <summary>
        /// Callback to handle a tree item selection.
        /// </summary>
        private void TreeViewItemSelectedCb(object sender, RoutedEventArgs e)
        {
            if (sender is TreeView) {
                object item = m_changeSummaryTreeView.SelectedItem;

                if (item is ChangeSummaryTreeItem) {
                    m_dataModel.Selection = item as ChangeSummaryTreeItem;
                } else {
                    m_dataModel.Selection = null;
                }

                if (IsDetailsPaneVisible()) {
                    UpdateChangeSetView();
                }
            }
        }

        /// <summary>
        /// Callback to handle a tree item right mouse button down event.
        /// </summary>
        /// <seealso cref="CustomTreeView"/>
        private void TreeViewItemMouseRightButtonDownCb(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem item = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            // Only items whose ItemsSource is a ChangeSummaryTreeItem are selected and given a
            // menu. Clicks elsewhere in the tree are left alone.
            if (item != null && item.ItemsSource != null && item.ItemsSource is ChangeSummaryTreeItem) {
                // Mouse right-click doesn't involve any user-selection proccess, hence we're not dependent on UI eventing(WPF/.Net UI framework does not automatically set the 
                // "selected" state of the item to "true" in this scenario), so it has to be done manually; if we don't do this, then a right-click on 
                // a tree item not only doesn't show us the context menu, but also doesn't change the "selected" state at all, which puts us in a state where pressing
                // then the context menu key gives us the context menu of the selected item in the tree and not the item being right-clicked upon!
                // See: http://social.msdn.microsoft.com/forums/en-US/wpf/thread/f50f3802-30ef-4164-9fe8-7c7d9f168136
                item.IsSelected = true;

                // An empty menu is attached so that there is a menu for
                // TreeViewItemContextMenuOpeningCb to fill.
                if (item.ContextMenu == null) {
                    item.ContextMenu = new ContextMenu();
                }
            }
        }

        /// <summary>
        /// Callback to handle a KeyDown on Enter/CTRL+Enter for a tree item.
        /// </summary>
        private void TreeViewItemKeyDownCb(object sender, KeyEventArgs e)
        {
            if (m_dataModel.Selection == null || e == null) {
                return;
            }

            if (CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject) == null) {
                return;
            }

            ChangeSummaryTreeItem item = m_dataModel.Selection;
            // Enter on a component or folder toggles it. On a file it either opens the comparison
            // or, if the file cannot be compared as a whole, opens the details pane.
            if (e.Key == Key.Return) {
                // Check the node type to do the usual stuff
                object handle = item.Handle;
                if (handle != null) {
                    if (handle is ChangeSummaryComponentEntry || handle is ChangeSummaryParentEntry) {
                        item.IsExpanded = !item.IsExpanded;
                    } else if (handle is ChangeSummaryItemEntry) {
                        ChangeSummaryItemEntry instance = handle as ChangeSummaryItemEntry;

                        // Show the details view for incomplete changes
                        if (!instance.IsComparable) {
                            ShowDetailsPane(true);

                            // Prompt the user to switch to details pane view
                            if (ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges) {
                                DoNotAskAgainCheckbox doNotAskAgainCheckbox = new DoNotAskAgainCheckbox("changesummary.prefs",
                                                                                                        ChangeSummaryViewResources.DoNotAskAgain,
                                                                                                        ScmPreferences.Instance.GetDefaultRepositoryPrefsFileName,
                                                                                                        "changesummary.no_details_pane_prompt_on_incomplete_changes",
                                                                                                        string.Empty);
                                MessageDetails messageDetails =
                                        new MessageDetails(ChangeSummaryViewResources.IncompleteAggregateDialog,
                                                            MessageId.CRRTC8542W,
                                                            ChangeSummaryViewResources.IncompleteAggregateDialog_UserAction,
                                                            ChangeSummaryViewResources.IncompleteAggregateDialog_UserExplanation);
                                BasicMessageDialogWithDetails dialog = new BasicMessageDialogWithDetails(
                                                                                   m_csView, ChangeSummaryViewResources.IncompleteAggregateDialog_Title, messageDetails,
                                                                                   System.Drawing.SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                                dialog.SetDialogContent(doNotAskAgainCheckbox.CreateDialogContent());
                                WPFUtil.ShowModalDialog(dialog);
                            }
                        } else {
                            // The comparison runs without blocking the UI. Errors from the
                            // external compare settings are reported to the user, and other errors
                            // are only traced.
                            new OperationRunner<object, object>(new ProgressMonitorDialog(this, ChangeSummaryViewResources.OpenInCompareEditor_Title)
                            {
                                IsBlocking = false
                            }).Run(delegate(object input, IProgressMonitor monitor)
                                    {
                                        monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.OpenInCompareEditor_Title, 100);
                                        try {
                                            ChangeSummaryUtil.OpenInCompareEditor(instance, m_dataModel.RepositoryURI, com.ibm.team.filesystem.client.operations.OpenCompareEditor.Options.UseExternalEditor, new SubProgressMonitor(monitor, 100));
                                        } finally {
                                            monitor.Done();
                                        }
                                        return null;
                                    }, null,
                                    delegate(object input, object result, bool isCancelled, Exception error)
                                    {
                                        if (isCancelled) {
                                            diagnostics.Msg(System.Diagnostics.TraceLevel.Info, "ChangeSummaryContentControl.TreeViewItemKeyDownCb(): Compare Operation Cancelled");
                                            return;
                                        }

                                        if (error != null) {
                                            if (error is ExternalComparePreferencesException) {
                                                CompareUtility.HandleExternalCompareFailure((error as ExternalComparePreferencesException).error);
                                            } else {
                                                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.TreeViewItemKeyDownCb(): Exception during compare operation");
                                            }
                                            return;
                                        }
                                    });
                        } // end of IsComparable check

                    }
                }
            }
        }

        /// <summary>
        /// Callback to handle a Double-Click for a tree item.
        /// </summary>
        private void TreeViewItemDoubleClickCb(object sender, MouseButtonEventArgs e)
        {
            if (m_dataModel.Selection == null || e == null) {
                return;
            }

            TreeViewItem item = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (item == null) {
                return;
            }

            // The clicked item's header must be a ChangeSummaryTreeItem, since the cast result is
            // read without a null check.
            object handle = (item.Header as ChangeSummaryTreeItem).Handle;
            if (handle != null) {
                // Let RTC controls handle it!
                if (handle is ChangeSummaryComponentEntry || handle is ChangeSummaryParentEntry) {
                    // The double click is marked handled for components and folders, so it reaches
                    // no further handler.
                    e.Handled = true;
                } else if (handle is ChangeSummaryItemEntry) {
                    ChangeSummaryItemEntry instance = handle as ChangeSummaryItemEntry;

                    // Show the details view for incomplete changes
                    if (!instance.IsComparable) {
                        ShowDetailsPane(true);

                        // Prompt the user to switch to details pane view
                        if (ScmPreferences.Instance.DetailsPanePromptOnIncompleteChanges) {
                            DoNotAskAgainCheckbox doNotAskAgainCheckbox = new DoNotAskAgainCheckbox("changesummary.prefs",
                                                                                                    ChangeSummaryViewResources.DoNotAskAgain,
                                                                                                    ScmPreferences.Instance.GetDefaultRepositoryPrefsFileName,
                                                                                                    "changesummary.no_details_pane_prompt_on_incomplete_changes",
                                                                                                    string.Empty);
                            MessageDetails messageDetails =
                                    new MessageDetails(ChangeSummaryViewResources.IncompleteAggregateDialog,
                                                        MessageId.CRRTC8542W,
                                                        ChangeSummaryViewResources.IncompleteAggregateDialog_UserAction,
                                                        ChangeSummaryViewResources.IncompleteAggregateDialog_UserExplanation);
                            BasicMessageDialogWithDetails dialog = new BasicMessageDialogWithDetails(
                                                                               m_csView, ChangeSummaryViewResources.IncompleteAggregateDialog_Title, messageDetails,
                                                                               System.Drawing.SystemIcons.Information, BasicMessageDialog.OK, MessageBoxResult.OK);
                            dialog.SetDialogContent(doNotAskAgainCheckbox.CreateDialogContent());
                            WPFUtil.ShowModalDialog(dialog);
                        }
                    } else {
                        new OperationRunner<object, object>(new ProgressMonitorDialog(this, ChangeSummaryViewResources.OpenInCompareEditor_Title)
                        {
                            IsBlocking = false
                        }).Run(delegate(object input, IProgressMonitor monitor)
                                {
                                    monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.OpenInCompareEditor_Title, 100);
                                    try {
                                        ChangeSummaryUtil.OpenInCompareEditor(instance, m_dataModel.RepositoryURI, com.ibm.team.filesystem.client.operations.OpenCompareEditor.Options.UseExternalEditor,
                                                                               new SubProgressMonitor(monitor, 100));
                                    } finally {
                                        monitor.Done();
                                    }
                                    return null;
                                }, null,
                                delegate(object input, object result, bool isCancelled, Exception error)
                                {
                                    if (isCancelled) {
                                        diagnostics.Msg(System.Diagnostics.TraceLevel.Info, "ChangeSummaryContentControl.TreeViewItemDoubleClickCb(): Compare Operation Cancelled");
                                        return;
                                    }

                                    if (error != null) {
                                        if (error is ExternalComparePreferencesException) {
                                            CompareUtility.HandleExternalCompareFailure((error as ExternalComparePreferencesException).error);
                                        } else {
                                            diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.TreeViewItemDoubleClickCb(): Exception during compare operation");
                                        }
                                        return;
                                    }
                                });
                    }
                }
            }
        }

        /// <summary>
        /// Callback to handle a ContextMenuOpening event for a tree item.
        /// </summary>
        private void TreeViewItemContextMenuOpeningCb(object sender, ContextMenuEventArgs e)
        {
            if (m_dataModel.Selection == null || e == null || e.OriginalSource == null) {
                return;
            }

            ChangeSummaryTreeItem item = m_dataModel.Selection;
            object handle = item.Handle;
            if (handle == null) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.TreeViewItemContextMenuOpeningCb(): Invalid handle; returning");
                return;
            }
            TreeViewItem eventingItem = CustomTreeView.FindParentTreeViewItem(e.OriginalSource as DependencyObject);
            if (eventingItem == null) {
                return;
            }

            // Items contributed to this menu are built for the current selection. An item left
            // without entries loses its menu again at the end.
            if (eventingItem.ContextMenu == null) {
                eventingItem.ContextMenu = new ContextMenu();
            }

            if (handle is ChangeSummaryComponentEntry) {
                ChangeSummaryComponentEntry compEntry = handle as ChangeSummaryComponentEntry;
                List<ContributedMenuItem> items = new List<ContributedMenuItem>();

                // Subcomponent nodes have no children, so they get no expand or collapse entry.
                if (!compEntry.IsSubComponentChange) {
                    List<ChangeSummaryTreeItem> nodes = new List<ChangeSummaryTreeItem>();
                    nodes.Add(item);
                    items.Add(new ExpandCollapseChildrenHandler(this, m_csView, nodes, true, ChangeSummaryViewResources.ExpandChildren).GetContributedMenuItem());
                }

                // Create a component wrapper out of the <ChangeSummaryComponentEntry>
                if (compEntry.IsSubComponentChange) {
                    // No menu items for inaccessible subcomponents
                    if (!compEntry.IsInaccessible) {

                        // If the current context of this ChangeSummaryContentControl is a workspace, create a "workspace contextual" component wrapper;
                        // else, create a "simple" component wrapper.
                        ComponentWrapper compWrapper = null;
                        // The wrapper is tied to the workspace only when the workspace details are
                        // cached. Otherwise it carries just the repository, so context-specific
                        // actions have no workspace to act on.
                        if (m_dataModel.ContextTypeId == "Workspace" && m_workspaceDTO != null) {
                            compWrapper = new ComponentWrapper(ChangeSummaryUtil.GetWorkspaceWrapper(m_dataModel.RepositoryURI, m_workspaceDTO), compEntry.ItemId, compEntry.Name, null, compEntry.IsInaccessible, compEntry.IsSubComponentChange, compEntry.SkipContextSpecificMenuActions);
                        } else {
                            compWrapper = new ComponentWrapper(m_dataModel.RepositoryURI, compEntry.ItemId, compEntry.Name, null, compEntry.IsInaccessible);
                        }

                        ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(this, compWrapper), items.ToArray(), eventingItem.ContextMenu);

                    }
                } else if (m_dataModel.ComponentId2ComponentWrapperMap.ContainsKey(compEntry.ItemId)) {
                    ComponentWrapper componentWrapper = m_dataModel.ComponentId2ComponentWrapperMap[compEntry.ItemId];
                    if (componentWrapper != null) {
                        // if there is no context and the operating context is of Workspace, then assign the workspace context to this component wrapper
                        AssignPathContext(ref componentWrapper);
                        ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(this, componentWrapper), items.ToArray(), eventingItem.ContextMenu);
                    }

                } else {
                    ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(this, handle), items.ToArray(), eventingItem.ContextMenu);
                }
            } else if (handle is ChangeSummaryParentEntry) {
                ChangeSummaryParentEntry parentEntry = handle as ChangeSummaryParentEntry;

                // Create the context menu
                List<ContributedMenuItem> items = new List<ContributedMenuItem>();
                ComponentWrapper componentWrapper = ChangeSummaryUtil.GetComponentWrapperFromParentEntry(m_dataModel, parentEntry);
                AssignPathContext(ref componentWrapper);

                // Get the access permissions
                String contextId = String.Empty;
                String componentId = String.Empty;
                if (componentWrapper != null) {
                    componentId = componentWrapper.ComponentId;
                    contextId = componentWrapper.WorkspaceId;
                    // The workspace id is taken from the wrapper itself first, and from its
                    // workspace wrapper only when that is empty.
                    if (String.IsNullOrEmpty(contextId) && componentWrapper.WorkspaceWrapper != null) {
                        contextId = componentWrapper.WorkspaceWrapper.ItemId;
                    }
                }

                ReadAccessHandlerArguments readAccessarguments = new ReadAccessHandlerArguments();
                VersionableInfo versionableInfo = new VersionableInfo();
                versionableInfo.ItemID = parentEntry.ItemId;
                versionableInfo.Type = ChangeSummaryUtil.ITEM_TYPE_FOLDER;
                versionableInfo.TypeNamespace = "com.ibm.team.scm";
                readAccessarguments.versionables = new List<VersionableInfo> { versionableInfo };
                readAccessarguments.repositoryURL = m_dataModel.RepositoryURI;
                readAccessarguments.componentID = componentId;
                readAccessarguments.parentSeed_ItemID = contextId;
                readAccessarguments.parentSeed_repoUrl = m_dataModel.RepositoryURI;
                readAccessarguments.parentSeed_Type = "workspace";

                items.Add(AccessPermissionHandler.GetContributedMenuItem(readAccessarguments));

                // Expand/Collapse Children context menu items
                List<ChangeSummaryTreeItem> nodes = new List<ChangeSummaryTreeItem>();
                nodes.Add(item);
                items.Add(new ExpandCollapseChildrenHandler(this, m_csView, nodes, true, ChangeSummaryViewResources.ExpandChildren).GetContributedMenuItem());

                ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(this, handle), items.ToArray(), eventingItem.ContextMenu);
            } else if (handle is ChangeSummaryItemEntry) {
                ChangeSummaryItemEntry itemEntry = handle as ChangeSummaryItemEntry;

                // Create the context menu
                List<ContributedMenuItem> items = new List<ContributedMenuItem>();
                ComponentWrapper compWrapper = ChangeSummaryUtil.GetComponentWrapperFromItemEntry(m_dataModel, itemEntry);
                AssignPathContext(ref compWrapper);
                String contextId = String.Empty;
                String componentId = String.Empty;

                if (compWrapper != null) {
                    componentId = compWrapper.ComponentId;
                    contextId = compWrapper.WorkspaceId;
                    if (String.IsNullOrEmpty(contextId) && compWrapper.WorkspaceWrapper != null) {
                        contextId = compWrapper.WorkspaceWrapper.ItemId;
                    }
                } else {
                    // Without a wrapper, the ids come from the entry's parent component. If that
                    // is missing too, both ids stay empty.
                    ChangeSummaryComponentEntry compEntry = itemEntry.ParentComponent;
                    if (compEntry != null) {
                        componentId = compEntry.ItemId;
                        contextId = compEntry.WorkspaceId;
                    }
                }

                // Get the access permissions
                ReadAccessHandlerArguments readAccessarguments = new ReadAccessHandlerArguments();
                VersionableInfo versionableInfo = new VersionableInfo();
                versionableInfo.ItemID = itemEntry.ItemId;
                versionableInfo.Type = itemEntry.ItemHandle.ItemType;
                versionableInfo.TypeNamespace = itemEntry.ItemHandle.ItemNamespace;
                readAccessarguments.versionables = new List<VersionableInfo> { versionableInfo };
                readAccessarguments.componentID = componentId;
                readAccessarguments.repositoryURL = m_dataModel.RepositoryURI;

                // The parent-workspace seed is passed only for folders. Files and symbolic links
                // are checked without it.
                if (itemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FOLDER)) {
                    readAccessarguments.parentSeed_ItemID = contextId;
                    readAccessarguments.parentSeed_repoUrl = m_dataModel.RepositoryURI;
                    readAccessarguments.parentSeed_Type = "workspace";
                }
                items.Add(AccessPermissionHandler.GetContributedMenuItem(readAccessarguments));

                if (itemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FILE)) {
                    // Opening the menu on an incomplete file also opens the details pane, where
                    // its separate changes can be compared one by one.
                    if (!itemEntry.IsComparable) {
                        ShowDetailsPane(true);
                    }

                    items.Add(new OpenInCompareEditorCommandHandler(sender as DependencyObject,
                                                                ChangeSummaryViewCommands.OpenInCompareEditorCommand,
                                                                m_dataModel,
                                                                itemEntry,
                                                                m_dataModel.RepositoryURI).GetContributedMenuItem());
                    items.Add(new OpenInExternalCompareToolCommandHandler(sender as DependencyObject,
                                                                ChangeSummaryViewCommands.OpenInExternalCompareToolCommand,
                                                                m_dataModel,
                                                                itemEntry,
                                                                m_dataModel.RepositoryURI).GetContributedMenuItem());
                }


                object ctxObject = handle;

                // Without a component wrapper, the raw entry is the selection, so menu
                // contributions that need a file, folder or link wrapper do not apply.
                if (compWrapper != null) {
                    if (itemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FILE)) {
                        ctxObject = new FileItemWrapper(compWrapper, itemEntry.ItemId, itemEntry.Name, itemEntry.AggregatedFinalStateId, null);
                    } else if (itemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FOLDER)) {
                        com.ibm.team.scm.Folder folder = new com.ibm.team.scm.Folder();
                        ctxObject = new FolderWrapper(compWrapper, itemEntry.ItemId, folder, null);
                    } else if (itemEntry.ItemHandle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_SYMLINK)) {
                        ctxObject = new SymbolicLinkItemWrapper(compWrapper, itemEntry.ItemId, itemEntry.Name, null, null);
                    }
                }

                ContextMenuHelper.ContributeItemsToContextMenu(Selection.CreateFromSingle(this, ctxObject), items.ToArray(), eventingItem.ContextMenu);
            }

            // A menu with no entries is removed, so no empty popup is shown.
            if (eventingItem.ContextMenu.Items == null || eventingItem.ContextMenu.Items.Count == 0) {
                eventingItem.ContextMenu = null;
            }
        }

        /// <summary>
        /// Assigns the context id to the given (null context id) component wrapper.
        /// </summary>
        /// <param name="compWrapper">the given component wrapper</param>
        private void AssignPathContext(ref ComponentWrapper compWrapper)
        {
            // if context id is null and operating context is of Workspace, assign the workspace context to this component wrapper
            if (compWrapper != null && String.IsNullOrEmpty(compWrapper.GetContextId()) && m_dataModel.ContextTypeId == "Workspace" && m_workspaceDTO != null) {
                ConsolidatedChangeSetsParseResult result = m_dataModel.ConsolidatedChangeSetsParseResult;
                if (result != null) {
                    if (result.ComponentId2ParentPathInfoMap.ContainsKey(compWrapper.ComponentId)) {
                        WorkspaceWrapper workspaceWrapper = ChangeSummaryUtil.GetWorkspaceWrapper(m_dataModel.RepositoryURI, m_workspaceDTO);
                        compWrapper = new ComponentWrapper(workspaceWrapper, compWrapper.ComponentId, compWrapper.ComponentName, compWrapper.DescribingDTO, compWrapper.IsInaccessible, compWrapper.IsSubComponentChange, compWrapper.SkipContextSpecificMenuActions);
                    }
                }
            }
        }

        /// <summary>
        /// Callback to handle a ContextMenuOpening event for the Details Pane's list-view area.
        /// </summary>
        private void OnDetailsPaneContextMenu(object sender, ContextMenuEventArgs args)
        {
            if (sender is ListView) {
                System.Collections.IList selectedItemsCol = (sender as ListView).SelectedItems;
                // The context menu is built from the current selection of the list each time it
                // opens.
                if (selectedItemsCol == null || selectedItemsCol.Count <= 0) {
                    return;
                }

                ContextMenu ctxMenu = (sender as ListView).ContextMenu;
                List<DetailPaneViewItem> items = new List<DetailPaneViewItem>(selectedItemsCol.Count);

                foreach (object item in selectedItemsCol) {
                    if (item is DetailPaneViewItem) {
                        DetailPaneViewItem pane = item as DetailPaneViewItem;
                        items.Add(pane);
                    }
                }

                Selection selection = Selection.Create<DetailPaneViewItem>(m_detailsPane, items);

                ContributedMenuItem[] contributedContextMenu = DetailPaneViewItemContextMenu.GetContributedContextMenu(ctxMenu, this, m_dataModel, items);
                ContextMenuHelper.ContributeItemsToContextMenu(selection, contributedContextMenu, ctxMenu);

                // The menu is opened here only when something was contributed. The event is always
                // marked handled, so the default opening does not run as well.
                if (ctxMenu.HasItems) {
                    ctxMenu.IsEnabled = true;
                    ctxMenu.IsOpen = true;
                }

                args.Handled = true;
            }
        }

        /// <summary>
        /// Collapses all the tree nodes in the view.
        /// </summary>
        internal void CollapseAll()
        {
            if (m_changeSummaryTreeView == null) {
                return;
            }

            // Every root item is expected to be a ChangeSummaryTreeItem, because the cast is not
            // checked.
            foreach (object item in m_changeSummaryTreeView.Items) {
                ChangeSummaryUtil.ExpandCollapseNodes((ChangeSummaryTreeItem)item, false);
            }
        }

        /// <summary>
        /// Expands all the tree nodes in the view.
        /// </summary>
        internal void ExpandAll()
        {
            if (m_changeSummaryTreeView == null) {
                return;
            }

            foreach (object item in m_changeSummaryTreeView.Items) {
                ChangeSummaryUtil.ExpandCollapseNodes((ChangeSummaryTreeItem)item, true);
            }
        }

        /// <summary>
        /// Clears the details pane collection.
        /// </summary>
        private void ClearDetailsPane()
        {
            if (m_dataModel.DetailsPaneItemsCollection != null) {
                m_dataModel.DetailsPaneItemsCollection.Clear();
            }
        }

        /// <summary>
        /// Toggles the visibility of the details pane.
        /// </summary>
        internal void ToggleDetailsPaneVisibility()
        {
            if (m_dataModel == null) {
                return;
            }

            if (m_dataModel.IsDetailsPaneVisible) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Verbose, "ChangeSummaryContentControl.ToggleDetailsPaneVisibility(): Visible; Hiding now");
                ShowDetailsPane(false);
            } else if (CanShowDetailsPane()) {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Verbose, "ChangeSummaryContentControl.ToggleDetailsPaneVisibility(): Hidden; Showing now");
                ShowDetailsPane(true);
            } else {
                diagnostics.Msg(System.Diagnostics.TraceLevel.Error, "ChangeSummaryContentControl.ToggleDetailsPaneVisibility(): Hidden; Cannot show");
            }
        }

        /// <summary>
        /// Shows the details pane.
        /// </summary>
        /// <param name="show">flag for the decision whether to show or hide the details view</param>
        private void ShowDetailsPane(bool show)
        {
            if (m_dataModel == null) {
                return;
            }

            // The pane is filled before it becomes visible. Selection changes made while it is
            // hidden are not loaded until then.
            if (show && !IsDetailsPaneVisible()) {
                UpdateChangeSetView();
            }

            m_dataModel.IsDetailsPaneVisible = show;
            if (show) {
                // When the pane is visible the tree keeps only its own row, leaving the pane's row
                // free. When hidden, the tree spans both rows and covers the pane.
                Grid.SetRowSpan(m_changeSummaryTreeView, 1);
            } else {
                Grid.SetRowSpan(m_changeSummaryTreeView, 2);
            }
        }

        /// <summary>
        /// Checks to see if the details pane can be made visible.
        /// </summary>
        /// <returns>a flag signifying whether the DetailsPane can be made visible.</returns>
        private bool CanShowDetailsPane()
        {
            return true;
        }

        /// <summary>
        /// Whether the Details Pane is visible.
        /// </summary>
        /// <returns>a flag signifying whether the DetailsPane is visible.</returns>
        private bool IsDetailsPaneVisible()
        {
            return (m_dataModel != null) && m_dataModel.IsDetailsPaneVisible;
        }

        /// <summary>
        /// Updates the ChangeSetView for the selected tree node.
        /// </summary>
        private void UpdateChangeSetView()
        {
            ChangeSummaryTreeItem newSelection = m_dataModel.Selection;
            // The pane is cleared first, so selecting a folder or component leaves it empty rather
            // than showing the last file's changes.
            m_dataModel.ClearDetailsPaneItemsCollection();
            if (newSelection != null) {
                object handle = newSelection.Handle;
                if (handle is ChangeSummaryItemEntry) {
                    ChangeSummaryItemEntry changesReport = handle as ChangeSummaryItemEntry;
                    // ReviewEntries must not be null for a file entry, because its length and
                    // items are read directly.
                    List<DetailPaneViewItem> itemlist = new List<DetailPaneViewItem>(changesReport.ReviewEntries.Length);
                    foreach (ChangeSummaryReviewEntry rev in changesReport.ReviewEntries) {
                        DetailPaneViewItem item = new DetailPaneViewItem(rev) {
                            CreatorHandle = rev.ContributorHandle,
                            Comment = rev.Comment,
                            LastModifiedDate = rev.LastModifiedTimeStamp
                        };
                        itemlist.Add(item);
                    }

                    ITeamRepository repository = null;
                    if (!ChangeSummaryUtil.ValidateRepositoryConnection(Dispatcher, m_dataModel.RepositoryURI, out repository)) {
                        return;
                    }

                    new OperationRunner<object, object>(new VsStatusbarProgressViewer(this, ChangeSummaryViewResources.FetchingContributorInformation)).
                           Run(delegate(object input, IProgressMonitor monitor)
                            {
                                m_dataModel.PopulateAuthorInformation(repository, itemlist, monitor);
                                return null;
                            }, null,
                                delegate(object input, object result, bool isCancelled, Exception error)
                                {
                                    // On cancellation or failure the pane stays empty. It was
                                    // cleared above.
                                    if (isCancelled || error != null) {
                                        return;
                                    }

                                    // Initialize the dependency graph converter instance with maximum dependency count
                                    DependencyGraphConverter.Instance.Initialize(changesReport.ReviewEntries, m_detailsPane.Background);

                                    foreach (DetailPaneViewItem item in itemlist) {
                                        item.Comment = LabelUtil.TruncateToSingleLine(item.Comment);
                                        m_dataModel.AddItemToDetailsPaneItemsCollection(item);
                                    }
                                });
                }
            }
        }

        /// <summary>
        /// Callback to handle a MouseDouble click event for a DetailedView(DetailPaneViewItem) item.
        /// </summary>
        private void DetailsPaneListViewMouseDoubleClick(object sender, RoutedEventArgs e)
        {
            if (sender is ListView) {
                ListViewItem eventingItem = ChangeSummaryUtil.FindParentDetailedViewItem(e.OriginalSource as DependencyObject);
                if (eventingItem == null || eventingItem == null) {
                    return;
                }

                System.Collections.IList selectedItemsCol = (sender as ListView).SelectedItems;

                // Exactly one selected change is required. Multiple selections open nothing.
                if (selectedItemsCol == null || selectedItemsCol.Count != 1) {
                    return;
                }

                if (selectedItemsCol[0] is DetailPaneViewItem) {
                    DetailPaneViewItem pane = selectedItemsCol[0] as DetailPaneViewItem;
                    new OpenInCompareEditorCommandHandler(m_detailsPane,
                                                          ChangeSummaryViewCommands.OpenInCompareEditorCommand,
                                                          m_dataModel,
                                                          pane.ReviewEntry,
                                                          m_dataModel.RepositoryURI).ExecuteCommandExplicitly(sender);
                }
            }
        }

        /// <summary>
        /// Callback for opening the compare editor of a particular item (or file) using the selected pane from the details view.
        /// </summary>
        /// <param name="sender">the sender of this event</param>
        /// <param name="e"><see cref="KeyEventArgs"/></param>
        /// <seealso cref="OpenInCompareEditorCommandHandler"/>
        /// <seealso cref="ChangeSummaryViewCommands"/>
        private void DetailsPaneListViewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return; //early exit

            if (sender is ListView) {
                ListViewItem eventingItem = ChangeSummaryUtil.FindParentDetailedViewItem(e.OriginalSource as DependencyObject);
                if (eventingItem == null) {
                    return;
                }

                System.Collections.IList selectedItemsCol = (sender as ListView).SelectedItems;

                if (selectedItemsCol == null || selectedItemsCol.Count != 1) {
                    return;
                }

                if (selectedItemsCol[0] is DetailPaneViewItem) {
                    DetailPaneViewItem pane = selectedItemsCol[0] as DetailPaneViewItem;
                    if (pane != null) {
                        new OpenInCompareEditorCommandHandler(m_detailsPane,
                                                              ChangeSummaryViewCommands.OpenInCompareEditorCommand,
                                                              m_dataModel,
                                                              pane.ReviewEntry,
                                                              m_dataModel.RepositoryURI).ExecuteCommandExplicitly(sender);
                    }
                }
            }

            // Enter is always consumed by the list, even when nothing was opened.
            e.Handled = true;
        }

        /// <summary>
        /// Clears the toaster bar messages.
        /// </summary>
        private void ClearToasterBarMessages()
        {
            m_ToasterPanel.Children.Clear();
            m_ToasterPanel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows the toaster bar messages.
        /// </summary>
        /// <param name="messages">the messages to be shown in the toaster bar</param>
        private void ShowToasterMessages(List<FrameworkElement> messages)
        {
            // An empty list leaves the bar as it is. Callers hide it separately when there is
            // nothing to show.
            if (messages.Count > 0) {
                // The bar is sized to the message count, 25 pixels each, so three messages make it
                // 75 pixels tall.
                m_ToasterPanel.Height = 25 * messages.Count; // 25 pixels per row
                foreach (FrameworkElement fe in messages) {
                    m_ToasterPanel.Children.Add(fe);
                }
                m_ToasterPanel.Visibility = Visibility.Visible;
                m_showingToaster = true;
            }
        }

        /// <summary>
        /// Hides the toaster bar messages.
        /// </summary>
        private void HideToasterMessages()
        {
            ClearToasterBarMessages();
            m_ToasterPanel.Visibility = Visibility.Collapsed;
            m_showingToaster = false;
        }

        /// <summary>
        /// Creates the sample UI element for component access problem(s).
        /// </summary>
        /// <param name="count">the number of component(s) with access issues</param>
        /// <returns>the sample UI element for inaccessible component(s)</returns>
        /// <seealso cref="ChangeSummaryViewResources"/>
        private FrameworkElement CreateToasterMessageForInaccessibleComponents(int count)
        {
            // A count of one uses the singular text, and larger counts are formatted into the
            // plural text.
            string message = count == 1 ? ChangeSummaryViewResources.InaccessibleComponentsToasterMessage_Single : String.Format(ChangeSummaryViewResources.InaccessibleComponentsToasterMessage_Multiple, count);
            FrameworkElement control = CreateTextControl(message);
            return CreateToasterItem(ImagePool.GetImageSource("warning.gif"), control);
        }

        /// <summary>
        /// Creates the aggregate sample UI element for file access problem(s) in all the components.
        /// </summary>
        /// <param name="changesComponentReports">changes component reports for each component</param>
        /// <returns>the sample UI element for aggregated inaccessible files count</returns>
        /// <seealso cref="ChangeSummaryViewResources"/>
        private FrameworkElement CreateAggregateToasterMessageForInaccessibleFiles(ScmConsolidatedChangesComponentReport[] changesComponentReports)
        {
            if (changesComponentReports == null || changesComponentReports.Length == 0) {
                return null;
            }

            // The sum is kept as a long, so adding the per-component counts cannot overflow an
            // int.
            long count = 0;
            foreach (ScmConsolidatedChangesComponentReport changesComponentReport in changesComponentReports) {
                count += changesComponentReport.InaccessibleCount;
            }

            if (count > 0) {
                // Exactly one file uses the singular text. Any larger count is placed into the
                // plural text.
                string message = count == 1 ? ChangeSummaryViewResources.InaccessibleFilesToasterMessage_Single : String.Format(ChangeSummaryViewResources.InaccessibleFilesToasterMessage_Multiple, count);
                FrameworkElement control = CreateTextControl(message);
                return CreateToasterItem(ImagePool.GetImageSource("warning.gif"), control);
            }
            return null;
        }

        /// <summary>
        /// Creates the sample UI element for unresolved paths.
        /// </summary>
        /// <returns>the sample UI element for unresolved paths</returns>
        /// <seealso cref="ChangeSummaryViewResources"/>
        private FrameworkElement CreateUnresolvedPathsToasterMessage()
        {
            Hyperlink clickHereHyperLink = new Hyperlink();
            clickHereHyperLink.Inlines.Add(ChangeSummaryViewResources.ClickHere_Text);
            // The link opens the workspace picker, so the summary can be recomputed in a workspace
            // where the paths resolve.
            clickHereHyperLink.Click += ChangeWorkspace;

            FrameworkElement control = CreateTextControl(ChangeSummaryViewResources.UnresolvedPaths_Message + " ",
                                                        clickHereHyperLink,
                                                        " " + ChangeSummaryViewResources.UnresolvedPaths_DifferentLocationMessage);
            return CreateToasterItem(ImagePool.GetImageSource("warning.gif"), control);
        }

        /// <summary>
        /// Creates the sample UI element for too many aggregate change sets present for a component, along with the paging ability(with proper context).
        /// </summary>
        /// <returns>the sample UI element for paging(with context) element</returns>
        /// <seealso cref="ChangeSummaryViewResources"/>
        private FrameworkElement CreateTooManyItemsToasterMessage_1()
        {
            Hyperlink clickHereHyperLink = new Hyperlink();
            clickHereHyperLink.Inlines.Add(ChangeSummaryViewResources.ClickHere_Text);
            // The link reruns the computation with every page of changes instead of the first page
            // only.
            clickHereHyperLink.Click += ShowAllChanges;

            FrameworkElement control = CreateTextControl(ChangeSummaryViewResources.ChangeSummaryView_PagingMessage + " ",
                                                        clickHereHyperLink,
                                                        " " + ChangeSummaryViewResources.ChangeSummaryView_PagingMessage_Part2_1);
            return CreateToasterItem(ImagePool.GetImageSource("warning.gif"), control);
        }

        /// <summary>
        /// Creates the sample UI element for too many aggregate change sets present for a component, along with the paging ability(without context).
        /// </summary>
        /// <returns>the sample UI element for paging(without context) element</returns>
        /// <seealso cref="ChangeSummaryViewResources"/>
        private FrameworkElement CreateTooManyItemsToasterMessage_2()
        {
            Hyperlink clickHereHyperLink = new Hyperlink();
            clickHereHyperLink.Inlines.Add(ChangeSummaryViewResources.ClickHere_Text);
            // The link opens the same change sets in the Change Explorer, which is used when
            // paging here is not possible.
            clickHereHyperLink.Click += OpenInChangeExplorer;

            FrameworkElement control = CreateTextControl(ChangeSummaryViewResources.ChangeSummaryView_PagingMessage + " ",
                                                        clickHereHyperLink,
                                                        " " + ChangeSummaryViewResources.ChangeSummaryView_PagingMessage_Part2_2);
            return CreateToasterItem(ImagePool.GetImageSource("warning.gif"), control);
        }

        /// <summary>
        /// Creates an UIElement to be shown in the toaster bar.
        /// </summary>
        /// <param name="iconSource">the icon to be shown in the message(<seealso cref="ImageSource"/>)</param>
        /// <param name="control">the message UI element(<seealso cref="FrameworkElement"/>)</param>
        /// <returns>the created UI element for toaster bar message</returns>
        private FrameworkElement CreateToasterItem(ImageSource iconSource, FrameworkElement control)
        {
            Grid newGrid = new Grid {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
            };

            // The icon column is sized to the icon, and the message takes the remaining width.
            newGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Auto) }); // Column 1
            newGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }); // Column 2

            newGrid.Margin = new Thickness(2.0);

            Image icon = new Image();
            icon.Source = iconSource;
            icon.HorizontalAlignment = HorizontalAlignment.Left;
            icon.VerticalAlignment = VerticalAlignment.Top;
            icon.Margin = new Thickness(5.0, 0, 0, 0);
            Grid.SetColumn(icon, 0);
            newGrid.Children.Add(icon);

            control.HorizontalAlignment = HorizontalAlignment.Stretch;
            control.VerticalAlignment = VerticalAlignment.Stretch;
            control.Margin = new Thickness(7.0, 0, 0, 0);
            Grid.SetColumn(control, 1);
            newGrid.Children.Add(control);

            return newGrid;
        }

        /// <summary>
        /// Creates a text UI element for the toaster bar messages.
        /// </summary>
        /// <param name="message">the message to be shown in the toaster bar</param>
        /// <returns>a text UI element for the toaster bar messages</returns>
        private FrameworkElement CreateTextControl(String message)
        {
            return new TextBlock {
                Text = message,
                TextWrapping = TextWrapping.Wrap,
                TextTrimming = TextTrimming.CharacterEllipsis
            };
        }

        /// <summary>
        /// Creates a text UI element(with set of messages, that can include Hyperlinks) for the toaster bar messages
        /// </summary>
        /// <param name="messageData">the object that contains the message to be shown in the toaster bar; it can be {<seealso cref="String"/> - for simple messages,
        ///  <see cref="Hyperlink"/> - for messages to be displayed as hyperlinks}</param>
        /// <returns>a text UI element (with set of messages, that can include Hyperlinks) for the toaster bar messages</returns>
        private FrameworkElement CreateTextControl(params object[] messageData)
        {
            // No parts means no control, so callers must pass at least one piece of text.
            if (messageData == null || messageData.Length == 0) {
                return null;
            }

            TextBlock control = new TextBlock();
            foreach (object msg in messageData) {
                // Hyperlinks are added as live inlines, so their Click handlers keep working.
                // Everything else is shown through ToString.
                if (msg is Hyperlink) {
                    control.Inlines.Add(msg as Inline);
                } else {
                    control.Inlines.Add(new Run(msg.ToString()));
                }
            }
            control.TextWrapping = TextWrapping.Wrap;
            control.TextTrimming = TextTrimming.CharacterEllipsis;

            return control;
        }
    }
}
