using System;
using System.Collections;
using System.Globalization;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using com.ibm.team.filesystem.changesummary.data;
using com.ibm.team.filesystem.ui;
using com.ibm.team.repository.common;
using com.ibm.team.scm.common;
using com.ibm.team.scm.ui.merges;
using com.ibm.team.RTC.NET.diagnostic;


namespace com.ibm.team.filesystem.changesummary.merges
{
    /// <summary>
    /// Draws the change dependency graph cell for each review entry, using merge rows computed once
    /// by Initialize and looked up per entry during binding.
    /// </summary>
    public class DependencyGraphConverter : MergeGraphConverter
    {
        private static readonly DependencyGraphConverter instance = new DependencyGraphConverter();
        public static DependencyGraphConverter Instance
        {
            get
            {
                return instance;
            }
        }

        public DependencyGraphConverter() : base()
        {}

        /// <summary>
        /// Used as a XAML markup extension, it always hands back the shared singleton, so every
        /// binding reads the same merge data that Initialize filled.
        /// </summary>
        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return instance;
        }
  
        /// <summary>
        /// Initializes the merge data for the given review entries
        /// </summary>
        /// <param name="changeSummaryReviewEntries">The array of ChangeSummaryReview entries</param>
        /// <param name="backgroundColor">Background color of the graph in details pane</param>
        public void Initialize(ChangeSummaryReviewEntry[] changeSummaryReviewEntries, Brush backgroundColor)
        {
            // Clearing first keeps rows from an earlier set of entries from lingering in the
            // lookup.
            mergeData.Clear();

            int totalLinesOfDescent = 0;

            // keep track of where the last set of descent lines goes

            ArrayList descents = new ArrayList(); // of integer
            // Each row is computed from the row before it, so the entries must arrive in display
            // order from top to bottom.
            MergeInfo first = null; // the top row of the current block
            int entryCtr = 0;
            foreach (ChangeSummaryReviewEntry reviewEntry in changeSummaryReviewEntries)
            {
                entryCtr++;
                if (first == null)
                {
                    first = MergeInfo.ComputeFirstRow(descents, reviewEntry);
                }
                else
                {
                    // The same descents list is passed as both arguments, so the row is computed
                    // from, and updates, the shared descent-line state in place; the last flag is
                    // true only for the final entry.
                    first = first.ComputePredecessorRow(descents, descents,
                                                        reviewEntry, entryCtr == changeSummaryReviewEntries.Length);
                }
                // Keeps the widest number of descent lines seen across all rows, for example 3 if
                // the rows had 1, 3 and 2.
                if (descents.Count > totalLinesOfDescent)
                {
                    totalLinesOfDescent = descents.Count;
                }

                mergeData[reviewEntry] = first;
            }

            this.totalLinesOfDescent = totalLinesOfDescent;
           
            // Initialize the speical color box needed for the Diamond Box in overall graph for a range with merge from
            InitializeColorBox(totalLinesOfDescent, backgroundColor);

        }
        
        ///  <summary>
        /// Multivalue converter implementation
        /// 
        /// the first value is the ChangeSummaryReviewEntry.
        /// the second value is the ListViewItem containing the entry, in which we draw the node.
        /// The third value is the GridViewColumn in which we draw.
        /// The target type is Object
        ///
        /// </summary>
        /// <param name="values">ChangeSummaryReviewEntry, ListViewItem and GridViewColumn</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>Canvas</returns>
        public override Object Convert(Object[] values, Type targetType,
                                       Object parameter, CultureInfo culture)
        {
            ChangeSummaryReviewEntry reviewEntry = values[0] as ChangeSummaryReviewEntry;
            // Only an Object target is supported; any other target type, or a first value that is
            // not a review entry, yields null.
            if (reviewEntry == null || targetType != typeof(Object))
            {
                return null;
            }

            // The entry must have been passed to Initialize; a missing key gives null from the
            // Hashtable-style lookup, which is then passed to PaintCanvas.
            MergeInfo mergeData = (MergeInfo)(
                                this.mergeData[reviewEntry]
                        );

            ListViewItem container = values[1] as ListViewItem;
            GridViewColumn column = values[2] as GridViewColumn;

            return PaintCanvas(mergeData, container, column);
        }
    }
}
