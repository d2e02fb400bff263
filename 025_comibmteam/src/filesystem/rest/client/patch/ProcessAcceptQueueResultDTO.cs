using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.patch
{
    /// <summary>
    /// Result of a port operation on the accept queue.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
    public class ProcessAcceptQueueResultDTO : Value
    {
        [DataMember(Name = "cancelled", Order = 1)]
        public bool Cancelled { get; set; }
    }
}
