using System;

using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// A file (a state of it, when the state id is given) in a component seen from a workspace,
    /// stream or baseline; repository, workspace and context come through the component wrapper.
    /// </summary>
    public class FileItemWrapper : ResourceWrapper
    {
        private readonly ComponentWrapper componentWrapper;
        private readonly string fileItemId;
        private readonly string name;
        private readonly string fileItemStateId;
        private readonly Value describingDTO;

        public FileItemWrapper(ComponentWrapper componentWrapper, string fileItemId, string name, string fileItemStateId)
            : this(componentWrapper, fileItemId, name, fileItemStateId, null)
        {
        }

        public FileItemWrapper(ComponentWrapper componentWrapper, string fileItemId, string name, string fileItemStateId, Value describingDTO)
        {
            AssertNotNull("componentWrapper", componentWrapper);
            AssertNotNullOrEmpty("fileItemId", fileItemId);
            this.componentWrapper = componentWrapper;
            this.fileItemId = fileItemId;
            this.name = name;
            this.fileItemStateId = fileItemStateId;
            this.describingDTO = describingDTO;
        }

        public override string RepositoryURL
        {
            get { return componentWrapper.RepositoryURL; }
        }

        public override string WorkspaceId
        {
            get { return componentWrapper.WorkspaceId; }
        }

        public override ComponentWrapper ComponentWrapper
        {
            get { return componentWrapper; }
        }

        public WorkspaceWrapper WorkspaceWrapper
        {
            get { return componentWrapper.WorkspaceWrapper; }
        }

        public string ComponentId
        {
            get { return componentWrapper.ComponentId; }
        }

        public string ComponentName
        {
            get { return componentWrapper.ComponentName; }
        }

        public string BaselineId
        {
            get { return componentWrapper.BaselineId; }
        }

        public string FileItemId
        {
            get { return fileItemId; }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>The state of the file, or null for the file as such.</summary>
        public string FileItemStateId
        {
            get { return fileItemStateId; }
        }

        public Value DescribingDTO
        {
            get { return describingDTO; }
        }

        /// <summary>The id of the workspace, stream or baseline the file is seen from.</summary>
        public string ContextId
        {
            get { return componentWrapper.GetContextId(); }
        }

        public string ContextTypeId
        {
            get { return componentWrapper.GetContextTypeId(); }
        }

        /// <summary>
        /// The path of the file in the sandbox as a local change gives it, or the path hint of an
        /// incoming change; null otherwise.
        /// </summary>
        public override string RelativePath
        {
            get
            {
                if (describingDTO is com.ibm.team.filesystem.rest.client.sync.LocalChangeSyncDTO)
                    return (describingDTO as com.ibm.team.filesystem.rest.client.sync.LocalChangeSyncDTO).Path;
                else if (describingDTO is com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO)
                    return (describingDTO as com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO).PathHint;
                return null;
            }
        }
    }
}
