namespace com.ibm.team.repository.service.rest
{
    /// <summary>
    /// Reads the content at a full URL (GET), as bytes.
    /// </summary>
    public interface IXMLContentService
    {
        byte[] getContent(string uri);
    }

    /// <summary>
    /// Reads and writes content at full URLs; the setters keep cookie, Accept header and OSLC
    /// version for the calls that follow.
    /// </summary>
    public interface IGenericWebService
    {
        byte[] getContent(string uri);

        void putContent(string uri, string body);

        void setAcceptHeader(string accept);

        void setCookie(string cookie);

        void setOslcVersion(string oslcVersion);
    }

    /// <summary>
    /// Reads the rich hover rendering of an item URL.
    /// </summary>
    public interface IRichHoverUrlService
    {
    }
}
