/*
 * Wraps a symbolic link item of a component so the client can treat it as a resource. Repository
 * URL, workspace id and workspace wrapper are read through the component wrapper on every access.
 * The link's id, name, link state and an optional describing DTO are stored exactly as passed in.
 * RelativePath comes only from that DTO, and ConvertToFileItemWrapper passes the same data, plus
 * the view and context hints, to a FileItemWrapper.
 */
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.common.wrappers;

namespace com.ibm.team.filesystem.common.wrappers
{
    /// <summary>
    /// A symbolic link in a component seen from a workspace, stream or baseline.
    /// </summary>
    public class SymbolicLinkItemWrapper : ResourceWrapper
    {
        private readonly ComponentWrapper componentWrapper;
        private readonly string symbolicLinkId;
        private readonly string name;
        private readonly SymbolicLink symbolicLink;
        /// <summary>
        /// Optional: the four-argument constructor passes null here, and then RelativePath always
        /// returns null.
        /// </summary>
        private readonly Value describingDTO;

        public SymbolicLinkItemWrapper(ComponentWrapper componentWrapper, string symbolicLinkId, string name, SymbolicLink symbolicLink)
            : this(componentWrapper, symbolicLinkId, name, symbolicLink, null)
        {
        }

        public SymbolicLinkItemWrapper(ComponentWrapper componentWrapper, string symbolicLinkId, string name, SymbolicLink symbolicLink, Value describingDTO)
        {
            // Only componentWrapper and symbolicLinkId go through the assert helpers, and they do
            // so before any field is set. name, symbolicLink and describingDTO are stored
            // unchecked and may be null.
            AssertNotNull("componentWrapper", componentWrapper);
            AssertNotNullOrEmpty("symbolicLinkId", symbolicLinkId);
            this.componentWrapper = componentWrapper;
            this.symbolicLinkId = symbolicLinkId;
            this.name = name;
            this.symbolicLink = symbolicLink;
            this.describingDTO = describingDTO;
        }

        public override string RepositoryURL
        {
            // Delegated rather than copied, so these properties always reflect what
            // componentWrapper currently reports.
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

        public string SymbolicLinkId
        {
            get { return symbolicLinkId; }
        }

        public string Name
        {
            get { return name; }
        }

        public SymbolicLink SymbolicLinkItem
        {
            get { return symbolicLink; }
        }

        public Value DescribingDTO
        {
            get { return describingDTO; }
        }

        public override string RelativePath
        {
            get
            {
                // The is test is false for null, so a missing DTO or any other DTO type falls
                // through to null. The local change type is tested first, and ChangeSyncDTO
                // supplies PathHint rather than Path.
                if (describingDTO is com.ibm.team.filesystem.rest.client.sync.LocalChangeSyncDTO)
                    return (describingDTO as com.ibm.team.filesystem.rest.client.sync.LocalChangeSyncDTO).Path;
                else if (describingDTO is com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO)
                    return (describingDTO as com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO).PathHint;
                return null;
            }
        }

        /// <summary>
        /// The link as a file item of the same component, id, name and state, for the views that
        /// work on files (history, open).
        /// </summary>
        public FileItemWrapper ConvertToFileItemWrapper()
        {
            FileItemWrapper fileItemWrapper = new FileItemWrapper(componentWrapper, symbolicLinkId, name,
                symbolicLink != null ? symbolicLink.StateId : null, describingDTO);
            // The hints are set after construction, so the converted wrapper carries the same
            // ViewHint and ContextHint values as this one.
            fileItemWrapper.ViewHint = ViewHint;
            fileItemWrapper.ContextHint = ContextHint;
            return fileItemWrapper;
        }
    }
}
