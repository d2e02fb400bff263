namespace com.ibm.team.foundation.core.client
{
    /// <summary>
    /// How the client runs: with its own user interface (GUI), or as the command-line source
    /// control client (CLIENT_SCM; called "basic" or "disconnected" mode by some callers), whose
    /// messages speak of work areas instead of copy file areas.
    /// </summary>
    public enum ModeOfOperation
    {
        GUI,
        CLIENT_SCM,
    }

    /// <summary>
    /// The application hosting the client.
    /// </summary>
    public enum ClientContext
    {
        VisualStudio,
        ECLIPSE_CLIENT,
    }
}
