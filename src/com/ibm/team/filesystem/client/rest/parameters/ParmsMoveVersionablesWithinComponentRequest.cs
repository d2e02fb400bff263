/*
 * Describes moving versionables inside one component of a workspace, with parent folder ids and a
 * single change set comment, since no second component is involved.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsMoveVersionablesWithinComponentRequest")]
    public class ParmsMoveVersionablesWithinComponentRequest : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String componentItemId;
        public ParmsVersionable[] versionablesToMove;
        public String[] parentFolderItemIds;
        public String changeSetComment;
    }
}
