namespace com.ibm.team.foundation.json
{
    /// <summary>
    /// A JSON value that writes itself: a JSONObject or a JSONArray.
    /// </summary>
    public interface IJSONSerializable
    {
    }
}
