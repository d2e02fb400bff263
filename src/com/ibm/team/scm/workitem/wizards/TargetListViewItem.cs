/*
 * Builds one row of the locate-change-sets results for a single target. It splits the matched
 * change sets into direct and indirect lists and picks a fill icon from how many of the total were
 * found. It also formats a count text and builds a FlowDocument tooltip that lists the matches. A
 * negative total marks the target's repository as disconnected; in that case a delete icon and a
 * disconnected message replace the icon, tooltip and match ratio.
 */
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.filesystem.ui.util;
using com.ibm.team.foundation.ui.labels;
using com.ibm.team.repository.service;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui;
using com.ibm.team.build.client.wrappers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.scm.workitem.wizards
{
    class TargetListViewItem
    {
        public String Label { get; private set; }
        public Uri Icon { get; set; }
        public Uri ResultIcon { get; private set; }
        public TargetInputDetails WorkspaceObject { get; private set; }
        public List<ChangeSetDisplayItem> ChangesetList { get; private set; }
        public List<ChangeSetDisplayItem> DirectMatches { get; private set; }
        public List<ChangeSetDisplayItem> IndirectMatches { get; private set; }
        public List<String> OnlyIndirectMatchesFound { get; private set; }
        public String ResultText { get; private set; }
        public FlowDocument ResultTooltip { get; private set; }

        public bool IsRepositoryConnected { get; private set; }

        /// <summary>
        /// Both counts treat a null list as zero.
        /// </summary>
        public int DirectMatchCount
        {
            get { return (DirectMatches == null) ? 0 : DirectMatches.Count; }
        }
        public int IndirectMatchCount
        {
            get { return (IndirectMatches == null) ? 0 : IndirectMatches.Count; }
        }

        public TargetListViewItem(TargetInputDetails workspaceDetails, List<LocateChangeSetControl.ChangeSetMatch> matchedChangeSets, int total)
        {
            Label = workspaceDetails.Label;
            WorkspaceObject = workspaceDetails;
            Icon = workspaceDetails.Icon;

            ChangesetList = new List<ChangeSetDisplayItem>(matchedChangeSets.Count);

            DirectMatches = new List<ChangeSetDisplayItem>();
            IndirectMatches = new List<ChangeSetDisplayItem>();
            Dictionary<string, ChangeSetDisplayItem> porttoSrcItemDictionary = new Dictionary<string, ChangeSetDisplayItem>();
            OnlyIndirectMatchesFound = new List<string>();
            foreach (LocateChangeSetControl.ChangeSetMatch match in matchedChangeSets)
            {
                ChangeSetDisplayItem changeSet = match.ChangeSetDetail;
                // Matches without a change set detail are skipped, so ChangesetList can hold fewer
                // entries than matchedChangeSets.
                if (null == changeSet)
                    continue;
                ChangesetList.Add(changeSet);
                if (match.IsDirect)
                {
                    DirectMatches.Add(changeSet);
                }
                else
                {
                    IndirectMatches.Add(changeSet);
                    // For an indirect match, the display item itself is given the source change
                    // set it came through, so the shared item is changed.
                    changeSet.LinkedChangeSetItem = match.SourceChangeSetForPort;
                }
            }

            // A non-negative total means the repository answered; any negative value takes the
            // disconnected branch.
            if (total >= 0)
            {
                if (ChangesetList.Count == 0)
                    ResultIcon = SCMImageCollection.GetImageUri(SCMImageCollection.LCS_MATCH_EMPTY);
                else if (ChangesetList.Count == total)
                    ResultIcon = SCMImageCollection.GetImageUri(SCMImageCollection.LCS_MATCH_FULL);
                else
                {
                    // Count over total as a percentage: 3 of 8 is 37.5, giving the quarter icon; 5
                    // of 8 is 62.5, giving three-quarters; exactly 4 of 8 is 50, giving half. A
                    // count above total also lands in the three-quarter branch.
                    float percentage = ChangesetList.Count / (float)total * 100;
                    if (percentage < 50)
                        ResultIcon = SCMImageCollection.GetImageUri(SCMImageCollection.LCS_MATCH_QUARTER_FULL);
                    else if (percentage > 50)
                        ResultIcon = SCMImageCollection.GetImageUri(SCMImageCollection.LCS_MATCH_THREE_FULL);
                    else
                        ResultIcon = SCMImageCollection.GetImageUri(SCMImageCollection.LCS_MATCH_HALF_FULL);
                }

                // The text is built from the found count and the total, for example 3 and 8.
                ResultText = String.Format(FilesystemClientResourceUtil.LocateChangesetResultTextFormat, ChangesetList.Count, total);

                // The error icon overwrites the coverage icon chosen above, and the tooltip then
                // shows only the error header.
                if (WorkspaceObject.ItemHasErrors)
                {
                    ResultTooltip = GetFlowDocument(ChangesetList, DirectMatches, IndirectMatches, porttoSrcItemDictionary, true);
                    ResultIcon = FilesystemImageCollection.GetImageUri("images\\error.gif");
                }
                else
                    ResultTooltip = GetFlowDocument(ChangesetList, DirectMatches, IndirectMatches, porttoSrcItemDictionary, false);
                IsRepositoryConnected = true;
            }
            else
            {
                // The tooltip stays null here, while the match lists are still filled.
                ResultIcon = SCMImageCollection.GetImageUri("delete_edit.gif");
                ResultText = String.Format(FilesystemClientResourceUtil.LocateChangesetEditorDisconnectedRepository, workspaceDetails.RepositoryUrl);
                IsRepositoryConnected = false;
            }
        }

        /// <summary>
        /// In error mode the tooltip holds just a bold error header. Otherwise it has a bold header
        /// and a list for direct matches, then the same for indirect matches. An empty section
        /// shows a single "no change set included" entry instead of nothing.
        /// </summary>
        private FlowDocument GetFlowDocument(List<ChangeSetDisplayItem> chaneSetList, List<ChangeSetDisplayItem> directMatches, List<ChangeSetDisplayItem> indirectMatches, Dictionary<string, ChangeSetDisplayItem> portIdToSourceChangeSetMap, bool displayError)
        {
            FlowDocument flowDocument = new FlowDocument();
            flowDocument.Background = Brushes.Cornsilk;
            flowDocument.FontSize = 12;

            Paragraph header = new Paragraph();
            header.FontWeight = FontWeights.SemiBold;
            if (displayError)
            {
                header.Inlines.Add(FilesystemUIResourceUtil.ERROR);
                flowDocument.Blocks.Add(header);
            }
            else
            {
                header.Inlines.Add(FilesystemUIResourceUtil.ChangeSetsIncludedDirectly);
                flowDocument.Blocks.Add(header);

                List list = new List();

                // Each entry has its own try/catch, so a failing date label or format skips only
                // that change set and logs a warning.
                foreach (ChangeSetDisplayItem changeSet in directMatches)
                {
                    try
                    {
                        String dateLabel = DateLabelProvider.GetDateLabelFromTimeStamp(changeSet.LastChangeDate);
                        ListItem listItem = new ListItem(new Paragraph(new Run(string.Format(FilesystemUIResourceUtil.ChangesetsFormat, changeSet.ComponentName, changeSet.ContributorName, changeSet.Comment, dateLabel))));
                        list.ListItems.Add(listItem);
                        // A direct match that also appears among the indirect matches, and whose
                        // ItemId is in the map, gets an extra indented line describing its porting
                        // source.
                        if(indirectMatches.Contains(changeSet))
                        {
                            if (portIdToSourceChangeSetMap.ContainsKey(changeSet.ItemId))
                            {
                                ChangeSetDisplayItem sourceChangeSet = portIdToSourceChangeSetMap[changeSet.ItemId];
                                if (sourceChangeSet != null)
                                {
                                    string sourceText = string.Format(FilesystemUIResourceUtil.ChangeSetViaPortingFormat, sourceChangeSet.ComponentName, sourceChangeSet.ContributorName, sourceChangeSet.Comment, dateLabel);
                                    ListItem portedSourceChangeSet = new ListItem(new Paragraph(new Run(sourceText)));
                                    // A 16-unit left padding nests the source line under the
                                    // change set it belongs to.
                                    portedSourceChangeSet.Padding = new Thickness(16, 0, 0, 0);
                                    list.ListItems.Add(portedSourceChangeSet);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error adding change list label to flow document" + e.Message);
                        continue;
                    }
                }
                if (list.ListItems.Count > 0)
                    flowDocument.Blocks.Add(list);
                else
                {
                    list.ListItems.Add(new ListItem(new Paragraph(new Run(FilesystemClientResourceUtil.NoChangesetIncluded))));
                    flowDocument.Blocks.Add(list);
                }

                Paragraph indirectHeader = new Paragraph();
                indirectHeader.FontWeight = FontWeights.SemiBold;
                indirectHeader.Inlines.Add(FilesystemUIResourceUtil.ChangeSetsIncludedIndirectly);
                flowDocument.Blocks.Add(indirectHeader);

                // A new List is started so the indirect entries form a separate block below their
                // own header.
                list = new List();

                foreach (ChangeSetDisplayItem changeSet in indirectMatches)
                {
                    try
                    {
                        String dateLabel = DateLabelProvider.GetDateLabelFromTimeStamp(changeSet.LastChangeDate);
                        ListItem listItem = new ListItem(new Paragraph(new Run(string.Format(FilesystemUIResourceUtil.ChangesetsFormat, changeSet.ComponentName, changeSet.ContributorName, changeSet.Comment, dateLabel))));
                        list.ListItems.Add(listItem);
                    }
                    catch (Exception e)
                    {
                        RTCTrace.Msg(TraceLevel.Warning, "Error adding change list label to flow document" + e.Message);
                        continue;
                    }
                }
                if (list.ListItems.Count > 0)
                    flowDocument.Blocks.Add(list);
                else
                {
                    list.ListItems.Add(new ListItem(new Paragraph(new Run(FilesystemClientResourceUtil.NoChangesetIncluded))));
                    flowDocument.Blocks.Add(list);
                }
            }
            return flowDocument;
        }
    }
}
