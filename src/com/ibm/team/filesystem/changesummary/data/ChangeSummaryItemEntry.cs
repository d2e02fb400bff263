/*
 * Models one changed file or folder in the change summary and fills it in from the consolidated
 * change report that the view model has already parsed. The constructor only sets empty defaults.
 * Initialize then looks up this item's ItemId in the parse result's maps and derives, in order,
 * the start and end states and whether they can be compared, the display name, the parent path,
 * the aggregated state ids, any rename or reparent source, and finally one review entry per change
 * set. The name must be resolved before the review entries are built, because each entry is
 * labeled with Name or, when that is empty, FallbackName. Initialize clears and rebuilds its
 * lists, so calling it again replaces earlier results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.ibm.team.filesystem.changesummary.util;
using com.ibm.team.filesystem.changesummary.resources;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.filesystem.changesummary.view;

namespace com.ibm.team.filesystem.changesummary.data
{
    public class ChangeSummaryItemEntry
    {
        public string EstimatedInitialState { get; private set; }

        public string EstimatedFinalState { get; private set; }

        public bool SingleLineOfDescent { get; private set; }

        public bool IsComparable { get; private set; }

        public bool IsMerge { get; private set; }

        public int MergeCount { get; private set; }

        public string ItemId { get; private set; }

        public string Name { get; private set; }

        public string FallbackName { get; private set; }

        public string SourceName { get; private set; }

        public List<string> PotentialNames { get; private set; }

        /// <summary>
        /// Public setter. The compare operation's GetFileVersionablePath reads
        /// ParentComponent.ItemId as the component id for an item entry.
        /// </summary>
        public ChangeSummaryComponentEntry ParentComponent { get; set; }

        private string m_path = string.Empty;

        /// <summary>
        /// Always ends with a slash: setting an empty string stores "/", and "src" becomes "src/".
        /// The assigned value must not be null, because EndsWith is called on it.
        /// </summary>
        public string Path
        {
            get
            {
                return m_path;
            }
            private set
            {
                m_path = value;
                if (!m_path.EndsWith("/"))
                {
                    m_path += "/";
                }
            }
        }

        private string m_sourcePath = string.Empty;

        /// <summary>
        /// Normalized the same way as Path. It differs from Path only when Initialize finds a
        /// reparent change, and then it holds the earlier parent's path.
        /// </summary>
        public string SourcePath
        {
            get
            {
                return m_sourcePath;
            }
            private set
            {
                m_sourcePath = value;
                if (!m_sourcePath.EndsWith("/"))
                {
                    m_sourcePath += "/";
                }
            }
        }

        public string PathItemId { get; private set; }

        public string SourcePathItemId { get; private set; }

        /// <summary>
        /// Backing list for ReviewEntries, which Initialize fills newest first.
        /// </summary>
        private List<ChangeSummaryReviewEntry> m_reviewEntries = new List<ChangeSummaryReviewEntry>();

        public List<string> PotentialPaths { get; private set; }

        /// <summary>
        /// ToArray returns a new array on each read, so callers cannot change the internal list
        /// through it.
        /// </summary>
        public ChangeSummaryReviewEntry[] ReviewEntries { get { return m_reviewEntries.ToArray(); } }

        public ScmHandle ItemHandle { get; private set; }

        public string AggregatedInitialStateId { get; private set; }

        public string AggregatedFinalStateId { get; private set; }

        public ChangeSummaryItemEntry(string itemId)
        {
            m_reviewEntries.Clear();

            ItemId = itemId;
            ItemHandle = null;
            EstimatedInitialState = string.Empty;
            EstimatedFinalState = string.Empty;
            SingleLineOfDescent = false;
            IsComparable = false;
            IsMerge = false;
            MergeCount = 0;

            AggregatedInitialStateId = string.Empty;
            AggregatedFinalStateId = string.Empty;

            PotentialNames = new List<string>();
            PotentialPaths = new List<string>();

            FallbackName = string.Empty;
            Name = string.Empty;
            SourceName = string.Empty;

            // Goes through the setter, so both paths start out as "/" rather than empty.
            Path = string.Empty;
            SourcePath = string.Empty;

            PathItemId = string.Empty;
            SourcePathItemId = string.Empty;
        }

        public void Initialize(ChangeSummaryViewModel model)
        {
            ConsolidatedChangeSetsParseResult parseResult = model.ConsolidatedChangeSetsParseResult;
            ScmConsolidatedItemChanges changesReport = parseResult.ItemId2ItemChangesMap[ItemId];
            // Cleared so that a repeated Initialize does not append a second set of review
            // entries.
            m_reviewEntries.Clear();

            ItemHandle = changesReport.Handle;

            // The extended report type carries merge states and explicit unique-state flags. The
            // plain type takes the else branch below.
            if (changesReport is ScmConsolidatedItemChanges2)
            {
                ScmConsolidatedItemChanges2 changesReport2 = (ScmConsolidatedItemChanges2)changesReport;

                if (changesReport2.HasUniqueStartingState)
                {
                    EstimatedInitialState = changesReport.UniqueStartingState;
                }
                else if (changesReport2.MergeStates != null && changesReport2.MergeStates.Length > 0)
                {  /* Treat the oldest merge state as the estimated initial state */
                    EstimatedInitialState = changesReport2.MergeStates
                        [changesReport2.MergeStates.Length - 1];
                }

                EstimatedFinalState = changesReport.UniqueEndingState;
                SingleLineOfDescent = changesReport.SingleLineOfDescent;
                // Comparable only when there is a single ending state and some starting point,
                // either a unique start or at least one merge state.
                IsComparable = changesReport2.HasUniqueEndingState &&
                    (changesReport2.HasUniqueStartingState || (changesReport2.MergeStates != null && changesReport2.MergeStates.Length > 0));

                // A merge is a comparable item without a unique start, so MergeStates is non-empty
                // here. Example: three merge states give MergeCount 2.
                IsMerge = IsComparable && !changesReport2.HasUniqueStartingState;
                if (IsMerge)
                {
                    MergeCount = changesReport2.MergeStates.Length - 1;
                }
            }

            // 2.0.0.1 or earlier servers do not have enough data to determine IsComparable
            else
            {
                // Without merge data, start and end come straight from the unique states, which
                // may be empty.
                EstimatedInitialState = changesReport.UniqueStartingState;
                EstimatedFinalState = changesReport.UniqueEndingState;
                SingleLineOfDescent = changesReport.SingleLineOfDescent;
                if (changesReport.Changes != null)
                {  /* Treat result as comparable if there is exactly one change
                    * or if the item has a single line of descent. */
                    IsComparable = changesReport.Changes.Length == 1 || changesReport.SingleLineOfDescent;
                }
                else
                {
                    /* Treat tombstones as comparable */
                    IsComparable = true;
                }
            }

            PotentialNames = new List<string>();
            PotentialPaths = new List<string>();

            FallbackName = string.Empty;

            // With no names in the report, Name and SourceName stay empty, and the review entries
            // are later labeled with the empty FallbackName.
            if (changesReport.Names == null || changesReport.Names.Length == 0)
            {
                Name = string.Empty;
                SourceName = string.Empty;
            }
            else
            {
                // Prefers the name from the initial-name map, then the final-name map, then the
                // only name in the report.
                string initialName = parseResult.ItemId2InitialNameMap[ItemId];

                if (string.IsNullOrEmpty(initialName))
                {
                    initialName = parseResult.ItemId2FinalNameMap[ItemId];
                }

                if (!string.IsNullOrEmpty(initialName))
                {
                    Name = initialName;
                    SourceName = Name;
                }
                else if (changesReport.Names.Length == 1)
                {
                    Name = changesReport.Names[0];
                    SourceName = Name;
                }
                else
                {
                    // With several names and no mapped name, the final state's name is used. Only
                    // a comparable item gets it as Name; otherwise Name stays empty and the name
                    // is kept as FallbackName for labels.
                    string lastName = GetLastName(changesReport,
                                    parseResult.ItemId2SortedChangeSetsMap[ItemId]);
                    if (IsComparable)
                    {
                        Name = lastName;
                        SourceName = Name;
                    }
                    else
                    {
                        FallbackName = lastName;
                    }
                }
            }

            // Resets Path to "/" through the setter before a parent is resolved.
            Path = string.Empty;

            // The parent lookup mirrors the name lookup: initial parent map, then final parent
            // map, then the report's ParentIds.
            string parentId = parseResult.ItemId2InitialParentIdMap[ItemId];

            if (string.IsNullOrEmpty(parentId))
            {
                parentId = parseResult.ItemId2FinalParentIdMap[ItemId];
            }

            if (string.IsNullOrEmpty(parentId))
            {
                // Exactly one parent is unambiguous. With several, no Path is chosen: each
                // candidate path goes into PotentialPaths and Path stays "/". A parent missing
                // from ParentId2ParentPathMap also yields "/".
                if (changesReport.ParentIds.Length == 1)
                {
                    parentId = changesReport.ParentIds[0];
                    string parentPath = string.Empty;
                    if (parseResult.ParentId2ParentPathMap.ContainsKey(parentId))
                    {
                        parentPath = parseResult.ParentId2ParentPathMap[parentId];
                    }
                    Path = parentPath;
                    SourcePath = Path;
                    PathItemId = parentId;
                    SourcePathItemId = PathItemId;
                }
                else
                    foreach (string pId in changesReport.ParentIds)
                    {
                        string parentPath = string.Empty;

                        if (parseResult.ParentId2ParentPathMap.ContainsKey(pId))
                        {
                            parentPath = parseResult.ParentId2ParentPathMap[pId];
                        }

                        // PotentialPaths bypass the Path setter, so the trailing slash is added
                        // here by hand.
                        if (!parentPath.EndsWith("/"))
                        {
                            parentPath = parentPath + "/";
                        }

                        PotentialPaths.Add(parentPath);
                    }
            }
            else
            {
                string parentPath = string.Empty;
                if (parseResult.ParentId2ParentPathMap.ContainsKey(parentId))
                {
                    parentPath = parseResult.ParentId2ParentPathMap[parentId];
                }
                Path = parentPath;
                SourcePath = Path;
                PathItemId = parentId;
                SourcePathItemId = PathItemId;
            }

            // The aggregated ids span the whole sorted list: the before state of the first change
            // and the after state of the last. Either one stays empty if that state is missing.
            ScmConsolidatedChangeInfo[] changes = parseResult.ItemId2SortedChangeSetsMap[ItemId];
            if (changes != null && changes.Length > 0)
            {
                if (changes[0].BeforeState != null)
                {
                    AggregatedInitialStateId = changes[0].BeforeState.StateId;
                }

                int finalChangesIndex = changes.Length - 1;
                if (changes[finalChangesIndex].AfterState != null)
                {
                    AggregatedFinalStateId = changes[finalChangesIndex].AfterState.StateId;
                }
            }

            //if aggregated, try to see if the item was renamed or reparented
            if (changesReport.SingleLineOfDescent)
            {
                // Requires a unique start state and a unique end state, in addition to a single
                // line of descent and a non-null change list.
                if(changesReport.SingleLineOfDescent && changes != null &&
                    !string.IsNullOrEmpty(changesReport.UniqueStartingState) && 
                    !string.IsNullOrEmpty(changesReport.UniqueEndingState))
                {
                    foreach (ScmConsolidatedChangeInfo scmConsolidatedChangeInfo in changes)
                    {
                        // Only the first rename change is used. Name becomes the final name and
                        // SourceName the name at that change's before state, so both the old and
                        // the new name are available.
                        if (ChangeSummaryUtil.IsRenameChange(scmConsolidatedChangeInfo.Kind))
                        {
                            Name = parseResult.ItemId2FinalNameMap[ItemId];
                            SourceName = changesReport.Names[scmConsolidatedChangeInfo.BeforeState.NameIndex];
                            break;
                        }
                    }
                    foreach (ScmConsolidatedChangeInfo scmConsolidatedChangeInfo in changes)
                    {
                        // Only the first reparent change is used. Path takes the final parent's
                        // path, and SourcePath takes the parent indexed by that change's before
                        // state.
                        if (ChangeSummaryUtil.IsReparentChange(scmConsolidatedChangeInfo.Kind))
                        {
                            string parentId1 = parseResult.ItemId2FinalParentIdMap[ItemId];
                            string parentPath1 = string.Empty;
                            if (parseResult.ParentId2ParentPathMap.ContainsKey(parentId1))
                            {
                                parentPath1 = parseResult.ParentId2ParentPathMap[parentId1];
                            }
                            Path = parentPath1;
                            PathItemId = parentId1;
                            string parentId2 = changesReport.ParentIds[scmConsolidatedChangeInfo.BeforeState.ParentIndex];
                            string parentPath2 = string.Empty;

                            if (parseResult.ParentId2ParentPathMap.ContainsKey(parentId2))
                            {
                                parentPath2 = parseResult.ParentId2ParentPathMap[parentId2];
                            }
                            SourcePath = parentPath2;
                            SourcePathItemId = parentId2;
                            break;
                        }
                    }
                }
            }

            //Get change sets sort by timestamp
            ScmConsolidatedChangeInfo[] changeSets = parseResult.ItemId2SortedChangeSetsMap[ItemId];
            // Capacity is preset to the change count. The list is built in sorted order and copied
            // in reverse below.
            List<ChangeSummaryReviewEntry> reviewEntries =
                new List<ChangeSummaryReviewEntry>(changeSets != null ? changeSets.Length : 0);

            if (changeSets != null && changeSets.Length > 0)
            {
                foreach (ScmConsolidatedChangeInfo change in changeSets)
                {
                    string changeSetId = change.ChangeSetId;

                    string comment = string.Empty;
                    string timestamp = string.Empty;

                    // Change sets missing from ChangeSetId2ChangeSetInfoMap get an empty comment
                    // and timestamp and a null author.
                    if (parseResult.ChangeSetId2ChangeSetInfoMap.ContainsKey(changeSetId))
                    {
                        comment = parseResult.ChangeSetId2ChangeSetInfoMap[changeSetId].Comment;
                        timestamp = parseResult.ChangeSetId2ChangeSetInfoMap[changeSetId].LastChangeDate;
                    }

                    string initialStateId = null;
                    if (change.BeforeState != null)
                    {
                        initialStateId = change.BeforeState.StateId;
                    }

                    string finalStateId = null;
                    if (change.AfterState != null)
                    {
                        finalStateId = change.AfterState.StateId;
                    }

                    ScmHandle scmAuthorHandle = null;
                    if (parseResult.ChangeSetId2ChangeSetInfoMap.ContainsKey(changeSetId))
                    {
                        scmAuthorHandle = parseResult.ChangeSetId2ChangeSetInfoMap[changeSetId].Author;
                    }

                    string[] predecessorChangesetIds;
                    // PredecessorIndices index into the report's own Changes array, not into the
                    // sorted changeSets, so they are resolved against changesReport.Changes.
                    if (change.PredecessorIndices != null)
                    {
                        predecessorChangesetIds = new string[change.PredecessorIndices.Length];
                        for (int i = 0; i < change.PredecessorIndices.Length; i++)
                        {
                            predecessorChangesetIds[i] = changesReport.Changes[change.PredecessorIndices[i]].ChangeSetId;
                        }
                    }
                    else
                    {
                        predecessorChangesetIds = null;
                    }

                    string strTime = DateLabelProvider.GetDateLabel(timestamp);
                    // Each entry gets the item's handle and the before and after states of its own
                    // change, not the aggregated ones.
                    reviewEntries.Add(new ChangeSummaryReviewEntry(changeSetId, comment,
                        strTime, ItemHandle, string.IsNullOrEmpty(Name) ? FallbackName : Name,
                        initialStateId, finalStateId, scmAuthorHandle, predecessorChangesetIds, change.MergeStates));
                }

                // reverse the list so that the latest change sets show up first
                for (int i = (reviewEntries.Count - 1); i >= 0; i--)
                {
                    m_reviewEntries.Add(reviewEntries[i]);
                }
            }
        }
        
        /// <summary>
        /// Returns the name at the final state's NameIndex, or the localized unknown literal when
        /// ChangeSummaryUtil finds no final state.
        /// </summary>
        private string GetLastName(ScmConsolidatedItemChanges changesReport, ScmConsolidatedChangeInfo[] changes)
        {
            ScmConsolidatedStateInfo currentState = null;

            currentState = ChangeSummaryUtil.GetFinalState(changesReport, changes);

            if (currentState != null)
            {
                return changesReport.Names[currentState.NameIndex];
            }

            return ChangeSummaryViewResources.Unknown_Literal;
        }

        private void SortReviewEntries(List<ChangeSummaryReviewEntry> reviewEntries)
        {
            // Sorts newest first, because the comparison puts entry2 against entry1, the reverse
            // of ascending order.
            reviewEntries.Sort(delegate(ChangeSummaryReviewEntry entry1, ChangeSummaryReviewEntry entry2)
            {
                return ParseTimeStamp(entry2.LastModifiedTimeStamp).CompareTo(
                    ParseTimeStamp(entry1.LastModifiedTimeStamp));
            });
        }

        /// <summary>
        /// Empty, null or unparseable timestamps map to the Unix epoch, so such entries sort after
        /// every real date in newest-first order. DateTime.Parse reads the text using the current
        /// culture.
        /// </summary>
        private DateTime ParseTimeStamp(string timestamp)
        {
            DateTime fallback = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            if (timestamp != null && timestamp.Length > 0)
            {
                try
                {
                    return DateTime.Parse(timestamp);
                }
                catch (FormatException)
                {
                    //do nothing, return fallback
                }
            }
            return fallback;
        }
    }
}
