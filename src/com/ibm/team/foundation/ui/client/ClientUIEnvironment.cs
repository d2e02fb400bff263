namespace com.ibm.team.foundation.ui.client
{
    /// <summary>
    /// The host's UI provider, set by the package that starts the client before any UI shows.
    /// </summary>
    public static class ClientUIEnvironment
    {
        public static IClientUIProvider CurrentClientUIProvider { get; set; }
    }
}
