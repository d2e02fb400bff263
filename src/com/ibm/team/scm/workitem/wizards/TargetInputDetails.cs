/*
 * Turns several kinds of target into one uniform record. These are workspaces or streams,
 * baselines, snapshots from three different sources, and build snapshots. Each constructor fills
 * the same label, item ID, icon, type and repository URL, and keeps the original object as Handle.
 * ItemHasErrors always starts false and, with Label, is the only property settable from outside.
 */
using System;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.ui;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.scm.ui.searchdata;
using com.ibm.team.scm.workitem.locatechangeset;
using com.ibm.team.foundation.ui.dragdrop;
using com.ibm.team.repository.service;
using com.ibm.team.build.client.wrappers;

namespace com.ibm.team.scm.workitem.wizards
{
    public class TargetInputDetails
    {
        public String RepositoryUrl { get; private set; }
        public String Label { get; set; }
        public string ItemId { get; private set; }
        public Uri Icon { get; private set; }

        public ResultTreeItemType TargetInputType { get; private set; }
        public bool ItemHasErrors { get; set; }

        /// <summary>
        /// Holds the source object unchanged, so callers can cast back to the concrete type passed
        /// in.
        /// </summary>
        public Object Handle { get; private set; }
        public TargetInputDetails(BasicWorkspaceDetails workspaceDetails)
        {
            Label = workspaceDetails.Name;
            ItemId = workspaceDetails.ItemId;
            // The Stream flag chooses both the icon and, on the next line, the STREAM or WORKSPACE
            // type, so the two always agree.
            Icon = FilesystemImageCollection.GetImageUri(workspaceDetails.Stream ? "images\\stream_obj.gif" : "images\\workspace_obj.gif");
            TargetInputType = workspaceDetails.Stream ? ResultTreeItemType.STREAM : ResultTreeItemType.WORKSPACE;
            RepositoryUrl = workspaceDetails.repositoryUrl;
            ItemHasErrors = false;
            Handle = workspaceDetails;
        }

        public TargetInputDetails(BaselineWrapper baselineDetail)
        {
            // The label joins ID and name with a colon; BaselineId 7 and name "Rel" give "7:Rel".
            Label = string.Format("{0}:{1}", baselineDetail.BaselineId, baselineDetail.Name);
            ItemId = baselineDetail.BaselineItemId;
            Icon = FilesystemImageCollection.GetImageUri("images\\baseline_obj.gif");
            TargetInputType = ResultTreeItemType.BASELINE;
            RepositoryUrl = baselineDetail.RepositoryURL;
            ItemHasErrors = false;
            Handle = baselineDetail;
        }

        public TargetInputDetails(SnapshotWrapper snapshotDetail)
        {
            Label = snapshotDetail.Name;
            ItemId = snapshotDetail.ItemId;
            Icon = FilesystemImageCollection.GetImageUri("images\\snapshot_obj.gif");
            TargetInputType = ResultTreeItemType.BASELINE_SET;
            RepositoryUrl = snapshotDetail.RepositoryURL;
            ItemHasErrors = false;
            Handle = snapshotDetail;
        }

        public TargetInputDetails(SnapshotListDialogData workspaceDetails)
        {
            Label = workspaceDetails.DisplayName;
            // The item ID comes from the nested BaselineSet, not from the dialog data object
            // itself.
            ItemId = workspaceDetails.BaselineSet.ItemId;
            Icon = FilesystemImageCollection.GetImageUri("images\\snapshot_obj.gif");
            TargetInputType = ResultTreeItemType.BASELINE_SET;
            RepositoryUrl = workspaceDetails.RepositoryURL;
            ItemHasErrors = false;
            Handle = workspaceDetails;
        }

        public TargetInputDetails(SnapshotDragObject snapshotData)
        {
            Label = snapshotData.Description;
            ItemId = snapshotData.ItemId;
            Icon = FilesystemImageCollection.GetImageUri("images\\snapshot_obj.gif");
            TargetInputType = ResultTreeItemType.BASELINE_SET;
            RepositoryUrl = snapshotData.RepositoryURL;
            ItemHasErrors = false;
            Handle = snapshotData;
        }

        public TargetInputDetails(BuildSnapshotWrapper buildSnapshotWrapper, string buildLabel)
        {
            // With a null wrapper nothing is assigned, so every property keeps its default (null
            // strings, false, the enum's zero value).
            if (buildSnapshotWrapper != null)
            {
                string[] snapshotDetails = buildSnapshotWrapper.Label.Split(' ');
                // A label without a space is wrapped with the build label: "snap" with build label
                // "B1" gives "B1[snap]". Otherwise only the second space-separated token is kept,
                // followed by the build snapshots resource text, so "a b c" gives "b (…)".
                Label = snapshotDetails.Length <= 1 ? String.Format("{0}[{1}]", buildLabel, buildSnapshotWrapper.Label) : String.Format("{0} ({1})", buildSnapshotWrapper.Label.Split(' ')[1].Trim(), FilesystemClientResourceUtil.LCS_BuildSnapshots);
                ItemId = buildSnapshotWrapper.ItemId;
                Icon = FilesystemImageCollection.GetImageUri("images\\snapshot_obj.gif");
                RepositoryUrl = buildSnapshotWrapper.RepositoryURL;
                TargetInputType = ResultTreeItemType.BASELINE_SET;
                ItemHasErrors = false;
                Handle = buildSnapshotWrapper;
            }
        }
    }
}
