using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply: load requests that overlap one another (the client only counts them).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class OverlappingLoadRequestDTO : Value
    {
    }
}
