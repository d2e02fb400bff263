using com.ibm.team.foundation.dtos;

namespace com.ibm.team.feeds.rest
{
    /// <summary>The URL a feed is fetched from; the feed proxy reads the first field as the request URI.</summary>
    public class ParmsGetContentFromUrl : IParameterWrapper
    {
        public string url;
    }
}
