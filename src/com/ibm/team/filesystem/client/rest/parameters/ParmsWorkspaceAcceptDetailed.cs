/*
 * Pairs a target and a source workspace with baseline, change set and component ids that say what
 * the accept covers.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsWorkspaceAcceptDetailed")]
    public class ParmsWorkspaceAcceptDetailed : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public ParmsWorkspace sourceWorkspace;
        public String[] baselineItemIds;
        public String[] changeSetItemIds;
        public String[] componentItemIds;
        /// <summary>
        /// Set to false here, the same as the type default, and sourceWorkspaceExplicit below does
        /// the same.
        /// </summary>
        public Boolean hierarchicalAccept = false;
        public Boolean sourceWorkspaceExplicit = false;
    }
}
