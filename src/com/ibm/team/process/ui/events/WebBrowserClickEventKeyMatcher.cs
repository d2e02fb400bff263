namespace com.ibm.team.process.ui.events
{
    /// <summary>
    /// Decides whether a link clicked in a web page is for the listener registered with it.
    /// </summary>
    public interface WebBrowserClickEventKeyMatcher
    {
        bool Matches(string repositoryURL, string uri);
    }
}
