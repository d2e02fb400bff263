/*
 * Describes moving folders, given as item id strings, inside a single component of a workspace,
 * with parent folder ids and one change set comment.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveWithinComponentRequest")]
    public class ParmsMoveWithinComponentRequest : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String componentItemId;
        public String[] toMoveFolderItemIds;
        public String[] parentFolderItemIds;
        public String changeSetComment;
    }
}
