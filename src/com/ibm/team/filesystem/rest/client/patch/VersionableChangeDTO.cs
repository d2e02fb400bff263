using System.Runtime.Serialization;
using com.ibm.team.repository.dtos;

namespace com.ibm.team.filesystem.rest.client.patch
{
    /// <summary>
    /// One file or folder change of a change set being ported, and whether it is resolved.
    /// </summary>
    [DataContract(Namespace = "com.ibm.team.filesystem.rest.client.patch")]
    public class VersionableChangeDTO : Value
    {
        [DataMember(Name = "versionableItemId", Order = 1)]
        public string VersionableItemId { get; set; }

        [DataMember(Name = "name", Order = 2)]
        public string Name { get; set; }

        [DataMember(Name = "resolved", Order = 3)]
        public bool Resolved { get; set; }
    }
}
