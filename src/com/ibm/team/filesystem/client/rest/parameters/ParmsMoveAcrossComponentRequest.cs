/*
 * Describes moving folders from a source component to a target component within one workspace,
 * giving the folder ids to move, parent folder ids and a change set comment for each side.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveAcrossComponentRequest")]
    public class ParmsMoveAcrossComponentRequest : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String sourceComponentItemId;
        public String[] toMoveFolderItemIds;
        public String targetComponentItemId;
        public String[] parentFolderItemIds;
        public String sourceChangeSetComment;
        public String targetChangeSetComment;
    }
}
