/*
 * Reports a repository URL that matched no connection. It keeps the URL and, optionally, the
 * repositories that were known. Details extends the base details with the URL and, when a list was
 * given, one detail joining the known repository URIs with commas.
 */
using System;
using System.Collections.Generic;
using System.Text;

using  com.ibm.team.repository.common.resources;


using com.ibm.team.foundation.core.exception;

namespace com.ibm.team.repository.common.exception
{
    [System.Serializable]
    public class UnknownRepositoryException : TeamRepositoryException
    {
        private readonly ITeamRepository[] knownRepositories;
    
        private readonly String repositoryURL;
    
        /// <summary>
        /// With this form the known repository list stays null, so Details adds only the URL entry.
        /// </summary>
        public UnknownRepositoryException(String message, String repositoryURL):base(message, null)
        {
            this.repositoryURL = repositoryURL;
        }
    
        /// <summary>
        /// The message is the NoRepositoryConnection resource with the URL in place of {0}.
        /// </summary>
        public UnknownRepositoryException(String repositoryURL, ITeamRepository[] knownRepositories)
            : this(String.Format(RepositoryCommonResources.NoRepositoryConnection, repositoryURL), repositoryURL)
        {
            this.knownRepositories = knownRepositories;
        }
    
        /// <summary>
        /// Returns the URL string passed to the constructor, not a repository object.
        /// </summary>
        public String Repository
        {
            get{
                return repositoryURL;
            }
        }
    
        /// <summary>
        /// Example: known repositories with URIs a and b yield the detail "a, b". An empty array
        /// still adds the KnownRepositories detail, with an empty string.
        /// </summary>
        public override ExceptionDetail[] Details
        {
            get
            {
                List<ExceptionDetail> list = new List<ExceptionDetail>();
                list.AddRange(base.Details);
                list.Add(new ExceptionDetail(RepositoryCommonResources.UnknownRepositoryUrl, repositoryURL));
                if (knownRepositories != null)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (ITeamRepository repository in knownRepositories)
                    {
                        // Adds the separator only before the second and later URIs, so the text
                        // never starts or ends with a comma.
                        if (sb.Length > 0)
                        {
                            sb.Append(", ");
                        }
                        sb.Append(repository.ConnectionInfo.RepositoryURI);
                    }
    
                    list.Add(new ExceptionDetail(RepositoryCommonResources.KnownRepositories, sb.ToString()));
    
                }
                return list.ToArray();
            }
        
        }
    }
}
