using com.ibm.team.foundation.core.resources;
using System;

namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// Represents a message about a client/server version mismatch.
    /// </summary>
    public class ClientServerVersionMismatchData : AdviseData
    {
        private readonly string repoURL;

        /// <summary>  
        /// the client version.
        /// </summary>
        public String ClientVersion { get; set; }

        /// <summary>
        /// the server version.
        /// </summary>
        public String ServerVersion { get; set; }

        /// <summary>
        /// Optional link to a page that has download exestions.
        /// </summary>
        public String DownloadURL { get; set; }

        /// <summary>
        /// ctor.
        /// </summary>
        /// <param name="repoURL"></param>
        public ClientServerVersionMismatchData(string repoURL)
        {
            // The repository URL is fixed at construction; the version and download fields can be
            // set later and may stay null.
            this.repoURL = repoURL;
        }

        /// <summary>
        /// repo url.
        /// </summary>
        public override string RepositoryURL
        {
            get { return repoURL; }
        }
    }
}
