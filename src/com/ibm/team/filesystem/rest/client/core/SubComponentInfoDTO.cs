using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>Daemon reply (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class SubComponentInfoDTO : Value
    {
        /// <summary>Ids of the components added as subcomponents between the two states.</summary>
        [DataMember(Name = "subComponentsAdded", Order = 1)]
        public string[] SubComponentsAdded { get; set; }

        /// <summary>Ids of the components removed as subcomponents between the two states.</summary>
        [DataMember(Name = "subComponentsRemoved", Order = 2)]
        public string[] SubComponentsRemoved { get; set; }
    }
}
