/*
 * Read-only description of a team area: repository URL, name, item id and the id of its parent
 * project, all set through the constructor.
 */
namespace com.ibm.team.process.common.wrapper
{
    using com.ibm.team.foundation.core.wrappers;

    public class TeamAreaWrapper : Wrapper
    {
        private readonly string repoURL;

        public string Name
        {
            get;
            private set;
        }

        public string ItemId
        {
            get;
            private set;
        }

        public string ParentProjectId
        {
            get;
            private set;
        }

        /// <summary>
        /// Stores every argument unchecked; projectId becomes ParentProjectId.
        /// </summary>
        public TeamAreaWrapper(string repoURL, string name, string itemId, string projectId)
        {
            this.repoURL = repoURL;
            this.Name = name;
            this.ItemId = itemId;
            this.ParentProjectId = projectId;
        }

        /// <summary>
        /// Supplies the Wrapper base class with the repository URL passed to the constructor.
        /// </summary>
        public override string RepositoryURL
        {
            get
            {
                return this.repoURL;
            }
        }
    }
}
