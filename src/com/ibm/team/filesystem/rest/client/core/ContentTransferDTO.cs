using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class ContentTransferDTO : Value
    {
        [DataMember(Name = "maxThreads", Order = 1)]
        public int MaxThreads { get; set; }
    }
}
