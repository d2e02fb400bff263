/*
 * Groups the items being delivered by the workspace each one delivers to, so that each distinct
 * outgoing target is analyzed once. GetTargetsToAnalyze walks the items in order and keys each by
 * repository URL and target item id. On the first sight of a key it creates a FlowTargetData and,
 * for a stream, calls ReadProjectArea at once to fill in its process fields. Later items with the
 * same key only add their change sets. The returned list keeps the order in which targets were
 * first met.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.filesystem.rest.client.sync;
using com.ibm.team.process.client.internalimpl;
using com.ibm.team.process.common;
using com.ibm.team.repository.client.internalimpl;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;

namespace com.ibm.team.filesystem.ui.util
{
    /// <summary>
    /// Sorts the nodes being delivered by the flow target their workspace delivers to (the
    /// workspace's outgoing target): one FlowTargetData per target, holding its change set nodes.
    /// A stream target is looked up on its repository for the project area owning it (directly or
    /// through a team area); a lookup that fails marks the target's process as unreadable.
    /// </summary>
    public static class FlowTargetAnalyzer
    {
        /// <summary>
        /// Compared with the stream owner's TypeName to choose the project area lookup; an owner of
        /// any other type leaves the project area fields unset.
        /// </summary>
        private const string ProjectAreaType = "com.ibm.team.process.ProjectArea";
        private const string TeamAreaType = "com.ibm.team.process.TeamArea";

        public static List<FlowTargetData> GetTargetsToAnalyze(IEnumerable<PCTreeItem> treeitems)
        {
            List<FlowTargetData> targets = new List<FlowTargetData>();
            // Dictionary for finding a target by key; the list alongside it keeps first-seen order
            // for the result.
            Dictionary<string, FlowTargetData> byTarget = new Dictionary<string, FlowTargetData>();
            // A null sequence gives an empty list rather than an exception.
            if (treeitems == null)
            {
                return targets;
            }
            foreach (PCTreeItem item in treeitems)
            {
                WorkspaceSyncDTO workspace = item.FindHandleOfType<WorkspaceSyncDTO>();
                // Items with no workspace, or whose workspace has no outgoing target, are skipped,
                // so their change sets are never counted.
                if (workspace == null || string.IsNullOrEmpty(workspace.TargetOutgoingWorkspaceItemId))
                {
                    continue;
                }
                // With no target URL the target is taken to live on the workspace's own
                // repository.
                string repositoryUrl = workspace.TargetOutgoingRepositoryUrl ?? workspace.RepositoryUrl;
                // Example: repository "R" and target id "T" give the key "R|T", so two workspaces
                // flowing to T on R share one entry.
                string key = repositoryUrl + "|" + workspace.TargetOutgoingWorkspaceItemId;
                FlowTargetData data;
                if (!byTarget.TryGetValue(key, out data))
                {
                    data = new FlowTargetData();
                    data.RepositoryURL = repositoryUrl;
                    // Only the exact, case-sensitive type "stream" counts; any other target gets
                    // no process lookup.
                    data.IsStream = "stream".Equals(workspace.TargetOutgoingWorkspaceType);
                    if (data.IsStream)
                    {
                        // Runs synchronously, once per new stream target, with repository calls
                        // made on the calling thread.
                        ReadProjectArea(data, workspace.TargetOutgoingWorkspaceItemId);
                    }
                    byTarget.Add(key, data);
                    targets.Add(data);
                }
                // Other node kinds still create the target entry but add no change set to it.
                if (item.Handle is ChangeSetSyncDTO)
                {
                    data.AddChangeSet(item);
                }
            }
            return targets;
        }

        private static void ReadProjectArea(FlowTargetData data, string streamItemId)
        {
            try
            {
                ITeamRepository repository = TeamRepositoryClient.DefaultInstance.GetTeamRepository(data.RepositoryURL);
                WorkspaceDetailsDTO details = FilesystemClient.DefaultInstance.GetWorkspaceDetails(repository, streamItemId, false, false, null);
                // A stream with no details or no owner returns quietly: no process fields and no
                // error flag.
                if (details == null || details.Owner == null)
                {
                    return;
                }
                ProjectAreaWorkingCopy projectArea = null;
                if (ProjectAreaType.Equals(details.Owner.TypeName))
                {
                    projectArea = ProcessClient.DefaultInstance.GetProjectAreaByUUID(repository, details.Owner.ItemId, null);
                }
                else if (TeamAreaType.Equals(details.Owner.TypeName))
                {
                    projectArea = ProcessClient.DefaultInstance.GetProjectAreaForTeamArea(repository, details.Owner.ItemId, null);
                }
                if (projectArea != null && projectArea.DTO != null)
                {
                    data.ProjectAreaId = projectArea.DTO.ItemId;
                    data.ProjectAreaName = projectArea.DTO.Name;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and flagged instead of thrown, so the target is still
                // returned, marked as having an unreadable process.
                RTCTrace.Msg(TraceLevel.Warning, "FlowTargetAnalyzer: reading the process of " + streamItemId + " failed: " + e.Message);
                data.ProcessError = true;
            }
        }
    }
}
