/*
 * Defines an exception that keeps the repository it was raised for and passes the message and
 * optional inner exception to TeamRepositoryException.
 */
using System;

namespace com.ibm.team.repository.common.exception
{
    [System.Serializable]
    public class ServerRenamedException : TeamRepositoryException
    {
        private readonly ITeamRepository repository;

        /// <summary>
        /// Same as the three-argument form with no inner exception.
        /// </summary>
        public ServerRenamedException(String message, ITeamRepository repository)
            : this(message, repository, null)
        { }

        public ServerRenamedException(String message, ITeamRepository repository, Exception innerException):base(message, innerException)
        {
            this.repository = repository;
    
        }
    
        public ITeamRepository Repository
        {
            get {
                return repository;
            }
        }
    }
}
