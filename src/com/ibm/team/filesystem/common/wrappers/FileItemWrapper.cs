using System;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// A file (or other versionable) of a component in a workspace, stream, baseline or change
    /// history, at a given state; the DTO it was built from, if any, gives its path.
    /// </summary>
    public class FileItemWrapper : ResourceWrapper
    {
        private readonly ComponentWrapper componentWrapper;
        private readonly string fileItemId;
        private readonly string name;
        private readonly string fileItemStateId;
        private readonly Value describingDTO;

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

        public string ComponentId
        {
            get { return componentWrapper.ComponentId; }
        }

        public string FileItemId
        {
            get { return fileItemId; }
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>The state of the file; may be null.</summary>
        public string FileItemStateId
        {
            get { return fileItemStateId; }
        }

        public Value DescribingDTO
        {
            get { return describingDTO; }
        }

        /// <summary>
        /// The path of the file in the sandbox, from the DTO it was built from: a local change gives
        /// its full path, an incoming change its path hint; otherwise null.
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

        /// <summary>The type of the file's context (workspace, stream, baseline...); may be null.</summary>
        public string ContextTypeId
        {
            get { return componentWrapper.GetContextTypeId(); }
        }

        /// <summary>The id of the file's context: its workspace, else its baseline, else its change history.</summary>
        public string ContextId
        {
            get { return componentWrapper.GetContextId(); }
        }

        /// <summary>A file seen without a describing DTO (RepositoryItemViewModel).</summary>
        public FileItemWrapper(ComponentWrapper componentWrapper, string fileItemId, string name, string fileItemStateId)
            : this(componentWrapper, fileItemId, name, fileItemStateId, null)
        {
        }

        public WorkspaceWrapper WorkspaceWrapper
        {
            get { return componentWrapper.WorkspaceWrapper; }
        }

        public string ComponentName
        {
            get { return componentWrapper.ComponentName; }
        }

        public string BaselineId
        {
            get { return componentWrapper.BaselineId; }
        }
    }
}
