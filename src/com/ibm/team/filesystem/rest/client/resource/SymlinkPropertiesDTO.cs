using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>Daemon reply: the properties of a symbolic link (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class SymlinkPropertiesDTO : Value
    {
        /// <summary>The kind of link.</summary>
        [DataMember(Name = "type", Order = 1)]
        public string Type { get; set; }
    }
}
