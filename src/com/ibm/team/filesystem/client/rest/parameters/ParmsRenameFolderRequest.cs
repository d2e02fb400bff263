/*
 * Gives folder item ids and new names as two separate arrays in one component of a workspace, with
 * one change set comment for the rename.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsRenameFolderRequest")]
    public class ParmsRenameFolderRequest : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String componentItemId;
        public String[] renameFolderItemIds;
        public String[] newNames;
        public String changeSetComment;
    }
}
