/*
 * Parameter object for sharing items into a workspace: a component by id or name, a change set, a
 * parent folder or new folder path, the sandbox path, the items to share and ignore rules.
 */
using System;
using com.ibm.team.foundation.dtos;

namespace com.ibm.team.filesystem.client.rest.parameters
{
    [RestServiceName("com.ibm.team.filesystem.client.rest.parameters.ParmsShareRequest")]
    public class ParmsShareRequest : IParameterWrapper
    {
        public ParmsWorkspace workspace;
        public String componentItemId;
        public String componentName;
        public String changeSetItemId;
        public String parentFolderItemId;
        public String newFolderPath;
        public String sandboxPath;
        public String[] itemsToShare;
        public ParmsJazzIgnoreRule[] ignoreRules;
    }
}
