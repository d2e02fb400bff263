namespace com.ibm.team.process.ui
{
    /// <summary>
    /// Holds the provider that opens web addresses inside the IDE; the package sets it at start.
    /// </summary>
    public static class WebUIEnvironment
    {
        public static IWebClientUIProvider CurrentWebClientUIProvider { get; set; }
    }
}
