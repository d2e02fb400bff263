/*
 * Represents a folder inside a component. It stores its own id, folder item and describing DTO,
 * and takes repository, workspace and component ids from the owning ComponentWrapper. RelativePath
 * depends on which sync DTO type the describing DTO turns out to be.
 */
using System;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.common.wrappers
{
    public class FolderWrapper : ResourceWrapper
    {

        /// <summary>
        /// componentWrapper must be non-null and folderId non-empty; folderItem and describingDTO
        /// may be null.
        /// </summary>
        public FolderWrapper(ComponentWrapper componentWrapper, String folderId, Folder folderItem, Value describingDTO)
        {
            AssertNotNull("componentWrapper", componentWrapper);
            AssertNotNullOrEmpty("folderId", folderId);
            this.componentWrapper = componentWrapper;
            this.folderId = folderId;
            this.folderItem = folderItem;
            this.describingDTO = describingDTO;
        }
        /// <summary>
        /// Read through componentWrapper on every call rather than copied, so the folder always
        /// reports the component's current values.
        /// </summary>
        public override String RepositoryURL
        {
            get
            {
                return componentWrapper.RepositoryURL;
            }
        }

        public override String WorkspaceId
       {
            get
            {
                return  componentWrapper.WorkspaceId;
            }
          
       }
        public String ComponentId
        {
            get
            {
                return componentWrapper.ComponentId;
            }
        }

       public override ComponentWrapper ComponentWrapper
        {
            get { return componentWrapper;}
        }

        public String FolderId
       {
            get {
                return folderId;
            }
        }
        public Folder FolderItem
        {
            get
            {
                return folderItem;
            }
        }
        public Value DescribingDTO {
            get
            {
                return describingDTO;
            }
        }



        private readonly ComponentWrapper componentWrapper;
        private readonly String folderId;
        private readonly Folder folderItem;
        private readonly Value describingDTO;

        /// <summary>
        /// Return the relative path of the folder in the work area.
        /// </summary>
        public override String RelativePath
        {
            get
            {
                // Tests for LocalChangeSyncDTO first and returns its Path; otherwise returns
                // PathHint from a ChangeSyncDTO. A null DTO or any other type gives null.
                if(this.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.LocalChangeSyncDTO)
                    return (this.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.LocalChangeSyncDTO).Path;
                else if(this.DescribingDTO is com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO)
                    return (this.DescribingDTO as com.ibm.team.filesystem.rest.client.sync.ChangeSyncDTO).PathHint;

                return null;
            }
        }

        /// <summary>
        /// Return the id of the contextType of the parent of this folder, such as Workspace, Stream or Baseline.
        ///
        /// @return the contextType, may be null
        /// </summary>
        public String ContextTypeId
        {
            get
            {
                // The value comes from the component, which reports Workspace unless it was built
                // with another context type.
                if (componentWrapper == null)
                {
                    return null;
                }
                else
                {
                    return componentWrapper.GetContextTypeId();
                }
            }
        }

    }
}
