namespace com.ibm.team.foundation.dtos
{
    /// <summary>
    /// Marks a REST request parameter bag: its public writable fields are sent as the query
    /// string (GET) or as the JSON body (POST).
    /// </summary>
    public interface IParameterWrapper
    {
    }

    /// <summary>
    /// A parameter bag that the receiving service validates before use.
    /// </summary>
    public interface IValidatingParameterWrapper : IParameterWrapper
    {
    }
}
