/*
 * Failures from changing resource properties, one MimeTypeErrorDTO each. The array is null when
 * the reply omits it and otherwise keeps the daemon's order.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class ResourcePropertyChangeResultDTO : Value
    {
        [DataMember(Name = "mimeTypeFailures", Order = 1)]
        public MimeTypeErrorDTO[] MimeTypeFailures { get; set; }
    }
}
