namespace com.ibm.team.filesystem.client
{
    /// <summary>
    /// Preferences used when no other IScmPreferences has been assigned to the environment.
    /// </summary>
    public class DefaultScmPreferences : IScmPreferences
    {
        /// <summary>
        /// Whether or not to begin listening for sandbox changes
        /// </summary>
        public bool ShouldEnableSandboxListening()
        {
            // Sandbox listening is on by default.
            return true;
        }

        /// <summary>
        /// Whether or not to replace the current history view when navigating away from it (i.e. user has selected "Open in
        /// new history view." in the current history view)
        /// </summary>
        public bool AllowPinningOfHistoryView()
        {
            // By default the current history view is replaced rather than kept alongside a new
            // one.
            return false;
        }
    }
}
