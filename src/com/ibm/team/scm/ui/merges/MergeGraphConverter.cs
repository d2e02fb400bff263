/*
 * Serves as the base for WPF multi-value converters that draw one row of a merge history graph
 * onto a Canvas sized to a list view cell. InitializeColorBox must run before painting to fill
 * allocatedColors; until it does, getColorFor falls back to the item's foreground brush.
 * PaintCanvas draws the connecting lines of the row returned by getNextInHistory, shifted up by
 * one row height plus the item spacing from CalculateGap, and then draws the current row's node.
 * Subclasses implement Convert, are expected to set totalLinesOfDescent, which sets the column
 * spacing, and can call InitializeColorBox with a conflict flag.
 */
using com.ibm.team.scm.common;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Globalization;
using System.Windows.Controls;
using System.Collections;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Shapes;

namespace com.ibm.team.scm.ui.merges
{
    public abstract class MergeGraphConverter : MarkupExtension, IMultiValueConverter
    {
        /// <summary>
        /// Holds one brush per graph column, indexed by column number, ordered so that neighboring
        /// indices contrast strongly.
        /// </summary>
        protected Brush[] allocatedColors;
        /// <summary>
        /// Holds the unordered palette from the last regeneration; only its length is read, to
        /// detect a change in column count. It starts empty, so the first call with a nonzero count
        /// always builds a palette.
        /// </summary>
        private Brush[] currentColors = new Brush[0];
        protected Brush conflictColor;
        /// <summary>
        /// This is the column count that divides the cell width into equal column slots.
        /// </summary>
        protected int totalLinesOfDescent = 0;
        protected bool hasConflict = false;

