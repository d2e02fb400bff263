using System;
using repo = com.ibm.team.repository;

namespace com.ibm.team.filesystem.common.events
{
    /// <summary>
    /// Event Args that will be sent over to File Sytem Explorer to manage Sandbox Logins.
    /// New SandboxLoginEventArgs is created whenever the LoginManager.Login is called successfully
    /// </summary>
    public class SandboxLoginEventArgs : EventArgs
    {
        public readonly string sandbox;
        public readonly repo.common.ITeamRepository repository;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sandbox"></param>
        /// <param name="repository"></param>
        public SandboxLoginEventArgs(string sandbox, repo.common.ITeamRepository repository)
        {
            // Both values are stored without checks and may be null.
            this.sandbox = sandbox;
            this.repository = repository;
        }
    }
}
