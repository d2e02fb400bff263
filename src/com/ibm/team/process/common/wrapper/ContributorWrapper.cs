/*
 * Read-only description of a contributor: repository URL, display name, user id, item id and email
 * address, all set through the constructor.
 */
namespace com.ibm.team.process.common.wrapper
{
    using com.ibm.team.foundation.core.wrappers;

    public class ContributorWrapper : Wrapper
    {
        /// <summary>
        /// Backs the RepositoryURL override required by the Wrapper base class.
        /// </summary>
        private readonly string repoURL;

        public string UserName
        {
            get;
            private set;
        }

        public string UserId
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

        public string EmailAdress
        {
            get;
            private set;
        }

        /// <summary>
        /// Stores every argument as given, without any checks.
        /// </summary>
        public ContributorWrapper(string repoURL, string name, string id, string itemId, string email)
        {
            this.repoURL = repoURL;
            this.UserName = name;
            this.UserId = id;
            this.ItemId = itemId;
            this.EmailAdress = email;
        }

        /// <summary>
        /// Gives the base class the URL this contributor came from.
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
