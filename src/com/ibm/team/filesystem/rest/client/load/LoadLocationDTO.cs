using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.load
{
    /// <summary>Daemon reply: a place a versionable would be loaded to (only the members the client reads).</summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.load")]
    public class LoadLocationDTO : Value
    {
        [DataMember(Name = "componentItemId", Order = 1)]
        public string ComponentItemId { get; set; }

        [DataMember(Name = "versionableItemId", Order = 2)]
        public string VersionableItemId { get; set; }
    }
}
