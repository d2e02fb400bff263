/*
 * Draws blame annotations for an editor file as colored markers in a custom text view margin, and
 * keeps them aligned as the buffer is edited. Each call creates an AnnotationHelper, which finds
 * the WPF host and the margin of the view, groups the flat blame list into runs of lines per
 * change set, colors each change set by the age of its change and draws the markers. A
 * TextChangeListener attached to the buffer turns line edits into added and removed line numbers.
 * AnnotationHelper applies these to the same blame list in place, rebuilds the markers with the
 * colors it already chose, and redraws. LayoutChanged events also trigger a redraw of the last
 * built markers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using com.ibm.team.RTC.NET.diagnostic;
using com.ibm.team.foundation.ui.annotation.marker;
using com.ibm.team.foundation.ui.util;
using com.ibm.team.foundation.core.utils;
using com.ibm.team.scm.common;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Editor;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Outlining;
using Microsoft.VisualStudio.TextManager.Interop;


namespace com.ibm.team.foundation.ui.annotation.handler
{
    /// <summary>
    /// Entry point for annotation, and each call works on a new AnnotationHelper.
    /// </summary>
    public class FileAnnotator : IAnnotationServiceProvider
    {
        public FileAnnotator()
        { }

        /// <summary>
        /// Annotates the active text view, with the focus flag set and no buffer filter, passing no
        /// blames, so the margin is drawn with an empty marker list.
        /// </summary>
        public int AnnotateFile()
        {
            IVsTextView textView;

            ((IVsTextManager)Package.GetGlobalService(typeof(SVsTextManager))).GetActiveView(1, null, out textView);

            return AnnotateFile(textView, null, null, null);
        }

        /// <summary>
        /// Returns the HRESULT from Annotate, which is E_FAIL when the view has no IVsUserData and
        /// S_OK otherwise.
        /// </summary>
        public int AnnotateFile(IVsTextView textView, IVsWindowFrame windowFrame, IList<string> blames, IMarkerClickCallbackHandler callbackHandler)
        {
            return new AnnotationHelper(textView, windowFrame, blames, callbackHandler).Annotate();
        }

        /// <summary>
        /// Holds the state for one annotated view, and the event handlers it registers keep it
        /// alive to redraw after layout changes and edits.
        /// </summary>
        private class AnnotationHelper
        {
            #region State Variables

            /// <summary>
            /// Maps each change set id to its marker color, and the map is built once by Annotate
            /// and reused when edits rebuild the markers.
            /// </summary>
            public Dictionary<string, Color> PreComputedColors { get; private set; }
            private readonly TextMarkerPackage package;

            private MarkerElement markerElement;
            /// <summary>
            /// The most recently built markers, and Draw redraws exactly this list.
            /// </summary>
            private IList<MarkerHelperObject> input;
            private readonly IVsTextView textView;
            private readonly IVsWindowFrame windowFrame;
            /// <summary>
            /// Flat list with NUMBER_OF_PRINT_COLUMNS entries per line, and UpdateInput edits the
            /// caller's list in place.
            /// </summary>
            private readonly IList<string> blames;
            private readonly IMarkerClickCallbackHandler callbackHandler;
            private IOutliningManager outliningManager;
            /// <summary>
            /// Column layout per line: 0 line number, 1 author, 2 change set id, 3 date, 4 reason,
            /// 5 comment, 6 timestamp ticks.
            /// </summary>
            private const int NUMBER_OF_PRINT_COLUMNS = 8;
            #endregion

            #region Constructor

            public AnnotationHelper(IVsTextView textView, IVsWindowFrame windowFrame, IList<string> blames, IMarkerClickCallbackHandler callbackHandler)
            {
                this.textView = textView;
                this.windowFrame = windowFrame;
                this.blames = blames;
                this.callbackHandler = callbackHandler;
                package = TextMarkerPackage.Instance;
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// Must run before any redraw or edit handling does anything, because it sets
            /// markerElement and input, which Draw checks for null.
            /// </summary>
            public int Annotate()
            {
                RTCTrace.Msg(TraceLevel.Info, "***** Invoked Annotate file method in VS2010");

                IVsUserData userData = textView as IVsUserData;
                if(userData == null)
                {
                    RTCTrace.Msg(TraceLevel.Info, "***** VS2010: Instance of IVsUserData received as null");
                    return VSConstants.E_FAIL;
                }

                IWpfTextViewHost host = null;
                object userDataValue;
                Guid guidIWpfTextViewHost = DefGuidList.guidIWpfTextViewHost;

                RTCTrace.Msg(TraceLevel.Info, "***** VS2010: Going to retrieve IWpfTextViewHost instance");
                // The WPF host is fetched by its GUID from the view's user data, and the host
                // gives access to the margin and the WPF text view.
                userData.GetData(ref guidIWpfTextViewHost, out userDataValue);
                host = (IWpfTextViewHost)userDataValue;
                RTCTrace.Msg(TraceLevel.Info, "***** VS2010: IWpfTextViewHost == null: " + (host == null));

                host.HostControl.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler(HostControl_MouseLeftButtonUp);

                // The margin is looked up by name, and when it is absent nothing is drawn and no
                // edit listener is registered, yet S_OK is still returned.
                IWpfTextViewMargin margin = host.GetTextViewMargin("IBM_RTC_AnnotationMargin");

                // LayoutChanged is subscribed before input exists, which is harmless because Draw
                // does nothing until input is set.
                host.TextView.LayoutChanged += new EventHandler<TextViewLayoutChangedEventArgs>(TextView_LayoutChanged);
                ///Act upon margin and only if it loaded or IBMwas added specifically
                if (margin != null)
                {
                    RTCTrace.Msg(TraceLevel.Info, "***** VS2010: Custom margin not null");
                    TextMarker txtMarker = margin as TextMarker;

                    if (txtMarker != null)
                    {
                        RTCTrace.Msg(TraceLevel.Info, "***** VS2010: Obtained instance of text marker");

                        markerElement = txtMarker.GetMarginFrameworkElement() as MarkerElement;
                        RTCTrace.Msg(TraceLevel.Info, "***** VS2010: MarkerElement not null, going to draw rectangles");

                        Microsoft.VisualStudio.Text.Outlining.IOutliningManagerService outliningManagerService = txtMarker.MarginProvider.OutliningManagerService;
                        if (null != outliningManagerService)
                        {
                            // The outlining manager lets markerElement.Draw account for collapsed
                            // regions, and it stays null when the provider has no service.
                            this.outliningManager = outliningManagerService.GetOutliningManager(host.TextView);
                        }



                        if (markerElement != null)
                        {
                            // Passing true always builds a fresh color map for this annotation.
                            input = PrepareMarkerInput(blames, callbackHandler, true);
                            markerElement.Draw(input, outliningManager);
                        }
                    }


                    // Edits are tracked whenever the margin exists, even if it is not a
                    // TextMarker.
                    RegisterTextChangeListener(this.textView);

                }



                return VSConstants.S_OK;
            }
            #endregion

            #region Private methods

            private bool IsRegionCollapsed(ICollapsed region)
            {
                if (region.IsCollapsed)
                    return true;
                return false;
            }

            /// <summary>
            /// Redraws the current markers, and skips the redraw while Annotate has not yet found
            /// the marker element or built the input.
            /// </summary>
            private void Draw()
            {
                if (null != markerElement)
                {
                    if (null != input)
                    {
                        ///Some how marker element was not getting rendered in certain flows such as 
                        ///1) Open IBM RTC trace
                        ///2) Right click on the IBM RTC trace margin present in RTC Trace 
                        ///3) Select Show IBM RTC tracing margin"
                        
                        ///Instead of updating margin when margin is rendered, update margin
                        ///when layout of the TextView changes
                        markerElement.Draw(input, outliningManager);
                    }
                }
            }

            #region eventhandlers

            void TextView_LayoutChanged(object sender, TextViewLayoutChangedEventArgs e)
            {
                Draw();
            }


            void HostControl_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
            {
            }

            #endregion

            /// <summary>
            /// Subscribes to the buffer's IVsTextLinesEvents connection point, so each line edit
            /// calls TextChangeListener.OnChangeLineText and then UpdateInput.
            /// </summary>
            private void RegisterTextChangeListener(IVsTextView textView)
            {
                IVsTextLines buffer;
                if (VSConstants.S_OK == textView.GetBuffer(out buffer) && buffer != null)
                {
                    IConnectionPointContainer container = (IConnectionPointContainer)buffer;
                    uint cookie = 0;
                    IConnectionPoint pointer;
                    Guid eventsGuid = typeof(IVsTextLinesEvents).GUID;
                    container.FindConnectionPoint(ref eventsGuid, out pointer);
                    pointer.Advise(new TextChangeListener(this), out cookie);
                }
            }


            private IList<MarkerHelperObject> PrepareMarkerInput(IList<String> blames, IMarkerClickCallbackHandler annotationClickCallbackHandler, bool preComputeColors)
            {

                // With false the existing color map is kept, so markers keep their colors after
                // edits.
                if (preComputeColors || PreComputedColors == null)
                {
                    PreComputedColors = PreComputeColors(blames);
                }

                IList<MarkerHelperObject> input = new List<MarkerHelperObject>();
                if (blames == null)
                    return input;
                // A trailing partial row is ignored by the integer division, for example 20
                // entries give 2 rows.
                int length = blames.Count / NUMBER_OF_PRINT_COLUMNS;

                int beginLine = 0;
                int endLine = 0;
                int markerIndex = 1;

                string prevChangeSet = null;

                for (int i = 0; i < length; i++)
                {

                    endLine = i;
                    // Column 2 is the change set id, and it decides where runs begin and end.
                    string currentChangeSet = blames[NUMBER_OF_PRINT_COLUMNS * i + 2];

                    // Rows where both the current and previous change set are null fall between
                    // runs and are skipped.
                    if (currentChangeSet != null || prevChangeSet != null)
                    {
                        if (prevChangeSet != null && currentChangeSet == null)
                        {
                            ///this is the case of ending of blames for file
                            int localEnd = i - 1;
                            // A run has ended before a null row, and its tooltip is taken from the
                            // run's last row (i - 1).
                            string tooltipText = CreateTooltipText(blames[NUMBER_OF_PRINT_COLUMNS * localEnd + 1], blames[NUMBER_OF_PRINT_COLUMNS * localEnd + 3], blames[NUMBER_OF_PRINT_COLUMNS * localEnd + 5], blames[NUMBER_OF_PRINT_COLUMNS * localEnd + 4], blames[NUMBER_OF_PRINT_COLUMNS * localEnd + 2]);
                            input.Add(CreateMarkerHelperObject(markerIndex++, PreComputedColors, beginLine, endLine, prevChangeSet, tooltipText, annotationClickCallbackHandler));

                        }
                        else if (prevChangeSet == null && currentChangeSet != null)
                        {
                            // Starts a run after a gap of null rows.
                            beginLine = i;
                        }
                        else if (!currentChangeSet.Equals(prevChangeSet))
                        {
                            int localEnd = i - 1;
                            string tooltipText = CreateTooltipText(blames[NUMBER_OF_PRINT_COLUMNS * localEnd + 1], blames[NUMBER_OF_PRINT_COLUMNS * localEnd + 3], blames[NUMBER_OF_PRINT_COLUMNS * localEnd + 5], blames[NUMBER_OF_PRINT_COLUMNS * localEnd + 4], blames[NUMBER_OF_PRINT_COLUMNS * localEnd + 2]);
                            input.Add(CreateMarkerHelperObject(markerIndex++, PreComputedColors, beginLine, endLine, prevChangeSet, tooltipText, annotationClickCallbackHandler));


                            // The next run begins at this row, where the previous one ended.
                            beginLine = endLine;

                        }

                        // The last row closes the open run with end = length, but only if that row
                        // has a change set.
                        if (i == length - 1)
                        {
                            //last element
                            string tooltipText = CreateTooltipText(blames[NUMBER_OF_PRINT_COLUMNS * i + 1], blames[NUMBER_OF_PRINT_COLUMNS * i + 3], blames[NUMBER_OF_PRINT_COLUMNS * i + 5], blames[NUMBER_OF_PRINT_COLUMNS * i + 4], blames[NUMBER_OF_PRINT_COLUMNS * i + 2]);
                            if (currentChangeSet != null)
                                input.Add(CreateMarkerHelperObject(markerIndex++, PreComputedColors, beginLine, length, currentChangeSet, tooltipText, annotationClickCallbackHandler));
                        }

                        prevChangeSet = currentChangeSet;
                    }
                }
                return input;
            }

            /// <summary>
            /// Builds the multi-line tooltip from the localized labels. The known
            /// "unknown_changeset" id returns only its fixed text, and an empty or null comment is
            /// replaced by the no-comment label.
            /// </summary>
            private string CreateTooltipText(String author, String date, String comment, String reason, String changeSetId)
            {
                if ("unknown_changeset".Equals(changeSetId))
                {
                    return ScmCommonConstants.Tooltip_UnknownChangeSet + "\n\n";
                }
                if (string.IsNullOrEmpty(comment))
                    comment = ScmCommonConstants.Tooltip_NoComment;
                StringBuilder tooltipBuilder = new StringBuilder(ScmCommonConstants.Tooltip_Author + author);
                tooltipBuilder.Append("\n" + ScmCommonConstants.Tooltip_Date + date);
                tooltipBuilder.Append("\n" + ScmCommonConstants.Tooltip_Comment + comment);
                tooltipBuilder.Append("\n" + ScmCommonConstants.Tooltip_Reason + reason);

                return tooltipBuilder.ToString();
            }


            /// <summary>
            /// Builds one marker, and a change set missing from the color map is drawn in black.
            /// </summary>
            private MarkerHelperObject CreateMarkerHelperObject(int index, Dictionary<string, Color> cache, int beginLine, int endLine, string changeSetId, string tooltipText, IMarkerClickCallbackHandler callbackHandler)
            {
                Color colorBox;
                if (cache.ContainsKey(changeSetId))
                {
                    colorBox = cache[changeSetId];
                }
                else
                {
                    colorBox = System.Windows.Media.Colors.Black;
                }

                return new MarkerHelperObject()
                {
                    BeginLine = beginLine,
                    EndLine = endLine,
                    ChangeSetId = changeSetId,
                    MarkerColor = colorBox,
                    Tooltip = tooltipText,
                    CallbackHandler = callbackHandler
                };
            }



            /// <summary>
            /// Sorts each distinct change set, by its first row, into this week, this month, this
            /// year, older, or unknown when column 6 does not parse as a long. Each bucket then
            /// gets colors around its own base hue.
            /// </summary>
            private Dictionary<string, Color> PreComputeColors(IList<String> blames)
            {
                Dictionary<string, Color> colorCache = new Dictionary<string, Color>(5);

                DateTime today = DateTime.Today;


                IList<string> thisWeekCS = new List<string>(5);
                IList<string> thisMonthCS, thisYearCS, olderCS;

                thisMonthCS = new List<string>(5);
                thisYearCS = new List<string>(5);
                olderCS = new List<string>(5);


                IList<string> unknownChangeSet = new List<string>(1);


                // A default Color is stored as a placeholder so that ContainsKey skips repeated
                // change sets. AssignColorForChangesets then replaces it for every bucketed id.
                Color color = new Color();


                // The period starts come from today's ticks, and the comparisons below are strict,
                // so a change at exactly the start of the week falls into the month bucket.
                DateTime startOfWeek = TimelineUtils.TrimToWeek(today.Ticks);
                DateTime startOfMonth = TimelineUtils.TrimToMonth(today.Ticks);
                DateTime startOfYear = TimelineUtils.TrimToYear(today.Ticks);

                int length = blames == null ? 0 : blames.Count / NUMBER_OF_PRINT_COLUMNS;
                for (int i = 0; i < length; i++)
                {
                    String changeSetId = blames[NUMBER_OF_PRINT_COLUMNS * i + 2];
                    if (changeSetId != null)
                    {

                        if (!colorCache.ContainsKey(changeSetId))
                        {
                            long ticks = 0;
                            if (long.TryParse(blames[NUMBER_OF_PRINT_COLUMNS * i + 6], out ticks))
                            {
                                DateTime change = DateUtils.GetDateFromTimestamp(ticks);
                                // The buckets are tested from newest to oldest, so each change set
                                // goes into the most recent period that contains it.
                                if (change.CompareTo(startOfWeek) > 0)
                                {
                                    thisWeekCS.Add(changeSetId);
                                }
                                else if (change.CompareTo(startOfMonth) > 0)
                                {
                                    thisMonthCS.Add(changeSetId);
                                }
                                else if (change.CompareTo(startOfYear) > 0)
                                {
                                    thisYearCS.Add(changeSetId);
                                }
                                else
                                {
                                    //add to older ordered set
                                    olderCS.Add(changeSetId);
                                }
                            }
                            else
                            {
                                unknownChangeSet.Add(changeSetId);
                            }
                            colorCache.Add(changeSetId, color);
                        }
                    }
                }


                // The base hues are 0 for this week, 240 for this month, 120 for this year, 200
                // for older and 60 for unknown.
                AssignColorForChangesets(colorCache, thisWeekCS, 0);
                AssignColorForChangesets(colorCache, thisMonthCS, 240);
                AssignColorForChangesets(colorCache, thisYearCS, 120);
                AssignColorForChangesets(colorCache, olderCS, 200);
                AssignColorForChangesets(colorCache, unknownChangeSet, 60);

                return colorCache;

            }



            /// <summary>
            /// Gives each change set in the list a fully saturated color. The lightness cycles
            /// through five values, and the hue moves up by 10 after every five entries. For 7
            /// change sets at base 240, the first five use hue 240 with lightness .3 to .9, and the
            /// last two use hue 250 with lightness .3 and .5.
            /// </summary>
            private void AssignColorForChangesets(IDictionary<string, Color> colorBox, IList<string> changeSets, int baseHueValue)
            {
                if (changeSets.Count > 0)
                {

                    float[] lightnessValues = new float[] { .3f, .5f, .7f, .8f, .9f };
                    // There is one hue per started group of five, so 7 change sets need 2 hues and
                    // 5 need 2 (the second is unused).
                    int[] hueValues = new int[changeSets.Count / lightnessValues.Length + 1];
                    for (int m = 0; m < hueValues.Length; m++)
                    {
                        hueValues[m] = (baseHueValue + m * 10) % 360;
                    }
                    int k = 0;
                    int l = 0;
                    foreach (string changeSet in changeSets)
                    {
                        int R, G, B;
                        HSLColorUtil.GetRGBFromHSLColor(hueValues[k], 1.0f, lightnessValues[l], out R, out G, out B);

                        Color color = GetColorFromRGB(R, G, B);
                        if (colorBox.ContainsKey(changeSet))
                            colorBox[changeSet] = color;

                        // The hue index moves on only after the fifth lightness is used, and at
                        // the same time the lightness wraps back to the first value.
                        if (l == lightnessValues.Length - 1)
                            k++;
                        l = ((l + 1) % lightnessValues.Length);
                    }
                }
            }

            private Color GetColorFromRGB(int R, int G, int B)
            {
                // Convert.ToByte throws OverflowException if a channel is outside 0 to 255.
                return Color.FromRgb(Convert.ToByte(R), Convert.ToByte(G), Convert.ToByte(B));
            }

            /// <summary>
            /// Inserts an 8-entry row for a locally added line at row addedLinenumber, and every
            /// later row shifts down by one. Its change set column is null, so PrepareMarkerInput
            /// leaves the new line without a marker.
            /// </summary>
            private void AddLocalLine(IList<string> blames, int addedLinenumber)
            {
                int insertingIndex = addedLinenumber * NUMBER_OF_PRINT_COLUMNS;
                // Insert at an index equal to Count would also append, so both branches place the
                // first entry at insertingIndex.
                if (insertingIndex == blames.Count)
                {
                    //append at end
                    blames.Add(null);
                }
                else
                {
                    //add in between
                    blames.Insert(insertingIndex, null);
                }

                //add lots of null's after it

                blames.Insert(insertingIndex, string.Empty);
                blames.Insert(insertingIndex, null);
                blames.Insert(insertingIndex, null);
                blames.Insert(insertingIndex, null);
                blames.Insert(insertingIndex, null);
                blames.Insert(insertingIndex, null);
                // Each insert at the same index pushes the earlier ones right, so the row ends up
                // as the line number (addedLinenumber + 1), five nulls, an empty string in column
                // 6, then the first null in column 7.
                blames.Insert(insertingIndex, Convert.ToString(addedLinenumber + 1));

            }


            /// <summary>
            /// Removes whole rows. For example, startLine 3 and 2 lines remove the entries at
            /// indexes 24 to 39. It needs blames to be a List&lt;string&gt;, because it uses
            /// RemoveRange.
            /// </summary>
            private void RemoveLocalLines(IList<string> blames, int startLine, int linesToRemove)
            {
                List<string> lblames = blames as List<string>;
                int removalIndex = startLine * NUMBER_OF_PRINT_COLUMNS;
                int rangeToRemove = linesToRemove * NUMBER_OF_PRINT_COLUMNS;

                lblames.RemoveRange(removalIndex, rangeToRemove);

            }

            #endregion



            #region Internal methods

            /// <summary>
            /// Applies buffer edits to the blame rows, then rebuilds the markers with the existing
            /// colors and redraws. Additions are applied before deletions, in the order the lists
            /// give them.
            /// </summary>
            internal void UpdateInput(IList<int> addedLines, IList<LineRange> deletedLines, IList<int> modifiedLines)
            {
                if (blames == null)
                    return;

                // The lock serializes changes to the shared blame list among callers that lock the
                // same list.
                lock (blames)
                {

                    // A failed insert is logged and skipped, so the other edits are still applied.
                    foreach (int addedLine in addedLines)
                    {
                        try
                        {
                            AddLocalLine(blames, addedLine);
                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Info, "Error occurred in updating blames with locally added line" + e);
                        }
                    }


                    // Each range is removed by its start row and its inclusive size.
                    foreach (LineRange range in deletedLines)
                    {
                        try
                        {
                            RemoveLocalLines(blames, range.BeginLine, range.Size);

                        }
                        catch (Exception e)
                        {
                            RTCTrace.Msg(TraceLevel.Info, "Error occurred in updating blames with locally deleted line" + e);
                        }
                    }
                }

                {
                    // Passing false keeps the colors from Annotate, so existing change sets do not
                    // get new colors.
                    input = PrepareMarkerInput(blames, callbackHandler, false);
                    

                    Draw();
                }
            }

            #endregion

        }

        /// <summary>
        /// Converts buffer change notifications into line edits for one AnnotationHelper.
        /// </summary>
        class TextChangeListener : IVsTextLinesEvents
        {
            private const int NUMBER_OF_PRINT_COLUMNS = 8;
            private readonly AnnotationHelper annotator;

            public TextChangeListener(AnnotationHelper annotationHelper)
            {
                annotator = annotationHelper;
            }

            #region IVsTextLinesEvents Members

            public void OnChangeLineAttributes(int iFirstLine, int iLastLine)
            {
            }

            public void OnChangeLineText(TextLineChange[] pTextLineChange, int fLast)
            {
                List<int> addedLines = new List<int>();
                List<int> modifiedLines = new List<int>();
                List<LineRange> removedLineRanges = new List<LineRange>();

                foreach (TextLineChange change in pTextLineChange)
                {
                    // If the line count did not change, every line from the start through the end
                    // is reported as modified.
                    if (change.iOldEndLine == change.iNewEndLine)
                    {
                        for (int k = change.iStartLine; k <= change.iOldEndLine; k++)
                        {
                            modifiedLines.Add(k);
                        }
                    }
                    else if (change.iOldEndLine < change.iNewEndLine)
                    {
                        // Lines after the old end line are counted as new; the lines up to it
                        // keep their history.
                        for (int k = change.iOldEndLine + 1; k <= change.iNewEndLine; k++)
                        {
                            addedLines.Add(k);
                        }


                    }
                    else if (change.iNewEndLine < change.iOldEndLine)
                    {
                        //This is delete case, 
                        removedLineRanges.Add(new LineRange(change.iNewEndLine + 1, change.iOldEndLine));
                    }
                }

                // A single UpdateInput call handles all changes in the batch, so there is one
                // redraw per notification.
                annotator.UpdateInput(addedLines, removedLineRanges, modifiedLines);
                
            }


            #endregion
        }


        /// <summary>
        /// Inclusive range of zero-based line numbers.
        /// </summary>
        class LineRange
        {
            public int BeginLine
            {
                get;
                private set;
            }

            public int EndLine
            {
                get;
                private set;
            }

            /// <summary>
            /// Both ends are counted, so 7 to 9 gives 3.
            /// </summary>
            public int Size
            {
                get
                {
                    return (EndLine - BeginLine + 1);
                }
            }
            public LineRange(int begin, int end)
            {
                BeginLine = begin;
                EndLine = end;
            }
        }
    }
}
