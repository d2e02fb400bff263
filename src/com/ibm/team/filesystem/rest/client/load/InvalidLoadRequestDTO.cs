using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply: a load request the daemon refused, with its reasons (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class InvalidLoadRequestDTO : Value
    {
        [DataMember(Name = "reason", Order = 1)]
        public string[] Reason { get; set; }
    }
}
