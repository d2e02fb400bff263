namespace com.ibm.team.build.data
{
    /// <summary>
    /// What a link of a build result points at: a general URI (opened in a browser) or content
    /// stored in the repository (downloaded).
    /// </summary>
    public enum URLType
    {
        GeneralURI,
        ContentURI
    }

    /// <summary>Called when a link of a build result is clicked.</summary>
    public delegate void URLClickHandler(URLItem item);

    /// <summary>Called when a contribution row of the build result editor is clicked.</summary>
    public delegate void ClickHandler();
}
