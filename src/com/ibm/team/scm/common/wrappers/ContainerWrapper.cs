/*
 * Holds a read-only snapshot of an item container, taken from an ItemContainerDTO at construction:
 * its name, ids, type and namespace, its parent and its owner. The constructor validates before
 * copying any field, and GetWrapperData reports the container under the fixed type id
 * ItemContainer.
 */
using System;
using com.ibm.team.containers.rest.dto;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.common.wrappers
{
    public class ContainerWrapper : Wrapper
    {
        private readonly string repositoryURL;
        private readonly string name;
        private readonly string itemId;
        private readonly string itemType;
        private readonly string itemNamespace;
        private readonly string parentItemId;
        private readonly string ownerItemId;
        private readonly string ownerItemType;
        private readonly string ownerItemNameSpace;
        private readonly Value describingDTO;

        public override string RepositoryURL
        {
            get
            {
                return repositoryURL;
            }
        }
        public string Name {
            get
            {
                return name;
            }
        }
        public string ItemId {
            get
            {
                return itemId;
            }
        }
        public string ItemType { 
            get
            {
                return itemType;
            }
        }
        public string ItemNamespace { 
            get
            {
                return itemNamespace;
            }
        } 
        public string ParentItemId {
            get
            {
                return parentItemId;
            }
        }
        public string OwnerItemId {
            get
            {
                return ownerItemId;
            }
        }
        public string OwnerItemType { 
            get
            {
                return ownerItemType;
            }
        }
        public string OwnerItemNameSpace { 
            get
            {
                return ownerItemNameSpace;
            }
        }
        public Value DescribingDTO {
            get
            {
                return describingDTO;
            }
        }

        /// <summary>
        /// validateArgs runs first, so a missing or empty required value throws before any field is
        /// read. dto.Owner must be non-null, because both validation and the owner fields
        /// dereference it.
        /// </summary>
        public ContainerWrapper(ItemContainerDTO dto, String parentItemId, String repositoryURL )
        {
            validateArgs(dto, parentItemId, repositoryURL);
            name = dto.Name;
            itemId = dto.ItemId;
            itemType = dto.ItemType;
            itemNamespace = dto.ItemNamespace;
            this.parentItemId = parentItemId;
            ownerItemId = dto.Owner.ItemId;
            ownerItemNameSpace = dto.Owner.ItemNamespace;
            ownerItemType = dto.Owner.ItemType;
            this.repositoryURL = repositoryURL;
            // The whole DTO is also kept as DescribingDTO, so values beyond the copied fields stay
            // available through it.
            describingDTO = dto;
        }

        /// <summary>
        /// Checks repository URL and parent id before the DTO, and the DTO itself before its item
        /// id, name and owner item id. Item type, namespace and the owner's type and namespace are
        /// not checked and may be null or empty.
        /// </summary>
        private void validateArgs(ItemContainerDTO dto, string parentItemId, string repositoryURL)
        {
            AssertNotNullOrEmpty("repositoryURL", repositoryURL);
            AssertNotNullOrEmpty("parentItemId", parentItemId);
            AssertNotNull("dto", dto);
            AssertNotNullOrEmpty("itemId", dto.ItemId);
            AssertNotNullOrEmpty("name", dto.Name);
            AssertNotNullOrEmpty("ownerItemId", dto.Owner.ItemId);
        }
       public override WrapperData GetWrapperData()
        {
            return new WrapperData()
            {
                ItemId = ItemId, Name = Name, RepoURL = RepositoryURL, TypeId = "ItemContainer"
            };
        }
    }
}
