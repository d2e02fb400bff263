/*
 * Draws a small glyph per row for an intermediate state history. Initialize wraps each
 * ScmIntermediateChangeNode in a ChangeNode, turns its Predecessors indices into node objects from
 * the same History array, and stores the result in mergeData, keyed by the original node. Convert
 * looks up that ChangeNode for each list view row and builds a Canvas sized to the cell. It then
 * uses GC to add shapes: a line down when there are predecessors, a line up when there are
 * successors, shifted lines in a second color for type 2, a short dash for type 4 and a square
 * otherwise. The two colors are chosen once and then reused.
 */
using System;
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
    public class IntermediateStateHistoryConverter : MergeGraphConverter
    {

        /// <summary>
        /// Side of the node square in pixels; NODE_SIZE / 2 is integer division, giving 3, so the
        /// 7-pixel square starts 3 pixels left of and above the center.
        /// </summary>
        private const int NODE_SIZE = 7;

        /// <summary>
        /// Returns a singleton instance of the class.
        /// </summary>
        public static IntermediateStateHistoryConverter Instance
        {
            get { return instance; }
        }
        private static readonly IntermediateStateHistoryConverter instance = new IntermediateStateHistoryConverter();

        /// <summary>
        /// Returns the shared instance, so markup uses the same mergeData that Initialize filled.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return instance;
        }

        public IntermediateStateHistoryConverter()
        {

        }
        public override Object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0] is the row's node, values[1] its ListViewItem and values[2] the
            // GridViewColumn; any other item or target type draws nothing.
            ScmIntermediateChangeNode iNode = values[0] as ScmIntermediateChangeNode;

            if (iNode == null || targetType != typeof(object))
            {
                return null;
            }

            // Look up the corresponding graph info
            ChangeNode node = (ChangeNode)mergeData[iNode];

            double rowHeight = 0;

            ListViewItem listViewItem = values[1] as ListViewItem;
            // The canvas takes the row height and column width, so the glyph fills exactly one
            // cell.
            rowHeight = listViewItem.ActualHeight;

            GridViewColumn viewColumn = values[2] as GridViewColumn;
            double columnWidth = viewColumn.ActualWidth;


            Canvas finalCanvas = new Canvas();
            finalCanvas.Width = columnWidth;
            finalCanvas.Height = rowHeight;

            // Draw lines in it

            GC drawingContext = new GC(finalCanvas);


			double lastCoordinateX =0, lastCoordinateY  = 0.0;
            // The X center also uses half the row height, so the glyph sits that far from the left
            // edge; a 20-pixel row puts the center at (10, 10).
            double drawingCenterX = lastCoordinateX + (finalCanvas.Height / 2);
            double drawingCenterY = lastCoordinateY + (finalCanvas.Height / 2);
            double drawingEndY = lastCoordinateY + finalCanvas.Height;

            Brush currentColor;
            // Colors are picked only on the first call, from that row's background, and are kept
            // for every later row and history.
            if (allocatedColors == null)
            {
                Brush[] possibleColors = ColorUtil.chooseContrastingColors(listViewItem.Background, 2);
                allocatedColors = new Brush[2];

                for (int x = 0; x < possibleColors.Length; x++)
                {
                    allocatedColors[x] = possibleColors[x];
                }
            }
            currentColor = allocatedColors[0];
            drawingContext.Color = currentColor;

            // The top end of upward lines is moved up by CalculateGap's result, so those lines run
            // past the canvas top toward the row above.
            lastCoordinateY -= CalculateGap(listViewItem);

            if (node.Type == 2)
            {
               


                int nodeShift = 8;
                drawingContext.Color = allocatedColors[1];
                drawingContext.drawLine(drawingCenterX + nodeShift, drawingCenterY, drawingCenterX + nodeShift, lastCoordinateY );

                drawingContext.Color = currentColor;
                drawingContext.drawLine(drawingCenterX, drawingEndY, drawingCenterX, lastCoordinateY );
            }

            if (node.PredecessorNodes != null && node.PredecessorNodes.Length > 0)
            {
                foreach (ScmIntermediateChangeNode pred in node.PredecessorNodes)
                {
                    // For each type 2 predecessor, a second-color diagonal runs from the center
                    // down to 8 pixels right at the bottom, toward the shifted line that such a
                    // row draws upward.
                    if (pred.Type == 2)
                    {

                        int nodeShift = 8;
                                                
                        drawingContext.Color = allocatedColors[1];
                        drawingContext.drawLine(drawingCenterX , drawingCenterY, drawingCenterX + nodeShift, drawingEndY);

                        // The color is reset so the following lines use the first color.
                        drawingContext.Color = currentColor;                        
                    }
                }
                drawingContext.drawLine(drawingCenterX, drawingCenterY, drawingCenterX, drawingEndY);
            }

            if (node.Successors != null && node.Successors.Length > 0)
            {
                drawingContext.drawLine(drawingCenterX, drawingCenterY, drawingCenterX, lastCoordinateY);
            }


            // Type 4 is drawn as an 8-pixel horizontal dash instead of a square.
            if (node.Type == 4)
            {
                drawingContext.drawLine(drawingCenterX - 4, drawingCenterY, drawingCenterX + 4, drawingCenterY);

                
            }
            if (node.Type != 4)
            {
                int offsetForNode = 0;
                // A type 2 square is shifted 8 pixels right and uses the second color, so it sits
                // on its shifted line.
                if (node.Type == 2)
                {
                    offsetForNode = 8;
                    drawingContext.Color = allocatedColors[1];
                }
                drawingContext.fillRectangle(drawingCenterX - (NODE_SIZE / 2) + offsetForNode , drawingCenterY - (NODE_SIZE / 2), NODE_SIZE, NODE_SIZE);
                
            }

            return finalCanvas;
        }


        public void Initialize(ScmIntermediateHistory history)
        {
            // Clearing drops the nodes of any earlier history before the new ones are keyed.
            mergeData.Clear();

            if (history.History != null)
            {
                for(int i =0; i < history.History.Length; i++ ) 
                {
                    ScmIntermediateChangeNode node = history.History[i];
                    ChangeNode cNode = new ChangeNode(node);

                    if (node.Predecessors != null)
                    {

                        ScmIntermediateChangeNode[] preds = new ScmIntermediateChangeNode[node.Predecessors.Length];

                        for (int m = 0; m < node.Predecessors.Length; m++)
                        {
                            int predecessorIndex = node.Predecessors[m];


                            // Predecessor values are indices into this same History array; an
                            // index outside it throws.
                            preds[m] = history.History[predecessorIndex];
                        }
                        cNode.PredecessorNodes = preds;
                    }
                    // Keyed by the original node, which is the object Convert later receives as
                    // the row item.
                    mergeData[node] = cNode;
                }               
            }

        }
    }
    /// <summary>
    /// Copies the fields of a server node and adds the resolved predecessor objects that Convert
    /// needs.
    /// </summary>
    public class ChangeNode : ScmIntermediateChangeNode
    {
        public ChangeNode(ScmIntermediateChangeNode next)
        {
            this.ChangeSetId = next.ChangeSetId ;
            this.Date = next.Date;
            this.Predecessors = next.Predecessors;
            this.StateId = next.StateId;
            this.Successors = next.Successors;
            this.Type = next.Type;

        }


        /// <summary>
        /// Stays null when the node has no Predecessors; Convert checks for that before iterating.
        /// </summary>
        public ScmIntermediateChangeNode[] PredecessorNodes { get; set; }
    }

    /// <summary>
    /// Minimal drawing wrapper over a Canvas. Each call appends a new shape using Color as it is at
    /// that moment, so changing Color affects only later shapes.
    /// </summary>
    public class GC
    {
        private Canvas canvas;
        public Brush Color { get; set; }

        public GC(Canvas canvas)
        {
            this.canvas = canvas;
        }

        public void drawLine(double x1, double y1, double x2, double y2)
        {
            System.Windows.Shapes.Line line = new System.Windows.Shapes.Line();
            line.Stroke = this.Color;
            // Every line is 2 pixels wide.
            line.StrokeThickness = 2;
            line.X1 = x1;
            line.Y1 = y1;
            line.X2 = x2;
            line.Y2 = y2;
            canvas.Children.Add(line);
        }

        public void fillRectangle(double x, double y, double width, double height)
        {
            System.Windows.Shapes.Rectangle sRect = new System.Windows.Shapes.Rectangle();
            sRect.Fill = this.Color;
            // The rectangle is placed by its top-left corner in canvas coordinates.
            Canvas.SetLeft(sRect, x);
            Canvas.SetTop(sRect, y);
            sRect.Width = width;
            sRect.Height = height;
            canvas.Children.Add(sRect);
        }
    }

}
