/*
 * Mirrors ParmsMoveAcrossComponentRequest but names the items to move as ParmsVersionable objects
 * rather than folder id strings, with source and target components, parent folder ids and a
 * comment for each side.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveVersionablesAcrossComponentRequest")]
    public class ParmsMoveVersionablesAcrossComponentRequest : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String sourceComponentItemId;
        public ParmsVersionable[] versionablesToMove;
        public String targetComponentItemId;
        public String[] parentFolderItemIds;
        public String sourceChangeSetComment;
        public String targetChangeSetComment;
    }
}