        public abstract object Convert(object[] values, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Conversion runs one way only; the graph cannot be turned back into source values.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public void InitializeColorBox(int numberOfDistinctColors, Brush backgroundColor)
        {
            InitializeColorBox(numberOfDistinctColors, false, backgroundColor);
        }

        public void InitializeColorBox(int numberOfDistinctColors, bool hasConflict, Brush backgroundColor)
        {
            // the conflict color should remain the same ALWAYS
            if (conflictColor == null)
            {
                conflictColor = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
            }

            // When the count is unchanged and the conflict flag is unchanged, the existing
            // allocation is kept. For example, a first call with 0 columns and no conflict leaves
            // allocatedColors null.
            bool changed = currentColors.Length != numberOfDistinctColors;

            // if the conflict state has changed, treat it as if it changed
            if (this.hasConflict != hasConflict)
            {
                this.hasConflict = hasConflict;
                changed = true;
            }
            if (changed)
            {
                // hasConflict is passed as lightenUp, so a row set with a conflict gets partly
                // transparent column colors, while the conflict brush itself stays opaque red.
                Brush[] contCols = ColorUtil.chooseContrastingColors(backgroundColor, numberOfDistinctColors, hasConflict);
                HashSet<Brush> contrastingColors = new HashSet<Brush>();

                for (int i = 0; i < contCols.Length; i++)
                {
                    contrastingColors.Add(contCols[i]);
                }

                // The greedy ordering starts from the background. Each step picks the remaining
                // brush farthest from the previous pick and removes it, so the n picks use up all
                // n generated brushes exactly once.
                Brush currentColor = backgroundColor;
                Brush[] chosenColors = new Brush[numberOfDistinctColors];
                for (int i = 0; i < numberOfDistinctColors; i++)
                {
                    Brush color = ColorUtil.pickFarthestColor(contrastingColors, currentColor);
                    contrastingColors.Remove(color);
                    currentColor = color;
                    chosenColors[i] = color;
                }
                allocatedColors = chosenColors;
                currentColors = contCols;
            }
        }

        /// <summary>
        /// paint a rectangle that renders the RC Graph
        /// </summary>
        /// <param name="mergeInfo"></param>
        /// <param name="item"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        protected Canvas PaintCanvas(MergeInfo mergeInfo, ListViewItem item, GridViewColumn column)
        {
            // A missing argument gives null instead of a Canvas.
            if (mergeInfo == null || item == null || column == null)
                return null;
            bool forwards = true;

            // The canvas is one cell, as tall as the list item and as wide as the column.
            double leadingMargin = item.ActualHeight;
            double width = column.ActualWidth;

            Canvas canvas = new Canvas();
            canvas.Width = width;
            canvas.Height = leadingMargin;

            double gap = CalculateGap(item);

            MergeInfo previousLine = mergeInfo.getNextInHistory();

            // ensure that we draw lines from earlier in history down to where we are
            if (previousLine != null)
            {
                // The neighboring row's lines are drawn at y = -(height + gap), so they end inside
                // this cell. For example, with height 20 and gap 4: y = -24, centreLine = -14,
                // bottom = -14 + 20 + 4 + 1 = 11, just past this cell's centre at 10.
                DrawLowerLines (previousLine, canvas, 0, 0 - (canvas.Height + gap), gap, forwards, item.Foreground, true);
            }

            // Here drawLowerHalf is false, so this call adds only the current row's node; its
            // connecting lines are drawn by the next cell's shifted call.
            DrawLowerLines(mergeInfo, canvas, 0, 0, gap, forwards, item.Foreground, false);

            return canvas;
        }

        protected Hashtable mergeData = new Hashtable();

        private void DrawLowerLines(MergeInfo mergeInfo, Canvas rect, double x, double y, double gap, bool forwards, Brush defaultColour, bool drawLowerHalf)
        {
            int startRegion = 0;

            double rightMargin = rect.Width - startRegion;
            // Each column slot is the width divided by totalLinesOfDescent, but never taller than
            // the row. For example, width 60, 4 lines and height 20 give min(15, 20) = 15, so
            // column c is centred at 7.5 + 15c. With 0 lines the division yields infinity, and the
            // slot becomes the row height.
            double length = Math.Min(rightMargin / totalLinesOfDescent, rect.Height);

            double centreLine = y + rect.Height / 2;
            double top = y;
            // bottom extends past the cell by the item spacing plus one pixel, so lines from
            // consecutive cells meet without a gap.
            double bottom = centreLine + rect.Height + gap + 1;

            if (!forwards)
            {
                double temp = top;
                top = bottom; 
                bottom = temp;

                centreLine = y + rect.Height - (centreLine - y);
            }

            Brush line = defaultColour;

            double centreColumn = x + startRegion + length / 2;

            int currentBranch = mergeInfo.getCurrentBranch();
            double pre = centreColumn + length * currentBranch;
            double post = centreColumn + length * currentBranch;

            int unchangedMerge = mergeInfo.getUnchangedMerge();

            int[] merges = mergeInfo.getMerges();
            int[] branches = mergeInfo.getBranches();

            // this condition prevents the line from being drawn when the branch is not present
            if (drawLowerHalf)
            {
                // Merge lines run from each merged column at bottom to the current branch at
                // centreLine. They are drawn only when the row has a current branch (not -1).
                if (currentBranch != -1)
                {
                    for (int i = 0; i < merges.Length; i++)
                    {
                        int branch = merges[i];
                        double start = centreColumn + length * branch;

                        Line childLine = new Line();

                        // When an unchanged merge column is set, every other merge line is drawn
                        // dashed, leaving only the straight progression solid; with -1 all lines
                        // stay solid.
                        if (unchangedMerge != -1)
                        {
                            if (branch != unchangedMerge)
                            {
                                DoubleCollection dashArray = new DoubleCollection();
                                dashArray.Add(1);

                                childLine.StrokeDashArray = dashArray;
                            }
                        }

                        // if there is only a single merge
                        if (merges.Length == 1)
                        {
                            // use the branch where we ARE currently located to paint this line
                            childLine.Stroke = getColorFor(line, currentBranch);
                        }
                        else
                        {
                            // otherwise we are left paining this line in the color of the branches it connects
                            childLine.Stroke = getColorFor(line, branch);
                        }

                        // Merge lines and branch lines use the same 1.5 thickness.
                        childLine.StrokeThickness = 1.5;

                        childLine.X1 = start;
                        childLine.Y1 = bottom;
                        childLine.X2 = pre;
                        childLine.Y2 = centreLine;

                        rect.Children.Add(childLine);
                    }
                }


                // branches is indexed by column. Each entry that is not -1 draws a line from that
                // column at centreLine down to the column it names at bottom.
                for (int branch = 0; branch < branches.Length; branch++)
                {
                    int merge = branches[branch];
                    if (merge != -1)
                    {
                        double mergePos = centreColumn + length * merge;
                        double branchPre = centreColumn + length * branch;

                        Line branchLine = new Line();
                        branchLine.Stroke = getColorFor(line, branch);
                        branchLine.StrokeThickness = 1.5;

                        branchLine.X1 = branchPre;
                        branchLine.Y1 = centreLine;
                        branchLine.X2 = mergePos;
                        branchLine.Y2 = bottom;

                        rect.Children.Add(branchLine);
                    }
                }
            }

            // A row with currentBranch -1 draws no node.
            if (currentBranch != -1)
            {
                // draw a nice bumpy node!
                int circleSize = 3;

                Rectangle node = new Rectangle();
                node.Fill = mergeInfo.isConflictPoint() ? conflictColor : getColorFor(line, currentBranch);
                // The node is a 7×7 square, since circleSize is 3 and the side is 2 × 3 + 1,
                // centred on the branch column at the row's centre line.
                node.Width = (circleSize * 2) + 1;
                node.Height = (circleSize * 2) + 1;

                Canvas.SetLeft(node, post - circleSize);
                Canvas.SetTop(node, centreLine - circleSize);

                rect.Children.Add(node);
                // A conflict node is drawn as three stacked squares in order: a red 7×7 node, a
                // red 7×7 square offset two pixels up and left, and a 5×5 square in the branch
                // color on top at the node's corner. Later children render above earlier ones.
                if (mergeInfo.isConflictPoint())
                {
                    Rectangle outerSquare = new Rectangle();
                    outerSquare.Fill = conflictColor;
                    outerSquare.Width = (circleSize * 2) + 1;
                    outerSquare.Height = (circleSize * 2) + 1;

                    Canvas.SetLeft(outerSquare, post - circleSize - 2);
                    Canvas.SetTop(outerSquare, centreLine - circleSize - 2);

                    rect.Children.Add(outerSquare);

                    Rectangle innerSquare = new Rectangle();
                    innerSquare.Fill = getColorFor(line, currentBranch);
                    innerSquare.Width = (circleSize * 2) - 1;
                    innerSquare.Height = (circleSize * 2) - 1;

                    Canvas.SetLeft(innerSquare, post - circleSize);
                    Canvas.SetTop(innerSquare, centreLine - circleSize);

                    rect.Children.Add(innerSquare);
                }
            }
        }

        protected Brush getColorFor(Brush defaultColour, int column)
        {
            // A column beyond the allocated palette, or a palette not yet built, falls back to the
            // supplied default brush.
            if (allocatedColors != null && allocatedColors.Length > column)
            {
                return allocatedColors[column];
            }
            return defaultColour;
        }

        /// <summary>
        /// Returns the vertical space between rows: the top and bottom padding plus the top and
        /// bottom margin. For an item that overrides its default style, it reads these values from
        /// its first visual child when that child is a Border.
        /// </summary>
        protected double CalculateGap(ListViewItem item)
        {
            Thickness padding = item.Padding;
            Thickness margin = item.Margin;

            if (item.OverridesDefaultStyle)
            {
                if (VisualTreeHelper.GetChildrenCount(item) > 0)
                {
                    Border border = VisualTreeHelper.GetChild(item, 0) as Border;
                    if (border != null)
                    {
                        padding = border.Padding;
                        margin = border.Margin;
                    }
                }
            }

            return padding.Top + padding.Bottom + margin.Top + margin.Bottom;
        }
    }
}
