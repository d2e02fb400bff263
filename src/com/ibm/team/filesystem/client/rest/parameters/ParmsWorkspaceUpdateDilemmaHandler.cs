/*
 * Gathers fourteen string settings, one for each dilemma a workspace update may meet, such as
 * stale data, gaps, n-way conflicts, missing backup baselines and components in several
 * hierarchies. Every field is a plain String that stays null unless set, and ParmsWorkspaceUpdate
 * embeds this object.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceUpdateDilemmaHandler")]
    public class ParmsWorkspaceUpdateDilemmaHandler : IParameterWrapper
    {
        public String staleDataDirection;
        public String disconnectedComponentsDirection;
        public String componentFlowDirection;
        public String componentReplacementCandidatesDirection;
        public String activeChangeSetsDirection;
        public String activeChangeSetsComponentDirection;
        public String activeChangeSetsOverlapDirection;
        public String portInProgressDirection;
        public String gapDirection;
        public String nWayConflictDirection;
        public String noBackupBaselineDirection;
        public String multipleParticipantsDirection;
        public String componentInMultipleHierarchiesDirection;
        public String inaccessibleComponentsNotInSeedDirection;
    }
}
