using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>Daemon reply: a MIME type the server refused (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class MimeTypeErrorDTO : Value
    {
        [DataMember(Name = "mimeType", Order = 1)]
        public string MimeType { get; set; }
    }
}
