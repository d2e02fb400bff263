/*
 * Wraps a workspace or stream with its repository URL, item id, name, Workspace item and
 * describing DTO, all fixed at construction. The isStream flag decides which of the two type ids
 * GetWrapperData reports, and the wrapper is marked as supporting favorites.
 */
using System;
using com.ibm.team.foundation.core.wrappers;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.scm.common.wrappers
{
    public class WorkspaceWrapper : Wrapper
    {
        private readonly string repositoryURL;
        private readonly string itemId;
        private readonly string name;
        private readonly Workspace workspace;
        private readonly Value describingDTO;
        private readonly Boolean isStream;
        public const string TYPEID_WS = "workspace";
        public const string TYPEID_STREAM = "stream";

        public WorkspaceWrapper(string repositoryURL,
            string itemId, string name, Workspace workspace,
            Value describingDTO, Boolean isStream)
        {
            // Repository URL and item id must be non-empty, while name only has to be non-null;
            // workspace and describingDTO may be null.
            AssertNotNullOrEmpty("repositoryURL", repositoryURL);
            AssertNotNullOrEmpty("itemId", itemId);
            AssertNotNull("name", name);

            this.repositoryURL = repositoryURL;
            this.itemId = itemId;
            this.name = name;

            this.workspace = workspace;
            this.describingDTO = describingDTO;
            this.isStream = isStream;
            SupportsFavorites = true;

        }

        /// <summary>
        /// Runs the main constructor again with the source's values, so validation and the
        /// favorites flag apply to the copy too. The referenced Workspace and DTO objects are
        /// shared, not cloned.
        /// </summary>
        public WorkspaceWrapper(WorkspaceWrapper wrapper)
            : this(wrapper.repositoryURL, wrapper.itemId,
            wrapper.name, wrapper.workspace, wrapper.describingDTO, wrapper.isStream)
        {

        }

        public override string RepositoryURL
        {
            get { return repositoryURL; }

        }

        public string ItemId
        {
            get {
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

        public bool IsStream
        {
            get
            {
                return isStream;
            }
        }

        public Workspace Workspace
        {
            get
            {
                return workspace;
            }
        }

        public Value DescribingDTO
        {
            get
            {
                return describingDTO;
            }
        }


        /// <summary>
        /// For example, a wrapper built with isStream true reports TypeId stream; otherwise it
        /// reports workspace.
        /// </summary>
        public override WrapperData GetWrapperData()
        {
            return new WrapperData()
            {
                RepoURL = RepositoryURL, Name = name, ItemId = itemId, TypeId = isStream ? TYPEID_STREAM : TYPEID_WS
            };
        }
    }
}
