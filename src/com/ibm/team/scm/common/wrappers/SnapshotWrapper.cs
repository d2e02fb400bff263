/*
 * Wraps a snapshot, a named set of baselines, built from one of two DTO types or from plain
 * values. The BaselineSetDTO constructor is the only one that checks its arguments and records the
 * repository id. It also converts the creation and modification timestamps to display labels,
 * while the ScmSnapshot and plain-value constructors store the dates as given. WorkspaceID is
 * always read from the held WorkspaceWrapper, and GetWrapperData reports the snapshot under the
 * type id BaselineSet.
 */
using com.ibm.team.filesystem.rest.client.core;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.dtos;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.common.wrappers
{
    public class SnapshotWrapper : Wrapper
    {
        private readonly string repositoryURL;
        private readonly string repositoryId;
        private readonly WorkspaceWrapper workspaceWrapper;
        private readonly string itemId;
        private readonly string name;
        private readonly string comment;
        /// <summary>
        /// Holds the array reference from the DTO or caller, and BaselineIds returns that same
        /// array, so changes made through either side are visible to both.
        /// </summary>
        private readonly string[] baselineItemIds;
        private readonly string creatorItemId;
        private readonly string creationDate;
        private readonly string modifiedDate;
        private readonly string ownerworkspaceItemId;
        private readonly string parentProjectAreaItemId;

        public SnapshotWrapper(string repositoryURL,
            WorkspaceWrapper workspaceWrapper, string itemId,
            string name, string comment, BaselineSetDTO describingDTO)
        {

            // Mandatory fields - check
            AssertNotNullOrEmpty("repositoryURL", repositoryURL);
            AssertNotNull("workspaceWrapper", workspaceWrapper);
            AssertNotNull("DescribingDTO", describingDTO);
            AssertNotNullOrEmpty("itemId", itemId);
            // name only has to be non-null, so an empty name is accepted, while itemId must be
            // non-empty.
            AssertNotNull("name", name);

            this.repositoryURL = repositoryURL;
            this.workspaceWrapper = workspaceWrapper;
            this.itemId = itemId;
            this.name = name;

            this.comment = comment;
            this.repositoryId = describingDTO.RepositoryId;
            this.baselineItemIds = describingDTO.BaselineItemIds;
            this.creatorItemId = describingDTO.CreatorContributorItemId;            
            // Timestamps go through DateLabelProvider here, so CreationDate and ModificationDate
            // hold display labels for this constructor but unconverted values for the others.
            this.creationDate = com.ibm.team.foundation.ui.labels.DateLabelProvider.GetDateLabelFromTimeStamp(describingDTO.CreationDate);
            this.modifiedDate = com.ibm.team.foundation.ui.labels.DateLabelProvider.GetDateLabelFromTimeStamp(describingDTO.ModifiedDate);
            this.ownerworkspaceItemId = describingDTO.OwnerWorkspaceItemId;
        }

        /// <summary>
        /// Performs no argument checks but dereferences describingDTO, its Creator and its Owner,
        /// so all three must be non-null; repositoryId is left null.
        /// </summary>
        public SnapshotWrapper(string repositoryURL,
            WorkspaceWrapper workspaceWrapper, ScmSnapshot describingDTO)
        {
             this.repositoryURL = repositoryURL;
            this.workspaceWrapper = workspaceWrapper;
            this.itemId = describingDTO.ItemId;
            this.name = describingDTO.Name;

            this.comment = describingDTO.Comment;
            this.baselineItemIds = describingDTO.BaselineItemIds;
            this.creatorItemId = describingDTO.Creator.ItemId;
            this.creationDate = describingDTO.CreationDate;
            this.modifiedDate = describingDTO.ModificationDate;
            this.ownerworkspaceItemId = describingDTO.Owner.ItemId;
        }
        /// <summary>
        /// The only constructor that sets ParentProjectAreaItemId; every other path leaves it null.
        /// </summary>
        public SnapshotWrapper(string repositoryURL,
            WorkspaceWrapper workspaceWrapper, ScmSnapshot describingDTO, string parentProjectAreaItemId)
            : this(repositoryURL, workspaceWrapper, describingDTO)
        {
            this.parentProjectAreaItemId = parentProjectAreaItemId;
        }

        public SnapshotWrapper(string repositoryURL, WorkspaceWrapper workspaceWrapper, string itemId,
            string name, string comment,
            string[] baselineItemIds, string cretorItemId,
            string modifierItemId,
            string creationDate, string modificationDate,
            string workspaceId)
        {
             this.repositoryURL = repositoryURL;
            this.workspaceWrapper = workspaceWrapper;
            this.itemId = itemId;
            this.name = name;

            this.comment = comment;
            this.baselineItemIds = baselineItemIds;
            this.creatorItemId = cretorItemId;
            this.creationDate = creationDate;
            this.modifiedDate = modificationDate;
            this.ownerworkspaceItemId = workspaceId;
        }

        public override string RepositoryURL
        {
            get
            {
                return repositoryURL;
            }

        }

        public WorkspaceWrapper WorkspaceWrapper
        {
            get
            {
                return workspaceWrapper;
            }
        }

        /// <summary>
        /// Reads the id from the held workspaceWrapper, so it requires that wrapper to be non-null.
        /// </summary>
        public string WorkspaceID
        {
            get
            {
                return workspaceWrapper.ItemId;
            }
        }

        public string ItemId
        {
            get
            {
                return itemId;
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Comment
        {
            get
            {
                return comment;
            }
        }

        public string[] BaselineIds
        {
            get
            {
                return baselineItemIds;
            }
        }

        public string CreationDate
        {
            get
            {
                return creationDate;
            }
        }

        public string ModificationDate
        {
            get
            {
                return modifiedDate;
            }
        }

        public string CreatorItemId
        {
            get
            {
                return creatorItemId;
            }
        }

        public string ParentProjectAreaItemId
        {
            get
            {
                return parentProjectAreaItemId;
            }
        }

        /// <summary>
        /// Copies through the ten-argument plain-value constructor, passing the source's
        /// WorkspaceID as the owner workspace id. Repository id and parent project area id are not
        /// carried over, so both are null in the copy.
        /// </summary>
        public SnapshotWrapper(SnapshotWrapper wrapper) : this(wrapper.repositoryURL, wrapper.workspaceWrapper,
            wrapper.itemId, wrapper.name,
            wrapper.comment, wrapper.baselineItemIds, wrapper.creatorItemId,
            wrapper.creationDate, wrapper.modifiedDate,
            wrapper.WorkspaceID)
        {

        }

        public SnapshotWrapper(string repositoryURL, WorkspaceWrapper workspaceWrapper, string itemId,
            string name, string comment,
            string[] baselineItemIds, string creatorItemId,
            string creationDate, string modificationDate,
            string workspaceId)
        {
            this.repositoryURL = repositoryURL;
            this.workspaceWrapper = workspaceWrapper;
            this.itemId = itemId;
            this.name = name;

            this.comment = comment;
            this.baselineItemIds = baselineItemIds;
            this.creatorItemId = creatorItemId;
            this.creationDate = creationDate;
            this.modifiedDate = modificationDate;
            this.ownerworkspaceItemId = workspaceId;
        }


        /// <summary>
        /// The type id is BaselineSet; name and item id come from the stored fields.
        /// </summary>
        public override WrapperData GetWrapperData()
        {
            return new WrapperData()
            {
                ItemId = ItemId, Name = Name, RepoURL = RepositoryURL, TypeId = "BaselineSet"
            };
        }

    }
}
