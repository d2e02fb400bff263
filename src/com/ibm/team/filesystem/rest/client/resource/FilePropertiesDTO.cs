/*
 * File-level properties nested in ResourcePropertiesDTO.FileProperties. The line delimiter and
 * encoding stay strings and are not turned into characters or an encoding object here, and
 * Executable reads false when missing.
 */
using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>Daemon reply: the properties of a file (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class FilePropertiesDTO : Value
    {
        [DataMember(Name = "executable", Order = 1)]
        public bool Executable { get; set; }

        [DataMember(Name = "contentType", Order = 2)]
        public string ContentType { get; set; }

        [DataMember(Name = "lineDelimiter", Order = 3)]
        public string LineDelimiter { get; set; }

        [DataMember(Name = "encoding", Order = 4)]
        public string Encoding { get; set; }
    }
}
