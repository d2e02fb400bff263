/*
 * Draws annotation markers as coloured, clickable rectangles in a WPF canvas beside a text view,
 * and defines a width option clamped to 3..20. Draw rebuilds the canvas on each call. It finds the
 * visible line range and the pixel height of a cut-off top line, then turns the outlining
 * manager's collapsed regions into line ranges. For each marker it measures the visible part,
 * shrinking it for collapsed lines, and adds a rectangle whose Tag holds the marker. A left click
 * on a rectangle passes that marker to its CallbackHandler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.VisualStudio.Text;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;
using Microsoft.VisualStudio.Text.Outlining;
using Microsoft.VisualStudio.Utilities;

using com.ibm.team.RTC.NET.diagnostic;

#pragma warning disable 649
namespace com.ibm.team.foundation.ui.annotation.marker
{
    /// <summary>
    /// Exported through MEF so the editor knows this option; Key ties it to
    /// MarkerElement.MarkMarginWidthId, and its default is 8.0.
    /// </summary>
    [Export(typeof(EditorOptionDefinition))]
    public sealed class MarkMarginWidth : ViewOptionDefinition<double>
    {
        public override double Default
        {
            get { return 8.0; }
        }

        /// <summary>
        /// Out-of-range values are clamped instead of rejected, so the method always returns true:
        /// 25 becomes 20 and 1 becomes 3.
        /// </summary>
        public override bool IsValid(ref double proposedValue)
        {
            // restrain it to the range 3..20
            proposedValue = Math.Min(Math.Max(proposedValue, 3.0), 20.0);
            return true;
        }

        public override EditorOptionKey<double> Key
        {
            get { return MarkerElement.MarkMarginWidthId; }
        }
    }

    internal class MarkerElement : Canvas
    {
        private readonly IWpfTextView textView;
        private readonly Pen pen;
        private readonly DrawingVisual drawingVisual;
        public static readonly EditorOptionKey<double> MarkMarginWidthId = new EditorOptionKey<double>("TextMarkerClone1/MarkMarginWidth");
        private const double MarkHeight = 4.0;
        private const double MarkSpacing = 6.0;
        private const double MarkOffset = 2.0;

        private VisualCollection visualChildren;
        private DrawingContext drawingContext;
        
        public MarkerElement(IWpfTextView textView, DrawingVisual drawingVisual)
        {
            this.textView = textView;
            this.visualChildren = new VisualCollection(this);

            // Nine units wide, one more than the 8-unit rectangles drawn into it.
            this.Width = 9.0;
            
            this.pen = new Pen(new SolidColorBrush(Colors.DarkBlue), 3);
        }

        public void Dispose()
        {
            
        }
        
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
        }

        #region Private implementation for marking annotation regions
        /// <summary>
        /// The first and last snapshot line numbers of one collapsed outlining region, from the
        /// start and end points of its extent.
        /// </summary>
        class Region
        {
            internal int BeginLine { get; set; }

            internal int EndLine { get; set; }
        }

        /// <summary>
        /// Removes every existing child first, so repeated calls replace the rectangles instead of
        /// stacking them.
        /// </summary>
        public void Draw(IList<MarkerHelperObject> markerHelpers, IOutliningManager outliningManager)
        {
            ITextViewLine firstLine = textView.TextViewLines.FirstVisibleLine;
            ITextViewLine lastLine = textView.TextViewLines.LastVisibleLine;
            SnapshotPoint start = firstLine.Start;
            SnapshotPoint end = lastLine.Start;
            
            this.Children.Clear();
            double lineHeight = textView.LineHeight;

            int firstVisibleLine;
            int lastVisibleLine;
            double top;
            int partiallyVisibleTopLine;
            FindFirstAndLastLinesInVisibleArea(outliningManager, out firstVisibleLine, out lastVisibleLine, out top, out partiallyVisibleTopLine);
            // True only when the top line is cut and the first fully visible line moved past it,
            // leaving a strip of height top that belongs to the cut line.
            bool isPartiallyVisibleLine = top > 0 && partiallyVisibleTopLine < firstVisibleLine;

            SnapshotSpan visibleSpan = new SnapshotSpan(start, end);

            // The true argument asks for exposed regions only, so regions nested inside another
            // collapsed region are not returned twice.
            IEnumerable<ICollapsible> collapsibleRegions = outliningManager.GetCollapsedRegions(visibleSpan, true);
            IList<Region> regions = GetCollapsedRegionLineRange(collapsibleRegions);
            
            foreach (MarkerHelperObject markerHelper in markerHelpers)
            {
                // The minus one undoes the plus one in CoversLineNumber, so this tests BeginLine
                // <= partiallyVisibleTopLine <= EndLine. The strip is drawn at y 0 with height
                // top.
                if (isPartiallyVisibleLine && markerHelper.CoversLineNumber(partiallyVisibleTopLine - 1))
                {
                    DrawAnnotationRectangle(top, markerHelper, 0);
                }
                if (markerHelper.BeginLine <= lastVisibleLine && 
                    markerHelper.EndLine >= firstVisibleLine)
                {
                    double visibleHeight;
                    double visibleTop;
                    bool isVisible = IsAnnotationRegionVisible(regions, markerHelper.BeginLine,
                                                            markerHelper.EndLine, firstVisibleLine,
                                                            lastVisibleLine, lineHeight,
                                                            out visibleTop, out visibleHeight);
                    if (isVisible)
                    {
                        // Offsetting by top places full-line rectangles below the cut-line strip.
                        DrawAnnotationRectangle(visibleHeight,
                                                markerHelper, visibleTop + top);
                    }
                }
            }
        }

        /// <summary>
        /// The marker goes into Tag so the click handler can get it back. Note that height comes
        /// before top in the parameter list.
        /// </summary>
        private void DrawAnnotationRectangle(double height, MarkerHelperObject markerHelper, double top)
        {
            Rectangle rectangle = new Rectangle();
            rectangle.Width = 8;
            rectangle.Height = height;
            rectangle.Fill = new SolidColorBrush(markerHelper.MarkerColor);
            rectangle.ToolTip = markerHelper.Tooltip;
            rectangle.Tag = markerHelper;

            this.Children.Add(rectangle);
            SetTop(rectangle, top);
            rectangle.MouseLeftButtonDown += Marker_MouseLeftButtonDown;
        }


        private bool IsAnnotationRegionVisible(IList<Region> collapsedLineRange, int markerBeginLine, int markerEndLine, int firstVisibleLine, int lastVisibleLine, double lineHeight, out double top, out double height)
        {
            int beginLine = markerBeginLine < firstVisibleLine ? firstVisibleLine : markerBeginLine;
            int endLine = markerEndLine < lastVisibleLine ? markerEndLine : lastVisibleLine;

            if (collapsedLineRange == null || collapsedLineRange.Count == 0)
            {
                // no collapsed portions

                top = (beginLine - firstVisibleLine)*lineHeight;
                height = (endLine - beginLine)*lineHeight;
                return true;
            }

            // Lookups use the strict interior of a region, so a line equal to a region's first or
            // last line is not treated as inside it.
            Region r1 = GetRegionContainingLine(beginLine, collapsedLineRange);
            Region r2 = GetRegionContainingLine(endLine, collapsedLineRange);

            // Both ends fall inside the same collapsed region, so nothing of the marker shows and
            // the method returns false with height 0.
            if (r1 != null && r1 == r2)
            {
                // the whole annotation is in collapsed region
                top = (beginLine - firstVisibleLine)*lineHeight;
                height = 0;
                return false;
            }

            // An end that falls inside a collapsed region is moved to that region's boundary line.
            // The start moves to the region's EndLine and the end moves to its BeginLine.
            int beginUncollapsedLine = r1 != null ? r1.EndLine : beginLine;
            int endUncollapsedLine = r2 != null ? r2.BeginLine : endLine;

            // Now in the range [firstVisibleLine..topCollapsedLine....beginUnCollapsedLine ... endUncollapsedLine ...bottomCollapsedLine..lastVisibleLine]
            // we need to find the number of collapsed lines between firstVisibleLine and lastVisibleLine to get the top and height

            IList<Region> insideRange = GetRegionsInLineRange(beginUncollapsedLine, endUncollapsedLine, collapsedLineRange);
            if (insideRange == null)
            {
                top = (beginUncollapsedLine - firstVisibleLine)*lineHeight;
                height = (endUncollapsedLine - beginUncollapsedLine)*lineHeight;
                return true;
            }

            int collapsedInsideLines = 0;

            foreach (Region r in insideRange)
            {
                // A collapsed region shows as one line, so it hides EndLine - BeginLine lines. For
                // example, region 20..25 removes 5.
                collapsedInsideLines += ((r.EndLine - r.BeginLine));
            }
           
            // Collapsed regions wholly between the first visible line and the marker's start pull
            // the marker up.
            IList<Region> topRange = GetRegionsInLineRange(firstVisibleLine, beginUncollapsedLine,collapsedLineRange);
            
            int collapsedTopLines = 0;
            foreach (Region r in topRange)
            {
                collapsedTopLines += ((r.EndLine - r.BeginLine));
            }
 
            top = (beginUncollapsedLine - firstVisibleLine - collapsedTopLines)*lineHeight;
            height = (endUncollapsedLine - beginUncollapsedLine - collapsedInsideLines)*lineHeight;
            return true;
        }

        private Region GetRegionContainingLine(int lineNumber, IList<Region> regions)
        {
            foreach(Region r in regions)
            {
                if (lineNumber > r.BeginLine && lineNumber < r.EndLine)
                {
                    return r;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns only regions lying wholly inside [beginLine, endLine]. It stops at the first
        /// region that begins after endLine, which relies on the list being ordered by BeginLine.
        /// </summary>
        private IList<Region> GetRegionsInLineRange(int beginLine, int endLine, IList<Region> regions)
        {
            var result = new List<Region>(regions.Count);

            foreach (Region r in regions)
            {
                if (r.BeginLine > endLine)
                {
                    return result;
                }

                if (r.BeginLine >= beginLine && r.EndLine <= endLine)
                {
                    result.Add(r);
                }
            }

            return result;
        }

        /// <summary>
        /// Null input gives null. Each tracking span is resolved against the view's current
        /// snapshot before its ends are converted to line numbers.
        /// </summary>
        private IList<Region> GetCollapsedRegionLineRange(IEnumerable<ICollapsible> collapsed)
        {
            if (collapsed == null)
            {
                return null;
            }

            var result = new List<Region>(collapsed.Count());

            foreach(ICollapsible collapsible in collapsed)
            {
                ITrackingSpan span = collapsible.Extent;

                SnapshotPoint startPoint = span.GetStartPoint(textView.TextSnapshot);
                SnapshotPoint endPoint = span.GetEndPoint(textView.TextSnapshot);

                var region = new Region
                                 {
                                     BeginLine = startPoint.GetContainingLine().LineNumber,
                                     EndLine = endPoint.GetContainingLine().LineNumber
                                 };
                result.Add(region);
            }
            return result;
        }

        #region Text Collapsing Logic
        /// <summary>
        /// Outputs the first fully visible line, one past the last visible line, the pixel height
        /// of a cut-off top line (0 if none) and the number of that cut line.
        /// </summary>
        private void FindFirstAndLastLinesInVisibleArea(IOutliningManager outliningManager, out int firstFullyVisibleLineNumber, out int lastLineNumber, out double adjustment, out int partiallyVisibleTopLine)
        {
            IWpfTextViewLine firstLine = textView.TextViewLines.FirstVisibleLine;
            IWpfTextViewLine lastLine = textView.TextViewLines.LastVisibleLine;
            SnapshotPoint start = firstLine.Start;
            SnapshotPoint end = textView.TextViewLines.LastVisibleLine.Start;
            int numberOfVisibleLines = end.GetContainingLine().LineNumber - start.GetContainingLine().LineNumber + 1;

            int firstLineNumberVisible = start.GetContainingLine().LineNumber;
            double lineHeight = textView.LineHeight;

            firstFullyVisibleLineNumber = firstLineNumberVisible;
            partiallyVisibleTopLine = firstLineNumberVisible;
            adjustment = 0.0;

            if (firstLine.VisibilityState == VisibilityState.PartiallyVisible)
            {
                Rect visibleArea = firstLine.VisibleArea;
                double adjustableY = visibleArea.Y;

                double visibleHeight = lastLine.Bottom - adjustableY;

                // This works out visibleHeight mod lineHeight. With lineHeight 15, 10 lines and
                // visibleHeight 141: remainder (150 - 141) % 15 = 9 and adjustment (15 - 9) % 15 =
                // 6. An exact multiple gives 0.
                double remainder = (lineHeight*numberOfVisibleLines - visibleHeight)%lineHeight;

                adjustment = (lineHeight - remainder)%lineHeight;
                // Probes one unit below the cut strip to find which line sits there.
                SnapshotPoint firstLineNumberBelowVisibilityCut = textView.TextViewLines.GetTextViewLineContainingYCoordinate(adjustableY+adjustment+1).Start; //ST3619
                int firstVisibleLine = firstLineNumberBelowVisibilityCut.GetContainingLine().LineNumber;
                SnapshotSpan snapshotSpan = new SnapshotSpan(start, end);
                int topCollapsedLinesCount;
                bool isStartingOfNewRegion = IsStartingOfRegion(outliningManager, snapshotSpan, firstLineNumberVisible,
                                          out topCollapsedLinesCount);
                int nextFirstFullyVissibleLineNumber = 1+ firstLineNumberVisible + topCollapsedLinesCount;
                // If the probe lands on the cut line itself, that line counts as the first fully
                // visible one.
                firstFullyVisibleLineNumber =  (firstLineNumberVisible == firstVisibleLine) ? firstLineNumberVisible : nextFirstFullyVissibleLineNumber;
            }

            // One past the last visible line's number; Draw uses it as an inclusive upper bound.
            lastLineNumber = end.GetContainingLine().LineNumber + 1;
        }

        /// <summary>
        /// Looks only at the first collapsed region returned, and reports its hidden line count
        /// when it starts on firstVisibleLine.
        /// </summary>
        private bool IsStartingOfRegion(IOutliningManager outliningManager, SnapshotSpan snapshotSpan, int firstVisibleLine, out int collapsedLinesCount)
        { 
            collapsedLinesCount = 0;
            IEnumerable<ICollapsible> collapsed = outliningManager.GetCollapsedRegions(snapshotSpan, true);
            if (collapsed == null)
            {
                return false;
            }

            var enumerator = collapsed.GetEnumerator();
            if (enumerator.MoveNext())
            {
                ICollapsible collapsible = enumerator.Current;
                ITrackingSpan span = collapsible.Extent;
                SnapshotPoint start = span.GetStartPoint(textView.TextSnapshot);
                SnapshotPoint end = span.GetEndPoint(textView.TextSnapshot);
                int collapsibleStartLine = start.GetContainingLine().LineNumber;
                if (collapsibleStartLine != firstVisibleLine)
                {
                    return false;
                }
                int collapsibleEndLine = end.GetContainingLine().LineNumber;
                collapsedLinesCount = collapsibleEndLine - collapsibleStartLine;
                return true;
            }

            return false;

            
        }

        #endregion
        #endregion

        /// <summary>
        /// Sets Handled in every case, so the click does not reach the editor even when the source
        /// is not a marker rectangle.
        /// </summary>
        private void Marker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rectangle rectangle = e.Source as Rectangle;

            if (rectangle != null)
            {
                var markerHelper = rectangle.Tag as MarkerHelperObject;

                if (markerHelper != null)
                {
                    markerHelper.CallbackHandler.HandleCallBack(markerHelper);
                }
            }
            e.Handled = true;
        }
    }
}
