namespace com.ibm.team.repository.common
{
    public class ServerInformation
    {
        /// <summary>
        /// The application versions
        /// </summary>
        public string Version { get; set; }
        public string BuildId { get; set; }
        /// <summary>
        /// database is available or not
        /// </summary>
        public bool IsDatabaseAvailable { get; set; }
        public string PublicUri { get; set; }
        /// <summary>
        /// the state id
        /// </summary>
        public string StateId { get; set; }
        public string ServerRenamedMessage { get; set; }
        /// <summary>
        /// Every string starts empty rather than null so callers can read them without null checks.
        /// </summary>
        public ServerInformation()
        {
            Version = string.Empty;
            BuildId = string.Empty;
            IsDatabaseAvailable = false;
            PublicUri = string.Empty;
            StateId = string.Empty;
            ServerRenamedMessage = string.Empty;
        }   
    }
}
