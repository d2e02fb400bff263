/*
 * Each method walks its sync entries once and wraps them from the inside out. It builds a
 * WorkspaceArtifact from the sandbox and workspace DTO, a ComponentArtifact around that, then the
 * baseline or change set artifact marked Incoming or Outgoing. Output keeps input order, and for
 * duplicates only the first entry's DTOs are used. Workspace and component entries are not
 * deduplicated, so repeated entries give repeated artifacts.
 */
using System.Collections.Generic;
using com.ibm.team.filesystem.client;
using com.ibm.team.filesystem.client.operations;

namespace com.ibm.team.scm.workitem.handlers
{
    /// <summary>
    /// Turns the sync information the sync cache gives (per workspace, component, baseline or
    /// change set, each with the sync DTOs of its workspace and component) into the artifacts the
    /// accept and deliver operations take, for one sandbox. A change set or baseline listed more
    /// than once (once per file) gives one artifact.
    /// </summary>
    public static class FileSyncInfoUtil
    {
        public static List<WorkspaceArtifact> CreateWorkspaceArtifacts(string sandbox, IEnumerable<WorkspaceSyncInformation> infos)
        {
            List<WorkspaceArtifact> artifacts = new List<WorkspaceArtifact>();
            // A null sequence throws on enumeration; an empty one gives an empty list.
            foreach (WorkspaceSyncInformation info in infos)
            {
                artifacts.Add(new WorkspaceArtifact(sandbox, info.wkspSyncDTO));
            }
            return artifacts;
        }

        public static List<ComponentArtifact> CreateComponentArtifacts(string sandbox, IEnumerable<ComponentSyncInformation> infos)
        {
            List<ComponentArtifact> artifacts = new List<ComponentArtifact>();
            foreach (ComponentSyncInformation info in infos)
            {
                // Each component gets its own new WorkspaceArtifact, even when several components
                // share a workspace.
                artifacts.Add(new ComponentArtifact(new WorkspaceArtifact(sandbox, info.wkspSyncDTO), info.compSyncDTO));
            }
            return artifacts;
        }

        public static List<BaselineArtifact> CreateBaselineArtifacts(string sandbox, IEnumerable<BaselineSyncInformation> infos)
        {
            List<BaselineArtifact> artifacts = new List<BaselineArtifact>();
            HashSet<string> seen = new HashSet<string>();
            foreach (BaselineSyncInformation info in infos)
            {
                // The key is target workspace id and baseline id joined by "/", for example
                // "ws1/bl1". The same baseline bound for two workspaces therefore gives two
                // artifacts, and HashSet.Add returning false skips any repeat.
                if (seen.Add(info.targetWorkspaceId + "/" + info.baselineItemId))
                {
                    artifacts.Add(new BaselineArtifact(new ComponentArtifact(new WorkspaceArtifact(sandbox, info.wkspSyncDTO), info.compSyncDTO), info.baselineSyncDTO, ArtifactStatus.Incoming));
                }
            }
            return artifacts;
        }

        /// <summary>Incoming change sets, to accept.</summary>
        public static List<ChangeSetArtifact> CreateChangeSetArtifacts(string sandbox, IEnumerable<IncomingFileSyncInformation> infos)
        {
            List<ChangeSetArtifact> artifacts = new List<ChangeSetArtifact>();
            HashSet<string> seen = new HashSet<string>();
            foreach (IncomingFileSyncInformation info in infos)
            {
                // Incoming entries are keyed by target workspace and source change set id, for
                // example "ws1/cs9".
                if (seen.Add(info.targetWorkspaceId + "/" + info.sourceChangesetId))
                {
                    artifacts.Add(new ChangeSetArtifact(new ComponentArtifact(new WorkspaceArtifact(sandbox, info.wkspSyncDTO), info.compSyncDTO), info.changeSetSyncDTO, ArtifactStatus.Incoming));
                }
            }
            return artifacts;
        }

        /// <summary>Outgoing change sets, to deliver.</summary>
        public static List<ChangeSetArtifact> CreateChangeSetArtifacts(string sandbox, IEnumerable<OutgoingFileSyncInformation> infos)
        {
            List<ChangeSetArtifact> artifacts = new List<ChangeSetArtifact>();
            HashSet<string> seen = new HashSet<string>();
            foreach (OutgoingFileSyncInformation info in infos)
            {
                // Outgoing entries are keyed by source workspace and change set id instead, and
                // marked Outgoing.
                if (seen.Add(info.sourceWorkspaceId + "/" + info.changesetId))
                {
                    artifacts.Add(new ChangeSetArtifact(new ComponentArtifact(new WorkspaceArtifact(sandbox, info.wkspSyncDTO), info.compSyncDTO), info.changeSetSyncDTO, ArtifactStatus.Outgoing));
                }
            }
            return artifacts;
        }
    }
}
