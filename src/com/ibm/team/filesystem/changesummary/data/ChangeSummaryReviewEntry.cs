/*
 * Holds one change set's part in a versionable item: its comment, timestamp, handles, before and
 * after state ids, predecessors and merge states. GetAfterState and GetBeforeStates turn those ids
 * into state lists. Wherever a state id is empty or a merge state is null, they put the fixed
 * NullId string in its place.
 */
using com.ibm.team.scm.common;
using com.ibm.team.scm.rich.rest.dto;
using System;
using System.Collections.Generic;

namespace com.ibm.team.filesystem.changesummary.data {
    public class ChangeSummaryReviewEntry : IMergeStates {

        public string ItemId { get; private set; }

        public string Comment { get; private set; }

        public string LastModifiedTimeStamp { get; private set; }

        public ScmHandle VersionableHandle { get; private set; }

        public string ItemEntryName { get; private set; }
       
        public string BeforeStateId { get; private set; }

        public string AfterStateId { get; private set; }

        public string[] PredecessorChangeSetIds { get; private set; }

        public ScmHandle ContributorHandle { get; private set; }

        public ScmConsolidatedStateInfo[] MergeStates { get; private set; }

        public ChangeSummaryReviewEntry(string changeSetId, string comment, string lastModifiedTimeStamp,
            ScmHandle versionableHandle, string name, string beforeStateId, string afterStateId, ScmHandle contributorHandle,
            string[] predecessorChangeSetIds, ScmConsolidatedStateInfo[] mergeStates) {
            // The change set id is what ItemId exposes.
            ItemId = changeSetId;
            Comment = comment;
            LastModifiedTimeStamp = lastModifiedTimeStamp;
            VersionableHandle = versionableHandle;
            ItemEntryName = name;
            BeforeStateId = beforeStateId;
            AfterStateId = afterStateId;
            ContributorHandle = contributorHandle;
            PredecessorChangeSetIds = predecessorChangeSetIds;
            MergeStates = mergeStates;
        }

        /// <summary>
        /// Fixed id string returned in place of a missing state.
        /// </summary>
        public String NullId {
            get {
                return "_IxCr0ISKEdubTOb61gISMg";
            }
        }

        public String GetAfterState() {
            if (!string.IsNullOrEmpty(AfterStateId)) {
                return AfterStateId;
            }
            return NullId;
        }

        /// <summary>
        /// Lists the merge state ids in array order, then puts the before state last, and skips
        /// empty merge state ids. A null merge state adds NullId at most once, and only when
        /// BeforeStateId is set; when BeforeStateId is empty, the trailing NullId already stands
        /// for it. Example: merge states [A, null, B] with before state X give [A, NullId, B, X],
        /// and with no before state they give [A, B, NullId]. With no merge states the result has
        /// one element.
        /// </summary>
        public String[] GetBeforeStates() {
            List<String> result = new List<String>();
            bool first = !String.IsNullOrEmpty(BeforeStateId);
            if (MergeStates != null) {
                foreach (ScmConsolidatedStateInfo mergeState in MergeStates) {
                    if (mergeState == null) {
                        if (first) {
                            result.Add(NullId);
                            first = false;
                        }
                    } else {
                        String mergedStateId = mergeState.StateId;
                        if (!String.IsNullOrEmpty(mergedStateId)) {
                            result.Add(mergedStateId);
                        }
                    }
                }
            }
            if (String.IsNullOrEmpty(BeforeStateId)) {
                result.Add(NullId);
            } else {
                result.Add(BeforeStateId);
            }
            return result.ToArray();
        }
    }
}
