using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.resource
{
    /// <summary>Daemon reply: who may read a resource (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.resource")]
    public class PermissionsContextDTO : Value
    {
        /// <summary>Whether the current user can see the read context.</summary>
        [DataMember(Name = "accessible", Order = 1)]
        public bool Accessible { get; set; }

        /// <summary>The contributor, process area or access group that governs reading; null when the component does.</summary>
        [DataMember(Name = "readContext", Order = 2)]
        public com.ibm.team.repository.ItemHandle ReadContext { get; set; }
    }
}
