namespace com.ibm.team.feeds.rest
{
    /// <summary>
    /// The feed service as the feed REST proxy reaches it: a GET of the URL held in the
    /// parameters (the proxy sends the first field as the whole request URI), answered with the
    /// feed document's bytes.
    /// </summary>
    public interface IFeedsContentService
    {
        byte[] getContentFromUrl(ParmsGetContentFromUrl parms);
    }
}
