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
    /// The part of the change summary helpers that needs no repository or view: change kinds and
    /// item types, the tree model built from a parsed consolidated report, and the ordering and
    /// final state of an item's changes.
    /// </summary>
    public partial class ChangeSummaryUtil
    {
        /// <summary>
        /// Change kinds are bit flags, so one change kind can carry several of them, e.g. RENAME |
        /// REPARENT = 12 for a moved and renamed item. New kinds must be further powers of two.
        /// </summary>
        public static readonly int NONE = 0;
        public static readonly int ADD = 1;
        public static readonly int MODIFY = 2;
        public static readonly int RENAME = 4;
        public static readonly int REPARENT = 8;
        public static readonly int DELETE = 16;

        /// <summary>
        /// Item type strings as they appear in the item handles. They are compared exactly with
        /// Equals.
        /// </summary>
        public static readonly string ITEM_TYPE_FILE = "FileItem";
        public static readonly string ITEM_TYPE_FOLDER = "Folder";
        public static readonly string ITEM_TYPE_SYMLINK = "SymbolicLink";

        public static readonly int MAX_CHANGE_SETS_ALLOWED = 2048;

        #region API related to building the model tree nodes

        /// <summary>
        /// This API builds the flat tree data structure for the Change Summary Data model
        /// It sets the roots of the tree data model in the given rootItems parameter
        /// </summary>
        /// <param name="model"></param>
        /// <param name="rootItems"></param>
        /// <returns></returns>
        public static bool BuildChangeSummaryDataModel(ChangeSummaryViewModel model, List<object> rootItems)
        {
            if (model == null || model.ConsolidatedChangeSetsParseResult == null || rootItems == null)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.BuildChangeSummaryDataModel(): Invalid input");

                return false;
            }

            // Clear the input tree list
            rootItems.Clear();

            ConsolidatedChangeSetsParseResult parseResult = model.ConsolidatedChangeSetsParseResult;

            // Now build the hierarchy between component and parent entries
            int numComps = model.ConsolidatedChangesReport.InaccessibleComponentCount + parseResult.ComponentId2ConsolidatedChangesComponentReportMap.Count;

            // Case 1: there is exactly one component so directly show the parent entries as the children of the view's root without the component as the UI intermediary
            if (parseResult.ComponentId2ConsolidatedChangesComponentReportMap.Count == 1 && numComps == 1)
            {
                foreach (ScmConsolidatedChangesComponentReport compReport in parseResult.ComponentId2ConsolidatedChangesComponentReportMap.Values)
                {
                    // For the given component report, get the relevant info (e.g.: number of inaccessible items)

                    // Create the component change entry
                    ChangeSummaryComponentEntry compEntry = 
                        new ChangeSummaryComponentEntry(compReport.ComponentName, compReport.ComponentId, String.Empty, compReport.InaccessibleCount);

                    // Now get the item changes for the parent node and set them as child
                    List<String> parentIds = null;
                    // A component with no parent entries is skipped and gets no node.
                    if (!parseResult.ComponentId2ParentEntriesMap.TryGetValue(compReport.ComponentId, out parentIds))
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Component {0} has parent entries",
                            compReport.ComponentName));

                        continue;
                    }

                    // Loop over all the parents and create ParentEntry objects
                    foreach (String parentId in parentIds)
                    {                        
                        // Get the path associated with the parent from the parse results object                        
                        ChangeSummaryParentEntry parentEntry = null;
                        if (!parseResult.ParentId2ParentPathMap.ContainsKey(parentId))
                        {                            
                            RTCTrace.Msg(TraceLevel.Warning, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the (ParentId -> ParentPath) map. Trying in unresolved",
                                                    parentId));

                            if (!parseResult.UnresolvedParentIds.Contains(parentId))
                            {
                                RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the Unresolved list as well; returning",
                                                        parentId));

                                // We are in a bad state. We couldn't get the parent path
                                return false;
                            }

                            // Use the parent Id as the path
                            parentEntry = new ChangeSummaryParentEntry(parentId, null);
                        }
                        else
                        {
                            // Create the parent entry
                            parentEntry = new ChangeSummaryParentEntry(parentId, parseResult.ParentId2ParentPathMap[parentId]);
                        }

                        // Now get the changed items list and populate this parent entry
                        if (!parseResult.ParentId2ChangedItemsListMap.ContainsKey(parentEntry.ItemId))
                        {
                            RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the (ParentId -> ChangedItemsList) map",
                                parentEntry.ItemId));

                            // We are in a bad state
                            return false;
                        }

                        List<ScmConsolidatedItemChanges> changedItems = parseResult.ParentId2ChangedItemsListMap[parentEntry.ItemId];
                        foreach (ScmConsolidatedItemChanges itemChanges in changedItems)
                        {
                            // Now create and add an ItemEntry to the parent entry
                            ChangeSummaryItemEntry itemEntry = new ChangeSummaryItemEntry(itemChanges.Handle.ItemId);
                            itemEntry.ParentComponent = compEntry;

                            // Now initialize data from Model
                            itemEntry.Initialize(model);                            

                            // Add the item as the child of the parent entry
                            parentEntry.AddChild(itemEntry);
                        }

                        // Now set the parent entry as the child of the component node
                        if (parentEntry.Children.Count > 0)
                        {
                            // First sort all the children item entries in the order required by the UI
                            parentEntry.Children.Sort(delegate(ChangeSummaryItemEntry entry1, ChangeSummaryItemEntry entry2)
                            {
                                return entry1.Name.CompareTo(entry2.Name);
                            }); 

                            // Now add this parent to the tree roots
                            rootItems.Add(parentEntry);
                        }
                    }

                    // Sort the parent entries in path order
                    if (rootItems.Count > 0)
                    {                       
                        // Ordinal-culture string comparison by Path. The roots in this branch are
                        // always parent entries.
                        rootItems.Sort(delegate(object entry1, object entry2)
                        {
                            return ((ChangeSummaryParentEntry)entry1).Path.CompareTo(((ChangeSummaryParentEntry)entry2).Path);
                        });                        
                    }
                }                
            }
            // Case 2: there are multiple components so show the component as the parent of all the changed items
            // Parent entries will not be in the tree model at all
            // sort of leaf level nodes = name -> parent directory path (or component name for files directly under the root of the component)
            else if (parseResult.ComponentId2ConsolidatedChangesComponentReportMap.Count > 1 || numComps > 1)
            {
                foreach (ScmConsolidatedChangesComponentReport compReport in parseResult.ComponentId2ConsolidatedChangesComponentReportMap.Values)
                {
                    // For the given component report, get the relevant info (e.g.: number of inaccessible items)

                    // Create the component change entry and set the number of inaccessible items
                    ChangeSummaryComponentEntry compEntry =
                        new ChangeSummaryComponentEntry(compReport.ComponentName, compReport.ComponentId, String.Empty, compReport.InaccessibleCount);

                    // Now get the item changes for the parent node and set them as child
                    List<String> parentIds = null;
                    if (!parseResult.ComponentId2ParentEntriesMap.TryGetValue(compReport.ComponentId, out parentIds))
                    {
                        RTCTrace.Msg(TraceLevel.Warning, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Component {0} has parent entries",
                            compReport.ComponentName));

                        continue;
                    }

                    // Loop over all the parents and create ParentEntry objects
                    foreach (String parentId in parentIds)
                    {                        
                        // Get the path associated with the parent from the parse results object                        
                        ChangeSummaryParentEntry parentEntry = null;
                        if (!parseResult.ParentId2ParentPathMap.ContainsKey(parentId))
                        {
                            RTCTrace.Msg(TraceLevel.Warning, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the (ParentId -> ParentPath) map. Trying in unresolved",
                                parentId));

                            if (!parseResult.UnresolvedParentIds.Contains(parentId))
                            {
                                RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the Unresolved list as well; returning",
                                                        parentId));

                                // We are in a bad state. We couldn't get the parent path
                                return false;
                            }

                            // Use the parent Id as the path
                            parentEntry = new ChangeSummaryParentEntry(parentId, null);
                        }
                        else
                        {
                            // Create the parent entry
                            parentEntry = new ChangeSummaryParentEntry(parentId, parseResult.ParentId2ParentPathMap[parentId]);
                        }

                        // Now get the changed items list and populate this parent entry
                        if (!parseResult.ParentId2ChangedItemsListMap.ContainsKey(parentEntry.ItemId))
                        {
                            RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryUtil.BuildChangeSummaryDataModel(): Parent Id {0} not found in the (ParentId -> ChangedItemsList) map",
                                parentEntry.ItemId));

                            // We are in a bad state
                            return false;
                        }

                        List<ScmConsolidatedItemChanges> changedItems = parseResult.ParentId2ChangedItemsListMap[parentEntry.ItemId];
                        foreach (ScmConsolidatedItemChanges itemChanges in changedItems)
                        {
                            // Now create the ItemEntry
                            ChangeSummaryItemEntry itemEntry = new ChangeSummaryItemEntry(itemChanges.Handle.ItemId);

                            // Now change the semantics and set the parent component as the parent for the item entry
                            // In this case the tree hierarchy will be Component->ItemEntry
                            itemEntry.ParentComponent = compEntry;

                            // Now initialize the data from the model
                            itemEntry.Initialize(model);

                            // Add the item as the child of the parent entry
                            parentEntry.AddChild(itemEntry);
                        }

                        // Now the Parent Entry will not be in the tree model
                        // So add the non-empty parent entry as a child of the current component node
                        if (parentEntry.Children.Count > 0)
                        {
                            // First sort all the children item entries in the order required by the UI
                            parentEntry.Children.Sort(delegate(ChangeSummaryItemEntry entry1, ChangeSummaryItemEntry entry2)
                            {
                                return entry1.Name.CompareTo(entry2.Name);
                            });

                            // Now add the parent entry as the tree child of the component node
                            compEntry.AddChild(parentEntry);
                        }
                    }

                    // Sort the parent entries in path order
                    if (compEntry.Children.Count > 0)
                    {                        
                        compEntry.Children.Sort(delegate(ChangeSummaryParentEntry entry1, ChangeSummaryParentEntry entry2)
                        {
                            return entry1.Path.CompareTo(entry2.Path);
                        });

                        // Add the component node to the root of the tree
                        rootItems.Add(compEntry);
                    }
                }

                // Now sort the compEntry nodes in DisplayText order
                if (rootItems.Count > 0)
                {                    
                    rootItems.Sort(delegate(object entry1, object entry2)
                    {
                        return ((ChangeSummaryComponentEntry)entry1).DisplayText.CompareTo(((ChangeSummaryComponentEntry)entry2).DisplayText);
                    });
                }

            }

            return true;
        }

        #endregion

        /// <summary>
        /// Sorts the change sets for the given item
        /// </summary>
        /// <param name="itemChanges"></param>
        /// <param name="csId2CsInfoMap"></param>
        /// <returns></returns>
        public static ScmConsolidatedChangeInfo[] 
            SortChangeSets(ScmConsolidatedItemChanges itemChanges, IDictionary<string, ScmConsolidatedChangeSetInfo> csId2CsInfoMap)
        {
            if (itemChanges == null || csId2CsInfoMap == null || csId2CsInfoMap.Count <= 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.SortChangeSets(): Invalid input");

                return null;
            }

            if (itemChanges.Changes == null || itemChanges.Changes.Length == 0)
            {
                RTCTrace.Msg(TraceLevel.Error, "ChangeSummaryUtil.SortChangeSets(): Invalid changesets given");

                return null;
            }

            List<ScmConsolidatedChangeInfo> result = new List<ScmConsolidatedChangeInfo>(itemChanges.Changes);

            // Sort the change sets - first create a list of ordered change sets
            if (result.Count == 1)
            {
                RTCTrace.Msg(TraceLevel.Info, "ChangeSummaryUtil.SortChangeSets(): Only one change-set. Nothing to sort :-)");

                return result.ToArray();
            }

            // First get a sorted list of change sets - according to the date and time
            List<string> csItemIds = new List<string>();
            // Distinct change set ids. Several changes of the same item in one change set share a
            // rank.
            foreach (ScmConsolidatedChangeInfo changeInfo in result)
            {
                if (!csItemIds.Contains(changeInfo.ChangeSetId))
                {
                    csItemIds.Add(changeInfo.ChangeSetId);
                }
            }

            csItemIds.Sort(
                delegate(string csItemId1, string csItemId2)
                {
                    String timeStamp1 = null; String timeStamp2 = null;
                    DateTime time1 = new DateTime(); DateTime time2 = new DateTime();
                    ScmConsolidatedChangeSetInfo csInfo1 = null; ScmConsolidatedChangeSetInfo csInfo2 = null;

                    if (csId2CsInfoMap.TryGetValue(csItemId1, out csInfo1))
                    {
                        timeStamp1 = csInfo1.LastChangeDate;
                    }
                    if (csId2CsInfoMap.TryGetValue(csItemId2, out csInfo2))
                    {
                        timeStamp2 = csInfo2.LastChangeDate;
                    }

                    // If either date is missing or unparseable, an empty stamp sorts before a
                    // non-empty one. Two unparseable non-empty stamps count as equal and keep no
                    // defined order.
                    if (DateTime.TryParse(timeStamp1, out time1) && DateTime.TryParse(timeStamp2, out time2))
                    {
                        // Sort changesets based on timestamps
                        return time1.CompareTo(time2);
                    }
                    else
                    {
                        // Error fetching dates...but not expected. Revert to lexicographic sort
                        if (String.IsNullOrEmpty(timeStamp1))
                        {
                            // TimeStamp1 is null...time1 < time2 as timeStamp2 is not null
                            if (!String.IsNullOrEmpty(timeStamp2))
                            {
                                return -1;
                            }
                            else
                            {
                                // Equal TimeStamps (both are null)
                                return 0;
                            }
                        }
                        else
                        {
                            // TimeStamp1 is not null

                            // time1 > time2
                            if (string.IsNullOrEmpty(timeStamp2))
                            {
                                return 1;
                            }
                            else
                            {
                                // Non-null timestamps, but couldn't be parsed...not expected
                                RTCTrace.Msg(TraceLevel.Error, String.Format("ChangeSummaryContentControl.SortChangeSets(): Non-null timestamps received, but not able to compare. Perhaps, converting to date time failed. {0}, {1}. Assuming it is sorted.",
                                    timeStamp1, timeStamp2));

                                return 0;
                            }
                        }
                    }
                }
            );

            // Now just move the change infos to the order expected by the change set id list
            result.Sort(delegate(ScmConsolidatedChangeInfo change1, ScmConsolidatedChangeInfo change2)
            {
                // First handle null cases
                if (change1 == null)
                {
                    // Nulls move up and get sorted first
                    if (change2 != null)
                    {
                        return -1;
                    }

                    // Both change1 & change2 are null
                    return 0;
                }

                if (change2 == null)
                {
                    return 1;
                }

                // First get the change set ids of the changes
                String apexCSItemId = change1.ChangeSetId;
                String stackedCSItemId = change2.ChangeSetId;

                // Now iterate over the ordered CS list
                foreach (String csId in csItemIds)
                {
                    if (csId.Equals(apexCSItemId))
                    {
                        // The first id met in the ordered list decides: the change whose set
                        // appears first sorts ahead.
                        return csId.Equals(stackedCSItemId) ? 0 : -1;// Both same means equal else apex ahead of stacked
                    }
                    else if (csId.Equals(stackedCSItemId))
                    {
                        return 1; // Return >0 as the stacked is ahead
                    }
                }

                return 0;
            });

            return result.ToArray();
        }


        /// <summary>
        /// Gets the final state of the given change for the given item
        /// </summary>
        /// <param name="changesReport"></param>
        /// <param name="changes"></param>
        /// <returns></returns>
        public static ScmConsolidatedStateInfo GetFinalState(ScmConsolidatedItemChanges changesReport, ScmConsolidatedChangeInfo[] changes)
        {
            if (changesReport == null || changes == null || changes.Length == 0)
            {
                return null;
            }

            ScmConsolidatedChangeInfo changeInfo = changes[changes.Length - 1];
            if (changeInfo == null)
            {
                return null;
            }

            if (changeInfo.AfterState != null)
            {
                return changeInfo.AfterState;
            }

            if (changeInfo.BeforeState != null)
            {
                return changeInfo.BeforeState;
            }

            // Both the before and after states are null, though this should not happen
            ScmConsolidatedStateInfo[] mergeStates = changeInfo.MergeStates;
            if (mergeStates == null || mergeStates.Length == 0)
            {
                return null;
            }

            // Now return the first non-empty mergeState from the end
            for (int index = mergeStates.Length - 1; index >= 0; index--)
            {
                // A null entry in mergeStates would throw here.
                ScmConsolidatedStateInfo state = mergeStates[index];
                if (!String.IsNullOrEmpty(state.StateId))
                {
                    return state;
                }
            }

            return null;
        }


        # region Change Type APIs

        /// <summary>
        /// Returns true if the given kind indicates a change
        /// </summary>
        /// <param name="changeKind"></param>
        /// <returns></returns>
        public static bool IsRenameChange(int changeKind)
        {
            // Tests only the RENAME bit, so combined kinds such as RENAME | MODIFY also return
            // true.
            return (changeKind & ChangeSummaryUtil.RENAME) != 0;
        }

        /// <summary>
        /// Returns true if the given kind indicates a change
        /// </summary>
        /// <param name="changeKind"></param>
        /// <returns></returns>
        public static bool IsReparentChange(int changeKind)
        {
            return (changeKind & ChangeSummaryUtil.REPARENT) != 0;
        }

        #endregion

    }
}
