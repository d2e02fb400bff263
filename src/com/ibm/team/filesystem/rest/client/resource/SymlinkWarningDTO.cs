using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>Daemon reply: a symbolic link that is broken or not interoperable (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class SymlinkWarningDTO : Value
    {
        /// <summary>Where the link is.</summary>
        [DataMember(Name = "location", Order = 1)]
        public string Location { get; set; }

        /// <summary>What the link points to.</summary>
        [DataMember(Name = "target", Order = 2)]
        public string Target { get; set; }

        /// <summary>The kind of link.</summary>
        [DataMember(Name = "type", Order = 3)]
        public string Type { get; set; }

        /// <summary>The sandbox that holds the link.</summary>
        [DataMember(Name = "sandboxLocation", Order = 4)]
        public string SandboxLocation { get; set; }
    }
}
