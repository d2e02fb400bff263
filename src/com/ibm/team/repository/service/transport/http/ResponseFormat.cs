namespace com.ibm.team.repository.service.transport.http
{
    /// <summary>
    /// The kind of answer a session request asks the server for (sets the Accept header):
    /// TEXT_PLAIN and TEXT ask for plain text, the others for JSON.
    /// </summary>
    public enum ResponseFormat
    {
        TEXT_JSON,
        TEXT_PLAIN,
        HTML,
        TEXT
    }
}
