/*
 * Wraps a stored SCM query together with its repository URL and, optionally, the id of its parent
 * project area. Name, ids, scope, owner and criteria are read from the held DTO on every access,
 * so updateWrapper can refresh all of them at once by swapping that DTO.
 */
using System;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.scm.rich.rest.dto;

namespace com.ibm.team.scm.common.wrappers
{
    public class ScmQueryItemWrapper : Wrapper
    {
        private readonly string repositoryURL;
        /// <summary>
        /// Not readonly because updateWrapper replaces it; the repository URL and parent project
        /// area id stay fixed.
        /// </summary>
        private ScmQueryItem describingDTO;
        private readonly string parentProjectAreaItemId;

        public string ParentProjectAreaItemId
        {
            get
            {
                return parentProjectAreaItemId;
            }
        }
        public override string RepositoryURL
        {
            get
            {
                return repositoryURL;
            }
        }
        public string Name
        {
            get
            {
                return describingDTO.Name;
            }
        }
        public string ItemId
        {
            get
            {
                return describingDTO.ItemId;
            }
        }
        public string StateId
        {
            get
            {
                return describingDTO.StateId;
            }
        }
        public string ReadScope
        {
            get
            {
                return describingDTO.ReadScope;
            }
        }
        public ScmHandle ReadDefersTo
        {
            get
            {
                return describingDTO.ReadDefersTo;
            }
        }
        public string ResultType
        {
            get
            {
                return describingDTO.ResultType;
            }
        }
        /// <summary>
        /// The owner is dereferenced on each read; validateArgs ensures it is present for the DTO
        /// given at construction.
        /// </summary>
        public string OwnerItemId
        {
            get
            {
                return describingDTO.Owner.ItemId;
            }
        }
        public string OwnerItemType
        {
            get
            {
                return describingDTO.Owner.ItemType;
            }
        }
        public string OwnerItemNameSpace
        {
            get
            {
                return describingDTO.Owner.ItemNamespace;
            }
        }
        public ScmQueryCriteria Criteria
        {
            get
            {
                return describingDTO.Criteria;
            }
        }

        public ScmQueryItemWrapper(ScmQueryItem dto, string repoURL)
        {
            validateArgs(dto, repoURL);
            describingDTO = dto;
            repositoryURL = repoURL;
        }
        public ScmQueryItemWrapper(ScmQueryItem dto, string repoURL, string parentProjectAreaItemId) : this(dto, repoURL)
        {
          this.parentProjectAreaItemId = parentProjectAreaItemId;
        }

        /**
             * Update some fields of wrapper with provided ScmQueryItem
             */
        public static void updateWrapper(ScmQueryItemWrapper existingWrapper, ScmQueryItem newQueryItem)
        {
           // Replaces the DTO only when the new item's id equals the existing one by ordinal
           // string comparison. A different id leaves the wrapper unchanged without any signal.
           // The replacement DTO does not pass through validateArgs.
           if (existingWrapper.ItemId.Equals(newQueryItem.ItemId))
           {
               
               existingWrapper.describingDTO = newQueryItem;
            }
            
        }

        /// <summary>
        /// Reads ItemId and Name from the current DTO, so the result reflects the latest
        /// updateWrapper call; the type id is QueryItem.
        /// </summary>
        public override WrapperData GetWrapperData()
        {
            return new WrapperData()
            {
                ItemId = ItemId, Name = Name, RepoURL = RepositoryURL, TypeId = "QueryItem"
            };
        }

        /// <summary>
        /// Checks the repository URL, then the DTO, then its item id, name and owner item id. The
        /// owner itself must be non-null for the last check to run.
        /// </summary>
        private void validateArgs(ScmQueryItem dto, string repositoryURL)
        {
            AssertNotNullOrEmpty("repositoryURL", repositoryURL);
            AssertNotNull("dto", dto);
            AssertNotNullOrEmpty("itemId", dto.ItemId);
            AssertNotNullOrEmpty("name", dto.Name);
            AssertNotNullOrEmpty("ownerItemId", dto.Owner.ItemId);
        }
        
    }
}
