/*
 * Combines string instructions for pending changes, in the component and in subcomponents, with
 * nested check-in options and a commit dilemma handler carried in the same object.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsPendingChangesDilemmaHandler")]
    public class ParmsPendingChangesDilemmaHandler : IParameterWrapper
    {
        public String pendingChangesInstruction;
        public String pendingChangesInSubcomponentsInstruction;
        public ParmsCheckInOptions checkInOptions;
        public ParmsCommitDilemmaHandler commitDilemmaHandler;
    }
}
