/*
 * Like ParmsRenameFolderRequest, but the items to rename are ParmsVersionable objects rather than
 * folder id strings; new names and comment have the same shape.
 */
using System;

using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsRenameVersionableRequest")]
    public class ParmsRenameVersionableRequest : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String componentItemId;
        public ParmsVersionable[] versionablesToRename;
        public String[] newNames;
        public String changeSetComment;
    }
}
