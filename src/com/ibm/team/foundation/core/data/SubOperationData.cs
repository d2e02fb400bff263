using com.ibm.team.foundation.core.resources;
namespace com.ibm.team.foundation.core.data
{
    /// <summary>
    /// Class representing a single warning or error.
    /// </summary>
    public class SubOperationData : AdviseData
    {
        private readonly string repoURL;

        /// <summary>
        /// Gets or sets the severity.
        /// </summary>
        public Severity Severity { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the problem.
        /// </summary>
        public string Problem { get; set; }

        /// <summary>
        /// Gets or sets the reason.
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Gets or sets the action.
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// The repo URL.
        /// </summary>
        public SubOperationData(string repoURL)
        {
            // Each warning or error carries its own repository URL, which may differ from the
            // owning operation's.
            this.repoURL = repoURL;
        }

        public override string RepositoryURL
        {
            get { return repoURL; }
        }
    }
}
