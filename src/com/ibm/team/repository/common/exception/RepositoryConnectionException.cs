/*
 * Defines the base exception for a failed repository connection. It keeps the repository it was
 * raised for and passes the message and optional inner exception to TeamRepositoryException. The
 * timed-out subclass can be built either with a repository or with an inner exception.
 */
using System;

namespace com.ibm.team.repository.common.exception
{
    [System.Serializable]
    public class RepositoryConnectionException : TeamRepositoryException
    {
        private readonly ITeamRepository repository;
        /// <summary>
        /// Same as the three-argument form with no inner exception.
        /// </summary>
        public RepositoryConnectionException(String message, ITeamRepository repository) : this(message, repository, null) { }

        public RepositoryConnectionException(String message, ITeamRepository repository, Exception innerException):base(message, innerException)
        {
            this.repository = repository;
        }

        public ITeamRepository Repository
        {
            get
            {
                return repository;
            }
        }
    }


    [System.Serializable]
    public class RepositoryConnectionTimedoutException : RepositoryConnectionException
    {
        public RepositoryConnectionTimedoutException(String message, ITeamRepository repository) : base(message, repository) { }

        /// <summary>
        /// This form leaves Repository null, so code reading Repository from a caught exception
        /// must handle null.
        /// </summary>
        public RepositoryConnectionTimedoutException(String message, Exception innerException) : base(message, null, innerException) { }
    }
}
