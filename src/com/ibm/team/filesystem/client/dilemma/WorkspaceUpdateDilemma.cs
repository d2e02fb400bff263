/*
 * Builds a workspace update dilemma handler with default directions for each dilemma, in a public
 * field that callers may read or change.
 */
using com.ibm.team.filesystem.client.rest.parameters;
using com.ibm.team.repository.common;
using com.ibm.team.filesystem.common;
using com.ibm.team.filesystem.client.operations;

namespace com.ibm.team.filesystem.client.dilemma
{
    /*
	 *  WorkspaceUpdateDilemma dilemma handler.
	 *  A set of dilemma preferences are created.
	 */
    public class WorkspaceUpdateDilemma
    {
        public ParmsWorkspaceUpdateDilemmaHandler workspaceUpdateDH;

        public WorkspaceUpdateDilemma()
        {
            // Default preferences for auto update.
            // Gives a list of default preferences for all possible dilemmas.
            workspaceUpdateDH = new ParmsWorkspaceUpdateDilemmaHandler();
            // Stale data and disconnected components let the update go on.
            workspaceUpdateDH.staleDataDirection = "continue";
            workspaceUpdateDH.disconnectedComponentsDirection = "continue";
            // From here the directions are cancel, except multiple participants, which continues.
            workspaceUpdateDH.componentFlowDirection = "cancel";
            workspaceUpdateDH.componentReplacementCandidatesDirection = "cancel";
            workspaceUpdateDH.activeChangeSetsDirection = "cancel";
            workspaceUpdateDH.activeChangeSetsComponentDirection = "cancel";
            workspaceUpdateDH.activeChangeSetsOverlapDirection = "cancel";
            workspaceUpdateDH.portInProgressDirection = "cancel";
            workspaceUpdateDH.gapDirection = "cancel";
            workspaceUpdateDH.nWayConflictDirection = "cancel";
            workspaceUpdateDH.noBackupBaselineDirection = "cancel";
            workspaceUpdateDH.componentInMultipleHierarchiesDirection = "cancel";
            workspaceUpdateDH.multipleParticipantsDirection = "continue";
            workspaceUpdateDH.inaccessibleComponentsNotInSeedDirection = "cancel";
          }
    }
}
