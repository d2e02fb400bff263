/*
 * Parses a consolidated changes report, which holds per-component change set infos, item changes
 * and parent infos, into a ConsolidatedChangeSetsParseResult of lookup maps keyed by component,
 * parent, change set and item id. ParseConsolidatedChangesReport walks each component report: it
 * validates the report, stores change set infos, then processes each item change into name,
 * parent, sorted-change and item maps. Along the way it collects into UnresolvedParentIds every
 * parent id whose path is still unknown. ParseConsolidatedChangesPathReport is then called per
 * component on the same result object, recording resolved parent paths and removing those ids from
 * UnresolvedParentIds. Bad entries are traced and skipped rather than stopping the whole parse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Threading;
using com.ibm.team.filesystem.changesummary.handler;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.filesystem.rest.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.repository.client;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using System.Diagnostics;

namespace com.ibm.team.filesystem.changesummary.util
{
    // Data models for parsing scm consolidated rest dtos

    #region ConsolidatedChangeSetsReportParser
    public class ConsolidatedChangeSetsParseResult
    {
        // mapping from component id -> scm consolidated changes component report
        // no need to key this by workspace id as ComponentId is unique within changesummary service
        public IDictionary<string, ScmConsolidatedChangesComponentReport> ComponentId2ConsolidatedChangesComponentReportMap { get; private set; }
        // mapping from component id -> list of scm consolidated parent path info
        public IDictionary<string, List<ScmConsolidatedParentPathInfo>> ComponentId2ParentPathInfoMap { get; private set; }
        // mapping from component id -> list of parent item ids (item ids corresponding to the modified directory)
        public IDictionary<string, List<String>> ComponentId2ParentEntriesMap { get; private set; }
        // mapping from parent item id -> scm consolidated changes component report
        public IDictionary<string, ScmConsolidatedChangesComponentReport> ParentId2ConsolidatedChangesComponentReportMap { get; private set; }
        // mapping from parent item id -> scm consolidated parent path info
        public IDictionary<string, ScmConsolidatedParentPathInfo> ParentId2ParentPathInfoMap { get; private set; }
        // mapping from parent item id -> resolved parent path string
        public IDictionary<string, string> ParentId2ParentPathMap { get; private set; }
        // mapping from parent item id -> list of scm consolidated item changes
        public IDictionary<string, List<ScmConsolidatedItemChanges>> ParentId2ChangedItemsListMap { get; private set; }
        // mapping from change set id -> scm consolidated change set info
        public IDictionary<string, ScmConsolidatedChangeSetInfo> ChangeSetId2ChangeSetInfoMap { get; private set; }
        // mapping from item id -> scm consolidated item changes
        public IDictionary<string, ScmConsolidatedItemChanges> ItemId2ItemChangesMap { get; private set; }
        // mapping from item id -> initial name
        public IDictionary<string, string> ItemId2InitialNameMap { get; private set; }
        // mapping from item id -> final name
        public IDictionary<string, string> ItemId2FinalNameMap { get; private set; }
        // mapping from item id -> initial parent item id
        public IDictionary<string, string> ItemId2InitialParentIdMap { get; private set; }
        // mapping from item id -> final parent item id
        public IDictionary<string, string> ItemId2FinalParentIdMap { get; private set; }
        // list of unresolved parent item ids for which scm consolidated path info is not yet populated
        public List<String> UnresolvedParentIds { get; private set; }
        // mapping from item id -> consolidated change sets ordered (chronologically) by change date
        public IDictionary<string, ScmConsolidatedChangeInfo[]> ItemId2SortedChangeSetsMap { get; private set; }
        /// <summary>
        /// Every collection starts empty, never null, so the parser can index and add to them
        /// directly; the parent-entry and parent-path-info maps add a list per component on first
        /// use.
        /// </summary>
        public ConsolidatedChangeSetsParseResult()
        {
            ComponentId2ConsolidatedChangesComponentReportMap = new Dictionary<string, ScmConsolidatedChangesComponentReport>();
            ComponentId2ParentPathInfoMap = new Dictionary<string, List<ScmConsolidatedParentPathInfo>>();
            ComponentId2ParentEntriesMap = new Dictionary<string, List<String>>();
            ParentId2ConsolidatedChangesComponentReportMap = new Dictionary<string, ScmConsolidatedChangesComponentReport>();
            ParentId2ParentPathInfoMap = new Dictionary<string, ScmConsolidatedParentPathInfo>();
            ParentId2ParentPathMap = new Dictionary<string, string>();
            ParentId2ChangedItemsListMap = new Dictionary<string, List<ScmConsolidatedItemChanges>>();
            ChangeSetId2ChangeSetInfoMap = new Dictionary<string, ScmConsolidatedChangeSetInfo>();
            ItemId2ItemChangesMap = new Dictionary<string, ScmConsolidatedItemChanges>();
            ItemId2InitialNameMap = new Dictionary<string, string>();
            ItemId2FinalNameMap = new Dictionary<string, string>();
            ItemId2InitialParentIdMap = new Dictionary<string, string>();
            ItemId2FinalParentIdMap = new Dictionary<string, string>();
            UnresolvedParentIds = new List<string>();
            ItemId2SortedChangeSetsMap = new Dictionary<string, ScmConsolidatedChangeInfo[]>();
        }
    }
    
    /// <summary>
    /// Holds no state of its own; everything goes into the result object passed between its
    /// methods, so one instance can serve many reports.
    /// </summary>
    public class ConsolidatedChangeSetsReportParser
    {
        /// <summary>
        /// Parses the incoming consolidated changes report recursively populating various handy data models
        /// </summary>
        /// <param name="consolidatedChangesReport">Consolidated changes report</param>
        /// <returns>A parsed representation of the consolidated changeset report</returns>
        public ConsolidatedChangeSetsParseResult ParseConsolidatedChangesReport(ScmConsolidatedChangesReport consolidatedChangesReport)
        {
            ConsolidatedChangeSetsParseResult result = new ConsolidatedChangeSetsParseResult();
            // Null, not an empty result, is returned for a null report or one with no component
            // reports, so callers must check for null.
            if (null == consolidatedChangesReport || null == consolidatedChangesReport.Reports || consolidatedChangesReport.Reports.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesReport(): Invalid input");
                return null;
            }

            for (int i = 0; i < consolidatedChangesReport.Reports.Length; i++)
            {
                ScmConsolidatedChangesComponentReport componentChangesReport = consolidatedChangesReport.Reports[i];
                // A rejected component is left out of the component map, but the loop continues
                // with the remaining components.
                if (false == ParseConsolidatedChangesComponentReport(result, componentChangesReport))
                {
                    RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesReport(): Error while parsing consolidated changeset report; returning");
                    continue;
                }
                // Only components that passed validation are keyed here; a component id repeated
                // in the report overwrites the earlier entry.
                result.ComponentId2ConsolidatedChangesComponentReportMap[componentChangesReport.ComponentId] = componentChangesReport;
            }
            return result;
        }

        /// <summary>
        /// Parses consolidated parent changes for the given component
        /// </summary>
        /// <param name="result">Results object; gets populated by this method</param>
        /// <param name="componentChangesReport">Changes within the component</param>
        /// <param name="componentChangesPathReport">Resolved paths for changed items within the component</param>
        /// <returns></returns>
        public bool ParseConsolidatedChangesPathReport(ConsolidatedChangeSetsParseResult result, ScmConsolidatedChangesComponentReport componentChangesReport, ScmConsolidatedChangeSetsPathReport componentChangesPathReport)
        {
            // Expects the component report to have been parsed into this same result already,
            // since UnresolvedParentIds is filled during that step.
            if (null == result || null == componentChangesReport || null == componentChangesPathReport)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesPathReport(): Invalid input");
                return false;
            }
            // The component ids must match; otherwise nothing is recorded and false is returned.
            if (string.Compare(componentChangesReport.ComponentId, componentChangesPathReport.ComponentId) != 0)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesPathReport(): The consolidated change set report and the consolidated parent path report does not correspond to the same component ({componentChangesReport.ComponentName}, {componentChangesPathReport.ComponentId}); returning");
                return false;
            }

            // A null ParentPathInfos array gives no iterations, and the method still returns true.
            for (int i = 0; null != componentChangesPathReport.ParentPathInfos && i < componentChangesPathReport.ParentPathInfos.Length; i++)
            {
                ScmConsolidatedParentPathInfo parentPathInfo = componentChangesPathReport.ParentPathInfos[i];
                // The validation call has already written ParentId2ParentPathMap for a valid
                // entry; an invalid entry is skipped and leaves every map unchanged.
                if (false == ParseConsolidatedParentPathInfo(result, parentPathInfo, componentChangesReport))
                {
                    RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesPathReport(): Error during validating parent path info; skipping");
                    continue;
                }
                // Populate scm consolidated path info related dict maps
                result.ParentId2ParentPathInfoMap[parentPathInfo.ItemId] = parentPathInfo;

                // Only parents whose path was resolved get a link back to their component report.
                result.ParentId2ConsolidatedChangesComponentReportMap[parentPathInfo.ItemId] = componentChangesReport;

                // Add the resolved parent path info to set of resolved parent path info belonging to a particular component
                if (false == result.ComponentId2ParentPathInfoMap.ContainsKey(componentChangesReport.ComponentId))
                {
                    result.ComponentId2ParentPathInfoMap[componentChangesReport.ComponentId] = new List<ScmConsolidatedParentPathInfo>();
                }
                // The Contains check keeps a path info that appears twice in the path report from
                // being listed twice for the component.
                if (false == result.ComponentId2ParentPathInfoMap[componentChangesReport.ComponentId].Contains(parentPathInfo))
                {
                    result.ComponentId2ParentPathInfoMap[componentChangesReport.ComponentId].Add(parentPathInfo);
                }

                // Remove the parent id from the unresolved parent list as its path has now been resolved
                result.UnresolvedParentIds.Remove(parentPathInfo.ItemId);
            }
            return true;
        }

        private bool ParseConsolidatedChangesComponentReport(ConsolidatedChangeSetsParseResult result, ScmConsolidatedChangesComponentReport consolidatedComponentChangesReport)
        {
            // Every structural check below returns false before anything is written to the result,
            // so a rejected component leaves the maps untouched; once validation passes the method
            // always returns true.
            if (null == consolidatedComponentChangesReport || null == result)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Invalid input");
                return false;
            }
            if (String.IsNullOrEmpty(consolidatedComponentChangesReport.ComponentId) || String.IsNullOrEmpty(consolidatedComponentChangesReport.ComponentName))
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): One or more fields are invalid; returning");
                return false;
            }
            // Parent Infos is an optional parameter; see ScmConsolidatedChangesComponentReport
            if (null == consolidatedComponentChangesReport.ParentInfos || consolidatedComponentChangesReport.ParentInfos.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Invalid parent infos; ignoring");
            }
            // A component needs at least one change set info and one item change, or it is
            // rejected.
            if (null == consolidatedComponentChangesReport.ChangeSetInfos || consolidatedComponentChangesReport.ChangeSetInfos.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Invalid change set infos; returning");
                return false;
            }
            if (null == consolidatedComponentChangesReport.ItemChanges || consolidatedComponentChangesReport.ItemChanges.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Invalid Item Changes infos; returning");
                return false;
            }

            // Every affected index is range-checked up front, which lets the later loop index
            // ItemChanges without further checks. One bad parent info rejects the whole component.
            for (int i = 0; null != consolidatedComponentChangesReport.ParentInfos && i < consolidatedComponentChangesReport.ParentInfos.Length; i++)
            {
                ScmConsolidatedParentInfo parentInfo = consolidatedComponentChangesReport.ParentInfos[i];
                if (String.IsNullOrEmpty(parentInfo.ItemId) || parentInfo.AffectedItemIndices == null || parentInfo.AffectedItemIndices.Length == 0)
                {
                    RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Error during validating parent info; returning");
                    return false;
                }
                foreach (int affectedItemIndex in parentInfo.AffectedItemIndices)
                {
                    if (affectedItemIndex < 0 || affectedItemIndex >= consolidatedComponentChangesReport.ItemChanges.Length)
                    {
                        RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Affected Item Index out of range; returning");
                        return false;
                    }
                }
            }

            // Change set infos must be stored before item changes are parsed.
            // ParseConsolidatedChangeInfo and ChangeSummaryUtil.SortChangeSets both read
            // ChangeSetId2ChangeSetInfoMap. An invalid change set info is skipped, so changes that
            // refer to it later fail that lookup.
            foreach (ScmConsolidatedChangeSetInfo changeSetInfo in consolidatedComponentChangesReport.ChangeSetInfos)
            {
                if (false == ParseConsolidatedChangeSetInfo(changeSetInfo))
                {
                    RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Error parsing consolidated change set info; skipping");
                    continue;
                }
                result.ChangeSetId2ChangeSetInfoMap[changeSetInfo.ItemId] = changeSetInfo;
            }

            // A failed item is missing from the item maps but can still be listed under its parent
            // in ParentId2ChangedItemsListMap below, because that list comes straight from the
            // indices.
            foreach (ScmConsolidatedItemChanges affectedItem in consolidatedComponentChangesReport.ItemChanges)
            {
                if (false == ParseConsolidatedItemChanges(result, affectedItem, consolidatedComponentChangesReport))
                {
                    RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangesComponentReport(): Error parsing item changes; skipping");
                    continue;
                }
            }

            // Parent infos are guaranteed to be unique per component
            for (int i = 0; null != consolidatedComponentChangesReport.ParentInfos && i < consolidatedComponentChangesReport.ParentInfos.Length; i++)
            {
                ScmConsolidatedParentInfo parentInfo = consolidatedComponentChangesReport.ParentInfos[i];
                // ensure unique item changes in the list
                List<ScmConsolidatedItemChanges> changedItemsList = new List<ScmConsolidatedItemChanges>();
                // Duplicate indices point to the same array element, so Contains catches them and
                // first-seen order is kept. For example, indices {2, 0, 2} give [ItemChanges[2],
                // ItemChanges[0]].
                foreach (int j in parentInfo.AffectedItemIndices)
                {
                    ScmConsolidatedItemChanges itemChanges = consolidatedComponentChangesReport.ItemChanges[j];
                    if (!changedItemsList.Contains(itemChanges))
                    {
                        changedItemsList.Add(itemChanges);
                    }
                }
                // A parent id that appears again in a later component replaces this list.
                result.ParentId2ChangedItemsListMap[parentInfo.ItemId] = changedItemsList;
            }
            return true;
        }

        private bool ParseConsolidatedChangeSetInfo(ScmConsolidatedChangeSetInfo changeSetInfo)
        {
            if (null == changeSetInfo)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangeSetInfo(): Invalid input");
                return false;
            }
            // Author and Comment only need to be non-null, so empty strings pass, while ItemId and
            // LastChangeDate must be non-empty.
            if (null == changeSetInfo.Author || null == changeSetInfo.Comment || String.IsNullOrEmpty(changeSetInfo.ItemId)
                || String.IsNullOrEmpty(changeSetInfo.LastChangeDate))
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangeSetInfo(): One or more field of change set info is invalid; returning");
                return false;
            }
            return true;
        }

        private bool ParseConsolidatedParentPathInfo(ConsolidatedChangeSetsParseResult result, ScmConsolidatedParentPathInfo parentPathInfo, ScmConsolidatedChangesComponentReport consolidatedCSReport)
        {
            // The component report must have item changes, even though this method reads only the
            // path info itself.
            if (null == parentPathInfo || null == consolidatedCSReport || null == result || null == consolidatedCSReport.ItemChanges || consolidatedCSReport.ItemChanges.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedParentPathInfo(): Invalid input");
                return false;
            }
            if (String.IsNullOrEmpty(parentPathInfo.ItemId) || null == parentPathInfo.PossiblePaths || parentPathInfo.PossiblePaths.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedParentPathInfo(): One or more field of parent path info is invalid; returning");
                return false;
            }

            // Each valid parent first gets an empty path so it always has an entry, even when
            // BestPathIndex is out of range. With three possible paths, BestPathIndex 1 picks the
            // second path, while 3 or -1 leaves the empty string.
            result.ParentId2ParentPathMap[parentPathInfo.ItemId] = String.Empty;
            if (null != parentPathInfo.PossiblePaths && parentPathInfo.PossiblePaths.Length > 0
                && parentPathInfo.BestPathIndex >= 0 && parentPathInfo.BestPathIndex < parentPathInfo.PossiblePaths.Length)
            {
                result.ParentId2ParentPathMap[parentPathInfo.ItemId] = parentPathInfo.PossiblePaths[parentPathInfo.BestPathIndex];
            }
            return true;
        }

        private bool ParseConsolidatedItemChanges(ConsolidatedChangeSetsParseResult result, ScmConsolidatedItemChanges affectedItem, ScmConsolidatedChangesComponentReport consolidatedCompReport)
        {
            if (null == affectedItem || null == result || null == consolidatedCompReport)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): Invalid input");
                return false;
            }
            // An item needs a handle with id and type, at least one name and at least one change;
            // ParentIds is optional.
            if (null == affectedItem.Handle || String.IsNullOrEmpty(affectedItem.Handle.ItemId) || String.IsNullOrEmpty(affectedItem.Handle.ItemType) 
                || null == affectedItem.Names || affectedItem.Names.Length == 0 || null == affectedItem.Changes || affectedItem.Changes.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): One or more field of item change info is invalid; returning");
                return false;
            }
            // ParentIds is an optional parameter; see ScmConsolidatedItemChanges
            if (null == affectedItem.ParentIds || affectedItem.ParentIds.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): ParentIds field of item change info is invalid; ignoring");
            }

            // Invalid change infos are only traced, and the item is still recorded. The same
            // change infos are passed unfiltered to SortChangeSets below.
            foreach (ScmConsolidatedChangeInfo changeInfo in affectedItem.Changes)
            {
                if (false == ParseConsolidatedChangeInfo(result, changeInfo))
                {
                    RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): Encountered an invalid change info; skipping");
                    continue;
                }
            }

            // Resolve unresolved parent ids
            for (int i = 0; null != affectedItem.ParentIds && i < affectedItem.ParentIds.Length; i++)
            {
                string parentId = affectedItem.ParentIds[i];
                if (String.IsNullOrEmpty(parentId))
                {
                    RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): Invalid parent item id");
                    return false;
                }
                if (false == result.UnresolvedParentIds.Contains(parentId))
                {
                    RTCTrace.Msg(TraceLevel.Info, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedItemChanges(): Unresolved parent found; Id = {parentId}");
                    result.UnresolvedParentIds.Add(parentId);
                }
            }

            // Stored before the parent fallback below, which reads this entry back when it asks
            // for the final state.
            result.ItemId2SortedChangeSetsMap[affectedItem.Handle.ItemId] = ChangeSummaryUtil.SortChangeSets(affectedItem, result.ChangeSetId2ChangeSetInfoMap);

            // Populate initial and final name maps
            result.ItemId2FinalNameMap[affectedItem.Handle.ItemId] = String.Empty;
            // The name maps follow the same default-then-index pattern. For example, with Names
            // ["a.txt", "b.txt"], FinalNameIndex 1 gives "b.txt" and InitialNameIndex -1 gives the
            // empty string.
            if (affectedItem.FinalNameIndex >= 0 && affectedItem.FinalNameIndex < affectedItem.Names.Length)
            {
                result.ItemId2FinalNameMap[affectedItem.Handle.ItemId] = affectedItem.Names[affectedItem.FinalNameIndex];
            }
            result.ItemId2InitialNameMap[affectedItem.Handle.ItemId] = String.Empty;
            if (affectedItem.InitialNameIndex >= 0 && affectedItem.InitialNameIndex < affectedItem.Names.Length)
            {
                result.ItemId2InitialNameMap[affectedItem.Handle.ItemId] = affectedItem.Names[affectedItem.InitialNameIndex];
            }

            // Populate initial and final parent id maps
            result.ItemId2InitialParentIdMap[affectedItem.Handle.ItemId] = String.Empty;
            // With no ParentIds, both parent maps hold the empty string for this item.
            if (null != affectedItem.ParentIds && affectedItem.InitialParentIndex >= 0 && affectedItem.InitialParentIndex < affectedItem.ParentIds.Length)
            {
                result.ItemId2InitialParentIdMap[affectedItem.Handle.ItemId] = affectedItem.ParentIds[affectedItem.InitialParentIndex];
            }
            result.ItemId2FinalParentIdMap[affectedItem.Handle.ItemId] = String.Empty;
            if (null != affectedItem.ParentIds && affectedItem.FinalParentIndex >= 0 && affectedItem.FinalParentIndex < affectedItem.ParentIds.Length)
            {
                result.ItemId2FinalParentIdMap[affectedItem.Handle.ItemId] = affectedItem.ParentIds[affectedItem.FinalParentIndex];
            }

            // Add all possible parent ids found so far; this will later help in easily iterating through all parent entries of a changeset component
            if (false == result.ComponentId2ParentEntriesMap.ContainsKey(consolidatedCompReport.ComponentId))
            {
                result.ComponentId2ParentEntriesMap[consolidatedCompReport.ComponentId] = new List<String>();
            }
            // The parent to list for the component is tried in order: the final parent, then the
            // initial parent, then the only parent when exactly one exists, then the parent index
            // of the final state. With ParentIds ["P"] and both indices -1, the third step yields
            // "P".
            string parentId2Add = result.ItemId2FinalParentIdMap[affectedItem.Handle.ItemId];
            if (String.IsNullOrEmpty(parentId2Add))
            {
                // try the initial parent as final parent id is not available for this item
                parentId2Add = result.ItemId2InitialParentIdMap[affectedItem.Handle.ItemId];
            }
            if (String.IsNullOrEmpty(parentId2Add) && null != affectedItem.ParentIds && affectedItem.ParentIds.Length == 1)
            {
                // try using the first parent as final parent id is not available for this item
                parentId2Add = affectedItem.ParentIds[0];
            }
            if (String.IsNullOrEmpty(parentId2Add))
            {
                // the logic above failed to determine final parent id; lets get the parent from the state transition for this item
                // get its corresponding item changes
                ScmConsolidatedStateInfo finalStateInfo = ChangeSummaryUtil.GetFinalState(affectedItem, result.ItemId2SortedChangeSetsMap[affectedItem.Handle.ItemId]);
                if (null != finalStateInfo && null != affectedItem.ParentIds && finalStateInfo.ParentIndex >= 0 && finalStateInfo.ParentIndex < affectedItem.ParentIds.Length)
                {
                    parentId2Add = affectedItem.ParentIds[finalStateInfo.ParentIndex];
                }
            }
            // When every fallback fails, the item adds no parent entry, but the component key
            // still exists, possibly with an empty list.
            if (false == String.IsNullOrEmpty(parentId2Add))
            {
                List<String> parentIdList = result.ComponentId2ParentEntriesMap[consolidatedCompReport.ComponentId];
                if (!parentIdList.Contains(parentId2Add))
                {
                    parentIdList.Add(parentId2Add);
                }
            }

            // Populate item id -> item change map
            result.ItemId2ItemChangesMap[affectedItem.Handle.ItemId] = affectedItem;
            return true;
        }

        private bool ParseConsolidatedChangeInfo(ConsolidatedChangeSetsParseResult result, ScmConsolidatedChangeInfo changeInfo)
        {
            if (null == changeInfo || null == result)
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangeInfo(): Invalid input");
                return false;
            }
            if (String.IsNullOrEmpty(changeInfo.ChangeSetId))
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangeInfo(): One or more field of item change info is invalid; returning");
                return false;
            }
            // The map contains change sets from every component parsed into this result so far,
            // not only the current one, so a change set id from an earlier component also passes.
            if (false == result.ChangeSetId2ChangeSetInfoMap.ContainsKey(changeInfo.ChangeSetId))
            {
                RTCTrace.Msg(TraceLevel.Error, $"ConsolidatedChangeSetsReportParser.ParseConsolidatedChangeInfo(): Change Set Info not found. Change Set Id = {changeInfo.ChangeSetId}; returning");
                return false;
            }
            return true;
        }
    }
    #endregion ConsolidatedChangeSetsReportParser
}
