/*
 * Turns a change set history into per-row merge graph data and paints it into list view cells.
 * Initialize must run before Convert. It walks the entries in order and adapts each one through
 * HistoryMergeGraphEntry. The first MergeInfo row comes from ComputeFirstRow and each later row
 * from the previous row's ComputePredecessorRow. Each row is marked with its conflict flag and
 * stored in the inherited mergeData, keyed by entry. Initialize also records the widest count of
 * concurrent descent lines, which sizes the color box and decides whether Convert draws at all.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Media;
using com.ibm.team.scm.client;
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using com.ibm.team.scm.ui.merges;
using com.ibm.team.foundation.common.util;
using com.ibm.team.repository.client;
using com.ibm.team.scm.rich.rest;
using com.ibm.team.scm.ui.historyview.view.inputs;
using com.ibm.team.repository.common;
using com.ibm.team.repository.common.exception;
using com.ibm.team.scm;
using UUID = System.UInt32;

namespace com.ibm.team.scm.ui.historyview.merges
{
    class HistoryConverter: MergeGraphConverter
    {
        /// <summary>
        /// Returns a singleton instance of the class.
        /// </summary>
        public static HistoryConverter Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The single shared instance, also returned by ProvideValue, so markup and code that use
        /// Instance read the same mergeData from the last Initialize call.
        /// </summary>
        private static readonly HistoryConverter instance = new HistoryConverter();

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return instance;
        }

        /// <summary>
        /// Initializes the converter for use with the given changeset history.
        /// </summary>
        public void Initialize(ScmItemHistory history, Brush backgroundColor)
        {
           
            // Clearing drops the rows of any earlier history, so lookups only find entries from
            // this one.
            mergeData.Clear();
            int maxLinesOfDescent = 0;
            bool hasConflicts = false;
            // The same list is passed to every MergeInfo step and its Count is read after each
            // step, so it carries the open lines from one row to the next.
            ArrayList descentLines = new ArrayList();
            MergeInfo mergeInfo = null;

            if (history.HistoryEntries != null)
            {
                int index = 0;
                foreach (ScmHistoryEntry entry in history.HistoryEntries)
                {
                    HistoryMergeGraphEntry hMge = new HistoryMergeGraphEntry( entry  );
                   
                    // index is incremented before the call, so it is 1-based and equals Length
                    // only on the last entry; with 3 entries the last-row flag is true only for
                    // the third.
                    index++;
                    if (mergeInfo == null)
                    {
                        mergeInfo = MergeInfo.ComputeFirstRow(descentLines, hMge);                       
                    }
                    else
                    {
                       mergeInfo = mergeInfo.ComputePredecessorRow(
                            descentLines,
                            descentLines,
                            hMge,
                            index == history.HistoryEntries.Length);
                    }
                    // Only ScmHistoryEntry2 carries a ConflictPoint flag; other entries count as
                    // having no conflict.
                    bool conflictPoint = (entry is ScmHistoryEntry2) && ((ScmHistoryEntry2)entry).ConflictPoint;
                    mergeInfo.setConflictPoint(conflictPoint);
                    hasConflicts |= conflictPoint;

                    // Keep track of the maximum number of concurrent merge lines
                    if (descentLines.Count > maxLinesOfDescent)
                    {
                        maxLinesOfDescent = descentLines.Count;
                    }

                    // Record the merge info
                    mergeData[entry] = mergeInfo;
                }
            }
            // With no entries this stays 0, and Convert then returns null for every row.
            totalLinesOfDescent = maxLinesOfDescent;

            // The color box is set up for the widest row and is told whether any conflict point
            // was seen.
            InitializeColorBox(totalLinesOfDescent, hasConflicts, backgroundColor);
        }


        /// <summary>
        /// Converts the list view items to the little graphs of change set numbers.
        /// </summary>
        public override Object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Make sure that the list view items are backed by change sets
            ScmHistoryEntry hEntry = values[0] as ScmHistoryEntry;


            // Convert expects values[0] to be the row's entry, values[1] its ListViewItem and
            // values[2] the GridViewColumn; it draws nothing for any other item or target type.
            if (hEntry == null || targetType != typeof(object))
            {
                return null;
            }

            if (totalLinesOfDescent < 1)
            {
                return null;
            }

            // Look up the corresponding graph info
            MergeInfo mergeInfo = (MergeInfo)mergeData[hEntry];

            // The row and column are passed to PaintCanvas, which receives the cell size together
            // with the row's MergeInfo.
            ListViewItem listViewItem = values[1] as ListViewItem;
            
            GridViewColumn viewColumn = values[2] as GridViewColumn;
            return PaintCanvas(mergeInfo, listViewItem, viewColumn);
        }
    }

    /// <summary>
    /// Adapts a changeset item as a merge input.
    /// </summary>
    class HistoryMergeGraphEntry : IMergeStates
    {
        public HistoryMergeGraphEntry(ScmHistoryEntry historyEntry)
        {
            this.historyEntry = historyEntry;
        }
        /// <summary>
        /// Fixed id used wherever a state is missing, so missing states share one graph node.
        /// </summary>
        public String NullId
        {
            get { return "_IxCr0ISKEdubTOb61gISMg";  }
        }
        /// <summary>
        /// For ScmHistoryEntry2 the after state is AfterStateId, or NullId when that is null; for
        /// other entries it is the change set item id, and a null entry also gives NullId.
        /// </summary>
        public string GetAfterState()
        {
            if (historyEntry is ScmHistoryEntry2)
            {
                ScmHistoryEntry2 hEntry2 = ((ScmHistoryEntry2)historyEntry);
                if (hEntry2.AfterStateId != null)                   
                {
                    return hEntry2.AfterStateId;
                }
                return NullId;
            }
            else
            {
                if (historyEntry == null)
                {
                    return NullId;
                }
                return this.historyEntry.ChangeSetItemId;
            }
        }

        /// <summary>
        /// Merge predecessors come first and the before state is always appended last. An empty
        /// merge id becomes NullId only when BeforeStateId is set; otherwise it is dropped. For
        /// example, MergeStateIds {"a", ""} with BeforeStateId "b" gives {"a", NullId, "b"}, and
        /// with a null BeforeStateId it gives {"a", NullId}.
        /// </summary>
        public string[] GetBeforeStates()
        {

            if (historyEntry is ScmHistoryEntry2)
            {
                ScmHistoryEntry2 hEntry2 = ((ScmHistoryEntry2)historyEntry);    
                List<string> predecessors = new List<string >();
                bool nonNullBeforeStatePresent = hEntry2.BeforeStateId != null;
                if (hEntry2.MergeStateIds != null)
                {
                    foreach (string predecessorStateId in hEntry2.MergeStateIds)
                    {
                        if (string.IsNullOrEmpty(predecessorStateId))
                        {
                            if (nonNullBeforeStatePresent)
                            {
                                predecessors.Add(NullId);
                            }
                        }
                        else
                        {
                            predecessors.Add(predecessorStateId);
                        }
                    }
                }
                if (hEntry2.BeforeStateId == null)
                {
                    predecessors.Add(NullId);
                }
                else
                {
                    predecessors.Add(hEntry2.BeforeStateId);
                }
                return predecessors.ToArray();
            }
            else
            {
                // Unlike GetAfterState, a null plain entry yields a null array rather than NullId.
                if (historyEntry == null)
                {
                    return null;
                }
                return this.historyEntry.PredecessorChangeSetIds;
            }
        }

        private readonly ScmHistoryEntry historyEntry;
    }
}
