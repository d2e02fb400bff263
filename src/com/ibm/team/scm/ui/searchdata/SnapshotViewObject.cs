/*
 * Wraps one snapshot as a search result row. It carries the snapshot's DTO, the wrapper of the
 * owning workspace, the repository URL and display fields (name, comment, creation time, owner)
 * filled in by whoever builds it. DisplayName joins name and description through a resource format
 * when a description exists. OwnerIcon picks a stream or workspace image from the owner's Stream
 * flag.
 */
using System;

using com.ibm.team.scm.common;
using com.ibm.team.scm.common.wrappers;
using com.ibm.team.repository.dtos;
using com.ibm.team.foundation.ui.search.data;
using com.ibm.team.scm.ui.resources;
using com.ibm.team.scm.rich.rest.dto;
using System.IO;

namespace com.ibm.team.scm.ui.searchdata
{
    public class SnapshotViewObject : ISearchResultObject
    {
        /// <summary>
        /// SnapshotSearchData passes the snapshot DTO here and stores the same object in the
        /// settable DTO property.
        /// </summary>
        private Value dto;
        private WorkspaceWrapper parentDTO;
        private String repoURL;

        public SnapshotViewObject(Value dto, WorkspaceWrapper parentDTO, String repoURL)
        {
            this.dto = dto;
            this.repoURL = repoURL;
            this.parentDTO = parentDTO;
        }

        /// <summary>
        /// Every snapshot row is shown in the normal font style.
        /// </summary>
        public String FontStyle { get { return "Normal"; } }

        public Value DTO
        {
            get
            {
                return this.dto;
            }

            set
            {
                this.dto = value;
            }
        }

        public WorkspaceWrapper ParentDTO
        {
            get
            {
                return this.parentDTO;
            }

            set
            {
                this.parentDTO = value;
            }
        }

        public String RepositoryURL
        {
            get
            {
                return this.repoURL;
            }
        }

        public String ObjectType { get { return "Snapshot"; } }

        public String Name { get; set; }

        public String Description { get; set; }

        /// <summary>
        /// An empty or null description gives just the name. Otherwise the name and description are
        /// filled into the BaselineDisplayNameComment format.
        /// </summary>
        public String DisplayName
        {
            get
            {
                if (!String.IsNullOrEmpty(Description))
                {
                    return String.Format(SCMUILibraryResources.BaselineDisplayNameComment, Name, Description);
                }
                return Name;
            }
        }

        /// <summary>
        /// Holds the creation time in milliseconds, as converted by SnapshotSearchData.
        /// </summary>
        public long DateCreated { get; set; }

        public ScmWorkspace Owner { get; set; }

        /// <summary>
        /// Owner must be set before this is read. A stream owner gets the stream image and any
        /// other owner gets the workspace image.
        /// </summary>
        public Uri OwnerIcon
        {
            get
            {
                if (!Owner.Stream)
                    return SCMImageCollection.GetImageUri("workspace_obj.gif");
                else
                    return SCMImageCollection.GetImageUri("stream_obj.gif");
            }
        }
    }
}
