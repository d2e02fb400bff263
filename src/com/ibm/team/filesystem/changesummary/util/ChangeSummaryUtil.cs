using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.changesummary.ui;
using com.ibm.team.filesystem.changesummary.view;
using com.ibm.team.filesystem.changeset.ui;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.filesystem.service.rest;
using com.ibm.team.foundation.core.operationrunner;
using com.ibm.team.foundation.ui.operationrunner;
using com.ibm.team.process.ui.authentication;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.repository.client;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.rest.dto;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.filesystem.changesummary.util
{
    /// <summary>
    /// Static helpers for the change summary view: fetching and paging the consolidated changes
    /// reports, resolving parent folder paths, building the tree model, finding the workspace,
    /// signing in and opening file comparisons.
    /// </summary>
    public partial class ChangeSummaryUtil
    {

        # region Since Native X registration doesn't work as expected, 
        //  we cannot populate data in View using FileSystemService/View or even by invoking FileSystemView
        //  As an alternative, we populate the data from the calls made within  the plugin. 
        //  We expose these apis here for use by the plugin UI

        #region APIs to get change summary data

        /// <summary>
        /// Makes an API call to the repository to get the Consolidated changes report for the given input
        /// </summary>
        /// <param name="input"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static ScmConsolidatedChangesReport
            GetConsolidatedChangesReport(ParmsGetConsolidatedChangesReport input, IProgressMonitor monitor)
        {
            if (input == null
                || input.Model == null
                || string.IsNullOrEmpty(input.Model.RepositoryURI))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetConsolidatedChangesReport(): Invalid input or null repository");

                return null;
            }

            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }

            monitor.Subtask = ChangeSummaryViewResources.GettingConsolidatedChangesInformation;

            // Asks for the first page (descriptor 0) for every change set in the model. Later
            // pages are fetched by GetCompleteConsolidatedChangesReport.
            string[] csIds = new List<string>(input.Model.CsId2CsWrapperMap.Keys).ToArray();
            return ScmClient.DefaultInstance.GetConsolidatedChangesReport(input.Repository, csIds, /*pageDescriptor*/0, new SubProgressMonitor(monitor, 40));
        }

        /// <summary>
        /// Makes an API call to the repository to get the Consolidated changes report for the given input
        /// The API fetches all the pages of data if the Complete flag is false
        /// </summary>
        /// <param name="input"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static ScmConsolidatedChangesReport
            GetCompleteConsolidatedChangesReport(ParmsGetConsolidatedChangesReport input, IProgressMonitor monitor)
        {
            // Does not call the repository for the first page. It extends the report already held
            // in the model, in place, so that report must have been fetched before this is called.
            if (input == null
                || input.Model == null
                || string.IsNullOrEmpty(input.Model.RepositoryURI))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetConsolidatedChangesReport(): Invalid input or null repository");

                return null;
            }

            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }

            monitor.Subtask = ChangeSummaryViewResources.GettingConsolidatedChangesInformation;

            // Get the consolidated changes report
            ScmConsolidatedChangesReport consolidatedReport = input.Model.ConsolidatedChangesReport;

            // Fetch the subsequent pages for each component, if needed
            if (consolidatedReport.Reports != null && consolidatedReport.Reports.Length > 0)
            {
                foreach (ScmConsolidatedChangesComponentReport compReport in consolidatedReport.Reports)
                {
                    // A positive NextPageDescriptor means the server has more items for this
                    // component. Zero or less means this component is complete.
                    if (compReport.NextPageDescriptor > 0)
                    {
                        List<string> csIds = null;
                        // Only the change sets of this component are sent for the following pages.
                        // A component with no known change sets keeps its partial first page.
                        input.Model.ComponentId2CsIdMap.TryGetValue(compReport.ComponentId, out csIds);
                        if (csIds != null && csIds.Count > 0)
                        {
                            ScmConsolidatedChangesComponentReport consolidatedSubReport = GetConsolidatedChangesReportPage(input, compReport.ComponentId, csIds.ToArray(), compReport.NextPageDescriptor, monitor);
                            // The subreport already holds every remaining page, so after the merge
                            // this report's NextPageDescriptor is the last page's value.
                            ConsolidateCompReport(compReport, consolidatedSubReport);
                        }
                    }
                }
            }

            return consolidatedReport;
        }

        /// <summary>
        /// Fetches one page for a single component, then recurses depth-first for the pages after
        /// it. It returns the page with all later pages already merged in. Returns null for a
        /// descriptor of zero or less.
        /// </summary>
        private static ScmConsolidatedChangesComponentReport 
            GetConsolidatedChangesReportPage(ParmsGetConsolidatedChangesReport input, string componentId, string[] csIds, int pageDescriptor, IProgressMonitor monitor)
        {
            if (pageDescriptor <= 0)
            {
                return null;
            }

            // If the page has no report for this component, this empty report is returned and
            // merged in.
            ScmConsolidatedChangesComponentReport result = new ScmConsolidatedChangesComponentReport();

            // Get the report by making a call to the repository
            ScmConsolidatedChangesReport consolidatedSubReport = ScmClient.DefaultInstance.GetConsolidatedChangesReport(input.Repository, csIds, pageDescriptor, new SubProgressMonitor(monitor, 40));
            foreach (ScmConsolidatedChangesComponentReport compReport in consolidatedSubReport.Reports)
            {
                // The server answers for every component of the given change sets, so only the
                // report for the requested component is kept.
                if (compReport != null && compReport.ComponentId.Equals(componentId))
                {
                    // Get the next page report recursively
                    ScmConsolidatedChangesComponentReport nextSubReport = null;
                    if (compReport.NextPageDescriptor > 0)
                    {
                        nextSubReport = GetConsolidatedChangesReportPage(input, componentId, csIds, compReport.NextPageDescriptor, monitor);
                    }

                    result = compReport;

                    // Combine the results
                    if (nextSubReport != null)
                    {
                        // The later pages are merged into this page before it is returned, so the
                        // caller receives a single report. For example, pages of 3, 2 and 4 items
                        // come back as one report with 9 items.
                        ConsolidateCompReport(result, nextSubReport);
                    }

                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Appends the second report to the first. Items and parent infos are concatenated in page
        /// order. InaccessibleCount is summed, while Complete and NextPageDescriptor take the later
        /// page's values. Both item and parent arrays must be non-null, because AddRange throws on
        /// null.
        /// </summary>
        private static void ConsolidateCompReport(ScmConsolidatedChangesComponentReport compReport, ScmConsolidatedChangesComponentReport consolidatedSubReport)
        {
            compReport.Complete = consolidatedSubReport.Complete;
            compReport.InaccessibleCount += consolidatedSubReport.InaccessibleCount;
            compReport.NextPageDescriptor = consolidatedSubReport.NextPageDescriptor;

            // Combine the arrays using the List<> class to flatten the arrays
            List<ScmConsolidatedItemChanges> mergedItems = new List<ScmConsolidatedItemChanges>();
            mergedItems.AddRange(compReport.ItemChanges);
            mergedItems.AddRange(consolidatedSubReport.ItemChanges);
            compReport.ItemChanges = mergedItems.ToArray();

            List<ScmConsolidatedParentInfo> mergedParentInfos = new List<ScmConsolidatedParentInfo>();
            mergedParentInfos.AddRange(compReport.ParentInfos);
            mergedParentInfos.AddRange(consolidatedSubReport.ParentInfos);
            compReport.ParentInfos = mergedParentInfos.ToArray();
        }

        /// <summary>
        /// Makes an API call to the repository to get the Consolidated changes path report for the given input
        /// </summary>
        /// <param name="input"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static List<ScmConsolidatedChangeSetsPathReport>
            GetConsolidatedChangesPathReport(ParmsGetConsolidatedChangesPathReport param, IProgressMonitor monitor)
        {
            // Validate input
            if (param == null || param.Model == null
                || param.Model.ConsolidatedChangesReport == null
                || param.Model.ConsolidatedChangesReport.Reports == null
                || param.Model.ConsolidatedChangesReport.Reports.Length == 0
                || string.IsNullOrEmpty(param.Model.RepositoryURI)
                || string.IsNullOrEmpty(param.ContextId))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetConsolidatedChangesPathReport(): Invalid input or null repository");

                return null;
            }

            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }

            // Result object
            List<ScmConsolidatedChangeSetsPathReport> result = new List<ScmConsolidatedChangeSetsPathReport>();

            monitor.Subtask = ChangeSummaryViewResources.GettingConsolidatedChangesPathInformation;
            string contextTypeId = param.ContextTypeId;
            string contextId = param.ContextId;

            // Now go over the consolidated changes report and get the consolidated change sets path report for each component
            foreach (ScmConsolidatedChangesComponentReport compReport in param.Model.ConsolidatedChangesReport.Reports)
            {
                // Extract the required info
                string[] parentIds = null;
                string[] csIds = null;
                string[] changedParentIds = null;
                // Any component whose inputs cannot be extracted makes the whole call return null,
                // and the path reports already gathered are dropped.
                if (!ExtractParentPathInputInfo(compReport, out parentIds, out changedParentIds, out csIds))
                {
                    RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.GetConsolidatedChangesPathReport(): Error while extracting the parent path input info for the component {0}",
                        compReport.ComponentName));

                    return null;
                }

                // Get the consolidated change sets path report for this component
                ScmConsolidatedChangeSetsPathReport pathReport = null;
                // One path report per component, added in the same order as the components in the
                // changes report.
                pathReport = 
                    ScmClient.DefaultInstance.GetConsolidatedParentPaths(param.Repository, changedParentIds, parentIds, csIds, contextId, new SubProgressMonitor(monitor, 10), contextTypeId);

                // A null from the server likewise discards every path report gathered so far.
                if (pathReport == null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetConsolidatedChangesPathReport(): Null parent path report returned. Returning null");

                    return null;
                }

                result.Add(pathReport);
            }

            return result;
        }
        #endregion

        #region APIs to parse the data fetched via API calls

        /// <summary>
        /// Parses the consolidated changes report and builds the data structure required by the UI
        /// </summary>
        /// <param name="input"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static ConsolidatedChangeSetsParseResult 
            ParseConsolidatedChangesReport(ParmsParseConsolidatedChangesReport param, IProgressMonitor monitor)
        {
            if (param == null || param.Model == null
                || param.Model.ConsolidatedChangesReport == null
                || param.Model.ConsolidatedChangesReport.Reports == null
                || param.Model.ConsolidatedChangesReport.Reports.Length == 0
                || string.IsNullOrEmpty(param.Model.RepositoryURI))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ParseConsolidatedChangesReport(): Invalid input or null repository");

                return null;
            }

            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }

            monitor.Subtask = ChangeSummaryViewResources.ParsingConsolidatedChangesInformation;

            ConsolidatedChangeSetsReportParser parser = new ConsolidatedChangeSetsReportParser();
            // The parser gets only the changes report. The monitor is used only to show the
            // subtask.
            return parser.ParseConsolidatedChangesReport(param.Model.ConsolidatedChangesReport);            
        }

        /// <summary>
        /// Parses the consolidated path changes report and builds the data structure required by the UI
        /// </summary>
        /// <param name="input"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static bool 
            ParseConsolidatedChangesPathReport(ParmsParseConsolidatedChangesPathReport param, IProgressMonitor monitor)
        {
            // Rebuilds only the path-related maps from fresh path reports. The changed items and
            // component maps stay as they are.
            if (param == null || param.Model == null
                || param.Model.ConsolidatedChangesPathReports == null
                || string.IsNullOrEmpty(param.Model.RepositoryURI))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ParseConsolidatedChangesPathReport(): Invalid input or null repository");

                return false;
            }

            if (monitor == null)
            {
                monitor = new NullProgressMonitor();
            }

            monitor.Subtask = ChangeSummaryViewResources.ResolvingParentPathInformation;

            // Clear the previously populated paths and get them again
            // Collect the parent ids from both of the maps - parentId2ParentPathInfo and parentId2ParentPath
            foreach (string parentId in param.Model.ConsolidatedChangeSetsParseResult.ParentId2ParentPathInfoMap.Keys)
            {
                if (!param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Contains(parentId))
                {
                    param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Add(parentId);
                }
            }
            // Clear the parentId2ParentPathInformation collection
            param.Model.ConsolidatedChangeSetsParseResult.ParentId2ParentPathInfoMap.Clear();

            foreach (string parentId in param.Model.ConsolidatedChangeSetsParseResult.ParentId2ParentPathMap.Keys)
            {
                if (!param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Contains(parentId))
                {
                    param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Add(parentId);
                }
            }
            // Clear the parentId2ParentPath collection
            param.Model.ConsolidatedChangeSetsParseResult.ParentId2ParentPathMap.Clear();

            // Collect the parent ids from parentId2ConsolidatedChangesComponentReport map
            foreach (string parentId in param.Model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap.Keys)
            {
                if (!param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Contains(parentId))
                {
                    param.Model.ConsolidatedChangeSetsParseResult.UnresolvedParentIds.Add(parentId);
                }
            }
            // Clear the parentId2ConsolidatedChangesComponentReport map
            param.Model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap.Clear();

            // Clear the componentId2ParentPathInformation map
            param.Model.ConsolidatedChangeSetsParseResult.ComponentId2ParentPathInfoMap.Clear();

            // Don't worry about the maps - ParentId2ChangedItemsMap & ComponentId2ConsolidatedChangesComponentReportMap
            // The parent Ids & changed items remain the same
            // We need to update the paths only and hence will update only the maps that will be impacted
            ConsolidatedChangeSetsReportParser parser = new ConsolidatedChangeSetsReportParser();
            // Null reports and reports for unknown components are skipped. A failed parse stops
            // the loop and returns false, leaving the maps partly rebuilt.
            foreach (ScmConsolidatedChangeSetsPathReport pathReport in param.Model.ConsolidatedChangesPathReports)
            {
                if (pathReport == null)
                {
                    RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ParseConsolidatedChangesPathReport(): Invalid path report; skipping");

                    continue;
                }

                if (!param.Model.ConsolidatedChangeSetsParseResult.ComponentId2ConsolidatedChangesComponentReportMap.ContainsKey(pathReport.ComponentId))
                {
                    RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.ParseConsolidatedChangesPathReport(): Component not found; id = {0}; skipping",
                        pathReport.ComponentId));

                    continue;
                }
                ScmConsolidatedChangesComponentReport compReport = param.Model.ConsolidatedChangeSetsParseResult.ComponentId2ConsolidatedChangesComponentReportMap[pathReport.ComponentId];

                // Parse the Path report
                if (!parser.ParseConsolidatedChangesPathReport(param.Model.ConsolidatedChangeSetsParseResult, compReport, pathReport))
                {
                    RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.ParseConsolidatedChangesPathReport(): Error while parsing the path report for Component id = {0}; returning",
                        pathReport.ComponentId));

                    return false;
                }
            }

            return true;
        }
        #endregion        

        #region APIs to Asynch
        /// <summary>
        /// Wrapper API that can make a synchronous call if bSynchronize is true and an ansynchronous call otherwise
        /// This API returns non-null only for a Sync operation
        /// </summary>
        /// <typeparam name="P"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <param name="dispatcher"></param>
        /// <param name="title"></param>
        /// <param name="bSynchronize"></param>
        /// <param name="parameter"></param>
        /// <param name="run"></param>
        /// <param name="completed"></param>
        /// <returns></returns>
        public static R DoOperation<P, R>(Dispatcher dispatcher, String title, bool bSynchronize, P parameter,
                                              OperationRunner<P, R>.RunWithProgress run, OperationRunner<P, R>.RunCompleted completed)
            where P : class
        {
            // Progress is shown in the IDE status bar under the given title.
            OperationRunner<P, R> operationRunner = new OperationRunner<P, R>(new VsStatusbarProgressViewer(dispatcher, title));

            // For now we are supporting synchronous operations
            if (bSynchronize)
            {
                bool syncObj = false;
                object result = null;

                // Blocking operations can only be synchronously executed
                operationRunner.IsBlocking = true;

                // The caller's completed callback runs first. The result and the done flag are set
                // only after it returns.
                operationRunner.Run(run,
                                    parameter,
                                    (p, r, cancelled, e) =>
                                        {
                                            // Invoke the caller's completed callback
                                            completed(p, r, cancelled, e);

                                            // Workaround - get the result
                                            result = r;

                                            syncObj = true;
                                        });

                // Polls every 500 ms until the completion callback has run. This blocks the
                // calling thread, so a callback that needs this same thread never ends the wait.
                while (!syncObj)
                {
                    RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.DoOperation(): Waiting for operation {0} to complete", title));
                    Thread.Sleep(500);
                }

                // Workaround - return the result. This should be the output of the thread function
                return (R)result;
            }

            // Not a blocking operation so will run in the background
            operationRunner.IsBlocking = false;

            // Asynchronous path: the value is whatever Run returns, and the completed callback
            // fires later.
            return operationRunner.Run(run,
                                       parameter,
                                       completed);
        }

        #endregion

        #region API to get Related information from our Data structures

        /// <summary>
        /// This API returns the component wrapper for the given parent entry
        /// </summary>
        /// <param name="model"></param>
        /// <param name="parentEntry"></param>
        /// <returns></returns>
        public static ComponentWrapper GetComponentWrapperFromParentEntry(ChangeSummaryViewModel model, ChangeSummaryParentEntry parentEntry)
        {
            // Returns null on invalid input and when the parent has no component report.
            if (model == null || model.ConsolidatedChangeSetsParseResult == null
                || model.ComponentId2ComponentWrapperMap == null || model.ComponentId2ComponentWrapperMap.Count <= 0
                || parentEntry == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetComponentWrapperFromParentEntry(): Invalid input");

                return null;
            }

            // First get the consolidated changes component report for this parent entry
            if (model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap.ContainsKey(parentEntry.ItemId))
            {
                ScmConsolidatedChangesComponentReport compReport = model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap[parentEntry.ItemId];
                if (compReport != null)
                {
                    // The indexer throws KeyNotFoundException if the component id has no wrapper
                    // in the model.
                    return model.ComponentId2ComponentWrapperMap[compReport.ComponentId];
                }
            }

            return null;
        }

        /// <summary>
        /// This API returns the component wrapper for the given item entry
        /// </summary>
        /// <param name="model"></param>
        /// <param name="itemEntry"></param>
        /// <returns></returns>
        public static ComponentWrapper GetComponentWrapperFromItemEntry(ChangeSummaryViewModel model, ChangeSummaryItemEntry itemEntry)
        {
            // Tries the component of the item's first change set first, then falls back to the
            // parent-folder lookup by PathItemId.
            if (model == null || model.ConsolidatedChangeSetsParseResult == null
                || model.ComponentId2ComponentWrapperMap == null || model.ComponentId2ComponentWrapperMap.Count <= 0
                || itemEntry == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetComponentWrapperFromItemEntry(): Invalid input");

                return null;
            }

            // First get the change set for this item entry
            if (itemEntry.ReviewEntries != null && itemEntry.ReviewEntries.Length > 0)
            {
                // The review entries are always sorted, so the first one represented the changes between the initial and final states
                // of the item in the changes report. Get the change set id from it
                // Note that this API is expected to be called only for items not parent folders, so at this point we expect the review entries to be non-zero
                string csId = itemEntry.ReviewEntries[0].ItemId;

                // Get the component id from the changeset map
                ChangeSetWrapper csWrapper = model.CsId2CsWrapperMap[csId];
                if (csWrapper != null)
                {
                    return csWrapper.ComponentWrapper;
                }
            }

            // This is not an item with changes but just a parent directory of the renamed/moved item
            // Get the consolidated changes component report for this parent entry
            if (model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap.ContainsKey(itemEntry.PathItemId))
            {
                ScmConsolidatedChangesComponentReport compReport = model.ConsolidatedChangeSetsParseResult.ParentId2ConsolidatedChangesComponentReportMap[itemEntry.PathItemId];
                if (compReport != null)
                {
                    return model.ComponentId2ComponentWrapperMap[compReport.ComponentId];
                }
            }

            return null;
        }

        /// <summary>
        /// Given a consolidated change set report for a component, this API extracts the parent path input information for calling the API to get the paths
        /// </summary>
        /// <param name="consolidatedCSReport"></param>
        /// <param name="parentIds"></param>
        /// <param name="changedParentIds"></param>
        /// <param name="changeSetIds"></param>
        /// <returns></returns>
        public static bool ExtractParentPathInputInfo(ScmConsolidatedChangesComponentReport consolidatedCSReport, 
            out String[] parentIds, out String[] changeSetIds, out String[] changedParentIds)
        {
            // Initialize out parameters
            parentIds = null;
            changeSetIds = null;
            changedParentIds = null;

            if (consolidatedCSReport == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ExtractParentPathInputInfo(): Invalid input");

                return false;
            }

            // Because of the else-if, ChangeSetInfos is checked only when ItemChanges is
            // non-empty.
            if (consolidatedCSReport.ItemChanges == null || consolidatedCSReport.ItemChanges.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ExtractParentPathInputInfo(): Invalid item changes infos");
            }
            else if (consolidatedCSReport.ChangeSetInfos == null || consolidatedCSReport.ChangeSetInfos.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ExtractParentPathInputInfo(): Invalid change set infos");

                return false;
            }
            // Missing parent infos are only a warning, and parentIds comes back empty.
            if (consolidatedCSReport.ParentInfos == null || consolidatedCSReport.ParentInfos.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.ExtractParentPathInputInfo(): Invalid parent infos");
            }

            // Now extract the information to build the out parameters
            List<String> parentIdsList = new List<string>();
            for (int parentInfosCount = 0; consolidatedCSReport.ParentInfos != null && parentInfosCount < consolidatedCSReport.ParentInfos.Length; parentInfosCount++)
            {
                ScmConsolidatedParentInfo parentInfo = consolidatedCSReport.ParentInfos[parentInfosCount];
                if (parentInfo == null)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.ExtractParentPathInputInfo(): parent info is null");

                    continue;
                }

                if (!String.IsNullOrEmpty(parentInfo.ItemId)
                    && !parentIdsList.Contains(parentInfo.ItemId))
                {
                    parentIdsList.Add(parentInfo.ItemId);
                }
            }
            parentIds = parentIdsList.ToArray();

            List<String> changedParentIdsList = new List<string>();
            if (consolidatedCSReport.ItemChanges != null)
            {
                foreach (ScmConsolidatedItemChanges itemChanges in consolidatedCSReport.ItemChanges)
                {
                    if (itemChanges == null || itemChanges.Handle == null)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.ExtractParentPathInputInfo(): item change or its handle is null");

                        continue;
                    }

                    if (String.IsNullOrEmpty(itemChanges.Handle.ItemId))
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.ExtractParentPathInputInfo(): item change's item id is invalid");

                        continue;
                    }

                    // Only folders are collected as changed parents. Files and symbolic links are
                    // skipped.
                    if (!itemChanges.Handle.ItemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FOLDER))
                    {
                        continue;
                    }

                    if (!changedParentIdsList.Contains(itemChanges.Handle.ItemId))
                    {
                        changedParentIdsList.Add(itemChanges.Handle.ItemId);
                    }
                }
            }
            changedParentIds = changedParentIdsList.ToArray();

            List<String> changeSetIdsList = new List<string>();
            if (consolidatedCSReport.ChangeSetInfos != null)
            {
                foreach (ScmConsolidatedChangeSetInfo csInfo in consolidatedCSReport.ChangeSetInfos)
                {
                    // Some sanity checks
                    if (csInfo == null)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.ExtractParentPathInputInfo(): change set info is null");

                        continue;
                    }

                    if (!String.IsNullOrEmpty(csInfo.ItemId)
                        && !changeSetIdsList.Contains(csInfo.ItemId))
                    {
                        changeSetIdsList.Add(csInfo.ItemId);
                    }
                }
            }
            changeSetIds = changeSetIdsList.ToArray();            

            return true;
        }

        #region Operations related to Workspaces

        /// <summary>
        /// This API returns the default Workspace into which the change sets will be baselined
        /// If the input repository itself if a stream for a component, then return that stream - else return the workspace context that syncs it
        /// </summary>
        /// <param name="repository"></param>
        /// <param name="componentIds"></param>
        /// <returns></returns>
        public static String GetDefaultWorkspaceInfo(ITeamRepository repository, List<String> componentIds, out String workspaceName)
        {
            workspaceName = string.Empty;
            if (componentIds == null || componentIds.Count <= 0 || repository == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetDefaultWorkspaceInfo(): Invalid input");

                return null;
            }

            // First get the sync cache
            SyncViewDTO syncView = SyncCache.Instance.CurrentSyncCache.GetSyncView();

            if (syncView == null || syncView.Workspaces == null || syncView.Workspaces.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetDefaultWorkspaceInfo(): SyncView is Null or no workspaces tracked; returning");

                return null;
            }

            String wsId = null;

            // First get all the Workspaces that sync current repository.
            foreach (WorkspaceSyncDTO wsDTO in syncView.Workspaces)
            {
                if (wsDTO == null || wsDTO.Components == null || wsDTO.Components.Length == 0)
                {
                    RTCTrace.Msg(TraceLevel.Warning, "ChangeSummaryUtil.GetDefaultWorkspaceInfo(): Invalid workspace or no components; skipping");

                    continue;
                }

                // Now get the component in this Workspace that matches the given id
                foreach (ComponentSyncDTO compSyncDTO in wsDTO.Components)
                {
                    if (compSyncDTO == null)
                    {
                        continue;
                    }

                    if (!componentIds.Contains(compSyncDTO.ComponentItemId))
                    {
                        continue;
                    }

                    // First look for matching repository IDs
                    if (String.Compare(compSyncDTO.TargetIncomingRepositoryId, repository.RepositoryId) == 0
                        && IsRemote(compSyncDTO))
                    {
                        RTCTrace.Msg(TraceLevel.Info, String.Format("ChangeSummaryUtil.GetDefaultWorkspaceInfo(): Found matching remote Component in workspace {0}",
                            wsDTO.WorkspaceName));

                        // If present the input repository is a stream, then return the target incoming Workspace as the result
                        wsId = compSyncDTO.TargetIncomingWorkspaceItemId;
                        workspaceName = compSyncDTO.TargetIncomingWorkspaceName;
                        if (compSyncDTO.IsTargetIncomingStream)
                        {
                            RTCTrace.Msg(TraceLevel.Info, "ChangeSummaryUtil.GetDefaultWorkspaceInfo(): This workspace is a stream; returning");
                            return wsId;
                        }
                    }                    

                    // If not found try for a matching Local Component
                    if (String.Compare(wsDTO.RepositoryId, repository.RepositoryId) == 0
                         && IsLocal(compSyncDTO))
                    {
                        RTCTrace.Msg(TraceLevel.Info, String.Format("ChangeSummaryUtil.GetDefaultWorkspaceInfo(): Found matching local Component in workspace {0}",
                            wsDTO.WorkspaceName));

                        // If present the input repository is a stream, then return the target incoming Workspace as the result
                        wsId = wsDTO.WorkspaceItemId;
                        workspaceName = wsDTO.WorkspaceName;
                        if (wsDTO.IsStream)
                        {
                            RTCTrace.Msg(TraceLevel.Info, "ChangeSummaryUtil.GetDefaultWorkspaceInfo(): This workspace is a stream; returning");
                            return wsId;
                        }
                    }
                }
            }

            RTCTrace.Msg(TraceLevel.Info, String.Format("ChangeSummaryUtil.GetDefaultWorkspaceInfo(): Returning Workspace ID = {0}; Name = {1}",
                wsId, workspaceName));

            // If we are here we did not find a stream, so just return the Workspace syncing the component...probably in the same order the API returned them
            return wsId;
        }

        /// <summary>
        /// Counts as local if any of these four flags is set.
        /// </summary>
        public static bool IsLocal(ComponentSyncDTO csDTO)
        {
            return csDTO.PrivateType
                || csDTO.Local
                || csDTO.LocalAddedType
                || csDTO.TargetRemovedType;
        }

        /// <summary>
        /// Any component that is not flagged Local counts as remote, whatever the other flags say.
        /// </summary>
        public static bool IsRemote(ComponentSyncDTO csDTO)
        {
            return (!csDTO.Local)
                || csDTO.LocalRemovedType
                || csDTO.TargetAddedType;
        }

        #endregion        

        /// <summary>
        /// Validate the input change sets - the change sets must be decorated sufficiently to baseline them
        /// </summary>
        /// <param name="csWrappers"></param>
        /// <returns></returns>
        public static bool ValidateInputChangeSets(ChangeSetWrapper[] csWrappers)
        {
            if (csWrappers == null || csWrappers.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ValidateInputChangeSets(): Invalid input");

                return false;
            }

            bool bMultipleContexts = true;
            String workspaceName = null;
            // Only the warning this call logs matters here. Its results are not used for the
            // decision.
            GetWorkspaceInfoFromChangeSets(csWrappers, out bMultipleContexts, out workspaceName);

            // Change sets spanning across different repositories are not supported
            string repositoryURL = null;
            foreach (ChangeSetWrapper csWrapper in csWrappers)
            {
                // An empty URL on the first wrappers is replaced by the next non-empty one. Later
                // empty URLs count as a mismatch.
                if (string.IsNullOrEmpty(repositoryURL))
                {
                    repositoryURL = csWrapper.RepositoryURL;
                }
                else
                {
                    if (!repositoryURL.Equals(csWrapper.RepositoryURL))
                    {
                        RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.ValidateInputChangeSets(): Input spans across repositories. Not Supported");

                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// This API gets the workspace information from the given set of change sets
        /// </summary>
        /// <param name="csWrappers"></param>
        /// <param name="bMultipleContexts"></param>
        /// <param name="workspaceName"></param>
        public static String GetWorkspaceInfoFromChangeSets(ChangeSetWrapper[] csWrappers, out bool bMultipleContexts, out String workspaceName)
        {
            // Initialize the out parameters
            bMultipleContexts = false;
            workspaceName = string.Empty;
            if (csWrappers == null || csWrappers.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetWorkspaceInfoFromChangeSets(): Invalid input");

                return null;
            }

            string wsItemId = GetWorkspaceInfoFromChangeSetWrapper(csWrappers[0], out workspaceName);

            // Loop over all change sets to make sure the context and repo URI are same for all
            for (int index = 1; index < csWrappers.Length; index++)
            {
                // Get the info from the current wrapper
                string wsItemIdTemp = GetWorkspaceInfoFromChangeSetWrapper(csWrappers[index], out workspaceName);

                // Now check if there is a mismatch anywhere
                if (String.Compare(wsItemId, wsItemIdTemp) != 0)
                {
                    bMultipleContexts = true;

                    if (String.IsNullOrEmpty(wsItemId))
                    {
                        wsItemId = wsItemIdTemp;
                    }

                    RTCTrace.Msg(TraceLevel.Warning, String.Format("ChangeSummaryUtil.GetWorkspaceInfoFromChangeSets(): Input spans across contexts: {0}, {1}",
                        string.IsNullOrEmpty(wsItemId) ? "null" : wsItemId,
                        string.IsNullOrEmpty(wsItemIdTemp) ? "null" : wsItemIdTemp));                        

                    // Stops at the first mismatch, so a third distinct workspace is never
                    // reported.
                    break;
                }
            }

            return wsItemId;
        }

        /// <summary>
        /// Returns the workspace info from a change set wrapper
        /// </summary>
        /// <param name="csWrapper"></param>
        /// <returns></returns>
        public static String GetWorkspaceInfoFromChangeSetWrapper(ChangeSetWrapper csWrapper, out String wsName)
        {
            // Initialize out parameters
            wsName = string.Empty;
            if (csWrapper == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetWorkspaceInfoFromChangeSetWrapper(): Invalid input");

                return null;
            }

            // First try to get it from the component wrapper
            String wsItemId = csWrapper.WorkspaceId;
            if (csWrapper.ComponentWrapper != null)
            {
                wsItemId = csWrapper.ComponentWrapper.WorkspaceId;
                if (csWrapper.ComponentWrapper.WorkspaceWrapper != null)
                {
                    wsItemId = csWrapper.ComponentWrapper.WorkspaceWrapper.ItemId;
                    wsName = csWrapper.ComponentWrapper.WorkspaceWrapper.Name;
                }
            }

            return wsItemId;
        }

        /// <summary>
        /// workspaceDTO and its Workspace must be non-null.
        /// </summary>
        public static WorkspaceWrapper GetWorkspaceWrapper(String repositoryURL, WorkspaceDTO workspaceDTO)
        {
            // Create the Wrapper object
            return new WorkspaceWrapper(repositoryURL,                      // Repository URL
                                        workspaceDTO.Workspace.ItemId,      // itemId of the Workspace
                                        workspaceDTO.Workspace.Name,        // (previously ItemName) Name of the Workspace
                                        workspaceDTO.Workspace,             // Reference to Workspace itself
                                        workspaceDTO,                       // Reference to Workspace DTO
                                        workspaceDTO.Workspace.Stream);     // Workspace indicates whether it is a stream
        }

        /// <summary>
        /// Gets the component names for the given list of component item ids
        /// </summary>
        /// <param name="repositoryURL"></param>
        /// <param name="compItemIds"></param>
        /// <param name="skipInaccessibleComponents"></param>
        /// <param name="skipComponentsNotFound"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static IDictionary<string, string>
            GetComponentNames(String repositoryURL, string[] compItemIds, bool skipInaccessibleComponents, bool skipComponentsNotFound, IProgressMonitor monitor)
        {
            IDictionary<string, string> result = new Dictionary<string, string>(1);
            try
            {
                // Begin work
                monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.LoadingComponents, 100);

                // Get the repository
                ITeamRepository repository = TeamPlatform.GetTeamRepositoryClient().GetTeamRepository(repositoryURL);
                if (repository == null)
                {
                    // An unknown URL is thrown and then caught below, so the caller receives an
                    // empty map.
                    throw new UnknownRepositoryException(repositoryURL, TeamPlatform.GetTeamRepositoryClient().GetTeamRepositories());
                }
                monitor.Worked(10);

                // Get all the scm components in the repository
                ScmComponent2List qscmComponentList = ScmClient.DefaultInstance.GetComponentsByIds(repository, compItemIds, skipInaccessibleComponents, skipComponentsNotFound, new SubProgressMonitor(monitor, 90));

                // Now copy the names into the map within each client component
                if (qscmComponentList != null && qscmComponentList.Components != null)
                {
                    foreach (ScmComponent2 repoComponent in qscmComponentList.Components)
                    {
                        result[repoComponent.ItemId] = repoComponent.Name;
                    }
                }
            }
            catch (Exception)
            {                
                RTCTrace.Msg(TraceLevel.Warning, "Error fetching components, components names will not be displayed in Change Summary View");
            }
            finally
            {
                // End work
                monitor.Done();
            }

            return result;
        }

        /// <summary>
        /// This API makes a call to the repository to fetch the sub-component information for the given repo URI, file item id, old and new states. Used mainly to handle rename/moved directories
        /// </summary>
        /// <param name="fileId"></param>
        /// <param name="oldState"></param>
        /// <param name="newState"></param>
        /// <param name="repoURI"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static SubComponentInfoDTO 
            GetSubComponentInfo(string fileId, string oldState, string newState, string repoURI, IProgressMonitor monitor)
        {
            // Begin work
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.LoadingComponents, 100);

            SubComponentInfoDTO subCompInfoDTO = null;

            try
            {
                ParmsGetSubComponentInfo input = new ParmsGetSubComponentInfo()
                {
                    repositoryUrl = repoURI,
                    itemId = fileId,
                    initialStateId = oldState,
                    finalStateId = newState,
                };

                subCompInfoDTO = GetClient(new SubProgressMonitor(monitor, 10)).getSubComponentInfo(input, new SubProgressMonitor(monitor, 90));
            }
            catch (Exception ex)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.GetSubComponentInfo(): Error fetching subComponent information. " + ex.Message);
            }
            finally
            {
                // End work
                monitor.Done();
            }

            return subCompInfoDTO;
        }

        /// <summary>
        /// This API fetches an instance of the Filesystem service client
        /// </summary>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static IFilesystemRestClient GetClient(IProgressMonitor monitor)
        {
            // Begin work
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.FetchingClient, 100);

            // Both helpers begin work on the monitor. This one passes all 100 units to the inner
            // call.
            return GetFileSystemRestClient(new SubProgressMonitor(monitor, 100));
        }

        /// <summary>
        /// This API fetches an instance of the Filesystem service client
        /// </summary>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static IFilesystemRestClient GetFileSystemRestClient(IProgressMonitor monitor)
        {
            // Begin work
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.FetchingClient, 100);

            // Return the result
            IFilesystemRestClient client = null;
            try
            {
                client = FSServiceInterfaceManager.DefaultInstance.GetFilesystemRestClient(new SubProgressMonitor(monitor, 100));
            }
            finally
            {
                // End work
                monitor.Done();
            }

            return client;
        }

        /// <summary>
        /// This API makes a direct API call to the repository to get the Workspace DTO
        /// </summary>
        /// <param name="workspaceItemId"></param>
        /// <param name="monitor"></param>
        /// <returns></returns>
        public static WorkspaceDTO GetWorkspaceById(ITeamRepository repository, String workspaceItemId, IProgressMonitor monitor)
        {
            // The whole monitor budget goes to the server call.
            return ScmClient.DefaultInstance.GetWorkspace(repository, workspaceItemId, new SubProgressMonitor(monitor, 100));
        }
        #endregion

        #region APIs to Authenticate

        /// <summary>
        /// This API validates the repository connection
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="repositoryURI"></param>
        /// <param name="repository"></param>
        /// <returns></returns>
        public static bool ValidateRepositoryConnection(Dispatcher dispatcher, String repositoryURI, out ITeamRepository repository)
        {
            // Out parameter
            repository = null;

            if (string.IsNullOrEmpty(repositoryURI)
                || dispatcher == null)
            {
                return false;
            }

            // Get the repository
            repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(repositoryURI);
            if (repository == null)
            {
                return false;
            }

            // Check if the repo is logged in
            if (CommonLoginUtils.IsRepoLoggedIn(repository))
            {
                return true;
            }

            // Try login
            CommonLoginUtils.Login(dispatcher, repository, null);

            // Check once more
            if (!CommonLoginUtils.IsRepoLoggedIn(repository))
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// This API calls into the LFS core APIs to get a Copy file area for operations that fetch items from the server
        /// </summary>
        /// <param name="monitor"></param>
        /// <param name="canFetchTemporary"></param>
        /// <returns></returns>
        public static String GetCFA(IProgressMonitor monitor, bool canFetchTemporary)
        {
            if (canFetchTemporary)
            {
                // Create a new CFA if a temporary is allowed
                return CopyFileAreaUtils.DefaultInstance.AcquireACopyFileArea(monitor);
            }

            // Else return the current CFA on the local disk (even though we may hit perf, we will not fetch any data as we already have it on the disk)
            return SyncCache.Instance.GetCopyFileArea();
        }

        /// <summary>
        /// Opens the given item entry in the compare editor
        /// </summary>
        /// <param name="itemEntry"></param>
        /// <param name="repositoryUrl"></param>
        /// <param name="externalCompareEditor"></param>
        /// <param name="monitor"></param>
        public static void OpenInCompareEditor(ChangeSummaryItemEntry itemEntry, String repositoryUrl, bool externalCompareEditor, IProgressMonitor monitor)
        {
            // Validate input
            if (itemEntry == null || String.IsNullOrEmpty(repositoryUrl))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.OpenInCompareEditor(): Invalid input");

                return;
            }

            // Check if the item is not a file
            String itemType = String.Empty;
            if (itemEntry.ItemHandle != null && !String.IsNullOrEmpty(itemEntry.ItemHandle.ItemType))
            {
                itemType = itemEntry.ItemHandle.ItemType;
            }

            // Don't operate on other items for now
            if (!itemType.Equals(ChangeSummaryUtil.ITEM_TYPE_FILE))
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.OpenInCompareEditor(): Not a file item");

                return;
            }

            // Begin the command execution
            monitor = ProgressMonitorUtil.BeginWork(monitor, ChangeSummaryViewResources.OpenInCompareEditor_Title, 100);

            try
            {

                // Fetch a CFA
                String compareCFA = GetCFA(monitor, /*can fetch temporary*/true);

                // Get yourself a repository
                String repoUri = repositoryUrl;

                // File/Folder itemId
                String fileOrFolderItemId = itemEntry.ItemId;            

                // Before state id
                // Default is use the estimated initial state if review info is not populated
                String beforeStateId = itemEntry.EstimatedInitialState;
                // The last merge state replaces the estimated initial state only when there is
                // exactly one review entry. With several entries, the estimate is kept.
                if (itemEntry.ReviewEntries != null && itemEntry.ReviewEntries.Length == 1)
                {
                    // There is only one review entry. Get the review entry
                    ChangeSummaryReviewEntry reviewEntry = itemEntry.ReviewEntries[0];

                    // Now get the merge states. They should have a non-zero length
                    if (reviewEntry.MergeStates != null && reviewEntry.MergeStates.Length > 0)
                    {
                        // In the "Changes" response "AfterState" will always be populated as it is the Merged basline for FileItemMerge.
                        // If we sort the mergeStates from the earliest to the latest and use the last mergeState, it could potentially be from 
                        // accepted or incoming changesets. In such scenarios query for the last state in the history for that item might give a different
                        // state than what is in AfterState. particularly when the last changeset for an item is FileItemMerge.
                        // Fix: always use the state from the last merge state in "Changes" response.                        
                        beforeStateId = reviewEntry.MergeStates[reviewEntry.MergeStates.Length - 1].StateId;
                    }
                }

                // Since an FileItem can move freely across directories, we will not be aware of its name in the forked workspace when the pending changes
                // are baselined. So, on the right (i.e. merge) side of the diff, we will always end up with the name from initial state.
                String apexName = String.IsNullOrEmpty(itemEntry.SourceName) ? itemEntry.Name : itemEntry.SourceName;
                String afterStateId = itemEntry.EstimatedFinalState;
                String stackedName = itemEntry.Name;

                monitor.Worked(20);

                // Now invoke the API to open the Compare editor
                OpenCompareEditor.OpenOnRawChange(repoUri, compareCFA, fileOrFolderItemId,   // This will be the new CFA
                    beforeStateId, apexName,            // Name is used only for the editor title - it won't influence anything else
                    afterStateId, stackedName,          // Name is used only for the editor title - it won't influence anything else
                                                    externalCompareEditor,              // A bool to indicate if the external Compare (Merge) app should be launched
                                                    new SubProgressMonitor(monitor, 100));// Progress Monitor
            }
            finally
            {
                monitor.Done();
            }
        }

        /// <summary>
        /// This API expands\collapses all child nodes
        /// </summary>
        /// <param name="item"></param>
        /// <param name="bExpand"></param>
        internal static void ExpandCollapseNodes(ChangeSummaryTreeItem item, bool bExpand)
        {
            if (item == null)
            {
                return;
            }

            // Expand the root
            if (bExpand)
            {
                item.IsExpanded = true;

                // Nothing to do if there are no children
                if (item.Count > 0)
                {
                    // Loop over the children
                    foreach (ChangeSummaryTreeItem childItem in item)
                    {
                        ExpandCollapseNodes(childItem, bExpand);
                    }
                }
            }
            else
            {                
                // Loop over the children
                if (item.Count > 0)
                {
                    foreach (ChangeSummaryTreeItem childItem in item)
                    {
                        ExpandCollapseNodes(childItem, bExpand);
                    }
                }

                // Collapse this item
                item.IsExpanded = false;
            }
        }

        #region APIs to access Change Summary and Change Explorer views

        /// <summary>
        /// This API invokes the delegate in the UI thread
        /// </summary>
        /// <param name="dispatcher"></param>
        /// <param name="bAsync"></param>
        /// <param name="proc"></param>
        public static void RunInUIThread(Dispatcher dispatcher, bool bAsync, ThreadStart proc)
        {
            if (dispatcher != null)
            {
                if (bAsync)
                {
                    dispatcher.BeginInvoke(DispatcherPriority.Normal, proc);
                }
                else
                {
                    dispatcher.Invoke(DispatcherPriority.Normal, proc);
                }
            }
        }

        /// <summary>
        /// Returns null if the service is not registered or does not implement the interface.
        /// </summary>
        public static IChangeSummaryViewProvider GetChangeSummaryViewProvider()
        {
            return Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SChangeSummaryToolWindowProvider)) as IChangeSummaryViewProvider;
        }

        public static IChangeSetExplorerViewProvider GetChangeExplorerViewProvider()
        {
            return Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SChangeSetExplorerViewProvider)) as IChangeSetExplorerViewProvider;
        }

        #endregion

        #region Unended APIs

        /// <summary>
        /// Compares two change set wrapper lists
        /// </summary>
        /// <param name="input1"></param>
        /// <param name="input2"></param>
        /// <returns></returns>
        public static bool CompareChangeSetWrapperLists(ChangeSetWrapper[] input1, ChangeSetWrapper[] input2)
        {
            if (input1 == null || input2 == null)
            {
                return input1 == input2;
            }

            if (input1.Length != input2.Length)
            {
                return false;
            }

            for (int index = 0; index < input1.Length; index++)
            {
                ChangeSetWrapper csWrapper1 = input1[index];
                ChangeSetWrapper csWrapper2 = input2[index];

                if (csWrapper1 == null || csWrapper2 == null)
                {
                    if (csWrapper1 != csWrapper2)
                    {
                        return false;
                    }
                }
                else
                {
                    if (String.Compare(csWrapper1.RepositoryURL, csWrapper2.RepositoryURL) != 0)
                    {
                        return false;
                    }

                    if (String.Compare(csWrapper1.ChangeSetId, csWrapper2.ChangeSetId) != 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public static ListViewItem FindParentDetailedViewItem(DependencyObject clickedObj)
        {
            if (clickedObj == null)
            {
                return null;
            }

            if (clickedObj is ListViewItem)
            {
                return clickedObj as ListViewItem;
            }

            // Find the parent row for the clicked object 
            DependencyObject parent = clickedObj;
            // Walks the visual parents up to the nearest ListViewItem. Returns null when there is
            // none.
            do
            {
                parent = VisualTreeHelper.GetParent(parent);
            }
            while (parent != null && !(parent is ListViewItem));

            return parent as ListViewItem;
        }
        #endregion
    }
    #endregion
}
