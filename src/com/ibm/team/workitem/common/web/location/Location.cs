/*
 * Base for web locations. The constructor normalises the repository's connection and public URIs
 * into host names, subclasses supply RelativeURI, and WebURL or PublicWebURL join the host and
 * relative path with a slash on each access.
 */
using System;
using com.ibm.team.repository.common;
using com.ibm.team.workitem.common.resources;

namespace com.ibm.team.workitem.common.web.location
{
	/**
	 * Locations identify paths to a website
	 * {@link com.ibm.team.workitem.common.web.location.Location}
	 */
	public abstract class Location
	{
	    private const string FORWARD_SLASH = "/";
	    private const string BACKWARD_SLASH = "\\";
	    
		private readonly ITeamRepository repository;
		private readonly string hostName;
        private readonly string publicHostName;

		protected Location(ITeamRepository repository)
		{
			this.repository = repository;
			hostName = GetHostName(repository.ConnectionInfo.RepositoryURI);
            // When there is no public URI, publicHostName stays null, which makes PublicWebURL
            // return null.
            publicHostName = repository.ServerInfo.PublicUri == null ? null : GetHostName(repository.ServerInfo.PublicUri);
		}
        
		public ITeamRepository Repository
		{
			get { return repository; }
		}
     
		public string HostName
		{
			get { return hostName; }
		}

		public abstract string RelativeURI { get; }

		public Uri WebURL
		{
			// Built on each read rather than in the constructor, because subclasses compute their
			// relative path only after this base constructor has run.
			get
			{
				return GetWebUrl(hostName);
			}
		}

        public Uri PublicWebURL
        {
            get
            {
                return GetWebUrl(publicHostName);
            }
        }

		public static string GetHostName(string repositoryUri)
		{
			// Strips only one trailing slash or backslash, so the single slash added in GetWebUrl
			// does not double. For example, a URI ending in ccm/ ends in ccm afterwards.
			if (repositoryUri.EndsWith(FORWARD_SLASH) || 
				repositoryUri.EndsWith(BACKWARD_SLASH) ||
				repositoryUri.EndsWith(WorkItemCommonResources.FORWARD_SLASH) ||
				repositoryUri.EndsWith(WorkItemCommonResources.BACKWARD_SLASH))
				repositoryUri = repositoryUri.Substring(0, repositoryUri.Length - 1);
			return repositoryUri;
		}

		protected abstract bool UseResourceName { get; }

		private Uri GetWebUrl(string hostName)
		{
			if (hostName == null) return null;
			if (!UseResourceName)
				return new Uri(hostName + FORWARD_SLASH + RelativeURI);
			return new Uri(hostName + FORWARD_SLASH + RelativeURI);
		}
	}
}
