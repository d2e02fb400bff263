using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.core
{
    /// <summary>
    /// A component in a workspace or stream (a configuration).
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.core")]
    public class ConfigurationDescriptorDTO : Value
    {
        [DataMember(Name = "componentItemId", Order = 1)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "connection", Order = 2)]
        public ConnectionDescriptorDTO Connection { get; set; }
    }
}
