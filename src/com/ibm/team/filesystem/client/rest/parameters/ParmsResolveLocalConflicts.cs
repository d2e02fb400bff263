/*
 * Names a workspace and a sandbox path with the local conflicts to resolve there, plus a sandbox
 * update dilemma handler and external tool settings for the request.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsResolveLocalConflicts")]
    public class ParmsResolveLocalConflicts : IValidatingParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String sandboxPath;
        public ParmsLocalConflictToResolve[] localConflictsToResolve;
        public ParmsSandboxUpdateDilemmaHandler sandboxUpdateDilemmaHandler;
        public ParmsExternalTool externalTool;
    }
}
